namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// チャレンジ応答情報取得エラー情報
	/// </summary>
	internal class IpmiSessionChallengeException : IpmiInitializeException
	{
		/// <summary>
		/// This is 10300000, for the GetSessionChallenge step. 0x0493E0 is the same value as
		/// 0x493E0.
		/// </summary>
		private int innerErrorCode = 0x989680 + 0x0493E0;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">例外メッセージ</param>
		public IpmiSessionChallengeException(string message)
			: base(message)
		{
			// With no inner exception the number is the bare step code, 10300000.
			this.errorCode = innerErrorCode;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>		
		/// <param name="innerException">内部例外</param>
		public IpmiSessionChallengeException(IpmiInnerException innerException)
			: base(innerException)
		{
			// Replaces the base sum. For example, inner 4002 gives 10304002.
			this.errorCode = innerErrorCode + innerException.ErrorCode;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">例外メッセージ</param>
		/// <param name="innerException">内部例外</param>
		public IpmiSessionChallengeException(string message, IpmiInnerException innerException)
			: base(message, innerException)
		{
			this.errorCode = innerErrorCode + innerException.ErrorCode;
		}
	}
}

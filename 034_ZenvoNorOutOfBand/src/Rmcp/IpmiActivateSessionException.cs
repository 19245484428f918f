namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// アクティベートセッションエラー情報
	/// </summary>
	internal class IpmiActivateSessionException : IpmiInitializeException
	{
		/// <summary>
		/// This is 10400000, for the ActivateSession step.
		/// </summary>
		private int innerErrorCode = 0x989680 + 0x61A80;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">例外メッセージ</param>
		public IpmiActivateSessionException(string message)
			: base(message)
		{
			// With no inner exception the number is the bare step code, 10400000.
			this.errorCode = innerErrorCode;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>		
		/// <param name="innerException">内部例外</param>
		public IpmiActivateSessionException(IpmiInnerException innerException)
			: base(innerException)
		{
			// Replaces the base sum. For example, inner 1007 gives 10401007.
			this.errorCode = innerErrorCode + innerException.ErrorCode;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">例外メッセージ</param>
		/// <param name="innerException">内部例外</param>
		public IpmiActivateSessionException(string message, IpmiInnerException innerException)
			: base(message, innerException)
		{
			this.errorCode = innerErrorCode + innerException.ErrorCode;
		}
	}
}

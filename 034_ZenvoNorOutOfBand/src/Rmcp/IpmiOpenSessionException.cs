namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// セッション確立エラー情報
	/// </summary>
	internal class IpmiOpenSessionException : IpmiInitializeException
	{
		/// <summary>
		/// This is 10200000, for the OpenSession step.
		/// </summary>
		private int innerErrorCode = 0x989680 + 0x30D40;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">例外メッセージ</param>
		public IpmiOpenSessionException(string message)
			: base(message)
		{
			// With no inner exception the number is the bare step code, 10200000.
			this.errorCode = innerErrorCode;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>		
		/// <param name="innerException">内部例外</param>
		public IpmiOpenSessionException(IpmiInnerException innerException)
			: base(innerException)
		{
			// The base sum is overwritten. For example, inner 2100 gives 10202100.
			this.errorCode = innerErrorCode + innerException.ErrorCode;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">例外メッセージ</param>
		/// <param name="innerException">内部例外</param>
		public IpmiOpenSessionException(string message, IpmiInnerException innerException)
			: base(message, innerException)
		{
			this.errorCode = innerErrorCode + innerException.ErrorCode;
		}
	}
}

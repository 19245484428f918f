namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// ID取得エラー情報
	/// </summary>
	internal class IpmiPingException : IpmiInitializeException
	{
		/// <summary>
		/// This is 10600000. It takes its value from the enum, while the sibling classes repeat the
		/// number as a literal.
		/// </summary>
		private int innerErrorCode = 0x989680 + (int)IpmiErrorCode.InitializeExceptionCode.IPMI_PING_EXCEPTION;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">例外メッセージ</param>
		public IpmiPingException(string message)
			: base(message)
		{
			// With no inner exception the number is the bare step code, 10600000.
			this.errorCode = innerErrorCode;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>		
		/// <param name="innerException">内部例外</param>
		public IpmiPingException(IpmiInnerException innerException)
			: base(innerException)
		{
			// Replaces the base sum. For example, inner 3001 gives 10603001.
			this.errorCode = innerErrorCode + innerException.ErrorCode;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">例外メッセージ</param>
		/// <param name="innerException">内部例外</param>
		public IpmiPingException(string message, IpmiInnerException innerException)
			: base(message, innerException)
		{
			this.errorCode = innerErrorCode + innerException.ErrorCode;
		}


		/// <summary>
		/// オーバーライド
		/// </summary>
		/// <returns>文字列</returns>
		public override string ToString()
		{
			// Only the message is returned, so the stack trace and inner exception are left out of
			// the string.
			return this.Message;
		}
	}
}

namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// IPMI要求処理エラー情報
	/// </summary>
	internal class IpmiExecCommandException : IpmiException
	{
		/// <summary>
		/// Equal to IpmiExceptionCode.IPMI_EXECUTE_EXCEPTION, which is 20000000.
		/// </summary>
		private int innerErrorCode = 0x1312D00;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">例外メッセージ</param>
		public IpmiExecCommandException(string message)
			: base(message)
		{
			this.errorCode = innerErrorCode;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>		
		/// <param name="innerException">内部例外</param>
		public IpmiExecCommandException(IpmiInnerException innerException)
			: base(innerException)
		{
			// A socket timeout inner code of 3001 gives 20003001. innerException must not be null,
			// or this line throws.
			this.errorCode = innerErrorCode + innerException.ErrorCode;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">例外メッセージ</param>
		/// <param name="innerException">内部例外</param>
		public IpmiExecCommandException(string message, IpmiInnerException innerException)
			: base(message, innerException)
		{
			// Same sum as the constructor above; the message only changes the text, not the
			// number.
			this.errorCode = innerErrorCode + innerException.ErrorCode;
		}
	}
}

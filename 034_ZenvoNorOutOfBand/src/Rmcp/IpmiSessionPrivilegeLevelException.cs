namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// 権限レベル設定エラー情報
	/// </summary>
	internal class IpmiSessionPrivilegeLevelException : IpmiInitializeException
	{
		/// <summary>
		/// This is 10500000, for the SetSessionPrivilegeLevel step.
		/// </summary>
		private int innerErrorCode = 0x989680 + 0x7A120;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">例外メッセージ</param>
		public IpmiSessionPrivilegeLevelException(string message) : base(message)
		{
			// With no inner exception the number is the bare step code, 10500000.
			this.errorCode = innerErrorCode;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>		
		/// <param name="innerException">内部例外</param>
		public IpmiSessionPrivilegeLevelException(IpmiInnerException innerException)
			: base(innerException)
		{
			// Replaces the base sum. For example, inner 3001 gives 10503001.
			this.errorCode = innerErrorCode + innerException.ErrorCode;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">例外メッセージ</param>
		/// <param name="innerException">内部例外</param>
		public IpmiSessionPrivilegeLevelException(string message, IpmiInnerException innerException)
			: base(message, innerException)
		{
			this.errorCode = innerErrorCode + innerException.ErrorCode;
		}


		/// <summary>
		/// オーバーライド
		/// </summary>
		/// <returns>メッセージ</returns>
		public override string ToString()
		{
			// Only the message is returned, so the stack trace and inner exception do not appear
			// in the string.
			return this.Message;
		}
	}
}

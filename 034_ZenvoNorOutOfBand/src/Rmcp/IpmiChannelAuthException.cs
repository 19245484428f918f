namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// 認証情報取得エラー情報
	/// </summary>
	internal class IpmiChannelAuthException : IpmiInitializeException
	{
		/// <summary>
		/// This is 10100000, for GetChannelAuthenticationCapabilities. It is public, unlike the
		/// matching field in the sibling classes.
		/// </summary>
		public int innerErrorCode = 0x989680 + 0x186A0;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="innerException">内部例外</param>
		public IpmiChannelAuthException(IpmiInnerException innerException)
			: base(innerException)
		{
			// The base constructor first stores 10000000 plus the inner code; this line replaces
			// it. For example, inner 3001 gives 10103001.
			this.errorCode = innerErrorCode + innerException.ErrorCode;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">例外メッセージ</param>
		/// <param name="innerException">内部例外</param>
		public IpmiChannelAuthException(string message, IpmiInnerException innerException)
			: base(message, innerException)
		{
			this.errorCode = innerErrorCode + innerException.ErrorCode;
		}
	}
}

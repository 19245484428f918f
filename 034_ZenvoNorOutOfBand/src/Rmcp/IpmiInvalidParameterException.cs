namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// パラメータ不正エラー情報
	/// </summary>
	internal class IpmiInvalidParameterException : IpmiInnerException
	{
		/// <summary>
		/// Matches InnerExceptionCode.IPMI_INVALID_PARAMETER_EXCEPTION.
		/// </summary>
		private int innerErrorCode = 1000;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">例外メッセージ</param>
		/// <param name="e">詳細エラー情報</param>
		public IpmiInvalidParameterException(string message, IpmiDetailException e)
			: base(message, e)
		{
			// INVALID_PORT (120) gives 1120. e must not be null.
			this.errorCode = innerErrorCode + e.ErrorCode;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="e">詳細エラー情報</param>
		public IpmiInvalidParameterException(IpmiDetailException e)
			: base(e)
		{
			// Same sum as the constructor above; e becomes the inner exception.
			this.errorCode = innerErrorCode + e.ErrorCode;
		}
	}
}

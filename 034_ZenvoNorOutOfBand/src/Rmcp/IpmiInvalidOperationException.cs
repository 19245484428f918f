using ZenvoNor.OutOfBand.Rmcp;

namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// セッション開始処理/切断処理不正エラー情報
	/// </summary>
	internal class IpmiInvalidOperationException : IpmiInnerException
	{
		/// <summary>
		/// Matches InnerExceptionCode.IPMI_INVALID_OPERATION_EXCEPTION.
		/// </summary>
		private int innerErrorCode = 2000;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">例外メッセージ</param>
		/// <param name="e">詳細エラー情報</param>
		public IpmiInvalidOperationException(string message, IpmiDetailException e)
			: base(message, e)
		{
			// DOUBLE_OPEN (102) gives 2102. e must not be null.
			this.errorCode = innerErrorCode + e.ErrorCode;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="e">詳細エラー情報</param>
		public IpmiInvalidOperationException(IpmiDetailException e)
			: base(e)
		{
			// Same sum as the constructor above; e becomes the inner exception.
			this.errorCode = innerErrorCode + e.ErrorCode;
		}
	}
}

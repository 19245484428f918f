using System;
namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// エラー情報詳細クラス(デバイスのエラーコードを含む)
	/// </summary>
	internal class IpmiDetailException : IpmiInnerException
	{
		/// <summary>Detail code of an unexpected system error.</summary>
		internal const int System_Error = (int)IpmiErrorCode.DetailErrorCode.SYSTEM_EXCEPTION;
		/// <summary>Detail code of an integrity (HMAC) check that failed.</summary>
		internal const int HMAC_Decode_System_Error = (int)IpmiErrorCode.DetailErrorCode.INTEGRITYCODE_ERROR;
		/// <summary>Detail code of a missing or invalid input value.</summary>
		internal const int Input_Null_Error = (int)IpmiErrorCode.DetailErrorCode.INVALID_VALUE;
		/// <summary>Base detail code of an RMCP+ message status error; the status byte is added.</summary>
		internal const int RMCP_PLUS_MODE_ERR = (int)IpmiErrorCode.DetailErrorCode.RMCP_MESSAGE_STATUS_CODE_ERROR;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="ecode">DetailErrorCode</param>
		public IpmiDetailException(int ecode)
			: base("")
		{
			// The detail code is kept as given; the wrapping exceptions add their own offsets to
			// it, so it is expected to stay below 1000.
			this.errorCode = ecode;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">エラーメッセージ</param>
		/// <param name="ecode">DetailErrorCode</param>
		public IpmiDetailException(string message, int ecode)
			: base(message)
		{
			// Same rule as above: the code is stored unchanged and only gains meaning once a
			// wrapper adds its stage offset.
			this.errorCode = ecode;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">エラーメッセージ</param>
		/// <param name="ecode">DetailErrorCode</param>
		/// <param name="e">メッセージコードの作成処理で発生させた例外</param>
		public IpmiDetailException(string message, int ecode, Exception e)
			: base(message, e)
		{
			// The cause is kept as the inner exception, while the error number comes only from
			// ecode.
			this.errorCode = ecode;
		}
	}
}

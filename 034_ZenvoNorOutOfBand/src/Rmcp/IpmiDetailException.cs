using System;
namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// エラー情報詳細クラス(デバイスのエラーコードを含む)
	/// </summary>
	internal class IpmiDetailException : IpmiInnerException
	{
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

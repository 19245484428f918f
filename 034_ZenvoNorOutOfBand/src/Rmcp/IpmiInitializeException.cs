using ZenvoNor.OutOfBand.Rmcp;

namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// 初期化処理エラー情報
	/// </summary>
	internal class IpmiInitializeException : IpmiException
	{
		/// <summary>
		/// Equal to IpmiExceptionCode.IPMI_INITIALIZE_EXCEPTION, which is 10000000. Derived classes
		/// add a setup step offset on top of it.
		/// </summary>
		private int innerErrorCode = 0x989680;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">例外メッセージ</param>
		public IpmiInitializeException(string message)
			: base(message)
		{

		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="innerException">内部例外</param>
		public IpmiInitializeException(IpmiInnerException innerException)
			: base(innerException)
		{
			// For example, an inner parameter error of 1124 gives 10001124. A derived class
			// overwrites this value after this constructor runs.
			this.errorCode = innerErrorCode + innerException.ErrorCode;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">例外メッセージ</param>
		/// <param name="innerException">内部例外</param>
		public IpmiInitializeException(string message, IpmiInnerException innerException)
			: base(message, innerException)
		{
			// Same sum as the constructor above. innerException must not be null.
			this.errorCode = innerErrorCode + innerException.ErrorCode;
		}
	}
}

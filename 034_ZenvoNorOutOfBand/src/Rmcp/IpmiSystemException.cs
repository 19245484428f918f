using System;

namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// Inner exception: unexpected system error. ErrorCode is IPMI_SYSTEM_EXCEPTION plus the detail code.
	/// </summary>
	internal class IpmiSystemException : IpmiInnerException
	{
		private int innerErrorCode = (int)IpmiErrorCode.InnerExceptionCode.IPMI_SYSTEM_EXCEPTION;

		public IpmiSystemException(string message)
			: base(message)
		{
			this.errorCode = innerErrorCode;
		}

		public IpmiSystemException(IpmiInnerException e)
			: base(e)
		{
			this.errorCode = innerErrorCode + e.ErrorCode;
		}

		public IpmiSystemException(string message, IpmiInnerException e)
			: base(message, e)
		{
			this.errorCode = innerErrorCode + e.ErrorCode;
		}
	}
}

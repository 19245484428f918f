using System;

namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// Inner exception: a request message could not be built. ErrorCode is IPMI_CREATE_MESSAGE_EXCEPTION plus the detail code.
	/// </summary>
	internal class IpmiCreateMessageException : IpmiInnerException
	{
		private int innerErrorCode = (int)IpmiErrorCode.InnerExceptionCode.IPMI_CREATE_MESSAGE_EXCEPTION;

		public IpmiCreateMessageException(string message)
			: base(message)
		{
			this.errorCode = innerErrorCode;
		}

		public IpmiCreateMessageException(IpmiInnerException e)
			: base(e)
		{
			this.errorCode = innerErrorCode + e.ErrorCode;
		}

		public IpmiCreateMessageException(string message, IpmiInnerException e)
			: base(message, e)
		{
			this.errorCode = innerErrorCode + e.ErrorCode;
		}
	}
}

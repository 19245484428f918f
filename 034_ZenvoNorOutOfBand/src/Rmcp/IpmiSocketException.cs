using System;

namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// Inner exception: socket send or receive failed. ErrorCode is IPMI_SOCKET_EXCEPTION plus the detail code.
	/// </summary>
	internal class IpmiSocketException : IpmiInnerException
	{
		private int innerErrorCode = (int)IpmiErrorCode.InnerExceptionCode.IPMI_SOCKET_EXCEPTION;

		public IpmiSocketException(string message)
			: base(message)
		{
			this.errorCode = innerErrorCode;
		}

		public IpmiSocketException(IpmiInnerException e)
			: base(e)
		{
			this.errorCode = innerErrorCode + e.ErrorCode;
		}

		public IpmiSocketException(string message, IpmiInnerException e)
			: base(message, e)
		{
			this.errorCode = innerErrorCode + e.ErrorCode;
		}
	}
}

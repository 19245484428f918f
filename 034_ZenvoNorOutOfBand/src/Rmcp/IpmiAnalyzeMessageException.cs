using System;

namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// Inner exception: a response message could not be analyzed. ErrorCode is IPMI_ANALYZE_MESSAGE_EXCEPTION plus the detail code.
	/// </summary>
	internal class IpmiAnalyzeMessageException : IpmiInnerException
	{
		private int innerErrorCode = (int)IpmiErrorCode.InnerExceptionCode.IPMI_ANALYZE_MESSAGE_EXCEPTION;

		public IpmiAnalyzeMessageException(string message)
			: base(message)
		{
			this.errorCode = innerErrorCode;
		}

		public IpmiAnalyzeMessageException(IpmiInnerException e)
			: base(e)
		{
			this.errorCode = innerErrorCode + e.ErrorCode;
		}

		public IpmiAnalyzeMessageException(string message, IpmiInnerException e)
			: base(message, e)
		{
			this.errorCode = innerErrorCode + e.ErrorCode;
		}
	}
}

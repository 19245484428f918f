using System;

namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// Base of the exceptions raised inside the RMCP client. ErrorCode is the category code
	/// (see <see cref="IpmiErrorCode.InnerExceptionCode"/>) plus the detail code.
	/// </summary>
	internal class IpmiInnerException : Exception
	{
		protected int errorCode = 0;

		/// <summary>Gets the error number.</summary>
		public int ErrorCode
		{
			get { return this.errorCode; }
		}

		public IpmiInnerException(string message)
			: base(message)
		{
		}

		public IpmiInnerException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public IpmiInnerException(IpmiInnerException innerException)
			: base(innerException.Message, innerException)
		{
		}
	}
}

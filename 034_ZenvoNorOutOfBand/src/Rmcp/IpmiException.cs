using System;

namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// Base of the exceptions the RMCP client throws to its callers. ErrorCode is the stage code
	/// (see <see cref="IpmiErrorCode.IpmiExceptionCode"/>) plus the code of the inner exception.
	/// </summary>
	internal class IpmiException : Exception
	{
		protected int errorCode = 0;

		/// <summary>Gets the error number.</summary>
		public int ErrorCode
		{
			get { return this.errorCode; }
		}

		public IpmiException(string message)
			: base(message)
		{
		}

		public IpmiException(IpmiInnerException innerException)
			: base(innerException.Message, innerException)
		{
			this.errorCode = innerException.ErrorCode;
		}

		public IpmiException(string message, IpmiInnerException innerException)
			: base(message, innerException)
		{
			this.errorCode = innerException.ErrorCode;
		}
	}
}

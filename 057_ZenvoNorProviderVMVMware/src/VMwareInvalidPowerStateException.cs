/*
 * Power-state form of VMwareInvalidStateException that also carries the deserialized
 * InvalidPowerState fault. VmwareSdkException fills that fault from the SOAP detail, and it may be
 * null when the fault could not be deserialized.
 */
using System;
using System.Runtime.Serialization;
using ZenvoNor.Provider;

using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	public class VMwareInvalidPowerStateException : VMwareInvalidStateException
	{
		public InvalidPowerState Fault { get; private set; }

		public VMwareInvalidPowerStateException(InvalidPowerState fault) : base()
		{
			this.Fault = fault;
		}

		public VMwareInvalidPowerStateException(string message, InvalidPowerState fault)
			: base(message)
		{
			this.Fault = fault;
		}

		public VMwareInvalidPowerStateException(string message, Exception e, InvalidPowerState fault)
			: base(message, e)
		{
			this.Fault = fault;
		}

		public VMwareInvalidPowerStateException(SerializationInfo info, StreamingContext context, InvalidPowerState fault)
			: base(info, context)
		{
			this.Fault = fault;
		}
	}
}

/*
 * Defines the bit-flag enums that tune connector behaviour and the IConnector contract. IConnector
 * extends the machine, account and protocol context of IConnection with lifecycle steps
 * (initialize, ping, connect, machine matching, disconnect), retry flags, and callbacks for user
 * notification and exception tracing.
 */
using System;
using System.Net.Sockets;
using ZenvoNor;
using ZenvoNor.Model;


namespace ZenvoNor.Provider.Pim
{
	/// <summary>
	/// Each [Flags] enum here uses single-bit values with None = 0, so values combine with | and
	/// None means no option is set.
	/// </summary>
	[Flags]
	public enum ConnectorProcType
	{
		None = 0x00000000,
		UseDeviceInfo = 0x00000001,
		vIO = 0x00000002
	}

	[Flags]
	public enum RetryType
	{
		None = 0x00000000,
		Command = 0x00000001,
		Session = 0x00000002
	}

	[Flags]
	public enum ConnectionProcType
	{
		None = 0x00000000,
		UpdateStatus = 0x00000001
	}

	[Flags]
	public enum ExecuteType
	{
		None = 0x00000000,
		Initialize = 0x00000001,
		Ping = 0x00000002,
		Connect = 0x00000004,
		MachineMatching = 0x00000008,
		Disconnect = 0x00000010,
		/// <summary>
		/// All sets bits 0 through 30, so All.HasFlag(x) is true for any combination x of the steps
		/// above.
		/// </summary>
		All = 0x7FFFFFFF
	}

	[Flags]
	public enum OperationProcType
	{
		None = 0x00000000,
		NonNotify = 0x00000001
	}


	public enum Logging
	{
		Both,
		Debug,
		Usual,
		Auto
	}

	public delegate bool NotifyMessageCallback( EventHistoryLevel level, string messageFormat, params object[] args );

	public delegate void TraceExceptionCallback( Logging logging, EventHistoryLevel level, Exception e, string format, params object[] args );


	public interface IConnector : IConnection
	{
		ConnectType Type { get; }
		bool IsConnected { get; }

		RetryType RetryFlags { get; set; }
		ConnectorProcType ConnectorProcFlags { get; set; }

		NotifyMessageCallback NotifyMessage { get; set; }
		TraceExceptionCallback TraceException { get; set; }


		void Initialize();
		void Initialize( MachineAccount account, Protocol protocol );
		void Ping();
		void Connect();
		void Disconnect();
		void MachineMatching();
		/// <summary>
		/// Both ParseException overloads take the calling method's name and the caught exception
		/// and return an Exception; the wider one also takes a Logging choice and two string
		/// arguments.
		/// </summary>
		Exception ParseException( string methodName, Exception e );
		Exception ParseException( Logging logging, string methodName, Exception e, string arg1, string arg2 );
	}



	public interface IConnection
	{
		Machine Machine { get; }
		MachineAccount Account { get; }
		Protocol Protocol { get; }

		ConnectionProcType ConnectionProcFlags { get; set; }
		string Owner { get; set; }
		string OperationName { get; set; }
		string TargetName { get; set; }
	}
}

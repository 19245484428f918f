using System;
using System.Net;

namespace ZenvoNor.OutOfBand
{
	/// <summary>
	/// The RMCP transport that the IPMI command sets send through (<see cref="RmcpClientControl"/>).
	/// </summary>
	public interface IRmcpClientControl
	{
		IPAddress RemoteHostAddr { get; }
		String UserName { get; }
		String Password { get; }
		Boolean IsSessionOpened { get; }
		Int32? CommandTimeout { get; set; }
		Byte[] SendCommand(Byte netfn, Byte cmd, Byte[] reqData);
		void OpenRmcpSession();
		void CloseRmcpSession();
		Byte SendSOLMessage(Byte[] message, Byte seqnum);
		Boolean PeekMessage();
		Byte[] ReceiveSOLMessage();
	}
}

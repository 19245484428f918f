using System.Net;
using System.Net.Sockets;

namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// Receives the reply to a packet that <see cref="IpmiClient"/> has just sent: Run waits (up to
	/// the socket's receive timeout, raising its SocketException) for the next datagram from the
	/// BMC and keeps it in <see cref="totalrcvBytes"/>.
	/// </summary>
	internal class ThreadSocketSend
	{
		private UdpClient udp;
		private IPEndPoint remoteEP;
		private string remoteHost;

		/// <summary>The bytes received.</summary>
		public byte[] totalrcvBytes = new byte[0];

		public ThreadSocketSend(UdpClient udp, IPEndPoint remoteEP, string remoteHost)
		{
			this.udp = udp;
			this.remoteEP = remoteEP;
			this.remoteHost = remoteHost;
		}

		public void Run()
		{
			IPEndPoint from = remoteEP;
			totalrcvBytes = udp.Receive(ref from);
		}
	}
}

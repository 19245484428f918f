using System.Collections.Generic;

namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// An IPMI LAN request message: rsAddr, netFn/rsLUN, checksum, rqAddr, rqSeq/rqLUN, cmd, data,
	/// checksum (IPMI v2.0 section 13.8).
	/// </summary>
	internal class IpmiLanMessage
	{
		/// <summary>Responder address (the BMC, 0x20).</summary>
		public byte[] rsAddr = new byte[] { 0x20 };
		/// <summary>Network function shifted left by two, with the responder LUN (App by default).</summary>
		public byte[] netFn = new byte[] { 0x06 << 2 };
		/// <summary>Requester address (remote console software ID 0x81).</summary>
		public byte[] rqAddr = new byte[] { 0x81 };
		/// <summary>Requester sequence number shifted left by two, with the requester LUN.</summary>
		public byte[] rqSeq = new byte[1];
		/// <summary>Command.</summary>
		public byte[] cmd = new byte[1];
		/// <summary>Request data.</summary>
		public byte[] data;

		/// <summary>Gets the length of the message bytes.</summary>
		public int Length
		{
			get { return 7 + (data == null ? 0 : data.Length); }
		}

		/// <summary>Lays out the message with both checksums.</summary>
		public byte[] CreateMessaseBytes()
		{
			List<byte> message = new List<byte>();
			message.Add(rsAddr[0]);
			message.Add(netFn[0]);
			message.Add(Checksum(message, 0));
			message.Add(rqAddr[0]);
			message.Add(rqSeq[0]);
			message.Add(cmd[0]);
			if (data != null)
			{
				message.AddRange(data);
			}
			message.Add(Checksum(message, 3));
			return message.ToArray();
		}

		/// <summary>Two's complement checksum of the bytes from start on.</summary>
		internal static byte Checksum(IList<byte> bytes, int start)
		{
			int sum = 0;
			for (int i = start; i < bytes.Count; i++)
			{
				sum += bytes[i];
			}
			return (byte)(0x100 - (sum & 0xff));
		}
	}
}

namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// An IPMI-over-LAN (RMCP) session packet: the fields that the command layer fills in before
	/// <see cref="CreateSendBytes"/> lays them out as IPMI v1.5 (<see cref="Ipmi15LanPacket"/>) or
	/// RMCP+ (<see cref="Ipmi20LanPacket"/>).
	/// </summary>
	internal interface IpmiLanPacket
	{
		/// <summary>Session header authentication type (0x06 selects RMCP+).</summary>
		byte[] AuthType { get; set; }
		/// <summary>Session sequence number.</summary>
		byte[] SessionSeqNo { get; set; }
		/// <summary>IPMI v1.5 session ID.</summary>
		byte[] Ipmi15SessionID { get; set; }
		/// <summary>IPMI v2.0 (RMCP+) session ID.</summary>
		byte[] Ipmi20SessionID { get; set; }
		/// <summary>Authentication code.</summary>
		byte[] AuthCode { get; set; }
		/// <summary>RMCP+ payload type (with the encrypted/authenticated bits).</summary>
		byte[] PayloadType { get; set; }
		/// <summary>OEM IANA for OEM payloads.</summary>
		byte[] OemIANA { get; set; }
		/// <summary>OEM payload ID for OEM payloads.</summary>
		byte[] OEMpayloadID { get; set; }
		/// <summary>Lays out the packet around the given message.</summary>
		byte[] CreateSendBytes(byte[] ipmiMessage);
	}
}

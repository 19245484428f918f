using System;
using System.Collections;
using System.Security.Cryptography;

namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>RMCP+ Session Establishment of IPMI-Over-LAN packet and Ipmi20 packaet.</summary>
	internal class Ipmi20LanPacket: IpmiLanPacket
	{
		/// <summary>
		/// Creates the new instance of the <see cref="Ipmi20LanPacket"/>.
		/// </summary>
		/// <param name="_authCode"><see cref="AuthCode"/></param>
		/// <param name="RMCPplusInfo"><see cref="RMCPplusSessionInfo"/></param>
		public Ipmi20LanPacket (byte[] _authCode, RMCPplusSessionInfo RMCPplusInfo)
		{
			authCode		 = _authCode;
			// The session info supplies K2 for encryption and K1 for the integrity code when
			// packets are built.
			rmcpSessionInfo = RMCPplusInfo;
		}


		#region preset value part
		private byte[] version		 = new byte[]{0x06};
		private byte[] reserved		 = new byte[1];
		private byte[] rmcpSeqNo	 = new byte[]{0xff};
		private byte[] clsMessage	 = new byte[]{0x07};

		/// <summary>Gets the RMCP version number value.</summary>
		public byte[] Version
		{
			get{ return version; }
		}
		/// <summary>Gets the reserved value.</summary>
		public byte[] Reserved
		{
			get{ return reserved;}
		}
		/// <summary>Gets the sequence number value.</summary>
		public byte[] RmcpSeqNo
		{
			get{ return rmcpSeqNo; }
		}
		/// <summary>Gets the value of the IPMI message class.</summary>
		public byte[] ClsMessage
		{
			get{ return clsMessage; }
		}
		#endregion

		#region AuthType
		/// <summary>
		/// The default AuthType 0x06 marks this as a 2.0 format packet, as opposed to the 1.5
		/// types.
		/// </summary>
		private byte[] authType		 = new byte[]{0x06};
		
		/// <summary>Gets or sets the serial number of the AUTHTYPE place holder used in sending.</summary>
		public byte[] AuthType
		{
			get{ return authType; }
			set
			{ 
				if( value.Length != 1 )
				{
					string message = string.Format("Ipmi20LanPacket: Invalid AuthType length.\n Invalid value = {0}", Utility.BytesToString(value));
					Logging.Write(Logging.Loglevel.Error, message);
					throw new IpmiDetailException(message, (int)IpmiStatusCode.INVALID_DATA_FIELD);
				}
				authType = value; 
			}
		}
		#endregion

		#region SessionSeqNo
		private byte[] sessionSeqNo	 = new byte[4];
		
		/// <summary>Gets or sets the IPMI session sequence number was issued by BMC.</summary>
		public byte[] SessionSeqNo
		{
			get{ return sessionSeqNo; }
			set
			{ 
				if( value.Length != 4 )
				{
					string message = string.Format("Ipmi20LanPacket: Invalid SessionSeqNo length.\n Invalid value = {0}", Utility.BytesToString(value));
					Logging.Write(Logging.Loglevel.Error, message);
					throw new IpmiDetailException(message, (int)IpmiStatusCode.INVALID_DATA_FIELD);
				}
				sessionSeqNo = value; 
			}
		}
		#endregion
		
		#region Ipmi15SessionID
		/// <summary>Gets the sessionID dummy value.</summary>
		public byte[] Ipmi15SessionID
		{
			get { return null; }
			set{ }
		}
		#endregion

		#region AuthCode
		private byte[] authCode;
		
		/// <summary>Gets or sets the Authentication Code.</summary>
		public byte[] AuthCode
		{
			get{ return authCode; }
			set
			{ 
				if( value.Length != 16 )
				{
					string message = string.Format("Ipmi20LanPacket: Invalid AuthCode length.\n Invalid value = {0}", Utility.BytesToString(value));
					Logging.Write(Logging.Loglevel.Error, message);
					throw new IpmiDetailException(message, (int)IpmiStatusCode.INVALID_DATA_FIELD);
				}
				authCode = value; 
			}
		}
		#endregion

		private byte[] ipmiMessageLength = new byte[2];
		
		#region AES-CBC-128 part
		private byte[] legacyPAD = new byte[1];
		
		/// <summary>Gets the legacy PAD value.</summary>
		public byte[] LegacyPAD
		{
			get{ return legacyPAD; }
		}
		#endregion

		#region RMCP+
		#region Payload
		#region PayloadType
		private byte[] payloadType = new byte[1];

		/// <summary>Gets or sets the "payload type" in this session.</summary>
		public byte[] PayloadType
		{	
			get{ return payloadType; }
			set
			{ 
				if( value.Length != 1 )
				{
					string message = string.Format("Ipmi20LanPacket: Invalid payload length.\n Invalid value = {0}", Utility.BytesToString(value));
					Logging.Write(Logging.Loglevel.Error, message);
					throw new IpmiDetailException(message, (int)IpmiStatusCode.INVALID_DATA_FIELD);
				}
				payloadType = value; 
			}		}
		#endregion
		#region OEM-IANA
		private byte[] oemIANA	 = new byte[4];
		
		/// <summary>Gets or sets the "Manufacturer ID" in the before session setup.</summary>
		public byte[] OemIANA
		{
			get	{ return oemIANA; }
			set { oemIANA = value; }
		}
		#endregion
		
		#region OEM-defined payload ID
		private byte[] oemPayloadID = new byte[2];
		
		/// <summary>Gets or sets the "Payload ID" in the before session setup.</summary>
		public byte[] OEMpayloadID
		{
			get{ return oemPayloadID; }
			set{ oemPayloadID = value; }
		}
		#endregion
		#endregion

		#region Session ID
		private byte[] ipmi20SessionID = new byte[4];		// value is issued to BMC
		
		/// <summary>Gets or sets the IPMI v2.0 session ID issued by the BMC used in the IPMI packet.</summary>
		public byte[] Ipmi20SessionID
		{	
			get { return ipmi20SessionID; }
			set
			{
				if( value.Length != 4 )
				{
					string message = string.Format("Ipmi20LanPacket: Invalid Ipmi20SessionID length.\n Invalid value = {0}", Utility.BytesToString(value));
					Logging.Write(Logging.Loglevel.Error, message);
					throw new IpmiDetailException(message, (int)IpmiStatusCode.INVALID_DATA_FIELD);
				}
				ipmi20SessionID = value; 
			}
		}
		#endregion
		#endregion

		#region AuthCode20
		private byte[] authCode20;
		
		/// <summary>Gets or sets the authentication code within the authenticated data.</summary>
		public byte[] AuthCode20
		{
			get{ return authCode20; }
			set { authCode20 = value;  }
		}
		#endregion

		#region Integrity PAD
		private byte[] integrityPAD;
		
		/// <summary>Gets or sets the "integrity PAD" value.</summary>
		public byte[] IntegrityPAD
		{
			get{ return null; }
			set{ }
		}
		#endregion

		#region Preset P
		private byte[] padlength	 = new byte[1];
		private byte[] nextHeader	 = new byte[]{0x07}; 
		#endregion

		#region Confidentiality header
		private byte[] confidentialHeader;
		
		/// <summary>Gets or sets the "confidentiality header" value.</summary>
		public byte[] ConfidentHeader
		{
			get{ return confidentialHeader; }
			set{ confidentialHeader = value; }
		}
		#endregion
		
		private RMCPplusSessionInfo rmcpSessionInfo;
		
		#region Confidentiality trailer
		private byte[] confidentialTrailer;
		
		/// <summary>Gets or sets the "confidentiality trailer field".</summary>
		public byte[] ConfidentTrailer
		{
			get{ return confidentialTrailer; }
			set{ confidentialTrailer = value; }
		}
		#endregion
		/// <summary>Gets the "Next Header" value.</summary>
		public byte[] NextHeader
		{
			get{ return null; }
		}
		/// <summary>Gets the sent 2.0 packet as the data which byte arrays' the authcode and payload data.</summary>
		/// <param name="ipmiMessage">This data was sent in authcode and payload.</param>
		public byte[] CreateSendBytes(byte[] ipmiMessage)
		{
			byte[] sendBytes = null;
			byte[] encIpmiMessage = null;
			byte[] sendIntegrityPayload = null;
			Encryptions encryption = new Encryptions();
			
			try
			{
				// Bit 0x80 of the payload type picks encryption; the length and integrity data
				// below are then computed over the encrypted bytes, IV included, not over the
				// plain message.
				if((byte)(payloadType[0] & 0x80) == (byte)Request.PayloadEncryptState.ENCRYPTED)
				{
					encIpmiMessage = encryption.AES_CBC_128Encryption(rmcpSessionInfo.K2, ipmiMessage);
				}
				else
				{
					encIpmiMessage = ipmiMessage;
				}
				ArrayList packetSetter = new ArrayList();
				ArrayList integrityPayloadSetter = new ArrayList();
				packetSetter.AddRange(version);
				packetSetter.AddRange(reserved);
				packetSetter.AddRange(rmcpSeqNo);
				packetSetter.AddRange(clsMessage);
				// Everything from AuthType onward goes into integrityPayloadSetter, because the
				// integrity code covers these bytes but not the four-byte RMCP header.
				integrityPayloadSetter.AddRange(authType);
				integrityPayloadSetter.AddRange(payloadType);
				// The low six bits give the payload type; only the OEM explicit type carries the
				// four-byte IANA and two-byte payload ID.
				if((byte)(payloadType[0] & 0x3f) == (byte)Rakp1RequestGenerator.SendPayloadType.OEM_EXPLICIT)
				{
					integrityPayloadSetter.AddRange(oemIANA);
					integrityPayloadSetter.AddRange(oemPayloadID);
				}
				integrityPayloadSetter.AddRange(ipmi20SessionID);
				integrityPayloadSetter.AddRange(sessionSeqNo);
				// The length field is two bytes, low byte first, so messages longer than 65535
				// bytes would be cut short.
				byte[] tempBytes = System.BitConverter.GetBytes(encIpmiMessage.Length);
				ipmiMessageLength[0] = tempBytes[0];
				ipmiMessageLength[1] = tempBytes[1];
				integrityPayloadSetter.AddRange(ipmiMessageLength);
				integrityPayloadSetter.AddRange(encIpmiMessage);
				// An all-zero session ID means no session yet, so no integrity trailer is written.
				if(System.BitConverter.ToInt32(ipmi20SessionID,0) != 0)
				{
					// With the 0x30 bits equal to 0x10 the trailer is skipped; any other value
					// adds pad, pad length and next header.
					if((byte)(payloadType[0] & 0x30) != 0x10)
					{
						// The +2 counts the pad-length and next-header bytes still to come, so
						// that the covered data ends on a 4-byte boundary. For example, 29 bytes
						// gives (29+2)&3 = 3, so one 0xff pad byte is added, for 32 in all.
						int padSetter = (integrityPayloadSetter.Count + 2) & 3;
						switch(padSetter)
						{
							case 0:
								integrityPAD = null;
								padlength[0] = 0x00;
								break;
							case 1:
								byte[] dummyData1 = new byte[3]{0xff, 0xff, 0xff};
								integrityPAD = dummyData1;
								padlength[0] = 0x03;
								break;
							case 2:
								byte[] dummyData2 = new byte[2]{0xff, 0xff};
								integrityPAD = dummyData2;
								padlength[0] = 0x02;
								break;
							case 3:
								byte[] dummyData3 = new byte[1]{0xff};
								integrityPAD = dummyData3;
								padlength[0] = 0x01;
								break;
						}
						// integrityPAD is a field and is cleared when padSetter is 0, so a pad
						// left from an earlier call on this instance is not added here.
						if( integrityPAD != null)
						{
							integrityPayloadSetter.AddRange(integrityPAD);
						}
						integrityPayloadSetter.AddRange(padlength);
						integrityPayloadSetter.AddRange(nextHeader);
					}
				}
				sendIntegrityPayload = new byte[integrityPayloadSetter.Count];
				for ( int i=0; i<integrityPayloadSetter.Count; i++)
				{
					sendIntegrityPayload[i] = (byte)integrityPayloadSetter[i];
				}
				// Bit 0x40 asks for HMAC-SHA1-96 with K1 over the bytes from AuthType through next
				// header, which gives a 12-byte code.
				if((byte)(payloadType[0] & 0x40) == (byte)Request.PayloadAuthenticateState.AUTHENTICATED)
				{
					authCode20=encryption.HmacSha1_96Enecode(rmcpSessionInfo.K1, sendIntegrityPayload);
				}
				packetSetter.AddRange(sendIntegrityPayload);
				// authCode20 is also a field, so a code set earlier or from outside is appended
				// even when this payload type is not authenticated.
				if( authCode20 != null)
				{
					packetSetter.AddRange(authCode20);
				}
				sendBytes = new byte[packetSetter.Count];
				for ( int i=0; i<packetSetter.Count; i++)
				{
					sendBytes[i] = (byte)packetSetter[i];
				}
				return sendBytes;
			}
			catch (IpmiDetailException dete)
			{
				throw dete;
			}
			catch(ArgumentException ae)
			{
				string message = string.Format("Ipmi20LanPacket.CreateSendBytes: Need values are null");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.DESTINATION_UNAVAILABLE, ae);
			}
			catch(Exception e)
			{
				string message = string.Format("Ipmi20LanPacket.CreateSendBytes: Encode Fatal Error");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.DESTINATION_UNAVAILABLE, e);
			}
		}
	}
}

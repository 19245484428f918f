using System;
using System.Collections;

namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>RMCP+ Session Establishment of IPMI-Over-LAN packet and Ipmi15 packaet.</summary>
	internal class Ipmi15LanPacket: IpmiLanPacket
	{
		/// <summary>
		/// Creates a new instance of the <see cref="Ipmi15LanPacket"/>.
		/// </summary>
		/// <param name="_authCode"><see cref="AuthCode"/></param>
		/// <param name="RMCPplusInfo"><see cref="RMCPplusSessionInfo"/></param>
		public Ipmi15LanPacket (byte[] _authCode, RMCPplusSessionInfo RMCPplusInfo)
		{
			// RMCPplusInfo is not stored; the 1.5 packet needs no session keys.
			authCode = _authCode;
		}

		#region preset value part
		/// <summary>
		/// The first four bytes make up the fixed RMCP header: version, reserved, sequence number
		/// 0xff, and message class 0x07.
		/// </summary>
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
		private byte[] authType		 = new byte[1];
		
		/// <summary>Sets the AuthType serial number used SendMessage.</summary>
		public byte[] AuthType
		{
			get{ return authType; }
			set
			{ 
				if( value.Length != 1 )
				{
					string message = string.Format("Ipmi15LanPacket: Invalid AuthType length.\n Invalid value = {0}", Utility.BytesToString(value));
					Logging.Write(Logging.Loglevel.Error, message);
					throw new IpmiDetailException(message, (int)IpmiStatusCode.INVALID_DATA_FIELD);
				}
				authType = value; 
			}
		}
		#endregion
		
		#region SessionSeqNo
		private byte[] sessionSeqNo	 = new byte[4];		// value is recive from BMC 

		/// <summary>Gets the IPMI session sequence number issued by BMC.</summary>
		public byte[] SessionSeqNo
		{
			get{ return sessionSeqNo; }
			set
			{ 
				if( value.Length != 4 )
				{
					string message = string.Format("Ipmi15LanPacket: Invalid SessionSeqNo length.\n Invalid value = {0}", Utility.BytesToString(value));
					Logging.Write(Logging.Loglevel.Error, message);
					throw new IpmiDetailException(message, (int)IpmiStatusCode.INVALID_DATA_FIELD);
				}
				sessionSeqNo = value; 
			}
		}
		#endregion

		#region Ipmi15SessionID
		private byte[] ipmi15SessionID = new byte[4];		// value is issued by BMC 
		
		/// <summary>Gets or sets the IPMI v1.5 session ID issued by BMC used in the IPMI packet</summary>
		public byte[] Ipmi15SessionID
		{
			get{ return ipmi15SessionID; }
			set
			{ 
				if( value.Length != 4 )
				{
					string message = string.Format("Ipmi20LanPacket: Invalid SessionID length.\n Invalid value = {0}", Utility.BytesToString(value));
					Logging.Write(Logging.Loglevel.Error, message);
					throw new IpmiDetailException(message, (int)IpmiStatusCode.INVALID_DATA_FIELD);
				}
				ipmi15SessionID = value; 
			}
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
					string message = string.Format("Ipmi15LanPacket: Invalid AuthCode length.\n Invalid value = {0}", Utility.BytesToString(value));
					Logging.Write(Logging.Loglevel.Error, message);
					throw new IpmiDetailException(message, (int)IpmiStatusCode.INVALID_DATA_FIELD);
				}
				authCode = value; 
			}
		}
		#endregion


		#region Preset P
		private byte[] ipmiMessageLength = new byte[1];
		#endregion

		#region AES-CBC-128 part
		private byte[] legacyPAD = new byte[1];
		
		/// <summary>Gets the value of legacy PAD.</summary>
		public byte[] LegacyPAD
		{
			get{ return legacyPAD; }
		}
		#endregion

		/// <summary>Gets or sets the "payload type" in this session.</summary>
		public byte[] PayloadType
		{	
			get{ return null; }
			set{}
		}
		/// <summary>Gets or sets the "Manufacturer ID" in the before session setup.</summary>
		public byte[] OemIANA
		{
			get{ return null; }
			set{}
		}
		/// <summary>Gets or sets the "Payload ID" in the before session setup.</summary>
		public byte[] OEMpayloadID
		{
			get{ return null; }
			set{}
		}
		/// <summary>Gets or sets the session ID that was issued by BMC.</summary>
		public byte[] Ipmi20SessionID
		{
			get{ return null; }
			set{}
		}
		/// <summary>Gets or sets the authentication code within the authenticated data.</summary>
		public byte[] AuthCode20
		{
			get{ return null; }
			set{ }
		}
		/// <summary>Gets or sets the "confidentiality header field" of pad.</summary>
		public byte[] ConfidentHeader
		{
			get{ return null; }
			set{ }
		}
		/// <summary>Gets or sets the "confidentiality trailer field".</summary>
		public byte[] ConfidentTrailer
		{
			get{ return null; }
			set{ }
		}
		/// <summary>Gets or sets the "integrity PAD" value.</summary>
		public byte[] IntegrityPAD
		{
			get{ return null; }
			set{ }
		}
		/// <summary>Gets the "Next Header" value.</summary>
		public byte[] NextHeader
		{
			get{ return null; }
		}
		/// <summary>Gets the sent 1.5 packet as the data which byte arrays' the authcode and payload data.</summary>
		/// <param name="ipmiMessage">This data was sent in authcode and payload.</param>
		public byte[] CreateSendBytes(byte[] ipmiMessage)
		{
			byte[] sendBytes = null;
			
			try
			{
				ArrayList packetSetter = new ArrayList();
				packetSetter.AddRange(version);
				packetSetter.AddRange(reserved);
				packetSetter.AddRange(rmcpSeqNo);
				packetSetter.AddRange(clsMessage);
				packetSetter.AddRange(authType);
				packetSetter.AddRange(sessionSeqNo);
				packetSetter.AddRange(ipmi15SessionID);
				// The 16-byte authCode is written only when AuthType is not NONE and a code is
				// present; otherwise the field is left out of the packet entirely.
				if( authType[0] != (byte)Ipmi15Request.AuthType.NONE && authCode != null)
				{
					packetSetter.AddRange(authCode);
				}
				if( ipmiMessage != null)
				{
					// The length field is one byte, so only the low byte of the message length is
					// sent; a message of 256 bytes or more would be written with a wrong length.
					byte[] tempBytes=System.BitConverter.GetBytes(ipmiMessage.Length);
					ipmiMessageLength[0]=tempBytes[0];
					packetSetter.AddRange(ipmiMessageLength);
					packetSetter.AddRange(ipmiMessage);
				}
				else
				{
					// With no message, the length byte is still written so the packet keeps its
					// shape; it carries the last length set on this instance, which is zero on
					// first use.
					packetSetter.AddRange(ipmiMessageLength);
				}
				sendBytes = new byte[packetSetter.Count];
				for ( int i=0; i<packetSetter.Count; i++)
				{
					sendBytes[i] = (byte)packetSetter[i];
				}
				return sendBytes;
			}
			catch (ArgumentException ae)
			{
				string message = string.Format("Ipmi15LanPacket.CreateSendBytes: Need values are null");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.DESTINATION_UNAVAILABLE, ae);
			}
			catch(Exception e)
			{
				string message = string.Format("Ipmi15LanPacket.CreateSendBytes: Encode Fatal Error");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.DESTINATION_UNAVAILABLE, e);
			}
		}
	}
}

namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>Payload type bits of an RMCP+ request (IPMI v2.0 section 13.6).</summary>
	internal class Request
	{
		/// <summary>Bit 7 of the payload type: payload encrypted.</summary>
		internal enum PayloadEncryptState : byte
		{
			UNENCRYPTED = 0x00,
			ENCRYPTED = 0x80,
		}

		/// <summary>Bit 6 of the payload type: payload authenticated.</summary>
		internal enum PayloadAuthenticateState : byte
		{
			UNAUTHENTICATED = 0x00,
			AUTHENTICATED = 0x40,
		}
	}

	/// <summary>Payload types (bits 5:0) a session request is sent with.</summary>
	internal class Rakp1RequestGenerator
	{
		internal enum SendPayloadType : byte
		{
			IPMI_MESSAGE = EXT_PAYLOAD_TYPE.IPMI_MESSAGE,
			SOL = EXT_PAYLOAD_TYPE.SOL,
			OEM_EXPLICIT = EXT_PAYLOAD_TYPE.OEM_EXPLICIT,
			OPEN_SESSION_REQUEST = EXT_PAYLOAD_TYPE.OPEN_SESSION_REQUEST,
			RAKP_MESSAGE_1 = EXT_PAYLOAD_TYPE.RAKP_MESSAGE_1,
			RAKP_MESSAGE_3 = EXT_PAYLOAD_TYPE.RAKP_MESSAGE_3,
		}
	}
}

using System;

namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>Authentication payload of an RMCP+ Open Session response.</summary>
	internal class AuthenticationPayloadInfo
	{
		/// <summary>Authentication algorithms (IPMI v2.0 table 13-17).</summary>
		public enum authAlgorithm : byte
		{
			RAKP_NONE = 0x00,
			RAKP_HMAC_SHA1 = 0x01,
			RAKP_HMAC_MD5 = 0x02,
			RAKP_HMAC_SHA256 = 0x03,
		}
		/// <summary>Algorithm the BMC selected.</summary>
		public authAlgorithm authAlgo;

		public AuthenticationPayloadInfo(byte[] payload, int offset)
		{
			authAlgo = (authAlgorithm)(payload[offset + 4] & 0x3F);
		}
	}

	/// <summary>Integrity payload of an RMCP+ Open Session response.</summary>
	internal class IntegrityPayloadInfo
	{
		/// <summary>Integrity algorithms (IPMI v2.0 table 13-18).</summary>
		public enum integrityAlgorithm : byte
		{
			NONE = 0x00,
			RAKP_HMAC_SHA1_96 = 0x01,
			HMAC_MD5_128 = 0x02,
			MD5_128 = 0x03,
			HMAC_SHA256_128 = 0x04,
		}
		/// <summary>Algorithm the BMC selected.</summary>
		public integrityAlgorithm inteAlgo;

		public IntegrityPayloadInfo(byte[] payload, int offset)
		{
			inteAlgo = (integrityAlgorithm)(payload[offset + 4] & 0x3F);
		}
	}

	/// <summary>Confidentiality payload of an RMCP+ Open Session response.</summary>
	internal class ConfidentialityPayloadInfo
	{
		/// <summary>Confidentiality algorithms (IPMI v2.0 table 13-19).</summary>
		public enum confidentialityAlgorithm : byte
		{
			NONE = 0x00,
			AES_CBC_128 = 0x01,
			xRC4_128 = 0x02,
			xRC4_40 = 0x03,
		}
		/// <summary>Algorithm the BMC selected.</summary>
		public confidentialityAlgorithm confiAlgo;

		public ConfidentialityPayloadInfo(byte[] payload, int offset)
		{
			confiAlgo = (confidentialityAlgorithm)(payload[offset + 4] & 0x3F);
		}
	}

	/// <summary>
	/// RMCP+ Open Session response (IPMI v2.0 table 13-10): tag, status, maximum privilege,
	/// remote console session ID, managed system session ID and the three algorithm payloads.
	/// </summary>
	internal class OpenSessionInfo
	{
		public byte messageTag;
		public RMCPplusMessageStatus status;
		public byte maxPrivilegeLevel;
		/// <summary>Remote console session ID.</summary>
		public byte[] rmtSessionID = new byte[4];
		/// <summary>Managed system session ID.</summary>
		public byte[] mngSessionID = new byte[4];
		public AuthenticationPayloadInfo authinfo;
		public IntegrityPayloadInfo inteinfo;
		public ConfidentialityPayloadInfo confiinfo;

		public OpenSessionInfo(byte[] payload)
		{
			if (payload == null || payload.Length < 36)
			{
				throw new IpmiDetailException("OpenSessionInfo: invalid payload length", (int)IpmiErrorCode.DetailErrorCode.ARRAY_OUTOF_RANGE);
			}
			messageTag = payload[0];
			status = (RMCPplusMessageStatus)payload[1];
			maxPrivilegeLevel = payload[2];
			Array.Copy(payload, 4, rmtSessionID, 0, 4);
			Array.Copy(payload, 8, mngSessionID, 0, 4);
			authinfo = new AuthenticationPayloadInfo(payload, 12);
			inteinfo = new IntegrityPayloadInfo(payload, 20);
			confiinfo = new ConfidentialityPayloadInfo(payload, 28);
		}
	}

	/// <summary>
	/// RAKP Message 2 (IPMI v2.0 table 13-12): remote console session ID, managed system random
	/// number, managed system GUID and key exchange authentication code.
	/// </summary>
	internal class RAKPMessage2
	{
		public byte messageTag;
		public RMCPplusMessageStatus status;
		public byte[] rmtConsoleSID = new byte[4];
		public byte[] mngRandom = new byte[16];
		public byte[] mngGUID = new byte[16];
		public byte[] authCode;

		public RAKPMessage2(byte[] payload)
		{
			if (payload == null || payload.Length < 40)
			{
				throw new IpmiDetailException("RAKPMessage2: invalid payload length", (int)IpmiErrorCode.DetailErrorCode.ARRAY_OUTOF_RANGE);
			}
			messageTag = payload[0];
			status = (RMCPplusMessageStatus)payload[1];
			Array.Copy(payload, 4, rmtConsoleSID, 0, 4);
			Array.Copy(payload, 8, mngRandom, 0, 16);
			Array.Copy(payload, 24, mngGUID, 0, 16);
			authCode = new byte[payload.Length - 40];
			Array.Copy(payload, 40, authCode, 0, authCode.Length);
		}
	}

	/// <summary>
	/// RAKP Message 4 (IPMI v2.0 table 13-14): status, remote console session ID and integrity
	/// check value.
	/// </summary>
	internal class RAKPMessage4
	{
		public byte messageTag;
		public RMCPplusMessageStatus status;
		public byte[] rmtConsoleSID = new byte[4];
		public byte[] integrityCheck;

		public RAKPMessage4(byte[] payload)
		{
			if (payload == null || payload.Length < 8)
			{
				throw new IpmiDetailException("RAKPMessage4: invalid payload length", (int)IpmiErrorCode.DetailErrorCode.ARRAY_OUTOF_RANGE);
			}
			messageTag = payload[0];
			status = (RMCPplusMessageStatus)payload[1];
			Array.Copy(payload, 4, rmtConsoleSID, 0, 4);
			integrityCheck = new byte[payload.Length - 8];
			Array.Copy(payload, 8, integrityCheck, 0, integrityCheck.Length);
		}
	}

	/// <summary>Result of Get Session Challenge: temporary session ID and challenge string.</summary>
	internal class SessionChallangeInfo
	{
		public byte[] sessionID;
		public byte[] challengeCode;

		public SessionChallangeInfo(byte[] sessionID, byte[] challengeCode)
		{
			this.sessionID = sessionID;
			this.challengeCode = challengeCode;
		}
	}
}

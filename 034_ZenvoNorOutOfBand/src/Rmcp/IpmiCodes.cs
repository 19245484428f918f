namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>IPMI completion codes (IPMI v2.0 table 5-2).</summary>
	internal enum IpmiStatusCode : byte
	{
		NORMAL = 0x00,
		NODE_BUSY = 0xC0,
		INVALID_COMMAND = 0xC1,
		INVALID_COMMAND_FOR_LUN = 0xC2,
		TIMEOUT = 0xC3,
		OUT_OF_SPACE = 0xC4,
		RESERVATION_CANCELED = 0xC5,
		REQUEST_DATA_TRUNCATED = 0xC6,
		REQUEST_DATA_LENGTH_INVALID = 0xC7,
		REQUEST_DATA_LENGTH_LIMIT_EXCEEDED = 0xC8,
		PARAMETER_OUT_OF_RANGE = 0xC9,
		CANNOT_RETURN_NUMBER_OF_REQUESTED_DATA_BYTES = 0xCA,
		REQUESTED_SENSOR_NOT_PRESENT = 0xCB,
		INVALID_DATA_FIELD = 0xCC,
		COMMAND_ILLEGAL_FOR_SENSOR = 0xCD,
		COMMAND_RESPONSE_NOT_PROVIDED = 0xCE,
		DUPLICATED_REQUEST = 0xCF,
		SDR_REPOSITORY_IN_UPDATE_MODE = 0xD0,
		FIRMWARE_IN_UPDATE_MODE = 0xD1,
		BMC_INITIALIZATION_IN_PROGRESS = 0xD2,
		DESTINATION_UNAVAILABLE = 0xD3,
		INSUFFICIENT_PRIVILEGE_LEVEL = 0xD4,
		COMMAND_PARAMETER_OUT_OF_RANGE = 0xD5,
		UNSPECIFIED_ERROR = 0xFF,
	}

	/// <summary>Values of IPMI v1.5 session requests.</summary>
	internal class Ipmi15Request
	{
		/// <summary>Session header authentication types (IPMI v2.0 section 13.6).</summary>
		internal enum AuthType : byte
		{
			NONE = 0x00,
			MD2 = 0x01,
			MD5 = 0x02,
			STRAIGHT_PASSWORD = 0x04,
			OEM = 0x05,
			RMCP_PLUS = 0x06,
		}
	}

	/// <summary>RMCP+ and RAKP message status codes (IPMI v2.0 table 13-15).</summary>
	internal enum RMCPplusMessageStatus : byte
	{
		NO_ERRORS = 0x00,
		INSUFFICIENT_RESOURCE = 0x01,
		INVALID_SESSION_ID = 0x02,
		INVALID_PAYLOAD_TYPE = 0x03,
		INVALID_AUTH_ALOGORITHM = 0x04,
		INVALID_INTEGRITY_ALGORITHM = 0x05,
		NO_MATCHING_AUTH_PAYLOAD = 0x06,
		NO_MATCHING_INTEGRITY_PAYLOAD = 0x07,
		INACTIVE_SESSION_ID = 0x08,
		INVALID_ROLE = 0x09,
		UNAUTH_LEVEL = 0x0A,
		INSUFFICIENT_RESOURCE_IN_ROLE = 0x0B,
		INVALID_NAME_LENGTH = 0x0C,
		UNAUTH_NAME = 0x0D,
		UNAUTH_GUID = 0x0E,
		INVALID_INTEGRITY_CHECK_VALUE = 0x0F,
		INVALID_CONFIDENTIALITY_ALGORITHM = 0x10,
		NO_CIPHER_SUITE_MATCH = 0x11,
		ILLEGAL_PARAM = 0x12,
	}

	/// <summary>IPMI version asked for in Get Channel Authentication Capabilities.</summary>
	internal enum RequestIPMIVersion : byte
	{
		IPMI_VER15 = 0x00,
		IPMI_15 = IPMI_VER15,
		IPMI_VER20 = 0x80,
	}

	/// <summary>Session privilege levels (IPMI v2.0 section 22.18).</summary>
	internal enum PrivilegeLevel : byte
	{
		CALLBACK = 0x01,
		USER = 0x02,
		OPERATOR = 0x03,
		ADMIN = 0x04,
		OEM = 0x05,
	}

	/// <summary>Session commands (network function App).</summary>
	internal enum IPMI_CMD : byte
	{
		GET_CHANNEL_AUTH_CAP = 0x38,
		GET_SESSION_CHALLENGE = 0x39,
		ACTIVATE_SESSION = 0x3A,
		SET_SESSION_PRIVILEGE_LEVEL = 0x3B,
		CLOSE_SESSION = 0x3C,
	}

	/// <summary>Detail codes of session set-up failures reported by the BMC.</summary>
	internal enum IPMI_LAN_MESSAGE_CODE
	{
		AUTHENTICATION_NO_USER_ERR = IpmiErrorCode.DetailErrorCode.INVALID_USER_NAME,
		NO_USER_NAME_ERR = IpmiErrorCode.DetailErrorCode.NULL_USER_NAME_NOT_ENABLED,
		CHANNEL_AUTH_ERR = IpmiErrorCode.DetailErrorCode.COMPLETION_CODE_ERROR,
		DUPLICATE_SESSION_ERR = IpmiErrorCode.DetailErrorCode.SESSION_CREATE_ERROR,
	}

	/// <summary>RMCP+ payload types of session set-up (IPMI v2.0 table 13-16).</summary>
	internal static class EXT_PAYLOAD_TYPE
	{
		public const byte IPMI_MESSAGE = 0x00;
		public const byte SOL = 0x01;
		public const byte OEM_EXPLICIT = 0x02;
		public const byte OPEN_SESSION_REQUEST = 0x10;
		public const byte OPEN_SESSION_RESPONSE = 0x11;
		public const byte RAKP_MESSAGE_1 = 0x12;
		public const byte RAKP_MESSAGE_2 = 0x13;
		public const byte RAKP_MESSAGE_3 = 0x14;
		public const byte RAKP_MESSAGE_4 = 0x15;
	}

	/// <summary>Privilege levels (IPMI v2.0 table 22-28).</summary>
	internal static class EXT_PRIVILEGE_LEVEL_CODE
	{
		public const byte CALLBACK = 0x01;
		public const byte USER = 0x02;
		public const byte OPERATOR = 0x03;
		public const byte ADMINISTRATOR = 0x04;
		public const byte OEM = 0x05;
	}
}

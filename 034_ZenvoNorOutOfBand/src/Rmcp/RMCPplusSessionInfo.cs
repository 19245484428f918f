namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// Keys and negotiated values of one RMCP+ (IPMI v2.0) session, shared by the command layer
	/// and the packets it builds.
	/// </summary>
	internal class RMCPplusSessionInfo
	{
		/// <summary>Remote console session ID.</summary>
		public byte[] rmtConsoleSID = new byte[4];
		/// <summary>Managed system (BMC) session ID.</summary>
		public byte[] mngConsoleSID = new byte[4];
		/// <summary>Managed system GUID.</summary>
		public byte[] mngGUID = new byte[16];
		/// <summary>Requested role (privilege level).</summary>
		public byte[] role = new byte[1];
		/// <summary>Whether the BMC key Kg is used.</summary>
		public bool needKg;
		/// <summary>BMC key.</summary>
		public byte[] Kg = new byte[20];
		/// <summary>Session integrity key.</summary>
		public byte[] SIK = new byte[20];
		/// <summary>Integrity key K1.</summary>
		public byte[] K1 = new byte[20];
		/// <summary>Confidentiality key K2 (AES-128 key).</summary>
		public byte[] K2 = new byte[16];
		/// <summary>Negotiated integrity algorithm.</summary>
		public byte[] integrityType = new byte[1];
		/// <summary>Negotiated confidentiality algorithm.</summary>
		public byte[] confidenceType = new byte[1];
		/// <summary>Whether payloads are authenticated.</summary>
		public bool payloadAuthenticated;
		/// <summary>Whether payloads are encrypted.</summary>
		public bool payloadEncypted;
	}
}

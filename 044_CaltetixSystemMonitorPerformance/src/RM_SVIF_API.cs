namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// signature algorithm
	/// </summary>
	public enum PublicKeyAlgorithm
	{
		/// <summary>
		/// DSA
		/// </summary>
		DSA = 0,
		/// <summary>
		/// RSA
		/// </summary>
		RSA = 1
	};

	/// <summary>
	/// cipher algorithm
	/// </summary>
	public enum CipherAlgorithm
	{
		/// <summary>
		/// 3-DES
		/// </summary>
		TripleDES = 3,
		/// <summary>
		/// Blowfish
		/// </summary>
		Blowfish  = 6,
		/// <summary>
		/// AES128
		/// </summary>
		AES128    = 10
	};

	/// <summary>Server's image index</summary>
	public enum ServerIcon
	{
		/// <summary>Nomal</summary>
		Normal				= 1,
		/// <summary>Part error</summary>
		PartError			= 2,
		/// <summary>Stop</summary>
		Stop				= 3,
		/// <summary>Error</summary>
		Error				= 4,
		/// <summary>Nomal with waring threshold error</summary>
		NormalThreWarning	= 5,
		/// <summary>Nomal with error threshold error</summary>
		NormalThreError		= 6,
		/// <summary>Part error with waring threshold error</summary>
		PartErrorThreWarning	= 7,
		/// <summary>Part error with error threshold error</summary>
		PartErrorThreError			= 8
	};

	/// <summary>Server group's image index</summary>
	public enum ServerGroupIcon
	{
		/// <summary>Nomal</summary>
		Normal				= 9,
		/// <summary>Part error</summary>
		PartError			= 10,
		/// <summary>Part stop</summary>
		PartStop			= 11,
		/// <summary>Stop</summary>
		Stop				= 12,
		/// <summary>Error</summary>
		Error				= 13,
		/// <summary>Nomal with waring threshold error</summary>
		NormalThreWarning	= 14,
		/// <summary>Nomal with error threshold error</summary>
		NormalThreError		= 15,
		/// <summary>Part error with waring threshold error</summary>
		PartErrorThreWarning	= 16,
		/// <summary>Part error with error threshold error</summary>
		PartErrorThreError	= 17,
		/// <summary>Part stop with waring threshold error</summary>
		PartStopThreWarning	= 18,
		/// <summary>Part stop with error threshold error</summary>
		PartStopThreError	= 19,
		/// <summary>Error with waring threshold error</summary>
		ErrorThreWarning	= 20,
		/// <summary>Error with error threshold error</summary>
		ErrorThreError		= 21
	};

	/// <summary>Virtual disk volume's image index</summary>
	public enum DiskVolumeIcon
	{
		/// <summary>Nomal</summary>
		Normal = 33,
		/// <summary>Part error</summary>
		PartError = 34,
		///<summary>Stop</summary>
		Stop = 35,
		///<summary>Error</summary>
		Error = 36,
		///<summary>Nomal with waring threshold error</summary>
		NormalThreWarning = 37,
		///<summary>Nomal with error threshold error</summary>
		NormalThreError = 38,
		///<summary>Part error with waring threshold error</summary>
		PartErrorThreWarning = 39,
		///<summary>Part error with error threshold error</summary>
		PartErrorThreError = 40
	};

	/// <summary>Virtual disk array's image index</summary>
	public enum DiskArrayIcon
	{
		/// <summary>Nomal</summary>
		Normal = 41,
		/// <summary>Part error</summary>
		PartError = 42,
		/// <summary>Part stop</summary>
		PartStop = 43,
		///<summary>Stop</summary>
		Stop,
		///<summary>Error</summary>
		Error,
		///<summary>Nomal with waring threshold error</summary>
		NormalThreWarning,
		///<summary>Nomal with error threshold error</summary>
		NormalThreError,
		///<summary>Part error with waring threshold error</summary>
		PartErrorThreWarning,
		///<summary>Part error with error threshold error</summary>
		PartErrorThreError,
		///<summary>Part stop with waring threshold error</summary>
		PartStopThreWarning,
		///<summary>Part stop with error threshold error</summary>
		PartStopThreError,
		///<summary>Error with waring threshold error</summary>
		ErrorThreWarning,
		///<summary>Error with error threshold error</summary>
		ErrorThreError
	};
}

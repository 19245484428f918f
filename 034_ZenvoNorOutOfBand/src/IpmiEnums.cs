namespace ZenvoNor.OutOfBand
{
	/// <summary>IPMI network functions (requests; IPMI v2.0 table 5-1).</summary>
	public enum Netfn : byte
	{
		Chassis = 0x00,
		Bridge = 0x02,
		Sensor = 0x04,
		App = 0x06,
		Firmware = 0x08,
		Storage = 0x0A,
		Transport = 0x0C,
	}

	/// <summary>System power state (Get Chassis Status byte 1 bit 0, ACPI power state).</summary>
	public enum Power : byte
	{
		Off = 0,
		Power_Off = Off,
		On = 1,
		Power_On = On,
	}

	/// <summary>Chassis Control request (IPMI v2.0 table 28-4).</summary>
	public enum PowerControl : byte
	{
		Down = 0x00,
		Up = 0x01,
		Cycle = 0x02,
		Reset = 0x03,
		PulseDiagnosticInterrupt = 0x04,
		ShutdownCommand = 0x05,
	}

	/// <summary>Chassis Identify request: off, blinking for the interval, or on until turned off.</summary>
	public enum LedControl
	{
		Off = 0,
		ForceOff = Off,
		On = 1,
		Default = On,
		ForceOn = 2,
	}

	/// <summary>Chassis type (SMBIOS chassis types, FRU chassis info area).</summary>
	public enum ChassisType : byte
	{
		Other = 0x01,
		Unknown = 0x02,
		Desktop = 0x03,
		LowProfileDesktop = 0x04,
		PizzaBox = 0x05,
		MiniTower = 0x06,
		Tower = 0x07,
		Portable = 0x08,
		LapTop = 0x09,
		Notebook = 0x0A,
		HandHeld = 0x0B,
		DockingStation = 0x0C,
		AllInOne = 0x0D,
		SubNotebook = 0x0E,
		SpaceSaving = 0x0F,
		LunchBox = 0x10,
		MainServerChassis = 0x11,
		ExpansionChassis = 0x12,
		SubChassis = 0x13,
		BusExpansionChassis = 0x14,
		PeripheralChassis = 0x15,
		RaidChassis = 0x16,
		RackMountChassis = 0x17,
		SealedCasePc = 0x18,
		MultiSystemChassis = 0x19,
		CompactPci = 0x1A,
		AdvancedTca = 0x1B,
		Blade = 0x1C,
		BladeEnclosure = 0x1D,
	}

	/// <summary>Clear SEL request (IPMI v2.0 section 31.9).</summary>
	public enum ClearControl : byte
	{
		Status = 0x00,
		InitiateErase = 0xAA,
	}

	/// <summary>Clear SEL erasure progress.</summary>
	public enum ErasureProgress : byte
	{
		InProgress = 0x00,
		Completed = 0x01,
	}

	/// <summary>FRU type/length byte type bits (kept in position), plus Unicode text.</summary>
	public enum EncodeType
	{
		Binary = 0x00,
		BcdPlus = 0x40,
		Bcd = BcdPlus,
		SixBitAscii = 0x80,
		EightBitAscii = 0xC0,
		Unicode = 0x100,
	}

	/// <summary>Event/reading type code class of a sensor (IPMI v2.0 table 42-1).</summary>
	public enum EvtReadingType
	{
		Unspecified,
		Threshold,
		Generic,
		SensorSpecific,
		Oem,
	}

	/// <summary>Analog data format of a sensor reading (SDR sensor units 1 bits 7:6).</summary>
	public enum NumericDataFormat
	{
		Unsigned,
		Signed1Complement,
		Signed2Complement,
		NotAnalogReading,
	}

	/// <summary>Sensor reading linearization (SDR byte 24, IPMI v2.0 section 36.3).</summary>
	public enum Linearize : byte
	{
		Linear = 0x00,
		y_Ln_x = 0x01,
		y_Log_x = 0x02,
		y_Log2_x = 0x03,
		eY_x = 0x04,
		Y_10_x = 0x05,
		Y_2_x = 0x06,
		Yx_1 = 0x07,
		xPower2 = 0x08,
		xPower3 = 0x09,
		Sqrtx = 0x0A,
		cube_Rootx = 0x0B,
		DefaultNonlinear = 0x70,
	}

	/// <summary>Sensor threshold access support (SDR sensor capabilities bits 3:2).</summary>
	public enum SensorThresholdAccessSupport
	{
		NoThresholds,
		Readable,
		ReadableSettable,
		Fixed,
	}

	/// <summary>Sensor hysteresis support (SDR sensor capabilities bits 5:4).</summary>
	public enum SensorHysteresisSupport
	{
		NoHysteresis,
		Readable,
		ReadalbeSettable,
		FixedUnreadable,
	}

	/// <summary>SEL record type class.</summary>
	public enum RecordType
	{
		Unknown,
		SystemEvent,
		OemTimestamp,
		OemNonTimestamp,
	}

	/// <summary>SDR record types (IPMI v2.0 section 43).</summary>
	public enum SdrRecordType : byte
	{
		FullSensor = 0x01,
		CompactSensor = 0x02,
		EventOnly = 0x03,
		EntityAssociation = 0x08,
		DeviceRelativeEntity = 0x09,
		GenericDevLocator = 0x10,
		FruDevLocator = 0x11,
		MgmtCntlDevLocator = 0x12,
		MgmtCntlConfirm = 0x13,
		BmcMsgChanInfo = 0x14,
		Oem = 0xC0,
	}

	/// <summary>Sensor owner ID type (SDR byte 6 bit 0).</summary>
	public enum SensorOwnerIdType : byte
	{
		I2C = 0,
		SystemSoftwareId = 1,
	}

	/// <summary>Whether a sensor's event messages are enabled.</summary>
	public enum SensorEvt
	{
		Unknown,
		Disable,
		Enable,
	}

	/// <summary>
	/// What an RMCP client error was caused by (<see cref="PimRmcpClientException.ErrorCause"/>);
	/// Certification/Login, SessionError/SessionFull, Connection and Error are the names the
	/// provider and the SOL console use for Account, Session, Network and Other.
	/// </summary>
	public enum ErrorCause
	{
		Other,
		Error = Other,
		Account,
		Certification = Account,
		Login = Account,
		Session,
		SessionError = Session,
		SessionFull = Session,
		Network,
		Connection = Network,
		ConnectTimeout,
		ComunicationFailure,
		SessionClose,
	}
}

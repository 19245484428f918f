namespace ZenvoNor.OutOfBand
{
	/// <summary>An IPMI client: its transport and the standard command sets (<see cref="PimIpmiClient"/>).</summary>
	public interface IIpmiClient
	{
		IRmcpClientControl Rmcp { get; }
		IChassisCmds Chassis { get; }
		ISensorCmds Sensor { get; }
		IAppCmds App { get; }
		IStorageCmds Storage { get; }
		ITransCmds Trans { get; }
	}

	/// <summary>An IPMI client with the OEM command set (<see cref="ExpressIpmiClient"/>).</summary>
	public interface IExpressIpmiClient : IIpmiClient
	{
		IExpressOemCmds Oem { get; }
	}

	/// <summary>Application commands (<see cref="StdAppCmds"/>).</summary>
	public interface IAppCmds
	{
		DeviceIdInfo GetDeviceId();
		byte[] GetSystemGuid();
		byte GetChannelNumber();
	}

	/// <summary>Chassis commands (<see cref="StdChassisCmds"/>).</summary>
	public interface IChassisCmds
	{
		byte IdentifyInterval { get; set; }
		ChassisStatusInfo GetChassisStatus();
		void ChassisControl(PowerControl control);
		void ChassisIdentify(LedControl control);
		void SetPowerCycleInterval(byte interval);
	}

	/// <summary>Sensor commands (<see cref="StdSensorCmds"/>).</summary>
	public interface ISensorCmds
	{
		SensorReadingInfo GetSensorInfo(MiniSensorSdr minisdr);
		SensorReadingInfo[] GetAllSensorInfo(MiniSensorSdr[] sdrAry);
		void SetSensorEventEnable(byte sensorNumber, bool status);
	}

	/// <summary>Storage (SEL, SDR, FRU) commands (<see cref="StdStorageCmds"/>).</summary>
	public interface IStorageCmds
	{
		SelRepositoryInfo GetSelInfo();
		ErasureProgress ClearSel(ClearControl cntl);
		SelRecord[] GetAllSelData();
		FruRecord GetPrimaryFruRecord();
		SdrRecordBase[] GetAllSdrData();
		SdrType1and2InfoBase[] GetAllSensorSdrData();
	}

	/// <summary>Transport commands (<see cref="StdTransCmds"/>).</summary>
	public interface ITransCmds
	{
		byte[] GetBmcMacAddress(byte channelNumber);
	}

	/// <summary>OEM commands (<see cref="ExpressOemCmds"/>).</summary>
	public interface IExpressOemCmds
	{
		Power GetCurrentACPIPowerState();
	}
}

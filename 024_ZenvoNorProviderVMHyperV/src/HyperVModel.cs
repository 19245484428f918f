using System;
using System.Management;
using System.Collections.Generic;
using ZenvoNor.Provider;
using ZenvoNor.Model;
using ZenvoNor;

namespace ZenvoNor.Provider.VM.HyperV {
	internal interface IHyperVMachine {
		int MemorySize {
			get;
		}

		string OSName {
			get;
		}

		string OSVersion {
			get;
		}
	}

	// values of Header.OperationStatus in Snapshot
	internal enum OperationalStatus : ushort {
		Unknown = 0,
		OK = 2,
		Degraded = 3,
		PredictiveFailure = 5,
		Stopped = 10,
		InService = 11,
		Dormant = 15,
	}

	// values of Header.HealthState in Snapshot
	internal enum HealthState : ushort {
		Unknown = 0,
		OK = 5,
		MajorFailure = 20,
		CriticalFailure = 25,
	}

	// value of Generation.Role in CSV
	internal enum CSVStatus : uint {
		NoFaults = 0,
		NoDirectIO = 1,
		NoAccess = 2,
		Maintenance = 4,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        NO_FAULT = 334,
	}

	// value of QuorumTypeValue in QuorumInformation
	internal enum QuorumTypeVlaue : uint {
		Unknown = 0,
		NodeMajority = 1,
		NodeAndFileMajority = 2,
		NodeAndDiskMajority = 3,
		NoMajority = 4,
	}

	/// <summary>
	/// Cluster resource states. Pending states start at 128, so they cannot be told apart by a
	/// simple less-than on Offline.
	/// </summary>
	enum ResourceState {
		Unknown = -1,
		Inherited = 0,
		Initializing = 1,
		Online = 2,
		Offline = 3,
		Failed = 4,
		Pending = 128,
		OnlinePending = 129,
		OfflinePending = 130,
	}

	/// <summary>
	/// Passed as a number to TakeOffline; DeleteVM uses TurnOff so the machine stops without a
	/// guest shutdown.
	/// </summary>
	enum OfflineAction : uint {
		TurnOff = 0,
		Save = 1,
		Shutdown = 2,
		ShutdownForced = 3,
	}
	
	enum CheckHeartbeat : uint {
		NoCheck = 0,
		Check = 1,
	}
	
	enum NodeState {
		StateUnknown = -1,
		Up = 0,
		Down = 1,
		Paused = 2,
		Joning = 3,
	}

	enum NodeStatusInformation {
		Unknown = -1,
		Normal = 0,
		Isolated = 1,
		Quarantined = 2,
	}
	enum MigrationState : uint {
		NoMigration = 0,
		Setup = 1,
		DataTransfer = 2,
		Move = 3,
		Canceled = 4,
		Failure = 5,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        Success = 736,
	}
	/// <summary>
	/// The failure codes do not fit in an int, which is why the underlying type is uint.
	/// </summary>
	enum MigrationFailureReason : uint
	{
		S_OK = 0,
		E_BUSY = 0x800700AA,
		E_FAIL = 0x80004005,
	}

	/// <summary>
	/// Flags are combined with "|" to choose which details SearchVM loads; loading fewer keeps
	/// queries cheaper. All covers every single flag from 0x0001 to 0x0400.
	/// </summary>
	[FlagsAttribute]
	internal enum RequiredVMInfo {
		None = 0x0000,
		Setting = 0x0001,
		GlobalSetting = 0x0002,
		CPU = 0x0004,
		Memory = 0x0008,
		NIC = 0x0010,
		Disk = 0x0020,
		OSInfo = 0x0040,
		PowerStatus = 0x0080,
		OSStatus = 0x0100,
		IsClustered = 0x0200,
		HealthState = 0x0400,
		/// <summary>
		/// Preset combinations for specific callers; adding a flag to one of them adds work for
		/// every caller that uses it.
		/// </summary>
		Modification = Setting | GlobalSetting | CPU | Memory | NIC | Disk | PowerStatus | IsClustered,
		Reference = Setting | CPU | Memory | PowerStatus,
		Collect = Setting | GlobalSetting | CPU | Memory | Disk | NIC | OSInfo | OSStatus | PowerStatus, // for HyperVVMManager.Collect
		StatusCheck = Setting | PowerStatus | OSStatus, // for PvmEventListener.CheckStutus
		MachineStatus = Setting | CPU | PowerStatus | OSStatus, // for PvmEventListener.SetMachineStatus
		ShutdownCheck = Setting | GlobalSetting | PowerStatus, // for PvmAgentEventListener
		Migration = Setting | GlobalSetting | CPU | Disk | PowerStatus | IsClustered, // for PvmEventListener.CheckMigration
		Template = Setting | GlobalSetting | NIC,
		All = 0x7FF,
	}

	internal enum ValueRange : ushort {
		Default = 0,
		Minimum = 1,
		Maximum = 2,
		Increment = 3,
		Unkonwn = 10,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        DefaultValue = 637,
	}

	internal enum VHDType : ushort {
		Unknown = 0,
		Fixed = 2,
		Dynamic = 3,
		Differencing = 4,
		PassThrough = 5,
	}

	/// <summary>
	/// Values start at 0x8000 and must not be renumbered, because they are numeric migration type
	/// codes.
	/// </summary>
	public enum MigrationType
	{
		VirtualSystem = 0x8000,
		Storage = 0x8001,
		Staged = 0x8002,
		VirtualSystemAndStorage = 0x8003,
	}

	internal enum BootOrder {
		Floppy = 0,
		Cd = 1,
		Disk = 2,
		Vnic = 3,
	}

	/// <summary>
	/// Keys of DaoUtility.GetMaxFreeSpaceDatastores, in the order MoveVM tries them: VMData is the
	/// first choice (a volume whose name after the host's runs longer than a drive root, such as a
	/// cluster shared volume).
	/// </summary>
	internal enum PartitionType {
		VMData = 0,
	}

	/// <summary>
	/// The cluster's quorum type (MSCluster_Cluster.QuorumTypeValue) under which every node's vote
	/// (weight) counts: node majority.
	/// </summary>
	internal enum NodeWeightSetting : uint {
		Exist = 1,
	}

	internal enum AutomaticStartupAction {
		No = 0,
		Recovery = 1,
		Auto = 2,
	}

	internal enum AutomaticShutdownAction {
		Stop = 0,
		Save = 1,
		Shutdown = 2,
	}

	public enum VirtualHardDiskFormat : ushort {
		vhd = 2,
		vhdx = 3,
	}

	internal enum ClusterReportMessageType {
		Unknown = 0,
		QueryMasterNodeFailure = 1,
		UpdateMasterNode = 2,
	}

	/// <summary>
	/// Only Windows2008R2 is set explicitly; the members after it number on from 1, so inserting a
	/// member shifts every later value.
	/// </summary>
	internal enum WindowsOSVersion : uint {
		// see http://www.microsoft.com/resources/documentation/windows/xp/all/proddocs/en-us/ver.mspx
		// and http://msdn.microsoft.com/en-us/library/windows/desktop/ms724833(v=vs.85).aspx
		Unknown = 0,
		Windows2008R2 = 1,
		Windows2012,
		Windows2012R2,
		Windows2016,
	}

	internal struct EmulatedNIC {
		internal string index;
		internal string address;
		internal string network;
	}

	internal struct SyntheticNIC {
		internal string guid;
		internal string address;
		internal string network;
		internal UInt64 limit;
		internal UInt64 burstlimit;
		internal UInt64 burstsize;
	}

	internal struct HBAInfo {
		internal string WWNN;
		internal string WWPN;
	}

	internal enum PortFeatureType {
		Unknown = 0,
		Acl,
		Bandwidth,
		Offload,
		Profile,
		Security,
		Vlan,
	}

	internal struct IntergrationService {
		internal UInt16 ShutdownEnabled;
		internal UInt16 TimeSyncEnabled;
		internal UInt16 KvpExchangeEnabled;
		internal UInt16 HeartbeatEnabled;
		internal UInt16 VssEnabled;
		internal UInt16 GuestServiceInterfaceEnabled;
	}

	internal enum DesiredEndpointMode : ushort {
		Reserved = 0,
		Access = 0x2,
		Trunk = 0x5,
	}

	internal struct PhysicalNicInfo {
		internal string Name;
		internal string Mac;
	}

	internal struct VirtualSwitchData {
		internal string Name;
		internal string ElementName;
		internal string Caption;
		internal string ConnectedMACAddress;
		internal List<DeviceVLANData> VLANList;
	}

	internal struct DeviceVLANData {
		internal string Name;
		internal int VLANID;
		internal VlanType Type;
	}

	public enum QueryClassIndex {
		ComputerSystem=0,
		Heartbeat=1,
	}
	
} // namespace ZenvoNor.Provider.VM.HyperV

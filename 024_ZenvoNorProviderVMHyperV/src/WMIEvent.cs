using System;
using System.Collections.Generic;
using System.Management;
using ZenvoNor.Core;

namespace ZenvoNor.Provider.VM.HyperV
{
	/// <summary>
	/// Event(Wrapper) that contains HyperVProvider specific informations.
	/// </summary>
	internal class WMIEvent
	{
		#region Cluster Object Type/State enum

		/// <summary>
		/// Cluster Object Type enum.
		/// </summary>
		internal enum ClusterObjectType
		{
			/// <summary>
			/// Handle Object
			/// </summary>
			Handle		= 0,
			/// <summary>
			/// Cluster Object
			/// </summary>
			Cluster		= 1,
			/// <summary>
			/// Node Object
			/// </summary>
			Node		= 2,
			/// <summary>
			/// Group Object
			/// </summary>
			Group		= 3,
			/// <summary>
			/// Resource Object
			/// </summary>
			Resources	= 4,
			/// <summary>
			/// ResourceType Object
			/// </summary>
			ResourceType = 5,
			/// <summary>
			/// Network Object
			/// </summary>
			Network = 6,
			/// <summary>
			/// NetworkInterface Object
			/// </summary>
			NetworkInterface = 7,
			/// <summary>
			/// Registry Object
			/// </summary>
			Registry = 8,
			/// <summary>
			/// Quorum Object
			/// </summary>
			Quorum = 9
		}
		
		/// <summary>
		/// NodeCluster State enum.
		/// </summary>
		internal enum NodeClusterState
		{ 
			/// <summary>
			/// Installed state.
			/// </summary>
			Installed			= 0,
			/// <summary>
			/// Configured state.
			/// </summary>
			Configured			= 1,
			/// <summary>
			/// NotRunning state.
			/// </summary>
			NotRunning			= 3,
			/// <summary>
			/// Running state.
			/// </summary>
			Running				= 19
		}
		
		/// <summary>
		/// Node State enum.
		/// </summary>
		internal enum ClusterNodeState
		{ 
			/// <summary>
			/// Unknown state.
			/// </summary>
			Unknown				= -1,
			/// <summary>
			/// Up state.
			/// </summary>
			Up					= 0,
			/// <summary>
			/// Down state.
			/// </summary>
			Down				= 1,
			/// <summary>
			/// Paused state.
			/// </summary>
			Paused				= 2,
			/// <summary>
			/// Joining state.
			/// </summary>
			Joining				= 3
		}
		
		/// <summary>
		/// Resource State enum.
		/// </summary>
		internal enum ClusterResourceState
		{ 
			/// <summary>
			/// Unknwon state.
			/// </summary>
			StateUnknwon		= -1,
			/// <summary>
			/// Inherited state.
			/// </summary>
			Inherited			= 0,
			/// <summary>
			/// Inited state.
			/// </summary>
			Initializing			= 1,
			/// <summary>
			/// Online state.
			/// </summary>
			Online				= 2,
			/// <summary>
			/// Offline state.
			/// </summary>
			Offline				= 3,
			/// <summary>
			/// Failed state.
			/// </summary>
			Failed					= 4,
			/// <summary>
			/// Pending state.
			/// </summary>
			Pending				= 128,
			/// <summary>
			/// OnlinePending state.
			/// </summary>
			OnlinePending		= 129,
			/// <summary>
			/// OffliePending state.
			/// </summary>
			OfflinePending		= 130
		}
		
		/// <summary>
		/// Group State enum.
		/// </summary>
		internal enum ClusterGroupState
		{
			/// <summary>
			/// Unknown state.
			/// </summary>
			Unknown				= -1,
			/// <summary>
			/// Online state.
			/// </summary>
			Online				= 0,
			/// <summary>
			/// Offline state.
			/// </summary>
			Offline				= 1,
			/// <summary>
			/// Failed state.
			/// </summary>
			Failed				= 2,
			/// <summary>
			/// PartialOnline state.
			/// </summary>
			PartialOnline				= 3,
			/// <summary>
			/// Pending state.
			/// </summary>
			Pending				= 4
		}
		
		/// <summary>
		/// Network State enum.
		/// </summary>
		internal enum ClusterNetworkState
		{ 
			/// <summary>
			/// Unknown state.
			/// </summary>
			Unknown				= -1,
			/// <summary>
			/// Unavailable state.
			/// </summary>
			Unavailable			= 0,
			/// <summary>
			/// Down state.
			/// </summary>
			Down				= 1,
			/// <summary>
			/// Partitioned state.
			/// </summary>
			Partitioned			= 2,
			/// <summary>
			/// Up state.
			/// </summary>
			Up					= 3
		}
		
		/// <summary>
		/// NetworkInterface State enum.
		/// </summary>
		internal enum ClusterNetworkInterfaceState
		{ 
		    /// <summary>
		    /// Unknown state.
		    /// </summary>
		    Unknown				= -1,
		    /// <summary>
		    /// Unavailable state.
		    /// </summary>
		    Unavailable			= 0,
		    /// <summary>
		    /// Failed state.
		    /// </summary>
		    Failed				= 1,
		    /// <summary>
		    /// Unreachable state.
		    /// </summary>
		    Unreachable			= 2,
		    /// <summary>
		    /// Up state.
		    /// </summary>
		    Up					= 3
		}

		#endregion

		#region Static variables

		/// <summary>
		/// class name of statechange event
		/// </summary>
		protected const string CLASS_EVENT_STATE_CHANGE = "MSCluster_EventStateChange";
		/// <summary>
		/// class name of resource statechange event
		/// </summary>
		internal const string CLASS_EVENT_RESOURCE_STATE_CHANGE = "MSCluster_EventResourceStateChange";
		/// <summary>
		/// class name of propertychange event
		/// </summary>
		protected const string CLASS_EVENT_PROPERTY_CHANGE = "MSCluster_EventPropertyChange";
		/// <summary>
		/// Provider ID set to the reported events.
		/// </summary>
		protected const string PROVIDER_ID = "HyperVProvider";

		/// <summary>
		/// Resource type string to use event ID.
		/// </summary>
		internal static readonly string EVENT_RESOURCE_VM = "VM";
		/// <summary>
		/// Resource type string to use event ID.
		/// </summary>
		internal static readonly string EVENT_RESOURCE_VM_CONFIGURATION = "VMConfig";
		/// <summary>
		/// Resource type string to use event ID.
		/// </summary>
		internal static readonly string EVENT_RESOURCE_NETWORK_NAME = "NetworkName";
		/// <summary>
		/// Resource type string to use event ID.
		/// </summary>
		internal static readonly string EVENT_RESOURCE_PHYSICAL_DISK = "PhysicalDisk";

		/// <summary>
		/// Resource type string to classify event by type.
		/// </summary>
		internal static Dictionary<string, string> resourceTypeTable = new Dictionary<string, string> 
		{
			{"Virtual Machine", EVENT_RESOURCE_VM},
			{"Virtual Machine Configuration", EVENT_RESOURCE_VM_CONFIGURATION},
			{"Network Name", EVENT_RESOURCE_NETWORK_NAME},
			{"Physical Disk", EVENT_RESOURCE_PHYSICAL_DISK}
		};

		/// <summary>
		/// EventObjectName field name
		/// </summary>
		internal static readonly string EVENT_OBJECT_NAME	= "EventObjectName";
		/// <summary>
		/// EventObjectName type name
		/// </summary>
		internal static readonly string EVENT_OBJECT_TYPE	= "EventObjectType";
		/// <summary>
		/// EventNewState field name
		/// </summary>
		internal static readonly string EVENT_NEW_STATE		= "EventNewState";
		/// <summary>
		/// EventTypeMinor field name
		/// </summary>
		internal static readonly string EVENT_TYPE_MINOR	= "EventTypeMinor";
		/// <summary>
		/// EventNode
		/// </summary>
		protected static readonly string EVENT_NODE			= "EventNode";

		
		/// <summary>
		/// TimeCreated field name
		/// </summary>
		internal static readonly string TIME_CREATED		= "TIME_CREATED";

		/// <summary>
		/// Key name to abandon "N->Dn EventLog" report to GUI.
		/// </summary>
		protected static readonly string KEY_DISABLE_NODE_DOWN_EVENT			= "DisableNodeDownEvent";
		/// <summary>
		/// Key name to abandon "VM Failure/Online EventLog" report to GUI.
		/// </summary>
		protected static readonly string KEY_DISABLE_VM_FAIL_EVENT				= "DisableVMFailEvent";
		/// <summary>
		/// Key name to abandon "VM LiveMigration(Move)" report to GUI.
		/// </summary>
		protected static readonly string KEY_DISABLE_VM_MOVE_EVENT				= "DisableVMMoveEvent";
		/// <summary>
		/// Key name to abandon "VM Offline EventLog" report to GUI.(Default is Disable) 
		/// </summary>
		protected static readonly string KEY_ENABLE_VM_OFF_EVENT				= "EnableVMOffEvent";
		/// <summary>
		/// Key name to abandon "N/w Down EventLog" report to GUI.
		/// </summary>
		protected static readonly string KEY_DISABLE_NETWORK_EVENT				= "DisableNetworkEvent";
		/// <summary>
		/// Key name to abandon "CSV/Disk Usage EventLog" report to GUI.
		/// </summary>
		protected static readonly string KEY_DISABLE_DISK_USAGE_MONITOR			= "DisableDiskUsageMonitor";
		/// <summary>
		/// Key name to set "*CSV/Disk Usage" threshold value(%).
		/// </summary>
		protected static readonly string KEY_DISK_USAGE_THRESHOLD				= "DiskUsageThreshold";
		/// <summary>
		/// Default value of "*CSV/Disk Usage" threshold value(%).
		/// </summary>
		protected static readonly int defaultDiskUsageThreshold					= 75;
		/// <summary>
		/// "*CSV/Disk Usage" threshold value(%).
		/// </summary>
		internal static double diskUsageThreshold								= WMIEvent.defaultDiskUsageThreshold;
		/// <summary>
		/// Key name to set "CSV/Disk Usage" threshold value(MB).
		/// </summary>
		protected static readonly string KEY_FREE_SPACE_THRESHOLD				= "FreeSpaceThreshold";
		/// <summary>
		/// Default value of "CSV/Disk Usage" threshold value(MB).
		/// </summary>
		internal static readonly ulong defaultFreeSpaceThreshold				= 2048;	// 2GB or less is threshold.
		/// <summary>
		/// "CSV/Disk Usage" threshold value(MB).
		/// </summary>
		internal static ulong freeSpaceThreshold								= WMIEvent.defaultFreeSpaceThreshold;
		internal static ulong criticalThreshold									= 200;
		
		/// <summary>
		/// Resource event IDs.
		/// </summary>
		internal static readonly string DiskScarceId		= "CSV[Scarce]";
		internal static readonly string DiskAbundantId		= "CSV[Abundant]";
		internal static readonly string PausedCriticalId	= "CSV[Critical]";
		internal static readonly string NotPausedCriticalId = "CSV[NonCritical]";
		internal static readonly string CsvNoFaultsId		= "CSV[NoFaults]";
		internal static readonly string CsvNoDirectIOId		= "CSV[NoDirectIO]";
		internal static readonly string CsvNoAccessId		= "CSV[NoAccess]";
		internal static readonly string CsvMaintenanceId	= "CSV[Maintenance]";

		/// <summary>
		/// List of event will be send to GUI.
		/// </summary>
		protected static Dictionary<string, ResourceEvent> enabledList = null;

		/// <summary>
		/// A fake WMIEvent object for static use.
		/// </summary>
		private static WMIEvent wmiEvent = new WMIEvent();

		#endregion Static variables

		#region Growable property

		/// <summary>
		/// Duplicate full list of supported events. 
		/// </summary>
		internal static Dictionary<string, ResourceEvent> ReportList
		{
			get
			{
				// Copies enabledList so that removing an entry here never changes the table that
				// ToResourceEvent and the factory methods look up.
				Dictionary<string, ResourceEvent> dic = new Dictionary<string, ResourceEvent>(enabledList);
				// intance private VM configuration Online event is not reported.
				dic.Remove(GetDetailId(ClusterObjectType.Resources, (int)ClusterResourceState.Online, "Virtual Machine Configuration"));
				
				return dic;
			}
		}
		#endregion Growable property
		
		#region Growable variables

		/// <summary>
		/// HyperVCluster of this target.
		/// </summary>
		protected HyperVCluster cluster;
		/// <summary>
		/// Event ID.
		/// </summary>
		protected string eventId;
		/// <summary>
		/// Name of the event target.
		/// </summary>
		protected string targetname;
		/// <summary>
		/// Time the event was created (UTC).
		/// </summary>
		protected DateTime timeCreated;

		#endregion Growable variables

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public WMIEvent()
		{
			// The table is built once, by the first instance, and it reads the registry switches
			// only at that time. A switch changed later takes effect only after the process
			// restarts.
			if (WMIEvent.enabledList == null)
			{
				WMIEvent.InitializeTable();
			}

			this.timeCreated = DateTime.UtcNow;
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="ev">The WMI event object.</param>
		/// <param name="id">Event ID</param>
		/// <param name="cluster">HyperVCluster of this target.</param>
		public WMIEvent(ManagementBaseObject ev, string id, HyperVCluster cluster)
		{
			this.eventId = id;
			this.cluster = cluster;
			// EventObjectName must be present. A missing value makes ToString throw.
			this.targetname = ev[WMIEvent.EVENT_OBJECT_NAME].ToString();
			// TIME_CREATED holds a Windows FILETIME, which counts 100-nanosecond ticks since 1601
			// in UTC. It is converted here to a UTC DateTime.
			this.timeCreated = DateTime.FromFileTimeUtc(Convert.ToInt64(ev[WMIEvent.TIME_CREATED]));
				
			Logger.Debug.Log("ID:{0} Target:{1}", this.eventId, targetname);
		}

		/// <summary>
		/// Initialize the supported event list.
		/// </summary>
		/// 
		private static void InitializeTable()
		{
			// Each block below adds distinct keys, and Dictionary.Add throws on a duplicate key. A
			// new entry must not reuse a key from another block.
			WMIEvent.enabledList = new Dictionary<string, ResourceEvent>();
			string key = null;

			// Target settings.
			if (!HyperVOperation.GetBoolFromRegistry(WMIEvent.KEY_DISABLE_NODE_DOWN_EVENT, false))
			{
				key = GetDetailId(ClusterObjectType.Node, (int)ClusterNodeState.Down);
				enabledList.Add(key, CreateResourceEvent(key, EventCategory.NodeDown, Resources.MSG_NODE_DOWN_EVENT,
							AdvancedEventCategory.SurveillanceType.ServerResource,
							AdvancedEventCategory.SubType.ServerResource_NodeDownBMC));
				key = GetDetailId(ClusterObjectType.Cluster, (int)NodeClusterState.NotRunning);
				enabledList.Add(key, CreateResourceEvent(key, EventCategory.NodeDown, Resources.MSG_CLUSTER_NOT_RUNNING_EVENT,
							AdvancedEventCategory.SurveillanceType.ServerResource,
							AdvancedEventCategory.SubType.ServerResource_NodeDownBMC));
				key = GetDetailId(ClusterObjectType.Node, (int)ClusterNodeState.Up);
				enabledList.Add(key, CreateResourceEvent(key, EventCategory.NodeUp, Resources.MSG_NODE_UP_EVENT,
							AdvancedEventCategory.SurveillanceType.ServerResource,
							AdvancedEventCategory.SubType.ServerResource_NodeUpBMC));
				key = GetDetailId(ClusterObjectType.Cluster, (int)NodeClusterState.Running);
				enabledList.Add(key, CreateResourceEvent(key, EventCategory.NodeUp, Resources.MSG_CLUSTER_RUNNING_EVENT,
							AdvancedEventCategory.SurveillanceType.ServerResource,
							AdvancedEventCategory.SubType.ServerResource_NodeUpBMC));
			}
			if (!HyperVOperation.GetBoolFromRegistry(WMIEvent.KEY_DISABLE_VM_FAIL_EVENT, false))
			{
				key = GetDetailId(ClusterObjectType.Resources, (int)ClusterResourceState.Failed, "Virtual Machine");
				enabledList.Add(key, CreateResourceEvent(key, EventCategory.VMFail, Resources.MSG_VM_FAIL_EVENT,
							AdvancedEventCategory.SurveillanceType.VmSpecificResource,
							AdvancedEventCategory.SubType.VmSpecificResource_VmFailure));

				key = GetDetailId(ClusterObjectType.Resources, (int)ClusterResourceState.Online, "Virtual Machine");
				enabledList.Add(key, CreateResourceEvent(key, EventCategory.VMOnline, Resources.MSG_VM_ONLINE_EVENT,
							AdvancedEventCategory.SurveillanceType.VmSpecificResource,
							AdvancedEventCategory.SubType.VmSpecificResource_vmResumeFromPausedCritical));
			}
			// This key is the one ReportList leaves out, so the VM configuration Online event is
			// matched and built but is not in the reported list.
			if (!HyperVOperation.GetBoolFromRegistry(WMIEvent.KEY_DISABLE_VM_MOVE_EVENT, false))
			{
				key = GetDetailId(ClusterObjectType.Resources, (int)ClusterResourceState.Online, "Virtual Machine Configuration");
				enabledList.Add(key, CreateResourceEvent(key, EventCategory.VMOnline, Resources.MSG_VM_CONF_ONLINE_EVENT,
				                                         AdvancedEventCategory.SurveillanceType.VmServerResource.ToString(),
				                                         "Online"));
			}
			// The thresholds are read only when disk monitoring is on. Otherwise they keep their
			// defaults of 75 percent and 2048 MB.
			if (!HyperVOperation.GetBoolFromRegistry(WMIEvent.KEY_DISABLE_DISK_USAGE_MONITOR , false))
			{
				// The registry value is read as an unsigned number and stored as a double
				// percentage.
				diskUsageThreshold = (int)HyperVOperation.GetUlongFromRegistry(WMIEvent.KEY_DISK_USAGE_THRESHOLD, (UInt64)WMIEvent.defaultDiskUsageThreshold);
				freeSpaceThreshold = HyperVOperation.GetUlongFromRegistry(WMIEvent.KEY_FREE_SPACE_THRESHOLD, WMIEvent.defaultFreeSpaceThreshold);
				
				enabledList.Add(DiskScarceId,
				                CreateResourceEvent(DiskScarceId, EventCategory.CSVScarce, Resources.MSG_CSV_SCARCE_EVENT
				                                    ,AdvancedEventCategory.SurveillanceType.SharedStorageResource,
				                                    AdvancedEventCategory.SubType.SharedStorageResource_NoticeOnLowFreeSpace));

				enabledList.Add(DiskAbundantId,
				                CreateResourceEvent(DiskAbundantId, EventCategory.CSVAbundant, Resources.MSG_CSV_ABUNDANT_EVENT
				                                    ,AdvancedEventCategory.SurveillanceType.SharedStorageResource,
				                                    AdvancedEventCategory.SubType.SharedStorageResource_LowFreeSpaceNoticeCanceled));

				enabledList.Add(PausedCriticalId,
				                CreateResourceEvent(PausedCriticalId, EventCategory.CSVScarce, Resources.MSG_CSV_CRITICAL_EVENT
				                                    ,AdvancedEventCategory.SurveillanceType.SharedStorageResource,
				                                    AdvancedEventCategory.SubType.SharedStorageResource_vmPausedCriticalBecauseNoFreeSpace));

				enabledList.Add(NotPausedCriticalId,
				                CreateResourceEvent(NotPausedCriticalId, EventCategory.CSVAbundant, Resources.MSG_CSV_NON_CRITICAL_EVENT
				                                    ,AdvancedEventCategory.SurveillanceType.SharedStorageResource,
				                                    AdvancedEventCategory.SubType.SharedStorageResource_vmResumeFromPausedCriticalBecauseFreeSpace));
				enabledList.Add(CsvNoFaultsId,
				                CreateResourceEvent(CsvNoFaultsId, EventCategory.CSVAbundant, Resources.MSG_CSV_NO_FAULTS_EVENT
				                                    ,AdvancedEventCategory.SurveillanceType.SharedStorageResource,
				                                    AdvancedEventCategory.SubType.SharedStorageResource_vmResumeFromPausedCriticalBecauseFreeSpace));
				enabledList.Add(CsvNoDirectIOId, 
				                CreateResourceEvent(CsvNoDirectIOId, EventCategory.CSVScarce, Resources.MSG_CSV_NO_DIRECT_IO_EVENT
				                                    ,AdvancedEventCategory.SurveillanceType.SharedStorageResource,
				                                    AdvancedEventCategory.SubType.SharedStorageResource_vmPausedCriticalBecauseNoFreeSpace));
				enabledList.Add(CsvNoAccessId, 
				                CreateResourceEvent(CsvNoAccessId, EventCategory.CSVScarce, Resources.MSG_CSV_NO_ACCESS_EVENT
				                                    ,AdvancedEventCategory.SurveillanceType.SharedStorageResource,
				                                    AdvancedEventCategory.SubType.SharedStorageResource_vmPausedCriticalBecauseNoFreeSpace));
				enabledList.Add(CsvMaintenanceId, 
				                CreateResourceEvent(CsvMaintenanceId, EventCategory.CSVScarce, Resources.MSG_CSV_MAINTENANCE_EVENT
				                                    ,AdvancedEventCategory.SurveillanceType.SharedStorageResource,
				                                    AdvancedEventCategory.SubType.SharedStorageResource_vmPausedCriticalBecauseNoFreeSpace));
				
				key = GetDetailId(ClusterObjectType.Resources, (int)ClusterResourceState.Offline, "Physical Disk");
				enabledList.Add(key, CreateResourceEvent(key, EventCategory.CSVScarce, Resources.MSG_DISK_OFFLINE_EVENT,
							AdvancedEventCategory.SurveillanceType.SharedStorageResource,
							AdvancedEventCategory.SubType.SharedStorageResource_vmPausedCriticalBecauseNoFreeSpace));
				key = GetDetailId(ClusterObjectType.Resources, (int)ClusterResourceState.Failed, "Physical Disk");
				enabledList.Add(key, CreateResourceEvent(key, EventCategory.CSVScarce, Resources.MSG_DISK_FAIL_EVENT,
							AdvancedEventCategory.SurveillanceType.SharedStorageResource,
							AdvancedEventCategory.SubType.SharedStorageResource_vmPausedCriticalBecauseNoFreeSpace));
				key = GetDetailId(ClusterObjectType.Resources, (int)ClusterResourceState.Online, "Physical Disk");
				enabledList.Add(key, CreateResourceEvent(key, EventCategory.CSVAbundant, Resources.MSG_DISK_ONLINE_EVENT,
							AdvancedEventCategory.SurveillanceType.SharedStorageResource,
							AdvancedEventCategory.SubType.SharedStorageResource_vmResumeFromPausedCriticalBecauseFreeSpace));
			}
			if (HyperVOperation.GetBoolFromRegistry(WMIEvent.KEY_ENABLE_VM_OFF_EVENT, false))
			{
			    key = GetDetailId(ClusterObjectType.Resources, (int)ClusterResourceState.Offline, "Virtual Machine");
			    enabledList.Add(key, CreateResourceEvent(key, EventCategory.VMFail, Resources.MSG_VM_OFFLINE_EVENT,
			                                             AdvancedEventCategory.SurveillanceType.VmSpecificResource,
			                                             AdvancedEventCategory.SubType.VmSpecificResource_VmOffline));
			}
			if (!HyperVOperation.GetBoolFromRegistry(WMIEvent.KEY_DISABLE_NETWORK_EVENT, false))
			{
				key = GetDetailId(ClusterObjectType.Network, (int)ClusterNetworkState.Down);
				enabledList.Add(key, CreateResourceEvent(key, EventCategory.NWDown, Resources.MSG_NW_DOWN_EVENT,
							AdvancedEventCategory.SurveillanceType.ServerResource,
							AdvancedEventCategory.SubType.ServerResource_LanConnectionError));
				key = GetDetailId(ClusterObjectType.Network, (int)ClusterNetworkState.Partitioned);
				enabledList.Add(key, CreateResourceEvent(key, EventCategory.NWDown, Resources.MSG_NW_PARTITIONED_EVENT,
							AdvancedEventCategory.SurveillanceType.ServerResource,
							AdvancedEventCategory.SubType.ServerResource_LanConnectionError));
				key = GetDetailId(ClusterObjectType.Network, (int)ClusterNetworkState.Unavailable);
				enabledList.Add(key, CreateResourceEvent(key, EventCategory.NWDown, Resources.MSG_NW_UNAVAILABLE_EVENT,
							AdvancedEventCategory.SurveillanceType.ServerResource,
							AdvancedEventCategory.SubType.ServerResource_LanConnectionError));
				key = GetDetailId(ClusterObjectType.Network, (int)ClusterNetworkState.Up);
				enabledList.Add(key, CreateResourceEvent(key, EventCategory.NWUp, Resources.MSG_NW_UP_EVENT,
							AdvancedEventCategory.SurveillanceType.ServerResource,// category 7"ServerResource"
							AdvancedEventCategory.SubType.ServerResource_LanConnectionRecovered));// SubType 42"LanConnectionRecovered"
				key = GetDetailId(ClusterObjectType.NetworkInterface, (int)ClusterNetworkInterfaceState.Failed);
				enabledList.Add(key, CreateResourceEvent(key, EventCategory.NWDown, Resources.MSG_NWIF_FAILED_EVENT,
							AdvancedEventCategory.SurveillanceType.ServerResource,
							AdvancedEventCategory.SubType.ServerResource_LanConnectionError));
				key = GetDetailId(ClusterObjectType.NetworkInterface, (int)ClusterNetworkInterfaceState.Unavailable);
				enabledList.Add(key, CreateResourceEvent(key, EventCategory.NWDown, Resources.MSG_NWIF_UNAVAILABLE_EVENT,
							AdvancedEventCategory.SurveillanceType.ServerResource,
							AdvancedEventCategory.SubType.ServerResource_LanConnectionError));
				key = GetDetailId(ClusterObjectType.NetworkInterface, (int)ClusterNetworkInterfaceState.Unreachable);
				enabledList.Add(key, CreateResourceEvent(key, EventCategory.NWDown, Resources.MSG_NWIF_UNREACHABLE_EVENT,
							AdvancedEventCategory.SurveillanceType.ServerResource,
							AdvancedEventCategory.SubType.ServerResource_LanConnectionError));
				key = GetDetailId(ClusterObjectType.NetworkInterface, (int)ClusterNetworkInterfaceState.Up);
				enabledList.Add(key, CreateResourceEvent(key, EventCategory.NWUp, Resources.MSG_NWIF_UP_EVENT,
							AdvancedEventCategory.SurveillanceType.ServerResource,// category 7"ServerResource"
							AdvancedEventCategory.SubType.ServerResource_LanConnectionRecovered));// SubType 42"LanConnectionRecovered"
			}
		}
				
		/// <summary>
		/// Create ResourceEvent from parameters.
		/// </summary>
		/// <param name="detailId">Event ID</param>
		/// <param name="category">Code Category</param>
		/// <param name="message">Event Message</param>
		/// <param name="cateogryAdvanced">Advanced Category</param>
		/// <param name="categorySub">Advanced SubType</param>
		private static ResourceEvent CreateResourceEvent(string detailId, EventCategory category, string message,
		                                                  AdvancedEventCategory.SurveillanceType cateogryAdvanced,
		                                                 AdvancedEventCategory.SubType categorySub)
		{
			ResourceEvent re = CreateResourceEvent(detailId, category, message);

			re.AdvancedCategory(cateogryAdvanced, categorySub);
			
			return re;
		}

		/// <summary>
		/// Create ResourceEvent from parameters.
		/// </summary>
		/// <param name="detailId">Event ID</param>
		/// <param name="category">Code Category</param>
		/// <param name="message">Event Message</param>
		/// <param name="cateogryAdvanced">Advanced Category</param>
		/// <param name="categorySub">Advanced SubType</param>
		private static ResourceEvent CreateResourceEvent(string detailId, EventCategory category, string message,
		                                                 string cateogryAdvanced,
		                                                 string categorySub)
		{
			ResourceEvent re = CreateResourceEvent(detailId, category, message);

			re.AdvancedCategorySurveillance = cateogryAdvanced;
			re.AdvancedCategorySurveillanceSub = categorySub;
			
			return re;
		}

		/// <summary>
		/// Create ResourceEvent from parameters.
		/// </summary>
		/// <param name="detailId">Event ID</param>
		/// <param name="category">Code Category</param>
		/// <param name="message">Event Message</param>
		private static ResourceEvent CreateResourceEvent(string detailId, EventCategory category, string message)
		{
		    // create ResourceEvent object
		    ResourceEvent re = new ResourceEvent();
		    
		    // set properties
		    re.ProviderId	= WMIEvent.PROVIDER_ID;
		    re.Category	= category;
		    re.Detail = new ResourceEventDetail();
		    re.Detail.Id		= detailId;
			// The ID is added to the message so that the console text shows which key produced it,
			// as in "... Event ID:Node[Down]".
			re.Detail.Messages		= message + " Event ID:" + detailId;
		    
		    // logging
		    Logger.Debug.Log(detailId);
		    
		    return re;
		}
		
		private static ResourceEvent CreateResourceEvent(ResourceEvent re)
		{
			// create ResourceEvent object
		    ResourceEvent resourceEvent = new ResourceEvent();
		    
		    // set properties
		    resourceEvent.ProviderId		= re.ProviderId;
		    resourceEvent.Category			= re.Category;
		    resourceEvent.Detail			= new ResourceEventDetail();
		    resourceEvent.Detail.Id			= re.Detail.Id;
			resourceEvent.Detail.Messages	= re.Detail.Messages;
			resourceEvent.AdvancedCategorySurveillance = re.AdvancedCategorySurveillance;
			resourceEvent.AdvancedCategorySurveillanceSub = re.AdvancedCategorySurveillanceSub;
			
			return resourceEvent;
		}

		public virtual ResourceEvent ToResourceEvent()
		{
			ResourceEvent re;
			// Only IDs built by InitializeTable are found here. Any other ID still gives an event,
			// with category None and the unknown-event message, so the caller always gets a
			// non-null result.
			if (enabledList.TryGetValue(this.eventId, out re))
			{
				re = CreateResourceEvent(re);
			}
			else
			{
				re = CreateResourceEvent(this.eventId, EventCategory.None, Resources.MSG_UNKNOWN_EVENT,
				                         AdvancedEventCategory.SurveillanceType.None,
				                         AdvancedEventCategory.SubType.None);
			}
			// The time comes from the received WMI event, or from construction time for the
			// parameterless constructor, and never from the template.
			re.Detail.Time = this.timeCreated;
		    return re;
		}
		
		/// <summary>
		/// Builds the lookup key for an object type and a raw state. The state is cast to the enum
		/// of that object type, so a defined value gives its name, as in Node with 1 giving
		/// "Node[Down]". An undefined value gives its digits, as in Node with 7 giving "Node[7]".
		/// </summary>
		public static string GetDetailId(ClusterObjectType cot, int state)
		{
			switch (cot)
			{
				case (ClusterObjectType.Cluster):
					return FormatId(ClusterObjectType.Cluster.ToString(), ((NodeClusterState)state).ToString());
				case (ClusterObjectType.Node):
					return FormatId(ClusterObjectType.Node.ToString(), ((ClusterNodeState)state).ToString());
				case (ClusterObjectType.Group):
					return FormatId(ClusterObjectType.Group.ToString(), ((ClusterGroupState)state).ToString());
				case (ClusterObjectType.Resources):
					return FormatId(ClusterObjectType.Resources.ToString(), ((ClusterResourceState)state).ToString());
				case (ClusterObjectType.Network):
					return FormatId(ClusterObjectType.Network.ToString(), ((ClusterNetworkState)state).ToString());
				case (ClusterObjectType.NetworkInterface):
					return FormatId(ClusterObjectType.NetworkInterface.ToString(), ((ClusterNetworkInterfaceState)state).ToString());
				default:
					// Types without their own state enum use the type name and a zero-padded
					// state, as in Quorum with 1 giving "Quorum[0001]". Every enum name here has
					// at least four characters, so PadLeft never pads the type part.
					return FormatId(cot.ToString().PadLeft(4, '0'), state.ToString().PadLeft(4, '0'));
			}
		}
		
		/// <summary>
		/// The otype argument is ignored, and the result always starts with "Resources". A type
		/// string that is null or not in resourceTypeTable gives the untyped form, as in
		/// "Resources[Online]". A known type puts its short code in parentheses, as in "Virtual
		/// Machine" with Online giving "Resources(VM)[Online]".
		/// </summary>
		public static string GetDetailId(ClusterObjectType otype, int state, string type)
		{
			string code;
			if (type == null || !resourceTypeTable.TryGetValue(type, out code))
			{
				return FormatId(ClusterObjectType.Resources.ToString(), ((ClusterResourceState)state).ToString());
			}
			else
			{
				return FormatId(ClusterObjectType.Resources.ToString(), ((ClusterResourceState)state).ToString(), code);
			}
		}
		
		private static string FormatId(string cot, string state)
		{
			return FormatId(cot, state, null);
		}
		
		/// <summary>
		/// The layout is type, then an optional "(code)", then "[state]". IsMatch depends on this
		/// layout to cut out the code, so both must change together.
		/// </summary>
		private static string FormatId(string cot, string state, string type)
		{
			if (type != null)
			{
				cot = cot + "(" + type + ")";
			}
			cot = cot + "[" + state + "]";
			return cot;
		}

		/// <summary>
		/// Removes the first "(...)" part from full, returns that part's text in deftype and
		/// compares the rest with notype. Example: full "Resources(VM)[Failed]" gives deftype "VM",
		/// then "Resources[Failed]" is compared. If there is no parenthesis pair, deftype is "" and
		/// full is compared unchanged.
		/// </summary>
		internal static bool IsMatch(string full, string notype, out string deftype)
		{
			int bra = full.IndexOf('(');
			int end = full.IndexOf(')');
			if (bra != -1 && end != -1)
			{
				deftype = full.Substring(bra + 1, end - bra - 1);
				full = full.Remove(bra, end - bra + 1);
			}
			else
			{
				deftype = "";
			}
			// The comparison is ordinal and case-sensitive.
			return full.Equals(notype);
		}

		#endregion Constructors

		#region Static methods for creating specified event classes.

		/// <summary>
		/// Create a WMIEvent object by received event object.
		/// </summary>
		/// <param name="ev">The WMI event object.</param>
		/// <param name="monitor">EventMonitor</param>
		/// <returns>A new HyperVEvent object.</returns>
		internal static WMIEvent Create(ManagementBaseObject ev, EventMonitor monitor)
		{
			// The result is decided only by the WMI class name. Classes other than the three
			// cluster event classes give null.
			if (ev.ClassPath.ClassName == CLASS_EVENT_PROPERTY_CHANGE)
			{
				return CreatePropertyChange(ev, monitor);
			}
			if (ev.ClassPath.ClassName == CLASS_EVENT_RESOURCE_STATE_CHANGE)
			{
				return CreateResourceStateChange(ev, monitor);
			}
			if (ev.ClassPath.ClassName == CLASS_EVENT_STATE_CHANGE)
			{
				return WMIEvent.CreateStateChange(ev, monitor);
			}
			return null;
		}

		/// <summary>
		/// Property changes are reported only for cluster resources of type "Virtual Machine", and
		/// only while the PausedCritical event is enabled. A VM whose health state is MajorFailure
		/// becomes a PausedCritical event. Every other case gives null.
		/// </summary>
		internal static WMIEvent CreatePropertyChange(ManagementBaseObject ev, EventMonitor monitor)
		{
			if (Convert.ToInt32(ev[EVENT_OBJECT_TYPE]) != (int)ClusterObjectType.Resources)
			{
				return null;
			}

			if (!HyperVEventManager.IsEnabled(PausedCriticalId))
			{
				return null;
			}

			string vmconf = ev[EVENT_OBJECT_NAME] as string;
			
			if (string.IsNullOrEmpty(vmconf))
			{
				return null;
			}

			ResourceProperties rp = monitor.Cluster.GetResourceProperties(vmconf);
			if (rp.Type == null || rp.Type != "Virtual Machine")
			{
				return null;
			}

			// A VM that is being deleted gives property changes that must not be reported.
			if (monitor.Cluster.DeleteVM.Contains(vmconf))
			{
				// Here is deleting process.
				Logger.TraceAll.Log("Deleting process. Return.");
				return null;
			}

			List<string> lst = null;
			// When no node name is cached, the node cache is refreshed once. A resource that is
			// still not listed after that is skipped.
			if (rp.Nodename == null)
			{
				// Update the cache.
				Logger.Trace.Log("Node name cache is null. Now updating.");
				lst = monitor.Cluster.UpdateResourceNodename();
				if (!lst.Contains(vmconf))
				{
					return null;
				}
				rp = monitor.Cluster.GetResourceProperties(vmconf);
			}

			HealthState hs = GetVMHealthState(rp, vmconf, monitor.Cluster);
			if (HealthState.Unknown.Equals(hs))
			{
				// Update the cache.
				Logger.Trace.Log("First try getting vm by resource failed.");
				// A non-null lst means the cache was already refreshed above. The cache is
				// refreshed at most once per event, so an Unknown state at this point gives up.
				if (lst != null)
				{
					return null;
				}
				lst = monitor.Cluster.UpdateResourceNodename();
				if (!lst.Contains(vmconf))
				{
					return null;
				}
				rp = monitor.Cluster.GetResourceProperties(vmconf);

				hs = GetVMHealthState(rp, vmconf, monitor.Cluster);
			}
			if (HealthState.MajorFailure.Equals(hs))
			{
				return new WMIPausedCriticalEvent(ev, WMIEvent.PausedCriticalId, monitor);
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Returns null when the node scope is missing or when VM lookup throws.
		/// </summary>
		private static HyperVVM GetVMByResource(ResourceProperties rp, string resource, HyperVCluster cluster)
		{
			HyperVScope scope = cluster.GetNodeScope(rp.Nodename);
			if (scope == null)
			{
				return null;
			}
			HyperVVM hv;
			try
			{
				hv = scope.GetNewVM(rp.VmID, resource, RequiredVMInfo.Setting | RequiredVMInfo.HealthState);
			}
			catch
			{
				Logger.TraceAll.Log("Couldn't get Hb.");
				hv = null;
			}
			return hv;
		}

		/// <summary>
		/// Every failure, including a missing scope or a WMI exception, gives Unknown and never
		/// throws. The caller treats Unknown as "refresh the cache and retry".
		/// </summary>
		private static HealthState GetVMHealthState(ResourceProperties rp, string resource, HyperVCluster cluster)
		{
			HealthState hs = HealthState.Unknown;
			try
			{
				HyperVScope scope = cluster.GetNodeScope(rp.Nodename);
				if (scope == null)
				{
					return hs;
				}
				using (ManagementObject obj = HyperVWMI.GetComputerSystem(scope, rp.VmID, resource))
				{
					hs = (HealthState)HyperVWMIBase.GetValue<ushort>(obj, "HealthState");
				}
			}
			catch
			{
				Logger.TraceAll.Log("Couldn't get Hb.");
			}
			return hs;
		}

		/// <summary>
		/// Create a specific Event object by received state change event.
		/// </summary>
		/// <param name="ev">The WMI event object.</param>
		/// <param name="monitor">EventMonitor</param>
		/// <returns>A new HyperVEvent object.</returns>
		internal static WMIEvent CreateStateChange(ManagementBaseObject ev, EventMonitor monitor)
		{
			ClusterObjectType otype = (ClusterObjectType)Convert.ToInt32(ev[EVENT_OBJECT_TYPE]);
			int state = Convert.ToInt32(ev[EVENT_NEW_STATE]);
			string detailId = WMIEvent.GetDetailId(otype, state);
			    
			EventMonitor.Debug.Log(
				"ID:" + detailId + "/Name:" + ev[EVENT_OBJECT_NAME].ToString());

			// Only keys built by InitializeTable pass, so a registry switch that is off stops the
			// event here.
			if (!enabledList.ContainsKey(detailId))
			{
				// The event is not looking for.
				return null;
			}
			
			// Enabled Cluster state keys give a plain WMIEvent below.
			switch (otype)
			{
				case ClusterObjectType.Cluster:
					return new WMIEvent(ev, detailId, monitor.Cluster);
				case ClusterObjectType.Node:
					// Only the Up state gives an up event. Every other enabled node state, which
					// in practice is Down, gives a down event.
					if (state == (int)WMIEvent.ClusterNodeState.Up)
					{
						return new WMINodeUpEvent(ev, detailId, monitor);
					}
					else
					{
						return new WMINodeDownEvent(ev, detailId, monitor);
					}
				case ClusterObjectType.Network:
					return new WMINetworkEvent(ev, detailId, monitor);
				case ClusterObjectType.NetworkInterface:
					return new WMINetworkInterfaceEvent(ev, detailId, monitor);
				default:
					EventMonitor.Debug.Log("No class found.");
					break;
			}



			return null;
		}

		/// <summary>
		/// Create a specific Event object by received resource state change event.
		/// </summary>
		/// <param name="ev">The WMI event object.</param>
		/// <param name="monitor">EventMonitor</param>
		/// <returns>A specific WMIEvent object according to resource type.</returns>
		internal static WMIEvent CreateResourceStateChange(ManagementBaseObject ev, EventMonitor monitor)
		{
			ClusterObjectType otype = (ClusterObjectType)Convert.ToInt32(ev[EVENT_OBJECT_TYPE]);
			int state = Convert.ToInt32(ev[EVENT_NEW_STATE]);
			string detailId = WMIEvent.GetDetailId(otype, state);
			
			EventMonitor.Debug.Log(
				"ID:" + detailId + "/Name:" + ev[EVENT_OBJECT_NAME].ToString());

			// The ID built above has no type code. The loop compares it with each typed key after
			// taking the code out.
			if (otype != ClusterObjectType.Resources)
			{
				// This is not resource event.
				return null;
			}

			// Type is null until the first key matches, so the cluster is queried at most once and
			// only when some key matches.
			ResourceProperties rp = new ResourceProperties();
			foreach (string id in enabledList.Keys)
			{
				string code;
				if (WMIEvent.IsMatch(id, detailId, out code))
				{
					if (rp.Type == null)
					{
						rp = monitor.Cluster.GetResourceProperties(ev[EVENT_OBJECT_NAME].ToString());
						if (rp.Type == null)
						{
							EventMonitor.Debug.Log("Failed to obtain resource type.");
							return null;
						}
						Logger.Debug.Log("TYPE:" + rp.Type + " ID:" + rp.VmID.ToString());
					}

					string def;
					// The key's code must equal the short code for this resource's type. Without
					// this check, a "Resources[Online]" event from a disk would match the VM key
					// as well. The first matching key in dictionary order decides the result.
					if (WMIEvent.resourceTypeTable.TryGetValue(rp.Type, out def) && def.Equals(code))
					{
						if (rp.Type.Equals("Virtual Machine Configuration"))
						{
							return new WMIVMMoveEvent(ev, id, monitor.Cluster, rp);
						}

						if (rp.Type.Equals("Virtual Machine"))
						{
							return new WMIVMEvent(ev, id, monitor.Cluster, rp);
						}

						// Only "Physical Disk" is left in resourceTypeTable at this point, because
						// "Network Name" has no enabled keys, so this branch handles disks.
						return new WMIDiskEvent(ev, id, monitor);
					}
				}
			}

			return null;
		}
		
		/// <summary>
		/// Check the received event and create report event.
		/// </summary>
		/// <returns>True if the event is to be reported.</returns>
		internal virtual bool ProcessEvent()
		{
			// The base class always reports. Subclasses override this to filter events or to add
			// data.
			return true;
		}

		#endregion Static methods for creating specified event classes.
	}
}

#pragma warning disable 1591

using ZenvoNor.Model;


namespace ZenvoNor.Core
{

	public partial class ActionOrder
	{
		//================================================================================================================
		//名称       : RefreshDiskArray
		//説明       : 指定DiskArrayの情報収集
		//戻り値     : Job
		//引数      
		//収集要求    : DiskArray  DiskArray      指定DiskArray
		//             ␣  : Machine  Machine       ␣
		//             ␣  : Machine[]  Machines      ␣
		//================================================================================================================	
		[Description("ja-JP", "指定DiskArrayの情報収集", new string[] { "DiskArray" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static Job RefreshDiskArray
		(
			System.Guid guid,
			EventBase[] eventBase,
			bool isSync,
			DiskArray DiskArray
		)	
		{
			// Runner for the "RefreshDiskArray" action. It wraps the single DiskArray argument as
			// parameter 0, tagged Object, and fixes the index at 0. It then calls Invoke straight
			// away, so the caller gets a Job rather than an order it could place in a sequence.
			// eventBase and isSync pass through to Invoke untouched. Every ActionOrder built in
			// this file passes null as the fifth constructor argument and
			// PolicyActionType.ActionSequence as the fourth.
			return (new ActionOrder( guid,0,"RefreshDiskArray",PolicyActionType.ActionSequence,null,new ActionParameter(0,"DiskArray",ActionParameterType.Object,DiskArray))).Invoke( eventBase, isSync);
		}//RefreshDiskArray	
		

		//================================================================================================================
		//名称       : RefreshMachineOrder
		//説明       : 収集を利用して指定マシンの情報を更新
		//戻り値     : ActionOrder
		//引数      
		//収集要求    : Machine[]  Machines      ␣
		//             ␣  : Machine  Machine       ␣
		//             ␣  : CollectTargetMap  CollectTargetRequest ␣
		//             ␣  : CollectPriority  CollectPriority   ␣
		//             ␣  : Bool  ReserveMachineRequest      ␣
		//更新対象     : Machine[]  Machines      ␣
		//             ␣  : Machine  Machine       ␣
		//             ␣  : CollectTargetMap  CollectTargetRequest ␣
		//             ␣  : CollectPriority  CollectPriority   ␣
		//             ␣  : Bool  ReserveMachineRequest      ␣
		//================================================================================================================	
		[Description("ja-JP", "収集を利用して指定マシンの情報を更新", new string[] { "Machines", "Machine", "CollectTargetRequest", "CollectPriority", "ReserveMachineRequest" }, new string[] { }, new string[] { "None", "None", "None", "None", "None" }, new string[] { }, "None")]
        public static ActionOrder RefreshMachineOrder
		(
			System.Guid guid,
			int index,
			Machine[] Machines,
			Machine Machine,
			CollectTargetMap CollectTargetRequest,
			CollectPriority CollectPriority,
			bool ReserveMachineRequest
		)
		{
			// Builds the order without running it. The caller's index is stored as given: index 3
			// yields an order at index 3 whose action name is "RefreshMachine", the same string
			// the runner uses, not "RefreshMachineOrder". The five arguments become parameters 0
			// to 4 in signature order. Four are tagged Object; ReserveMachineRequest is tagged
			// Bool, so the reader must unbox it rather than cast a reference.
			return (new ActionOrder( guid,index,"RefreshMachine",PolicyActionType.ActionSequence,null,new ActionParameter(0,"Machines",ActionParameterType.Object,Machines),new ActionParameter(1,"Machine",ActionParameterType.Object,Machine),new ActionParameter(2,"CollectTargetRequest",ActionParameterType.Object,CollectTargetRequest),new ActionParameter(3,"CollectPriority",ActionParameterType.Object,CollectPriority),new ActionParameter(4,"ReserveMachineRequest",ActionParameterType.Bool,ReserveMachineRequest)));
		}//RefreshMachineOrder
		/// <summary>
		/// Reader for a RefreshMachine frame. It overwrites all five caller variables from the
		/// frame's Parameters, using the same keys the builder gave each ActionParameter. Renaming
		/// a parameter in the builder or runner without renaming the key here breaks this lookup.
		/// Because the arguments are ref, each assignment reaches the caller as soon as it runs,
		/// not at the end of the method.
		/// </summary>
		public static void RefreshMachineResult (ActionFrame order,ref Machine[] Machines,ref Machine Machine,ref CollectTargetMap CollectTargetRequest,ref CollectPriority CollectPriority,ref bool ReserveMachineRequest)
		{
            // Reference casts let a null entry through as null. An entry of another type throws
            // InvalidCastException at that line. The caller's variables assigned on earlier lines
            // keep their new values, and those on later lines keep their old ones.
            Machines = (Machine[])order.Parameters["Machines"];			
            Machine = (Machine)order.Parameters["Machine"];			
            CollectTargetRequest = (CollectTargetMap)order.Parameters["CollectTargetRequest"];			
            // This cast succeeds only if the frame holds an instance of CollectPriority, or null
            // when that type is a reference type. The builder stored it under
            // ActionParameterType.Object, so the tag does not say which form the value takes.
            CollectPriority = (CollectPriority)order.Parameters["CollectPriority"];			
            // (bool) unboxes. A null entry throws NullReferenceException, and a boxed value of any
            // other type throws InvalidCastException. The frame must therefore hold a real bool
            // under "ReserveMachineRequest", which the builder's Bool tag is there to provide.
            // This is the last assignment, so the other four variables are already written when it
            // fails.
            ReserveMachineRequest = (bool)order.Parameters["ReserveMachineRequest"];		}	

		//================================================================================================================
		//名称       : RefreshMachine
		//説明       : 収集を利用して指定マシンの情報を更新
		//戻り値     : Job
		//引数      
		//収集要求    : Machine[]  Machines      ␣
		//             ␣  : Machine  Machine       ␣
		//             ␣  : CollectTargetMap  CollectTargetRequest ␣
		//             ␣  : CollectPriority  CollectPriority   ␣
		//             ␣  : Bool  ReserveMachineRequest      ␣
		//更新対象     : Machine[]  Machines      ␣
		//             ␣  : Machine  Machine       ␣
		//             ␣  : CollectTargetMap  CollectTargetRequest ␣
		//             ␣  : CollectPriority  CollectPriority   ␣
		//             ␣  : Bool  ReserveMachineRequest      ␣
		//================================================================================================================	
		[Description("ja-JP", "収集を利用して指定マシンの情報を更新", new string[] { "Machines", "Machine", "CollectTargetRequest", "CollectPriority", "ReserveMachineRequest" }, new string[] { }, new string[] { "None", "None", "None", "None", "None" }, new string[] { }, "None")]
        public static Job RefreshMachine
		(
			System.Guid guid,
			EventBase[] eventBase,
			bool isSync,
			Machine[] Machines,
			Machine Machine,
			CollectTargetMap CollectTargetRequest,
			CollectPriority CollectPriority,
			bool ReserveMachineRequest
		)
		{            
			// Runner with the same five-parameter layout as RefreshMachineOrder, but with index
			// fixed at 0 and the order handed straight to Invoke. Keep the two in step. If one
			// changes a parameter's name, position or type tag and the other does not,
			// RefreshMachineResult will read frames from the two paths differently.
			return (new ActionOrder( guid,0,"RefreshMachine",PolicyActionType.ActionSequence,null,new ActionParameter(0,"Machines",ActionParameterType.Object,Machines),new ActionParameter(1,"Machine",ActionParameterType.Object,Machine),new ActionParameter(2,"CollectTargetRequest",ActionParameterType.Object,CollectTargetRequest),new ActionParameter(3,"CollectPriority",ActionParameterType.Object,CollectPriority),new ActionParameter(4,"ReserveMachineRequest",ActionParameterType.Bool,ReserveMachineRequest))).Invoke( eventBase, isSync);
		}//RefreshMachine	
		

		//================================================================================================================
		//名称       : RefreshNetworkDeviceOrder
		//説明       : 収集を利用して指定ネットワークデバイス(スイッチ)の情報を更新
		//戻り値     : ActionOrder
		//引数      
		//収集要求    : NetworkDevice  NetworkDevice   ␣
		//更新対象     : NetworkDevice  NetworkDevice   ␣
		//================================================================================================================	
		[Description("ja-JP", "収集を利用して指定ネットワークデバイス(スイッチ)の情報を更新", new string[] { "NetworkDevice" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static ActionOrder RefreshNetworkDeviceOrder
		(
			System.Guid guid,
			int index,
			NetworkDevice NetworkDevice
		)
		{
			// Builder for "RefreshNetworkDevice": one Object parameter at position 0 under the key
			// "NetworkDevice", with the index taken from the caller. It is built but not invoked,
			// so running it is left to whoever receives the order.
			return (new ActionOrder( guid,index,"RefreshNetworkDevice",PolicyActionType.ActionSequence,null,new ActionParameter(0,"NetworkDevice",ActionParameterType.Object,NetworkDevice)));
		}//RefreshNetworkDeviceOrder
		/// <summary>
		/// Reader for a RefreshNetworkDevice frame. It holds a single lookup, so there is no
		/// partial state on failure: the caller's variable is either replaced or left unchanged
		/// when the cast throws.
		/// </summary>
		public static void RefreshNetworkDeviceResult (ActionFrame order,ref NetworkDevice NetworkDevice)
		{
            // A null entry yields null. A non-NetworkDevice entry throws InvalidCastException
            // before the assignment, so the caller's variable keeps its previous value.
            NetworkDevice = (NetworkDevice)order.Parameters["NetworkDevice"];		}	

		//================================================================================================================
		//名称       : RefreshNetworkDevice
		//説明       : 収集を利用して指定ネットワークデバイス(スイッチ)の情報を更新
		//戻り値     : Job
		//引数      
		//収集要求    : NetworkDevice  NetworkDevice   ␣
		//更新対象     : NetworkDevice  NetworkDevice   ␣
		//================================================================================================================	
		[Description("ja-JP", "収集を利用して指定ネットワークデバイス(スイッチ)の情報を更新", new string[] { "NetworkDevice" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static Job RefreshNetworkDevice
		(
			System.Guid guid,
			EventBase[] eventBase,
			bool isSync,
			NetworkDevice NetworkDevice
		)
		{            
			// Runner counterpart of RefreshNetworkDeviceOrder, with index 0 and the same single
			// parameter, invoked at once with the caller's events and sync flag. The Job returned
			// is whatever Invoke produces.
			return (new ActionOrder( guid,0,"RefreshNetworkDevice",PolicyActionType.ActionSequence,null,new ActionParameter(0,"NetworkDevice",ActionParameterType.Object,NetworkDevice))).Invoke( eventBase, isSync);
		}//RefreshNetworkDevice	
		

		//================================================================================================================
		//名称       : RegisterPortToVLANOrder
		//説明       : VLANにポートを追加
		//戻り値     : ActionOrder
		//引数      
		//取得元      : NetworkDevice  NetworkDevice   ␣
		//             ␣  : DeviceVlan  DeviceVlan    ␣
		//更新対象     : DevicePort  DevicePort    ␣
		//================================================================================================================	
		[Description("ja-JP", "VLANにポートを追加", new string[] { "NetworkDevice", "DeviceVlan", "DevicePort" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
        public static ActionOrder RegisterPortToVLANOrder
		(
			System.Guid guid,
			int index,
			NetworkDevice NetworkDevice,
			DeviceVlan DeviceVlan,
			DevicePort DevicePort
		)
		{
			// Three Object parameters at positions 0, 1 and 2, in signature order: NetworkDevice,
			// DeviceVlan, DevicePort. The runner uses the same positions. Reordering the method's
			// arguments without updating these positions would make builder and runner frames
			// differ.
			return (new ActionOrder( guid,index,"RegisterPortToVLAN",PolicyActionType.ActionSequence,null,new ActionParameter(0,"NetworkDevice",ActionParameterType.Object,NetworkDevice),new ActionParameter(1,"DeviceVlan",ActionParameterType.Object,DeviceVlan),new ActionParameter(2,"DevicePort",ActionParameterType.Object,DevicePort)));
		}//RegisterPortToVLANOrder
		/// <summary>
		/// Reader for RegisterPortToVLAN. It assigns NetworkDevice, then DeviceVlan, then
		/// DevicePort. If a cast throws midway, the variables before it are updated and those after
		/// it are not.
		/// </summary>
		public static void RegisterPortToVLANResult (ActionFrame order,ref NetworkDevice NetworkDevice,ref DeviceVlan DeviceVlan,ref DevicePort DevicePort)
		{
            NetworkDevice = (NetworkDevice)order.Parameters["NetworkDevice"];			
            DeviceVlan = (DeviceVlan)order.Parameters["DeviceVlan"];			
            // DevicePort is read last. When either earlier cast throws, the caller's DevicePort is
            // left exactly as it was passed in.
            DevicePort = (DevicePort)order.Parameters["DevicePort"];		}	

		//================================================================================================================
		//名称       : RegisterPortToVLAN
		//説明       : VLANにポートを追加
		//戻り値     : Job
		//引数      
		//取得元      : NetworkDevice  NetworkDevice   ␣
		//             ␣  : DeviceVlan  DeviceVlan    ␣
		//更新対象     : DevicePort  DevicePort    ␣
		//================================================================================================================	
		[Description("ja-JP", "VLANにポートを追加", new string[] { "NetworkDevice", "DeviceVlan", "DevicePort" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
        public static Job RegisterPortToVLAN
		(
			System.Guid guid,
			EventBase[] eventBase,
			bool isSync,
			NetworkDevice NetworkDevice,
			DeviceVlan DeviceVlan,
			DevicePort DevicePort
		)
		{            
			// Runner for "RegisterPortToVLAN" with index 0. Its parameter list matches
			// RegisterPortToVLANOrder entry for entry, so RegisterPortToVLANResult can read a
			// frame built by either path.
			return (new ActionOrder( guid,0,"RegisterPortToVLAN",PolicyActionType.ActionSequence,null,new ActionParameter(0,"NetworkDevice",ActionParameterType.Object,NetworkDevice),new ActionParameter(1,"DeviceVlan",ActionParameterType.Object,DeviceVlan),new ActionParameter(2,"DevicePort",ActionParameterType.Object,DevicePort))).Invoke( eventBase, isSync);
		}//RegisterPortToVLAN	
		

		//================================================================================================================
		//名称       : ReleaseDeviceVlanOrder
		//説明       : VLANからマシンを解除
		//戻り値     : ActionOrder
		//引数      
		//取得元      : Machine  Machine       ␣
		//             ␣  : ServerGroup  ServerGroup   ␣
		//================================================================================================================	
		[Description("ja-JP", "VLANからマシンを解除", new string[] { "Machine", "ServerGroup" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static ActionOrder ReleaseDeviceVlanOrder
		(
			System.Guid guid,
			int index,
			Machine Machine,
			ServerGroup ServerGroup
		)
		{
			// Builder for "ReleaseDeviceVlan": Machine at position 0, ServerGroup at 1, both
			// tagged Object. SetDeviceVlanOrder builds the same two names at the same positions
			// under the action name "SetDeviceVlan". Only the action name string tells these two
			// orders apart.
			return (new ActionOrder( guid,index,"ReleaseDeviceVlan",PolicyActionType.ActionSequence,null,new ActionParameter(0,"Machine",ActionParameterType.Object,Machine),new ActionParameter(1,"ServerGroup",ActionParameterType.Object,ServerGroup)));
		}//ReleaseDeviceVlanOrder
		/// <summary>
		/// Reader for ReleaseDeviceVlan. It has the same two keys and casts as SetDeviceVlanResult,
		/// so either reader accepts a frame from either action. Nothing here checks which action
		/// produced the frame.
		/// </summary>
		public static void ReleaseDeviceVlanResult (ActionFrame order,ref Machine Machine,ref ServerGroup ServerGroup)
		{
            // Machine is assigned first. A bad entry under "ServerGroup" therefore still leaves
            // the caller with the new Machine value.
            Machine = (Machine)order.Parameters["Machine"];			
            ServerGroup = (ServerGroup)order.Parameters["ServerGroup"];		}	

		//================================================================================================================
		//名称       : ReleaseDeviceVlan
		//説明       : VLANからマシンを解除
		//戻り値     : Job
		//引数      
		//取得元      : Machine  Machine       ␣
		//             ␣  : ServerGroup  ServerGroup   ␣
		//================================================================================================================	
		[Description("ja-JP", "VLANからマシンを解除", new string[] { "Machine", "ServerGroup" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static Job ReleaseDeviceVlan
		(
			System.Guid guid,
			EventBase[] eventBase,
			bool isSync,
			Machine Machine,
			ServerGroup ServerGroup
		)
		{            
			// Runner for "ReleaseDeviceVlan", index 0, with parameters identical to the builder's.
			// It is invoked immediately with eventBase and isSync.
			return (new ActionOrder( guid,0,"ReleaseDeviceVlan",PolicyActionType.ActionSequence,null,new ActionParameter(0,"Machine",ActionParameterType.Object,Machine),new ActionParameter(1,"ServerGroup",ActionParameterType.Object,ServerGroup))).Invoke( eventBase, isSync);
		}//ReleaseDeviceVlan	
		

		//================================================================================================================
		//名称       : ReleaseHbaOrder
		//説明       : HBAとディスクアレイの関連付け解除
		//戻り値     : ActionOrder
		//引数      
		//取得元      : DiskController  diskController  ␣
		//             ␣  : Parts  hba           ␣
		//更新対象     : Machine[]  Machines      ␣
		//             ␣  : Machine  Machine       ␣
		//             ␣  : HbaInformation[]  HbaInformation  ␣
		//             ␣  : Parts  hba           ␣
		//             ␣  : DiskController  diskController  ␣
		//             ␣  : DiskArray[]  DiskArrays    ␣
		//             ␣  : DiskArray  DiskArray     ␣
		//             ␣  : IODevice  IODevice      ␣
		//================================================================================================================	
		[Description("ja-JP", "HBAとディスクアレイの関連付け解除", new string[] { "hba", "diskController" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static ActionOrder ReleaseHbaOrder
		(
			System.Guid guid,
			int index,
			Parts hba,
			DiskController diskController
		)
		{
			// Builder for "ReleaseHba". hba takes position 0 and diskController position 1,
			// following the method signature rather than the order in the header comment above.
			// The layout matches SetHbaOrder exactly; only the action name string differs.
			return (new ActionOrder( guid,index,"ReleaseHba",PolicyActionType.ActionSequence,null,new ActionParameter(0,"hba",ActionParameterType.Object,hba),new ActionParameter(1,"diskController",ActionParameterType.Object,diskController)));
		}//ReleaseHbaOrder
		/// <summary>
		/// Reader for ReleaseHba. It reads "hba" as Parts and "diskController" as DiskController,
		/// in that order. The keys are lowercase, so the lookup depends on matching that exact
		/// spelling.
		/// </summary>
		public static void ReleaseHbaResult (ActionFrame order,ref Parts hba,ref DiskController diskController)
		{
            // A failure on this first cast leaves both caller variables unchanged. A failure on
            // the next line leaves only hba updated.
            hba = (Parts)order.Parameters["hba"];			
            diskController = (DiskController)order.Parameters["diskController"];		}	

		//================================================================================================================
		//名称       : ReleaseHba
		//説明       : HBAとディスクアレイの関連付け解除
		//戻り値     : Job
		//引数      
		//取得元      : DiskController  diskController  ␣
		//             ␣  : Parts  hba           ␣
		//更新対象     : Machine[]  Machines      ␣
		//             ␣  : Machine  Machine       ␣
		//             ␣  : HbaInformation[]  HbaInformation  ␣
		//             ␣  : Parts  hba           ␣
		//             ␣  : DiskController  diskController  ␣
		//             ␣  : DiskArray[]  DiskArrays    ␣
		//             ␣  : DiskArray  DiskArray     ␣
		//             ␣  : IODevice  IODevice      ␣
		//================================================================================================================	
		[Description("ja-JP", "HBAとディスクアレイの関連付け解除", new string[] { "hba", "diskController" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static Job ReleaseHba
		(
			System.Guid guid,
			EventBase[] eventBase,
			bool isSync,
			Parts hba,
			DiskController diskController
		)
		{            
			// Runner for "ReleaseHba", index 0, with the same two Object parameters in the same
			// order as ReleaseHbaOrder. It is passed straight to Invoke.
			return (new ActionOrder( guid,0,"ReleaseHba",PolicyActionType.ActionSequence,null,new ActionParameter(0,"hba",ActionParameterType.Object,hba),new ActionParameter(1,"diskController",ActionParameterType.Object,diskController))).Invoke( eventBase, isSync);
		}//ReleaseHba	
		

		//================================================================================================================
		//名称       : RequestDownloadFileOrder
		//説明       : ファイルのダウンロードを要求する
		//戻り値     : ActionOrder
		//引数      
		//直接引数     : ticket  ticket        ␣
		//取得元      : DirectoryContents  contents      ␣
		//================================================================================================================	
		[Description("ja-JP", "ファイルのダウンロードを要求する", new string[] { "ticket", "contents" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static ActionOrder RequestDownloadFileOrder
		(
			System.Guid guid,
			int index,
			string ticket,
			ZenvoNor.Model.DirectoryContents contents
		)
		{
			// ticket is the only parameter in this file tagged ActionParameterType.String.
			// contents, a DirectoryContents, is tagged Object. The ticket is stored at position 0,
			// ahead of contents at position 1.
			return (new ActionOrder( guid,index,"RequestDownloadFile",PolicyActionType.ActionSequence,null,new ActionParameter(0,"ticket",ActionParameterType.String,ticket),new ActionParameter(1,"contents",ActionParameterType.Object,contents)));
		}//RequestDownloadFileOrder
		/// <summary>
		/// Reader for RequestDownloadFile. The (string) cast is a reference cast, so a null ticket
		/// entry comes back as null rather than throwing. A value of another type throws
		/// InvalidCastException.
		/// </summary>
		public static void RequestDownloadFileResult (ActionFrame order,ref string ticket,ref ZenvoNor.Model.DirectoryContents contents)
		{
            // ticket is read before contents, so a bad "contents" entry still leaves the caller
            // with the new ticket.
            ticket = (string)order.Parameters["ticket"];			
            contents = (ZenvoNor.Model.DirectoryContents)order.Parameters["contents"];		}	

		//================================================================================================================
		//名称       : RequestDownloadFile
		//説明       : ファイルのダウンロードを要求する
		//戻り値     : Job
		//引数      
		//直接引数     : ticket  ticket        ␣
		//取得元      : DirectoryContents  contents      ␣
		//================================================================================================================	
		[Description("ja-JP", "ファイルのダウンロードを要求する", new string[] { "ticket", "contents" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static Job RequestDownloadFile
		(
			System.Guid guid,
			EventBase[] eventBase,
			bool isSync,
			string ticket,
			ZenvoNor.Model.DirectoryContents contents
		)
		{            
			// Runner for "RequestDownloadFile", index 0, with ticket tagged String and contents
			// tagged Object, matching the builder. It is invoked at once.
			return (new ActionOrder( guid,0,"RequestDownloadFile",PolicyActionType.ActionSequence,null,new ActionParameter(0,"ticket",ActionParameterType.String,ticket),new ActionParameter(1,"contents",ActionParameterType.Object,contents))).Invoke( eventBase, isSync);
		}//RequestDownloadFile	
		

		//================================================================================================================
		//名称       : ScanDatastoreOrder
		//説明       : データストアのスキャン
		//戻り値     : ActionOrder
		//引数      
		//直接引数     : vmServerMachine  vmServerMachine ␣
		//             ␣  : Bool  isIgnoreNotSupported ␣
		//取得元      : StorageProfile  datastoreInfo  ␣
		//================================================================================================================	
		[Description("ja-JP", "データストアのスキャン", new string[] { "vmServerMachine", "isIgnoreNotSupported", "datastoreInfo" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
        public static ActionOrder ScanDatastoreOrder
		(
			System.Guid guid,
			int index,
			ZenvoNor.Model.Machine vmServerMachine,
			bool isIgnoreNotSupported,
			ZenvoNor.Model.StorageProfile[] datastoreInfo
		)
		{
			// Three parameters. vmServerMachine (Object) is at 0 and isIgnoreNotSupported (Bool)
			// at 1. datastoreInfo, an array of StorageProfile, is at 2 and is stored whole as one
			// Object parameter, not as one parameter per element.
			return (new ActionOrder( guid,index,"ScanDatastore",PolicyActionType.ActionSequence,null,new ActionParameter(0,"vmServerMachine",ActionParameterType.Object,vmServerMachine),new ActionParameter(1,"isIgnoreNotSupported",ActionParameterType.Bool,isIgnoreNotSupported),new ActionParameter(2,"datastoreInfo",ActionParameterType.Object,datastoreInfo)));
		}//ScanDatastoreOrder
		/// <summary>
		/// Reader for ScanDatastore. It mixes reference casts with an unboxing cast, so the middle
		/// entry has stricter rules than the other two.
		/// </summary>
		public static void ScanDatastoreResult (ActionFrame order,ref ZenvoNor.Model.Machine vmServerMachine,ref bool isIgnoreNotSupported,ref ZenvoNor.Model.StorageProfile[] datastoreInfo)
		{
            vmServerMachine = (ZenvoNor.Model.Machine)order.Parameters["vmServerMachine"];			
            // Unboxes to bool. A null or non-bool entry throws here, after vmServerMachine has
            // already been written back and before datastoreInfo is read.
            isIgnoreNotSupported = (bool)order.Parameters["isIgnoreNotSupported"];			
            // The array cast accepts null, a StorageProfile[] or, through array covariance, an
            // array of a type derived from StorageProfile. Any other object throws
            // InvalidCastException.
            datastoreInfo = (ZenvoNor.Model.StorageProfile[])order.Parameters["datastoreInfo"];		}	

		//================================================================================================================
		//名称       : ScanDatastore
		//説明       : データストアのスキャン
		//戻り値     : Job
		//引数      
		//直接引数     : vmServerMachine  vmServerMachine ␣
		//             ␣  : Bool  isIgnoreNotSupported ␣
		//取得元      : StorageProfile  datastoreInfo  ␣
		//================================================================================================================	
		[Description("ja-JP", "データストアのスキャン", new string[] { "vmServerMachine", "isIgnoreNotSupported", "datastoreInfo" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
        public static Job ScanDatastore
		(
			System.Guid guid,
			EventBase[] eventBase,
			bool isSync,
			ZenvoNor.Model.Machine vmServerMachine,
			bool isIgnoreNotSupported,
			ZenvoNor.Model.StorageProfile[] datastoreInfo
		)
		{            
			// Runner for "ScanDatastore", index 0, with the three parameters in the builder's
			// order and with the builder's type tags. It is handed to Invoke straight away.
			return (new ActionOrder( guid,0,"ScanDatastore",PolicyActionType.ActionSequence,null,new ActionParameter(0,"vmServerMachine",ActionParameterType.Object,vmServerMachine),new ActionParameter(1,"isIgnoreNotSupported",ActionParameterType.Bool,isIgnoreNotSupported),new ActionParameter(2,"datastoreInfo",ActionParameterType.Object,datastoreInfo))).Invoke( eventBase, isSync);
		}//ScanDatastore	
		

		//================================================================================================================
		//名称       : SetDataCenterOrder
		//説明       : Datacenter名変更
		//戻り値     : ActionOrder
		//引数      
		//取得元      : PhysicalGroup  datacenter     datacenterと対になるVMS上のオブジェクト
		//更新対象     : PhysicalGroup  datacenter     ␣
		//================================================================================================================	
		[Description("ja-JP", "Datacenter名変更", new string[] { "datacenter" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static ActionOrder SetDataCenterOrder
		(
			System.Guid guid,
			int index,
			PhysicalGroup datacenter
		)
		{
			// Builder for "SetDataCenter": one Object parameter keyed "datacenter" in lowercase,
			// with the index taken from the caller. The reader must use that exact key.
			return (new ActionOrder( guid,index,"SetDataCenter",PolicyActionType.ActionSequence,null,new ActionParameter(0,"datacenter",ActionParameterType.Object,datacenter)));
		}//SetDataCenterOrder
		/// <summary>
		/// Reader for SetDataCenter. It performs one lookup and one cast into the caller's
		/// PhysicalGroup variable.
		/// </summary>
		public static void SetDataCenterResult (ActionFrame order,ref PhysicalGroup datacenter)
		{
            // A null entry gives null. An entry of another type throws and leaves the caller's
            // datacenter untouched.
            datacenter = (PhysicalGroup)order.Parameters["datacenter"];		}	

		//================================================================================================================
		//名称       : SetDataCenter
		//説明       : Datacenter名変更
		//戻り値     : Job
		//引数      
		//取得元      : PhysicalGroup  datacenter     datacenterと対になるVMS上のオブジェクト
		//更新対象     : PhysicalGroup  datacenter     ␣
		//================================================================================================================	
		[Description("ja-JP", "Datacenter名変更", new string[] { "datacenter" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static Job SetDataCenter
		(
			System.Guid guid,
			EventBase[] eventBase,
			bool isSync,
			PhysicalGroup datacenter
		)
		{            
			// Runner for "SetDataCenter", index 0, with the single parameter built as in the
			// builder. It is invoked immediately.
			return (new ActionOrder( guid,0,"SetDataCenter",PolicyActionType.ActionSequence,null,new ActionParameter(0,"datacenter",ActionParameterType.Object,datacenter))).Invoke( eventBase, isSync);
		}//SetDataCenter	
		

		//================================================================================================================
		//名称       : SetDegradedStatusOrder
		//説明       : マシンにDegraded Statusを設定
		//戻り値     : ActionOrder
		//引数      
		//取得元      : Machine  Machine       対になるVMS側のホストオブジェクト
		//更新対象     : Machine  Machine       対になるVMS側のホストオブジェクト
		//================================================================================================================	
		[Description("ja-JP", "マシンにDegraded Statusを設定", new string[] { "Machine" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static ActionOrder SetDegradedStatusOrder
		(
			System.Guid guid,
			int index,
			Machine Machine
		)
		{
			// Builder for "SetDegradedStatus": one Machine at position 0, tagged Object.
			// SetFaultedStatusOrder and SetReadyStatusOrder build the same shape and differ only
			// in the action name string.
			return (new ActionOrder( guid,index,"SetDegradedStatus",PolicyActionType.ActionSequence,null,new ActionParameter(0,"Machine",ActionParameterType.Object,Machine)));
		}//SetDegradedStatusOrder
		/// <summary>
		/// Reader for SetDegradedStatus. It has the same key and cast as SetFaultedStatusResult, so
		/// the two are interchangeable on any frame holding "Machine".
		/// </summary>
		public static void SetDegradedStatusResult (ActionFrame order,ref Machine Machine)
		{
            // The reference cast passes null through. A non-Machine entry throws
            // InvalidCastException before the caller's variable is assigned.
            Machine = (Machine)order.Parameters["Machine"];		}	

		//================================================================================================================
		//名称       : SetDegradedStatus
		//説明       : マシンにDegraded Statusを設定
		//戻り値     : Job
		//引数      
		//取得元      : Machine  Machine       対になるVMS側のホストオブジェクト
		//更新対象     : Machine  Machine       対になるVMS側のホストオブジェクト
		//================================================================================================================	
		[Description("ja-JP", "マシンにDegraded Statusを設定", new string[] { "Machine" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static Job SetDegradedStatus
		(
			System.Guid guid,
			EventBase[] eventBase,
			bool isSync,
			Machine Machine
		)
		{            
			// Runner for "SetDegradedStatus", index 0, with the same single Machine parameter,
			// invoked at once with eventBase and isSync.
			return (new ActionOrder( guid,0,"SetDegradedStatus",PolicyActionType.ActionSequence,null,new ActionParameter(0,"Machine",ActionParameterType.Object,Machine))).Invoke( eventBase, isSync);
		}//SetDegradedStatus	
		

		//================================================================================================================
		//名称       : SetDeviceVlanOrder
		//説明       : VLANをマシンへ登録
		//戻り値     : ActionOrder
		//引数      
		//取得元      : ServerGroup  ServerGroup   ␣
		//             ␣  : Machine  Machine       ␣
		//更新対象     : Machine  Machine       ␣
		//             ␣  : ServerGroup  ServerGroup   ␣
		//================================================================================================================	
		[Description("ja-JP", "VLANをマシンへ登録", new string[] { "Machine", "ServerGroup" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static ActionOrder SetDeviceVlanOrder
		(
			System.Guid guid,
			int index,
			Machine Machine,
			ServerGroup ServerGroup
		)
		{
			// Builder for "SetDeviceVlan". Its layout matches ReleaseDeviceVlanOrder: Machine at 0
			// and ServerGroup at 1, both tagged Object. Only the action name string separates the
			// two.
			return (new ActionOrder( guid,index,"SetDeviceVlan",PolicyActionType.ActionSequence,null,new ActionParameter(0,"Machine",ActionParameterType.Object,Machine),new ActionParameter(1,"ServerGroup",ActionParameterType.Object,ServerGroup)));
		}//SetDeviceVlanOrder
		/// <summary>
		/// Reader for SetDeviceVlan. Machine is assigned first, then ServerGroup, with the same
		/// partial-update behaviour on a failing cast as the other two-value readers.
		/// </summary>
		public static void SetDeviceVlanResult (ActionFrame order,ref Machine Machine,ref ServerGroup ServerGroup)
		{
            // When this cast throws, neither caller variable has been changed yet.
            Machine = (Machine)order.Parameters["Machine"];			
            ServerGroup = (ServerGroup)order.Parameters["ServerGroup"];		}	

		//================================================================================================================
		//名称       : SetDeviceVlan
		//説明       : VLANをマシンへ登録
		//戻り値     : Job
		//引数      
		//取得元      : ServerGroup  ServerGroup   ␣
		//             ␣  : Machine  Machine       ␣
		//更新対象     : Machine  Machine       ␣
		//             ␣  : ServerGroup  ServerGroup   ␣
		//================================================================================================================	
		[Description("ja-JP", "VLANをマシンへ登録", new string[] { "Machine", "ServerGroup" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static Job SetDeviceVlan
		(
			System.Guid guid,
			EventBase[] eventBase,
			bool isSync,
			Machine Machine,
			ServerGroup ServerGroup
		)
		{            
			// Runner for "SetDeviceVlan", index 0, with Machine and ServerGroup in the builder's
			// order. It is invoked immediately.
			return (new ActionOrder( guid,0,"SetDeviceVlan",PolicyActionType.ActionSequence,null,new ActionParameter(0,"Machine",ActionParameterType.Object,Machine),new ActionParameter(1,"ServerGroup",ActionParameterType.Object,ServerGroup))).Invoke( eventBase, isSync);
		}//SetDeviceVlan	
		

		//================================================================================================================
		//名称       : SetFaultedStatusOrder
		//説明       : マシンにFaulted Statusを設定
		//戻り値     : ActionOrder
		//引数      
		//取得元      : Machine  Machine       対になるVMS側のホストオブジェクト
		//更新対象     : Machine  Machine       対になるVMS側のホストオブジェクト
		//================================================================================================================	
		[Description("ja-JP", "マシンにFaulted Statusを設定", new string[] { "Machine" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static ActionOrder SetFaultedStatusOrder
		(
			System.Guid guid,
			int index,
			Machine Machine
		)
		{
			// Builder for "SetFaultedStatus": a single Machine at position 0, tagged Object, with
			// the index taken from the caller.
			return (new ActionOrder( guid,index,"SetFaultedStatus",PolicyActionType.ActionSequence,null,new ActionParameter(0,"Machine",ActionParameterType.Object,Machine)));
		}//SetFaultedStatusOrder
		/// <summary>
		/// Reader for SetFaultedStatus. It holds one lookup under the key "Machine".
		/// </summary>
		public static void SetFaultedStatusResult (ActionFrame order,ref Machine Machine)
		{
            // Null passes through. A wrong type throws and leaves the caller's Machine as it was.
            Machine = (Machine)order.Parameters["Machine"];		}	

		//================================================================================================================
		//名称       : SetFaultedStatus
		//説明       : マシンにFaulted Statusを設定
		//戻り値     : Job
		//引数      
		//取得元      : Machine  Machine       対になるVMS側のホストオブジェクト
		//更新対象     : Machine  Machine       対になるVMS側のホストオブジェクト
		//================================================================================================================	
		[Description("ja-JP", "マシンにFaulted Statusを設定", new string[] { "Machine" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static Job SetFaultedStatus
		(
			System.Guid guid,
			EventBase[] eventBase,
			bool isSync,
			Machine Machine
		)
		{            
			// Runner for "SetFaultedStatus", index 0, invoked at once with the caller's events and
			// sync flag.
			return (new ActionOrder( guid,0,"SetFaultedStatus",PolicyActionType.ActionSequence,null,new ActionParameter(0,"Machine",ActionParameterType.Object,Machine))).Invoke( eventBase, isSync);
		}//SetFaultedStatus	
		

		//================================================================================================================
		//名称       : SetHbaOrder
		//説明       : HBAとディスクアレイの関連付け
		//戻り値     : ActionOrder
		//引数      
		//取得元      : DiskController  diskController  ␣
		//             ␣  : Parts  hba           ␣
		//更新対象     : Machine[]  Machines      ␣
		//             ␣  : Machine  Machine       ␣
		//             ␣  : HbaInformation[]  HbaInformation  ␣
		//             ␣  : Parts  hba           ␣
		//             ␣  : DiskController  diskController  ␣
		//             ␣  : DiskArray[]  DiskArrays    ␣
		//             ␣  : DiskArray  DiskArray     ␣
		//             ␣  : IODevice  IODevice      ␣
		//================================================================================================================	
		[Description("ja-JP", "HBAとディスクアレイの関連付け", new string[] { "hba", "diskController" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static ActionOrder SetHbaOrder
		(
			System.Guid guid,
			int index,
			Parts hba,
			DiskController diskController
		)
		{
			// Builder for "SetHba": hba (Parts) at 0 and diskController at 1, both tagged Object.
			// The layout matches ReleaseHbaOrder exactly, so the action name string alone decides
			// which operation runs.
			return (new ActionOrder( guid,index,"SetHba",PolicyActionType.ActionSequence,null,new ActionParameter(0,"hba",ActionParameterType.Object,hba),new ActionParameter(1,"diskController",ActionParameterType.Object,diskController)));
		}//SetHbaOrder
		/// <summary>
		/// Reader for SetHba. It uses the same keys and casts as ReleaseHbaResult.
		/// </summary>
		public static void SetHbaResult (ActionFrame order,ref Parts hba,ref DiskController diskController)
		{
            // hba is written back first. A bad "diskController" entry therefore leaves hba updated
            // and diskController unchanged.
            hba = (Parts)order.Parameters["hba"];			
            diskController = (DiskController)order.Parameters["diskController"];		}	

		//================================================================================================================
		//名称       : SetHba
		//説明       : HBAとディスクアレイの関連付け
		//戻り値     : Job
		//引数      
		//取得元      : DiskController  diskController  ␣
		//             ␣  : Parts  hba           ␣
		//更新対象     : Machine[]  Machines      ␣
		//             ␣  : Machine  Machine       ␣
		//             ␣  : HbaInformation[]  HbaInformation  ␣
		//             ␣  : Parts  hba           ␣
		//             ␣  : DiskController  diskController  ␣
		//             ␣  : DiskArray[]  DiskArrays    ␣
		//             ␣  : DiskArray  DiskArray     ␣
		//             ␣  : IODevice  IODevice      ␣
		//================================================================================================================	
		[Description("ja-JP", "HBAとディスクアレイの関連付け", new string[] { "hba", "diskController" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static Job SetHba
		(
			System.Guid guid,
			EventBase[] eventBase,
			bool isSync,
			Parts hba,
			DiskController diskController
		)
		{            
			// Runner for "SetHba", index 0, with the same two parameters in the same order as
			// SetHbaOrder, handed straight to Invoke.
			return (new ActionOrder( guid,0,"SetHba",PolicyActionType.ActionSequence,null,new ActionParameter(0,"hba",ActionParameterType.Object,hba),new ActionParameter(1,"diskController",ActionParameterType.Object,diskController))).Invoke( eventBase, isSync);
		}//SetHba	
		

		//================================================================================================================
		//名称       : SetReadyStatusOrder
		//説明       : マシンにReadyステータスを設定
		//戻り値     : ActionOrder
		//引数      
		//取得元      : Machine  Machine       対になるVMS側のホストオブジェクト
		//更新対象     : Machine  Machine       対になるVMS側のホストオブジェクト
		//================================================================================================================	
		[Description("ja-JP", "マシンにReadyステータスを設定", new string[] { "Machine" }, new string[] { }, new string[] { "None" }, new string[] { "NoLock" }, "None")]
        public static ActionOrder SetReadyStatusOrder
		(
			System.Guid guid,
			int index,
			Machine Machine
		)
		{
			// Builder for "SetReadyStatus", with the same one-Machine layout as the degraded and
			// faulted builders. Its Description attribute is the only one here whose fourth array
			// is not empty: it holds "NoLock".
			return (new ActionOrder( guid,index,"SetReadyStatus",PolicyActionType.ActionSequence,null,new ActionParameter(0,"Machine",ActionParameterType.Object,Machine)));
		}//SetReadyStatusOrder
	}//ActionOrder
}

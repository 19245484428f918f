/*
 * Wraps datastore, virtual switch VLAN, machine profile, disk volume, virtual machine copy,
 * transfer cleanup and load balancer binding operations as ActionOrder objects, each identified by
 * an operation name and a list of named, numbered parameters. Most operations come as a group of
 * static members. A factory ending in Order only constructs an ActionOrder at an index the caller
 * chooses. A method named after the operation constructs one at index 0 and returns the Job from
 * Invoke. A method ending in Result reads the values back from an ActionFrame's Parameters
 * dictionary into ref arguments. Every order built here uses PolicyActionType.ActionSequence and
 * passes null as the fifth constructor argument. The parameter name strings are the only link
 * between where values are stored and where they are read back, so both sides must stay identical.
 */
using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    /// <summary>
    /// アクション発行情報クラス
    /// </summary>
    public partial class ActionOrder
    {
        /******** ホストプロファイルをチェックする ********
        * ActionName  : CheckCustomProfile
        * Parameter   : 
        *      customProfile*
        *      Type     : ZenvoNor.Model.CustomProfile
        *      osInfo*
        *      Type     : ZenvoNor.OsNameInformation
        *---------------------------------------------------------
        * ReturnValue : Job
        * 
        */
		[DescriptionAttribute("ja-JP", "ホストプロファイルをチェックする", new string[] { "customProfile", "osInfo" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
		public static Job CheckCustomProfile( System.Guid guid, EventBase[] eventBase, bool isSync, global::ZenvoNor.Model.CustomProfile customProfile, global::ZenvoNor.OsNameInformation osInfo )
		{
			// The index is fixed at 0. In this file, only the factories ending in Order take an
			// index from their caller, so a caller that needs another position has to build
			// through one of those.
			Int32 index = 0;
			// The operation name travels as plain text inside the order. It must match the
			// ActionName in the header block exactly, because nothing here checks it against a
			// method or an enum.
			string operation = "CheckCustomProfile";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			// The first constructor argument is the ordinal, 0 and 1 here, following the C#
			// parameter order. The type tag is Object for both because each value is a model
			// instance rather than a primitive.
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "customProfile", ActionParameterType.Object, customProfile ),
					new ActionParameter( 1, "osInfo", ActionParameterType.Object, osInfo )
			};
			// Construction and invocation happen in one step. eventBase and isSync are not
			// inspected here; they are only forwarded to Invoke, and the resulting Job is returned
			// as is.
			ActionOrder order = new ActionOrder( guid, index, operation, actionType, null, parameters );
			return order.Invoke( eventBase, isSync );
		}

        /******** マシンプロファイルをチェックする ********
        * ActionName  : CheckMachineProfile
        * Parameter   : 
        *      machineProfile*
        *      Type     : ZenvoNor.Model.MachineProfile
        *      specifiedExistDisk*
        *      Type     : System.Boolean
        *---------------------------------------------------------
        * ReturnValue : Job
        * 
        */
		[DescriptionAttribute("ja-JP", "マシンプロファイルをチェックする", new string[] { "machineProfile", "specifiedExistDisk" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
		public static ActionOrder CheckMachineProfileOrder( System.Guid guid, System.Int32 index, global::ZenvoNor.Model.MachineProfile machineProfile, System.Boolean specifiedExistDisk )
		{
			// Unlike CheckMachineProfile below, this factory stops after construction and never
			// calls Invoke. Nothing is executed until the caller acts on the returned ActionOrder,
			// and the index comes from the caller instead of being fixed at 0.
			string operation = "CheckMachineProfile";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			// specifiedExistDisk is tagged ActionParameterType.Bool and passed as a boxed bool.
			// CheckMachineProfileResult later unboxes it with a (bool) cast, so whatever ends up
			// stored under that name must still be a bool.
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "machineProfile", ActionParameterType.Object, machineProfile ),
					new ActionParameter( 1, "specifiedExistDisk", ActionParameterType.Bool, specifiedExistDisk )
			};
			return new ActionOrder( guid, index, operation, actionType, null, parameters );
		}

		/// <summary>
		/// アクションの戻り値解析メソッド
		/// </summary>
		public static void CheckMachineProfileResult(ActionFrame order,ref global::ZenvoNor.Model.MachineProfile machineProfile , ref System.Boolean specifiedExistDisk )
		{
			// The Result methods read from the frame's Parameters dictionary by key and never use
			// the ordinals. A key absent from the dictionary makes the indexer throw
			// KeyNotFoundException before any ref argument is assigned.
			Dictionary<string, object> parameter = order.Parameters;
			// A cast to a reference type passes null through unchanged. A stored value of some
			// other type throws InvalidCastException, and machineProfile then keeps the value the
			// caller passed in.
			machineProfile = ( global::ZenvoNor.Model.MachineProfile )parameter["machineProfile"];
			// Unboxing with (bool) throws NullReferenceException when the stored value is null and
			// InvalidCastException when it is not a bool. If either happens, machineProfile has
			// already been overwritten by the previous line.
			specifiedExistDisk = ( System.Boolean )parameter["specifiedExistDisk"];
		}

		/// <summary>
		/// This builds the same two-entry parameter array as CheckMachineProfileOrder but invokes
		/// the result at once. The two methods and the Result reader must be kept in step when a
		/// parameter is added, renamed or reordered.
		/// </summary>
		[DescriptionAttribute("ja-JP", "マシンプロファイルをチェックする", new string[] { "machineProfile", "specifiedExistDisk" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
		public static Job CheckMachineProfile( System.Guid guid, EventBase[] eventBase, bool isSync, global::ZenvoNor.Model.MachineProfile machineProfile, System.Boolean specifiedExistDisk )
		{
			Int32 index = 0;
			string operation = "CheckMachineProfile";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "machineProfile", ActionParameterType.Object, machineProfile ),
					new ActionParameter( 1, "specifiedExistDisk", ActionParameterType.Bool, specifiedExistDisk )
			};
			ActionOrder order = new ActionOrder( guid, index, operation, actionType, null, parameters );
			return order.Invoke( eventBase, isSync );
		}

        /******** ファイル転送のための情報を削除する ********
        * ActionName  : CleanupTransferFile
        * Parameter   : 
        *      ticket*
        *      Type     : System.String
        *---------------------------------------------------------
        * ReturnValue : 成功時は(0)、失敗時は(1)を返します
        * 
        */
		[DescriptionAttribute("ja-JP", "ファイル転送のための情報を削除する", new string[] { "ticket" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
		public static ActionOrder CleanupTransferFileOrder( System.Guid guid, System.Int32 index, System.String ticket )
		{
			// CleanupTransferFile has a single parameter. Its ActionName and its parameter list
			// are the same in all three CleanupTransferFile members below.
			string operation = "CleanupTransferFile";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			// The ticket is tagged ActionParameterType.String and is the only entry, so it sits at
			// ordinal 0.
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "ticket", ActionParameterType.String, ticket )
			};
			return new ActionOrder( guid, index, operation, actionType, null, parameters );
		}

		/// <summary>
		/// アクションの戻り値解析メソッド
		/// </summary>
		public static void CleanupTransferFileResult(ActionFrame order,ref System.String ticket )
		{
			// Only the "ticket" key is read. Any other entries the frame's dictionary may hold are
			// ignored.
			Dictionary<string, object> parameter = order.Parameters;
			// A (string) cast of a null value yields null without throwing. For this parameter,
			// only a missing key or a non-string value raises an exception.
			ticket = ( System.String )parameter["ticket"];
		}

		/// <summary>
		/// The DescriptionAttribute arguments pair the list of parameter names with an array
		/// holding one "None" per name. Adding a parameter means extending both arrays so their
		/// lengths stay equal, here one and one.
		/// </summary>
		[DescriptionAttribute("ja-JP", "ファイル転送のための情報を削除する", new string[] { "ticket" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
		public static Job CleanupTransferFile( System.Guid guid, EventBase[] eventBase, bool isSync, System.String ticket )
		{
			Int32 index = 0;
			string operation = "CleanupTransferFile";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "ticket", ActionParameterType.String, ticket )
			};
			ActionOrder order = new ActionOrder( guid, index, operation, actionType, null, parameters );
			return order.Invoke( eventBase, isSync );
		}

        /******** DiskVolume接続 ********
        * ActionName  : ConnectDiskVolumeToMachine
        * Parameter   : 
        *      Machine*
        *      Type     : ZenvoNor.Model.Machine
        *      MachineProfile*
        *      Type     : ZenvoNor.Model.MachineProfile
        *---------------------------------------------------------
        * ReturnValue : 成功時は(0)、失敗時は(1)を返します。
        * 
        */
		[DescriptionAttribute("ja-JP", "DiskVolume接続", new string[] { "Machine", "MachineProfile" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
		public static ActionOrder ConnectDiskVolumeToMachineOrder( System.Guid guid, System.Int32 index, global::ZenvoNor.Model.Machine Machine, global::ZenvoNor.Model.MachineProfile MachineProfile )
		{
			// Inside these methods, the identifiers Machine and MachineProfile are the parameters
			// themselves. That is why the casts in ConnectDiskVolumeToMachineResult spell out the
			// global:: type names instead of the short ones.
			string operation = "ConnectDiskVolumeToMachine";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			// The key strings "Machine" and "MachineProfile" are capitalised like the C#
			// parameters, unlike the lower-case keys used by the other operations. The Result
			// reader uses these exact spellings.
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "Machine", ActionParameterType.Object, Machine ),
					new ActionParameter( 1, "MachineProfile", ActionParameterType.Object, MachineProfile )
			};
			return new ActionOrder( guid, index, operation, actionType, null, parameters );
		}

		/// <summary>
		/// アクションの戻り値解析メソッド
		/// </summary>
		public static void ConnectDiskVolumeToMachineResult(ActionFrame order,ref global::ZenvoNor.Model.Machine Machine , ref global::ZenvoNor.Model.MachineProfile MachineProfile )
		{
			// The values are read back in the same order they were stored, Machine first and
			// MachineProfile second. If the second lookup throws, Machine has already been
			// assigned.
			Dictionary<string, object> parameter = order.Parameters;
			Machine = ( global::ZenvoNor.Model.Machine )parameter["Machine"];
			MachineProfile = ( global::ZenvoNor.Model.MachineProfile )parameter["MachineProfile"];
		}

		/// <summary>
		/// This is the invoking counterpart of ConnectDiskVolumeToMachineOrder. It has the same
		/// operation name and the same two Object entries, with the index fixed at 0.
		/// </summary>
		[DescriptionAttribute("ja-JP", "DiskVolume接続", new string[] { "Machine", "MachineProfile" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
		public static Job ConnectDiskVolumeToMachine( System.Guid guid, EventBase[] eventBase, bool isSync, global::ZenvoNor.Model.Machine Machine, global::ZenvoNor.Model.MachineProfile MachineProfile )
		{
			Int32 index = 0;
			string operation = "ConnectDiskVolumeToMachine";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "Machine", ActionParameterType.Object, Machine ),
					new ActionParameter( 1, "MachineProfile", ActionParameterType.Object, MachineProfile )
			};
			// The null fifth argument and ActionSequence are the same as in every other order in
			// this file.
			ActionOrder order = new ActionOrder( guid, index, operation, actionType, null, parameters );
			return order.Invoke( eventBase, isSync );
		}

        /******** 仮想マシンのコピー ********
        * ActionName  : CopyVirtualMachine
        * Parameter   : 
        *      vm*
        *      Type     : ZenvoNor.Model.Machine
        *      sourceVM*
        *      Type     : ZenvoNor.Model.Machine
        *      vmServerManager*
        *      Type     : ZenvoNor.Model.Manager
        *      datasotre*
        *      Type     : ZenvoNor.Model.DiskPartition
        *---------------------------------------------------------
        * ReturnValue : 成功時は(0)、失敗時は(1)を返します
        * 
        */
		[DescriptionAttribute("ja-JP", "仮想マシンのコピー", new string[] { "vm", "sourceVM", "vmServerManager", "datasotre" }, new string[] { }, new string[] { "None", "None", "None", "None" }, new string[] { }, "None")]
		public static ActionOrder CopyVirtualMachineOrder( System.Guid guid, System.Int32 index, global::ZenvoNor.Model.Machine vm, global::ZenvoNor.Model.Machine sourceVM, global::ZenvoNor.Model.Manager vmServerManager, global::ZenvoNor.Model.DiskPartition datasotre )
		{
			// vm and sourceVM are both Machine. Only their positions, 0 and 1, and their names
			// tell them apart, so swapping the two arguments at a call site compiles and silently
			// builds a copy in the opposite direction.
			string operation = "CopyVirtualMachine";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			// All four values are tagged Object. "datasotre" is the key both here and in
			// CopyVirtualMachineResult, so it must be written exactly this way on both sides.
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "vm", ActionParameterType.Object, vm ),
					new ActionParameter( 1, "sourceVM", ActionParameterType.Object, sourceVM ),
					new ActionParameter( 2, "vmServerManager", ActionParameterType.Object, vmServerManager ),
					new ActionParameter( 3, "datasotre", ActionParameterType.Object, datasotre )
			};
			// The order is returned without being run; the caller decides when, and whether, it is
			// invoked.
			return new ActionOrder( guid, index, operation, actionType, null, parameters );
		}

		/// <summary>
		/// アクションの戻り値解析メソッド
		/// </summary>
		public static void CopyVirtualMachineResult(ActionFrame order,ref global::ZenvoNor.Model.Machine vm , ref global::ZenvoNor.Model.Machine sourceVM , ref global::ZenvoNor.Model.Manager vmServerManager , ref global::ZenvoNor.Model.DiskPartition datasotre )
		{
			// Four lookups run in sequence. An exception on a later key leaves the earlier ref
			// arguments already overwritten, for example vm and sourceVM updated while
			// vmServerManager and datasotre still hold the caller's values.
			Dictionary<string, object> parameter = order.Parameters;
			vm = ( global::ZenvoNor.Model.Machine )parameter["vm"];
			sourceVM = ( global::ZenvoNor.Model.Machine )parameter["sourceVM"];
			vmServerManager = ( global::ZenvoNor.Model.Manager )parameter["vmServerManager"];
			// The DiskPartition cast reads the same misspelled key that CopyVirtualMachineOrder
			// stored.
			datasotre = ( global::ZenvoNor.Model.DiskPartition )parameter["datasotre"];
		}

		/// <summary>
		/// This has the same four-entry array as CopyVirtualMachineOrder, but it is invoked
		/// immediately at index 0 and returns the Job.
		/// </summary>
		[DescriptionAttribute("ja-JP", "仮想マシンのコピー", new string[] { "vm", "sourceVM", "vmServerManager", "datasotre" }, new string[] { }, new string[] { "None", "None", "None", "None" }, new string[] { }, "None")]
		public static Job CopyVirtualMachine( System.Guid guid, EventBase[] eventBase, bool isSync, global::ZenvoNor.Model.Machine vm, global::ZenvoNor.Model.Machine sourceVM, global::ZenvoNor.Model.Manager vmServerManager, global::ZenvoNor.Model.DiskPartition datasotre )
		{
			Int32 index = 0;
			string operation = "CopyVirtualMachine";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "vm", ActionParameterType.Object, vm ),
					new ActionParameter( 1, "sourceVM", ActionParameterType.Object, sourceVM ),
					new ActionParameter( 2, "vmServerManager", ActionParameterType.Object, vmServerManager ),
					new ActionParameter( 3, "datasotre", ActionParameterType.Object, datasotre )
			};
			// eventBase and isSync go only to Invoke. Building the order itself does not depend on
			// them.
			ActionOrder order = new ActionOrder( guid, index, operation, actionType, null, parameters );
			return order.Invoke( eventBase, isSync );
		}

        /******** データストアの作成 ********
        * ActionName  : CreateDatastore
        * Parameter   : 
        *      vmServerMachine*
        *      Type     : ZenvoNor.Model.Machine
        *      datastoreinfo*
        *      Type     : ZenvoNor.Model.StorageProfile
        *      properties*
        *      Type     : ZenvoNor.Model.CustomProperty[]
        *---------------------------------------------------------
        * ReturnValue : 成功時は(0)、失敗時は(1)を返す。
        * 
        */
		[DescriptionAttribute("ja-JP", "データストアの作成", new string[] { "vmServerMachine", "datastoreinfo", "properties" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
		public static ActionOrder CreateDatastoreOrder( System.Guid guid, System.Int32 index, global::ZenvoNor.Model.Machine vmServerMachine, global::ZenvoNor.Model.StorageProfile datastoreinfo, global::ZenvoNor.Model.CustomProperty[] properties )
		{
			// CreateDatastore takes the server machine, the storage profile and an array of custom
			// properties.
			string operation = "CreateDatastore";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			// The properties array goes in as a single Object-tagged value rather than one entry
			// per element. The order therefore always has three parameters, whether the array
			// holds five items, none, or is null.
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "vmServerMachine", ActionParameterType.Object, vmServerMachine ),
					new ActionParameter( 1, "datastoreinfo", ActionParameterType.Object, datastoreinfo ),
					new ActionParameter( 2, "properties", ActionParameterType.Object, properties )
			};
			// The same three entries at ordinals 0, 1 and 2 are rebuilt in CreateDatastore below.
			// Both copies have to change together.
			return new ActionOrder( guid, index, operation, actionType, null, parameters );
		}

		/// <summary>
		/// アクションの戻り値解析メソッド
		/// </summary>
		public static void CreateDatastoreResult(ActionFrame order,ref global::ZenvoNor.Model.Machine vmServerMachine , ref global::ZenvoNor.Model.StorageProfile datastoreinfo , ref global::ZenvoNor.Model.CustomProperty[] properties )
		{
			// The reader needs only the key names; the ordinals assigned at construction play no
			// part here.
			Dictionary<string, object> parameter = order.Parameters;
			vmServerMachine = ( global::ZenvoNor.Model.Machine )parameter["vmServerMachine"];
			datastoreinfo = ( global::ZenvoNor.Model.StorageProfile )parameter["datastoreinfo"];
			// The value is cast back to CustomProperty[] as a whole array. A null stored value
			// comes back as null rather than as an empty array.
			properties = ( global::ZenvoNor.Model.CustomProperty[] )parameter["properties"];
		}

		[DescriptionAttribute("ja-JP", "データストアの作成", new string[] { "vmServerMachine", "datastoreinfo", "properties" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
		public static Job CreateDatastore( System.Guid guid, EventBase[] eventBase, bool isSync, global::ZenvoNor.Model.Machine vmServerMachine, global::ZenvoNor.Model.StorageProfile datastoreinfo, global::ZenvoNor.Model.CustomProperty[] properties )
		{
			// As in the other invoking methods, the index is 0 and cannot be chosen by the caller.
			Int32 index = 0;
			string operation = "CreateDatastore";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "vmServerMachine", ActionParameterType.Object, vmServerMachine ),
					new ActionParameter( 1, "datastoreinfo", ActionParameterType.Object, datastoreinfo ),
					new ActionParameter( 2, "properties", ActionParameterType.Object, properties )
			};
			ActionOrder order = new ActionOrder( guid, index, operation, actionType, null, parameters );
			return order.Invoke( eventBase, isSync );
		}

        /******** VLAN作成 ********
        * ActionName  : CreateVirtualSwitchVLAN
        * Parameter   : 
        *      NetworkDevice*
        *      Type     : ZenvoNor.Model.NetworkDevice
        *      DeviceVlan*
        *      Type     : ZenvoNor.Model.DeviceVlan
        *      PrivateVlan*
        *      Type     : ZenvoNor.Model.PrivateVlan
        *---------------------------------------------------------
        * ReturnValue : 成功時は(0)、失敗時は(1)を返します
        * 
        */
		[DescriptionAttribute("ja-JP", "VLAN作成", new string[] { "NetworkDevice", "DeviceVlan", "PrivateVlan" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
		public static ActionOrder CreateVirtualSwitchVLANOrder( System.Guid guid, System.Int32 index, global::ZenvoNor.Model.NetworkDevice NetworkDevice, global::ZenvoNor.Model.DeviceVlan DeviceVlan, global::ZenvoNor.Model.PrivateVlan PrivateVlan )
		{
			// CreateVirtualSwitchVLAN and DeleteVirtualSwitchVLAN take identical parameter lists,
			// NetworkDevice, DeviceVlan and PrivateVlan in that order. Only the operation string
			// tells the two orders apart, so a wrong string there silently reverses the intent.
			string operation = "CreateVirtualSwitchVLAN";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			// All three VLAN-related values are Object-tagged model instances, numbered 0 to 2 in
			// declaration order.
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "NetworkDevice", ActionParameterType.Object, NetworkDevice ),
					new ActionParameter( 1, "DeviceVlan", ActionParameterType.Object, DeviceVlan ),
					new ActionParameter( 2, "PrivateVlan", ActionParameterType.Object, PrivateVlan )
			};
			return new ActionOrder( guid, index, operation, actionType, null, parameters );
		}

		/// <summary>
		/// アクションの戻り値解析メソッド
		/// </summary>
		public static void CreateVirtualSwitchVLANResult(ActionFrame order,ref global::ZenvoNor.Model.NetworkDevice NetworkDevice , ref global::ZenvoNor.Model.DeviceVlan DeviceVlan , ref global::ZenvoNor.Model.PrivateVlan PrivateVlan )
		{
			// As with the Machine case, the parameter names match their type names, so the casts
			// need the fully qualified types.
			Dictionary<string, object> parameter = order.Parameters;
			NetworkDevice = ( global::ZenvoNor.Model.NetworkDevice )parameter["NetworkDevice"];
			DeviceVlan = ( global::ZenvoNor.Model.DeviceVlan )parameter["DeviceVlan"];
			PrivateVlan = ( global::ZenvoNor.Model.PrivateVlan )parameter["PrivateVlan"];
		}

		[DescriptionAttribute("ja-JP", "VLAN作成", new string[] { "NetworkDevice", "DeviceVlan", "PrivateVlan" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
		public static Job CreateVirtualSwitchVLAN( System.Guid guid, EventBase[] eventBase, bool isSync, global::ZenvoNor.Model.NetworkDevice NetworkDevice, global::ZenvoNor.Model.DeviceVlan DeviceVlan, global::ZenvoNor.Model.PrivateVlan PrivateVlan )
		{
			// This is the invoking form of CreateVirtualSwitchVLANOrder, with the same operation
			// name and the same three entries.
			Int32 index = 0;
			string operation = "CreateVirtualSwitchVLAN";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "NetworkDevice", ActionParameterType.Object, NetworkDevice ),
					new ActionParameter( 1, "DeviceVlan", ActionParameterType.Object, DeviceVlan ),
					new ActionParameter( 2, "PrivateVlan", ActionParameterType.Object, PrivateVlan )
			};
			ActionOrder order = new ActionOrder( guid, index, operation, actionType, null, parameters );
			return order.Invoke( eventBase, isSync );
		}

        /******** データストアの削除 ********
        * ActionName  : DeleteDatastore
        * Parameter   : 
        *      vmServerMachine*
        *      Type     : ZenvoNor.Model.Machine
        *      datastore*
        *      Type     : ZenvoNor.Model.DiskPartition
        *      enableUnmount*
        *      Type     : System.Boolean
        *---------------------------------------------------------
        * ReturnValue : 成功時は(0)、失敗時は(1)を返す。
        * 
        */
		[DescriptionAttribute("ja-JP", "データストアの削除", new string[] { "vmServerMachine", "datastore", "enableUnmount" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
		public static ActionOrder DeleteDatastoreOrder( System.Guid guid, System.Int32 index, global::ZenvoNor.Model.Machine vmServerMachine, global::ZenvoNor.Model.DiskPartition datastore, System.Boolean enableUnmount )
		{
			// DeleteDatastore combines two model objects with one flag. enableUnmount is the only
			// Bool-tagged entry and sits at ordinal 2.
			string operation = "DeleteDatastore";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "vmServerMachine", ActionParameterType.Object, vmServerMachine ),
					new ActionParameter( 1, "datastore", ActionParameterType.Object, datastore ),
					new ActionParameter( 2, "enableUnmount", ActionParameterType.Bool, enableUnmount )
			};
			// The order is only constructed here. DeleteDatastore below is the variant that calls
			// Invoke.
			return new ActionOrder( guid, index, operation, actionType, null, parameters );
		}

		/// <summary>
		/// アクションの戻り値解析メソッド
		/// </summary>
		public static void DeleteDatastoreResult(ActionFrame order,ref global::ZenvoNor.Model.Machine vmServerMachine , ref global::ZenvoNor.Model.DiskPartition datastore , ref System.Boolean enableUnmount )
		{
			// The final step unboxes enableUnmount with a (bool) cast. A null or non-bool value
			// throws after vmServerMachine and datastore have already been assigned.
			Dictionary<string, object> parameter = order.Parameters;
			vmServerMachine = ( global::ZenvoNor.Model.Machine )parameter["vmServerMachine"];
			datastore = ( global::ZenvoNor.Model.DiskPartition )parameter["datastore"];
			enableUnmount = ( System.Boolean )parameter["enableUnmount"];
		}

		[DescriptionAttribute("ja-JP", "データストアの削除", new string[] { "vmServerMachine", "datastore", "enableUnmount" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
		public static Job DeleteDatastore( System.Guid guid, EventBase[] eventBase, bool isSync, global::ZenvoNor.Model.Machine vmServerMachine, global::ZenvoNor.Model.DiskPartition datastore, System.Boolean enableUnmount )
		{
			// The index is fixed at 0, and the rest of the construction repeats
			// DeleteDatastoreOrder exactly.
			Int32 index = 0;
			string operation = "DeleteDatastore";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "vmServerMachine", ActionParameterType.Object, vmServerMachine ),
					new ActionParameter( 1, "datastore", ActionParameterType.Object, datastore ),
					new ActionParameter( 2, "enableUnmount", ActionParameterType.Bool, enableUnmount )
			};
			ActionOrder order = new ActionOrder( guid, index, operation, actionType, null, parameters );
			return order.Invoke( eventBase, isSync );
		}

        /******** データストア上のファイルを削除します。 ********
        * ActionName  : DeleteDatastoreFile
        * Parameter   : 
        *      vmServerManager*
        *      Type     : ZenvoNor.Model.Manager
        *      datastore*
        *      Type     : ZenvoNor.Model.DiskPartition
        *      folderPath*
        *      Type     : System.String
        *      file*
        *      Type     : ZenvoNor.Model.DatastoreFile
        *---------------------------------------------------------
        * ReturnValue : 成功時は(0)、失敗時は(1)を返す
        * 
        */
		[DescriptionAttribute("ja-JP", "データストア上のファイルを削除します。", new string[] { "vmServerManager", "datastore", "folderPath", "file" }, new string[] { }, new string[] { "None", "None", "None", "None" }, new string[] { }, "None")]
		public static ActionOrder DeleteDatastoreFileOrder( System.Guid guid, System.Int32 index, global::ZenvoNor.Model.Manager vmServerManager, global::ZenvoNor.Model.DiskPartition datastore, System.String folderPath, global::ZenvoNor.Model.DatastoreFile file )
		{
			// DeleteDatastoreFile mixes types. Its entries are Object, Object, String and Object
			// at ordinals 0 to 3, and folderPath is the only entry tagged String.
			string operation = "DeleteDatastoreFile";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			// The folder path and the file are kept as separate entries; nothing here joins them
			// into one path.
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "vmServerManager", ActionParameterType.Object, vmServerManager ),
					new ActionParameter( 1, "datastore", ActionParameterType.Object, datastore ),
					new ActionParameter( 2, "folderPath", ActionParameterType.String, folderPath ),
					new ActionParameter( 3, "file", ActionParameterType.Object, file )
			};
			return new ActionOrder( guid, index, operation, actionType, null, parameters );
		}

		/// <summary>
		/// アクションの戻り値解析メソッド
		/// </summary>
		public static void DeleteDatastoreFileResult(ActionFrame order,ref global::ZenvoNor.Model.Manager vmServerManager , ref global::ZenvoNor.Model.DiskPartition datastore , ref System.String folderPath , ref global::ZenvoNor.Model.DatastoreFile file )
		{
			// Each of the four keys is looked up independently. A (string) cast on folderPath
			// accepts null, while the DatastoreFile cast rejects any value of another type.
			Dictionary<string, object> parameter = order.Parameters;
			vmServerManager = ( global::ZenvoNor.Model.Manager )parameter["vmServerManager"];
			datastore = ( global::ZenvoNor.Model.DiskPartition )parameter["datastore"];
			folderPath = ( System.String )parameter["folderPath"];
			file = ( global::ZenvoNor.Model.DatastoreFile )parameter["file"];
		}

		[DescriptionAttribute("ja-JP", "データストア上のファイルを削除します。", new string[] { "vmServerManager", "datastore", "folderPath", "file" }, new string[] { }, new string[] { "None", "None", "None", "None" }, new string[] { }, "None")]
		public static Job DeleteDatastoreFile( System.Guid guid, EventBase[] eventBase, bool isSync, global::ZenvoNor.Model.Manager vmServerManager, global::ZenvoNor.Model.DiskPartition datastore, System.String folderPath, global::ZenvoNor.Model.DatastoreFile file )
		{
			// This is the invoking counterpart with the same four entries, run at index 0.
			Int32 index = 0;
			string operation = "DeleteDatastoreFile";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "vmServerManager", ActionParameterType.Object, vmServerManager ),
					new ActionParameter( 1, "datastore", ActionParameterType.Object, datastore ),
					new ActionParameter( 2, "folderPath", ActionParameterType.String, folderPath ),
					new ActionParameter( 3, "file", ActionParameterType.Object, file )
			};
			ActionOrder order = new ActionOrder( guid, index, operation, actionType, null, parameters );
			return order.Invoke( eventBase, isSync );
		}

        /******** DPM上からマシンの固有情報を削除する ********
        * ActionName  : DeleteInformation
        * Parameter   : 
        *      Machine*
        *      Type     : ZenvoNor.Model.Machine
        *      Clear*
        *      Type     : System.Boolean
        *      force*
        *      Type     : System.Boolean
        *---------------------------------------------------------
        * ReturnValue : 成功時は(0)、失敗時は(1)を返す。
        * 
        */
		[DescriptionAttribute("ja-JP", "DPM上からマシンの固有情報を削除する", new string[] { "Machine", "Clear", "force" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
		public static ActionOrder DeleteInformationOrder( System.Guid guid, System.Int32 index, global::ZenvoNor.Model.Machine Machine, System.Boolean Clear, System.Boolean force )
		{
			// DeleteInformation carries two Bool flags side by side, Clear at ordinal 1 and force
			// at ordinal 2. Because both are bool, passing them in the wrong order at a call site
			// compiles without complaint.
			string operation = "DeleteInformation";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "Machine", ActionParameterType.Object, Machine ),
					new ActionParameter( 1, "Clear", ActionParameterType.Bool, Clear ),
					new ActionParameter( 2, "force", ActionParameterType.Bool, force )
			};
			// No check is made on the flag combination. Any pairing of Clear and force is stored
			// as given.
			return new ActionOrder( guid, index, operation, actionType, null, parameters );
		}

		/// <summary>
		/// アクションの戻り値解析メソッド
		/// </summary>
		public static void DeleteInformationResult(ActionFrame order,ref global::ZenvoNor.Model.Machine Machine , ref System.Boolean Clear , ref System.Boolean force )
		{
			// Both flags are unboxed separately, so either a null or a non-bool stored value stops
			// the method at that line.
			Dictionary<string, object> parameter = order.Parameters;
			Machine = ( global::ZenvoNor.Model.Machine )parameter["Machine"];
			Clear = ( System.Boolean )parameter["Clear"];
			force = ( System.Boolean )parameter["force"];
		}

		[DescriptionAttribute("ja-JP", "DPM上からマシンの固有情報を削除する", new string[] { "Machine", "Clear", "force" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
		public static Job DeleteInformation( System.Guid guid, EventBase[] eventBase, bool isSync, global::ZenvoNor.Model.Machine Machine, System.Boolean Clear, System.Boolean force )
		{
			// This is the invoking form, with the same three entries and the index fixed at 0.
			Int32 index = 0;
			string operation = "DeleteInformation";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "Machine", ActionParameterType.Object, Machine ),
					new ActionParameter( 1, "Clear", ActionParameterType.Bool, Clear ),
					new ActionParameter( 2, "force", ActionParameterType.Bool, force )
			};
			ActionOrder order = new ActionOrder( guid, index, operation, actionType, null, parameters );
			return order.Invoke( eventBase, isSync );
		}

        /******** VLAN削除 ********
        * ActionName  : DeleteVirtualSwitchVLAN
        * Parameter   : 
        *      NetworkDevice*
        *      Type     : ZenvoNor.Model.NetworkDevice
        *      DeviceVlan*
        *      Type     : ZenvoNor.Model.DeviceVlan
        *      PrivateVlan*
        *      Type     : ZenvoNor.Model.PrivateVlan
        *---------------------------------------------------------
        * ReturnValue : 成功時は(0)、失敗時は(1)を返します
        * 
        */
		[DescriptionAttribute("ja-JP", "VLAN削除", new string[] { "NetworkDevice", "DeviceVlan", "PrivateVlan" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
		public static ActionOrder DeleteVirtualSwitchVLANOrder( System.Guid guid, System.Int32 index, global::ZenvoNor.Model.NetworkDevice NetworkDevice, global::ZenvoNor.Model.DeviceVlan DeviceVlan, global::ZenvoNor.Model.PrivateVlan PrivateVlan )
		{
			// The parameters are identical to CreateVirtualSwitchVLANOrder; only the operation
			// string "DeleteVirtualSwitchVLAN" differs.
			string operation = "DeleteVirtualSwitchVLAN";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "NetworkDevice", ActionParameterType.Object, NetworkDevice ),
					new ActionParameter( 1, "DeviceVlan", ActionParameterType.Object, DeviceVlan ),
					new ActionParameter( 2, "PrivateVlan", ActionParameterType.Object, PrivateVlan )
			};
			return new ActionOrder( guid, index, operation, actionType, null, parameters );
		}

		/// <summary>
		/// アクションの戻り値解析メソッド
		/// </summary>
		public static void DeleteVirtualSwitchVLANResult(ActionFrame order,ref global::ZenvoNor.Model.NetworkDevice NetworkDevice , ref global::ZenvoNor.Model.DeviceVlan DeviceVlan , ref global::ZenvoNor.Model.PrivateVlan PrivateVlan )
		{
			// The keys and casts mirror CreateVirtualSwitchVLANResult one for one.
			Dictionary<string, object> parameter = order.Parameters;
			NetworkDevice = ( global::ZenvoNor.Model.NetworkDevice )parameter["NetworkDevice"];
			DeviceVlan = ( global::ZenvoNor.Model.DeviceVlan )parameter["DeviceVlan"];
			PrivateVlan = ( global::ZenvoNor.Model.PrivateVlan )parameter["PrivateVlan"];
		}

		[DescriptionAttribute("ja-JP", "VLAN削除", new string[] { "NetworkDevice", "DeviceVlan", "PrivateVlan" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
		public static Job DeleteVirtualSwitchVLAN( System.Guid guid, EventBase[] eventBase, bool isSync, global::ZenvoNor.Model.NetworkDevice NetworkDevice, global::ZenvoNor.Model.DeviceVlan DeviceVlan, global::ZenvoNor.Model.PrivateVlan PrivateVlan )
		{
			// The index is 0 and the Job comes straight from Invoke, as in the other invoking
			// methods.
			Int32 index = 0;
			string operation = "DeleteVirtualSwitchVLAN";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "NetworkDevice", ActionParameterType.Object, NetworkDevice ),
					new ActionParameter( 1, "DeviceVlan", ActionParameterType.Object, DeviceVlan ),
					new ActionParameter( 2, "PrivateVlan", ActionParameterType.Object, PrivateVlan )
			};
			ActionOrder order = new ActionOrder( guid, index, operation, actionType, null, parameters );
			return order.Invoke( eventBase, isSync );
		}
        /******** ロードバランサグループからリアルサーバを解除します。 ********
        * ActionName  : DeleteVSRSBind
        * Parameter   : 
        *      LoadBalancerGroup*
        *      Type     : ZenvoNor.Model.LoadBalancerGroup
        *      ServerDefinition*
        *      Type     : ZenvoNor.Model.ServerDefinition
        *      IpAddressDefinition*
        *      Type     : ZenvoNor.Model.IpAddressDefinition
        *---------------------------------------------------------
        * ReturnValue : 成功時は(0)、失敗時は(1)を返す。
        * 
        */
		[DescriptionAttribute("ja-JP", "ロードバランサグループからリアルサーバを解除します。", new string[] { "LoadBalancerGroup", "ServerDefinition", "IpAddressDefinition" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
		public static ActionOrder DeleteVSRSBindOrder( System.Guid guid, System.Int32 index, global::ZenvoNor.Model.LoadBalancerGroup LoadBalancerGroup, global::ZenvoNor.Model.ServerDefinition ServerDefinition, global::ZenvoNor.Model.IpAddressDefinition IpAddressDefinition )
		{
			// DeleteVSRSBind takes a load balancer group, a server definition and an IP address
			// definition, all tagged Object at ordinals 0 to 2.
			string operation = "DeleteVSRSBind";
			global::ZenvoNor.PolicyActionType actionType = global::ZenvoNor.PolicyActionType.ActionSequence;
			ActionParameter[] parameters = new ActionParameter[]
			{
					new ActionParameter( 0, "LoadBalancerGroup", ActionParameterType.Object, LoadBalancerGroup ),
					new ActionParameter( 1, "ServerDefinition", ActionParameterType.Object, ServerDefinition ),
					new ActionParameter( 2, "IpAddressDefinition", ActionParameterType.Object, IpAddressDefinition )
			};
			// The order is returned unexecuted. As in every other factory here, it passes null as
			// the fifth argument and uses ActionSequence.
			return new ActionOrder( guid, index, operation, actionType, null, parameters );
		}

		/// <summary>
		/// アクションの戻り値解析メソッド
		/// </summary>
		public static void DeleteVSRSBindResult(ActionFrame order,ref global::ZenvoNor.Model.LoadBalancerGroup LoadBalancerGroup , ref global::ZenvoNor.Model.ServerDefinition ServerDefinition , ref global::ZenvoNor.Model.IpAddressDefinition IpAddressDefinition )
		{
			// The three keys match the names stored by DeleteVSRSBindOrder exactly, and a missing
			// one throws KeyNotFoundException.
			Dictionary<string, object> parameter = order.Parameters;
			LoadBalancerGroup = ( global::ZenvoNor.Model.LoadBalancerGroup )parameter["LoadBalancerGroup"];
			ServerDefinition = ( global::ZenvoNor.Model.ServerDefinition )parameter["ServerDefinition"];
			IpAddressDefinition = ( global::ZenvoNor.Model.IpAddressDefinition )parameter["IpAddressDefinition"];
		}

    }
}

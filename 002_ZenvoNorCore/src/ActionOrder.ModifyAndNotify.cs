/*
 * Packages named actions (storage, network, manager, snapshot, move notification, recovery and
 * refresh requests) as ActionOrder objects, and either hands them back or runs them at once. Most
 * actions come as three static methods sharing one action name. An ...Order method builds the
 * order with a caller-chosen index. A plain-named method builds the same order with index 0 and
 * returns the Job from Invoke. A ...Result method reads the stored values back out of an
 * ActionFrame by name. Nothing is kept between calls: there are no fields, and every call builds a
 * fresh ActionOrder.
 */
using System;
using System.Windows;
using ZenvoNor;
using ZenvoNor.Model;


namespace ZenvoNor.Core
{
    public partial class ActionOrder
    {
        /// <summary>
        /// マシンへのLED点灯要求
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="eventBase">実行イベント</param>
        /// <param name="isSync">同期実行(true) or 非同期実行(false)</param>
        [DescriptionAttribute("ja-JP", "マシンへのLED点灯要求", new string[] { "Machines","Machine","SubAction" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
        static public Job LedTurnOnMachine(System.Guid guid, EventBase[] eventBase, bool isSync, ZenvoNor.Model.Machine[] Machines, ZenvoNor.Model.Machine Machine, bool SubAction)
        {
            // The index is fixed at 0, and the action name string is the method name itself. The
            // three ActionParameter entries sit at positions 0, 1 and 2 in the same order as the
            // names array in the DescriptionAttribute above. The array and the bool flag are
            // stored as Object and Bool. Every construction in this file passes
            // PolicyActionType.ActionSequence and null in the fourth and fifth positions.
            ActionOrder order = new ActionOrder(   guid,
                                                   0, 
                                                   "LedTurnOnMachine",
                                                   PolicyActionType.ActionSequence, 
                                                   null,
                                                   new ActionParameter(0, "Machines", ActionParameterType.Object, Machines), 
                                                   new ActionParameter(1, "Machine", ActionParameterType.Object, Machine), 
                                                   new ActionParameter(2, "SubAction", ActionParameterType.Bool, SubAction)
                                               );

            // The Job produced by Invoke is returned unchanged. This method neither waits on it
            // nor inspects it, so any difference between synchronous and asynchronous runs is
            // decided inside Invoke from isSync.
            return order.Invoke(eventBase, isSync);
        }
        /// <summary>
        /// ディスクアレイの編集
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="diskArray">ディスクアレイ</param>
        /// <param name="updatePassword">パスワードを更新するか</param>
        [DescriptionAttribute("ja-JP", "ディスクアレイの編集", new string[] { "diskArray", "updatePassword" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        static public ActionOrder ModifyDiskArrayOrder(System.Guid guid, int index, ZenvoNor.Model.DiskArray diskArray, bool updatePassword)
        {
            // Only builds the order and does not invoke it, so the caller decides when and where
            // it runs. Unlike the direct-run method, the index comes from the caller rather than
            // being fixed at 0. For example, ModifyDiskArrayOrder(scope, 3, arr, true) yields an
            // order with index 3 and action name "ModifyDiskArray". Its entry 0 is "diskArray"
            // tagged Object holding arr, and its entry 1 is "updatePassword" tagged Bool holding
            // true.
            return new ActionOrder(guid, index, "ModifyDiskArray", ZenvoNor.PolicyActionType.ActionSequence, null,
                        new ActionParameter(0, "diskArray", ActionParameterType.Object, diskArray),
                        new ActionParameter(1, "updatePassword", ActionParameterType.Bool, updatePassword));
        }

        /// <summary>
        /// ディスクアレイの編集
        /// </summary>
        /// <param name="order">ModifyDiskArrayOrderで指定したパラメータ</param>
        /// <param name="diskArray">処理結果</param>
        /// <param name="updatePassword">パスワードを更新するか</param>
        static public void ModifyDiskArrayResult(ActionFrame order, ref ZenvoNor.Model.DiskArray diskArray, ref bool updatePassword)
        {
            // The frame's Parameters are read once into a local, and each value is then fetched by
            // the same name strings that ModifyDiskArrayOrder gave its ActionParameter entries.
            // Renaming an entry in only one of the two methods breaks the pairing.
            var actionParameters = order.Parameters;
            // The incoming value of the ref argument is never read. It is simply overwritten, so
            // callers may pass any placeholder. A reference cast lets a null entry through as null
            // but throws if the entry holds another type.
            diskArray = (ZenvoNor.Model.DiskArray)actionParameters["diskArray"];
            // A cast to the value type bool cannot yield a default, so an entry that is null or
            // not a bool makes this line throw rather than produce false.
            updatePassword = (bool)actionParameters["updatePassword"];
        }

        /// <summary>
        /// ディスクアレイの編集
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="eventBase">実行イベント</param>
        /// <param name="isSync">同期実行(true) or 非同期実行(false)</param>
        /// <param name="diskArray">ディスクアレイ</param>
        /// <param name="updatePassword">パスワードを更新するか</param>
        [DescriptionAttribute("ja-JP", "ディスクアレイの編集", new string[] { "diskArray", "updatePassword" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        static public Job ModifyDiskArray(System.Guid guid, EventBase[] eventBase, bool isSync, ZenvoNor.Model.DiskArray diskArray, bool updatePassword)
        {
            // Builds the same two-entry parameter list as ModifyDiskArrayOrder, with index 0. The
            // names, positions and type tags are repeated in four places: here, the Order method,
            // the Result reader and the DescriptionAttribute. A change to the list has to be made
            // in all four.
            ActionOrder order = new ActionOrder(guid, 0, "ModifyDiskArray", ZenvoNor.PolicyActionType.ActionSequence, null,
                                        new ActionParameter(0, "diskArray", ActionParameterType.Object, diskArray),
                                        new ActionParameter(1, "updatePassword", ActionParameterType.Bool, updatePassword));

            // Returns Invoke's Job directly, so any failure surfaced by Invoke reaches the caller
            // unaltered.
            return order.Invoke(eventBase, isSync);
        }
        /// <summary>
        /// DiskVolumeの変更
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="storageProfile">ストレージプロファイル</param>
        [DescriptionAttribute("ja-JP", "DiskVolumeの変更", new string[] { "storageProfile" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        static public ActionOrder ModifyDiskVolumeOrder(System.Guid guid, int index, ZenvoNor.Model.StorageProfile storageProfile)
        {
            // Single-parameter order: position 0 holds the storage profile under the name
            // "storageProfile", tagged Object. The caller's index is stored unchanged, so two
            // orders built with indexes 1 and 2 differ only in that value.
            return new ActionOrder(guid, index, "ModifyDiskVolume", ZenvoNor.PolicyActionType.ActionSequence, null,
                        new ActionParameter(0, "storageProfile", ActionParameterType.Object, storageProfile));
        }

        /// <summary>
        /// DiskVolumeの変更
        /// </summary>
        /// <param name="order">ModifyDiskVolumeOrderで指定したパラメータ</param>
        /// <param name="storageProfile">処理結果</param>
        static public void ModifyDiskVolumeResult(ActionFrame order, ref ZenvoNor.Model.StorageProfile storageProfile)
        {
            // Parameters is read the same way as in the other Result methods. Only one key is
            // looked up, matching the single entry that ModifyDiskVolumeOrder stores.
            var actionParameters = order.Parameters;
            // Overwrites the caller's variable through ref without reading it first. A reference
            // cast passes null through and throws on a mismatched type.
            storageProfile = (ZenvoNor.Model.StorageProfile)actionParameters["storageProfile"];
        }

        /// <summary>
        /// DiskVolumeの変更
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="eventBase">実行イベント</param>
        /// <param name="isSync">同期実行(true) or 非同期実行(false)</param>
        /// <param name="storageProfile">ストレージプロファイル</param>
        [DescriptionAttribute("ja-JP", "DiskVolumeの変更", new string[] { "storageProfile" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        static public Job ModifyDiskVolume(System.Guid guid, EventBase[] eventBase, bool isSync, ZenvoNor.Model.StorageProfile storageProfile)
        {
            // Same single entry as ModifyDiskVolumeOrder, at position 0 under "storageProfile",
            // with the index pinned to 0 for a direct run.
            ActionOrder order = new ActionOrder(guid, 0, "ModifyDiskVolume", ZenvoNor.PolicyActionType.ActionSequence, null,
                                        new ActionParameter(0, "storageProfile", ActionParameterType.Object, storageProfile));

            // Invoke receives the caller's eventBase array and isSync flag untouched. This method
            // adds no checks of its own on either value.
            return order.Invoke(eventBase, isSync);
        }
        /// <summary>
        /// ロードバランサグループの編集
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="networkDeviceId">ネットワークデバイスID</param>
        /// <param name="loadBalancerGroup">ロードバランサグループ</param>
        [DescriptionAttribute("ja-JP", "ロードバランサグループの編集", new string[] { "networkDeviceId", "loadBalancerGroup" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        static public ActionOrder ModifyLoadBalancerGroupOrder(System.Guid guid, int index, Guid networkDeviceId, ZenvoNor.Model.LoadBalancerGroup loadBalancerGroup)
        {
            // The network device id is a Guid value but is tagged ActionParameterType.Object, not
            // a dedicated type. Position 0 is the id and position 1 the group, in the same order
            // as the DescriptionAttribute names.
            return new ActionOrder(guid, index, "ModifyLoadBalancerGroup", ZenvoNor.PolicyActionType.ActionSequence, null,
                        new ActionParameter(0, "networkDeviceId", ActionParameterType.Object, networkDeviceId),
                        new ActionParameter(1, "loadBalancerGroup", ActionParameterType.Object, loadBalancerGroup));
        }

        /// <summary>
        /// ロードバランサグループの編集
        /// </summary>
        /// <param name="order">ModifyLoadBalancerGroupで指定したパラメータ</param>
        /// <param name="networkDeviceId">ネットワークデバイスID</param>
        /// <param name="loadBalancerGroup">ロードバランサグループ</param>
        static public void ModifyLoadBalancerGroupResult(ActionFrame order, ref System.Guid networkDeviceId, ref ZenvoNor.Model.LoadBalancerGroup loadBalancerGroup)
        {
            // Reads back the two entries stored by ModifyLoadBalancerGroupOrder, using its exact
            // name strings as keys.
            var actionParameters = order.Parameters;
            // The (Guid) cast turns the Object-tagged entry back into a Guid value. Because Guid
            // is a value type, a null or non-Guid entry throws here instead of yielding
            // Guid.Empty.
            networkDeviceId = (Guid)actionParameters["networkDeviceId"];
            // Reference cast for the group: a null entry becomes null, and a different type
            // throws.
            loadBalancerGroup = (ZenvoNor.Model.LoadBalancerGroup)actionParameters["loadBalancerGroup"];
        }

        /// <summary>
        /// ロードバランサグループの編集
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="eventBase">実行イベント</param>
        /// <param name="isSync">同期実行(true) or 非同期実行(false)</param>
        /// <param name="networkDeviceId">ネットワークデバイスID</param>
        /// <param name="loadBalancerGroup">ロードバランサグループ</param>
        [DescriptionAttribute("ja-JP", "ロードバランサグループの編集", new string[] { "networkDeviceId", "loadBalancerGroup" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        static public Job ModifyLoadBalancerGroup(System.Guid guid, EventBase[] eventBase, bool isSync, System.Guid networkDeviceId, ZenvoNor.Model.LoadBalancerGroup loadBalancerGroup)
        {
            // Mirrors ModifyLoadBalancerGroupOrder entry for entry, including the Object tag on
            // the Guid, but pins the index to 0.
            ActionOrder order = new ActionOrder(guid, 0, "ModifyLoadBalancerGroup", ZenvoNor.PolicyActionType.ActionSequence, null,
                                        new ActionParameter(0, "networkDeviceId", ActionParameterType.Object, networkDeviceId),
                                        new ActionParameter(1, "loadBalancerGroup", ActionParameterType.Object, loadBalancerGroup));

            // The Job is returned as Invoke produced it. No result values are read here; reading
            // them back is left to ModifyLoadBalancerGroupResult working on an ActionFrame.
            return order.Invoke(eventBase, isSync);
        }
        /// <summary>
        /// マネージャ情報の更新
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="Manager">マネージャ</param>
        /// <param name="UpdatePassword">パスワードを更新するか</param>
        [DescriptionAttribute("ja-JP", "マネージャ情報の更新", new string[] { "Manager", "UpdatePassword" }, new string[] { }, new string[] { "None", "" }, new string[] { }, "None")]
        static public ActionOrder ModifyManagerOrder(System.Guid guid, int index, ZenvoNor.Model.Manager Manager, bool UpdatePassword)
        {
            // Two entries: the manager at position 0 as Object, and the password-update flag at
            // position 1 as Bool. The parameter names here start with a capital letter, unlike the
            // disk array pair, and the Result lookup repeats that exact spelling.
            return new ActionOrder(guid, index, "ModifyManager", ZenvoNor.PolicyActionType.ActionSequence, null,
                        new ActionParameter(0, "Manager", ActionParameterType.Object, Manager),
                        new ActionParameter(1, "UpdatePassword", ActionParameterType.Bool, UpdatePassword));
        }

        /// <summary>
        /// マネージャ情報の更新
        /// </summary>
        /// <param name="order">ModifyManagerOrderで指定したパラメータ</param>
        /// <param name="Manager">マネージャ</param>
        /// <param name="UpdatePassword">パスワードを更新するか</param>
        static public void ModifyManagerResult(ActionFrame order, ref ZenvoNor.Model.Manager Manager, ref bool UpdatePassword)
        {
            // Parameters is fetched once, and both lookups below use the capitalised names
            // "Manager" and "UpdatePassword" stored by ModifyManagerOrder.
            var actionParameters = order.Parameters;
            // Replaces the caller's Manager variable through ref. A null entry gives null, and an
            // entry of another type throws.
            Manager = (ZenvoNor.Model.Manager)actionParameters["Manager"];
            // The unboxing cast to bool throws on a null or non-bool entry, so the flag can never
            // silently default to false.
            UpdatePassword = (bool)actionParameters["UpdatePassword"];
        }

        /// <summary>
        /// マネージャ情報の更新
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="eventBase">実行イベント</param>
        /// <param name="isSync">同期実行(true) or 非同期実行(false)</param>
        /// <param name="Manager">マネージャ</param>
        /// <param name="UpdatePassword">パスワードを更新するか</param>
        [DescriptionAttribute("ja-JP", "マネージャ情報の更新", new string[] { "Manager", "UpdatePassword" }, new string[] { }, new string[] { "None", "" }, new string[] { }, "None")]
        static public Job ModifyManager(System.Guid guid, EventBase[] eventBase, bool isSync, ZenvoNor.Model.Manager Manager, bool UpdatePassword)
        {
            // Builds the same two entries as ModifyManagerOrder with index 0. The two parameter
            // lists, the Result reader and the DescriptionAttribute must agree on the names
            // "Manager" and "UpdatePassword".
            ActionOrder order = new ActionOrder(guid, 0, "ModifyManager", ZenvoNor.PolicyActionType.ActionSequence, null,
                                        new ActionParameter(0, "Manager", ActionParameterType.Object, Manager),
                                        new ActionParameter(1, "UpdatePassword", ActionParameterType.Bool, UpdatePassword));

            // Returns the Job straight from Invoke. Whether the call returns before the work
            // finishes depends on how Invoke treats isSync.
            return order.Invoke(eventBase, isSync);
        }
        /// <summary>
        /// スナップショット編集
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="vm">VMマシン</param>
        /// <param name="targetSnapshot">編集対象のスナップショット</param>
        /// <param name="newSnapshot">新しいスナップショット情報</param>
        [DescriptionAttribute("ja-JP", "スナップショット編集", new string[] { "vm", "targetSnapshot", "newSnapshot" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
        static public ActionOrder ModifySnapshotOrder(System.Guid guid, int index, ZenvoNor.Model.Machine vm, ZenvoNor.Model.Snapshot targetSnapshot, ZenvoNor.Model.Snapshot newSnapshot)
        {
            // Three entries at positions 0 to 2: the machine, then the snapshot being edited, then
            // the new snapshot data, all tagged Object. Swapping the two snapshot arguments at a
            // call site compiles without error because both have the Snapshot type, so their order
            // matters.
            return new ActionOrder(guid, index, "ModifySnapshot", ZenvoNor.PolicyActionType.ActionSequence, null,
                        new ActionParameter(0, "vm", ActionParameterType.Object, vm),
                        new ActionParameter(1, "targetSnapshot", ActionParameterType.Object, targetSnapshot),
                        new ActionParameter(2, "newSnapshot", ActionParameterType.Object, newSnapshot));
        }

        /// <summary>
        /// スナップショット編集
        /// </summary>
        /// <param name="order">ModifySnapshotで指定したパラメータ</param>
        /// <param name="vm">VMマシン</param>
        /// <param name="targetSnapshot">編集対象のスナップショット</param>
        /// <param name="newSnapshot">新しいスナップショット情報</param>
        static public void ModifySnapshotResult(ActionFrame order, ref ZenvoNor.Model.Machine vm, ref ZenvoNor.Model.Snapshot targetSnapshot, ref ZenvoNor.Model.Snapshot newSnapshot)
        {
            // Reads back the three entries written by ModifySnapshotOrder, keyed by "vm",
            // "targetSnapshot" and "newSnapshot".
            var actionParameters = order.Parameters;
            // Writes the machine entry into the caller's vm variable through ref; the caller's
            // previous value is discarded.
            vm = (ZenvoNor.Model.Machine)actionParameters["vm"];
            // Fetched by name, not by position, so the two snapshots cannot be mixed up here even
            // though they share one type.
            targetSnapshot = (ZenvoNor.Model.Snapshot)actionParameters["targetSnapshot"];
            // A reference cast like the two before it: null passes through, and a mismatched type
            // throws InvalidCastException.
            newSnapshot = (ZenvoNor.Model.Snapshot)actionParameters["newSnapshot"];
        }

        /// <summary>
        /// スナップショット編集
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="eventBase">実行イベント</param>
        /// <param name="isSync">同期実行(true) or 非同期実行(false)</param>
        /// <param name="vm">VMマシン</param>
        /// <param name="targetSnapshot">編集対象のスナップショット</param>
        /// <param name="newSnapshot">新しいスナップショット情報</param>
        [DescriptionAttribute("ja-JP", "スナップショット編集", new string[] { "vm", "targetSnapshot", "newSnapshot" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
        static public Job ModifySnapshot(System.Guid guid, EventBase[] eventBase, bool isSync, ZenvoNor.Model.Machine vm, ZenvoNor.Model.Snapshot targetSnapshot, ZenvoNor.Model.Snapshot newSnapshot)
        {
            // Same three Object entries as ModifySnapshotOrder, in the same order, with index 0
            // for a direct run.
            ActionOrder order = new ActionOrder(guid, 0, "ModifySnapshot", ZenvoNor.PolicyActionType.ActionSequence, null,
                                        new ActionParameter(0, "vm", ActionParameterType.Object, vm),
                                        new ActionParameter(1, "targetSnapshot", ActionParameterType.Object, targetSnapshot),
                                        new ActionParameter(2, "newSnapshot", ActionParameterType.Object, newSnapshot));

            // Returns the Job from Invoke unchanged; the snapshot objects are stored by reference
            // in the parameters.
            return order.Invoke(eventBase, isSync);
        }
        /// <summary>
        /// VLAN編集
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="NetworkDevice">ネットワークデバイス</param>
        /// <param name="DeviceVlan">ネットワークデバイス用VLAN</param>
        /// <param name="PrivateVlan">プライベートVLANの情報</param>
        /// <param name="TrafficShapingPolicy">トラフィックシェイピングポリシーの情報</param>
        [DescriptionAttribute("ja-JP", "VLAN編集", new string[] { "NetworkDevice", "DeviceVlan", "PrivateVlan", "TrafficShapingPolicy" }, new string[] { }, new string[] { "None", "None", "None", "None" }, new string[] { }, "None")]
        static public ActionOrder ModifyVirtualSwitchVLANOrder(System.Guid guid, int index, ZenvoNor.Model.NetworkDevice NetworkDevice, ZenvoNor.Model.DeviceVlan DeviceVlan, ZenvoNor.Model.PrivateVlan PrivateVlan, ZenvoNor.Model.TrafficShapingPolicy TrafficShapingPolicy)
        {
            // The largest parameter list in this file: four Object entries at positions 0 to 3 for
            // the device, its VLAN, the private VLAN data and the traffic shaping policy. The
            // names use the same capitalised spelling as the method parameters.
            return new ActionOrder(guid, index, "ModifyVirtualSwitchVLAN", ZenvoNor.PolicyActionType.ActionSequence, null,
                        new ActionParameter(0, "NetworkDevice", ActionParameterType.Object, NetworkDevice),
                        new ActionParameter(1, "DeviceVlan", ActionParameterType.Object, DeviceVlan),
                        new ActionParameter(2, "PrivateVlan", ActionParameterType.Object, PrivateVlan),
                        new ActionParameter(3, "TrafficShapingPolicy", ActionParameterType.Object, TrafficShapingPolicy));
        }

        /// <summary>
        /// VLAN編集
        /// </summary>
        /// <param name="order">ModifyVirtualSwitchVLANで指定したパラメータ</param>
        /// <param name="NetworkDevice">ネットワークデバイス</param>
        /// <param name="DeviceVlan">ネットワークデバイス用VLAN</param>
        /// <param name="PrivateVlan">プライベートVLANの情報</param>
        /// <param name="TrafficShapingPolicy">トラフィックシェイピングポリシーの情報</param>
        static public void ModifyVirtualSwitchVLANResult(ActionFrame order, ref ZenvoNor.Model.NetworkDevice NetworkDevice, ref ZenvoNor.Model.DeviceVlan DeviceVlan, ref ZenvoNor.Model.PrivateVlan PrivateVlan, ref ZenvoNor.Model.TrafficShapingPolicy TrafficShapingPolicy)
        {
            // Reads back the four entries stored by ModifyVirtualSwitchVLANOrder, each by its
            // exact capitalised name.
            var actionParameters = order.Parameters;
            // Overwrites the caller's NetworkDevice through ref without reading its earlier value.
            NetworkDevice = (ZenvoNor.Model.NetworkDevice)actionParameters["NetworkDevice"];
            // Same pattern for the device VLAN entry. A null entry leaves the caller's variable
            // null, and a wrong type throws.
            DeviceVlan = (ZenvoNor.Model.DeviceVlan)actionParameters["DeviceVlan"];
            // The private VLAN entry is cast to PrivateVlan. All four casts run in sequence, so a
            // throw here leaves NetworkDevice and DeviceVlan already assigned.
            PrivateVlan = (ZenvoNor.Model.PrivateVlan)actionParameters["PrivateVlan"];
            // Last of the four assignments. If it throws, the three earlier ref variables have
            // already been replaced.
            TrafficShapingPolicy = (ZenvoNor.Model.TrafficShapingPolicy)actionParameters["TrafficShapingPolicy"];
        }

        /// <summary>
        /// VLAN編集
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="eventBase">実行イベント</param>
        /// <param name="isSync">同期実行(true) or 非同期実行(false)</param>
        /// <param name="NetworkDevice">ネットワークデバイス</param>
        /// <param name="DeviceVlan">ネットワークデバイス用VLAN</param>
        /// <param name="PrivateVlan">プライベートVLANの情報</param>
        /// <param name="TrafficShapingPolicy">トラフィックシェイピングポリシーの情報</param>
        [DescriptionAttribute("ja-JP", "VLAN編集", new string[] { "NetworkDevice", "DeviceVlan", "PrivateVlan", "TrafficShapingPolicy" }, new string[] { }, new string[] { "None", "None", "None", "None" }, new string[] { }, "None")]
        static public Job ModifyVirtualSwitchVLAN(System.Guid guid, EventBase[] eventBase, bool isSync, ZenvoNor.Model.NetworkDevice NetworkDevice, ZenvoNor.Model.DeviceVlan DeviceVlan, ZenvoNor.Model.PrivateVlan PrivateVlan, ZenvoNor.Model.TrafficShapingPolicy TrafficShapingPolicy)
        {
            // Same four entries as ModifyVirtualSwitchVLANOrder, with the index pinned to 0.
            ActionOrder order = new ActionOrder(guid, 0, "ModifyVirtualSwitchVLAN", ZenvoNor.PolicyActionType.ActionSequence, null,
                                        new ActionParameter(0, "NetworkDevice", ActionParameterType.Object, NetworkDevice),
                                        new ActionParameter(1, "DeviceVlan", ActionParameterType.Object, DeviceVlan),
                                        new ActionParameter(2, "PrivateVlan", ActionParameterType.Object, PrivateVlan),
                                        new ActionParameter(3, "TrafficShapingPolicy", ActionParameterType.Object, TrafficShapingPolicy));

            // The Job from Invoke is handed straight back; no VLAN values are examined here.
            return order.Invoke(eventBase, isSync);
        }
        /// <summary>
        /// DPMにグループ移動を通知する
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="GroupPath">GroupPath</param>
        /// <param name="ServerGroup">移動先のグループ</param>
        [DescriptionAttribute("ja-JP", "DPMにグループ移動を通知する", new string[] { "GroupPath", "ServerGroup" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        static public ActionOrder NotifyGroupMoveOrder(System.Guid guid, int index, System.String GroupPath, ZenvoNor.Model.ServerGroup ServerGroup)
        {
            // GroupPath is tagged ActionParameterType.String, not Object. It is the only
            // string-typed entry kind in this file, used here and in NotifyMachineLocation. The
            // destination group follows at position 1 as Object.
            return new ActionOrder(guid, index, "NotifyGroupMove", ZenvoNor.PolicyActionType.ActionSequence, null,
                        new ActionParameter(0, "GroupPath", ActionParameterType.String, GroupPath),
                        new ActionParameter(1, "ServerGroup", ActionParameterType.Object, ServerGroup));
        }

        /// <summary>
        /// DPMにグループ移動を通知する
        /// </summary>
        /// <param name="order">NotifyGroupMoveで指定したパラメータ</param>
        /// <param name="GroupPath">GroupPath</param>
        /// <param name="ServerGroup">移動先のグループ</param>
        static public void NotifyGroupMoveResult(ActionFrame order, ref System.String GroupPath, ref ZenvoNor.Model.ServerGroup ServerGroup)
        {
            // Reads back the two entries stored by NotifyGroupMoveOrder under "GroupPath" and
            // "ServerGroup".
            var actionParameters = order.Parameters;
            // Casts to System.String. A null entry yields a null path, and a non-string entry
            // throws.
            GroupPath = (System.String)actionParameters["GroupPath"];
            // Reference cast of the destination group into the caller's ServerGroup variable
            // through ref.
            ServerGroup = (ZenvoNor.Model.ServerGroup)actionParameters["ServerGroup"];
        }

        /// <summary>
        /// DPMにグループ移動を通知する
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="eventBase">実行イベント</param>
        /// <param name="isSync">同期実行(true) or 非同期実行(false)</param>
        /// <param name="GroupPath">GroupPath</param>
        /// <param name="ServerGroup">移動先のグループ</param>
        [DescriptionAttribute("ja-JP", "DPMにグループ移動を通知する", new string[] { "GroupPath", "ServerGroup" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        static public Job NotifyGroupMove(System.Guid guid, EventBase[] eventBase, bool isSync, System.String GroupPath, ZenvoNor.Model.ServerGroup ServerGroup)
        {
            // Mirrors NotifyGroupMoveOrder, string tag included, with index 0.
            ActionOrder order = new ActionOrder(guid, 0, "NotifyGroupMove", ZenvoNor.PolicyActionType.ActionSequence, null,
                                        new ActionParameter(0, "GroupPath", ActionParameterType.String, GroupPath),
                                        new ActionParameter(1, "ServerGroup", ActionParameterType.Object, ServerGroup));

            // Returns Invoke's Job directly, so the caller receives whatever completion or failure
            // the Job carries.
            return order.Invoke(eventBase, isSync);
        }
        /// <summary>
        /// DPMにマシン移動を通知する
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="machine">msachine</param>
        /// <param name="ServerGroup">移動先のグループ</param>
        [DescriptionAttribute("ja-JP", "DPMにマシン移動を通知する", new string[] { "machine", "ServerGroup" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        static public ActionOrder NotifyMachineMoveOrder(System.Guid guid, int index, ZenvoNor.Model.Machine machine, ZenvoNor.Model.ServerGroup ServerGroup)
        {
            // Two Object entries: the machine at position 0 under the lowercase name "machine",
            // and the destination group at position 1 under "ServerGroup".
            return new ActionOrder(guid, index, "NotifyMachineMove", ZenvoNor.PolicyActionType.ActionSequence, null,
                        new ActionParameter(0, "machine", ActionParameterType.Object, machine),
                        new ActionParameter(1, "ServerGroup", ActionParameterType.Object, ServerGroup));
        }

        /// <summary>
        /// DPMにマシン移動を通知する
        /// </summary>
        /// <param name="order">NotifyMachineMoveで指定したパラメータ</param>
        /// <param name="machine">msachine</param>
        /// <param name="ServerGroup">移動先のグループ</param>
        static public void NotifyMachineMoveResult(ActionFrame order, ref ZenvoNor.Model.Machine machine, ref ZenvoNor.Model.ServerGroup ServerGroup)
        {
            // The two lookup keys must match NotifyMachineMoveOrder exactly, including the
            // lowercase "machine" next to the capitalised "ServerGroup".
            var actionParameters = order.Parameters;
            // Replaces the caller's machine variable through ref. A null entry stays null, and a
            // wrong type throws.
            machine = (ZenvoNor.Model.Machine)actionParameters["machine"];
            // Same reference cast as in NotifyGroupMoveResult, reading the group stored at
            // position 1.
            ServerGroup = (ZenvoNor.Model.ServerGroup)actionParameters["ServerGroup"];
        }

        /// <summary>
        /// DPMにマシン移動を通知する
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="eventBase">実行イベント</param>
        /// <param name="isSync">同期実行(true) or 非同期実行(false)</param>
        /// <param name="machine">msachine</param>
        /// <param name="ServerGroup">移動先のグループ</param>
        [DescriptionAttribute("ja-JP", "DPMにマシン移動を通知する", new string[] { "machine", "ServerGroup" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        static public Job NotifyMachineMove(System.Guid guid, EventBase[] eventBase, bool isSync, ZenvoNor.Model.Machine machine, ZenvoNor.Model.ServerGroup ServerGroup)
        {
            // Same two entries as NotifyMachineMoveOrder, with index 0 for a direct run.
            ActionOrder order = new ActionOrder(guid, 0, "NotifyMachineMove", ZenvoNor.PolicyActionType.ActionSequence, null,
                                        new ActionParameter(0, "machine", ActionParameterType.Object, machine),
                                        new ActionParameter(1, "ServerGroup", ActionParameterType.Object, ServerGroup));

            // Returns the Job from Invoke without waiting or checking its state.
            return order.Invoke(eventBase, isSync);
        }
        /// <summary>
        /// 仮想マシンサーバの移動
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="vmServerManager">VMサーバマネージャ</param>
        /// <param name="datacenter">データセンター</param>
        [DescriptionAttribute("ja-JP", "仮想マシンサーバの移動", new string[] { "vmServerManager", "datacenter" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        static public ActionOrder MoveVirtualMachineServerOrder(System.Guid guid, int index, ZenvoNor.Model.Manager vmServerManager, ZenvoNor.Model.PhysicalGroup datacenter)
        {
            // The VM server manager is typed as Manager and the data center as PhysicalGroup, both
            // tagged Object at positions 0 and 1.
            return new ActionOrder(guid, index, "MoveVirtualMachineServer", ZenvoNor.PolicyActionType.ActionSequence, null,
                        new ActionParameter(0, "vmServerManager", ActionParameterType.Object, vmServerManager),
                        new ActionParameter(1, "datacenter", ActionParameterType.Object, datacenter));
        }

        /// <summary>
        /// 仮想マシンサーバの移動
        /// </summary>
        /// <param name="order">MoveVirtualMachineServerで指定したパラメータ</param>
        /// <param name="vmServerManager">VMサーバマネージャ</param>
        /// <param name="datacenter">データセンター</param>
        static public void MoveVirtualMachineServerResult(ActionFrame order, ref ZenvoNor.Model.Manager vmServerManager, ref ZenvoNor.Model.PhysicalGroup datacenter)
        {
            // Reads back the entries stored by MoveVirtualMachineServerOrder under
            // "vmServerManager" and "datacenter".
            var actionParameters = order.Parameters;
            // Casts to Manager, the same model type that ModifyManager stores, and assigns through
            // ref.
            vmServerManager = (ZenvoNor.Model.Manager)actionParameters["vmServerManager"];
            // Casts the data center entry to PhysicalGroup. A null entry gives null, and another
            // type throws.
            datacenter = (ZenvoNor.Model.PhysicalGroup)actionParameters["datacenter"];
        }

        /// <summary>
        /// 仮想マシンサーバの移動
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="eventBase">実行イベント</param>
        /// <param name="isSync">同期実行(true) or 非同期実行(false)</param>
        /// <param name="vmServerManager">VMサーバマネージャ</param>
        /// <param name="datacenter">データセンター</param>
        [DescriptionAttribute("ja-JP", "仮想マシンサーバの移動", new string[] { "vmServerManager", "datacenter" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        static public Job MoveVirtualMachineServer(System.Guid guid, EventBase[] eventBase, bool isSync, ZenvoNor.Model.Manager vmServerManager, ZenvoNor.Model.PhysicalGroup datacenter)
        {
            // Same two entries as MoveVirtualMachineServerOrder, with the index fixed at 0.
            ActionOrder order = new ActionOrder(guid, 0, "MoveVirtualMachineServer", ZenvoNor.PolicyActionType.ActionSequence, null,
                                        new ActionParameter(0, "vmServerManager", ActionParameterType.Object, vmServerManager),
                                        new ActionParameter(1, "datacenter", ActionParameterType.Object, datacenter));

            // Returns the Job produced by Invoke for the move request.
            return order.Invoke(eventBase, isSync);
        }
        /// <summary>
        /// DPMにマシンのグループ登録情報を通知する
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="GroupPath">GroupPath</param>
        [DescriptionAttribute("ja-JP", "DPMにマシンのグループ登録情報を通知する", new string[] { "GroupPath" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        static public ActionOrder NotifyMachineLocationOrder(System.Guid guid, int index, System.String GroupPath)
        {
            // One String-tagged entry, "GroupPath", at position 0. The order carries no machine or
            // group object, only the path.
            return new ActionOrder(guid, index, "NotifyMachineLocation", ZenvoNor.PolicyActionType.ActionSequence, null,
                        new ActionParameter(0, "GroupPath", ActionParameterType.String, GroupPath));
        }

        /// <summary>
        /// DPMにマシンのグループ登録情報を通知する
        /// </summary>
        /// <param name="order">NotifyMachineLocationで指定したパラメータ</param>
        /// <param name="GroupPath">GroupPath</param>
        static public void NotifyMachineLocationResult(ActionFrame order, ref System.String GroupPath)
        {
            // Only one key is read, matching the single entry that NotifyMachineLocationOrder
            // stores.
            var actionParameters = order.Parameters;
            // Assigns the path through ref. A null entry yields null, and a non-string value
            // throws.
            GroupPath = (System.String)actionParameters["GroupPath"];
        }

        /// <summary>
        /// DPMにマシンのグループ登録情報を通知する
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="eventBase">実行イベント</param>
        /// <param name="isSync">同期実行(true) or 非同期実行(false)</param>
        /// <param name="GroupPath">GroupPath</param>
        [DescriptionAttribute("ja-JP", "DPMにマシンのグループ登録情報を通知する", new string[] { "GroupPath" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        static public Job NotifyMachineLocation(System.Guid guid, EventBase[] eventBase, bool isSync, System.String GroupPath)
        {
            // Same single String entry as NotifyMachineLocationOrder, with index 0.
            ActionOrder order = new ActionOrder(guid, 0, "NotifyMachineLocation", ZenvoNor.PolicyActionType.ActionSequence, null,
                                        new ActionParameter(0, "GroupPath", ActionParameterType.String, GroupPath));

            // Returns Invoke's Job for this single-path notification.
            return order.Invoke(eventBase, isSync);
        }
        /// <summary>
        /// DPMにマシンのグループ登録情報を通知する
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        [DescriptionAttribute("ja-JP", "DPMにマシンのグループ登録情報を通知する", new string[] {  }, new string[] { }, new string[] {  }, new string[] { }, "None")]
        static public ActionOrder NotifyMachineLocationAllOrder(System.Guid guid, int index)
        {
            // No ActionParameter entries follow the five fixed arguments, so the order carries
            // only its scope, index, name, action type and null. With nothing to read back, this
            // pair has no Result method.
            return new ActionOrder(guid, index, "NotifyMachineLocationAll", ZenvoNor.PolicyActionType.ActionSequence, null
                        );
        }

        /// <summary>
        /// DPMにマシンのグループ登録情報を通知する
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="eventBase">実行イベント</param>
        /// <param name="isSync">同期実行(true) or 非同期実行(false)</param>
        [DescriptionAttribute("ja-JP", "DPMにマシンのグループ登録情報を通知する", new string[] {  }, new string[] { }, new string[] {  }, new string[] { }, "None")]
        static public Job NotifyMachineLocationAll(System.Guid guid, EventBase[] eventBase, bool isSync)
        {
            // Builds the same empty parameter list as NotifyMachineLocationAllOrder, with index 0.
            ActionOrder order = new ActionOrder(guid, 0, "NotifyMachineLocationAll", ZenvoNor.PolicyActionType.ActionSequence, null
                                        );

            // Invoke runs the action with only the scope and the caller's events; there are no
            // action-specific values.
            return order.Invoke(eventBase, isSync);
        }
        /// <summary>
        /// VMサーバの復旧
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="SourceMachine">指定サーバ</param>
        [DescriptionAttribute("ja-JP", "VMサーバの復旧", new string[] { "SourceMachine" }, new string[] { }, new string[] { "" }, new string[] { }, "None")]
        static public ActionOrder RecoverFailoverOrder(System.Guid guid, int index, ZenvoNor.Model.Machine SourceMachine)
        {
            // One Object entry, "SourceMachine", at position 0. Its DescriptionAttribute uses an
            // empty string rather than "None" in the third array, and the constructor call does
            // not depend on that array.
            return new ActionOrder(guid, index, "RecoverFailover", ZenvoNor.PolicyActionType.ActionSequence, null,
                        new ActionParameter(0, "SourceMachine", ActionParameterType.Object, SourceMachine));
        }

        /// <summary>
        /// VMサーバの復旧
        /// </summary>
        /// <param name="order">RecoverFailoverで指定したパラメータ</param>
        /// <param name="SourceMachine">指定サーバ</param>
        static public void RecoverFailoverResult(ActionFrame order, ref ZenvoNor.Model.Machine SourceMachine)
        {
            // Reads the single entry stored by RecoverFailoverOrder.
            var actionParameters = order.Parameters;
            // Overwrites the caller's SourceMachine through ref. A null entry gives null, and a
            // non-Machine value throws.
            SourceMachine = (ZenvoNor.Model.Machine)actionParameters["SourceMachine"];
        }

        /// <summary>
        /// VMサーバの復旧
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="eventBase">実行イベント</param>
        /// <param name="isSync">同期実行(true) or 非同期実行(false)</param>
        /// <param name="SourceMachine">指定サーバ</param>
        [DescriptionAttribute("ja-JP", "VMサーバの復旧", new string[] { "SourceMachine" }, new string[] { }, new string[] { "" }, new string[] { }, "None")]
        static public Job RecoverFailover(System.Guid guid, EventBase[] eventBase, bool isSync, ZenvoNor.Model.Machine SourceMachine)
        {
            // Same single entry as RecoverFailoverOrder, with index 0.
            ActionOrder order = new ActionOrder(guid, 0, "RecoverFailover", ZenvoNor.PolicyActionType.ActionSequence, null,
                                        new ActionParameter(0, "SourceMachine", ActionParameterType.Object, SourceMachine));

            // The Job from Invoke is returned as is.
            return order.Invoke(eventBase, isSync);
        }
        /// <summary>
        /// 定期収集の実行
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        [DescriptionAttribute("ja-JP", "定期収集の実行", new string[] {  }, new string[] { }, new string[] {  }, new string[] { }, "None")]
        static public ActionOrder RefreshAllOrder(System.Guid guid, int index)
        {
            // No parameters are attached, so every RefreshAll order built here differs only in its
            // scope and the caller's index.
            return new ActionOrder(guid, index, "RefreshAll", ZenvoNor.PolicyActionType.ActionSequence, null
                        );
        }

        /// <summary>
        /// 定期収集の実行
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="eventBase">実行イベント</param>
        /// <param name="isSync">同期実行(true) or 非同期実行(false)</param>
        [DescriptionAttribute("ja-JP", "定期収集の実行", new string[] {  }, new string[] { }, new string[] {  }, new string[] { }, "None")]
        static public Job RefreshAll(System.Guid guid, EventBase[] eventBase, bool isSync)
        {
            // Parameterless like RefreshAllOrder, with the index fixed at 0.
            ActionOrder order = new ActionOrder(guid, 0, "RefreshAll", ZenvoNor.PolicyActionType.ActionSequence, null
                                        );

            // Returns Invoke's Job. With isSync false, any waiting for completion is left to the
            // caller through that Job.
            return order.Invoke(eventBase, isSync);
        }
        /// <summary>
        /// 指定DiskArrayの情報収集
        /// </summary>
        /// <param name="guid">Targetスコープ</param>
        /// <param name="DiskArray">ディスクアレイオブジェクト</param>
        [DescriptionAttribute("ja-JP", "指定DiskArrayの情報収集", new string[] { "DiskArray" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        static public ActionOrder RefreshDiskArrayOrder(System.Guid guid, int index, ZenvoNor.Model.DiskArray DiskArray)
        {
            // One Object entry named "DiskArray" with a capital D. It is distinct from the
            // lowercase "diskArray" key used by ModifyDiskArray, so the two Result readers are not
            // interchangeable.
            return new ActionOrder(guid, index, "RefreshDiskArray", ZenvoNor.PolicyActionType.ActionSequence, null,
                        new ActionParameter(0, "DiskArray", ActionParameterType.Object, DiskArray));
        }

        /// <summary>
        /// 指定DiskArrayの情報収集
        /// </summary>
        /// <param name="order">RefreshDiskArrayで指定したパラメータ</param>
        /// <param name="DiskArray">ディスクアレイオブジェクト</param>
        static public void RefreshDiskArrayResult(ActionFrame order, ref ZenvoNor.Model.DiskArray DiskArray)
        {
            // Reads the single entry stored by RefreshDiskArrayOrder, using the capitalised key.
            var actionParameters = order.Parameters;
            // Casts to DiskArray and assigns through ref. A lowercase "diskArray" entry from a
            // ModifyDiskArray frame would not be found under this key.
            DiskArray = (ZenvoNor.Model.DiskArray)actionParameters["DiskArray"];
        }
    }
}

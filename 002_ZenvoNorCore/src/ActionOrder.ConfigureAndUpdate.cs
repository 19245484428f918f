/*
 * Builds and unpacks orchestrator action requests for adding virtual machine servers, network,
 * VXLAN and storage setup, machine maintenance and updates, and CIM indication filters, with up to
 * three methods per action. Each ...Order method packs its arguments into an ActionOrder with the
 * caller's guid and index, a fixed action name, PolicyActionType.ActionSequence and a null fifth
 * argument, and returns the order without running it. Each ...Result method reads the same values
 * back from an ActionFrame's Parameters dictionary by the same key strings and writes them into
 * its ref arguments. The direct-execution methods build the same order with index 0 and pass it
 * straight to Invoke. The action name, the parameter names and their positions must agree across
 * one action's methods and its Description attribute, so renaming any of them means changing all
 * of them.
 */
using ZenvoNor.Model;
using System;
using System.Collections.Generic;

namespace ZenvoNor.Core
{
    /// <summary>
    /// オーケストレータからの注文。
    /// 注文者はオーケストレーターのみ
    /// 
    /// guid:オーケストレーターより引き渡された値。同じオーダーならば同じ値が入る
    /// index:オーケストレーターより引き渡された値。呼出し順序を保持する
    /// actionName:呼出しメソッド名
    /// type:アクション区分
    /// parameters:呼出し引数
    /// options:オプション
    /// </summary>
    public partial class ActionOrder
    {
        /// <summary>
        /// 仮想マシンサーバの追加処理。
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="index"></param>
        /// <param name="vmServerManager"></param>
        /// <param name="vmServerMachine"></param>
        /// <param name="datacenter"></param>
        /// <returns></returns>
        [Description("ja-JP", "仮想マシンサーバの追加",
            new string[] { "vmServerManager", "vmServerMachine", "datacenter" },
            new string[] {  },
            new string[] { "None", "None", "None" },
            new string[] { },
            "None")]
        public static ActionOrder AddVirtualMachineServerOrder(Guid guid, int index,
            Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter)
        {
            // The string "AddVirtualMachineServer" must be identical to the one in
            // AddVirtualMachineServer below. Positions 0, 1 and 2 follow the method's parameter
            // order, and the names become the keys AddVirtualMachineServerResult reads back. All
            // three values are passed as ActionParameterType.Object.
            return new ActionOrder(guid, index, "AddVirtualMachineServer", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "vmServerManager", ActionParameterType.Object, vmServerManager),
                new ActionParameter(1, "vmServerMachine", ActionParameterType.Object, vmServerMachine),
                new ActionParameter(2, "datacenter", ActionParameterType.Object, datacenter)
                );
        }

        /// <summary>
        /// 仮想マシンサーバの追加結果を得る
        /// </summary>
        /// <param name="order"></param>
        /// <param name="vmServerManager"></param>
        /// <param name="vmServerMachine"></param>
        /// <param name="datacenter"></param>
        public static void AddVirtualMachineServerResult(ActionFrame order, ref Manager vmServerManager,
            ref Machine vmServerMachine, ref PhysicalGroup datacenter)
        {
            // Parameters is read once into a local. Each key used below must match a name given in
            // AddVirtualMachineServerOrder, or the Dictionary indexer throws KeyNotFoundException
            // before any ref argument after that point is set.
            Dictionary<string, object> prms = order.Parameters;
            // The cast throws InvalidCastException if the value stored under this key is not a
            // Manager.
            vmServerManager = (Manager)prms["vmServerManager"];
            // Assignments run in order, so if this read fails, vmServerManager has already been
            // overwritten while the remaining ref arguments keep the caller's values.
            vmServerMachine = (Machine)prms["vmServerMachine"];
            // After this line all three ref arguments hold whatever the frame carries, which may
            // differ from what was passed to the Order method if the frame's dictionary was
            // changed in between.
            datacenter = (PhysicalGroup)prms["datacenter"];
        }

        /// <summary>
        /// 仮想マシンサーバの追加直接実行。
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="eventBase"></param>
        /// <param name="isSync"></param>
        /// <param name="vmServerManager"></param>
        /// <param name="vmServerMachine"></param>
        /// <param name="datacenter"></param>
        /// <returns></returns>
        [Description("ja-JP", "仮想マシンサーバの追加",
            new string[] { "vmServerManager", "vmServerMachine", "datacenter" },
            new string[] {  },
            new string[] { "None", "None", "None" },
            new string[] { },
            "None")]
        public static Job AddVirtualMachineServer(Guid guid, EventBase[] eventBase,
            bool isSync,
            Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter)
        {
            // Unlike AddVirtualMachineServerOrder, the index is always 0 here because the order is
            // built and invoked in the same method instead of being returned to a caller who sets
            // its position. The parameters are built exactly as in the Order method.
            ActionOrder action =new ActionOrder(guid, 0, "AddVirtualMachineServer", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "vmServerManager", ActionParameterType.Object, vmServerManager),
                new ActionParameter(1, "vmServerMachine", ActionParameterType.Object, vmServerMachine),
                new ActionParameter(2, "datacenter", ActionParameterType.Object, datacenter)
                );
            // Invoke receives the triggering events and the isSync flag unchanged, and the Job it
            // returns goes straight back to the caller.
            return action.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// P-FlowActのコントローラにとって必要な情報を送信する(スイッチへのConfigure前の前処理)
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="index"></param>
        /// <param name="targetNodelist"></param>
        /// <param name="type"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        [Description("ja-JP", "指定されたP-Flowの構成変更",
            new string[] { "targetNodelist", "type", "request" },
            new string[] { },
            new string[] { "None", "None", "None" },
            new string[] { },
            "None")]
        public static ActionOrder ConfigureVirtualTenantNetworkOrder(Guid guid, int index,
            Dictionary<Manager, List<ModelBase>> targetNodelist, NetworkNodeType type, ProfileRequest request)
        {
            // targetNodelist groups model objects under the Manager that owns them, type selects
            // the kind of network node, and request carries the profile request. All three are
            // passed as Object, so the type is stored as an object and is cast back in
            // ConfigureVirtualTenantNetworkResult.
            return new ActionOrder(guid, index, "ConfigureVirtualTenantNetwork", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "targetNodelist", ActionParameterType.Object, targetNodelist),
                new ActionParameter(1, "type", ActionParameterType.Object, type),
                new ActionParameter(2, "request", ActionParameterType.Object, request)
                );
        }

        /// <summary>
        /// P-FlowActのコントローラにとって必要な情報を送信する
        /// </summary>
        /// <param name="order"></param>
        /// <param name="targetNodelist"></param>
        /// <param name="type"></param>
        /// <param name="request"></param>
        public static void ConfigureVirtualTenantNetworkResult(ActionFrame order, ref Dictionary<Manager, List<ModelBase>> targetNodelist, ref NetworkNodeType type, ref ProfileRequest request)
        {
            // The keys "targetNodelist", "type" and "request" must match the names used in
            // ConfigureVirtualTenantNetworkOrder exactly, or the indexer throws
            // KeyNotFoundException.
            Dictionary<string, object> prms = order.Parameters;
            // The cast succeeds only if the stored object's runtime type is Dictionary<Manager,
            // List<ModelBase>> or derives from it. A dictionary with other generic arguments fails
            // with InvalidCastException, because generic class types are not covariant.
            targetNodelist = (Dictionary<Manager, List<ModelBase>>)prms["targetNodelist"];
            // This must be cast to the same type that ConfigureVirtualTenantNetworkOrder stored;
            // an entry of another type throws InvalidCastException.
            type = (NetworkNodeType)prms["type"];
            // The request is read last, so a failure here leaves targetNodelist and type already
            // overwritten.
            request = (ProfileRequest)prms["request"];
        }

        /// <summary>
        /// P-FlowActのコントローラにとって必要な情報を送信する
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="eventBase"></param>
        /// <param name="isSync"></param>
        /// <param name="targetNodelist"></param>
        /// <param name="type"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        [Description("ja-JP", "指定されたP-Flowの構成変更",
            new string[] { "targetNodelist", "type", "request" },
            new string[] { },
            new string[] { "None", "None", "None" },
            new string[] { },
            "None")]
        public static Job ConfigureVirtualTenantNetwork(Guid guid, EventBase[] eventBase,
            bool isSync,
            Dictionary<Manager, List<ModelBase>> targetNodelist, NetworkNodeType type, ProfileRequest request)
        {
            // The index is 0 because this order runs immediately as a standalone action. The
            // parameter list must stay in step with ConfigureVirtualTenantNetworkOrder so both
            // paths carry identical parameters.
            ActionOrder action= new ActionOrder(guid, 0, "ConfigureVirtualTenantNetwork", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "targetNodelist", ActionParameterType.Object, targetNodelist),
                new ActionParameter(1, "type", ActionParameterType.Object, type),
                new ActionParameter(2, "request", ActionParameterType.Object, request)
                );
            // Hands the order to Invoke with the caller's events and sync flag and returns the
            // resulting Job.
            return action.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// 指定されたVXLANスコープとVXLANを構成
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="index"></param>
        /// <param name="vxlanscope"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        [Description("ja-JP", "指定されたVXLANスコープとVXLANを構成",
            new string[] { "vxlanscope", "request" },
            new string[] { },
            new string[] { "None", "None" },
            new string[] { },
            "None")]
        public static ActionOrder ConfigureOverlayVlanSettingOrder(Guid guid, int index,
            VirtualNetworkScope vxlanscope, ProfileRequest request)
        {
            // Only two parameters are packed, at positions 0 and 1: the VXLAN scope and the
            // profile request. Both are passed as Object and recovered by
            // ConfigureOverlayVlanSettingResult under the keys "vxlanscope" and "request".
            return new ActionOrder(guid, index, "ConfigureOverlayVlanSetting", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "vxlanscope", ActionParameterType.Object, vxlanscope),
                new ActionParameter(1, "request", ActionParameterType.Object, request)
                );
        }

        /// <summary>
        /// 指定されたVXLANスコープとVXLANを構成
        /// </summary>
        /// <param name="order"></param>
        /// <param name="vxlanscope"></param>
        /// <param name="request"></param>
        public static void ConfigureOverlayVlanSettingResult(ActionFrame order, ref VirtualNetworkScope vxlanscope, ref ProfileRequest request)
        {
            // Reads the frame's parameter dictionary. Both keys must exist, or the indexer throws
            // before the matching ref argument is written.
            Dictionary<string, object> prms = order.Parameters;
            // The cast throws InvalidCastException if the stored scope is not a
            // VirtualNetworkScope.
            vxlanscope = (VirtualNetworkScope)prms["vxlanscope"];
            // The same ProfileRequest type is used in the network configuration methods above,
            // read under the same key "request".
            request = (ProfileRequest)prms["request"];
        }

        /// <summary>
        /// 指定されたVXLANスコープとVXLANを構成
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="eventBase"></param>
        /// <param name="isSync"></param>
        /// <param name="vxlanscope"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        [Description("ja-JP", "指定されたVXLANスコープとVXLANを構成",
            new string[] { "vxlanscope", "request" },
            new string[] { },
            new string[] { "None", "None" },
            new string[] { },
            "None")]
        public static Job ConfigureOverlayVlanSetting(Guid guid, EventBase[] eventBase,
            bool isSync,
            VirtualNetworkScope vxlanscope, ProfileRequest request)
        {
            // This is the same two-parameter order as in ConfigureOverlayVlanSettingOrder, but
            // with index 0 because it is invoked at once.
            ActionOrder action= new ActionOrder(guid, 0, "ConfigureOverlayVlanSetting", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "vxlanscope", ActionParameterType.Object, vxlanscope),
                new ActionParameter(1, "request", ActionParameterType.Object, request)
                );
            // The Job from Invoke is returned unchanged.
            return action.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// SetMaintenanceStatusの実態
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="index"></param>
        /// <param name="Machine"></param>
        /// <param name="MaintenanceOwner"></param>
        /// <param name="MaintenanceOwnerSet"></param>
        /// <param name="DiskMoveOption"></param>
        /// <returns></returns>
        [Description("ja-JP", "マシンのメンテナンスステータスを変更",
            new string[] { "Machine", "MaintenanceOwner", "MaintenanceOwnerSet", "DiskMoveOption" },
            new string[] {  },
            new string[] { "None", "None", "None", "None" },
            new string[] { },
            "None")]
        public static ActionOrder SetMaintenanceStatusWrapperOrder(Guid guid, int index,
            Machine Machine, MaintenanceOwner MaintenanceOwner, bool MaintenanceOwnerSet, DiskMoveOption DiskMoveOption)
        {
            // MaintenanceOwnerSet is the only parameter tagged ActionParameterType.Bool; the other
            // three are tagged Object. For example, SetMaintenanceStatusWrapperOrder(g, 2, m,
            // owner, true, opt) yields parameters 0:Machine=m, 1:MaintenanceOwner=owner,
            // 2:MaintenanceOwnerSet=true, 3:DiskMoveOption=opt, all under guid g and index 2.
            return new ActionOrder(guid, index, "SetMaintenanceStatusWrapper", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "Machine", ActionParameterType.Object, Machine),
                new ActionParameter(1, "MaintenanceOwner", ActionParameterType.Object, MaintenanceOwner),
                new ActionParameter(2, "MaintenanceOwnerSet", ActionParameterType.Bool, MaintenanceOwnerSet),
                new ActionParameter(3, "DiskMoveOption", ActionParameterType.Object, DiskMoveOption)
                );
        }

        /// <summary>
        /// SetMaintenanceStatusの実態
        /// </summary>
        /// <param name="order"></param>
        /// <param name="Machine"></param>
        /// <param name="MaintenanceOwner"></param>
        /// <param name="MaintenanceOwnerSet"></param>
        /// <param name="DiskMoveOption"></param>
        public static void SetMaintenanceStatusWrapperResult(ActionFrame order, ref Machine Machine, ref MaintenanceOwner MaintenanceOwner, ref bool MaintenanceOwnerSet, ref DiskMoveOption DiskMoveOption)
        {
            // The four keys read below start with a capital letter, matching the parameter names.
            // They must be spelled exactly as in SetMaintenanceStatusWrapperOrder.
            Dictionary<string, object> prms = order.Parameters;
            // The parameter named Machine hides the type name inside this method, but the cast
            // still resolves to the Machine type, because a name in parentheses before an
            // expression is read as a type.
            Machine = (Machine)prms["Machine"];
            // Throws InvalidCastException if the stored value is not a MaintenanceOwner.
            MaintenanceOwner = (MaintenanceOwner)prms["MaintenanceOwner"];
            // Unboxing to bool throws NullReferenceException if the entry is null and
            // InvalidCastException if the entry holds anything other than a boxed bool.
            MaintenanceOwnerSet = (bool)prms["MaintenanceOwnerSet"];
            // DiskMoveOption is read last; a failure here leaves the first three ref arguments
            // already overwritten.
            DiskMoveOption = (DiskMoveOption)prms["DiskMoveOption"];
        }

        /// <summary>
        /// SetMaintenanceStatusの実態
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="eventBase"></param>
        /// <param name="isSync"></param>
        /// <param name="Machine"></param>
        /// <param name="MaintenanceOwner"></param>
        /// <param name="MaintenanceOwnerSet"></param>
        /// <param name="DiskMoveOption"></param>
        /// <returns></returns>
        [Description("ja-JP", "マシンのメンテナンスステータスを変更",
            new string[] { "Machine", "MaintenanceOwner", "MaintenanceOwnerSet", "DiskMoveOption" },
            new string[] {  },
            new string[] { "None", "None", "None", "None" },
            new string[] { },
            "None")]
        public static Job SetMaintenanceStatusWrapper(Guid guid, EventBase[] eventBase,
            bool isSync,
            Machine Machine, MaintenanceOwner MaintenanceOwner, bool MaintenanceOwnerSet, DiskMoveOption DiskMoveOption)
        {
            // The index is always 0 here. The parameter names, positions and the Bool tag on
            // MaintenanceOwnerSet must stay identical to SetMaintenanceStatusWrapperOrder.
            ActionOrder action= new ActionOrder(guid, 0, "SetMaintenanceStatusWrapper", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "Machine", ActionParameterType.Object, Machine),
                new ActionParameter(1, "MaintenanceOwner", ActionParameterType.Object, MaintenanceOwner),
                new ActionParameter(2, "MaintenanceOwnerSet", ActionParameterType.Bool, MaintenanceOwnerSet),
                new ActionParameter(3, "DiskMoveOption", ActionParameterType.Object, DiskMoveOption)
                );
            // Runs the order through Invoke with the caller's events and sync flag and returns its
            // Job.
            return action.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// Machine情報を更新する
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="index"></param>
        /// <param name="Machine"></param>
        /// <param name="isUuid"></param>
        /// <param name="oldvalue"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        [Description("ja-JP", "指定マシンの情報を更新",
            new string[] { "Machine", "isUuid", "oldvalue", "newValue" },
            new string[] {  },
            new string[] { "", "", "", "" },
            new string[] { },
            "None")]
        public static ActionOrder UpdateMachineOrder(Guid guid, int index,
            Machine Machine, bool isUuid, string oldvalue, string newValue)
        {
            // isUuid is tagged Bool and both string values are tagged String, while the machine is
            // tagged Object. For example, UpdateMachineOrder(g, 3, m, true, "a", "b") gives
            // parameters 0:Machine=m, 1:isUuid=true, 2:oldvalue="a", 3:newValue="b".
            return new ActionOrder(guid, index, "UpdateMachine", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "Machine", ActionParameterType.Object, Machine),
                new ActionParameter(1, "isUuid", ActionParameterType.Bool, isUuid),
                new ActionParameter(2, "oldvalue", ActionParameterType.String, oldvalue),
                new ActionParameter(3, "newValue", ActionParameterType.String, newValue)
                );
        }

        /// <summary>
        /// 更新したMachine情報を得る
        /// </summary>
        /// <param name="order"></param>
        /// <param name="Machine"></param>
        /// <param name="isUuid"></param>
        /// <param name="oldvalue"></param>
        /// <param name="newValue"></param>
        public static void UpdateMachineResult(ActionFrame order, ref Machine Machine, ref bool isUuid, ref string oldvalue, ref string newValue)
        {
            // Reads back what UpdateMachineOrder packed. For the example order above, the four ref
            // arguments become m, true, "a" and "b".
            Dictionary<string, object> prms = order.Parameters;
            // Throws InvalidCastException if the stored object is not a Machine.
            Machine = (Machine)prms["Machine"];
            // Unboxing throws NullReferenceException for a null entry, so isUuid must always have
            // been stored as a real bool.
            isUuid = (bool)prms["isUuid"];
            // A string cast passes a null entry through as null, so a null oldvalue comes back as
            // null rather than failing.
            oldvalue = (string)prms["oldvalue"];
            // Same as oldvalue: the key is "newValue" with a capital V, unlike "oldvalue", and
            // must be spelled exactly that way.
            newValue = (string)prms["newValue"];
        }

        /// <summary>
        /// Machine情報を更新する
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="eventBase"></param>
        /// <param name="isSync"></param>
        /// <param name="Machine"></param>
        /// <param name="isUuid"></param>
        /// <param name="oldvalue"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        [Description("ja-JP", "指定マシンの情報を更新",
            new string[] { "Machine", "isUuid", "oldvalue", "newValue" },
            new string[] {  },
            new string[] { "", "", "", "" },
            new string[] { },
            "None")]
        public static Job UpdateMachine(Guid guid, EventBase[] eventBase,
            bool isSync,
            Machine Machine, bool isUuid, string oldvalue, string newValue)
        {
            // Builds the same four parameters with the same type tags as UpdateMachineOrder, using
            // index 0 because the order is invoked directly.
            ActionOrder action= new ActionOrder(guid, 0, "UpdateMachine", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "Machine", ActionParameterType.Object, Machine),
                new ActionParameter(1, "isUuid", ActionParameterType.Bool, isUuid),
                new ActionParameter(2, "oldvalue", ActionParameterType.String, oldvalue),
                new ActionParameter(3, "newValue", ActionParameterType.String, newValue)
                );
            // Returns the Job that Invoke produces for this single order.
            return action.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// Builds an order that replaces one machine UUID with another. The attribute's name list
        /// and its two empty-string entries correspond one to one with OLD_UUID and NEW_UUID.
        /// </summary>
        [Description("ja-JP", "ESMPRO/ServerManagerに登録したマシンのUUID情報を更新",
            new string[] { "OLD_UUID", "NEW_UUID" },
            new string[] {  },
            new string[] { "", "" },
            new string[] { },
            "None")]
        public static ActionOrder UpdateServerManagerOrder(Guid guid, int index,
            Guid OLD_UUID, Guid NEW_UUID)
        {
            // Both Guid values are tagged ActionParameterType.Object, so they are stored as
            // objects and read back by unboxing in UpdateServerManagerResult.
            return new ActionOrder(guid, index, "UpdateServerManager", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "OLD_UUID", ActionParameterType.Object, OLD_UUID),
                new ActionParameter(1, "NEW_UUID", ActionParameterType.Object, NEW_UUID)
                );
        }

        /// <summary>
        /// マシンUUIDを更新する
        /// </summary>
        /// <param name="order"></param>
        /// <param name="OLD_UUID"></param>
        /// <param name="NEW_UUID"></param>
        public static void UpdateServerManagerResult(ActionFrame order, ref Guid OLD_UUID, ref Guid NEW_UUID)
        {
            // Reads the two UUIDs under the keys "OLD_UUID" and "NEW_UUID", which must match the
            // Order method's names exactly.
            Dictionary<string, object> prms = order.Parameters;
            // Guid is a struct, so unboxing throws NullReferenceException for a null entry and
            // InvalidCastException if the entry is, for example, a UUID string instead of a Guid.
            OLD_UUID = (Guid)prms["OLD_UUID"];
            // If this read fails, OLD_UUID has already been overwritten with the frame's value.
            NEW_UUID = (Guid)prms["NEW_UUID"];
        }

        /// <summary>
        /// This attribute has the same description, names and entries as the one on
        /// UpdateServerManagerOrder, so both entry points describe the same action.
        /// </summary>
        [Description("ja-JP", "ESMPRO/ServerManagerに登録したマシンのUUID情報を更新",
            new string[] { "OLD_UUID", "NEW_UUID" },
            new string[] {  },
            new string[] { "", "" },
            new string[] { },
            "None")]
        public static Job UpdateServerManager(Guid guid, EventBase[] eventBase,
            bool isSync,
            Guid OLD_UUID, Guid NEW_UUID)
        {
            // Same two Object-tagged Guid parameters as UpdateServerManagerOrder, with index 0.
            ActionOrder action= new ActionOrder(guid, 0, "UpdateServerManager", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "OLD_UUID", ActionParameterType.Object, OLD_UUID),
                new ActionParameter(1, "NEW_UUID", ActionParameterType.Object, NEW_UUID)
                );
            // Invokes the order at once and returns its Job.
            return action.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// CIM Indicationの受信設定の解除
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="index"></param>
        /// <param name="Target"></param>
        /// <returns></returns>
        [Description("ja-JP", "CIM Indicationの受信設定の解除",
            new string[] { "Target" },
            new string[] {  },
            new string[] { "None" },
            new string[] { },
            "None")]
        public static ActionOrder IndicationUnregisterFilterOrder(Guid guid, int index,
            string Target)
        {
            // The single Target parameter is tagged String at position 0 and read back by
            // IndicationUnregisterFilterResult under the key "Target".
            return new ActionOrder(guid, index, "IndicationUnregisterFilter", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "Target", ActionParameterType.String, Target)
                );
        }

        /// <summary>
        /// CIM Indicationの受信設定の解除
        /// </summary>
        /// <param name="order"></param>
        /// <param name="Target"></param>
        public static void IndicationUnregisterFilterResult(ActionFrame order, ref string Target)
        {
            // Only one key is read. A missing "Target" entry throws KeyNotFoundException and
            // leaves the caller's Target unchanged.
            Dictionary<string, object> prms = order.Parameters;
            // A null entry comes back as a null Target; a non-string entry throws
            // InvalidCastException.
            Target = (string)prms["Target"];
        }

        /// <summary>
        /// CIM Indicationの受信設定の解除
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="eventBase"></param>
        /// <param name="isSync"></param>
        /// <param name="Target"></param>
        /// <returns></returns>
        [Description("ja-JP", "CIM Indicationの受信設定の解除",
            new string[] { "Target" },
            new string[] {  },
            new string[] { "None" },
            new string[] { },
            "None")]
        public static Job IndicationUnregisterFilter(Guid guid, EventBase[] eventBase,
            bool isSync,
            string Target)
        {
            // Builds the same one-parameter order with index 0 for immediate execution.
            ActionOrder action= new ActionOrder(guid, 0, "IndicationUnregisterFilter", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "Target", ActionParameterType.String, Target)
                );
            // Returns the Job from Invoke, with isSync passed through unchanged.
            return action.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// CIM Indicationの受信設定の登録
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        [Description("ja-JP", "CIM Indicationの受信設定の登録",
            new string[] { },
            new string[] {  },
            new string[] { },
            new string[] { },
            "None")]
        public static ActionOrder IndicationRegisterFilterOrder(Guid guid, int index)
        {
            // An empty ActionParameter array is passed explicitly, so the order carries no
            // parameters. The attribute's name and entry arrays are empty to match, and there is
            // nothing for a Result method to read back.
            return new ActionOrder(guid, index, "IndicationRegisterFilter", PolicyActionType.ActionSequence, null,
                new ActionParameter[] {
                }
                );
        }

        /// <summary>
        /// CIM Indicationの受信設定の登録
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="eventBase"></param>
        /// <param name="isSync"></param>
        /// <returns></returns>
        [Description("ja-JP", "CIM Indicationの受信設定の登録",
            new string[] { },
            new string[] {  },
            new string[] { },
            new string[] { },
            "None")]
        public static Job IndicationRegisterFilter(Guid guid, EventBase[] eventBase,
            bool isSync)
        {
            // Builds the same parameterless order as IndicationRegisterFilterOrder, with index 0.
            ActionOrder action= new ActionOrder(guid, 0, "IndicationRegisterFilter", PolicyActionType.ActionSequence, null,
                new ActionParameter[] {
                }
                );
            // Only the events and the sync flag vary between calls; the order itself is the same
            // each time apart from its guid.
            return action.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// ストレージプール変更
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="index"></param>
        /// <param name="storageProfile"></param>
        /// <returns></returns>
        [Description("ja-JP", "ストレージプール変更",
            new string[] { "storageProfile" },
            new string[] {  },
            new string[] { "None" },
            new string[] { },
            "None")]
        public static ActionOrder ModifyStoragePoolOrder(Guid guid, int index,
            StorageProfile storageProfile)
        {
            // The whole StorageProfile travels as one Object parameter at position 0. The same key
            // name "storageProfile" is used by BindDiskVolumeOrder below, but the two orders are
            // told apart by their action names.
            return new ActionOrder(guid, index, "ModifyStoragePool", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "storageProfile", ActionParameterType.Object, storageProfile)
                );
        }

        /// <summary>
        /// ストレージプール変更
        /// </summary>
        /// <param name="order"></param>
        /// <param name="storageProfile"></param>
        public static void ModifyStoragePoolResult(ActionFrame order, ref StorageProfile storageProfile)
        {
            // Reads the frame's parameters. Only "storageProfile" is expected.
            Dictionary<string, object> prms = order.Parameters;
            // Throws InvalidCastException if the stored value is not a StorageProfile; a null
            // entry becomes null.
            storageProfile = (StorageProfile)prms["storageProfile"];
        }

        /// <summary>
        /// ストレージプール変更
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="eventBase"></param>
        /// <param name="isSync"></param>
        /// <param name="storageProfile"></param>
        /// <returns></returns>
        [Description("ja-JP", "ストレージプール変更",
            new string[] { "storageProfile" },
            new string[] {  },
            new string[] { "None" },
            new string[] { },
            "None")]
        public static Job ModifyStoragePool(Guid guid, EventBase[] eventBase,
            bool isSync,
            StorageProfile storageProfile)
        {
            // Builds the same order as ModifyStoragePoolOrder with index 0, then invokes it on the
            // next line.
            ActionOrder action= new ActionOrder(guid, 0, "ModifyStoragePool", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "storageProfile", ActionParameterType.Object, storageProfile)
                );
            // Returns the Job from Invoke for the storage pool change.
            return action.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// データストアをマウントする
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="index"></param>
        /// <param name="vmServerMachine"></param>
        /// <param name="datastoreinfo"></param>
        /// <returns></returns>
        [Description("ja-JP", "データストアのマウント",
            new string[] { "vmServerMachine", "datastoreinfo" },
            new string[] {  },
            new string[] { "None", "None" },
            new string[] { },
            "None")]
        public static ActionOrder MountDatastoreOrder(Guid guid, int index,
            Machine vmServerMachine, StorageProfile datastoreinfo)
        {
            // The target machine is at position 0 and the datastore description, a StorageProfile,
            // is at position 1. UnmountDatastoreOrder below uses a DiskPartition under a different
            // key, "datastore", so the mount and unmount results are not interchangeable.
            return new ActionOrder(guid, index, "MountDatastore", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "vmServerMachine", ActionParameterType.Object, vmServerMachine),
                new ActionParameter(1, "datastoreinfo", ActionParameterType.Object, datastoreinfo)
                );
        }

        /// <summary>
        /// データストアをマウントする実態
        /// </summary>
        /// <param name="order"></param>
        /// <param name="vmServerMachine"></param>
        /// <param name="datastoreinfo"></param>
        public static void MountDatastoreResult(ActionFrame order, ref Machine vmServerMachine, ref StorageProfile datastoreinfo)
        {
            // The keys "vmServerMachine" and "datastoreinfo" must match MountDatastoreOrder.
            Dictionary<string, object> prms = order.Parameters;
            // Throws InvalidCastException if the stored machine is not a Machine.
            vmServerMachine = (Machine)prms["vmServerMachine"];
            // The value under "datastoreinfo" is cast to StorageProfile, the type
            // MountDatastoreOrder stores.
            datastoreinfo = (StorageProfile)prms["datastoreinfo"];
        }

        /// <summary>
        /// データストアをマウントする
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="eventBase"></param>
        /// <param name="isSync"></param>
        /// <param name="vmServerMachine"></param>
        /// <param name="datastoreinfo"></param>
        /// <returns></returns>
        [Description("ja-JP", "データストアのマウント",
            new string[] { "vmServerMachine", "datastoreinfo" },
            new string[] {  },
            new string[] { "None", "None" },
            new string[] { },
            "None")]
        public static Job MountDatastore(Guid guid, EventBase[] eventBase,
            bool isSync,
            Machine vmServerMachine, StorageProfile datastoreinfo)
        {
            // Same two parameters as MountDatastoreOrder, with index 0.
            ActionOrder action= new ActionOrder(guid, 0, "MountDatastore", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "vmServerMachine", ActionParameterType.Object, vmServerMachine),
                new ActionParameter(1, "datastoreinfo", ActionParameterType.Object, datastoreinfo)
                );
            // Invokes the mount order and returns its Job.
            return action.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// データストアをアンマウントする
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="index"></param>
        /// <param name="vmServerMachine"></param>
        /// <param name="datastore"></param>
        /// <returns></returns>
        [Description("ja-JP", "データストアのアンマウント",
            new string[] { "vmServerMachine", "datastore" },
            new string[] {  },
            new string[] { "None", "None" },
            new string[] { },
            "None")]
        public static ActionOrder UnmountDatastoreOrder(Guid guid, int index,
            Machine vmServerMachine, DiskPartition datastore)
        {
            // The datastore is identified by a DiskPartition here, not by the StorageProfile used
            // for mounting, and is stored under the key "datastore".
            return new ActionOrder(guid, index, "UnmountDatastore", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "vmServerMachine", ActionParameterType.Object, vmServerMachine),
                new ActionParameter(1, "datastore", ActionParameterType.Object, datastore)
                );
        }

        /// <summary>
        /// データストアをアンマウントする実態
        /// </summary>
        /// <param name="order"></param>
        /// <param name="vmServerMachine"></param>
        /// <param name="datastore"></param>
        public static void UnmountDatastoreResult(ActionFrame order, ref Machine vmServerMachine, ref DiskPartition datastore)
        {
            // Reads back what UnmountDatastoreOrder packed, using the keys "vmServerMachine" and
            // "datastore".
            Dictionary<string, object> prms = order.Parameters;
            // If this cast fails, datastore keeps the caller's value because it is assigned on the
            // next line.
            vmServerMachine = (Machine)prms["vmServerMachine"];
            // Throws InvalidCastException if a StorageProfile from a mount order is found here
            // instead of a DiskPartition.
            datastore = (DiskPartition)prms["datastore"];
        }

        /// <summary>
        /// データストアをアンマウントする
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="eventBase"></param>
        /// <param name="isSync"></param>
        /// <param name="vmServerMachine"></param>
        /// <param name="datastore"></param>
        /// <returns></returns>
        [Description("ja-JP", "データストアのアンマウント",
            new string[] { "vmServerMachine", "datastore" },
            new string[] {  },
            new string[] { "None", "None" },
            new string[] { },
            "None")]
        public static Job UnmountDatastore(Guid guid, EventBase[] eventBase,
            bool isSync,
            Machine vmServerMachine, DiskPartition datastore)
        {
            // Same two parameters as UnmountDatastoreOrder, with index 0.
            ActionOrder action= new ActionOrder(guid, 0, "UnmountDatastore", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "vmServerMachine", ActionParameterType.Object, vmServerMachine),
                new ActionParameter(1, "datastore", ActionParameterType.Object, datastore)
                );
            // Invokes the unmount order and returns its Job.
            return action.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// DiskVolumeを作成する
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="index"></param>
        /// <param name="storageProfile"></param>
        /// <returns></returns>
        [Description("ja-JP", "DiskVolumeの作成",
            new string[] { "storageProfile" },
            new string[] {  },
            new string[] { "None" },
            new string[] { },
            "None")]
        public static ActionOrder BindDiskVolumeOrder(Guid guid, int index,
            StorageProfile storageProfile)
        {
            // Like ModifyStoragePoolOrder, this packs a single StorageProfile under
            // "storageProfile"; only the action name "BindDiskVolume" differs.
            return new ActionOrder(guid, index, "BindDiskVolume", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "storageProfile", ActionParameterType.Object, storageProfile)
                );
        }

        /// <summary>
        /// DiskVolumeを作成する
        /// </summary>
        /// <param name="order"></param>
        /// <param name="storageProfile"></param>
        public static void BindDiskVolumeResult(ActionFrame order, ref StorageProfile storageProfile)
        {
            // Reads the same key as ModifyStoragePoolResult, so either Result method can read the
            // other's frame. The action name is what tells the two apart.
            Dictionary<string, object> prms = order.Parameters;
            // Throws InvalidCastException if the stored value is not a StorageProfile.
            storageProfile = (StorageProfile)prms["storageProfile"];
        }

        /// <summary>
        /// DiskVolumeを作成する
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="eventBase"></param>
        /// <param name="isSync"></param>
        /// <param name="storageProfile"></param>
        /// <returns></returns>
        [Description("ja-JP", "DiskVolumeの作成",
            new string[] { "storageProfile" },
            new string[] {  },
            new string[] { "None" },
            new string[] { },
            "None")]
        public static Job BindDiskVolume(Guid guid, EventBase[] eventBase,
            bool isSync,
            StorageProfile storageProfile)
        {
            // Builds the BindDiskVolume order with index 0 for direct execution.
            ActionOrder action= new ActionOrder(guid, 0, "BindDiskVolume", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "storageProfile", ActionParameterType.Object, storageProfile)
                );
            // Returns the Job from Invoke for the volume creation.
            return action.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// ホストプロファイルのチェックを行う。
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="index"></param>
        /// <param name="customProfile"></param>
        /// <param name="osInfo"></param>
        /// <returns></returns>
        [Description("ja-JP", "ホストプロファイルをチェックする",
            new string[] { "customProfile", "osInfo" },
            new string[] {  },
            new string[] { "None", "None" },
            new string[] { },
            "None")]
        public static ActionOrder CheckCustomProfileOrder(Guid guid, int index,
            CustomProfile customProfile, OsNameInformation osInfo)
        {
            // The profile to check is at position 0 and the OS name information at position 1,
            // both tagged Object and read back by CheckCustomProfileResult.
            return new ActionOrder(guid, index, "CheckCustomProfile", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "customProfile", ActionParameterType.Object, customProfile),
                new ActionParameter(1, "osInfo", ActionParameterType.Object, osInfo)
                );
        }

        /// <summary>
        /// ホストプロファイルのチェック結果を返す。
        /// </summary>
        /// <param name="order"></param>
        /// <param name="customProfile"></param>
        /// <param name="osInfo"></param>
        public static void CheckCustomProfileResult(ActionFrame order, ref CustomProfile customProfile, ref OsNameInformation osInfo)
        {
            // Reads the two entries packed by CheckCustomProfileOrder, under the keys
            // "customProfile" and "osInfo".
            Dictionary<string, object> prms = order.Parameters;
            // Throws InvalidCastException if the stored value is not a CustomProfile.
            customProfile = (CustomProfile)prms["customProfile"];
            // osInfo is assigned last, so a failure here leaves customProfile already overwritten
            // from the frame.
            osInfo = (OsNameInformation)prms["osInfo"];
        }
    }
}

/*
 * Builds and reads back requests for individual actions, each identified by a fixed action name
 * string and a list of positional, named parameters. For most actions there is a builder ending in
 * Order, which returns an ActionOrder for the caller to place at a given index without running it.
 * There is also an immediate method, which builds the same ActionOrder at index 0 and passes it to
 * Invoke with the event chain and sync flag, returning the resulting Job. A Result method reads
 * the same parameters back out of an ActionFrame by name. All members are static and share no
 * state. Each action's name string, parameter names, parameter indices and Description attribute
 * lists must stay consistent across its members.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using System.ServiceModel;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Action実行の順序を保持するクラス
    /// </summary>
    public partial class ActionOrder
    {
        #region 下記のActionOrder生成用の静的メソッドは、ActionSpecFirst.xmlの順に増やすこと(ここから)
        #region 1 DeleteVSRSBind

        /// <summary>
        /// ロードバランサグループからリアルサーバを解除するActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="eventBase">イベント。複数個を""イベント発生条件""リストで指定した条件の場合は、そのイベントをeventBase[x]に満たして登録すると、eventBase[0]から取得できる。eventBase[1]からはそれ以下の階層のイベントを取得できます。</param>
        /// <param name="isSync">trueなら、同期実行。</param>
        /// <param name="LoadBalancerGroup">LoadBalancerGroup</param>
        /// <param name="ServerDefinition">ServerDefinition</param>
        /// <param name="IpAddressDefinition">IpAddressDefinition</param>
        [Description("ja-JP", "ロードバランサグループからリアルサーバを解除します。", new string[] { "LoadBalancerGroup", "ServerDefinition", "IpAddressDefinition" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
        public static Job DeleteVSRSBind(Guid guid, EventBase[] eventBase, bool isSync, LoadBalancerGroup LoadBalancerGroup, ServerDefinition ServerDefinition, IpAddressDefinition IpAddressDefinition)
        {
            // Only an immediate form is defined for this action. It builds a one-step
            // ActionSequence order at index 0 and returns whatever Job Invoke produces for the
            // given events and sync flag. The three parameters are numbered 0 to 2 in the same
            // order as the names in the Description attribute, which also carries one "None" per
            // name. Adding or reordering a parameter means updating the signature, this array and
            // both attribute lists together.
            return new ActionOrder(guid, 0, "DeleteVSRSBind", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                    new ActionParameter(0, "LoadBalancerGroup", ActionParameterType.Object, LoadBalancerGroup),
                    new ActionParameter(1, "ServerDefinition", ActionParameterType.Object, ServerDefinition),
                    new ActionParameter(2, "IpAddressDefinition", ActionParameterType.Object, IpAddressDefinition)
                }).Invoke(eventBase, isSync);
        }
        #endregion
        #region 2 DisonnectDiskVolumeToMachine

        /// <summary>
        /// DiskVolume切断するActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="index">Actionの実行順</param>
        /// <param name="Machine">Machine</param>
        /// <param name="MachineProfile">MachineProfile</param>
        /// <returns>生成したActionOrder</returns>
        [Description("ja-JP", "DiskVolume切断", new string[] { "Machine", "MachineProfile" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static ActionOrder DisonnectDiskVolumeToMachineOrder(Guid guid, int index, Machine Machine, MachineProfile MachineProfile)
        {
            // Unlike the immediate form below, this only constructs the order; the caller decides
            // where it runs through index. The parameter names "Machine" and "MachineProfile" are
            // the strings DisonnectDiskVolumeToMachineResult looks up, so renaming one here
            // requires the same rename there. The fifth constructor argument is null in every
            // builder in this class.
            return new ActionOrder(guid, index, "DisonnectDiskVolumeToMachine", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                    new ActionParameter(0, "Machine", ActionParameterType.Object, Machine),
                    new ActionParameter(1, "MachineProfile", ActionParameterType.Object, MachineProfile)
                });
        }

        /// <summary>
        /// ActionOrderのパラメータからDisonnectDiskVolumeToMachineで指定したパラメータだけを取得して返す。
        /// </summary>
        /// <param name="order">ActionFrame [in]</param>
        /// <param name="Machine">Machine [out]</param>
        /// <param name="MachineProfile">MachineProfile [out]</param>
        public static void DisonnectDiskVolumeToMachineResult(ActionFrame order, ref Machine Machine, ref MachineProfile MachineProfile)
        {
            // The frame's parameter table is read once and then indexed by name for each output.
            // Dictionary's indexer throws KeyNotFoundException for an absent name. When that
            // happens, the ref arguments assigned on earlier lines have already been overwritten
            // and later ones keep the caller's values.
            Dictionary<string, object> paramTable = order.Parameters;
            // The explicit cast from object throws InvalidCastException if the entry stored under
            // "Machine" holds an incompatible type.
            Machine = (Machine)paramTable["Machine"];
            // Read second, so a failure here leaves Machine already replaced with the frame's
            // value.
            MachineProfile = (MachineProfile)paramTable["MachineProfile"];
        }

        /// <summary>
        /// DiskVolume切断するActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="eventBase">イベント。複数個を""イベント発生条件""リストで指定した条件の場合は、そのイベントをeventBase[x]に満たして登録すると、eventBase[0]から取得できる。eventBase[1]からはそれ以下の階層のイベントを取得できます。</param>
        /// <param name="isSync">trueなら、同期実行。</param>
        /// <param name="Machine">Machine</param>
        /// <param name="MachineProfile">MachineProfile</param>
        [Description("ja-JP", "DiskVolume切断", new string[] { "Machine", "MachineProfile" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static Job DisonnectDiskVolumeToMachine(Guid guid, EventBase[] eventBase, bool isSync, Machine Machine, MachineProfile MachineProfile)
        {
            // This builds the same two-parameter order as DisonnectDiskVolumeToMachineOrder, but
            // with index fixed at 0, and runs it immediately through Invoke. isSync is passed
            // through unchanged, and the returned Job is whatever Invoke yields. The action name
            // string must match the one used by the Order builder, since both describe the same
            // action.
            return new ActionOrder(guid, 0, "DisonnectDiskVolumeToMachine", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                    new ActionParameter(0, "Machine", ActionParameterType.Object, Machine),
                    new ActionParameter(1, "MachineProfile", ActionParameterType.Object, MachineProfile)
                }).Invoke(eventBase, isSync);
        }
        #endregion
        #region 3 DownloadFile

        /// <summary>
        /// ファイルをダウンロードするするActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="index">Actionの実行順</param>
        /// <param name="ticket">ticket</param>
        /// <param name="type">type</param>
        /// <param name="contents">contents</param>
        /// <returns>生成したActionOrder</returns>
        [Description("ja-JP", "ファイルをダウンロードする", new string[] { "ticket", "type", "contents" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
        public static ActionOrder DownloadFileOrder(Guid guid, int index, string ticket, FileExtensionType type, DirectoryContents contents)
        {
            // ticket is the only parameter tagged ActionParameterType.String. The enum-like type
            // and the contents object are tagged Object. The indices 0, 1, 2 follow the order of
            // the names in the Description attribute.
            return new ActionOrder(guid, index, "DownloadFile", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                    new ActionParameter(0, "ticket", ActionParameterType.String, ticket),
                    new ActionParameter(1, "type", ActionParameterType.Object, type),
                    new ActionParameter(2, "contents", ActionParameterType.Object, contents)
                });
        }

        /// <summary>
        /// ActionOrderのパラメータからDownloadFileで指定したパラメータだけを取得して返す。
        /// </summary>
        /// <param name="order">ActionFrame [in]</param>
        /// <param name="ticket">ticket [out]</param>
        /// <param name="type">type [out]</param>
        /// <param name="contents">contents [out]</param>
        public static void DownloadFileResult(ActionFrame order, ref string ticket, ref FileExtensionType type, ref DirectoryContents contents)
        {
            // Same table lookup as the other readers. The three outputs are filled in the order
            // ticket, type, contents, and the first missing or mistyped entry stops the method
            // there.
            Dictionary<string, object> paramTable = order.Parameters;
            // The cast to string fails only if the entry holds a non-string object.
            ticket = (string)paramTable["ticket"];
            // This must read the key "type", the name given at index 1 by DownloadFileOrder, not
            // the parameter's C# type name.
            type = (FileExtensionType)paramTable["type"];
            // The last output is filled only if both earlier reads succeeded.
            contents = (DirectoryContents)paramTable["contents"];
        }

        /// <summary>
        /// ファイルをダウンロードするするActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="eventBase">イベント。複数個を""イベント発生条件""リストで指定した条件の場合は、そのイベントをeventBase[x]に満たして登録すると、eventBase[0]から取得できる。eventBase[1]からはそれ以下の階層のイベントを取得できます。</param>
        /// <param name="isSync">trueなら、同期実行。</param>
        /// <param name="ticket">ticket</param>
        /// <param name="type">type</param>
        /// <param name="contents">contents</param>
        [Description("ja-JP", "ファイルをダウンロードする", new string[] { "ticket", "type", "contents" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
        public static Job DownloadFile(Guid guid, EventBase[] eventBase, bool isSync, string ticket, FileExtensionType type, DirectoryContents contents)
        {
            // The immediate twin of DownloadFileOrder. It uses an identical parameter array at
            // index 0 and returns the Job from Invoke. A change to one array, such as a new
            // parameter or a different ActionParameterType, should be mirrored in the other and in
            // DownloadFileResult.
            return new ActionOrder(guid, 0, "DownloadFile", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                    new ActionParameter(0, "ticket", ActionParameterType.String, ticket),
                    new ActionParameter(1, "type", ActionParameterType.Object, type),
                    new ActionParameter(2, "contents", ActionParameterType.Object, contents)
                }).Invoke(eventBase, isSync);
        }
        #endregion
        #region 4 ExportVirtualMachine

        /// <summary>
        /// 仮想マシンをエクスポートするActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="index">Actionの実行順</param>
        /// <param name="vm">vm</param>
        /// <param name="format">format</param>
        /// <param name="contents">contents</param>
        /// <param name="ticket">ticket</param>
        /// <returns>生成したActionOrder</returns>
        [Description("ja-JP", "仮想マシンをエクスポートする", new string[] { "vm", "format", "contents", "ticket" }, new string[] { }, new string[] { "None", "None", "None", "None" }, new string[] { }, "None")]
        public static ActionOrder ExportVirtualMachineOrder(Guid guid, int index, Machine vm, VirtualMachineFormat format, DirectoryContents contents, string ticket)
        {
            // Four parameters are numbered 0 to 3. ticket moves to the last position here, unlike
            // DownloadFile, where it is first. ticket is still the only String-typed entry. The
            // index order must match the Description attribute's name list "vm", "format",
            // "contents", "ticket".
            return new ActionOrder(guid, index, "ExportVirtualMachine", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                    new ActionParameter(0, "vm", ActionParameterType.Object, vm),
                    new ActionParameter(1, "format", ActionParameterType.Object, format),
                    new ActionParameter(2, "contents", ActionParameterType.Object, contents),
                    new ActionParameter(3, "ticket", ActionParameterType.String, ticket)
                });
        }

        /// <summary>
        /// ActionOrderのパラメータからExportVirtualMachineで指定したパラメータだけを取得して返す。
        /// </summary>
        /// <param name="order">ActionFrame [in]</param>
        /// <param name="vm">vm [out]</param>
        /// <param name="format">format [out]</param>
        /// <param name="contents">contents [out]</param>
        /// <param name="ticket">ticket [out]</param>
        public static void ExportVirtualMachineResult(ActionFrame order, ref Machine vm, ref VirtualMachineFormat format, ref DirectoryContents contents, ref string ticket)
        {
            // Reads back the four entries that ExportVirtualMachineOrder registered, by their
            // exact names.
            Dictionary<string, object> paramTable = order.Parameters;
            // The key is "vm", the parameter name, even though the target type is Machine.
            vm = (Machine)paramTable["vm"];
            // The cast to VirtualMachineFormat requires the stored object to be of that type, or
            // the call throws InvalidCastException.
            format = (VirtualMachineFormat)paramTable["format"];
            // Fails the same way if "contents" is absent or holds another type, leaving vm and
            // format already assigned.
            contents = (DirectoryContents)paramTable["contents"];
            // Read last, matching its index 3 in the builders.
            ticket = (string)paramTable["ticket"];
        }

        /// <summary>
        /// 仮想マシンをエクスポートするActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="eventBase">イベント。複数個を""イベント発生条件""リストで指定した条件の場合は、そのイベントをeventBase[x]に満たして登録すると、eventBase[0]から取得できる。eventBase[1]からはそれ以下の階層のイベントを取得できます。</param>
        /// <param name="isSync">trueなら、同期実行。</param>
        /// <param name="vm">vm</param>
        /// <param name="format">format</param>
        /// <param name="contents">contents</param>
        /// <param name="ticket">ticket</param>
        [Description("ja-JP", "仮想マシンをエクスポートする", new string[] { "vm", "format", "contents", "ticket" }, new string[] { }, new string[] { "None", "None", "None", "None" }, new string[] { }, "None")]
        public static Job ExportVirtualMachine(Guid guid, EventBase[] eventBase, bool isSync, Machine vm, VirtualMachineFormat format, DirectoryContents contents, string ticket)
        {
            // The immediate form of the export action. It uses index 0, the same four parameters
            // in the same order, and returns the Job that Invoke creates for eventBase and isSync.
            return new ActionOrder(guid, 0, "ExportVirtualMachine", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                    new ActionParameter(0, "vm", ActionParameterType.Object, vm),
                    new ActionParameter(1, "format", ActionParameterType.Object, format),
                    new ActionParameter(2, "contents", ActionParameterType.Object, contents),
                    new ActionParameter(3, "ticket", ActionParameterType.String, ticket)
                }).Invoke(eventBase, isSync);
        }
        #endregion
        #region 5 GetCustomProfile

        /// <summary>
        /// ホストプロファイルを取得するActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="index">Actionの実行順</param>
        /// <param name="modelGroup">modelGroup</param>
        /// <param name="serverDefinition">serverDefinition</param>
        /// <param name="customProfile">customProfile</param>
        /// <returns>生成したActionOrder</returns>
        [Description("ja-JP", "ホストプロファイルを取得する", new string[] { "modelGroup", "serverDefinition", "customProfile" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
        public static ActionOrder GetCustomProfileOrder(Guid guid, int index, ServerGroup modelGroup, ServerDefinition serverDefinition, CustomProfile customProfile)
        {
            // This builder and the immediate GetCustomProfile build identical parameter arrays.
            // The name strings "modelGroup", "serverDefinition" and "customProfile" use lower
            // camel case, and GetCustomProfileResult looks up these exact strings.
            return new ActionOrder(guid, index, "GetCustomProfile", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                    new ActionParameter(0, "modelGroup", ActionParameterType.Object, modelGroup),
                    new ActionParameter(1, "serverDefinition", ActionParameterType.Object, serverDefinition),
                    new ActionParameter(2, "customProfile", ActionParameterType.Object, customProfile)
                });
        }

        /// <summary>
        /// ActionOrderのパラメータからGetCustomProfileで指定したパラメータだけを取得して返す。
        /// </summary>
        /// <param name="order">ActionFrame [in]</param>
        /// <param name="modelGroup">modelGroup [out]</param>
        /// <param name="serverDefinition">serverDefinition [out]</param>
        /// <param name="customProfile">customProfile [out]</param>
        public static void GetCustomProfileResult(ActionFrame order, ref ServerGroup modelGroup, ref ServerDefinition serverDefinition, ref CustomProfile customProfile)
        {
            // Pulls the three named entries from the frame in index order.
            Dictionary<string, object> paramTable = order.Parameters;
            // The cast requires the "modelGroup" entry to be a ServerGroup.
            modelGroup = (ServerGroup)paramTable["modelGroup"];
            // The cast requires the "serverDefinition" entry to be a ServerDefinition.
            serverDefinition = (ServerDefinition)paramTable["serverDefinition"];
            // The cast requires the "customProfile" entry to be a CustomProfile. A failure here
            // leaves the first two outputs already overwritten.
            customProfile = (CustomProfile)paramTable["customProfile"];
        }

        /// <summary>
        /// ホストプロファイルを取得するActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="eventBase">イベント。複数個を""イベント発生条件""リストで指定した条件の場合は、そのイベントをeventBase[x]に満たして登録すると、eventBase[0]から取得できる。eventBase[1]からはそれ以下の階層のイベントを取得できます。</param>
        /// <param name="isSync">trueなら、同期実行。</param>
        /// <param name="modelGroup">ModelGroup（[出力]ホストプロファイル取得ポリシーで出力されている場合のみ）</param>
        /// <param name="serverDefinition">ServerDefinition_1（[出力]ホストプロファイル取得ポリシーで出力されている場合のみ）</param>
        /// <param name="customProfile">CustomProfile</param>
        [Description("ja-JP", "ホストプロファイルを取得する", new string[] { "modelGroup", "serverDefinition", "customProfile" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
        public static Job GetCustomProfile(Guid guid, EventBase[] eventBase, bool isSync, ServerGroup modelGroup, ServerDefinition serverDefinition, CustomProfile customProfile)
        {
            // The immediate form, with index 0 and the same three parameters. Invoke receives the
            // event chain and sync flag, and its Job is returned unchanged.
            return new ActionOrder(guid, 0, "GetCustomProfile", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                    new ActionParameter(0, "modelGroup", ActionParameterType.Object, modelGroup),
                    new ActionParameter(1, "serverDefinition", ActionParameterType.Object, serverDefinition),
                    new ActionParameter(2, "customProfile", ActionParameterType.Object, customProfile)
                }).Invoke(eventBase, isSync);
        }
        #endregion
        #region 6 GetMachineProfile

        /// <summary>
        /// マシンプロファイルを取得するActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="index">Actionの実行順</param>
        /// <param name="modelGroup">modelGroup</param>
        /// <param name="serverDefinition">serverDefinition</param>
        /// <param name="machineProfile">machineProfile</param>
        /// <returns>生成したActionOrder</returns>
        [Description("ja-JP", "マシンプロファイルを取得する", new string[] { "modelGroup", "serverDefinition", "machineProfile" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
        public static ActionOrder GetMachineProfileOrder(Guid guid, int index, ServerGroup modelGroup, ServerDefinition serverDefinition, MachineProfile machineProfile)
        {
            // The layout mirrors GetCustomProfileOrder, with machineProfile in place of
            // customProfile at index 2. The key "machineProfile" is lowercase here, whereas
            // DisonnectDiskVolumeToMachine registers "MachineProfile". The two keys are distinct
            // strings, and each reader must use its own action's spelling.
            return new ActionOrder(guid, index, "GetMachineProfile", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                    new ActionParameter(0, "modelGroup", ActionParameterType.Object, modelGroup),
                    new ActionParameter(1, "serverDefinition", ActionParameterType.Object, serverDefinition),
                    new ActionParameter(2, "machineProfile", ActionParameterType.Object, machineProfile)
                });
        }

        /// <summary>
        /// ActionOrderのパラメータからGetMachineProfileで指定したパラメータだけを取得して返す。
        /// </summary>
        /// <param name="order">ActionFrame [in]</param>
        /// <param name="modelGroup">modelGroup [out]</param>
        /// <param name="serverDefinition">serverDefinition [out]</param>
        /// <param name="machineProfile">machineProfile [out]</param>
        public static void GetMachineProfileResult(ActionFrame order, ref ServerGroup modelGroup, ref ServerDefinition serverDefinition, ref MachineProfile machineProfile)
        {
            // Reads the three entries named by GetMachineProfileOrder. Keys are case-sensitive
            // under the dictionary's comparer as used here, so "machineProfile" must be matched
            // exactly.
            Dictionary<string, object> paramTable = order.Parameters;
            // The cast requires a ServerGroup under "modelGroup".
            modelGroup = (ServerGroup)paramTable["modelGroup"];
            // The cast requires a ServerDefinition under "serverDefinition".
            serverDefinition = (ServerDefinition)paramTable["serverDefinition"];
            // The final read uses the lowercase key "machineProfile".
            machineProfile = (MachineProfile)paramTable["machineProfile"];
        }

        /// <summary>
        /// マシンプロファイルを取得するActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="eventBase">イベント。複数個を""イベント発生条件""リストで指定した条件の場合は、そのイベントをeventBase[x]に満たして登録すると、eventBase[0]から取得できる。eventBase[1]からはそれ以下の階層のイベントを取得できます。</param>
        /// <param name="isSync">trueなら、同期実行。</param>
        /// <param name="modelGroup">ModelGroup（[出力]マシンプロファイル取得ポリシーで出力されている場合のみ）</param>
        /// <param name="serverDefinition">ServerDefinition_1（[出力]マシンプロファイル取得ポリシーで出力されている場合のみ）</param>
        /// <param name="machineProfile">MachineProfile</param>
        [Description("ja-JP", "マシンプロファイルを取得する", new string[] { "modelGroup", "serverDefinition", "machineProfile" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
        public static Job GetMachineProfile(Guid guid, EventBase[] eventBase, bool isSync, ServerGroup modelGroup, ServerDefinition serverDefinition, MachineProfile machineProfile)
        {
            // The immediate twin of GetMachineProfileOrder: same names and indices, index fixed at
            // 0, and the Job from Invoke returned.
            return new ActionOrder(guid, 0, "GetMachineProfile", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                    new ActionParameter(0, "modelGroup", ActionParameterType.Object, modelGroup),
                    new ActionParameter(1, "serverDefinition", ActionParameterType.Object, serverDefinition),
                    new ActionParameter(2, "machineProfile", ActionParameterType.Object, machineProfile)
                }).Invoke(eventBase, isSync);
        }
        #endregion
        #region 7 ImportVirtualMachine

        /// <summary>
        /// 仮想マシンをインポートするActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="index">Actionの実行順</param>
        /// <param name="vm">vm</param>
        /// <param name="vmServerManager">vmServerManager</param>
        /// <param name="datastore">datastore</param>
        /// <param name="instanceVM">instanceVM</param>
        /// <param name="alternative_vmname">alternative_vmname</param>
        /// <param name="machineProfile">machineProfile</param>
        /// <param name="serverGroup">serverGroup</param>
        /// <param name="serverdefinition">serverdefinition</param>
        /// <param name="contents">contents</param>
        /// <returns>生成したActionOrder</returns>
        [Description("ja-JP", "仮想マシンをインポートする", new string[] { "vm", "vmServerManager", "datastore", "instanceVM", "alternative_vmname", "machineProfile", "serverGroup", "serverdefinition", "contents" }, new string[] { }, new string[] { "None", "None", "None", "None", "None", "None", "None", "None", "None" }, new string[] { }, "None")]
        public static ActionOrder ImportVirtualMachineOrder(Guid guid, int index, Machine vm, Manager vmServerManager, DiskPartition datastore, Machine instanceVM, string alternative_vmname, MachineProfile machineProfile, ServerGroup serverGroup, ServerDefinition serverdefinition, DirectoryContents contents)
        {
            // This is the widest parameter list in this class, with nine entries numbered 0 to 8.
            // alternative_vmname at index 4 is the only String. vm and instanceVM are both Machine
            // and are told apart only by name and index, so swapping the arguments at the call
            // site is not caught by the compiler. The Description attribute lists the nine names
            // and nine "None" entries in this same order.
            return new ActionOrder(guid, index, "ImportVirtualMachine", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                    new ActionParameter(0, "vm", ActionParameterType.Object, vm),
                    new ActionParameter(1, "vmServerManager", ActionParameterType.Object, vmServerManager),
                    new ActionParameter(2, "datastore", ActionParameterType.Object, datastore),
                    new ActionParameter(3, "instanceVM", ActionParameterType.Object, instanceVM),
                    new ActionParameter(4, "alternative_vmname", ActionParameterType.String, alternative_vmname),
                    new ActionParameter(5, "machineProfile", ActionParameterType.Object, machineProfile),
                    new ActionParameter(6, "serverGroup", ActionParameterType.Object, serverGroup),
                    new ActionParameter(7, "serverdefinition", ActionParameterType.Object, serverdefinition),
                    new ActionParameter(8, "contents", ActionParameterType.Object, contents)
                });
        }

        /// <summary>
        /// ActionOrderのパラメータからImportVirtualMachineで指定したパラメータだけを取得して返す。
        /// </summary>
        /// <param name="order">ActionFrame [in]</param>
        /// <param name="vm">vm [out]</param>
        /// <param name="vmServerManager">vmServerManager [out]</param>
        /// <param name="datastore">datastore [out]</param>
        /// <param name="instanceVM">instanceVM [out]</param>
        /// <param name="alternative_vmname">alternative_vmname [out]</param>
        /// <param name="machineProfile">machineProfile [out]</param>
        /// <param name="serverGroup">serverGroup [out]</param>
        /// <param name="serverdefinition">serverdefinition [out]</param>
        /// <param name="contents">contents [out]</param>
        public static void ImportVirtualMachineResult(ActionFrame order, ref Machine vm, ref Manager vmServerManager, ref DiskPartition datastore, ref Machine instanceVM, ref string alternative_vmname, ref MachineProfile machineProfile, ref ServerGroup serverGroup, ref ServerDefinition serverdefinition, ref DirectoryContents contents)
        {
            // Unpacks all nine entries by name. Any missing key or wrong type aborts partway,
            // leaving the earlier ref arguments updated and the rest untouched.
            Dictionary<string, object> paramTable = order.Parameters;
            // The source machine comes from key "vm". The second Machine output below comes from
            // "instanceVM", so the two cannot be confused as long as the keys stay distinct.
            vm = (Machine)paramTable["vm"];
            // Casts the "vmServerManager" entry to Manager.
            vmServerManager = (Manager)paramTable["vmServerManager"];
            // Casts the "datastore" entry to DiskPartition.
            datastore = (DiskPartition)paramTable["datastore"];
            // This is the second Machine-typed entry, read by its own key "instanceVM".
            instanceVM = (Machine)paramTable["instanceVM"];
            // The string entry is registered with ActionParameterType.String, and the cast fails
            // only if another object type is stored.
            alternative_vmname = (string)paramTable["alternative_vmname"];
            // Casts the "machineProfile" entry, in lowercase as registered at index 5.
            machineProfile = (MachineProfile)paramTable["machineProfile"];
            // Casts the "serverGroup" entry to ServerGroup.
            serverGroup = (ServerGroup)paramTable["serverGroup"];
            // The key is "serverdefinition", all lowercase after the first letter, which differs
            // from the "serverDefinition" key used by the profile actions. It must match index 7
            // of the builders exactly.
            serverdefinition = (ServerDefinition)paramTable["serverdefinition"];
            // Read last, matching index 8.
            contents = (DirectoryContents)paramTable["contents"];
        }

        /// <summary>
        /// 仮想マシンをインポートするActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="eventBase">イベント。複数個を""イベント発生条件""リストで指定した条件の場合は、そのイベントをeventBase[x]に満たして登録すると、eventBase[0]から取得できる。eventBase[1]からはそれ以下の階層のイベントを取得できます。</param>
        /// <param name="isSync">trueなら、同期実行。</param>
        /// <param name="vm">vm</param>
        /// <param name="vmServerManager">vmServerManager</param>
        /// <param name="datastore">datastore</param>
        /// <param name="instanceVM">instanceVM</param>
        /// <param name="alternative_vmname">alternative_vmname</param>
        /// <param name="machineProfile">machineProfile</param>
        /// <param name="serverGroup">serverGroup</param>
        /// <param name="serverdefinition">serverdefinition</param>
        /// <param name="contents">contents</param>
        [Description("ja-JP", "仮想マシンをインポートする", new string[] { "vm", "vmServerManager", "datastore", "instanceVM", "alternative_vmname", "machineProfile", "serverGroup", "serverdefinition", "contents" }, new string[] { }, new string[] { "None", "None", "None", "None", "None", "None", "None", "None", "None" }, new string[] { }, "None")]
        public static Job ImportVirtualMachine(Guid guid, EventBase[] eventBase, bool isSync, Machine vm, Manager vmServerManager, DiskPartition datastore, Machine instanceVM, string alternative_vmname, MachineProfile machineProfile, ServerGroup serverGroup, ServerDefinition serverdefinition, DirectoryContents contents)
        {
            // The immediate form with the same nine-entry array at index 0. Any change to the list
            // must be applied here, in ImportVirtualMachineOrder, in ImportVirtualMachineResult
            // and in the Description attribute together.
            return new ActionOrder(guid, 0, "ImportVirtualMachine", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                    new ActionParameter(0, "vm", ActionParameterType.Object, vm),
                    new ActionParameter(1, "vmServerManager", ActionParameterType.Object, vmServerManager),
                    new ActionParameter(2, "datastore", ActionParameterType.Object, datastore),
                    new ActionParameter(3, "instanceVM", ActionParameterType.Object, instanceVM),
                    new ActionParameter(4, "alternative_vmname", ActionParameterType.String, alternative_vmname),
                    new ActionParameter(5, "machineProfile", ActionParameterType.Object, machineProfile),
                    new ActionParameter(6, "serverGroup", ActionParameterType.Object, serverGroup),
                    new ActionParameter(7, "serverdefinition", ActionParameterType.Object, serverdefinition),
                    new ActionParameter(8, "contents", ActionParameterType.Object, contents)
                }).Invoke(eventBase, isSync);
        }
        #endregion
        #region 8 NotifyGroupEdit

        /// <summary>
        /// DPMにグループ編集を通知するActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="index">Actionの実行順</param>
        /// <param name="GroupPath">GroupPath</param>
        /// <param name="ServerGroup">ServerGroup</param>
        /// <returns>生成したActionOrder</returns>
        [Description("ja-JP", "DPMにグループ編集を通知する", new string[] { "GroupPath", "ServerGroup" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static ActionOrder NotifyGroupEditOrder(Guid guid, int index, string GroupPath, ServerGroup ServerGroup)
        {
            // GroupPath is passed as a String parameter at index 0 and ServerGroup as an Object at
            // index 1. The names begin with capitals and are the exact keys NotifyGroupEditResult
            // reads.
            return new ActionOrder(guid, index, "NotifyGroupEdit", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                    new ActionParameter(0, "GroupPath", ActionParameterType.String, GroupPath),
                    new ActionParameter(1, "ServerGroup", ActionParameterType.Object, ServerGroup)
                });
        }

        /// <summary>
        /// ActionOrderのパラメータからNotifyGroupEditで指定したパラメータだけを取得して返す。
        /// </summary>
        /// <param name="order">ActionFrame [in]</param>
        /// <param name="GroupPath">GroupPath [out]</param>
        /// <param name="ServerGroup">ServerGroup [out]</param>
        public static void NotifyGroupEditResult(ActionFrame order, ref string GroupPath, ref ServerGroup ServerGroup)
        {
            // Reads back the two entries registered by NotifyGroupEditOrder.
            Dictionary<string, object> paramTable = order.Parameters;
            // The cast to string throws only if the "GroupPath" entry holds a non-string object.
            GroupPath = (string)paramTable["GroupPath"];
            // The cast requires a ServerGroup under the capitalized key "ServerGroup".
            ServerGroup = (ServerGroup)paramTable["ServerGroup"];
        }

        /// <summary>
        /// DPMにグループ編集を通知するActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="eventBase">イベント。複数個を""イベント発生条件""リストで指定した条件の場合は、そのイベントをeventBase[x]に満たして登録すると、eventBase[0]から取得できる。eventBase[1]からはそれ以下の階層のイベントを取得できます。</param>
        /// <param name="isSync">trueなら、同期実行。</param>
        /// <param name="GroupPath">GroupPath</param>
        /// <param name="ServerGroup">ServerGroup</param>
        [Description("ja-JP", "DPMにグループ編集を通知する", new string[] { "GroupPath", "ServerGroup" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static Job NotifyGroupEdit(Guid guid, EventBase[] eventBase, bool isSync, string GroupPath, ServerGroup ServerGroup)
        {
            // Runs the group-edit notification at once: index 0, the same two parameters, and the
            // Job returned by Invoke.
            return new ActionOrder(guid, 0, "NotifyGroupEdit", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                    new ActionParameter(0, "GroupPath", ActionParameterType.String, GroupPath),
                    new ActionParameter(1, "ServerGroup", ActionParameterType.Object, ServerGroup)
                }).Invoke(eventBase, isSync);
        }
        #endregion
        #region 9 ClearSELRecord

        /// <summary>
        /// SEL消去するActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="index">Actionの実行順</param>
        /// <param name="Machine">Machine</param>
        /// <returns>生成したActionOrder</returns>
        [Description("ja-JP", "SEL消去", new string[] { "Machine" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static ActionOrder ClearSELRecordOrder(Guid guid, int index, Machine Machine)
        {
            // Single-parameter order. Machine sits at index 0 under the key "Machine", the same
            // key DisonnectDiskVolumeToMachine uses, but the entries belong to separate orders and
            // do not collide.
            return new ActionOrder(guid, index, "ClearSELRecord", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                    new ActionParameter(0, "Machine", ActionParameterType.Object, Machine)
                });
        }

        /// <summary>
        /// ActionOrderのパラメータからClearSELRecordで指定したパラメータだけを取得して返す。
        /// </summary>
        /// <param name="order">ActionFrame [in]</param>
        /// <param name="Machine">Machine [out]</param>
        public static void ClearSELRecordResult(ActionFrame order, ref Machine Machine)
        {
            // Reads the one entry back from the frame.
            Dictionary<string, object> paramTable = order.Parameters;
            // Throws KeyNotFoundException if "Machine" is absent and InvalidCastException if it
            // holds another type. The caller's value is left as it was in either case.
            Machine = (Machine)paramTable["Machine"];
        }

        /// <summary>
        /// SEL消去するActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="eventBase">イベント。複数個を""イベント発生条件""リストで指定した条件の場合は、そのイベントをeventBase[x]に満たして登録すると、eventBase[0]から取得できる。eventBase[1]からはそれ以下の階層のイベントを取得できます。</param>
        /// <param name="isSync">trueなら、同期実行。</param>
        /// <param name="Machine">Machine</param>
        [Description("ja-JP", "SEL消去", new string[] { "Machine" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static Job ClearSELRecord(Guid guid, EventBase[] eventBase, bool isSync, Machine Machine)
        {
            // The immediate form with the single Machine parameter at index 0 and index 0 for the
            // order. It returns the Job from Invoke.
            return new ActionOrder(guid, 0, "ClearSELRecord", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                    new ActionParameter(0, "Machine", ActionParameterType.Object, Machine)
                }).Invoke(eventBase, isSync);
        }
        #endregion
        #region 10 CloneVirtualMachine

        /// <summary>
        /// 仮想マシンの複製するActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="index">Actionの実行順</param>
        /// <param name="vm">vm</param>
        /// <param name="template">template</param>
        /// <param name="vmServer">vmServer</param>
        /// <param name="datasotre">datasotre</param>
        /// <returns>生成したActionOrder</returns>
        [Description("ja-JP", "仮想マシンの複製", new string[] { "vm", "template", "vmServer", "datasotre" }, new string[] { }, new string[] { "None", "None", "None", "None" }, new string[] { }, "None")]
        public static ActionOrder CloneVirtualMachineOrder(Guid guid, int index, Machine vm, Scenario template, Manager vmServer, DiskPartition datasotre)
        {
            // Four Object parameters numbered 0 to 3. template is typed Scenario and vmServer is
            // typed Manager. The key "datasotre" is spelled exactly as the parameter and the
            // attribute name list, and CloneVirtualMachineResult must read the same string.
            return new ActionOrder(guid, index, "CloneVirtualMachine", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                    new ActionParameter(0, "vm", ActionParameterType.Object, vm),
                    new ActionParameter(1, "template", ActionParameterType.Object, template),
                    new ActionParameter(2, "vmServer", ActionParameterType.Object, vmServer),
                    new ActionParameter(3, "datasotre", ActionParameterType.Object, datasotre)
                });
        }

        /// <summary>
        /// ActionOrderのパラメータからCloneVirtualMachineで指定したパラメータだけを取得して返す。
        /// </summary>
        /// <param name="order">ActionFrame [in]</param>
        /// <param name="vm">vm [out]</param>
        /// <param name="template">template [out]</param>
        /// <param name="vmServer">vmServer [out]</param>
        /// <param name="datasotre">datasotre [out]</param>
        public static void CloneVirtualMachineResult(ActionFrame order, ref Machine vm, ref Scenario template, ref Manager vmServer, ref DiskPartition datasotre)
        {
            // Extracts the four entries in index order.
            Dictionary<string, object> paramTable = order.Parameters;
            // Casts "vm" to Machine.
            vm = (Machine)paramTable["vm"];
            // Casts "template" to Scenario.
            template = (Scenario)paramTable["template"];
            // Casts "vmServer" to Manager.
            vmServer = (Manager)paramTable["vmServer"];
            // Reads the key exactly as registered at index 3 by both builders.
            datasotre = (DiskPartition)paramTable["datasotre"];
        }

        /// <summary>
        /// 仮想マシンの複製するActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="eventBase">イベント。複数個を""イベント発生条件""リストで指定した条件の場合は、そのイベントをeventBase[x]に満たして登録すると、eventBase[0]から取得できる。eventBase[1]からはそれ以下の階層のイベントを取得できます。</param>
        /// <param name="isSync">trueなら、同期実行。</param>
        /// <param name="vm">vm</param>
        /// <param name="template">template</param>
        /// <param name="vmServer">vmServer</param>
        /// <param name="datasotre">datasotre</param>
        [Description("ja-JP", "仮想マシンの複製", new string[] { "vm", "template", "vmServer", "datasotre" }, new string[] { }, new string[] { "None", "None", "None", "None" }, new string[] { }, "None")]
        public static Job CloneVirtualMachine(Guid guid, EventBase[] eventBase, bool isSync, Machine vm, Scenario template, Manager vmServer, DiskPartition datasotre)
        {
            // The immediate counterpart, with identical array contents at index 0, returning the
            // Job from Invoke.
            return new ActionOrder(guid, 0, "CloneVirtualMachine", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                    new ActionParameter(0, "vm", ActionParameterType.Object, vm),
                    new ActionParameter(1, "template", ActionParameterType.Object, template),
                    new ActionParameter(2, "vmServer", ActionParameterType.Object, vmServer),
                    new ActionParameter(3, "datasotre", ActionParameterType.Object, datasotre)
                }).Invoke(eventBase, isSync);
        }
        #endregion
        #region 11 CollectAll

        /// <summary>
        /// 全収集を実行するActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="index">Actionの実行順</param>
        /// <returns>生成したActionOrder</returns>
        [Description("ja-JP", "全収集の実行", new string[] { }, new string[] { }, new string[] { }, new string[] { }, "None")]
        public static ActionOrder CollectAllOrder(Guid guid, int index)
        {
            // An empty parameter array is passed rather than null, so the order carries a
            // parameter list with zero entries. The Description attribute matches this with empty
            // name and "None" arrays.
            return new ActionOrder(guid, index, "CollectAll", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                });
        }

        /// <summary>
        /// 全収集を実行するActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="eventBase">イベント。複数個を""イベント発生条件""リストで指定した条件の場合は、そのイベントをeventBase[x]に満たして登録すると、eventBase[0]から取得できる。eventBase[1]からはそれ以下の階層のイベントを取得できます。</param>
        /// <param name="isSync">trueなら、同期実行。</param>
        [Description("ja-JP", "全収集の実行", new string[] { }, new string[] { }, new string[] { }, new string[] { }, "None")]
        public static Job CollectAll(Guid guid, EventBase[] eventBase, bool isSync)
        {
            // The construction is the same as CollectAllOrder with index 0. It is held in a local
            // before invoking, which behaves the same as the chained calls used elsewhere.
            ActionOrder action = new ActionOrder(guid, 0, "CollectAll", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                });
            // Runs the collection with the supplied events and sync flag and returns the resulting
            // Job.
            return action.Invoke(eventBase, isSync);
        }
        #endregion
        #region 12 CollectGroup

        /// <summary>
        /// 指定されたグループ配下の収集を実行するActionを生成する。
        /// </summary>
        /// <param name="guid">POLICY_DECISION_IDまたは、Guid.Empty</param>
        /// <param name="index">Actionの実行順</param>
        /// <param name="Group">Group</param>
        /// <param name="CollectTargetRequest">CollectTargetRequest</param>
        /// <param name="CollectPriority">CollectPriority</param>
        /// <returns>生成したActionOrder</returns>
        [Description("ja-JP", "指定されたグループ配下の収集", new string[] { "Group", "CollectTargetRequest", "CollectPriority" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
        public static ActionOrder CollectGroupOrder(Guid guid, int index, PhysicalGroup Group, CollectTargetMap CollectTargetRequest, CollectPriority CollectPriority)
        {
            // Builds the group-scoped collection order with three Object parameters. Group is a
            // PhysicalGroup at index 0, the request map is at index 1 and the priority at index 2,
            // in the order of the Description attribute's name list. The caller sets index to
            // position this order among others.
            return new ActionOrder(guid, index, "CollectGroup", PolicyActionType.ActionSequence, null,
                new ActionParameter[]{
                    new ActionParameter(0, "Group", ActionParameterType.Object, Group),
                    new ActionParameter(1, "CollectTargetRequest", ActionParameterType.Object, CollectTargetRequest),
                    new ActionParameter(2, "CollectPriority", ActionParameterType.Object, CollectPriority)
                });
        }
        #endregion
        #endregion 上記のActionOrder生成用の静的メソッドは、ActionSpecFirst.xmlの順に増やすこと(ここまで)
    }
}

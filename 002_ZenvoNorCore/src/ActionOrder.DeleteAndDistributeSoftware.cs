/*
 * Builds and unpacks job actions for template creation, virtual machine and snapshot deletion, and
 * software distribution. For most actions three static members form a set. The Order method wraps
 * the arguments in an ActionOrder under a fixed action name and a caller-chosen index. The
 * same-named method builds that order at index 0 and returns the Job from Invoke. The Result
 * method reads the values back by name from an ActionFrame's Parameters dictionary into ref
 * arguments. Parameter names, positions and types must stay identical across these members and
 * their two Description attributes, because the Result lookups rely on the name strings alone.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    /// <summary>ジョブのアクションの順序を扱います。
    /// </summary>
    public partial class ActionOrder
    {
        #region CreateTemplate
        /// <summary>
        /// One Description attribute per language code carries the same parameter-name list, in the
        /// same order as the method's nine parameters. Adding, removing or renaming a parameter
        /// means editing both attributes as well as the Order, Result and direct job methods of
        /// this region.
        /// </summary>
        [Description("ja", "テンプレート作成",
            new string[] { "template", "scenarioimage", "snapshot", "customProfile", "source_vm", "target_vms", "target_datastore", "instance_template", "ReplicaVM"},
            new string[] { "作成対象のテンプレート", "作成元の仮想マシン" },
            new string[] { "", "", "", "", "", "", "", "", "" },
            new string[] { },
            "None")]
        [Description("en", "Create the template.",
            new string[] { "template", "scenarioimage", "snapshot", "customProfile", "source_vm", "target_vms", "target_datastore", "instance_template", "ReplicaVM"},
            new string[] { "Template that is creating.", "Source virtual machine." },
            new string[] { "", "", "", "", "", "", "", "", "" },
            new string[] { },
            "None")]
        public static ActionOrder CreateTemplateOrder(Guid guid, int index, global::ZenvoNor.Model.Scenario template, global::ZenvoNor.Model.ScenarioImage scenarioimage, global::ZenvoNor.Model.Snapshot snapshot, global::ZenvoNor.Model.CustomProfile customProfile, global::ZenvoNor.Model.Machine source_vm, global::ZenvoNor.Model.Manager target_vms, global::ZenvoNor.Model.DiskPartition target_datastore, global::ZenvoNor.Model.Scenario instance_template, global::ZenvoNor.Model.Machine ReplicaVM)
        {
            // Each argument is stored with its position, 0 to 8, and its name. Every model
            // reference is tagged ActionParameterType.Object rather than a specific type, and the
            // concrete model type is restored only by the casts in CreateTemplateResult.
            return new ActionOrder(guid, index, "CreateTemplate", ZenvoNor.PolicyActionType.ActionSequence,
                null,
                // template
                new ActionParameter(0, "template", ActionParameterType.Object, template),
                // scenarioimage
                new ActionParameter(1, "scenarioimage", ActionParameterType.Object, scenarioimage),
                // snapshot
                new ActionParameter(2, "snapshot", ActionParameterType.Object, snapshot),
                // customProfile
                new ActionParameter(3, "customProfile", ActionParameterType.Object, customProfile),
                // source_vm
                new ActionParameter(4, "source_vm", ActionParameterType.Object, source_vm),
                // target_vms
                new ActionParameter(5, "target_vms", ActionParameterType.Object, target_vms),
                // target_datastore
                new ActionParameter(6, "target_datastore", ActionParameterType.Object, target_datastore),
                // instance_template
                new ActionParameter(7, "instance_template", ActionParameterType.Object, instance_template),
                // ReplicaVM
                new ActionParameter(8, "ReplicaVM", ActionParameterType.Object, ReplicaVM)
            );
        }

        /// <summary>
        /// Overwrites all nine ref arguments from the frame and ignores whatever values they held
        /// on entry, so callers need no meaningful initial values.
        /// </summary>
        public static void CreateTemplateResult(ActionFrame order,
            ref global::ZenvoNor.Model.Scenario template, ref global::ZenvoNor.Model.ScenarioImage scenarioimage, ref global::ZenvoNor.Model.Snapshot snapshot, ref global::ZenvoNor.Model.CustomProfile customProfile, ref global::ZenvoNor.Model.Machine source_vm, ref global::ZenvoNor.Model.Manager target_vms, ref global::ZenvoNor.Model.DiskPartition target_datastore, ref global::ZenvoNor.Model.Scenario instance_template, ref global::ZenvoNor.Model.Machine ReplicaVM)
        {
            // The keys read here are the same strings given to the ActionParameter objects in
            // CreateTemplateOrder, so renaming one side alone makes the indexer throw
            // KeyNotFoundException. template and instance_template are both Scenario, and
            // source_vm and ReplicaVM are both Machine, so reading one with the other's key would
            // not fail a cast but would quietly swap the values. A null entry casts to null
            // without error.
            Dictionary<string, object> p = order.Parameters;
            // template
            template = (global::ZenvoNor.Model.Scenario)p["template"];
            // scenarioimage
            scenarioimage = (global::ZenvoNor.Model.ScenarioImage)p["scenarioimage"];
            // snapshot
            snapshot = (global::ZenvoNor.Model.Snapshot)p["snapshot"];
            // customProfile
            customProfile = (global::ZenvoNor.Model.CustomProfile)p["customProfile"];
            // source_vm
            source_vm = (global::ZenvoNor.Model.Machine)p["source_vm"];
            // target_vms
            target_vms = (global::ZenvoNor.Model.Manager)p["target_vms"];
            // target_datastore
            target_datastore = (global::ZenvoNor.Model.DiskPartition)p["target_datastore"];
            // instance_template
            instance_template = (global::ZenvoNor.Model.Scenario)p["instance_template"];
            // ReplicaVM
            ReplicaVM = (global::ZenvoNor.Model.Machine)p["ReplicaVM"];
        }

        /// <summary>
        /// These attributes repeat those on CreateTemplateOrder word for word, so keep the two
        /// pairs in step when parameters change.
        /// </summary>
        [Description("ja", "テンプレート作成",
            new string[] { "template", "scenarioimage", "snapshot", "customProfile", "source_vm", "target_vms", "target_datastore", "instance_template", "ReplicaVM"},
            new string[] { "作成対象のテンプレート", "作成元の仮想マシン" },
            new string[] { "", "", "", "", "", "", "", "", "" },
            new string[] { },
            "None")]
        [Description("en", "Create the template.",
            new string[] { "template", "scenarioimage", "snapshot", "customProfile", "source_vm", "target_vms", "target_datastore", "instance_template", "ReplicaVM"},
            new string[] { "Template that is creating.", "Source virtual machine." },
            new string[] { "", "", "", "", "", "", "", "", "" },
            new string[] { },
            "None")]
        public static Job CreateTemplate(Guid guid, EventBase[] eventBase, bool isSync,
            global::ZenvoNor.Model.Scenario template, global::ZenvoNor.Model.ScenarioImage scenarioimage, global::ZenvoNor.Model.Snapshot snapshot, global::ZenvoNor.Model.CustomProfile customProfile, global::ZenvoNor.Model.Machine source_vm, global::ZenvoNor.Model.Manager target_vms, global::ZenvoNor.Model.DiskPartition target_datastore, global::ZenvoNor.Model.Scenario instance_template, global::ZenvoNor.Model.Machine ReplicaVM)
        {
            // Builds the same nine-parameter order as CreateTemplateOrder, but with the index
            // fixed at 0. The two parameter lists are written out separately and nothing ties them
            // together, so a change here must be mirrored there.
            ActionOrder order = new ActionOrder(guid, 0, "CreateTemplate", ZenvoNor.PolicyActionType.ActionSequence,
                null,
                // template
                new ActionParameter(0, "template", ActionParameterType.Object, template),
                // scenarioimage
                new ActionParameter(1, "scenarioimage", ActionParameterType.Object, scenarioimage),
                // snapshot
                new ActionParameter(2, "snapshot", ActionParameterType.Object, snapshot),
                // customProfile
                new ActionParameter(3, "customProfile", ActionParameterType.Object, customProfile),
                // source_vm
                new ActionParameter(4, "source_vm", ActionParameterType.Object, source_vm),
                // target_vms
                new ActionParameter(5, "target_vms", ActionParameterType.Object, target_vms),
                // target_datastore
                new ActionParameter(6, "target_datastore", ActionParameterType.Object, target_datastore),
                // instance_template
                new ActionParameter(7, "instance_template", ActionParameterType.Object, instance_template),
                // ReplicaVM
                new ActionParameter(8, "ReplicaVM", ActionParameterType.Object, ReplicaVM)
            );
            // The Job comes from Invoke, with the caller's event array and isSync flag passed
            // through unchanged; this method does not interpret isSync itself.
            return order.Invoke(eventBase, isSync);
        }
        #endregion
        #region DeleteManagedVirtualMachine
        /// <summary>
        /// Both language attributes list the same two parameter names, with the TARGET marker on
        /// targetMachine and an empty marker for IsDeleteDisk. Positions in these arrays line up
        /// with the method's parameters.
        /// </summary>
        [Description("ja", "管理対象で待機しているVMの実体を削除する",
            new string[] { "targetMachine", "IsDeleteDisk" },
            new string[] { "削除するVM", "ディスク情報の削除" },
            new string[] { "TARGET", "" },
            new string[] { "VM" },
            "None")]
        [Description("en", "deleting substance of the virtual machine",
            new string[] { "targetMachine", "IsDeleteDisk" },
            new string[] { "VM to delete.", "delete the disk when delete substance of the virtual machine." },
            new string[] { "TARGET", "" },
            new string[] { "VM" },
            "None")]
        public static ActionOrder DeleteManagedVirtualMachineOrder(Guid guid, int index, Machine targetMachine, bool IsDeleteDisk)
        {
            // targetMachine goes in at position 0 as Object and IsDeleteDisk at position 1 as
            // Bool. DeleteManagedVirtualMachineResult unboxes the value stored under IsDeleteDisk
            // with (bool), so a non-bool value under that name makes that cast throw
            // InvalidCastException.
            return new ActionOrder(guid, index, "DeleteManagedVirtualMachine", ZenvoNor.PolicyActionType.ActionSequence,
                null,
                // targetMachine
                new ActionParameter(0, "targetMachine", ActionParameterType.Object, targetMachine),
                // IsDeleteDisk
                new ActionParameter(1, "IsDeleteDisk", ActionParameterType.Bool, IsDeleteDisk)
            );
        }
        /// <summary>
        /// Reads both values back from the frame by name and overwrites the ref arguments.
        /// targetMachine becomes null if the stored entry is null, while a null IsDeleteDisk entry
        /// makes the (bool) unboxing throw NullReferenceException.
        /// </summary>
        public static void DeleteManagedVirtualMachineResult(ActionFrame order,
            ref Machine targetMachine, ref bool IsDeleteDisk)
        {
            // Keys here must equal the names in DeleteManagedVirtualMachineOrder. For example,
            // renaming IsDeleteDisk only in the order would make this lookup throw
            // KeyNotFoundException.
            Dictionary<string, object> p = order.Parameters;
            // targetMachine
            targetMachine = (Machine)p["targetMachine"];
            // IsDeleteDisk
            IsDeleteDisk = (bool)p["IsDeleteDisk"];
        }
        /// <summary>
        /// Duplicates the attributes on DeleteManagedVirtualMachineOrder, and both copies need the
        /// same edits.
        /// </summary>
        [Description("ja", "管理対象で待機しているVMの実体を削除する",
            new string[] { "targetMachine", "IsDeleteDisk" },
            new string[] { "削除するVM", "ディスク情報の削除" },
            new string[] { "TARGET", "" },
            new string[] { "VM" },
            "None")]
        [Description("en", "deleting substance of the virtual machine",
            new string[] { "targetMachine", "IsDeleteDisk" },
            new string[] { "VM to delete.", "delete the disk when delete substance of the virtual machine." },
            new string[] { "TARGET", "" },
            new string[] { "VM" },
            "None")]
        public static Job DeleteManagedVirtualMachine(Guid guid, EventBase[] eventBase, bool isSync, Machine targetMachine, bool IsDeleteDisk)
        {
            // The index is fixed at 0 here, whereas the Order variant takes it from the caller.
            // The two parameter positions must match those in the Order variant and the names read
            // by the Result method.
            ActionOrder order = new ActionOrder(guid, 0, "DeleteManagedVirtualMachine", ZenvoNor.PolicyActionType.ActionSequence,
                null,
                // targetMachine
                new ActionParameter(0, "targetMachine", ActionParameterType.Object, targetMachine),
                // IsDeleteDisk
                new ActionParameter(1, "IsDeleteDisk", ActionParameterType.Bool, IsDeleteDisk)
            );
            // Returns whatever Job Invoke produces for this single order, forwarding eventBase and
            // isSync unchanged.
            return order.Invoke(eventBase, isSync);
        }
        #endregion
        #region DeleteSnapshot
        /// <summary>
        /// The names VM, SNAPSHOT and TARGETALL are written in upper case. They must be spelled the
        /// same way in these attributes, the ActionParameter names and the Result keys. The final
        /// category string here is Snapshot.
        /// </summary>
        [Description("ja", "スナップショット削除",
            new string[] { "VM", "SNAPSHOT", "TARGETALL" },
            new string[] { "スナップショット操作対象の仮想マシン", "スナップショット操作対象のスナップショット", "スナップショットを全て削除するか判定するフラグ" },
            new string[] { "TARGET", "", "" },
            new string[] { },
            "Snapshot")]
        [Description("en", "Delete a snapshot",
            new string[] { "VM", "SNAPSHOT", "TARGETALL" },
            new string[] { "Virtual machine that operates snapshot.", "Snapshot that operates snapshot.", ">Flag that judges whether to delete all snapshots." },
            new string[] { "TARGET", "", "" },
            new string[] { },
            "Snapshot")]
        public static ActionOrder DeleteSnapshotOrder(Guid guid, int index, Machine VM, Snapshot SNAPSHOT, bool TARGETALL)
        {
            // Stores the machine and snapshot as Object at positions 0 and 1, and the TARGETALL
            // flag as Bool at position 2. No argument is checked here, so a null SNAPSHOT is
            // stored as given.
            return new ActionOrder(guid, index, "DeleteSnapshot", ZenvoNor.PolicyActionType.ActionSequence,
                null,
                // VM
                new ActionParameter(0, "VM", ActionParameterType.Object, VM),
                // SNAPSHOT
                new ActionParameter(1, "SNAPSHOT", ActionParameterType.Object, SNAPSHOT),
                // TARGETALL
                new ActionParameter(2, "TARGETALL", ActionParameterType.Bool, TARGETALL)
            );
        }
        /// <summary>
        /// Restores VM, SNAPSHOT and TARGETALL from the frame. The two reference casts accept null,
        /// but the TARGETALL unboxing needs a stored bool.
        /// </summary>
        public static void DeleteSnapshotResult(ActionFrame order,
            ref Machine VM, ref Snapshot SNAPSHOT, ref bool TARGETALL)
        {
            // Each lookup uses the same upper-case string that DeleteSnapshotOrder gives to the
            // matching ActionParameter.
            Dictionary<string, object> p = order.Parameters;
            // VM
            VM = (Machine)p["VM"];
            // SNAPSHOT
            SNAPSHOT = (Snapshot)p["SNAPSHOT"];
            // TARGETALL
            TARGETALL = (bool)p["TARGETALL"];
        }
        /// <summary>
        /// A copy of the attributes on DeleteSnapshotOrder, including the Snapshot category string.
        /// Both copies must list the parameters in the same order as the method.
        /// </summary>
        [Description("ja", "スナップショット削除",
            new string[] { "VM", "SNAPSHOT", "TARGETALL" },
            new string[] { "スナップショット操作対象の仮想マシン", "スナップショット操作対象のスナップショット", "スナップショットを全て削除するか判定するフラグ" },
            new string[] { "TARGET", "", "" },
            new string[] { },
            "Snapshot")]
        [Description("en", "Delete a snapshot",
            new string[] { "VM", "SNAPSHOT", "TARGETALL" },
            new string[] { "Virtual machine that operates snapshot.", "Snapshot that operates snapshot.", ">Flag that judges whether to delete all snapshots." },
            new string[] { "TARGET", "", "" },
            new string[] { },
            "Snapshot")]
        public static Job DeleteSnapshot(Guid guid, EventBase[] eventBase, bool isSync, Machine VM, Snapshot SNAPSHOT, bool TARGETALL)
        {
            // Same three positions and types as DeleteSnapshotOrder, but with index 0 fixed.
            ActionOrder order = new ActionOrder(guid, 0, "DeleteSnapshot", ZenvoNor.PolicyActionType.ActionSequence,
                null,
                // VM
                new ActionParameter(0, "VM", ActionParameterType.Object, VM),
                // SNAPSHOT
                new ActionParameter(1, "SNAPSHOT", ActionParameterType.Object, SNAPSHOT),
                // TARGETALL
                new ActionParameter(2, "TARGETALL", ActionParameterType.Bool, TARGETALL)
            );
            // Hands the order to Invoke and returns its Job; isSync is forwarded, not interpreted
            // here.
            return order.Invoke(eventBase, isSync);
        }
        #endregion
        #region DeleteVirtualMachine
        /// <summary>
        /// Five parameter names are listed, with TARGET only on the first, targetServerGroup, so in
        /// this action the group carries that marker rather than the machine. The description array
        /// has five entries, one per name.
        /// </summary>
        [Description("ja", "グループで稼動しているマシンをシャットダウン、またはグループから削除し、VMの実体を削除する",
            new string[] { "targetServerGroup", "targetMachine", "IsDeleteDisk", "chkMinMachine", "powerFlag" },
            new string[] { "マシンが稼動しているグループ", "グループで稼動している削除するマシン", "ディスク情報の削除", "最低稼動台数チェック", "電源操作の有無" },
            new string[] { "TARGET", "", "", "", "" },
            new string[] { "VMGroup" },
            "Release")]
        [Description("en", "deleting substance of the virtual machine from the group, or shutdown a running machine",
            new string[] { "targetServerGroup", "targetMachine", "IsDeleteDisk", "chkMinMachine", "powerFlag" },
            new string[] { "The group in which the machine is running.", "Machine to delete which is running in the group.", "delete the disk when delete substance of the virtual machine.", "Check minimum count of running machine.", "Whether the power operation." },
            new string[] { "TARGET", "", "", "", "" },
            new string[] { "VMGroup" },
            "Release")]
        public static ActionOrder DeleteVirtualMachineOrder(Guid guid, int index, ServerGroup targetServerGroup, Machine targetMachine, bool IsDeleteDisk, bool chkMinMachine, bool powerFlag)
        {
            // Positions run 0 to 4 in the method's order: the group and machine as Object, then
            // IsDeleteDisk, chkMinMachine and powerFlag as Bool. For example, a call with index 3
            // and flags true, false, true produces an order at index 3 whose three flags are
            // stored as true, false and true under their own names.
            return new ActionOrder(guid, index, "DeleteVirtualMachine", ZenvoNor.PolicyActionType.ActionSequence,
                null,
                // targetServerGroup
                new ActionParameter(0, "targetServerGroup", ActionParameterType.Object, targetServerGroup),
                // targetMachine
                new ActionParameter(1, "targetMachine", ActionParameterType.Object, targetMachine),
                // IsDeleteDisk
                new ActionParameter(2, "IsDeleteDisk", ActionParameterType.Bool, IsDeleteDisk),
                // chkMinMachine
                new ActionParameter(3, "chkMinMachine", ActionParameterType.Bool, chkMinMachine),
                // powerFlag
                new ActionParameter(4, "powerFlag", ActionParameterType.Bool, powerFlag)
            );
        }
        /// <summary>
        /// Three of the five ref arguments are bools, so three casts are unboxings that throw on a
        /// null or non-bool value. The group and machine casts only need the stored object to be a
        /// ServerGroup or Machine, or null; any other type throws InvalidCastException.
        /// </summary>
        public static void DeleteVirtualMachineResult(ActionFrame order,
            ref ServerGroup targetServerGroup, ref Machine targetMachine, ref bool IsDeleteDisk, ref bool chkMinMachine, ref bool powerFlag)
        {
            // The keys match the names in DeleteVirtualMachineOrder. The three bool keys all unbox
            // to the same type, so reading one flag under another's key would not fail but would
            // assign, say, powerFlag's value to chkMinMachine.
            Dictionary<string, object> p = order.Parameters;
            // targetServerGroup
            targetServerGroup = (ServerGroup)p["targetServerGroup"];
            // targetMachine
            targetMachine = (Machine)p["targetMachine"];
            // IsDeleteDisk
            IsDeleteDisk = (bool)p["IsDeleteDisk"];
            // chkMinMachine
            chkMinMachine = (bool)p["chkMinMachine"];
            // powerFlag
            powerFlag = (bool)p["powerFlag"];
        }
        /// <summary>
        /// A copy of the attributes on DeleteVirtualMachineOrder; the TARGET marker and the Release
        /// category must stay identical to those there.
        /// </summary>
        [Description("ja", "グループで稼動しているマシンをシャットダウン、またはグループから削除し、VMの実体を削除する",
            new string[] { "targetServerGroup", "targetMachine", "IsDeleteDisk", "chkMinMachine", "powerFlag" },
            new string[] { "マシンが稼動しているグループ", "グループで稼動している削除するマシン", "ディスク情報の削除", "最低稼動台数チェック", "電源操作の有無" },
            new string[] { "TARGET", "", "", "", "" },
            new string[] { "VMGroup" },
            "Release")]
        [Description("en", "deleting substance of the virtual machine from the group, or shutdown a running machine",
            new string[] { "targetServerGroup", "targetMachine", "IsDeleteDisk", "chkMinMachine", "powerFlag" },
            new string[] { "The group in which the machine is running.", "Machine to delete which is running in the group.", "delete the disk when delete substance of the virtual machine.", "Check minimum count of running machine.", "Whether the power operation." },
            new string[] { "TARGET", "", "", "", "" },
            new string[] { "VMGroup" },
            "Release")]
        public static Job DeleteVirtualMachine(Guid guid, EventBase[] eventBase, bool isSync, ServerGroup targetServerGroup, Machine targetMachine, bool IsDeleteDisk, bool chkMinMachine, bool powerFlag)
        {
            // Rebuilds the five-parameter list with index 0. The signature's arguments after
            // isSync follow the same order as those after index in DeleteVirtualMachineOrder.
            ActionOrder order = new ActionOrder(guid, 0, "DeleteVirtualMachine", ZenvoNor.PolicyActionType.ActionSequence,
                null,
                // targetServerGroup
                new ActionParameter(0, "targetServerGroup", ActionParameterType.Object, targetServerGroup),
                // targetMachine
                new ActionParameter(1, "targetMachine", ActionParameterType.Object, targetMachine),
                // IsDeleteDisk
                new ActionParameter(2, "IsDeleteDisk", ActionParameterType.Bool, IsDeleteDisk),
                // chkMinMachine
                new ActionParameter(3, "chkMinMachine", ActionParameterType.Bool, chkMinMachine),
                // powerFlag
                new ActionParameter(4, "powerFlag", ActionParameterType.Bool, powerFlag)
            );
            // Returns the Job from Invoke for this one order, with eventBase and isSync passed
            // through.
            return order.Invoke(eventBase, isSync);
        }
        #endregion
        #region DistributeSoftwareToMachine
        /// <summary>
        /// Both languages describe option as choosing full or difference distribution of software.
        /// The Bool tag records it as a flag, and this code does not fix which value selects which
        /// mode.
        /// </summary>
        [Description("ja", "マシンに対してソフトウェアを配布する",
            new string[] { "targetMachine", "option" },
            new string[] { "ソフトウェアを配布するマシン", "ソフトウェアの全配布/差分配布設定" },
            new string[] { "TARGET", "" },
            new string[] { "Machine" },
            "Deploy")]
        [Description("en", "distributing software to the machine",
            new string[] { "targetMachine", "option" },
            new string[] { "Machine to distribute a software.", "All the distribution of a software, or a difference distribution." },
            new string[] { "TARGET", "" },
            new string[] { "Machine" },
            "Deploy")]
        public static ActionOrder DistributeSoftwareToMachineOrder(Guid guid, int index, Machine targetMachine, bool option)
        {
            // targetMachine goes in at position 0 as Object and option at position 1 as Bool. The
            // group action reuses the name option, but each method builds its own ActionOrder, so
            // the entries do not collide.
            return new ActionOrder(guid, index, "DistributeSoftwareToMachine", ZenvoNor.PolicyActionType.ActionSequence,
                null,
                // targetMachine
                new ActionParameter(0, "targetMachine", ActionParameterType.Object, targetMachine),
                // option
                new ActionParameter(1, "option", ActionParameterType.Bool, option)
            );
        }
        /// <summary>
        /// Fills targetMachine and option from the frame by name, and the incoming values are
        /// discarded.
        /// </summary>
        public static void DistributeSoftwareToMachineResult(ActionFrame order,
            ref Machine targetMachine, ref bool option)
        {
            // Assignment happens in order through the ref arguments. If the frame lacks the option
            // key, the indexer throws after targetMachine has already been updated for the caller.
            Dictionary<string, object> p = order.Parameters;
            // targetMachine
            targetMachine = (Machine)p["targetMachine"];
            // option
            option = (bool)p["option"];
        }
        /// <summary>
        /// These attributes are duplicated from DistributeSoftwareToMachineOrder, with the same
        /// Deploy category and Machine entry.
        /// </summary>
        [Description("ja", "マシンに対してソフトウェアを配布する",
            new string[] { "targetMachine", "option" },
            new string[] { "ソフトウェアを配布するマシン", "ソフトウェアの全配布/差分配布設定" },
            new string[] { "TARGET", "" },
            new string[] { "Machine" },
            "Deploy")]
        [Description("en", "distributing software to the machine",
            new string[] { "targetMachine", "option" },
            new string[] { "Machine to distribute a software.", "All the distribution of a software, or a difference distribution." },
            new string[] { "TARGET", "" },
            new string[] { "Machine" },
            "Deploy")]
        public static Job DistributeSoftwareToMachine(Guid guid, EventBase[] eventBase, bool isSync, Machine targetMachine, bool option)
        {
            // Builds the same two-parameter order as DistributeSoftwareToMachineOrder, but at
            // index 0 rather than a caller-given index.
            ActionOrder order = new ActionOrder(guid, 0, "DistributeSoftwareToMachine", ZenvoNor.PolicyActionType.ActionSequence,
                null,
                // targetMachine
                new ActionParameter(0, "targetMachine", ActionParameterType.Object, targetMachine),
                // option
                new ActionParameter(1, "option", ActionParameterType.Bool, option)
            );
            // The Job returned is the one from Invoke, with eventBase and isSync forwarded.
            return order.Invoke(eventBase, isSync);
        }
        #endregion
        #region DistributeSoftwareToMachinesInGroup
        /// <summary>
        /// Adds isSequential alongside the option flag, and both languages describe it as choosing
        /// sequential or simultaneous distribution. TARGET marks serverGroup, and the fifth array
        /// names Group rather than Machine.
        /// </summary>
        [Description("ja", "グループの全マシンに対してソフトウェアを配布する",
            new string[] { "serverGroup", "option", "isSequential" },
            new string[] { "ソフトウェアを配布するグループ", "ソフトウェアの全配布/差分配布", "ソフトウェアの順次配布/一斉配布" },
            new string[] { "TARGET", "", "" },
            new string[] { "Group" },
            "Deploy")]
        [Description("en", "distributing software to all machines in the group",
            new string[] { "serverGroup", "option", "isSequential" },
            new string[] { "Group to distribute a software.", "All the distribution of a software, or a difference distribution.", "Sequential distribution or simultaneous distribution of a software." },
            new string[] { "TARGET", "", "" },
            new string[] { "Group" },
            "Deploy")]
        public static ActionOrder DistributeSoftwareToMachinesInGroupOrder(Guid guid, int index, ServerGroup serverGroup, bool option, bool isSequential)
        {
            // Entries are stored as serverGroup, option and isSequential at positions 0, 1 and 2.
            // Both flags are plain bools next to each other, so swapping the two arguments at a
            // call site still compiles and quietly changes which flag gets which value.
            return new ActionOrder(guid, index, "DistributeSoftwareToMachinesInGroup", ZenvoNor.PolicyActionType.ActionSequence,
                null,
                // serverGroup
                new ActionParameter(0, "serverGroup", ActionParameterType.Object, serverGroup),
                // option
                new ActionParameter(1, "option", ActionParameterType.Bool, option),
                // isSequential
                new ActionParameter(2, "isSequential", ActionParameterType.Bool, isSequential)
            );
        }
        /// <summary>
        /// Overwrites serverGroup, option and isSequential from the frame. The bool entries must be
        /// non-null bools for the unboxing casts to succeed.
        /// </summary>
        public static void DistributeSoftwareToMachinesInGroupResult(ActionFrame order,
            ref ServerGroup serverGroup, ref bool option, ref bool isSequential)
        {
            // Assignment follows key order. If isSequential is absent, serverGroup and option have
            // already been updated when KeyNotFoundException is thrown.
            Dictionary<string, object> p = order.Parameters;
            // serverGroup
            serverGroup = (ServerGroup)p["serverGroup"];
            // option
            option = (bool)p["option"];
            // isSequential
            isSequential = (bool)p["isSequential"];
        }
        /// <summary>
        /// A copy of the attributes on DistributeSoftwareToMachinesInGroupOrder, and both copies
        /// need the same edits.
        /// </summary>
        [Description("ja", "グループの全マシンに対してソフトウェアを配布する",
            new string[] { "serverGroup", "option", "isSequential" },
            new string[] { "ソフトウェアを配布するグループ", "ソフトウェアの全配布/差分配布", "ソフトウェアの順次配布/一斉配布" },
            new string[] { "TARGET", "", "" },
            new string[] { "Group" },
            "Deploy")]
        [Description("en", "distributing software to all machines in the group",
            new string[] { "serverGroup", "option", "isSequential" },
            new string[] { "Group to distribute a software.", "All the distribution of a software, or a difference distribution.", "Sequential distribution or simultaneous distribution of a software." },
            new string[] { "TARGET", "", "" },
            new string[] { "Group" },
            "Deploy")]
        public static Job DistributeSoftwareToMachinesInGroup(Guid guid, EventBase[] eventBase, bool isSync, ServerGroup serverGroup, bool option, bool isSequential)
        {
            // Same three entries as the Order variant, with index 0; the position numbers must
            // match those there.
            ActionOrder order = new ActionOrder(guid, 0, "DistributeSoftwareToMachinesInGroup", ZenvoNor.PolicyActionType.ActionSequence,
                null,
                // serverGroup
                new ActionParameter(0, "serverGroup", ActionParameterType.Object, serverGroup),
                // option
                new ActionParameter(1, "option", ActionParameterType.Bool, option),
                // isSequential
                new ActionParameter(2, "isSequential", ActionParameterType.Bool, isSequential)
            );
            // Returns the Job from Invoke for this order, forwarding eventBase and isSync.
            return order.Invoke(eventBase, isSync);
        }
        #endregion
        #region DistributeSoftwareToMachinesInGroupWithScenario
        /// <summary>
        /// The Japanese and English summary text is the same as for
        /// DistributeSoftwareToMachinesInGroup, but option is replaced by scenarioList. The two
        /// actions are therefore told apart by their action name and parameters, not by this text.
        /// </summary>
        [Description("ja", "グループの全マシンに対してソフトウェアを配布する",
            new string[] { "serverGroup", "scenarioList", "isSequential" },
            new string[] { "ソフトウェアを配布するグループ", "マシンに配布するソフトウェア一覧", "ソフトウェアの順次配布/一斉配布" },
            new string[] { "TARGET", "", "" },
            new string[] { "Group" },
            "Deploy")]
        [Description("en", "distributing software to all machines in the group",
            new string[] { "serverGroup", "scenarioList", "isSequential" },
            new string[] { "Group to distribute a software.", "Scenario list distributed to a machine.", "Sequential distribution or simultaneous distribution of a software." },
            new string[] { "TARGET", "", "" },
            new string[] { "Group" },
            "Deploy")]
        public static ActionOrder DistributeSoftwareToMachinesInGroupWithScenarioOrder(Guid guid, int index, ServerGroup serverGroup, ScenarioCollection scenarioList, bool isSequential)
        {
            // scenarioList is stored as Object at position 1, between the group and the
            // isSequential flag. The collection reference is passed as is with no null or
            // emptiness check here, so an empty ScenarioCollection reaches the order unchanged.
            return new ActionOrder(guid, index, "DistributeSoftwareToMachinesInGroupWithScenario", ZenvoNor.PolicyActionType.ActionSequence,
                null,
                // serverGroup
                new ActionParameter(0, "serverGroup", ActionParameterType.Object, serverGroup),
                // scenarioList
                new ActionParameter(1, "scenarioList", ActionParameterType.Object, scenarioList),
                // isSequential
                new ActionParameter(2, "isSequential", ActionParameterType.Bool, isSequential)
            );
        }
        /// <summary>
        /// Casts scenarioList back to ScenarioCollection. A stored null yields a null collection,
        /// and any other type throws InvalidCastException.
        /// </summary>
        public static void DistributeSoftwareToMachinesInGroupWithScenarioResult(ActionFrame order,
            ref ServerGroup serverGroup, ref ScenarioCollection scenarioList, ref bool isSequential)
        {
            // Keys match the names in DistributeSoftwareToMachinesInGroupWithScenarioOrder. No
            // option key is read here because this action's order never stores one.
            Dictionary<string, object> p = order.Parameters;
            // serverGroup
            serverGroup = (ServerGroup)p["serverGroup"];
            // scenarioList
            scenarioList = (ScenarioCollection)p["scenarioList"];
            // isSequential
            isSequential = (bool)p["isSequential"];
        }
        /// <summary>
        /// A copy of the attributes on the WithScenario Order method above, including the Group
        /// entry and Deploy category.
        /// </summary>
        [Description("ja", "グループの全マシンに対してソフトウェアを配布する",
            new string[] { "serverGroup", "scenarioList", "isSequential" },
            new string[] { "ソフトウェアを配布するグループ", "マシンに配布するソフトウェア一覧", "ソフトウェアの順次配布/一斉配布" },
            new string[] { "TARGET", "", "" },
            new string[] { "Group" },
            "Deploy")]
        [Description("en", "distributing software to all machines in the group",
            new string[] { "serverGroup", "scenarioList", "isSequential" },
            new string[] { "Group to distribute a software.", "Scenario list distributed to a machine.", "Sequential distribution or simultaneous distribution of a software." },
            new string[] { "TARGET", "", "" },
            new string[] { "Group" },
            "Deploy")]
        public static Job DistributeSoftwareToMachinesInGroupWithScenario(Guid guid, EventBase[] eventBase, bool isSync, ServerGroup serverGroup, ScenarioCollection scenarioList, bool isSequential)
        {
            // The index is fixed at 0, with the same three parameters and positions as the Order
            // variant.
            ActionOrder order = new ActionOrder(guid, 0, "DistributeSoftwareToMachinesInGroupWithScenario", ZenvoNor.PolicyActionType.ActionSequence,
                null,
                // serverGroup
                new ActionParameter(0, "serverGroup", ActionParameterType.Object, serverGroup),
                // scenarioList
                new ActionParameter(1, "scenarioList", ActionParameterType.Object, scenarioList),
                // isSequential
                new ActionParameter(2, "isSequential", ActionParameterType.Bool, isSequential)
            );
            // Returns the Job from Invoke for this order.
            return order.Invoke(eventBase, isSync);
        }
        #endregion
        #region DistributeSoftwareToMachineWithScenario
        /// <summary>
        /// This single-machine action takes a ScenarioCollection where DistributeSoftwareToMachine
        /// takes the option flag. It marks targetMachine as TARGET in both languages.
        /// </summary>
        [Description("ja", "マシンに対してソフトウェアを配布する",
            new string[] { "targetMachine", "scenarioList" },
            new string[] { "ソフトウェア配布するマシン", "マシンに配布するソフトウェア一覧" },
            new string[] { "TARGET", "" },
            new string[] { "Machine" },
            "Deploy")]
        [Description("en", "distributing software to the machine",
            new string[] { "targetMachine", "scenarioList" },
            new string[] { "Machine to distribute a software.", "Software list distributed to a machine." },
            new string[] { "TARGET", "" },
            new string[] { "Machine" },
            "Deploy")]
        public static ActionOrder DistributeSoftwareToMachineWithScenarioOrder(Guid guid, int index, Machine targetMachine, ScenarioCollection scenarioList)
        {
            // targetMachine goes in at position 0 and scenarioList at position 1, both as Object.
            // Neither reference is checked here, so null values are stored as given.
            return new ActionOrder(guid, index, "DistributeSoftwareToMachineWithScenario", ZenvoNor.PolicyActionType.ActionSequence,
                null,
                // targetMachine
                new ActionParameter(0, "targetMachine", ActionParameterType.Object, targetMachine),
                // scenarioList
                new ActionParameter(1, "scenarioList", ActionParameterType.Object, scenarioList)
            );
        }
        #endregion
    }
}

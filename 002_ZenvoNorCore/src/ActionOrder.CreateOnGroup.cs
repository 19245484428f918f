/*
 * Packages the arguments of five operations into named action requests and reads them back:
 * changing a machine's group, creating an empty VM in a group, creating an image, creating a VM in
 * a group, and creating a snapshot. Each operation has three static methods. The Order method
 * wraps the arguments as positioned, named ActionParameters in a new ActionOrder and returns it
 * without running it. The Job method builds the same ActionOrder with index 0 and hands it
 * straight to Invoke. The Result method copies the values back out of an ActionFrame's Parameters
 * dictionary by the same key strings. The action name, the parameter names and the parameter order
 * have to match across all three methods and both DescriptionAttribute copies.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using  ZenvoNor;

namespace ZenvoNor.Core {
    public partial class ActionOrder {
        /// <summary>
        /// ChangeServerGroupOrder
        /// </summary>
        ///Physical
        [DescriptionAttribute(
            "en",
            "changing the use of a machine",
            new string[] { "sourceMachine", "sourceServerGroup", "destinationServerGroup", "destinationServerDefinition" },
            new string[] { "Use change machine.", "Use change former group.", "Use change place group.", "The host setting for a working machine." },
            new string[] { "", "", "TARGET", "TARGET" },
            new string[] { "Physical" },
            "ChangeGroup")]
        [DescriptionAttribute(
            "ja",
            "マシンの用途変更を実施する",
            new string[] { "sourceMachine", "sourceServerGroup", "destinationServerGroup", "destinationServerDefinition" },
            new string[] { "用途変更元マシン", "用途変更元グループ", "用途変更先グループ", "用途変更先ホスト設定" },
            new string[] { "", "", "TARGET", "TARGET" },
            new string[] { "Physical" },
            "ChangeGroup")]
        public static ActionOrder ChangeServerGroupOrder(Guid guid, int index, Machine sourceMachine, ServerGroup sourceServerGroup, ServerGroup destinationServerGroup, ServerDefinition destinationServerDefinition) {
            // The caller-supplied index is passed through as the second constructor argument,
            // while the Job variant below hard-codes 0. The four parameters take positions 0 to 3
            // in the same order as the name arrays of the DescriptionAttributes above. Nothing
            // runs here; the returned ActionOrder is inert until something invokes it.
            return new ActionOrder(
                guid,
                index,
                "ChangeServerGroup",
                PolicyActionType.ActionSequence,
                null,
            new ActionParameter(0, "sourceMachine", ActionParameterType.Object, sourceMachine),
            new ActionParameter(1, "sourceServerGroup", ActionParameterType.Object, sourceServerGroup),
            new ActionParameter(2, "destinationServerGroup", ActionParameterType.Object, destinationServerGroup),
            new ActionParameter(3, "destinationServerDefinition", ActionParameterType.Object, destinationServerDefinition));
        }

        /// <summary>
        /// ChangeServerGroupOrder
        /// </summary>
        public static void ChangeServerGroupResult(ActionFrame order, ref Machine sourceMachine, ref ServerGroup sourceServerGroup, ref ServerGroup destinationServerGroup, ref ServerDefinition destinationServerDefinition) {
            // Each value is fetched by its key string and cast to the type the Order method
            // stored. A key that is absent makes the Dictionary indexer throw
            // KeyNotFoundException, and a value of another type throws InvalidCastException. A
            // stored null comes back as null, because every target here is a reference type. All
            // four results come back through ref parameters instead of a return value.
            Dictionary<string, object> parameters = order.Parameters;
            // This key must match the name given at position 0 in ChangeServerGroupOrder and
            // ChangeServerGroup. Renaming it in only one place makes this lookup fail at run time,
            // not at compile time.
            sourceMachine = (Machine)parameters["sourceMachine"];
            sourceServerGroup = (ServerGroup)parameters["sourceServerGroup"];
            // Both the source and the destination group are ServerGroup, so swapping the two key
            // strings would still cast cleanly but would silently exchange the groups.
            destinationServerGroup = (ServerGroup)parameters["destinationServerGroup"];
            destinationServerDefinition = (ServerDefinition)parameters["destinationServerDefinition"];
        }

        /// <summary>
        /// ChangeServerGroupJob
        /// </summary>
        ///Physical
        [DescriptionAttribute(
            "ja",
            "マシンの用途変更を実施する",
            new string[] { "sourceMachine", "sourceServerGroup", "destinationServerGroup", "destinationServerDefinition" },
            new string[] { "用途変更元マシン", "用途変更元グループ", "用途変更先グループ", "用途変更先ホスト設定" },
            new string[] { "", "", "TARGET", "TARGET" },
            new string[] { "Physical" },
            "ChangeGroup")]
        [DescriptionAttribute(
            "en",
            "changing the use of a machine",
            new string[] { "sourceMachine", "sourceServerGroup", "destinationServerGroup", "destinationServerDefinition" },
            new string[] { "Use change machine.", "Use change former group.", "Use change place group.", "The host setting for a working machine." },
            new string[] { "", "", "TARGET", "TARGET" },
            new string[] { "Physical" },
            "ChangeGroup")]
        public static Job ChangeServerGroup(Guid guid, EventBase[] eventBase, bool isSync, Machine sourceMachine, ServerGroup sourceServerGroup, ServerGroup destinationServerGroup, ServerDefinition destinationServerDefinition) {
            // The construction matches ChangeServerGroupOrder except that the index is fixed at 0,
            // so both paths produce the same action name and parameter layout. Any change to the
            // parameter list must be made in both places to keep them interchangeable.
            ActionOrder ao = new ActionOrder(
                guid,
                0,
                "ChangeServerGroup",
                PolicyActionType.ActionSequence,
                null,
            new ActionParameter(0, "sourceMachine", ActionParameterType.Object, sourceMachine),
            new ActionParameter(1, "sourceServerGroup", ActionParameterType.Object, sourceServerGroup),
            new ActionParameter(2, "destinationServerGroup", ActionParameterType.Object, destinationServerGroup),
            new ActionParameter(3, "destinationServerDefinition", ActionParameterType.Object, destinationServerDefinition));
            // The event array and the isSync flag go unchanged to Invoke, and its Job is returned
            // as is. Nothing in this method reads either value itself.
            return ao.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// CreateEmptyMachineToGroupOrder
        /// </summary>
        ///VMGroup
        [DescriptionAttribute(
            "ja",
            "空VMを作成し、グループで稼動する、または停止中のマシンを起動する",
            new string[] { "serverGroup", "targetVm", "targetServerDefinition", "osNameInformation", "targetVms", "targetDatastore", "resourcePoolCompound", "imageFiles" },
            new string[] { "マシンを稼動させるグループ", "作成するVM名", "作成するVMのマシン定義", "OS名", "作成するVMの所属するVMサーバ", "作成するVMのデータストア", "払い出し元リソースプール", "マウントするイメージファイル" },
            new string[] { "TARGET", "", "", "", "", "", "", "" },
            new string[] { "VMGroup" },
            "Create")]
        [DescriptionAttribute(
            "en",
            "creating a empty virtual machine and adding it to the group, or startup a running machine",
            new string[] { "serverGroup", "targetVm", "targetServerDefinition", "osNameInformation", "targetVms", "targetDatastore", "resourcePoolCompound", "imageFiles" },
            new string[] { "The group which works a machine", "VM to create", "The machine definition of VM to create", "The os information", "VMS to which VM to create belongs", "Datastore of VM to create", "Resource pool compound.", "The mounted Image file" },
            new string[] { "TARGET", "", "", "", "", "", "", "" },
            new string[] { "VMGroup" },
            "Create")]
        public static ActionOrder CreateEmptyMachineToGroupOrder(Guid guid, int index, ServerGroup serverGroup, Machine targetVm, ServerDefinition targetServerDefinition, OsNameInformation osNameInformation, Machine targetVms, DiskPartition targetDatastore, ResourcePoolCompound resourcePoolCompound, DatastoreFile[] imageFiles) {
            // Eight parameters at positions 0 to 7, in the same order as the DescriptionAttribute
            // name arrays, where only serverGroup carries the TARGET marker. The imageFiles array
            // is stored under ActionParameterType.Object like the single objects, not under a
            // separate array kind. The caller's index goes in as the second argument.
            return new ActionOrder(
                guid,
                index,
                "CreateEmptyMachineToGroup",
                PolicyActionType.ActionSequence,
                null,
            new ActionParameter(0, "serverGroup", ActionParameterType.Object, serverGroup),
            new ActionParameter(1, "targetVm", ActionParameterType.Object, targetVm),
            new ActionParameter(2, "targetServerDefinition", ActionParameterType.Object, targetServerDefinition),
            new ActionParameter(3, "osNameInformation", ActionParameterType.Object, osNameInformation),
            new ActionParameter(4, "targetVms", ActionParameterType.Object, targetVms),
            new ActionParameter(5, "targetDatastore", ActionParameterType.Object, targetDatastore),
            new ActionParameter(6, "resourcePoolCompound", ActionParameterType.Object, resourcePoolCompound),
            new ActionParameter(7, "imageFiles", ActionParameterType.Object, imageFiles));
        }

        /// <summary>
        /// CreateEmptyMachineToGroupOrder
        /// </summary>
        public static void CreateEmptyMachineToGroupResult(ActionFrame order, ref ServerGroup serverGroup, ref Machine targetVm, ref ServerDefinition targetServerDefinition, ref OsNameInformation osNameInformation, ref Machine targetVms, ref DiskPartition targetDatastore, ref ResourcePoolCompound resourcePoolCompound, ref DatastoreFile[] imageFiles) {
            // This is the read-back counterpart of CreateEmptyMachineToGroupOrder and uses the
            // same eight keys. A missing key throws KeyNotFoundException, and a value stored under
            // the right key with the wrong type throws InvalidCastException on its cast line.
            Dictionary<string, object> parameters = order.Parameters;
            serverGroup = (ServerGroup)parameters["serverGroup"];
            // targetVm and targetVms are both Machine, so only the key string tells them apart. An
            // exchange of the two keys would pass the casts and return the machines swapped.
            targetVm = (Machine)parameters["targetVm"];
            targetServerDefinition = (ServerDefinition)parameters["targetServerDefinition"];
            osNameInformation = (OsNameInformation)parameters["osNameInformation"];
            // Despite the plural name, targetVms is cast to a single Machine, matching the single
            // Machine passed at position 4 when the order was built.
            targetVms = (Machine)parameters["targetVms"];
            // targetDatastore is held as a DiskPartition, the same type CreateImage stores under
            // its datastore key.
            targetDatastore = (DiskPartition)parameters["targetDatastore"];
            resourcePoolCompound = (ResourcePoolCompound)parameters["resourcePoolCompound"];
            // The array reference stored by the Order or Job method is cast back to
            // DatastoreFile[]. A null stored at position 7 returns null here rather than an empty
            // array.
            imageFiles = (DatastoreFile[])parameters["imageFiles"];
        }

        /// <summary>
        /// CreateEmptyMachineToGroupJob
        /// </summary>
        ///VMGroup
        [DescriptionAttribute(
            "ja",
            "空VMを作成し、グループで稼動する、または停止中のマシンを起動する",
            new string[] { "serverGroup", "targetVm", "targetServerDefinition", "osNameInformation", "targetVms", "targetDatastore", "resourcePoolCompound", "imageFiles" },
            new string[] { "マシンを稼動させるグループ", "作成するVM名", "作成するVMのマシン定義", "OS名", "作成するVMの所属するVMサーバ", "作成するVMのデータストア", "払い出し元リソースプール", "マウントするイメージファイル" },
            new string[] { "TARGET", "", "", "", "", "", "", "" },
            new string[] { "VMGroup" },
            "Create")]
        [DescriptionAttribute(
            "en",
            "creating a empty virtual machine and adding it to the group, or startup a running machine",
            new string[] { "serverGroup", "targetVm", "targetServerDefinition", "osNameInformation", "targetVms", "targetDatastore", "resourcePoolCompound", "imageFiles" },
            new string[] { "The group which works a machine", "VM to create", "The machine definition of VM to create", "The os information", "VMS to which VM to create belongs", "Datastore of VM to create", "Resource pool compound.", "The mounted Image file" },
            new string[] { "TARGET", "", "", "", "", "", "", "" },
            new string[] { "VMGroup" },
            "Create")]
        public static Job CreateEmptyMachineToGroup(Guid guid, EventBase[] eventBase, bool isSync, ServerGroup serverGroup, Machine targetVm, ServerDefinition targetServerDefinition, OsNameInformation osNameInformation, Machine targetVms, DiskPartition targetDatastore, ResourcePoolCompound resourcePoolCompound, DatastoreFile[] imageFiles) {
            // Builds the same eight-parameter CreateEmptyMachineToGroup layout as the Order
            // method, but with index 0, and then runs it at once. Keep the positions and key
            // strings in step with CreateEmptyMachineToGroupOrder and
            // CreateEmptyMachineToGroupResult.
            ActionOrder ao = new ActionOrder(
                guid,
                0,
                "CreateEmptyMachineToGroup",
                PolicyActionType.ActionSequence,
                null,
            new ActionParameter(0, "serverGroup", ActionParameterType.Object, serverGroup),
            new ActionParameter(1, "targetVm", ActionParameterType.Object, targetVm),
            new ActionParameter(2, "targetServerDefinition", ActionParameterType.Object, targetServerDefinition),
            new ActionParameter(3, "osNameInformation", ActionParameterType.Object, osNameInformation),
            new ActionParameter(4, "targetVms", ActionParameterType.Object, targetVms),
            new ActionParameter(5, "targetDatastore", ActionParameterType.Object, targetDatastore),
            new ActionParameter(6, "resourcePoolCompound", ActionParameterType.Object, resourcePoolCompound),
            new ActionParameter(7, "imageFiles", ActionParameterType.Object, imageFiles));
            // The Job that Invoke returns for this order goes back to the caller unchanged, with
            // eventBase and isSync passed straight through.
            return ao.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// CreateImageOrder
        /// </summary>
        ///None
        [DescriptionAttribute(
            "en",
            "Create image",
            new string[] { "template", "scenarioimage", "snapshot", "vmsmanager", "datastore", "IsDefaultImage", "ReplicaVM", "source_vm" },
            new string[] { "Target template.", "Image that is creating." },
            new string[] { "", "", "", "", "", "", "", "" },
            new string[] { },
            "None")]
        [DescriptionAttribute(
            "ja",
            "イメージ作成",
            new string[] { "template", "scenarioimage", "snapshot", "vmsmanager", "datastore", "IsDefaultImage", "ReplicaVM", "source_vm" },
            new string[] { "操作対象のテンプレート", "作成対象のイメージ" },
            new string[] { "", "", "", "", "", "", "", "" },
            new string[] { },
            "None")]
        public static ActionOrder CreateImageOrder(Guid guid, int index, Scenario template, ScenarioImage scenarioimage, Snapshot snapshot, Manager vmsmanager, DiskPartition datastore, bool IsDefaultImage, Machine ReplicaVM, Machine source_vm) {
            // IsDefaultImage at position 5 is the only parameter of this action stored with
            // ActionParameterType.Bool; the other seven use Object. ReplicaVM and source_vm are
            // both Machine and differ only by key. Their key strings keep the mixed casing of the
            // method parameters, and CreateImageResult must repeat it exactly, because Dictionary
            // lookups are case-sensitive under the default comparer.
            return new ActionOrder(
                guid,
                index,
                "CreateImage",
                PolicyActionType.ActionSequence,
                null,
            new ActionParameter(0, "template", ActionParameterType.Object, template),
            new ActionParameter(1, "scenarioimage", ActionParameterType.Object, scenarioimage),
            new ActionParameter(2, "snapshot", ActionParameterType.Object, snapshot),
            new ActionParameter(3, "vmsmanager", ActionParameterType.Object, vmsmanager),
            new ActionParameter(4, "datastore", ActionParameterType.Object, datastore),
            new ActionParameter(5, "IsDefaultImage", ActionParameterType.Bool, IsDefaultImage),
            new ActionParameter(6, "ReplicaVM", ActionParameterType.Object, ReplicaVM),
            new ActionParameter(7, "source_vm", ActionParameterType.Object, source_vm));
        }

        /// <summary>
        /// CreateImageOrder
        /// </summary>
        public static void CreateImageResult(ActionFrame order, ref Scenario template, ref ScenarioImage scenarioimage, ref Snapshot snapshot, ref Manager vmsmanager, ref DiskPartition datastore, ref bool IsDefaultImage, ref Machine ReplicaVM, ref Machine source_vm) {
            // Unpacks the eight CreateImage values by key into the caller's ref variables.
            // Reference-type keys return null if null was stored, but the bool line behaves
            // differently.
            Dictionary<string, object> parameters = order.Parameters;
            template = (Scenario)parameters["template"];
            scenarioimage = (ScenarioImage)parameters["scenarioimage"];
            snapshot = (Snapshot)parameters["snapshot"];
            vmsmanager = (Manager)parameters["vmsmanager"];
            datastore = (DiskPartition)parameters["datastore"];
            // This cast unboxes the stored object. A stored null throws NullReferenceException,
            // and a boxed value of any type other than bool throws InvalidCastException, so this
            // key must always hold a real bool.
            IsDefaultImage = (bool)parameters["IsDefaultImage"];
            // ReplicaVM and source_vm share the Machine type, so a wrong key string would still
            // cast and hand back the other machine.
            ReplicaVM = (Machine)parameters["ReplicaVM"];
            source_vm = (Machine)parameters["source_vm"];
        }

        /// <summary>
        /// CreateImageJob
        /// </summary>
        ///None
        [DescriptionAttribute(
            "en",
            "Create image",
            new string[] { "template", "scenarioimage", "snapshot", "vmsmanager", "datastore", "IsDefaultImage", "ReplicaVM", "source_vm" },
            new string[] { "Target template.", "Image that is creating." },
            new string[] { "", "", "", "", "", "", "", "" },
            new string[] { },
            "None")]
        [DescriptionAttribute(
            "ja",
            "イメージ作成",
            new string[] { "template", "scenarioimage", "snapshot", "vmsmanager", "datastore", "IsDefaultImage", "ReplicaVM", "source_vm" },
            new string[] { "操作対象のテンプレート", "作成対象のイメージ" },
            new string[] { "", "", "", "", "", "", "", "" },
            new string[] { },
            "None")]
        public static Job CreateImage(Guid guid, EventBase[] eventBase, bool isSync, Scenario template, ScenarioImage scenarioimage, Snapshot snapshot, Manager vmsmanager, DiskPartition datastore, bool IsDefaultImage, Machine ReplicaVM, Machine source_vm) {
            // Same layout as CreateImageOrder with the index fixed at 0, including the Bool type
            // for IsDefaultImage at position 5. Changing that type tag here but not in
            // CreateImageOrder would make the two entry points produce different parameter
            // descriptions for the same action name.
            ActionOrder ao = new ActionOrder(
                guid,
                0,
                "CreateImage",
                PolicyActionType.ActionSequence,
                null,
            new ActionParameter(0, "template", ActionParameterType.Object, template),
            new ActionParameter(1, "scenarioimage", ActionParameterType.Object, scenarioimage),
            new ActionParameter(2, "snapshot", ActionParameterType.Object, snapshot),
            new ActionParameter(3, "vmsmanager", ActionParameterType.Object, vmsmanager),
            new ActionParameter(4, "datastore", ActionParameterType.Object, datastore),
            new ActionParameter(5, "IsDefaultImage", ActionParameterType.Bool, IsDefaultImage),
            new ActionParameter(6, "ReplicaVM", ActionParameterType.Object, ReplicaVM),
            new ActionParameter(7, "source_vm", ActionParameterType.Object, source_vm));
            // Runs the freshly built order with the given events and sync flag, and returns the
            // resulting Job.
            return ao.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// CreateMachineToGroupOrder
        /// </summary>
        ///VMGroup
        [DescriptionAttribute(
            "ja",
            "VMを作成し、グループで稼動する、または停止中のマシンを起動する",
            new string[] { "serverGroup", "targetVm", "targetServerDefinition", "targetVms", "targetDatastore", "chkMaxMachine", "powerFlag", "resourcePoolCompound" },
            new string[] { "マシンを稼動させるグループ", "作成するVM名", "作成するVMのマシン定義", "作成するVMの所属するVMサーバ", "作成するVMのデータストア", "最大稼動台数をチェック", "電源操作有無フラグ", "払い出し元リソースプール" },
            new string[] { "TARGET", "", "", "", "", "", "", "" },
            new string[] { "VMGroup" },
            "Create")]
        [DescriptionAttribute(
            "en",
            "creating a virtual machine and adding it to the group, or startup a running machine",
            new string[] { "serverGroup", "targetVm", "targetServerDefinition", "targetVms", "targetDatastore", "chkMaxMachine", "powerFlag", "resourcePoolCompound" },
            new string[] { "The group which works a machine", "VM to create", "The machine definition of VM to create", "VMS to which VM to create belongs", "Datastore of VM to create", "Check maximum count of running machine.", "Whether the power operation.", "Resource pool compound." },
            new string[] { "TARGET", "", "", "", "", "", "", "" },
            new string[] { "VMGroup" },
            "Create")]
        public static ActionOrder CreateMachineToGroupOrder(Guid guid, int index, ServerGroup serverGroup, Machine targetVm, ServerDefinition targetServerDefinition, Machine targetVms, DiskPartition targetDatastore, bool chkMaxMachine, bool powerFlag, ResourcePoolCompound resourcePoolCompound) {
            // chkMaxMachine and powerFlag at positions 5 and 6 are stored as Bool; the other six
            // are Object. Unlike CreateEmptyMachineToGroup, this action has no osNameInformation
            // or imageFiles, and resourcePoolCompound moves to the last position, 7. The name
            // arrays in the DescriptionAttributes follow this order.
            return new ActionOrder(
                guid,
                index,
                "CreateMachineToGroup",
                PolicyActionType.ActionSequence,
                null,
            new ActionParameter(0, "serverGroup", ActionParameterType.Object, serverGroup),
            new ActionParameter(1, "targetVm", ActionParameterType.Object, targetVm),
            new ActionParameter(2, "targetServerDefinition", ActionParameterType.Object, targetServerDefinition),
            new ActionParameter(3, "targetVms", ActionParameterType.Object, targetVms),
            new ActionParameter(4, "targetDatastore", ActionParameterType.Object, targetDatastore),
            new ActionParameter(5, "chkMaxMachine", ActionParameterType.Bool, chkMaxMachine),
            new ActionParameter(6, "powerFlag", ActionParameterType.Bool, powerFlag),
            new ActionParameter(7, "resourcePoolCompound", ActionParameterType.Object, resourcePoolCompound));
        }

        /// <summary>
        /// CreateMachineToGroupOrder
        /// </summary>
        public static void CreateMachineToGroupResult(ActionFrame order, ref ServerGroup serverGroup, ref Machine targetVm, ref ServerDefinition targetServerDefinition, ref Machine targetVms, ref DiskPartition targetDatastore, ref bool chkMaxMachine, ref bool powerFlag, ref ResourcePoolCompound resourcePoolCompound) {
            // This is the inverse of CreateMachineToGroupOrder, reading all eight keys even if the
            // caller needs only some of them. Any one absent key throws before the remaining ref
            // parameters are set.
            Dictionary<string, object> parameters = order.Parameters;
            serverGroup = (ServerGroup)parameters["serverGroup"];
            targetVm = (Machine)parameters["targetVm"];
            targetServerDefinition = (ServerDefinition)parameters["targetServerDefinition"];
            // As in the empty-machine variant, targetVms is a single Machine stored under a plural
            // key.
            targetVms = (Machine)parameters["targetVms"];
            targetDatastore = (DiskPartition)parameters["targetDatastore"];
            // Both flags are unboxed from object. A null or non-bool value under chkMaxMachine or
            // powerFlag throws at that line, leaving resourcePoolCompound unassigned by this call.
            chkMaxMachine = (bool)parameters["chkMaxMachine"];
            powerFlag = (bool)parameters["powerFlag"];
            // resourcePoolCompound is read last because the Order method stored it last. The
            // position has no effect on a keyed lookup, but it keeps the two methods easy to
            // compare.
            resourcePoolCompound = (ResourcePoolCompound)parameters["resourcePoolCompound"];
        }

        /// <summary>
        /// CreateMachineToGroupJob
        /// </summary>
        ///VMGroup
        [DescriptionAttribute(
            "en",
            "creating a virtual machine and adding it to the group, or startup a running machine",
            new string[] { "serverGroup", "targetVm", "targetServerDefinition", "targetVms", "targetDatastore", "chkMaxMachine", "powerFlag", "resourcePoolCompound" },
            new string[] { "The group which works a machine", "VM to create", "The machine definition of VM to create", "VMS to which VM to create belongs", "Datastore of VM to create", "Check maximum count of running machine.", "Whether the power operation.", "Resource pool compound." },
            new string[] { "TARGET", "", "", "", "", "", "", "" },
            new string[] { "VMGroup" },
            "Create")]
        [DescriptionAttribute(
            "ja",
            "VMを作成し、グループで稼動する、または停止中のマシンを起動する",
            new string[] { "serverGroup", "targetVm", "targetServerDefinition", "targetVms", "targetDatastore", "chkMaxMachine", "powerFlag", "resourcePoolCompound" },
            new string[] { "マシンを稼動させるグループ", "作成するVM名", "作成するVMのマシン定義", "作成するVMの所属するVMサーバ", "作成するVMのデータストア", "最大稼動台数をチェック", "電源操作有無フラグ", "払い出し元リソースプール" },
            new string[] { "TARGET", "", "", "", "", "", "", "" },
            new string[] { "VMGroup" },
            "Create")]
        public static Job CreateMachineToGroup(Guid guid, EventBase[] eventBase, bool isSync, ServerGroup serverGroup, Machine targetVm, ServerDefinition targetServerDefinition, Machine targetVms, DiskPartition targetDatastore, bool chkMaxMachine, bool powerFlag, ResourcePoolCompound resourcePoolCompound) {
            // Mirrors CreateMachineToGroupOrder with index 0 before invoking. The two Bool tags
            // and the positions must stay in step with the Order and Result methods.
            ActionOrder ao = new ActionOrder(
                guid,
                0,
                "CreateMachineToGroup",
                PolicyActionType.ActionSequence,
                null,
            new ActionParameter(0, "serverGroup", ActionParameterType.Object, serverGroup),
            new ActionParameter(1, "targetVm", ActionParameterType.Object, targetVm),
            new ActionParameter(2, "targetServerDefinition", ActionParameterType.Object, targetServerDefinition),
            new ActionParameter(3, "targetVms", ActionParameterType.Object, targetVms),
            new ActionParameter(4, "targetDatastore", ActionParameterType.Object, targetDatastore),
            new ActionParameter(5, "chkMaxMachine", ActionParameterType.Bool, chkMaxMachine),
            new ActionParameter(6, "powerFlag", ActionParameterType.Bool, powerFlag),
            new ActionParameter(7, "resourcePoolCompound", ActionParameterType.Object, resourcePoolCompound));
            // The returned Job comes straight from Invoke; eventBase and isSync are not inspected
            // here.
            return ao.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// CreateSnapshotOrder
        /// </summary>
        ///Snapshot
        [DescriptionAttribute(
            "en",
            "Create a snapshot",
            new string[] { "VM", "SNAPSHOT" },
            new string[] { "Virtual machine that operates snapshot.", "Snapshot that operates snapshot." },
            new string[] { "TARGET", "" },
            new string[] { },
            "Snapshot")]
        [DescriptionAttribute(
            "ja",
            "スナップショット作成",
            new string[] { "VM", "SNAPSHOT" },
            new string[] { "スナップショット操作対象の仮想マシン", "スナップショット操作対象のスナップショット" },
            new string[] { "TARGET", "" },
            new string[] { },
            "Snapshot")]
        public static ActionOrder CreateSnapshotOrder(Guid guid, int index, Machine VM, Snapshot SNAPSHOT) {
            // The smallest action in this file: VM at position 0 and SNAPSHOT at position 1, both
            // Object. The upper-case key strings match the method parameter names, and
            // CreateSnapshotResult looks them up with the same casing.
            return new ActionOrder(
                guid,
                index,
                "CreateSnapshot",
                PolicyActionType.ActionSequence,
                null,
            new ActionParameter(0, "VM", ActionParameterType.Object, VM),
            new ActionParameter(1, "SNAPSHOT", ActionParameterType.Object, SNAPSHOT));
        }

        /// <summary>
        /// CreateSnapshotOrder
        /// </summary>
        public static void CreateSnapshotResult(ActionFrame order, ref Machine VM, ref Snapshot SNAPSHOT) {
            // Two keyed reads. Dictionary lookups are case-sensitive under the default comparer,
            // so a key written as Vm or Snapshot would throw KeyNotFoundException.
            Dictionary<string, object> parameters = order.Parameters;
            VM = (Machine)parameters["VM"];
            // The value is cast back to the Snapshot that CreateSnapshotOrder or CreateSnapshot
            // stored at position 1. A null stored there comes back as null.
            SNAPSHOT = (Snapshot)parameters["SNAPSHOT"];
        }

        /// <summary>
        /// CreateSnapshotJob
        /// </summary>
        ///Snapshot
        [DescriptionAttribute(
            "ja",
            "スナップショット作成",
            new string[] { "VM", "SNAPSHOT" },
            new string[] { "スナップショット操作対象の仮想マシン", "スナップショット操作対象のスナップショット" },
            new string[] { "TARGET", "" },
            new string[] { },
            "Snapshot")]
        [DescriptionAttribute(
            "en",
            "Create a snapshot",
            new string[] { "VM", "SNAPSHOT" },
            new string[] { "Virtual machine that operates snapshot.", "Snapshot that operates snapshot." },
            new string[] { "TARGET", "" },
            new string[] { },
            "Snapshot")]
        public static Job CreateSnapshot(Guid guid, EventBase[] eventBase, bool isSync, Machine VM, Snapshot SNAPSHOT) {
            // The same two-parameter CreateSnapshot layout as the Order method, with index 0,
            // built only to be invoked right away.
            ActionOrder ao = new ActionOrder(
                guid,
                0,
                "CreateSnapshot",
                PolicyActionType.ActionSequence,
                null,
            new ActionParameter(0, "VM", ActionParameterType.Object, VM),
            new ActionParameter(1, "SNAPSHOT", ActionParameterType.Object, SNAPSHOT));
            // Hands the order to Invoke with the caller's events and sync flag, and returns its
            // Job unchanged.
            return ao.Invoke(eventBase, isSync);
        }
    }
}

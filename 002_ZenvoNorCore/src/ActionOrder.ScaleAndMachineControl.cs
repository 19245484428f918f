/*
 * Builds the command orders for scaling a server group and for controlling machines and virtual
 * machines: reboot, reset, shutdown, reconfiguration, snapshot revert and maintenance status. Each
 * operation follows one pattern. An XxxOrder factory packs its arguments into named, positioned
 * ActionParameter entries on a new ActionOrder of type ActionSequence. An XxxResult method reads
 * the same entries back by name from an ActionFrame's Parameters dictionary and casts them to
 * typed out parameters. Most operations also have a Job wrapper that builds the order at index 0
 * and invokes it at once, and the parameter name strings tie the factory, the reader and the
 * paired ja/en Description attributes together.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    /// <summary>
    /// ポリシーアクションで使用するコマンドオーダを記述するクラスです。
    /// </summary>
    public partial class ActionOrder
    {
        #region 個別ActionOrder生成メソッド

        /// <summary>
        /// The ja and en attributes carry the same parameter name array, listing "serverGroup"
        /// exactly as the ActionParameter below names it. A rename has to change both attributes,
        /// the factory and ScaleOutResult together.
        /// </summary>
        [Description("ja", "スケールアウト",
            new string[] { "serverGroup" },
            new string[] { "マシンが稼動しているグループ" },
            new string[] { "TARGET" },
            new string[] { },
            "Assign")]
        [Description("en", "ScaleOut",
            new string[] { "serverGroup" },
            new string[] { "The group in which the machine is running." },
            new string[] { "TARGET" },
            new string[] { },
            "Assign")]
        public static ActionOrder ScaleOutOrder(Guid guid, int index, ServerGroup serverGroup)
        {
            // The command name "ScaleOut" is the only thing separating this order from
            // ScaleInOrder, which packs an identical single serverGroup parameter. The null
            // argument and the ActionSequence type are the same for every order in this file.
            return new ActionOrder(guid, index, "ScaleOut", PolicyActionType.ActionSequence, null,
                new ActionParameter[]
                    {
                        new ActionParameter(0, "serverGroup", ActionParameterType.Object, serverGroup)
                    });
        }

        /// <summary>
        /// Reads the group back with the key "serverGroup". If the frame lacks that key, the
        /// Dictionary indexer throws KeyNotFoundException. A value of another type throws
        /// InvalidCastException, and a stored null comes out as a null group.
        /// </summary>
        public static void ScaleOutResult(ActionFrame order, out ServerGroup serverGroup)
        {
            // The lookup keys in every Result method are the literal names the matching factory
            // gave its ActionParameter entries, not their numeric positions.
            Dictionary<string, object> results = order.Parameters;
            serverGroup = (ServerGroup)results["serverGroup"];
        }

        /// <summary>
        /// Carries the same metadata as ScaleOutOrder, so the directly invoked job and the
        /// order-based form describe the same parameter.
        /// </summary>
        [Description("ja", "スケールアウト",
            new string[] { "serverGroup" },
            new string[] { "マシンが稼動しているグループ" },
            new string[] { "TARGET" },
            new string[] { },
            "Assign")]
        [Description("en", "ScaleOut",
            new string[] { "serverGroup" },
            new string[] { "The group in which the machine is running." },
            new string[] { "TARGET" },
            new string[] { },
            "Assign")]
        public static Job ScaleOut(Guid guid, EventBase[] eventBase, bool isSync, ServerGroup serverGroup)
        {
            // Builds the order with index 0, calls Invoke with the caller's events and sync flag,
            // and returns the resulting Job. Use ScaleOutOrder directly when the order needs
            // another index or must be invoked later.
            return ScaleOutOrder(guid, 0, serverGroup).Invoke(eventBase, isSync);
        }


        /// <summary>
        /// Mirrors ScaleOutOrder. The attribute arrays are identical apart from the display name
        /// and the final "Release" string in place of "Assign".
        /// </summary>
        [Description("ja", "スケールイン",
            new string[] { "serverGroup" },
            new string[] { "マシンが稼動しているグループ" },
            new string[] { "TARGET" },
            new string[] { },
            "Release")]
        [Description("en", "ScaleIn",
            new string[] { "serverGroup" },
            new string[] { "The group in which the machine is running." },
            new string[] { "TARGET" },
            new string[] { },
            "Release")]
        public static ActionOrder ScaleInOrder(Guid guid, int index, ServerGroup serverGroup)
        {
            // Only the command name "ScaleIn" distinguishes this order. Its one parameter sits at
            // position 0 under the key "serverGroup", the same key ScaleInResult reads.
            return new ActionOrder(guid, index, "ScaleIn", PolicyActionType.ActionSequence, null,
                new ActionParameter[]
                    {
                        new ActionParameter(0, "serverGroup", ActionParameterType.Object, serverGroup)
                    });
        }

        /// <summary>
        /// Unpacks the same single "serverGroup" entry as ScaleOutResult, with the same exceptions
        /// for a missing key or a value that is not a ServerGroup.
        /// </summary>
        public static void ScaleInResult(ActionFrame order, out ServerGroup serverGroup)
        {
            Dictionary<string, object> results = order.Parameters;
            serverGroup = (ServerGroup)results["serverGroup"];
        }

        /// <summary>
        /// Same metadata as ScaleInOrder, applied to the wrapper that creates and invokes the order
        /// in one call.
        /// </summary>
        [Description("ja", "スケールイン",
            new string[] { "serverGroup" },
            new string[] { "マシンが稼動しているグループ" },
            new string[] { "TARGET" },
            new string[] { },
            "Release")]
        [Description("en", "ScaleIn",
            new string[] { "serverGroup" },
            new string[] { "The group in which the machine is running." },
            new string[] { "TARGET" },
            new string[] { },
            "Release")]
        public static Job ScaleIn(Guid guid, EventBase[] eventBase, bool isSync, ServerGroup serverGroup)
        {
            // Index 0 is fixed here, and eventBase and isSync pass unchanged to Invoke.
            return ScaleInOrder(guid, 0, serverGroup).Invoke(eventBase, isSync);
        }


        /// <summary>
        /// The en and ja attributes hold the same arrays apart from the language text. Unlike the
        /// scale orders, the fourth array lists "Machine", "PhysicalGroup", "VMSGroup" and
        /// "VMGroup".
        /// </summary>
        [Description("en", "shutting down the machine",
            new string[] { "serverGroup" },
            new string[] { "The group in which the machine is running." },
            new string[] { "TARGET" },
            new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" },
            "Shutdown")]
        [Description("ja", "マシンを停止する",
            new string[] { "serverGroup" },
            new string[] { "マシンが稼動しているグループ" },
            new string[] { "TARGET" },
            new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" },
            "Shutdown")]
        public static ActionOrder ShutdownAtScaleInOrder(Guid guid, int index, ServerGroup serverGroup)
        {
            // The command name "ShutdownAtScaleIn" differs from "ShutdownMachine" further down.
            // This order takes only the group, with no machine list and no minimum-count flag.
            return new ActionOrder(guid, index, "ShutdownAtScaleIn", PolicyActionType.ActionSequence, null,
                new ActionParameter[]
                    {
                        new ActionParameter(0, "serverGroup", ActionParameterType.Object, serverGroup)
                    });
        }

        /// <summary>
        /// Reads back the single "serverGroup" entry. The cast leaves a stored null as null and
        /// throws for any value that is not a ServerGroup.
        /// </summary>
        public static void ShutdownAtScaleInResult(ActionFrame order, out ServerGroup serverGroup)
        {
            Dictionary<string, object> results = order.Parameters;
            serverGroup = (ServerGroup)results["serverGroup"];
        }

        /// <summary>
        /// Same arrays as ShutdownAtScaleInOrder, listed ja first.
        /// </summary>
        [Description("ja", "マシンを停止する",
            new string[] { "serverGroup" },
            new string[] { "マシンが稼動しているグループ" },
            new string[] { "TARGET" },
            new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" },
            "Shutdown")]
        [Description("en", "shutting down the machine",
            new string[] { "serverGroup" },
            new string[] { "The group in which the machine is running." },
            new string[] { "TARGET" },
            new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" },
            "Shutdown")]
        public static Job ShutdownAtScaleIn(Guid guid, EventBase[] eventBase, bool isSync, ServerGroup serverGroup)
        {
            // Creates the order at index 0, hands it straight to Invoke, and returns whatever
            // Invoke returns for the given events and isSync flag.
            return ShutdownAtScaleInOrder(guid, 0, serverGroup).Invoke(eventBase, isSync);
        }


        /// <summary>
        /// The three-name arrays line up with ActionParameter positions 0, 1 and 2. Only the first,
        /// "targetMachines", carries the "TARGET" mark, and the other two have empty strings.
        /// </summary>
        [Description("ja", "マシンを再起動する",
            new string[] { "targetMachines", "targetGroup", "IsQuick" },
            new string[] { "再起動するマシン", "マシンを再起動させるグループ", "クイックオプションフラグ" },
            new string[] { "TARGET", "" , ""},
            new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" },
            "Reboot")]
        [Description("en", "rebooting the machine",
            new string[] { "targetMachines", "targetGroup", "IsQuick" },
            new string[] { "The rebooting machine.", "The group which has machines that reboot.", "Quick option flag" },
            new string[] { "TARGET", "", "" },
            new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" },
            "Reboot")]
        public static ActionOrder RebootMachineOrder(Guid guid, int index, Machine[] targetMachines, ServerGroup targetGroup, bool IsQuick)
        {
            // The machine array and the group are stored as they are, with no null or empty check.
            // An empty targetMachines array therefore travels through unchanged.
            return new ActionOrder(guid, index, "RebootMachine", PolicyActionType.ActionSequence, null,
                new ActionParameter[]
                    {
                        new ActionParameter(0, "targetMachines", ActionParameterType.Object, targetMachines),
                        new ActionParameter(1, "targetGroup", ActionParameterType.Object, targetGroup),
                        new ActionParameter(2, "IsQuick", ActionParameterType.Bool, IsQuick)
                    });
        }

        /// <summary>
        /// The out parameters come back in the same order as the factory's arguments.
        /// </summary>
        public static void RebootMachineResult(ActionFrame order, out Machine[] targetMachines, out ServerGroup targetGroup, out bool IsQuick)
        {
            Dictionary<string, object> results = order.Parameters;
            // The cast returns the object held in the dictionary without copying it. A null value
            // yields null, and a value that is not a Machine array throws InvalidCastException.
            targetMachines = (Machine[])results["targetMachines"];
            targetGroup = (ServerGroup)results["targetGroup"];
            // IsQuick is unboxed from object, so a stored null throws NullReferenceException
            // rather than defaulting to false.
            IsQuick = (bool)results["IsQuick"];
        }

        /// <summary>
        /// Same metadata as RebootMachineOrder, with the en attribute listed first.
        /// </summary>
        [Description("en", "rebooting the machine",
            new string[] { "targetMachines", "targetGroup", "IsQuick" },
            new string[] { "The rebooting machine.", "The group which has machines that reboot.", "Quick option flag" },
            new string[] { "TARGET", "", "" },
            new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" },
            "Reboot")]
        [Description("ja", "マシンを再起動する",
            new string[] { "targetMachines", "targetGroup", "IsQuick" },
            new string[] { "再起動するマシン", "マシンを再起動させるグループ", "クイックオプションフラグ" },
            new string[] { "TARGET", "", "" },
            new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" },
            "Reboot")]
        public static Job RebootMachine(Guid guid, EventBase[] eventBase, bool isSync, Machine[] targetMachines, ServerGroup targetGroup, bool IsQuick)
        {
            // Passes index 0 and the three arguments in the factory's order, then invokes with
            // eventBase and isSync.
            return RebootMachineOrder(guid, 0, targetMachines, targetGroup, IsQuick).Invoke(eventBase, isSync);
        }


        /// <summary>
        /// The reset orders declare two parameters and an empty fourth array, whereas reboot and
        /// shutdown list the four machine and group kinds.
        /// </summary>
        [Description("en", "reseting the machine",
            new string[] { "targetMachines", "targetGroup" },
            new string[] { "The reseting machine.", "The group which has machines that reset." },
            new string[] { "TARGET", "" },
            new string[] { },
            "Reset")]
        [Description("ja", "マシンをリセットする",
            new string[] { "targetMachines", "targetGroup" },
            new string[] { "リセットするマシン", "マシンをリセットさせるグループ" },
            new string[] { "TARGET", "" },
            new string[] { },
            "Reset")]
        public static ActionOrder ResetMachineOrder(Guid guid, int index, Machine[] targetMachines, ServerGroup targetGroup)
        {
            // Same as the reboot order without the quick flag: "targetMachines" at position 0 and
            // "targetGroup" at position 1, both Object parameters. The trailing comma after the
            // last element is legal C# and adds no entry.
            return new ActionOrder(guid, index, "ResetMachine", PolicyActionType.ActionSequence, null,
                new ActionParameter[]
                    {
                        new ActionParameter(0, "targetMachines", ActionParameterType.Object, targetMachines),
                        new ActionParameter(1, "targetGroup", ActionParameterType.Object, targetGroup),
                    });
        }

        /// <summary>
        /// Reads only the two keys, and nothing checks the dictionary's size, so a frame carrying
        /// extra entries is accepted.
        /// </summary>
        public static void ResetMachineResult(ActionFrame order, out Machine[] targetMachines, out ServerGroup targetGroup)
        {
            Dictionary<string, object> results = order.Parameters;
            targetMachines = (Machine[])results["targetMachines"];
            targetGroup = (ServerGroup)results["targetGroup"];
        }

        /// <summary>
        /// Same arrays as ResetMachineOrder, listed ja first.
        /// </summary>
        [Description("ja", "マシンをリセットする",
            new string[] { "targetMachines", "targetGroup" },
            new string[] { "リセットするマシン", "マシンをリセットさせるグループ" },
            new string[] { "TARGET", "" },
            new string[] { },
            "Reset")]
        [Description("en", "reseting the machine",
            new string[] { "targetMachines", "targetGroup" },
            new string[] { "The reseting machine.", "The group which has machines that reset." },
            new string[] { "TARGET", "" },
            new string[] { },
            "Reset")]
        public static Job ResetMachine(Guid guid, EventBase[] eventBase, bool isSync, Machine[] targetMachines, ServerGroup targetGroup)
        {
            // Builds the reset order at index 0 and invokes it immediately.
            return ResetMachineOrder(guid, 0, targetMachines, targetGroup).Invoke(eventBase, isSync);
        }


        /// <summary>
        /// The third parameter, "chkMinMachine", is described as a check of the minimum running
        /// machine count. Both attributes mark only the machine list as "TARGET".
        /// </summary>
        [Description("ja", "マシンを停止する",
            new string[] { "targetMachines", "targetGroup", "chkMinMachine" },
            new string[] { "停止するマシン", "マシンを停止させるグループ", "最低稼動台数チェック" },
            new string[] { "TARGET", "", ""},
            new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" },
            "Shutdown")]
        [Description("en", "shutting down the machine",
            new string[] { "targetMachines", "targetGroup", "chkMinMachine" },
            new string[] { "Machine to be shut down.", "The group which has machines that shut down.", "Check minimum count of running machine.." },
            new string[] { "TARGET", "", "" },
            new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" },
            "Shutdown")]
        public static ActionOrder ShutdownMachineOrder(Guid guid, int index, ZenvoNor.Model.Machine[] targetMachines, ZenvoNor.Model.ServerGroup targetGroup, bool chkMinMachine)
        {
            // The flag is stored with ActionParameterType.Bool at position 2, after the machine
            // array and the group at positions 0 and 1.
            return new ActionOrder(guid, index, "ShutdownMachine", PolicyActionType.ActionSequence, null,
                new ActionParameter[]
                    {
                        new ActionParameter(0, "targetMachines", ActionParameterType.Object, targetMachines),
                        new ActionParameter(1, "targetGroup", ActionParameterType.Object, targetGroup),
                        new ActionParameter(2, "chkMinMachine", ActionParameterType.Bool, chkMinMachine)
                    });
        }

        /// <summary>
        /// Recovers the machine list, the group and the minimum-count flag by the names
        /// ShutdownMachineOrder gave them.
        /// </summary>
        public static void ShutdownMachineResult(ActionFrame order, out Machine[] targetMachines, out ServerGroup targetGroup, out bool chkMinMachine)
        {
            Dictionary<string, object> results = order.Parameters;
            targetMachines = (Machine[])results["targetMachines"];
            targetGroup = (ServerGroup)results["targetGroup"];
            // chkMinMachine is unboxed, so the stored value must be a bool; a null value throws
            // NullReferenceException.
            chkMinMachine = (bool)results["chkMinMachine"];
        }


        /// <summary>
        /// All three entries of the third array are empty, so no parameter of the reconfigure order
        /// carries the "TARGET" mark. The fourth array is empty as well.
        /// </summary>
        [Description("ja", "仮想マシンの再構成",
            new string[] { "vm", "type", "force" },
            new string[] { "再構成する仮想マシン", "再構成種別", "強制フラグ" },
            new string[] { "", "", "" },
            new string[] { },
            "Reconfigure")]
        [Description("en", "Reconfigure the virtual machine.",
            new string[] { "vm", "type", "force" },
            new string[] { "virtual machine to be reconfigured.", "reconfigured type.", "force flag." },
            new string[] { "", "", "" },
            new string[] { },
            "Reconfigure")]
        public static ActionOrder ReconstructVirtualMachineOrder(Guid guid, int index, Machine vm, ReconstructRequestType type, bool force)
        {
            // The ReconstructRequestType value is boxed and stored as an Object parameter. Only
            // force uses ActionParameterType.Bool.
            return new ActionOrder(guid, index, "ReconstructVirtualMachine", PolicyActionType.ActionSequence, null,
                new ActionParameter[]
                    {
                        new ActionParameter(0, "vm", ActionParameterType.Object, vm),
                        new ActionParameter(1, "type", ActionParameterType.Object, type),
                        new ActionParameter(2, "force", ActionParameterType.Bool, force)
                    });
        }

        /// <summary>
        /// Takes a single Machine, not an array, so the "vm" entry must hold one Machine object or
        /// the cast throws.
        /// </summary>
        public static void ReconstructVirtualMachineResult(ActionFrame order, out Machine vm, out ReconstructRequestType type, out bool force)
        {
            Dictionary<string, object> results = order.Parameters;
            vm = (Machine)results["vm"];
            // Unboxing to ReconstructRequestType throws NullReferenceException if the stored value
            // is null, because an enum value cannot be null.
            type = (ReconstructRequestType)results["type"];
            force = (bool)results["force"];
        }

        /// <summary>
        /// Same arrays as ReconstructVirtualMachineOrder, listed ja first.
        /// </summary>
        [Description("ja", "仮想マシンの再構成",
            new string[] { "vm", "type", "force" },
            new string[] { "再構成する仮想マシン", "再構成種別", "強制フラグ" },
            new string[] { "", "", "" },
            new string[] { },
            "Reconfigure")]
        [Description("en", "Reconfigure the virtual machine.",
            new string[] { "vm", "type", "force" },
            new string[] { "virtual machine to be reconfigured.", "reconfigured type.", "force flag." },
            new string[] { "", "", "" },
            new string[] { },
            "Reconfigure")]
        public static Job ReconstructVirtualMachine(Guid guid, EventBase[] eventBase, bool isSync, Machine vm, ReconstructRequestType type, bool force)
        {
            // Invokes at index 0 with vm, type and force in the factory's order.
            return ReconstructVirtualMachineOrder(guid, 0, vm, type, force).Invoke(eventBase, isSync);
        }


        /// <summary>
        /// The parameter names here are upper case, "TARGET_VM" and "MACHINEPROFILE".
        /// SetVirtualMachineResult reads the entries back with exactly this spelling.
        /// </summary>
        [Description("en", "Change the configuration of the virtual machine",
            new string[] { "TARGET_VM", "MACHINEPROFILE" },
            new string[] { "Change the setting information for the virtual machine.", "The machine profile setting information to be changed for the virtual machine." },
            new string[] { "TARGET", ""},
            new string[] { },
            "Reconfigure")]
        [Description("ja", "仮想マシン構成変更",
            new string[] { "TARGET_VM", "MACHINEPROFILE" },
            new string[] { "設定変更する仮想マシン情報", "設定変更するマシンプロファイル情報" },
            new string[] { "TARGET", ""},
            new string[] { },
            "Reconfigure")]
        public static ActionOrder SetVirtualMachineOrder(Guid guid, int index, ZenvoNor.Model.Machine TARGET_VM, ZenvoNor.Model.MachineProfile MACHINEPROFILE)
        {
            // Stores the target machine and the profile to apply as two Object parameters at
            // positions 0 and 1.
            return new ActionOrder(guid, index, "SetVirtualMachine", PolicyActionType.ActionSequence, null,
                new ActionParameter[]
                    {
                        new ActionParameter(0, "TARGET_VM", ActionParameterType.Object, TARGET_VM),
                        new ActionParameter(1, "MACHINEPROFILE", ActionParameterType.Object, MACHINEPROFILE)
                    });
        }

        /// <summary>
        /// Recovers the target machine and the profile by the upper-case keys used in
        /// SetVirtualMachineOrder. A null entry comes back as null, and a missing key throws
        /// KeyNotFoundException.
        /// </summary>
        public static void SetVirtualMachineResult(ActionFrame order, out ZenvoNor.Model.Machine TARGET_VM, out ZenvoNor.Model.MachineProfile MACHINEPROFILE)
        {
            Dictionary<string, object> results = order.Parameters;
            TARGET_VM = (ZenvoNor.Model.Machine)results["TARGET_VM"];
            MACHINEPROFILE = (ZenvoNor.Model.MachineProfile)results["MACHINEPROFILE"];
        }

        /// <summary>
        /// Same metadata as SetVirtualMachineOrder, listed en first.
        /// </summary>
        [Description("en", "Change the configuration of the virtual machine",
            new string[] { "TARGET_VM", "MACHINEPROFILE" },
            new string[] { "Change the setting information for the virtual machine.", "The machine profile setting information to be changed for the virtual machine." },
            new string[] { "TARGET", "" },
            new string[] { },
            "Reconfigure")]
        [Description("ja", "仮想マシン構成変更",
            new string[] { "TARGET_VM", "MACHINEPROFILE" },
            new string[] { "設定変更する仮想マシン情報", "設定変更するマシンプロファイル情報" },
            new string[] { "TARGET", "" },
            new string[] { },
            "Reconfigure")]
        public static Job SetVirtualMachine(Guid guid, EventBase[] eventBase, bool isSync, ZenvoNor.Model.Machine TARGET_VM, ZenvoNor.Model.MachineProfile MACHINEPROFILE)
        {
            // Builds the order at index 0 and invokes it straight away with the caller's events
            // and sync flag.
            return SetVirtualMachineOrder(guid, 0, TARGET_VM, MACHINEPROFILE).Invoke(eventBase, isSync);
        }


        /// <summary>
        /// Only "VM" is marked "TARGET". By the descriptions, "SNAPSHOT" names the snapshot of that
        /// machine to revert to.
        /// </summary>
        [Description("ja", "スナップショット復元",
            new string[] { "VM", "SNAPSHOT" },
            new string[] { "スナップショット操作対象の仮想マシン", "スナップショット操作対象のスナップショット" },
            new string[] { "TARGET", "" },
            new string[] { },
            "Snapshot")]
        [Description("en", "Revert a snapshot",
            new string[] { "VM", "SNAPSHOT" },
            new string[] { "Virtual machine that operates snapshot.", "Snapshot that operates snapshot." },
            new string[] { "TARGET", "" },
            new string[] { },
            "Snapshot")]
        public static ActionOrder RevertSnapshotOrder(Guid guid, int index, ZenvoNor.Model.Machine VM, ZenvoNor.Model.Snapshot SNAPSHOT)
        {
            // Uses the command name "RevertSnapshot", with the machine at position 0 and the
            // snapshot at position 1, both stored as objects.
            return new ActionOrder(guid, index, "RevertSnapshot", PolicyActionType.ActionSequence, null,
                new ActionParameter[]
                    {
                        new ActionParameter(0, "VM", ActionParameterType.Object, VM),
                        new ActionParameter(1, "SNAPSHOT", ActionParameterType.Object, SNAPSHOT)
                    });
        }

        /// <summary>
        /// Both casts pass a stored null through as null. A missing "VM" or "SNAPSHOT" key throws
        /// KeyNotFoundException.
        /// </summary>
        public static void RevertSnapshotResult(ActionFrame order, out ZenvoNor.Model.Machine VM, out ZenvoNor.Model.Snapshot SNAPSHOT)
        {
            Dictionary<string, object> results = order.Parameters;
            VM = (ZenvoNor.Model.Machine)results["VM"];
            SNAPSHOT = (ZenvoNor.Model.Snapshot)results["SNAPSHOT"];
        }

        /// <summary>
        /// Same metadata as RevertSnapshotOrder, listed ja first.
        /// </summary>
        [Description("ja", "スナップショット復元",
            new string[] { "VM", "SNAPSHOT" },
            new string[] { "スナップショット操作対象の仮想マシン", "スナップショット操作対象のスナップショット" },
            new string[] { "TARGET", "" },
            new string[] { },
            "Snapshot")]
        [Description("en", "Revert a snapshot",
            new string[] { "VM", "SNAPSHOT" },
            new string[] { "Virtual machine that operates snapshot.", "Snapshot that operates snapshot." },
            new string[] { "TARGET", "" },
            new string[] { },
            "Snapshot")]
        public static Job RevertSnapshot(Guid guid, EventBase[] eventBase, bool isSync, ZenvoNor.Model.Machine VM, ZenvoNor.Model.Snapshot SNAPSHOT)
        {
            // Uses index 0, then calls Invoke with the caller's events and sync flag.
            return RevertSnapshotOrder(guid, 0, VM, SNAPSHOT).Invoke(eventBase, isSync);
        }


        /// <summary>
        /// This is the only operation in this group whose final string is "None". Its fourth array
        /// lists the three group kinds but not "Machine", and all four third-array entries are
        /// empty.
        /// </summary>
        [Description("en", "Set maintenance status of the machine.",
            new string[] { "machine", "machinestatusmode", "maintenanceowner", "diskmoveoption" },
            new string[] { "Machine", "Status mode", "Maintenance owner", "Disk move option" },
            new string[] { "", "", "", "" },
            new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" },
            "None")]
        [Description("ja", "マシンのメンテナンスステータスを変更",
            new string[] { "machine", "machinestatusmode", "maintenanceowner", "diskmoveoption" },
            new string[] { "マシン", "ステータスモード", "メンテナンス所有者", "ディスク移行オプション" },
            new string[] { "", "", "", "" },
            new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" },
            "None")]
        public static ActionOrder SetMaintenanceStatusOrder(Guid guid, int index, ZenvoNor.Model.Machine machine, ZenvoNor.MachineStatusMode machinestatusmode, ZenvoNor.Model.MaintenanceOwnerSpec[] maintenanceowner, ZenvoNor.DiskMoveOption diskmoveoption)
        {
            // Packs four parameters at positions 0 to 3: the machine, two boxed enum values and an
            // array of MaintenanceOwnerSpec, all stored as Object.
            return new ActionOrder(guid, index, "SetMaintenanceStatus", PolicyActionType.ActionSequence, null,
                new ActionParameter[]
                    {
                        new ActionParameter(0, "machine", ActionParameterType.Object, machine),
                        new ActionParameter(1, "machinestatusmode", ActionParameterType.Object, machinestatusmode),
                        new ActionParameter(2, "maintenanceowner", ActionParameterType.Object, maintenanceowner),
                        new ActionParameter(3, "diskmoveoption", ActionParameterType.Object, diskmoveoption)
                    });
        }

        /// <summary>
        /// Returns four out values in the same order as the factory's arguments.
        /// </summary>
        public static void SetMaintenanceStatusResult(ActionFrame order, out ZenvoNor.Model.Machine machine, out ZenvoNor.MachineStatusMode machinestatusmode, out ZenvoNor.Model.MaintenanceOwnerSpec[] maintenanceowner, out ZenvoNor.DiskMoveOption diskmoveoption)
        {
            Dictionary<string, object> results = order.Parameters;
            machine = (ZenvoNor.Model.Machine)results["machine"];
            // The status mode is unboxed here and the disk move option two lines below, so a null
            // in either entry throws NullReferenceException. The owner array between them is a
            // reference cast and passes null through.
            machinestatusmode = (ZenvoNor.MachineStatusMode)results["machinestatusmode"];
            maintenanceowner = (ZenvoNor.Model.MaintenanceOwnerSpec[])results["maintenanceowner"];
            diskmoveoption = (ZenvoNor.DiskMoveOption)results["diskmoveoption"];
        }

        /// <summary>
        /// Same metadata as SetMaintenanceStatusOrder, listed ja first.
        /// </summary>
        [Description("ja", "マシンのメンテナンスステータスを変更",
            new string[] { "machine", "machinestatusmode", "maintenanceowner", "diskmoveoption" },
            new string[] { "マシン", "ステータスモード", "メンテナンス所有者", "ディスク移行オプション" },
            new string[] { "", "", "", "" },
            new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" },
            "None")]
        [Description("en", "Set maintenance status of the machine.",
            new string[] { "machine", "machinestatusmode", "maintenanceowner", "diskmoveoption" },
            new string[] { "Machine", "Status mode", "Maintenance owner", "Disk move option" },
            new string[] { "", "", "", "" },
            new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" },
            "None")]
        public static Job SetMaintenanceStatus(Guid guid, EventBase[] eventBase, bool isSync, ZenvoNor.Model.Machine machine, ZenvoNor.MachineStatusMode machinestatusmode, ZenvoNor.Model.MaintenanceOwnerSpec[] maintenanceowner, ZenvoNor.DiskMoveOption diskmoveoption)
        {
            // Passes index 0 and all four values in order, then invokes the order with eventBase
            // and isSync.
            return SetMaintenanceStatusOrder(guid, 0, machine, machinestatusmode, maintenanceowner, diskmoveoption).Invoke(eventBase, isSync);
        }

        #endregion
    }
}

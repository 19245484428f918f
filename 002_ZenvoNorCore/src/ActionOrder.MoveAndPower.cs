/*
 * Packs, runs and unpacks the named actions for moving VMs, assigning a machine to a group, and
 * power control of machines and VM servers. Each action comes as a triple. An ...Order factory
 * packs its arguments into an ActionParameter array under a fixed action name. A wrapper of the
 * same name builds that order with index 0 and calls Invoke on it. A ...Result method copies the
 * same names back out of an ActionFrame's Parameters dictionary into ref arguments. The parameter
 * name strings tie the three together, so the Order and Result methods must spell them
 * identically, and the attribute name arrays list them in the same order.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Job実行の要求定義クラス
    /// </summary>
    public partial class ActionOrder
    {
        /// <summary>
        /// Both attributes hold parallel arrays aligned by position: parameter names, one
        /// description per name, a marker array where only the first entry is "TARGET", a further
        /// list, and a closing string. Every array here has eleven entries, matching the eleven
        /// ActionParameter entries below. Adding, removing or reordering a parameter means changing
        /// every array in both languages, on this method and on the MoveMachine wrapper.
        /// </summary>
        [DescriptionAttribute("ja", "VMを移動する",
                new string[] { "targetMachines", "targetManager", "targetDatastore", "doMigrate", "doMove", "doFailover", "autoOn", "migrateWithSuspend", "moveWithShutdown", "moveOnlySystemDisk", "ignorePlacementRule" },
                new string[] { "対象VM", "移動先VMサーバ", "移動先データストア", "Migration", "Storage Migration", "Failover", "移動後電源ON指定", "サスペンド後に移動(Quick Migration)", "停止後に移動(Move)", "拡張ディスク除外指定", "配置制約を無視する" },
                new string[] { "TARGET", "", "", "", "", "", "", "", "", "", ""},
                new string[] { "VM" },
                 "MoveVM")]
        [DescriptionAttribute("en", "Move VM",
                new string[] { "targetMachines", "targetManager", "targetDatastore", "doMigrate", "doMove", "doFailover", "autoOn", "migrateWithSuspend", "moveWithShutdown", "moveOnlySystemDisk", "ignorePlacementRule" },
                new string[] { "Target VM.", "Target VM Server.", "Destination Datastore", "Migration.", "Storage Migration.", "Failover.", "Start up VM after Move.", "Migrate after suspend(Quick Migration).", "Move after shutdown(Move).", "Move excluding the extended disk.", "Ignore placement rules." },
                   new string[] { "TARGET", "", "", "", "", "", "", "", "", "", "" },
                new string[] { "VM" },
                 "MoveVM")]
        public static ActionOrder MoveMachineOrder(Guid guid, int index, Machine[] targetMachines, Manager targetManager, DiskPartition targetDatastore, bool doMigrate, bool doMove, bool doFailover, bool autoOn, bool migrateWithSuspend, bool moveWithShutdown, bool moveOnlySystemDisk, bool ignorePlacementRule)
        {
            // Each factory in this file uses its method name without the Order suffix, so
            // MoveMachineOrder gives "MoveMachine". The attribute's closing string "MoveVM" is a
            // separate value and is not used here.
            string action_type_name = "MoveMachine";
            // Every factory in this file passes ActionSequence here and leaves action_type null.
            PolicyActionType type_name = PolicyActionType.ActionSequence;
            string action_type = null;
            // Each entry pairs a position, a name, a type tag and the value. The index runs 0 to
            // 10 in argument order, and the names are the keys MoveMachineResult reads back. The
            // flags are tagged Bool and the three model references Object. The whole
            // targetMachines array is stored as one Object value, not element by element.
            ActionParameter[] action_parameter = new ActionParameter[]
            {
                new ActionParameter( 0, "targetMachines"      , ActionParameterType.Object, targetMachines)
              , new ActionParameter( 1, "targetManager"       , ActionParameterType.Object, targetManager)
              , new ActionParameter( 2, "targetDatastore"     , ActionParameterType.Object, targetDatastore)
              , new ActionParameter( 3, "doMigrate"           , ActionParameterType.Bool,   doMigrate)
              , new ActionParameter( 4, "doMove"              , ActionParameterType.Bool,   doMove)
              , new ActionParameter( 5, "doFailover"          , ActionParameterType.Bool,   doFailover)
              , new ActionParameter( 6, "autoOn"              , ActionParameterType.Bool,   autoOn)
              , new ActionParameter( 7, "migrateWithSuspend"  , ActionParameterType.Bool,   migrateWithSuspend)
              , new ActionParameter( 8, "moveWithShutdown"    , ActionParameterType.Bool,   moveWithShutdown)
              , new ActionParameter( 9, "moveOnlySystemDisk"  , ActionParameterType.Bool,   moveOnlySystemDisk)
              , new ActionParameter(10, "ignorePlacementRule" , ActionParameterType.Bool,   ignorePlacementRule)
            };
            // The caller's guid and index go straight into the order, and the MoveMachine wrapper
            // always passes 0. No flag is checked against another here, so a combination such as
            // doMigrate and doMove both true reaches the order unchanged.
            return new ActionOrder(guid, index, action_type_name, type_name, action_type, action_parameter);
        }
        /// <summary>
        /// Reverses MoveMachineOrder by filling every ref argument from the frame's Parameters
        /// dictionary. The caller's incoming values are always overwritten; they serve only as
        /// storage.
        /// </summary>
        public static void MoveMachineResult(ActionFrame order, ref Machine[] targetMachines, ref Manager targetManager, ref DiskPartition targetDatastore, ref bool doMigrate, ref bool doMove, ref bool doFailover, ref bool autoOn, ref bool migrateWithSuspend, ref bool moveWithShutdown, ref bool moveOnlySystemDisk, ref bool ignorePlacementRule)
        {
            // Each lookup uses the dictionary indexer, which throws KeyNotFoundException when a
            // name is absent. By then every earlier ref argument has already been overwritten, so
            // a partial failure leaves the caller with mixed old and new values.
            Dictionary<String, Object> param_dictionary = order.Parameters;
            // A plain reference cast: a stored null yields a null array, and a value of another
            // type throws InvalidCastException.
            targetMachines = (Machine[])param_dictionary["targetMachines"];
            targetManager = (Manager)param_dictionary["targetManager"];
            targetDatastore = (DiskPartition)param_dictionary["targetDatastore"];
            // Unboxing to bool throws if the stored value is null or not a boolean. Each flag must
            // therefore be stored as a real bool, as the Bool entries in MoveMachineOrder are.
            doMigrate = (bool)param_dictionary["doMigrate"];
            doMove = (bool)param_dictionary["doMove"];
            doFailover = (bool)param_dictionary["doFailover"];
            autoOn = (bool)param_dictionary["autoOn"];
            migrateWithSuspend = (bool)param_dictionary["migrateWithSuspend"];
            moveWithShutdown = (bool)param_dictionary["moveWithShutdown"];
            moveOnlySystemDisk = (bool)param_dictionary["moveOnlySystemDisk"];
            ignorePlacementRule = (bool)param_dictionary["ignorePlacementRule"];
        }
        /// <summary>
        /// Carries the same Japanese and English attributes as MoveMachineOrder in the other order.
        /// Its arrays describe only the eleven trailing parameters, not guid, eventBase or isSync.
        /// </summary>
        [DescriptionAttribute("en", "Move VM",
                new string[] { "targetMachines", "targetManager", "targetDatastore", "doMigrate", "doMove", "doFailover", "autoOn", "migrateWithSuspend", "moveWithShutdown", "moveOnlySystemDisk", "ignorePlacementRule" },
                new string[] { "Target VM.", "Target VM Server.", "Destination Datastore", "Migration.", "Storage Migration.", "Failover.", "Start up VM after Move.", "Migrate after suspend(Quick Migration).", "Move after shutdown(Move).", "Move excluding the extended disk.", "Ignore placement rules." },
                   new string[] { "TARGET", "", "", "", "", "", "", "", "", "", "" },
                new string[] { "VM" },
                 "MoveVM")]
        [DescriptionAttribute("ja", "VMを移動する",
                new string[] { "targetMachines", "targetManager", "targetDatastore", "doMigrate", "doMove", "doFailover", "autoOn", "migrateWithSuspend", "moveWithShutdown", "moveOnlySystemDisk", "ignorePlacementRule" },
                new string[] { "対象VM", "移動先VMサーバ", "移動先データストア", "Migration", "Storage Migration", "Failover", "移動後電源ON指定", "サスペンド後に移動(Quick Migration)", "停止後に移動(Move)", "拡張ディスク除外指定", "配置制約を無視する" },
                new string[] { "TARGET", "", "", "", "", "", "", "", "", "", ""},
                new string[] { "VM" },
                 "MoveVM")]
        public static Job MoveMachine(Guid guid, EventBase[] eventBase, Boolean isSync, Machine[] targetMachines, Manager targetManager, DiskPartition targetDatastore, bool doMigrate, bool doMove, bool doFailover, bool autoOn, bool migrateWithSuspend, bool moveWithShutdown, bool moveOnlySystemDisk, bool ignorePlacementRule)
        {
            // Builds the order with index 0. A caller needing another index must call
            // MoveMachineOrder directly.
            var order = MoveMachineOrder(guid, 0, targetMachines, targetManager, targetDatastore, doMigrate, doMove, doFailover, autoOn, migrateWithSuspend, moveWithShutdown, moveOnlySystemDisk, ignorePlacementRule);
            // eventBase and isSync pass untouched to Invoke, and its Job is returned as is. None
            // of the flags is read again here.
            return order.Invoke(eventBase, isSync);
        }
        /// <summary>
        /// Four parameters give four entries in every array, and only modelGroup carries "TARGET".
        /// The fifth array holds three strings, and the closing string "Assign" differs from the
        /// action name used below.
        /// </summary>
        [DescriptionAttribute("ja", "マシンをグループに追加する",
                new string[] { "modelGroup", "machine", "serverDefinition", "resourcePoolCompound" },
                new string[] { "マシンを稼動させるグループ", "稼動するマシン", "マシンを稼動させる為のマシン定義", "払い出し元リソースプール" },
                new string[] { "TARGET", "", "", "" },
                new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" },
                 "Assign")]
        [DescriptionAttribute("en", "adding the machine to the group",
                new string[] { "modelGroup", "machine", "serverDefinition", "resourcePoolCompound" },
                new string[] { "The group which works a machine.", "Machine to be run.", "The machine definition for working a machine.", "Resource pool compound." },
                new string[] { "TARGET", "", "", "" },
                new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" },
                 "Assign")]
        public static ActionOrder MoveMasterMachineToGroupOrder(Guid guid, int index, ServerGroup modelGroup, Machine machine, ServerDefinition serverDefinition, ResourcePoolCompound resourcePoolCompound)
        {
            // Built like every other factory here: the method name without the Order suffix,
            // ActionSequence, and a null action_type.
            string action_type_name = "MoveMasterMachineToGroup";
            PolicyActionType type_name = PolicyActionType.ActionSequence;
            string action_type = null;
            // Indices 0 to 3 follow argument order, and every value is tagged Object. These four
            // names are the keys MoveMasterMachineToGroupResult expects.
            ActionParameter[] action_parameter = new ActionParameter[]
            {
                    new ActionParameter(0, "modelGroup", ActionParameterType.Object, modelGroup)
                ,   new ActionParameter(1, "machine", ActionParameterType.Object, machine)
                ,   new ActionParameter(2, "serverDefinition", ActionParameterType.Object, serverDefinition)
                ,   new ActionParameter(3, "resourcePoolCompound", ActionParameterType.Object, resourcePoolCompound)

            };
            // Index comes from the caller; the MoveMasterMachineToGroup wrapper passes 0.
            return new ActionOrder(guid, index, action_type_name, type_name, action_type, action_parameter);
        }
        /// <summary>
        /// Fills all four ref arguments from the frame in declaration order. A missing name throws
        /// KeyNotFoundException after the earlier arguments are already overwritten.
        /// </summary>
        public static void MoveMasterMachineToGroupResult(ActionFrame order, ref ServerGroup modelGroup, ref Machine machine, ref ServerDefinition serverDefinition, ref ResourcePoolCompound resourcePoolCompound)
        {
            // Only reference casts follow, so stored nulls come back as null and no unboxing can
            // fail. The only failures are a missing key or a value of the wrong type.
            Dictionary<String, Object> param_dictionary = order.Parameters;
            modelGroup = (ServerGroup)param_dictionary["modelGroup"];
            machine = (Machine)param_dictionary["machine"];
            serverDefinition = (ServerDefinition)param_dictionary["serverDefinition"];
            resourcePoolCompound = (ResourcePoolCompound)param_dictionary["resourcePoolCompound"];
        }
        /// <summary>
        /// Same attributes as MoveMasterMachineToGroupOrder, English first; the names describe only
        /// the four trailing parameters.
        /// </summary>
        [DescriptionAttribute("en", "adding the machine to the group",
                new string[] { "modelGroup", "machine", "serverDefinition", "resourcePoolCompound" },
                new string[] { "The group which works a machine.", "Machine to be run.", "The machine definition for working a machine.", "Resource pool compound." },
                new string[] { "TARGET", "", "", "" },
                new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" },
                 "Assign")]
        [DescriptionAttribute("ja", "マシンをグループに追加する",
                new string[] { "modelGroup", "machine", "serverDefinition", "resourcePoolCompound" },
                new string[] { "マシンを稼動させるグループ", "稼動するマシン", "マシンを稼動させる為のマシン定義", "払い出し元リソースプール" },
                new string[] { "TARGET", "", "", "" },
                new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" },
                 "Assign")]
        public static Job MoveMasterMachineToGroup(Guid guid, EventBase[] eventBase, Boolean isSync, ServerGroup modelGroup, Machine machine, ServerDefinition serverDefinition, ResourcePoolCompound resourcePoolCompound)
        {
            // Index is fixed at 0, as in every wrapper in this file.
            var order = MoveMasterMachineToGroupOrder(guid, 0, modelGroup, machine, serverDefinition, resourcePoolCompound);
            // Returns the Job that Invoke gives for this order with the caller's eventBase and
            // isSync.
            return order.Invoke(eventBase, isSync);
        }
        /// <summary>
        /// The three machine power actions share one shape: targetMachines marked "TARGET",
        /// targetGroup, an empty fifth array, and a closing string naming the action.
        /// </summary>
        [DescriptionAttribute("en", "Power cycle the machine",
                new string[] { "targetMachines", "targetGroup" },
                new string[] { "Machine to be powercycled.", "The group which has machines that powercycle." },
                new string[] { "TARGET", ""},
                new string[] { },
                 "PowerCycle")]
        [DescriptionAttribute("ja", "マシンをパワーサイクルする",
                new string[] { "targetMachines", "targetGroup" },
                new string[] { "パワーサイクルするマシン", "マシンをパワーサイクルさせるグループ" },
                new string[] { "TARGET", ""},
                new string[] { },
                 "PowerCycle")]
        public static ActionOrder PowerCycleMachineOrder(Guid guid, int index, Machine[] targetMachines, ServerGroup targetGroup)
        {
            // Only this name tells a power cycle order apart from the power off and power on
            // orders. Their parameter lists are identical.
            string action_type_name = "PowerCycleMachine";
            PolicyActionType type_name = PolicyActionType.ActionSequence;
            string action_type = null;
            // targetMachines sits at index 0 and targetGroup at 1, both tagged Object. Neither is
            // inspected here, so either may be null at this point.
            ActionParameter[] action_parameter = new ActionParameter[]
            {
                new ActionParameter(0, "targetMachines", ActionParameterType.Object, targetMachines), 
                new ActionParameter(1, "targetGroup"   , ActionParameterType.Object, targetGroup)
            };
            return new ActionOrder(guid, index, action_type_name, type_name, action_type, action_parameter);
        }
        /// <summary>
        /// Reads both keys from the frame. The action name in the frame is not checked, so any
        /// frame with these two names is accepted, including one built by PowerOffMachineOrder or
        /// PowerOnMachineOrder.
        /// </summary>
        public static void PowerCycleMachineResult(ActionFrame order, ref Machine[] targetMachines, ref ServerGroup targetGroup)
        {
            Dictionary<String, Object> param_dictionary = order.Parameters;
            // Reference cast: null passes through, and a value of another type throws
            // InvalidCastException.
            targetMachines = (Machine[])param_dictionary["targetMachines"];
            targetGroup = (ServerGroup)param_dictionary["targetGroup"];
        }
        /// <summary>
        /// Same attributes as PowerCycleMachineOrder, Japanese first.
        /// </summary>
        [DescriptionAttribute("ja", "マシンをパワーサイクルする",
                new string[] { "targetMachines", "targetGroup" },
                new string[] { "パワーサイクルするマシン", "マシンをパワーサイクルさせるグループ" },
                new string[] { "TARGET", ""},
                new string[] { },
                 "PowerCycle")]
        [DescriptionAttribute("en", "Power cycle the machine",
                new string[] { "targetMachines", "targetGroup" },
                new string[] { "Machine to be powercycled.", "The group which has machines that powercycle." },
                new string[] { "TARGET", ""},
                new string[] { },
                 "PowerCycle")]
        public static Job PowerCycleMachine(Guid guid, EventBase[] eventBase, Boolean isSync, Machine[] targetMachines, ServerGroup targetGroup)
        {
            // Index 0, then Invoke with the caller's eventBase and isSync.
            var order = PowerCycleMachineOrder(guid, 0, targetMachines, targetGroup);
            return order.Invoke(eventBase, isSync);
        }
        /// <summary>
        /// Same shape as the power cycle attributes; only the texts and the closing string
        /// "PowerOff" differ.
        /// </summary>
        [DescriptionAttribute("en", "Power off the machine",
                new string[] { "targetMachines", "targetGroup" },
                new string[] { "Machine to be power off.", "The group which has machines that power off." },
                new string[] { "TARGET", ""},
                new string[] { },
                 "PowerOff")]
        [DescriptionAttribute("ja", "マシンの電源をOFFにする",
                new string[] { "targetMachines", "targetGroup" },
                new string[] { "電源をOFFにするマシン", "電源をOFFにするマシンのグループ" },
                new string[] { "TARGET", ""},
                new string[] { },
                 "PowerOff")]
        public static ActionOrder PowerOffMachineOrder(Guid guid, int index, Machine[] targetMachines, ServerGroup targetGroup)
        {
            // This string is the only thing that sets this order apart from the power cycle and
            // power on orders built with the same two parameters.
            string action_type_name = "PowerOffMachine";
            PolicyActionType type_name = PolicyActionType.ActionSequence;
            string action_type = null;
            ActionParameter[] action_parameter = new ActionParameter[]
            {
                new ActionParameter(0, "targetMachines", ActionParameterType.Object, targetMachines), 
                new ActionParameter(1, "targetGroup"   , ActionParameterType.Object, targetGroup)
            };
            return new ActionOrder(guid, index, action_type_name, type_name, action_type, action_parameter);
        }
        /// <summary>
        /// Identical in body to PowerCycleMachineResult and PowerOnMachineResult; both keys must be
        /// present or KeyNotFoundException is thrown.
        /// </summary>
        public static void PowerOffMachineResult(ActionFrame order, ref Machine[] targetMachines, ref ServerGroup targetGroup)
        {
            Dictionary<String, Object> param_dictionary = order.Parameters;
            targetMachines = (Machine[])param_dictionary["targetMachines"];
            targetGroup = (ServerGroup)param_dictionary["targetGroup"];
        }
        /// <summary>
        /// Same attributes as PowerOffMachineOrder, listed Japanese first.
        /// </summary>
        [DescriptionAttribute("ja", "マシンの電源をOFFにする",
                new string[] { "targetMachines", "targetGroup" },
                new string[] { "電源をOFFにするマシン", "電源をOFFにするマシンのグループ" },
                new string[] { "TARGET", ""},
                new string[] { },
                 "PowerOff")]
        [DescriptionAttribute("en", "Power off the machine",
                new string[] { "targetMachines", "targetGroup" },
                new string[] { "Machine to be power off.", "The group which has machines that power off." },
                new string[] { "TARGET", ""},
                new string[] { },
                 "PowerOff")]
        public static Job PowerOffMachine(Guid guid, EventBase[] eventBase, Boolean isSync, Machine[] targetMachines, ServerGroup targetGroup)
        {
            // Index 0, then Invoke with the caller's eventBase and isSync.
            var order = PowerOffMachineOrder(guid, 0, targetMachines, targetGroup);
            return order.Invoke(eventBase, isSync);
        }
        /// <summary>
        /// Same two-parameter shape as the other power actions, with the closing string "PowerOn".
        /// </summary>
        [DescriptionAttribute("ja", "マシンの電源をONにする",
                new string[] { "targetMachines", "targetGroup" },
                new string[] { "電源をONにするマシン", "電源をONにするマシンのグループ" },
                new string[] { "TARGET", ""},
                new string[] { },
                 "PowerOn")]
        [DescriptionAttribute("en", "Power on the machine",
                new string[] { "targetMachines", "targetGroup" },
                new string[] { "Machine to be power on.", "The group which has machines that power on." },
                new string[] { "TARGET", ""},
                new string[] { },
                 "PowerOn")]
        public static ActionOrder PowerOnMachineOrder(Guid guid, int index, Machine[] targetMachines, ServerGroup targetGroup)
        {
            // Only this string separates a power on order from the power off and power cycle
            // orders.
            string action_type_name = "PowerOnMachine";
            PolicyActionType type_name = PolicyActionType.ActionSequence;
            string action_type = null;
            ActionParameter[] action_parameter = new ActionParameter[]
            {
                new ActionParameter(0, "targetMachines", ActionParameterType.Object, targetMachines), 
                new ActionParameter(1, "targetGroup"   , ActionParameterType.Object, targetGroup)
            };
            return new ActionOrder(guid, index, action_type_name, type_name, action_type, action_parameter);
        }
        /// <summary>
        /// Fills targetMachines then targetGroup. If "targetGroup" is missing, targetMachines has
        /// already been overwritten when the exception is thrown.
        /// </summary>
        public static void PowerOnMachineResult(ActionFrame order, ref Machine[] targetMachines, ref ServerGroup targetGroup)
        {
            Dictionary<String, Object> param_dictionary = order.Parameters;
            targetMachines = (Machine[])param_dictionary["targetMachines"];
            targetGroup = (ServerGroup)param_dictionary["targetGroup"];
        }
        /// <summary>
        /// Same attributes as PowerOnMachineOrder.
        /// </summary>
        [DescriptionAttribute("ja", "マシンの電源をONにする",
                new string[] { "targetMachines", "targetGroup" },
                new string[] { "電源をONにするマシン", "電源をONにするマシンのグループ" },
                new string[] { "TARGET", ""},
                new string[] { },
                 "PowerOn")]
        [DescriptionAttribute("en", "Power on the machine",
                new string[] { "targetMachines", "targetGroup" },
                new string[] { "Machine to be power on.", "The group which has machines that power on." },
                new string[] { "TARGET", ""},
                new string[] { },
                 "PowerOn")]
        public static Job PowerOnMachine(Guid guid, EventBase[] eventBase, Boolean isSync, Machine[] targetMachines, ServerGroup targetGroup)
        {
            // Index 0, then Invoke with the caller's eventBase and isSync.
            var order = PowerOnMachineOrder(guid, 0, targetMachines, targetGroup);
            return order.Invoke(eventBase, isSync);
        }
        /// <summary>
        /// One parameter, sourceMachine, marked "TARGET". The fifth array holds "VMS" and the
        /// closing string is "OptimizedPlacement".
        /// </summary>
        [DescriptionAttribute("ja", "VMサーバのパワーセーブを実行する",
            new string[] { "sourceMachine" },
            new string[] { "対象VMサーバ" },
            new string[] { "TARGET" },
            new string[] { "VMS" },
             "OptimizedPlacement")]
        [DescriptionAttribute("en", "Execute Power Saving for VM Server",
            new string[] { "sourceMachine" },
            new string[] { "Target VM Server." },
            new string[] { "TARGET" },
            new string[] { "VMS" },
             "OptimizedPlacement")]
        public static ActionOrder PowerSaveVMserverOrder(Guid guid, int index, Machine sourceMachine)
        {
            // Spelled with a lower-case "server", unlike the "VMServer" in the two Predictive
            // action names below; keep each exactly as written.
            string action_type_name = "PowerSaveVMserver";
            PolicyActionType type_name = PolicyActionType.ActionSequence;
            string action_type = null;
            // A single Object entry at index 0; its name "sourceMachine" is the only key
            // PowerSaveVMserverResult reads.
            ActionParameter[] action_parameter = new ActionParameter[]
            {
              new ActionParameter( 0, "sourceMachine"      , ActionParameterType.Object, sourceMachine)
            };
            return new ActionOrder(guid, index, action_type_name, type_name, action_type, action_parameter);
        }
        /// <summary>
        /// Fills sourceMachine from the frame: a missing key throws KeyNotFoundException, and a
        /// stored null comes back as null.
        /// </summary>
        public static void PowerSaveVMserverResult(ActionFrame order, ref Machine sourceMachine)
        {
            Dictionary<String, Object> param_dictionary = order.Parameters;
            sourceMachine = (Machine)param_dictionary["sourceMachine"];
        }
        /// <summary>
        /// Same attributes as PowerSaveVMserverOrder, English first.
        /// </summary>
        [DescriptionAttribute("en", "Execute Power Saving for VM Server",
            new string[] { "sourceMachine" },
            new string[] { "Target VM Server." },
            new string[] { "TARGET" },
            new string[] { "VMS" },
             "OptimizedPlacement")]
        [DescriptionAttribute("ja", "VMサーバのパワーセーブを実行する",
            new string[] { "sourceMachine" },
            new string[] { "対象VMサーバ" },
            new string[] { "TARGET" },
            new string[] { "VMS" },
             "OptimizedPlacement")]
        public static Job PowerSaveVMserver(Guid guid, EventBase[] eventBase, Boolean isSync, Machine sourceMachine)
        {
            // Index 0, then Invoke with the caller's eventBase and isSync.
            var order = PowerSaveVMserverOrder(guid, 0, sourceMachine);
            return order.Invoke(eventBase, isSync);
        }
        /// <summary>
        /// The parameter name starts with a capital letter, "TargetMachine", unlike most names in
        /// this file. The attributes, the ActionParameter and the Result lookup all use that exact
        /// spelling.
        /// </summary>
        [DescriptionAttribute("ja", "VMサーバを停止する(予兆)",
             new string[] { "TargetMachine" },
             new string[] { "停止対象VMサーバ" },
             new string[] { "TARGET" },
             new string[] { "VMS" },
              "Shutdown")]
        [DescriptionAttribute("en", "shutting down (predictive) for VM Server",
             new string[] { "TargetMachine" },
             new string[] { "Target VM Server." },
             new string[] { "TARGET" },
             new string[] { "VMS" },
              "Shutdown")]
        public static ActionOrder PredictiveShutdownVMServerOrder(Guid guid, int index, Machine TargetMachine)
        {
            // Same construction as the other factories; the name is used as written.
            string action_type_name = "PredictiveShutdownVMServer";
            PolicyActionType type_name = PolicyActionType.ActionSequence;
            string action_type = null;
            // One Object entry at index 0 holding the VM server machine.
            ActionParameter[] action_parameter = new ActionParameter[]
            {
              new ActionParameter( 0, "TargetMachine"      , ActionParameterType.Object, TargetMachine)
            };
            return new ActionOrder(guid, index, action_type_name, type_name, action_type, action_parameter);
        }
        /// <summary>
        /// Fills TargetMachine from the frame; any other spelling of the key would not be found and
        /// would throw.
        /// </summary>
        public static void PredictiveShutdownVMServerResult(ActionFrame order, ref Machine TargetMachine)
        {
            Dictionary<String, Object> param_dictionary = order.Parameters;
            // Must match the capital-T name given in PredictiveShutdownVMServerOrder.
            TargetMachine = (Machine)param_dictionary["TargetMachine"];
        }
        /// <summary>
        /// Same attributes as PredictiveShutdownVMServerOrder, English first.
        /// </summary>
        [DescriptionAttribute("en", "shutting down (predictive) for VM Server",
             new string[] { "TargetMachine" },
             new string[] { "Target VM Server." },
             new string[] { "TARGET" },
             new string[] { "VMS" },
              "Shutdown")]
        [DescriptionAttribute("ja", "VMサーバを停止する(予兆)",
             new string[] { "TargetMachine" },
             new string[] { "停止対象VMサーバ" },
             new string[] { "TARGET" },
             new string[] { "VMS" },
              "Shutdown")]
        public static Job PredictiveShutdownVMServer(Guid guid, EventBase[] eventBase, Boolean isSync, Machine TargetMachine)
        {
            // Index 0, then Invoke with the caller's eventBase and isSync.
            var order = PredictiveShutdownVMServerOrder(guid, 0, TargetMachine);
            return order.Invoke(eventBase, isSync);
        }
        /// <summary>
        /// One ServerGroup parameter, "TargetVMServerGroup", marked "TARGET", with "VMS" in the
        /// fifth array and the closing string "Startup".
        /// </summary>
        [DescriptionAttribute("ja", "予備VMサーバを起動する",
            new string[] { "TargetVMServerGroup" },
            new string[] { "対象グループ" },
            new string[] { "TARGET" },
            new string[] { "VMS" },
             "Startup")]
        [DescriptionAttribute("en", "refilling reserved VM Server",
            new string[] { "TargetVMServerGroup" },
            new string[] { "Target Group." },
            new string[] { "TARGET" },
            new string[] { "VMS" },
             "Startup")]
        public static ActionOrder PredictiveStartupVMServerOrder(Guid guid, int index, ServerGroup TargetVMServerGroup)
        {
            // The target is a group rather than a machine, unlike the shutdown action above. Its
            // single parameter is the group.
            string action_type_name = "PredictiveStartupVMServer";
            PolicyActionType type_name = PolicyActionType.ActionSequence;
            string action_type = null;
            // A single Object entry at index 0 named "TargetVMServerGroup", the key the Result
            // method reads.
            ActionParameter[] action_parameter = new ActionParameter[]
            {
              new ActionParameter( 0, "TargetVMServerGroup"      , ActionParameterType.Object, TargetVMServerGroup)
            };
            return new ActionOrder(guid, index, action_type_name, type_name, action_type, action_parameter);
        }
        /// <summary>
        /// Fills TargetVMServerGroup from the frame: a missing key throws, and a null value comes
        /// back as null.
        /// </summary>
        public static void PredictiveStartupVMServerResult(ActionFrame order, ref ServerGroup TargetVMServerGroup)
        {
            Dictionary<String, Object> param_dictionary = order.Parameters;
            // A cast to ServerGroup; a stored value of another type throws InvalidCastException.
            TargetVMServerGroup = (ServerGroup)param_dictionary["TargetVMServerGroup"];
        }
        /// <summary>
        /// Same attributes as PredictiveStartupVMServerOrder, Japanese first.
        /// </summary>
        [DescriptionAttribute("ja", "予備VMサーバを起動する",
            new string[] { "TargetVMServerGroup" },
            new string[] { "対象グループ" },
            new string[] { "TARGET" },
            new string[] { "VMS" },
             "Startup")]
        [DescriptionAttribute("en", "refilling reserved VM Server",
            new string[] { "TargetVMServerGroup" },
            new string[] { "Target Group." },
            new string[] { "TARGET" },
            new string[] { "VMS" },
             "Startup")]
        public static Job PredictiveStartupVMServer(Guid guid, EventBase[] eventBase, Boolean isSync, ServerGroup TargetVMServerGroup)
        {
            // Index 0, then Invoke with the caller's eventBase and isSync; the Job is returned
            // unchanged.
            var order = PredictiveStartupVMServerOrder(guid, 0, TargetVMServerGroup);
            return order.Invoke(eventBase, isSync);
        }
    }
}

/*
 * Packages machine and infrastructure actions as ActionOrder objects: each builder names an action
 * by string, marks it PolicyActionType.ActionSequence, and attaches an ordered array of named
 * ActionParameters holding the caller's arguments. Apart from ShutdownMachine, each action here
 * has three static members that share one set of parameter names. An ...Order method only builds
 * the order, at an index the caller supplies. A method named after the action builds it with index
 * 0 and passes it straight to Invoke. A ...Result method reads the same names back out of an
 * ActionFrame's Parameters dictionary into ref arguments.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZenvoNor.Core;
using ZenvoNor;
using ZenvoNor.Model;



namespace ZenvoNor.Core
{
    public partial class ActionOrder
    {
        /// <summary>
        /// Builds and immediately invokes the ShutdownMachine action; unlike the other actions, it
        /// has no separate Order builder or Result reader here. The two DescriptionAttribute lines
        /// carry the same metadata for a Japanese and an English culture: parameter names matching
        /// the ActionParameter names below, a text for each parameter, a marker array that flags
        /// only targetMachines as TARGET, the listed object kinds, and a category string.
        /// </summary>
        [DescriptionAttribute("ja", "マシンを停止する", new string[] { "targetMachines", "targetGroup", "chkMinMachine" }, new string[] { "停止するマシン", "マシンを停止させるグループ", "最低稼動台数チェック" }, new string[] { "TARGET", "", "" }, new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" }, "Shutdown")]
        [DescriptionAttribute("en", "shutting down the machine", new string[] { "targetMachines", "targetGroup", "chkMinMachine" }, new string[] { "Machine to be shut down.", "The group which has machines that shut down.", "Check minimum count of running machine.." }, new string[] { "TARGET", "", "" }, new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" }, "Shutdown")]
        public static Job ShutdownMachine(Guid guid, EventBase[] eventBase, bool isSync, Machine[] targetMachines, ServerGroup targetGroup, Boolean chkMinMachine)
        {
            // The ...Order builders take their index from the caller, but the direct-invoke forms
            // fix it at 0. Ordinals 0, 1 and 2 follow the method's parameter order. chkMinMachine
            // is tagged Bool, while the machine array and the group are tagged Object.
            ActionOrder order = new ActionOrder(guid, 0, "ShutdownMachine", PolicyActionType.ActionSequence, null,
                    new ActionParameter[]{
                                         new ActionParameter(0, "targetMachines", ActionParameterType.Object, targetMachines),
                                         new ActionParameter(1, "targetGroup", ActionParameterType.Object, targetGroup),
                                         new ActionParameter(2, "chkMinMachine", ActionParameterType.Bool, chkMinMachine)
            });
            // Invoke receives the triggering events and the isSync flag, and the Job it returns is
            // passed back unchanged without being inspected here.
            return order.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// Builds a StartupAtScaleOut order at the caller-given index without running it; its only
        /// parameter is the group, stored under the key serverGroup.
        /// </summary>
        [DescriptionAttribute("ja", "マシンを起動する", new string[] { "serverGroup" }, new string[] { "マシンが稼動しているグループ" }, new string[] { "TARGET" }, new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" }, "Startup")]
        [DescriptionAttribute("en", "starting up the machine", new string[] { "serverGroup" }, new string[] { "The group in which the machine is running." }, new string[] { "TARGET" }, new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" }, "Startup")]
        public static ActionOrder StartupAtScaleOutOrder(Guid guid, int index, ServerGroup serverGroup)
        {
            return new ActionOrder(guid, index, "StartupAtScaleOut", PolicyActionType.ActionSequence, null,
                    new ActionParameter[]{
                                         new ActionParameter(0, "serverGroup", ActionParameterType.Object, serverGroup)
            });
        }
        /// <summary>
        /// Reads serverGroup back out of a frame whose parameters were built by
        /// StartupAtScaleOutOrder or StartupAtScaleOut. The key must match the name used there
        /// exactly, because the Dictionary indexer throws KeyNotFoundException for a missing key.
        /// </summary>
        public static void StartupAtScaleOutResult(ActionFrame order, 
            ref ServerGroup serverGroup)
        {
            // Parameters is read from the ActionFrame passed in, not from an ActionOrder, so every
            // Result reader works on whatever frame the caller supplies.
            Dictionary<string, object> parameters = order.Parameters;
            // The explicit cast throws InvalidCastException if the stored object is not a
            // ServerGroup; a null entry simply yields null.
            serverGroup = (ServerGroup)parameters["serverGroup"];
        }
        /// <summary>
        /// Direct-run counterpart of StartupAtScaleOutOrder: it uses the same action name and
        /// single parameter, fixes the index at 0, and invokes the order at once.
        /// </summary>
        [DescriptionAttribute("en", "starting up the machine", new string[] { "serverGroup" }, new string[] { "The group in which the machine is running." }, new string[] { "TARGET" }, new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" }, "Startup")]
        [DescriptionAttribute("ja", "マシンを起動する", new string[] { "serverGroup" }, new string[] { "マシンが稼動しているグループ" }, new string[] { "TARGET" }, new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" }, "Startup")]
        public static Job StartupAtScaleOut(Guid guid, EventBase[] eventBase, bool isSync, ServerGroup serverGroup)
        {
            ActionOrder order = new ActionOrder(guid, 0, "StartupAtScaleOut", PolicyActionType.ActionSequence, null,
                    new ActionParameter[]{
                                         new ActionParameter(0, "serverGroup", ActionParameterType.Object, serverGroup)
            });
            return order.Invoke(eventBase, isSync);
        }


        /// <summary>
        /// Builder for StartupMachine at a caller-given index. Unlike ShutdownMachine and
        /// SuspendMachine, its third parameter is IsQuick rather than chkMinMachine, so
        /// StartupMachineResult has to look up that key.
        /// </summary>
        [DescriptionAttribute("ja", "マシンを起動する", new string[] { "targetMachines", "targetGroup", "IsQuick" }, new string[] { "起動するマシン", "マシンを起動させるグループ", "クイックオプションフラグ" }, new string[] { "TARGET", "", "" }, new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" }, "Startup")]
        [DescriptionAttribute("en", "starting up the machine", new string[] { "targetMachines", "targetGroup", "IsQuick" }, new string[] { "Machine to be started up.", "The group which has machines that start up.", "Quick option flag" }, new string[] { "TARGET", "", "" }, new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" }, "Startup")]
        public static ActionOrder StartupMachineOrder(Guid guid, int index, Machine[] targetMachines, ServerGroup targetGroup, Boolean IsQuick)
        {
            // The machines array, the target group and the quick flag are stored at ordinals 0 to
            // 2, and IsQuick is the only one of them tagged Bool.
            return new ActionOrder(guid, index, "StartupMachine", PolicyActionType.ActionSequence, null,                    new ActionParameter[]{
                                         new ActionParameter(0, "targetMachines", ActionParameterType.Object, targetMachines),
                                         new ActionParameter(1, "targetGroup", ActionParameterType.Object, targetGroup),
                                         new ActionParameter(2, "IsQuick", ActionParameterType.Bool, IsQuick)
            });
        }
        /// <summary>
        /// Copies the three StartupMachine values out of the frame into the caller's ref variables,
        /// overwriting them; the values those variables held on entry are never read.
        /// </summary>
        public static void StartupMachineResult(ActionFrame order, 
            ref Machine[] targetMachines, 
            ref ServerGroup targetGroup,
            ref Boolean IsQuick)
        {
            Dictionary<string, object> parameters = order.Parameters;
            targetMachines = (Machine[])parameters["targetMachines"];
            targetGroup = (ServerGroup)parameters["targetGroup"];
            // Unboxing with (bool) needs a boxed Boolean under IsQuick: a null entry throws
            // NullReferenceException and any other boxed type throws InvalidCastException. The
            // reference casts above, by contrast, let null through.
            IsQuick = (bool)parameters["IsQuick"];
        }

        /// <summary>
        /// Runs StartupMachine directly at index 0, using the same three parameter names as
        /// StartupMachineOrder, so StartupMachineResult can read a frame built by either method.
        /// </summary>
        [DescriptionAttribute("en", "starting up the machine", new string[] { "targetMachines", "targetGroup", "IsQuick" }, new string[] { "Machine to be started up.", "The group which has machines that start up.", "Quick option flag" }, new string[] { "TARGET", "", "" }, new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" }, "Startup")]
        [DescriptionAttribute("ja", "マシンを起動する", new string[] { "targetMachines", "targetGroup", "IsQuick" }, new string[] { "起動するマシン", "マシンを起動させるグループ", "クイックオプションフラグ" }, new string[] { "TARGET", "", "" }, new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" }, "Startup")]
        public static Job StartupMachine(Guid guid, EventBase[] eventBase, bool isSync, Machine[] targetMachines, ServerGroup targetGroup, Boolean IsQuick)
        {
            ActionOrder order = new ActionOrder(guid, 0, "StartupMachine", PolicyActionType.ActionSequence, null,
                    new ActionParameter[]{
                                         new ActionParameter(0, "targetMachines", ActionParameterType.Object, targetMachines),
                                         new ActionParameter(1, "targetGroup", ActionParameterType.Object, targetGroup),
                                         new ActionParameter(2, "IsQuick", ActionParameterType.Bool, IsQuick)
            });
            return order.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// Builds a SuspendAtScaleIn order that holds only the group. It has the same shape as
        /// StartupAtScaleOutOrder, and at this layer only the action name string differs.
        /// </summary>
        [DescriptionAttribute("ja", "マシンをサスペンド状態にする", new string[] { "serverGroup" }, new string[] { "マシンが稼動しているグループ" }, new string[] { "TARGET" }, new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" }, "Suspend")]
        [DescriptionAttribute("en", "suspending the machine", new string[] { "serverGroup" }, new string[] { "The group in which the machine is running." }, new string[] { "TARGET" }, new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" }, "Suspend")]
        public static ActionOrder SuspendAtScaleInOrder(Guid guid, int index, ServerGroup serverGroup)
        {
            return new ActionOrder(guid, index, "SuspendAtScaleIn", PolicyActionType.ActionSequence, null,
                    new ActionParameter[]{
                                         new ActionParameter(0, "serverGroup", ActionParameterType.Object, serverGroup)
            });
        }
        /// <summary>
        /// Reverse of SuspendAtScaleInOrder: looks up serverGroup in the frame's Parameters and
        /// casts it, which throws if the key is absent or holds another type.
        /// </summary>
        public static void SuspendAtScaleInResult(ActionFrame order, 
            ref ServerGroup serverGroup)
        {
            Dictionary<string, object> parameters = order.Parameters;
            serverGroup = (ServerGroup)parameters["serverGroup"];
        }


        /// <summary>
        /// Direct-run form of SuspendAtScaleIn: builds the order at index 0 and invokes it
        /// immediately.
        /// </summary>
        [DescriptionAttribute("ja", "マシンをサスペンド状態にする", new string[] { "serverGroup" }, new string[] { "マシンが稼動しているグループ" }, new string[] { "TARGET" }, new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" }, "Suspend")]
        [DescriptionAttribute("en", "suspending the machine", new string[] { "serverGroup" }, new string[] { "The group in which the machine is running." }, new string[] { "TARGET" }, new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" }, "Suspend")]
        public static Job SuspendAtScaleIn(Guid guid, EventBase[] eventBase, bool isSync, ServerGroup serverGroup)
        {
            ActionOrder order = new ActionOrder(guid, 0, "SuspendAtScaleIn", PolicyActionType.ActionSequence, null,
                    new ActionParameter[]{
                                         new ActionParameter(0, "serverGroup", ActionParameterType.Object, serverGroup)
            });
            return order.Invoke(eventBase, isSync);
        }


        /// <summary>
        /// Builder for SuspendMachine; its parameter names, ordinals and types match
        /// ShutdownMachine's one for one, and only the action name differs.
        /// </summary>
        [DescriptionAttribute("en", "suspending the machine", new string[] { "targetMachines", "targetGroup", "chkMinMachine" }, new string[] { "The machine to suspend.", "The group which has machines that suspend.", "Check minimum count of running machine." }, new string[] { "TARGET", "", "" }, new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" }, "Suspend")]
        [DescriptionAttribute("ja", "マシンをサスペンド状態にする", new string[] { "targetMachines", "targetGroup", "chkMinMachine" }, new string[] { "サスペンドするマシン", "マシンをサスペンドさせるグループ", "最低稼動台数チェック" }, new string[] { "TARGET", "", "" }, new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" }, "Suspend")]
        public static ActionOrder SuspendMachineOrder(Guid guid, int index, Machine[] targetMachines, ServerGroup targetGroup, Boolean chkMinMachine)
        {
            return new ActionOrder(guid, index, "SuspendMachine", PolicyActionType.ActionSequence, null,
                    new ActionParameter[]{
                                         new ActionParameter(0, "targetMachines", ActionParameterType.Object, targetMachines),
                                         new ActionParameter(1, "targetGroup", ActionParameterType.Object, targetGroup),
                                         new ActionParameter(2, "chkMinMachine", ActionParameterType.Bool, chkMinMachine)
            });
        }
        /// <summary>
        /// Reads the SuspendMachine values back by name. A null under chkMinMachine throws
        /// NullReferenceException when unboxed, while nulls under targetMachines or targetGroup
        /// pass through as null.
        /// </summary>
        public static void SuspendMachineResult(ActionFrame order, 
            ref Machine[] targetMachines, 
            ref ServerGroup targetGroup, 
            ref Boolean chkMinMachine)
        {
            Dictionary<string, object> parameters = order.Parameters;
            targetMachines = (Machine[])parameters["targetMachines"];
            targetGroup = (ServerGroup)parameters["targetGroup"];
            chkMinMachine = (bool)parameters["chkMinMachine"];
        }

        /// <summary>
        /// Direct-run form of SuspendMachine at index 0, using the same names that
        /// SuspendMachineResult looks up.
        /// </summary>
        [DescriptionAttribute("en", "suspending the machine", new string[] { "targetMachines", "targetGroup", "chkMinMachine" }, new string[] { "The machine to suspend.", "The group which has machines that suspend.", "Check minimum count of running machine." }, new string[] { "TARGET", "", "" }, new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" }, "Suspend")]
        [DescriptionAttribute("ja", "マシンをサスペンド状態にする", new string[] { "targetMachines", "targetGroup", "chkMinMachine" }, new string[] { "サスペンドするマシン", "マシンをサスペンドさせるグループ", "最低稼動台数チェック" }, new string[] { "TARGET", "", "" }, new string[] { "Machine", "PhysicalGroup", "VMSGroup", "VMGroup" }, "Suspend")]
        public static Job SuspendMachine(Guid guid, EventBase[] eventBase, bool isSync, Machine[] targetMachines, ServerGroup targetGroup, Boolean chkMinMachine)
        {
            ActionOrder order = new ActionOrder(guid, 0, "SuspendMachine", PolicyActionType.ActionSequence, null,
                    new ActionParameter[]{
                                         new ActionParameter(0, "targetMachines", ActionParameterType.Object, targetMachines),
                                         new ActionParameter(1, "targetGroup", ActionParameterType.Object, targetGroup),
                                         new ActionParameter(2, "chkMinMachine", ActionParameterType.Bool, chkMinMachine)
            });
            return order.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// Builder for TakeOverMachine, which pairs a source machine with a destination machine.
        /// Its attributes list only Physical as the applicable kind, and only sourceMachine carries
        /// the TARGET marker.
        /// </summary>
        [DescriptionAttribute("ja", "指定されたマシンを待機マシンと交換する", new string[] { "sourceMachine", "destinationMachine", "IsSafePowerOff" }, new string[] { "交換元のマシン", "交換先のマシン", "電源Offの前にシャットダウンする" }, new string[] { "TARGET", "", "" }, new string[] { "Physical" }, "Replace")]
        [DescriptionAttribute("en", "replacing the specified machine to standby machine", new string[] { "sourceMachine", "destinationMachine", "IsSafePowerOff" }, new string[] { "Source machine.", "Destination machine.", "shutdown before Power Off." }, new string[] { "TARGET", "", "" }, new string[] { "Physical" }, "Replace")]
        public static ActionOrder TakeOverMachineOrder(Guid guid, int index, Machine sourceMachine, Machine destinationMachine, Boolean IsSafePowerOff)
        {
            // Ordinals 0 and 1 hold the two machines as Object and ordinal 2 holds IsSafePowerOff
            // as Bool; no vmActiveMachines parameter is created by either TakeOverMachine builder.
            return new ActionOrder(guid, index, "TakeOverMachine", PolicyActionType.ActionSequence, null,
                    new ActionParameter[]{
                                         new ActionParameter(0, "sourceMachine", ActionParameterType.Object, sourceMachine)
                                         ,new ActionParameter(1, "destinationMachine", ActionParameterType.Object, destinationMachine),
                                         new ActionParameter(2, "IsSafePowerOff", ActionParameterType.Bool, IsSafePowerOff)
            });
        }
        /// <summary>
        /// Reads the three TakeOverMachine inputs plus a fourth value, vmActiveMachines, which
        /// neither builder in this class adds. The indexer throws KeyNotFoundException unless that
        /// key is present in the frame's Parameters by the time this reader runs.
        /// </summary>
        public static void TakeOverMachineResult(ActionFrame order, 
            ref Machine sourceMachine, 
            ref Machine destinationMachine, 
            ref Boolean IsSafePowerOff,
            out Machine[] vmActiveMachines)
        {
            Dictionary<string, object> parameters = order.Parameters;
            // Here sourceMachine and destinationMachine are single Machine objects, not the
            // Machine arrays used by the startup, shutdown and suspend actions.
            sourceMachine = (Machine)parameters["sourceMachine"];
            destinationMachine = (Machine)parameters["destinationMachine"];
            IsSafePowerOff = (bool)parameters["IsSafePowerOff"];
            // A null entry leaves vmActiveMachines null; otherwise the stored object is cast to
            // Machine[]. C# requires the out parameter to be assigned on both branches before the
            // method returns, and each branch does so.
            if (parameters["vmActiveMachines"] == null)
            {
                vmActiveMachines = null;
            }
            else
            {
                vmActiveMachines = (Machine[])parameters["vmActiveMachines"];
            }
        }

        /// <summary>
        /// Direct-run form of TakeOverMachine: same three parameters, index 0, invoked at once.
        /// </summary>
        [DescriptionAttribute("en", "replacing the specified machine to standby machine", new string[] { "sourceMachine", "destinationMachine", "IsSafePowerOff" }, new string[] { "Source machine.", "Destination machine.", "shutdown before Power Off." }, new string[] { "TARGET", "", "" }, new string[] { "Physical" }, "Replace")]
        [DescriptionAttribute("ja", "指定されたマシンを待機マシンと交換する", new string[] { "sourceMachine", "destinationMachine", "IsSafePowerOff" }, new string[] { "交換元のマシン", "交換先のマシン", "電源Offの前にシャットダウンする" }, new string[] { "TARGET", "", "" }, new string[] { "Physical" }, "Replace")]
        public static Job TakeOverMachine(Guid guid, EventBase[] eventBase, bool isSync, Machine sourceMachine, Machine destinationMachine, Boolean IsSafePowerOff)
        {
            ActionOrder order = new ActionOrder(guid, 0, "TakeOverMachine", PolicyActionType.ActionSequence, null,
                    new ActionParameter[]{
                                         new ActionParameter(0, "sourceMachine", ActionParameterType.Object, sourceMachine)
                                         ,new ActionParameter(1, "destinationMachine", ActionParameterType.Object, destinationMachine),
                                         new ActionParameter(2, "IsSafePowerOff", ActionParameterType.Bool, IsSafePowerOff)
            });
            return order.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// Builder for WaitForJobComplete, carrying a machine and a JobReference. Neither parameter
        /// carries the TARGET marker, and VMGroup is the only kind its attributes list.
        /// </summary>
        [DescriptionAttribute("ja", "ジョブ完了待ち", new string[] { "machine", "reference" }, new string[] { "マシン", "ジョブ参照" }, new string[] { "", "" }, new string[] { "VMGroup" }, "Create")]
        [DescriptionAttribute("en", "Wait for completing the job", new string[] { "machine", "reference" }, new string[] { "Machine", "Job reference" }, new string[] { "", "" }, new string[] { "VMGroup" }, "Create")]
        public static ActionOrder WaitForJobCompleteOrder(Guid guid, int index, Machine machine, JobReference reference)
        {
            return new ActionOrder(guid, index, "WaitForJobComplete", PolicyActionType.ActionSequence, null,
                    new ActionParameter[]{
                                         new ActionParameter(0, "machine", ActionParameterType.Object, machine)
                                         ,new ActionParameter(1, "reference", ActionParameterType.Object, reference)
            });
        }
        /// <summary>
        /// Reads machine and reference back by name. Both are reference-type casts, so null entries
        /// pass through, and only a missing key or a wrong stored type throws.
        /// </summary>
        public static void WaitForJobCompleteResult(ActionFrame order, 
            ref Machine machine, 
            ref JobReference reference)
        {
            Dictionary<string, object> parameters = order.Parameters;
            machine = (Machine)parameters["machine"];
            reference = (JobReference)parameters["reference"];
        }

        /// <summary>
        /// Direct-run form of WaitForJobComplete at index 0; the JobReference is attached as an
        /// Object parameter and handed to Invoke unchanged.
        /// </summary>
        [DescriptionAttribute("en", "Wait for completing the job", new string[] { "machine", "reference" }, new string[] { "Machine", "Job reference" }, new string[] { "", "" }, new string[] { "VMGroup" }, "Create")]
        [DescriptionAttribute("ja", "ジョブ完了待ち", new string[] { "machine", "reference" }, new string[] { "マシン", "ジョブ参照" }, new string[] { "", "" }, new string[] { "VMGroup" }, "Create")]
        public static Job WaitForJobComplete(Guid guid, EventBase[] eventBase, bool isSync, Machine machine, JobReference reference)
        {
            ActionOrder order = new ActionOrder(guid, 0, "WaitForJobComplete", PolicyActionType.ActionSequence, null,
                    new ActionParameter[]{
                                         new ActionParameter(0, "machine", ActionParameterType.Object, machine)
                                         , new ActionParameter(1, "reference", ActionParameterType.Object, reference)
            });
            return order.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// Builder for AcquireTransferFile. It has a single ja-JP attribute whose description and
        /// kind arrays are empty, and both of its parameters are marked None.
        /// </summary>
        [DescriptionAttribute("ja-JP", "ファイル転送のための情報を取得する", new string[] { "ticket", "contents" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static ActionOrder AcquireTransferFileOrder(Guid guid, int index, String ticket, DirectoryContents contents)
        {


            // ticket is the only parameter in this class tagged ActionParameterType.String;
            // contents is tagged Object.
            return new ActionOrder(guid, index, "AcquireTransferFile", PolicyActionType.ActionSequence, null,
                    new ActionParameter[]{
                        new ActionParameter(0, "ticket", ActionParameterType.String, ticket)
                        ,new ActionParameter(1, "contents", ActionParameterType.Object, contents)
            });
        }
        /// <summary>
        /// Reverse of the AcquireTransferFile builders: reads ticket and contents by name into the
        /// ref variables.
        /// </summary>
        public static void AcquireTransferFileResult(ActionFrame order, 
            ref String ticket, 
            ref DirectoryContents contents)
        {
            Dictionary<string, object> parameters = order.Parameters;
            // The cast to String lets a null entry through as null, but it throws
            // InvalidCastException if some other type was stored under ticket.
            ticket = (String)parameters["ticket"];
            contents = (DirectoryContents)parameters["contents"];
        }
        /// <summary>
        /// Direct-run form of AcquireTransferFile: builds the order at index 0 and invokes it
        /// immediately.
        /// </summary>
        [DescriptionAttribute("ja-JP", "ファイル転送のための情報を取得する", new string[] { "ticket", "contents" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static Job AcquireTransferFile(Guid guid, EventBase[] eventBase, bool isSync, String ticket, DirectoryContents contents)
        {
            ActionOrder order = new ActionOrder(guid, 0, "AcquireTransferFile", PolicyActionType.ActionSequence, null,

                     new ActionParameter[]{
                        new ActionParameter(0, "ticket", ActionParameterType.String, ticket)
                        ,new ActionParameter(1, "contents", ActionParameterType.Object, contents)
            });
            return order.Invoke(eventBase, isSync);
        }

        #region #_90762 Start DC追加処理

        /// <summary>
        /// Builder for AddDataCenter, carrying a PhysicalGroup and a Manager. The parameter name
        /// target_manager contains an underscore, and AddDataCenterResult must use it exactly as
        /// written.
        /// </summary>
        [DescriptionAttribute("ja-JP", "Datacenter追加", new string[] { "datacenter", "target_manager" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static ActionOrder AddDataCenterOrder(Guid guid, int index, PhysicalGroup datacenter, Manager target_manager)
        {
            return new ActionOrder(guid, index, "AddDataCenter", PolicyActionType.ActionSequence, null,
                    new ActionParameter[]{
                                         new ActionParameter(0, "datacenter", ActionParameterType.Object, datacenter),
                                         new ActionParameter(1, "target_manager", ActionParameterType.Object, target_manager)
            });
        }
        /// <summary>
        /// Copies datacenter and target_manager out of the frame; both are reference casts, so null
        /// entries pass through.
        /// </summary>
        public static void AddDataCenterResult(ActionFrame order, 
            ref PhysicalGroup datacenter, 
            ref Manager target_manager)
        {
            Dictionary<string, object> parameters = order.Parameters;
            datacenter = (PhysicalGroup)parameters["datacenter"];
            target_manager = (Manager)parameters["target_manager"];
        }

        /// <summary>
        /// Direct-run form of AddDataCenter at index 0, using the same two parameter names as
        /// AddDataCenterOrder.
        /// </summary>
        [DescriptionAttribute("ja-JP", "Datacenter追加", new string[] { "datacenter", "target_manager" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static Job AddDataCenter(Guid guid, EventBase[] eventBase, bool isSync, PhysicalGroup datacenter, Manager target_manager)
        {
            ActionOrder order = new ActionOrder(guid, 0, "AddDataCenter", PolicyActionType.ActionSequence, null,
                    new ActionParameter[]{
                                         new ActionParameter(0, "datacenter", ActionParameterType.Object, datacenter),
                                         new ActionParameter(1, "target_manager", ActionParameterType.Object, target_manager)
            });
            return order.Invoke(eventBase, isSync);

        }
        #endregion #_90762 End

        #region #_90763 Start DiskArray追加処理

        /// <summary>
        /// Builder for AddDiskArray. Here the Manager comes first at ordinal 0 and the DiskArray
        /// second at ordinal 1, the reverse of AddDataCenter, which puts the group first and the
        /// manager second.
        /// </summary>
        [DescriptionAttribute("ja-JP", "ディスクアレイの追加", new string[] { "manager", "diskArray" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static ActionOrder AddDiskArrayOrder(Guid guid, int index, Manager manager, DiskArray diskArray)
        {
            return new ActionOrder(guid, index, "AddDiskArray", PolicyActionType.ActionSequence, null,
                    new ActionParameter[]{
                                         new ActionParameter(0, "manager", ActionParameterType.Object, manager),
                                         new ActionParameter(1, "diskArray", ActionParameterType.Object, diskArray)
            });
        }
        /// <summary>
        /// Reads manager and diskArray back by key. Because the lookup is by name, the ordinals the
        /// builders assigned play no part in what this reader finds.
        /// </summary>
        public static void AddDiskArrayResult(ActionFrame order,
            ref Manager manager,
            ref DiskArray diskArray)
        {
            Dictionary<string, object> parameters = order.Parameters;
            manager = (Manager)parameters["manager"];
            diskArray = (DiskArray)parameters["diskArray"];
        }

        /// <summary>
        /// Direct-run form of AddDiskArray at index 0, with the same parameter order as
        /// AddDiskArrayOrder.
        /// </summary>
        [DescriptionAttribute("ja-JP", "ディスクアレイの追加", new string[] { "manager", "diskArray" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static Job AddDiskArray(Guid guid, EventBase[] eventBase, bool isSync, Manager manager, DiskArray diskArray)
        {
            ActionOrder order = new ActionOrder(guid, 0, "AddDiskArray", PolicyActionType.ActionSequence, null,
                    new ActionParameter[]{
                                         new ActionParameter(0, "manager", ActionParameterType.Object, manager),
                                         new ActionParameter(1, "diskArray", ActionParameterType.Object, diskArray)
            });
            return order.Invoke(eventBase, isSync);

        }
        #endregion #_90763 End

        #region #_93353 Start マネージャ登録

        /// <summary>
        /// Builder for AddManager with one parameter whose name, Manager, is capitalised like the
        /// C# parameter; AddManagerResult looks up that same capitalised key.
        /// </summary>
        [DescriptionAttribute("ja-JP", "マネージャの登録", new string[] { "Manager" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static ActionOrder AddManagerOrder(Guid guid, int index, Manager Manager)
        {
            return new ActionOrder(guid, index, "AddManager", PolicyActionType.ActionSequence, null,
                    new ActionParameter[]{
                                         new ActionParameter(0, "Manager", ActionParameterType.Object, Manager)
            });
        }
        /// <summary>
        /// Assigns the stored object to the ref argument. The parameter shares its name with the
        /// Manager type, so in the cast the name means the type and on the left it means the
        /// variable.
        /// </summary>
        public static void AddManagerResult(ActionFrame order,
            ref Manager Manager)
        {
            Dictionary<string, object> parameters = order.Parameters;
            Manager = (Manager)parameters["Manager"];
        }

        /// <summary>
        /// Direct-run form of AddManager at index 0; the Job it returns comes straight from Invoke.
        /// </summary>
        [DescriptionAttribute("ja-JP", "マネージャの登録", new string[] { "Manager" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static Job AddManager(Guid guid, EventBase[] eventBase, bool isSync, Manager Manager)
        {
            ActionOrder order = new ActionOrder(guid, 0, "AddManager", PolicyActionType.ActionSequence, null,
                    new ActionParameter[]{
                                         new ActionParameter(0, "Manager", ActionParameterType.Object, Manager)
            });
            return order.Invoke(eventBase, isSync);

        }
        #endregion #_93353 End
    }
}

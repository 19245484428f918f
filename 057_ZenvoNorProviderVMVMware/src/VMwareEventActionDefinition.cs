namespace ZenvoNor.Provider.VM.VMware
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Xml.Serialization;
    using VimApi;

    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [Serializable]
    public partial class VMwareEventActionDefinition : VMwareEventActionDefinitionBase {
    #region Field

        private bool isSyncField;

    #endregion Field

        [XmlAttributeAttribute()]
        public bool IsSync {
            get { return isSyncField; }
            set { isSyncField = value; }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class GetPhysicalByLogical : VMwareEventActionBase {
            internal override string Name { get { return "GetPhysicalByLogical"; } }


            protected override void Init(VMwareEventActionSpec spec) {
                CheckEventActionSpec(spec);
            }

            protected override void CheckEventActionSpec(VMwareEventActionSpec spec) {
                base.CheckEventActionSpec(spec);
                if (!(spec.Target.Object is Model.Machine)) {
                    throw new ArgumentException("Target.Object");
                }
            }

            protected override void InvokeImpl() {
                var machine = Spec.Target.Object as Model.Machine;
                if (machine.IsLogical()) {
                    Spec.Target.RelatedObject = machine.GetPhysicalByLogical();
                }
            }

            internal override VMwareEventActionBase Clone() {
                return new GetPhysicalByLogical();
            }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class LockCmdbRelatedObject : VMwareEventActionBase {
            const string OPTION_PARAM_NOTFOUND = "NotFound";

            string notFoundAction;
            Reservation reservation;
            CmdbReservation cmdbLock;

            internal override string Name { get { return "LockCmdbRelatedObject"; } }


            protected override void Init(VMwareEventActionSpec spec) {
                CheckEventActionSpec(spec);
            }

            protected override void CheckEventActionSpec(VMwareEventActionSpec spec) {
                base.CheckEventActionSpec(spec);
                notFoundAction = FindParameterByName(OPTION_PARAM_NOTFOUND).ToLower();
                if (notFoundAction != "skip" && !(spec.Target.RelatedObject is Model.Machine)) {
                    throw new ArgumentException("Target.RelatedObject");
                }
            }

            protected override void InvokeImpl() {
                var machine = Spec.Target.RelatedObject as Model.Machine;
                if (machine.IsNull()) {
                    return;
                }

                if (CmdbReservation.IsReserved(machine)) {
                    throw new RetryRequestException(string.Format("Already cmdb locked {0}({1})", machine.Name, machine.Identifier));
                }

                try {
                    reservation = new Reservation(MappedFileMode.System);
                    cmdbLock = CmdbReservation.Get(reservation, machine);
                } catch (Provider.CmdbOperationException) {
                    if (reservation != null) {
                        reservation.Dispose();
                    }
                    throw new RetryRequestException(string.Format("Already cmdb locked {0}({1})", machine.Name, machine.Identifier));
                } catch (Exception) {
                    if (cmdbLock != null) {
                        cmdbLock.Dispose();
                    }

                    if (reservation != null) {
                        reservation.Dispose();
                    }
                    throw;
                }

                Spec.OnCompleted += (o, a) => {
                    cmdbLock.Dispose();
                    reservation.Dispose();
                };
            }

            internal override VMwareEventActionBase Clone() {
                return new LockCmdbRelatedObject();
            }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class UpdateMaintenanceOwner : VMwareEventActionBase {
            const string OPTION_PARAM_TARGETOWNER = "TargetOwner";
            const string OPTION_PARAM_VALUE = "Value";
            const string OPTION_PARAM_ISREFRESH = "IsRefresh";
            const string OPTION_PARAM_WAITLOCKSECOND = "WaitLockSecond";

            bool IsRefresh;
            int WaitLockSecond;
            MaintenanceOwner TargetOwner;
            MaintenanceOwner Value;

            internal override string Name { get { return "UpdateMaintenanceOwner"; } }


            protected override void Init(VMwareEventActionSpec spec) {
                CheckEventActionSpec(spec);
                bool.TryParse(FindParameterByName(OPTION_PARAM_ISREFRESH), out IsRefresh);
                int.TryParse(FindParameterByName(OPTION_PARAM_WAITLOCKSECOND), out WaitLockSecond);
                MaintenanceOwner.TryParse(FindParameterByName(OPTION_PARAM_TARGETOWNER), out TargetOwner);
                MaintenanceOwner.TryParse(FindParameterByName(OPTION_PARAM_VALUE), out Value);
            }

            protected override void CheckEventActionSpec(VMwareEventActionSpec spec) {
                base.CheckEventActionSpec(spec);
                if (!(spec.Target.Object is Model.Machine)) {
                    throw new ArgumentException("Target.Object");
                }
                if (Spec.Item.Target==null) {
                    throw new ArgumentException("Item.Target");
                }
            }

            protected override void InvokeImpl() {
                var machine = Spec.Target.Object as Model.Machine;
                if (WaitLockSecond > 0) {
                    UpdateOwnerWithLock(machine);
                } else {
                    UpdateOwnerWithRefresh(machine);
                }
            }

            void UpdateOwnerWithLock(Model.Machine machine)
            {
                using (VMwareMutex.TryEnter(VMwareMutex.Machine, WaitLockSecond))
                {
                    UpdateOwnerWithRefresh(machine);
                }
            }

            void UpdateOwnerWithRefresh(Model.Machine machine)
            {
                if (IsRefresh)
                {
                    var hostTarget = Spec.Item.Target as HostSystemTarget;
                    if (hostTarget != null)
                    {
                        var host = hostTarget.GetHost(Spec.Monitor.Conn);
                        host.Refresh(HostSystem.PROP_InMaintenance);
                        if (host.InMaintenance)
                        {
                            // ON
                            Value = TargetOwner;
                        }
                        else
                        {
                            // OFF
                            Value = MaintenanceOwner.None;
                        }
                    }
                }

                UpdateOwner(machine);
                // secondaryにも対応（FTのSecondaryはRelatedなし）
                var relatedMachine = Spec.Target.RelatedObject as Model.Machine;
                if (relatedMachine.IsNull())
                {
                    return;
                }
                UpdateOwner(relatedMachine);
            }

            void UpdateOwner(Model.Machine machine)
            {
                machine = DbUtil.ReadMachine(machine.Identifier);
                if (Value == TargetOwner)
                {
                    machine.SetMaintenance(TargetOwner);
                }
                else
                {
                    machine.UnSetMaintenance(TargetOwner);
                }

                // Policy[ステータス通知]機能を動かすには、ここで更新をかける必要がある
                if ((machine.MaintenanceStatus == MaintenanceStatus.On)
                    && (machine.RunningStatus == RunningStatus.Avaliable)
                    && (machine.EventPolicyStatus != EventPolicyStatus.Executing))
                {
                    machine.EventPolicyStatus = EventPolicyStatus.Idle;
                }

                Logger.Out.Trace1("{0}({1}) : Owner[{2}({3})] EventPolicy[{4}]", machine.Name, machine.Identifier, machine.MaintenanceOwner, Value, machine.EventPolicyStatus);
                CmdbUtility.UpdateMachine(machine);
            }

            internal override VMwareEventActionBase Clone() {
                return new UpdateMaintenanceOwner();
            }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class CheckActivatedTask : VMwareEventActionBase {
            internal override string Name { get { return "CheckActivatedTask"; } }

            protected override void Init(VMwareEventActionSpec spec) {
                base.CheckEventActionSpec(spec);
            }

            protected override void InvokeImpl() {
                int id = Spec.Item.EventChainId;
                var tasks = Task.GetCachedTaskInfo(id.ToString());
                if (tasks == null || tasks.Count == 0) {
                    return;
                }

                var task = tasks[0];
                throw new Exception(String.Format("event ({0}/{1}) is activated at job ({2})",
                    Spec.Item.Message, id, task.JobId));
            }

            internal override VMwareEventActionBase Clone() {
                return new CheckActivatedTask();
            }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class AlwaysFail : VMwareEventActionBase {
            internal override string Name { get { return "AlwaysFail"; } }

            protected override void Init(VMwareEventActionSpec spec) {
            }

            protected override void InvokeImpl() {
                throw new Exception(Name);
            }

            internal override VMwareEventActionBase Clone() {
                return new AlwaysFail();
            }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class CreateSecondaryMachine : VMwareEventActionBase {
            const string OPTION_PARAM_WAITLOCKSECOND = "WaitLockSecond";
            int waitLockSecond;
            VirtualMachine primary;

            internal override string Name { get { return "CreateSecondaryMachine"; } }

            protected override void Init(VMwareEventActionSpec spec) {
                CheckEventActionSpec(spec);
                int.TryParse(FindParameterByName(OPTION_PARAM_WAITLOCKSECOND), out waitLockSecond);
            }

            protected override void CheckEventActionSpec(VMwareEventActionSpec spec) {
                base.CheckEventActionSpec(spec);
                if (!(spec.Target.Object is Model.Machine)) {
                    throw new ArgumentException("Target.Object");
                }
                if (!(spec.Target.RelatedObject is Model.Machine[])) {
                    throw new ArgumentException("Target.RelatedObject");
                }
                if (!(Spec.Item.Target is VirtualMachineTarget)) {
                    throw new ArgumentException("Item.Target");
                }
            }

            protected override void InvokeImpl() {
                var machine = Spec.Target.Object as Model.Machine;
                var secondaries = Spec.Target.RelatedObject as Model.Machine[];
                var vmTarget = Spec.Item.Target as VirtualMachineTarget;
                primary = vmTarget.GetVm(Spec.Monitor.Conn);
                if (primary == null) {
                    return;
                }

                primary.RefreshAll();
                if (!primary.IsPrimary) {
                    return;
                }

                if (primary.FtInfo.instanceUuids == null) {
                    return;
                }

                var ffss = new List<Model.Machine>();
                foreach (var instanceUuid in primary.FtInfo.instanceUuids.Except(new string[] { primary.InstanceUuid })) {
                    if (!(Array.Exists(secondaries, m => (string.Compare(m.ExtendedUuid.ToString(), instanceUuid, true) == 0)))) {
                        Model.Machine newSecondary = null;
                        if (waitLockSecond > 0) {
                            newSecondary = CreateVirtualMachineWithLock(instanceUuid);
                        } else {
                            newSecondary = CreateVirtualMachine(instanceUuid);
                        }

                        if (newSecondary != null) {
                            ffss.Add(newSecondary);
                        }
                    }
                }

                if (ffss.Count > 0) {
                    DbUtil.UpdateVMwareFTRelation(machine, secondaries.Concat(ffss).ToArray());
                }
            }

            Model.Machine CreateVirtualMachineWithLock(string instanceUuid)
            {
                using (VMwareMutex.TryEnter(VMwareMutex.Machine, waitLockSecond))
                {
                    return CreateVirtualMachine(instanceUuid);
                }
            }

            Model.Machine CreateVirtualMachine(string instanceUuid) {
                var secondary = VirtualMachine.FindByUuid(Spec.Monitor.Conn, instanceUuid, true);
                if (secondary == null) {
                    return null;
                }
                secondary.RefreshAll();

                var host = secondary.GetAssociatedHost();
                if (host == null) {
                    return null;
                }
                Model.Manager manager = DbUtil.FindManagerByHostSystem(host);

                var userObject = VMwareVirtualMachine.Convert(secondary, true);
                CmdbUtility.CreateVM(userObject, Spec.Monitor.Manager, manager, null);
                return userObject.Model;
            }

            internal override VMwareEventActionBase Clone() {
                return new CreateSecondaryMachine();
            }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class GetInstanceUuid : VMwareEventActionBase {
            internal override string Name { get { return "GetInstanceUuid"; } }

            protected override void Init(VMwareEventActionSpec spec) {
                CheckEventActionSpec(spec);
            }

            protected override void CheckEventActionSpec(VMwareEventActionSpec spec) {
                base.CheckEventActionSpec(spec);
                if (spec.Item.Target == null) {
                    throw new ArgumentException("Item.Target");
                }
            }

            protected override void InvokeImpl() {
                Spec.Target.Uuid = Spec.Item.Target.GetTargetInstanceUuid(Spec.Monitor.Conn);
            }

            internal override VMwareEventActionBase Clone() {
                return new GetInstanceUuid();
            }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class GetMachineByInstanceUuid : VMwareEventActionBase {
            internal override string Name { get { return "GetMachineByInstanceUuid"; } }

            protected override void Init(VMwareEventActionSpec spec) {
                CheckEventActionSpec(spec);
            }

            protected override void CheckEventActionSpec(VMwareEventActionSpec spec) {
                base.CheckEventActionSpec(spec);
                if (spec.Target.Uuid == Guid.Empty) {
                    throw new ArgumentException("Target.Uuid");
                }
            }

            protected override void InvokeImpl() {
                Model.Machine machine = DbUtil.GetMachineByExtendedUuid(Spec.Target.Uuid);
                Spec.Target.Object = machine;
            }

            internal override VMwareEventActionBase Clone() {
                return new GetMachineByInstanceUuid();
            }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class GetMachineByUuid : VMwareEventActionBase {
            internal override string Name { get { return "GetMachineByUuid"; } }

            protected override void Init(VMwareEventActionSpec spec) {
                CheckEventActionSpec(spec);
            }

            protected override void CheckEventActionSpec(VMwareEventActionSpec spec) {
                base.CheckEventActionSpec(spec);
                if (spec.Target.Uuid == Guid.Empty) {
                    throw new ArgumentException("Target.Uuid");
                }
            }

            protected override void InvokeImpl() {
                Model.Machine machine = DbUtil.GetMachineByUuid(Spec.Target.Uuid);
                Spec.Target.Object = machine;
            }

            internal override VMwareEventActionBase Clone() {
                return new GetMachineByUuid();
            }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class GetSecondaryMachineByPrimary : VMwareEventActionBase {
            internal override string Name { get { return "GetSecondaryMachineByPrimary"; } }

            protected override void Init(VMwareEventActionSpec spec) {
                CheckEventActionSpec(spec);
            }

            protected override void CheckEventActionSpec(VMwareEventActionSpec spec) {
                base.CheckEventActionSpec(spec);
                if (!(spec.Item.Target is VirtualMachineTarget)) {
                    throw new ArgumentException("Item.Target");
                }
            }

            protected override void InvokeImpl() {
                var vmTarget = Spec.Item.Target as VirtualMachineTarget;
                var primary = vmTarget.GetVm(Spec.Monitor.Conn);
                if (primary == null) {
                    return;
                }

                primary.RefreshAll();
                if (!primary.IsPrimary) {
                    return;
                }

                if (primary.FtInfo.instanceUuids == null) {
                    return;
                }

                var secondaries = new List<Model.Machine>();
                foreach (var instanceUuid in primary.FtInfo.instanceUuids.Except(new string[] { primary.InstanceUuid })) {
                    Model.Machine machine = DbUtil.GetMachineByExtendedUuid(new Guid(instanceUuid));
                    if (machine != null) {
                        secondaries.Add(machine);
                        VMwareLogger.Trace1.Log("secondary instanceUuid: " + instanceUuid);
                    }
                }
                Spec.Target.RelatedObject = secondaries.ToArray();
            }

            internal override VMwareEventActionBase Clone() {
                return new GetSecondaryMachineByPrimary();
            }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class GetUuid : VMwareEventActionBase {
            internal override string Name { get { return "GetUuid"; } }

            protected override void Init(VMwareEventActionSpec spec) {
                CheckEventActionSpec(spec);
            }

            protected override void CheckEventActionSpec(VMwareEventActionSpec spec) {
                base.CheckEventActionSpec(spec);
                if (spec.Item.Target == null) {
                    throw new ArgumentException("Item.Target");
                }
            }

            protected override void InvokeImpl() {
                Spec.Target.Uuid = Spec.Item.Target.GetTargetUuid(Spec.Monitor.Conn);
            }

            internal override VMwareEventActionBase Clone() {
                return new GetUuid();
            }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class LockCmdb : VMwareEventActionBase {
            Reservation reservation;
            CmdbReservation cmdbLock;

            internal override string Name { get { return "LockCmdb"; } }

            protected override void Init(VMwareEventActionSpec spec) {
                base.CheckEventActionSpec(spec);
                if (!(spec.Target.Object is Model.Machine)) {
                    throw new ArgumentException("Target.Object");
                }
            }

            protected override void InvokeImpl() {
                var machine = Spec.Target.Object as Model.Machine;
                if (CmdbReservation.IsReserved(machine)) {
                    throw new RetryRequestException(string.Format("Already cmdb locked {0}({1})", machine.Name, machine.Identifier));
                }

                try {
                    reservation = new Reservation(MappedFileMode.System);
                    cmdbLock = CmdbReservation.Get(reservation, machine);
                } catch (Provider.CmdbOperationException) {
                    if (reservation != null) {
                        reservation.Dispose();
                    }
                    throw new RetryRequestException(string.Format("Already cmdb locked {0}({1})", machine.Name, machine.Identifier));
                } catch (Exception) {
                    if (cmdbLock != null) {
                        cmdbLock.Dispose();
                    }

                    if (reservation != null) {
                        reservation.Dispose();
                    }
                    throw;
                }

                Spec.OnCompleted += (o, a) => {
                    cmdbLock.Dispose();
                    reservation.Dispose();
                };
            }

            internal override VMwareEventActionBase Clone() {
                return new LockCmdb();
            }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class LockCmdbAllSecondaries : VMwareEventActionBase {
            Reservation reservation;
            CmdbReservation[] cmdbLocks;

            internal override string Name { get { return "LockCmdbAllSecondaries"; } }

            protected override void Init(VMwareEventActionSpec spec) {
                CheckEventActionSpec(spec);
            }

            protected override void CheckEventActionSpec(VMwareEventActionSpec spec) {
                base.CheckEventActionSpec(spec);
                if (!(spec.Target.RelatedObject is Model.Machine[])) {
                    throw new ArgumentException("Target.RelatedObject");
                }
            }

            protected override void InvokeImpl() {
                Model.Machine lockedMachine = null;

                // すでにCmdb操作中の場合はリトライ要求
                var secondaries = Spec.Target.RelatedObject as Model.Machine[];
                lockedMachine = secondaries.FirstOrDefault(m => CmdbReservation.IsReserved(m));
                if (lockedMachine != null) {
                    throw new RetryRequestException(string.Format("Already cmdb locked {0}({1})", lockedMachine.Name, lockedMachine.Identifier));
                }

                var locks = new List<CmdbReservation>();
                try {
                    reservation = new Reservation(MappedFileMode.System);
                    foreach (var machine in secondaries) {
                        lockedMachine = machine;
                        var l = CmdbReservation.Get(reservation, machine);
                        locks.Add(l);
                    }
                } catch (Provider.CmdbOperationException) {
                    locks.ForEach(l => l.Dispose());
                    if (reservation != null) {
                        reservation.Dispose();
                    }

                    var name = (lockedMachine != null) ? lockedMachine.Name : "Unknown";
                    var id = (lockedMachine != null) ? lockedMachine.Identifier.ToString() : "Unknown";
                    throw new RetryRequestException(string.Format("Already cmdb locked {0}({1})", name, id));
                } catch (Exception) {
                    locks.ForEach(l => l.Dispose());
                    if (reservation != null) {
                        reservation.Dispose();
                    }
                    throw;
                }

                cmdbLocks = locks.ToArray();
                Spec.OnCompleted += (o, a) => {
                    Array.ForEach(cmdbLocks, l => l.Dispose());
                    reservation.Dispose();
                };
            }

            internal override VMwareEventActionBase Clone() {
                return new LockCmdbAllSecondaries();
            }
        }
    }


    partial class VMwareEventActionDefinition {
        internal partial class MoveAllSecondaryMachine : VMwareEventActionBase {
            const string OPTION_PARAM_WAITLOCKSECOND = "WaitLockSecond";
            int waitLockSecond;

            internal override string Name { get { return "MoveAllSecondaryMachine"; } }


            protected override void Init(VMwareEventActionSpec spec) {
                CheckEventActionSpec(spec);
                int.TryParse(FindParameterByName(OPTION_PARAM_WAITLOCKSECOND), out waitLockSecond);
            }

            protected override void CheckEventActionSpec(VMwareEventActionSpec spec) {
                base.CheckEventActionSpec(spec);
                if (!(spec.Target.RelatedObject is Model.Machine[])) {
                    throw new ArgumentException("Target.RelatedObject");
                }
            }

            protected override void InvokeImpl() {
                if (waitLockSecond > 0) {
                    MoveVMWithLock();
                } else
                {
                    MoveVM();
                }
            }

            void MoveVMWithLock()
            {
                using (VMwareMutex.TryEnter(VMwareMutex.Machine, waitLockSecond))
                {
                    MoveVM();
                }
            }

            void MoveVM()
            {
                var managedSecondaries = Spec.Target.RelatedObject as Model.Machine[];
                foreach (var machine in managedSecondaries) {
                    var secondary = VirtualMachine.FindByUuid(Spec.Monitor.Conn, machine.ExtendedUuid.ToString(), true);
                    if (secondary != null) {
                        MoveVM(secondary, machine);
                    }
                }
            }

            void MoveVM(VirtualMachine vm, Model.Machine machine) {
                machine = DbUtil.ReadMachine(machine.Identifier);
                var host = vm.GetAssociatedHost();
                if (host == null) {
                    return;
                }
                var manager = DbUtil.FindManagerByHostSystem(host);

                Logger.Out.Trace1("{0}({1}) --> {2}", machine.Name, machine.Identifier, manager.HostName);

                CmdbUtility.MoveVM(machine, manager, ManagerType.ESX);
            }

            internal override VMwareEventActionBase Clone() {
                return new MoveAllSecondaryMachine();
            }
        }
    }


    partial class VMwareEventActionDefinition {
        internal partial class MoveMachine : VMwareEventActionBase {
            const string OPTION_PARAM_WAITLOCKSECOND= "WaitLockSecond";
            int waitLockSecond;

            Model.Machine machine;
            Model.Manager manager;

            internal override string Name { get { return "MoveMachine"; } }


            protected override void Init(VMwareEventActionSpec spec) {
                CheckEventActionSpec(spec);
                int.TryParse(FindParameterByName(OPTION_PARAM_WAITLOCKSECOND), out waitLockSecond);
            }

            protected override void CheckEventActionSpec(VMwareEventActionSpec spec) {
                base.CheckEventActionSpec(spec);
                if (!(spec.Target.Object is Model.Machine)) {
                    throw new ArgumentException("Target.Object");
                }
                if (spec.Item.Target == null) {
                    throw new ArgumentException("Item.Target");
                }
            }

            protected override void InvokeImpl() {
                var vmTarget = Spec.Item.Target as VirtualMachineTarget;
                if (vmTarget == null) {
                    return;
                }

                machine = Spec.Target.Object as Model.Machine;
                if (waitLockSecond > 0) {
                    MoveVMWithLock(vmTarget);
                } else
                {
                    MoveVM(vmTarget);
                }
            }

            void MoveVMWithLock(VirtualMachineTarget vmTarget)
            {
                using (VMwareMutex.TryEnter(VMwareMutex.Machine, waitLockSecond))
                {
                    MoveVM(vmTarget);
                }
            }

            void MoveVM(VirtualMachineTarget vmTarget)
            {
                machine = DbUtil.ReadMachine(machine.Identifier);
                var host = vmTarget.GetAssociateHost(Spec.Monitor.Conn);
                if (host == null) {
                    return;
                }

                manager = DbUtil.FindManagerByHostSystem(host);
                Logger.Out.Trace1("{0}({1}) --> {2}", machine.Name, machine.Identifier, manager.HostName);

                CmdbUtility.MoveVM(machine, manager, ManagerType.ESX);
            }

            internal override VMwareEventActionBase Clone() {
                return new MoveMachine();
            }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class ReplyVmQuestion : VMwareEventActionBase {
            const string OPTION_QUESTION_ID = "QuestionId";
            const string OPTION_ANSWER_INDEX = "AnswerIndex";

            string questionId;
            int answerIndex;

            internal override string Name { get { return "ReplyVmQuestion"; } }


            protected override void Init(VMwareEventActionSpec spec) {
                CheckEventActionSpec(spec);
                questionId = FindParameterByName(OPTION_QUESTION_ID);
                int.TryParse(FindParameterByName(OPTION_ANSWER_INDEX), out answerIndex);
            }

            protected override void CheckEventActionSpec(VMwareEventActionSpec spec) {
                base.CheckEventActionSpec(spec);
                if (spec.Item.Target == null) {
                    throw new ArgumentException("Target");
                }
            }

            protected override void InvokeImpl() {
                if (String.IsNullOrEmpty(questionId)) {
                    return;
                }
                if (answerIndex < 0) {
                    return;
                }

                var vmTarget = Spec.Item.Target as VirtualMachineTarget;
                if (vmTarget == null) {
                    return;
                }

                var target = vmTarget.GetVm(Spec.Monitor.Conn);
                if (target == null) {
                    return;
                }

                var question = target.RefreshQuestion();
                if (question == null) {
                    return;
                }

                if (question.message == null || question.message.Length == 0) {
                    return;
                }
                var message = Array.Find(question.message, IsSameMessageId);
                if (message == null) {
                    return;
                }

                if (question.choice == null || question.choice.choiceInfo == null || question.choice.choiceInfo.Length <= answerIndex) {
                    return;
                }
                var answer = question.choice.choiceInfo[answerIndex];
                Logger.Out.Trace1("{0} --> {1}{2} : {3}", message.id, answer.label, answer.key, question.id);
                target.AnswerVM(question.id, answer.key);
            }

            bool IsSameMessageId(VirtualMachineMessage message) {
                return message.id == questionId;
            }

            internal override VMwareEventActionBase Clone() {
                return new ReplyVmQuestion();
            }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class SendResourceEvent : VMwareEventActionBase {
            internal override string Name { get { return "SendResourceEvent"; } }

            protected override void Init(VMwareEventActionSpec spec) {
                CheckEventActionSpec(spec);
            }

            protected override void CheckEventActionSpec(VMwareEventActionSpec spec) {
                base.CheckEventActionSpec(spec);
                if (Spec.Item.Definition == null) {
                    throw new ArgumentException("Definition");
                }
                if (Spec.Item.Definition.ResourceEventMapping == null) {
                    throw new ArgumentException("ResourceEventMapping");
                }
            }

            protected override void InvokeImpl() {
                // ResourceEventフィルタがIModuleでない場合は、送信できないため処理抜け
                var filter = Spec.Manage as Core.IResourceEventFilter;
                if (filter == null) {
                    return;
                }

                // 各引数値がnullでない前提で実装
                var item = Spec.Item;
                var definition = item.Definition;
                var target = item.Target;
                var vmTarget = target as VirtualMachineTarget;
                if (vmTarget != null) {
                    try {
                        var vm = vmTarget.GetVm(Spec.Monitor.Conn);
                        vm.RefreshFtInfo();
                        if (vm.IsSecondary) {
                            // 待機系は連携対象外とする
                            return;
                        }
                    } catch {
                    }
                }
                var resourceEvent = definition.ResourceEventMapping.ConvertTo(Spec.Manage);
                resourceEvent.Detail.Messages = item.Message;
                resourceEvent.Detail.Time = item.CreatedTime;
                resourceEvent.Detail.OwningName = item.UserName;
                resourceEvent.IsVM = target is VirtualMachineTarget;
                var vCenterTarget = target as VCenterTarget;
                if (vCenterTarget != null && !string.IsNullOrEmpty(vCenterTarget.ClusterName)) {
                    resourceEvent.Detail.ClusterName = vCenterTarget.ClusterName;
                    Logger.Out.Trace5("ClusterName : {0}", resourceEvent.Detail.ClusterName);
                }

                // Detail.Idがセットされている場合はEventManagerのバッファに存在するかチェック。存在しない場合はイベント送信しない
                if (!(string.IsNullOrWhiteSpace(resourceEvent.Detail.Id)))
                {
                    var alReadySendEvent = filter.Filter().FirstOrDefault(rItem => resourceEvent.Detail.Id == rItem.Detail.Id);
                    if (alReadySendEvent == null)
                    {
                        return;
                    }
                }

                resourceEvent.Target = target.CreateTargetIdentifier(Spec.Monitor);
                resourceEvent.Sender = Spec.Manage;

                // PolicyActionがnullでない場合は、ポリシーを設定する
                if (definition.ResourceEventMapping.Policy.IsNotNull()) {
                    try {
                        // ポリシーを設定する場合は、処理中に別タスクが起動していないことのチェック必須
                        var action = new CheckActivatedTask();
                        action.Invoke(Spec);
                        resourceEvent.Policy = definition.ResourceEventMapping.Policy.ConvertTo(Spec);
                        Logger.Out.Trace5("Policy      : {0}", definition.ResourceEventMapping.Policy);
                    } catch (Exception e) {
                        Logger.Out.Exception(e);
                    }
                }
                Logger.Out.Trace5("Target Uuid : {0}", resourceEvent.Target.Uuid);
                Logger.Out.Trace5("Event ID    : {0}", resourceEvent.Detail.Id ?? "");
                Logger.Out.Trace5("Time        : {0}", resourceEvent.Detail.Time.ToLocalTime());
                Logger.Out.Trace5("Message     : {0}", resourceEvent.Detail.Messages);
                resourceEvent.SendEvent();
            }

            internal override VMwareEventActionBase Clone() {
                return new SendResourceEvent();
            }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class AlwaysSuccess : VMwareEventActionBase {
            internal override string Name { get { return "AlwaysSuccess"; } }

            protected override void Init(VMwareEventActionSpec spec) {
            }

            protected override void InvokeImpl() {
            }

            internal override VMwareEventActionBase Clone() {
                return new AlwaysSuccess();
            }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class UpdataAlarmTable : VMwareEventActionBase {
            internal override string Name { get { return "UpdataAlarmTable"; } }

            protected override void Init(VMwareEventActionSpec spec) {
                CheckEventActionSpec(spec);
            }

            protected override void InvokeImpl() {
                Logger.Out.Trace1("Update alarm table.");
                Spec.Monitor.UpdateAlarmTable(Spec.Monitor.Conn, Spec.Manage);
            }

            internal override VMwareEventActionBase Clone() {
                return new UpdataAlarmTable();
            }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class UpdateEventPolicyStatus : VMwareEventActionBase {
            const string OPTION_PARAM_EVENTPOLICY= "EventPolicyStatus";
            const string OPTION_PARAM_ISLOCK = "IsLock";
            bool IsLock;

            Model.Machine machine;
            EventPolicyStatus eStatus;

            internal override string Name { get { return "UpdateEventPolicyStatus"; } }

            internal override VMwareEventActionBase Clone() {
                return new UpdateEventPolicyStatus();
            }

            protected override void Init(VMwareEventActionSpec spec) {
                CheckEventActionSpec(spec);
                bool.TryParse(FindParameterByName(OPTION_PARAM_ISLOCK), out IsLock);
                eStatus = VMwareEnum.ConvertToEventPolicyStatus(FindParameterByName(OPTION_PARAM_EVENTPOLICY));
            }

            protected override void CheckEventActionSpec(VMwareEventActionSpec spec) {
                base.CheckEventActionSpec(spec);
                if (!(spec.Target.Object is Model.Machine)) {
                    throw new ArgumentException("Target.Object");
                }
                if (Spec.Item.Target == null) {
                    throw new ArgumentException("Item.Target");
                }
            }

            protected override void InvokeImpl() {
                machine = Spec.Target.Object as Model.Machine;
                if (IsLock) {
                    UpdateMachineStatusWithLock();
                } else {
                    UpdateMachineStatus();
                }
            }

            void UpdateMachineStatusWithLock()
            {
                using (VMwareMutex.TryEnter(VMwareMutex.Machine, 3))
                {
                    UpdateMachineStatus();
                }
            }

            void UpdateMachineStatus()
            {
                if (machine.RunningStatus != RunningStatus.Avaliable) {
                    return;
                }
                if (eStatus == EventPolicyStatus.NotRequired) {
                    return;
                }

                Logger.Out.Trace1("{0} : EventPolicy[{1}]", machine.Name, eStatus);
                Spec.Target.Object = DbUtil.UpdateEventPolicyStatus(machine, machine.EventPolicyStatus, eStatus);
            }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class UpdateHostConnectionStatus : VMwareEventActionBase {
            const string OPTION_PARAM_CONNECTIONSTATUS = "ConnectionStatus";
            const string OPTION_PARAM_ISREFRESH = "IsRefresh";
            const string OPTION_PARAM_ISLOCK = "IsLock";
            private bool IsRefresh;
            private bool IsLock;

            Model.Machine machine;
            ConnectionStatus cStatus;

            internal override string Name { get { return "UpdateHostConnectionStatus"; } }

            protected override void Init(VMwareEventActionSpec spec) {
                CheckEventActionSpec(spec);
                bool.TryParse(FindParameterByName(OPTION_PARAM_ISREFRESH), out IsRefresh);
                bool.TryParse(FindParameterByName(OPTION_PARAM_ISLOCK), out IsLock);
                cStatus = VMwareEnum.ConvertToConnectionStatus(FindParameterByName(OPTION_PARAM_CONNECTIONSTATUS));
            }

            protected override void CheckEventActionSpec(VMwareEventActionSpec spec) {
                base.CheckEventActionSpec(spec);
                if (Spec.Item.Target == null) {
                    throw new ArgumentException("Target");
                }
            }

            protected override void InvokeImpl() {
                var hostTarget = Spec.Item.Target as HostSystemTarget;
                if (hostTarget == null) {
                    return;
                }

                machine = DbUtil.GetMachineByUuid(hostTarget.GetTargetUuid(Spec.Monitor.Conn));
                if (machine == null) {
                    return;
                }

                if (IsLock) {
                    UpdateConnectionStatusWithLock(hostTarget);
                } else {
                    UpdateConnectionStatus(hostTarget);
                }
            }

            void UpdateConnectionStatusWithLock(HostSystemTarget hostTarget)
            {
                using (VMwareMutex.TryEnter(VMwareMutex.Machine, 3))
                {
                    UpdateConnectionStatus(hostTarget);
                }
            }

            void UpdateConnectionStatus(HostSystemTarget hostTarget)
            {
                if (IsRefresh)
                {
                    var host = hostTarget.GetHost(Spec.Monitor.Conn);
                    host.RefreshConnectionState();
                    cStatus = VMwareHostMachine.ConvertConnectionState(host.ConnectionState);
                }

                Logger.Out.Trace1("{0} : Connection[{1}]", machine.Name, cStatus);
                DbUtil.UpdateManagerConnection(machine, cStatus);
            }


            internal override VMwareEventActionBase Clone() {
                return new UpdateHostConnectionStatus();
            }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class RefreshMachine : VMwareEventActionBase {
            const string OPTION_PARAM_WAITLOCKSECOND = "WaitLockSecond";
            int waitLockSecond;

            Model.Machine machine;

            internal override string Name { get { return "RefreshMachine"; } }


            protected override void Init(VMwareEventActionSpec spec) {
                CheckEventActionSpec(spec);
                int.TryParse(FindParameterByName(OPTION_PARAM_WAITLOCKSECOND), out waitLockSecond);

            }

            protected override void CheckEventActionSpec(VMwareEventActionSpec spec) {
                base.CheckEventActionSpec(spec);
                if (!(spec.Target.Object is Model.Machine)) {
                    throw new ArgumentException("Target.Object");
                }
                if (Spec.Item.Target == null) {
                    throw new ArgumentException("Item.Target");
                }
            }

            protected override void InvokeImpl() {
                machine = Spec.Target.Object as Model.Machine;
                if (waitLockSecond > 0) {
                    RefreshMachineWithLock();
                } else {
                    Refresh();
                }
            }

            void RefreshMachineWithLock()
            {
                using (VMwareMutex.TryEnter(VMwareMutex.Machine, waitLockSecond))
                {
                    Refresh();
                }
            }

            void Refresh()
            {
                machine = DbUtil.ReadMachine(machine.Identifier);
                var vmTarget = Spec.Item.Target as VirtualMachineTarget;
                var hostTarget = Spec.Item.Target as HostSystemTarget;
                if (vmTarget != null)
                {
                    var vm = vmTarget.GetVm(Spec.Monitor.Conn);
                    RefreshVirtualMachine(vm);
                } else if (hostTarget != null)
                {
                    var host = hostTarget.GetHost(Spec.Monitor.Conn);
                    RefreshHostSystem(host);
                }
            }

            void RefreshVirtualMachine(VirtualMachine vm) {
                // Refresh the values.
                vm.RefreshAll();
                vm.Scan();

                var userObject = VMwareVirtualMachine.Convert(vm, true);
                Logger.Out.Trace1("{0}({1})", machine.Name, machine.Identifier);
                CmdbUtility.UpdateVM(machine, userObject, ManagerType.ESX, false, null);
            }

            void RefreshHostSystem(HostSystem host) {
                // Refresh the values.
                DistributedVirtualSwitchBase[] dvSwitches = DistributedVirtualSwitchBase.FindAll(host.Conn);
                foreach (DistributedVirtualSwitchBase dvSwitch in dvSwitches) {
                    dvSwitch.RefreshAll();
                    dvSwitch.Scan();
                }

                host.RefreshAll();
                host.Scan(true, true);

                var collectData = new HostSystemCollectData(dvSwitches);
                var userObject = VMwareHostMachine.Convert(host, true, collectData);
                Logger.Out.Trace1("{0}({1})", machine.Name, machine.Identifier);
                CmdbUtility.UpdateVMServer(machine, userObject, true, false, null);
            }

            internal override VMwareEventActionBase Clone() {
                return new RefreshMachine();
            }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class UpdatePowerStatus : VMwareEventActionBase {
            const string OPTION_PARAM_POWERSTATUS = "PowerStatus";
            const string OPTION_PARAM_OSSTATUS = "OsStatus";
            const string OPTION_PARAM_ISREFRESH = "IsRefresh";
            const string OPTION_PARAM_WAITLOCKSECOND = "WaitLockSecond";

            private bool IsRefresh;
            int waitLockSecond;

            Model.Machine machine;
            PowerStatus pStatus;
            OperatingSystemStatus oStatus;

            internal override string Name { get { return "UpdatePowerStatus"; } }

            protected override void Init(VMwareEventActionSpec spec) {
                CheckEventActionSpec(spec);
                bool.TryParse(FindParameterByName(OPTION_PARAM_ISREFRESH), out IsRefresh);
                int.TryParse(FindParameterByName(OPTION_PARAM_WAITLOCKSECOND), out waitLockSecond);
                pStatus = VMwareEnum.ConvertToPowerStatus(FindParameterByName(OPTION_PARAM_POWERSTATUS));
                oStatus = VMwareEnum.ConvertToOsStatus(FindParameterByName(OPTION_PARAM_OSSTATUS));
            }

            protected override void CheckEventActionSpec(VMwareEventActionSpec spec) {
                base.CheckEventActionSpec(spec);
                if (!(spec.Target.Object is Model.Machine)) {
                    throw new ArgumentException("Target.Object");
                }
                if (Spec.Item.Target == null) {
                    throw new ArgumentException("Item.Target");
                }
            }

            protected override void InvokeImpl() {
                machine = Spec.Target.Object as Model.Machine;
                // OsStatusの指定がない場合は、現在の値のまま設定する
                if (oStatus == OperatingSystemStatus.NotRequired) {
                    oStatus = machine.OperatingSystemStatus;
                }
                if (waitLockSecond > 0) {
                    UpdateMachineStatusWithLock();
                } else {
                    UpdateMachineStatus();
                }
            }

            void UpdateMachineStatusWithLock()
            {
                using (VMwareMutex.TryEnter(VMwareMutex.Machine, waitLockSecond))
                {
                    UpdateMachineStatus();
                }
            }

            void UpdateMachineStatus()
            {
                machine = DbUtil.ReadMachine(machine.Identifier);
                if (IsRefresh) {
                    var vmTarget = Spec.Item.Target as VirtualMachineTarget;
                    var hostTarget = Spec.Item.Target as HostSystemTarget;
                    if (vmTarget != null) {
                        var vm = vmTarget.GetVm(Spec.Monitor.Conn);
                        vm.Refresh(VirtualMachine.PROP_PowerState,VirtualMachine.PROP_GuestState,VirtualMachine.PROP_ToolsStatus);
                        pStatus = VMwareVirtualMachine.ConvertPS(vm.PowerState);
                        oStatus = VMwareVirtualMachine.ConvertOSS(vm.PowerState, vm.GuestState, vm.ToolsStatus);
                    } else if (hostTarget != null) {
                        var host = hostTarget.GetHost(Spec.Monitor.Conn);
                        host.Refresh(HostSystem.PROP_ConnectionState, HostSystem.PROP_PowerState);
                        pStatus =VMwareHostMachine.ConvertPS(host.ConnectionState, host.PowerState);
                        oStatus = VMwareHostMachine.ConvertOSS(host.ConnectionState, host.PowerState);
                    }
                }

                Logger.Out.Trace1("{0}({1}) : Power[{2}] Os[{3}]", machine.Name, machine.Identifier, pStatus, oStatus);
                DbUtil.UpdateMachineStatus(machine, pStatus, oStatus);
            }

            internal override VMwareEventActionBase Clone() {
                return new UpdatePowerStatus();
            }
        }
    }

    partial class VMwareEventActionDefinition {
        internal partial class WaitForOsStatus : VMwareEventActionBase {
            const string OPTION_PARAM_ISLOCK= "IsLock";
            const string OPTION_PARAM_OSSTATUS= "OsStatus";
            const string OPTION_PARAM_TIMEOUT = "Timeout";
            bool IsLock;

            Model.Machine machine;
            OperatingSystemStatus oStatus;
            int timeout;

            internal override string Name { get { return "WaitForOsStatus"; } }

            internal override VMwareEventActionBase Clone() {
                return new WaitForOsStatus();
            }

            protected override void Init(VMwareEventActionSpec spec) {
                CheckEventActionSpec(spec);
                bool.TryParse(FindParameterByName(OPTION_PARAM_ISLOCK), out IsLock);
                oStatus = VMwareEnum.ConvertToOsStatus(FindParameterByName(OPTION_PARAM_OSSTATUS));
                timeout = int.Parse(FindParameterByName(OPTION_PARAM_TIMEOUT));
            }

            protected override void CheckEventActionSpec(VMwareEventActionSpec spec) {
                base.CheckEventActionSpec(spec);
                if (!(spec.Target.Object is Model.Machine)) {
                    throw new ArgumentException("Target.Object");
                }
                if (Spec.Item.Target == null) {
                    throw new ArgumentException("Item.Target");
                }
            }

            protected override void InvokeImpl() {
                var vmTarget = Spec.Item.Target as VirtualMachineTarget;
                if (vmTarget == null) {
                    return;
                }

                machine = Spec.Target.Object as Model.Machine;
                var vm = vmTarget.GetVm(Spec.Monitor.Conn);
                vm.Refresh(VirtualMachine.PROP_PowerState, VirtualMachine.PROP_GuestState, VirtualMachine.PROP_ToolsStatus);
                var os = OperatingSystemStatus.NotRequired;
                var start = DateTime.Now;
                while (((DateTime.Now - start).TotalSeconds < timeout)) {
                    os = VMwareVirtualMachine.ConvertOSS(vm.PowerState, vm.GuestState, vm.ToolsStatus);
                    if (os == oStatus) {
                        break;
                    }
                    System.Threading.Thread.Sleep(3 * 1000);
                    vm.Refresh(VirtualMachine.PROP_PowerState, VirtualMachine.PROP_GuestState, VirtualMachine.PROP_ToolsStatus);
                }

                if (os != oStatus) {
                    return;
                }

                if (IsLock) {
                    UpdateMachineStatusWithLock();
                } else {
                    UpdateMachineStatus();
                }
            }

            void UpdateMachineStatusWithLock()
            {
                using (VMwareMutex.TryEnter(VMwareMutex.Machine, 3))
                {
                    UpdateMachineStatus();
                }
            }

            void UpdateMachineStatus()
            {
                machine = DbUtil.ReadMachine(machine.Identifier);
                Logger.Out.Trace1("{0} : Power[{1}] Os[{2}]", machine.Name, machine.PowerStatus, oStatus);
                DbUtil.UpdateMachineStatus(machine, machine.PowerStatus, oStatus);
            }
        }
    }
}

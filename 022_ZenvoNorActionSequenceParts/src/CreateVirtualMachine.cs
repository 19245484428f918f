/*
 * Creates a virtual machine from one of a list of templates as one step of an action sequence. It
 * locks the templates, their images and the replica machines they need, and holds a cost
 * reservation on the target manager while the machine is built. Lock() validates the templates,
 * fixes the operation type and takes the scenario, image and replica locks. Invoke() re-reads and
 * validates every parameter, then CreateOperation() reserves cost, builds an operation for the
 * current template through GetOperation and runs it, retrying with the same or the next template
 * on certain failures. On success the image and replica locks are released, the new machine is
 * locked, and the cost reservation moves from the ticket to that machine; Unlock() releases
 * whichever reservation is still flagged.
 */
using System;
using System.Collections.Generic;

using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using MessageEventArgs = ZenvoNor.MessageEventArgs;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Holds the parameters, replica list and reservation flags of one creation, so Unlock can only
    /// release what CreateOperation left flagged on this same instance.
    /// </summary>
    public class CreateVirtualMachine : CreateVirtualMachineBase
    {
        /// <summary>
        /// Keys under which the sequence passes parameters in PartsParams; INSTANCE_VM is also the
        /// key under which the created machine is handed back.
        /// </summary>
        public const string TARGET_VM = "target_vm";
        public const string TARGET_TEMPLATE_LIST = "target_template_list";
        public const string TARGETIMAGES = "targetimages";
        public const string TARGET_SERVERDEFINITION = "target_serverdefinition";
        public const string TARGET_VMS = "target_vms";
        public const string TARGET_DATASTORE = "target_datastore";
        public const string AUTO_ON = "auto_on";
        public const string ALTERNATIVE_VMNAME = "alternative_vmname";
        public const string INSTANCE_VM = "instance_vm";
        public const string SERVER_GROUP = "serverGroup";
        /// <summary>
        /// Not declared in the constructor's key list; IsCostAlreadyReserved reads it and treats an
        /// absent or unreadable ticket as no earlier reservation.
        /// </summary>
        public const string keyCostReservationTicket = "CostReservationTicket";
        public const string MACHINEPROFILE = "machineProfile";

        /// <summary>
        /// Event id for every event log entry written here, also passed to
        /// CheckDestinationAsLocked.
        /// </summary>
        private const int CRATEVM_EVENTID = 2901;

        private Machine vm;
        private Scenario[] templates;
        private ScenarioImage[] targetImages;
        private ServerDefinition serverDefinition;
        private Manager vms;
        private DiskPartition datastore;
        private bool autoOn;
        private string alternativeVmname;
        private ServerGroup serverGroup;
        private CostReservationTicket ticket;
        private MachineProfile machineProfile;
        /// <summary>
        /// True while a cost reservation bound to newVM is held; set after the ticket is converted
        /// and cleared by Unlock.
        /// </summary>
        private bool reserveMachineCostFlg;
        /// <summary>
        /// True while the ticket reservation is held, whether it was taken here or handed in;
        /// cleared once converted or released on a retry.
        /// </summary>
        private bool reserveCostFlg;
        private Machine newVM;
        private CustomProfile customProfile;
        /// <summary>
        /// Replica machines locked for verification in Lock and GetOperation, unlocked after a
        /// successful creation and cleared when locking fails.
        /// </summary>
        private List<Machine> lockReplicaVms = new List<Machine>();


        /// <summary>
        /// Gives 0 when there is no hardware profile or no computer system profile, which makes
        /// CreateOperation fall back to the template's own cost.
        /// </summary>
        private int ProfileCost
        {
            get
            {
                if (machineProfile == null || machineProfile.ComputerSystemProfile == null)
                    return 0;
                return machineProfile.ComputerSystemProfile.Cost;
            }
        }

        /// <summary>
        /// True only when the profile cost is taken from the scenario, in which case
        /// CreateOperation applies it to the first template alone.
        /// </summary>
        private bool IsScenarioProfileCost
        {
            get
            {
                if (machineProfile == null || machineProfile.ComputerSystemProfile == null)
                    return false;
                return machineProfile.ComputerSystemProfile.CostSource ==
                       ProfileSource.UsingScenario;
            }
        }


        public CreateVirtualMachine()
        {
            // Declares the expected parameter types; DiskPartition, string and profile parameters
            // may still arrive as null and are read with 'as'.
            ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET_VM, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET_TEMPLATE_LIST, typeof(Scenario[])));
            ParamKeyList.Add(new KeyValuePair<string, Type>(TARGETIMAGES, typeof(ScenarioImage[])));
            ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET_SERVERDEFINITION, typeof(ServerDefinition)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET_VMS, typeof(Manager)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET_DATASTORE, typeof(DiskPartition)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(AUTO_ON, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(INSTANCE_VM, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(ALTERNATIVE_VMNAME, typeof(string)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(SERVER_GROUP, typeof(ServerGroup)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINEPROFILE, typeof(MachineProfile)));

            // The server definition passed in is locked with the part's other lock targets.
            LockTarget.AddLockTargetKey(TARGET_SERVERDEFINITION, LockAction.Lock, true);
            PartsDescription = ZenvoNor.ActionSequence.Resource.CreateVirtualMachine_PartsDescription;
        }

        public override void Invoke()
        {
            // Parameters are read and validated before the destination lock check, because the
            // check needs vms, datastore and vm to be filled in.
            ValidateParameter();
            this.CheckDestinationAsLocked(vms, datastore, vm, CRATEVM_EVENTID);

            CreateOperation();
        }


        /// <summary>
        /// ロックの実施。
        /// 継承元のLockメソッドを最終的に呼び出すこと
        /// </summary>
        public override void Lock()
        {
            try
            {
                //テンプレート
                templates = (Scenario[])PartsParams[TARGET_TEMPLATE_LIST];
                // Also sets OpType from the templates, and the rest of Lock branches on that
                // value.
                CheckArgumentTemplates(templates);
                // VERIFY_SCENARIO分のロック
                foreach (var scenario in templates)
                {
                    LockTarget.AddLockTargetId(scenario.Identifier, ASLockManager.LockAction.ReferToVerification, true);
                }
                // Takes the scenario locks added above before any image work; HwProfileClone and
                // FullClone take no image or replica locks at all.
                base.Lock();

                if ((OpType == OperationType.HwProfileClone) || (OpType == OperationType.FullClone))
                    return;

                //イメージ
                targetImages = (ScenarioImage[])PartsParams[TARGETIMAGES];
                this.CheckArgumentScenarioImages(targetImages);
                foreach (ScenarioImage targetImage in targetImages)
                {
                    // CheckArgumentScenarioImages only rejects a null or empty array, so single
                    // null entries are caught here.
                    if (targetImage == null)
                    {
                        this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_ScenarioImage);
                    }
                    LockTarget.LockResource(targetImage.Identifier, ASLockManager.LockAction.Read, true);
                }

                // Templates and images are paired by index below and in CreateOperation, so their
                // counts must match.
                if (templates.Length != targetImages.Length)
                {
                    Logger(DLevel.WARN, "The number of the template and image is different.");
                    this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_TemplateInfo);
                }

                datastore = PartsParams[TARGET_DATASTORE] as DiskPartition;
                // For DiskClone the master replica is always locked. For linked types it is locked
                // when the image has a fixed replica or no datastore was given; otherwise only the
                // replica already on that datastore is locked, and none when there is no such
                // replica.
                for (int i = 0; i < targetImages.Length; i++)
                {
                    CreateEdgeCacheReplicaUnit replicaUnit = new CreateEdgeCacheReplicaUnit(this, templates[i],
                        targetImages[i], datastore);
                    if (OpType == OperationType.DiskClone)
                    {
                        // ディスククローンの場合、レプリカは必ずロックを掛ける
                        lockReplicaVms.Add(replicaUnit.GetMasterReplicaVM());
                    }
                    else if ((OpType == OperationType.LinkedCreate) || (OpType == OperationType.LinkedClone))
                    {
                        // リンククローン/リンク作成の場合は、固定レプリカの場合はロックを掛けて、
                        // データストア指定がされていればロックを掛ける
                        if (targetImages[i].FixedReplicaFlag || datastore == null)
                        {
                            lockReplicaVms.Add(replicaUnit.GetMasterReplicaVM());
                        }
                        else
                        {
                            Machine lockvm = replicaUnit.GetReplicaVmByDatastore();
                            if (lockvm != null)
                            {
                                lockReplicaVms.Add(lockvm);
                            }
                        }
                    }
                }
                // Every replica collected above is locked with the same verification action in one
                // pass, after all of them have been found.
                lockReplicaVms.ForEach(vm => LockTarget.LockResource(vm.Identifier, ASLockManager.LockAction.ReferToVerification, true));
            }
            catch (LockResourceException)
            {
                // Clearing keeps CreateOperation from later unlocking replicas this call never
                // locked.
                lockReplicaVms.Clear();
                throw;
            }
            catch (ReserveResourceException e)
            {
                lockReplicaVms.Clear();
                Logger(DLevel.WARN, "target  was already locked.");
                // Turns a reservation database failure into the same lock failure type the caller
                // already handles.
                throw new LockResourceException("ReserveDataBase error.", e);
            }
            catch (Exception e)
            {
                Error(e);
                throw;
            }
        }
        public override void Unlock()
        {
            // Base locks are released first; then any cost reservation still flagged is returned,
            // either the one on the new machine or the ticket.
            base.Unlock();

            if (this.reserveMachineCostFlg)
            {
                CostReservation.Instance.Unreserve(this.vms, this.newVM);
                this.reserveMachineCostFlg = false;
            }
            if (this.reserveCostFlg)
            {
                CostReservation.Instance.Unreserve(this.ticket);
                this.reserveCostFlg = false;
            }
        }



        // CSまたはDMに対する操作。
        private void CreateOperation()
        {
            // i selects the template tried; changeFlg and retryFlg allow one rename and one
            // address-conflict retry for the whole call.
            int i = 0;
            bool changeFlg = false;
            bool retryFlg = false;

            // A ticket passed in by an earlier part counts as an existing reservation, so the
            // first pass does not reserve again.
            this.reserveCostFlg = IsCostAlreadyReserved();
            Logger(DLevel.INFO, string.Format("IsCostAlreadyReserved:{0}", reserveCostFlg.ToString()));

            // ホスト(データセンタ)の仮登録チェック
            try
            {
                // A failed DPM check is logged through Error and ends the call before any cost is
                // reserved.
                CheckDPMSetting();
            }
            catch (Exception e)
            {
                Error(e);
                throw;
            }

            // Leaves only by break on success or by a rethrow; each retry path first releases the
            // ticket so the next pass reserves the cost for its own template.
            while (true)
            {
                try
                {
                    // The profile cost wins when it is positive and either this is the first
                    // template or the profile cost does not come from the scenario in use.
                    // Otherwise the template's own cost is used. Example: ProfileCost 50 taken
                    // from the scenario gives 50 for i = 0, but templates[1].Cost for i = 1. The
                    // non-short-circuit & and | are harmless here because both properties only
                    // read fields.
                    int regCost = ((ProfileCost > 0) & ((i == 0) | !IsScenarioProfileCost)) ? ProfileCost : templates[i].Cost;
                    Logger(DLevel.INFO, string.Format("{0} cost is {1}", templates[i].ManagedName, regCost));

                    if (!reserveCostFlg)
                    {
                        // サーバの残費用を確認し、費用を仮引当する。
                        ticket = null;
                        // On success ticket holds the new reservation; on failure the
                        // capacity-over message names the host and the machine.
                        reserveCostFlg = CostReservation.Instance.Reserve(vms, regCost, out ticket);
                        if (!reserveCostFlg)
                            ThrowFailOperationException(string.Format(Resource.CreateVirtualMachine_CapacityOver, VMOperationUtil.GetHostName(vms), vm.Name));
                    }

                    // オペレーションを作成する
                    if ((OpType == OperationType.HwProfileClone) || (OpType == OperationType.FullClone))
                        Operation = GetOperation(templates[i], null);
                    else
                        Operation = GetOperation(templates[i], targetImages[i]);
                    // A null operation means GetOperation had no case for OpType; the
                    // NotSupportedException handler below logs it.
                    if(Operation == null)
                        ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.CreateVirtualMachine_NotSupport);
                    // フルクローン、HWプロファイルクローンはロック解除しない。
                    if ((OpType != OperationType.HwProfileClone) && (OpType != OperationType.FullClone))
                        LockTarget.UnlockResource(targetImages[i].Identifier);
                    //オペレーションの実行。
                    ProviderOperation providerOrg = new ProviderOperation(this);
                    providerOrg.InvokeOperation(Operation);
                    // A completed operation without an exception is the only path that reaches
                    // break.
                    if (Operation.Completed && Operation.Exception == null)
                    {
                        if ((OpType != OperationType.HwProfileClone) && (OpType != OperationType.FullClone))
                        {
                            // Every image and replica lock is released, including those of
                            // templates never tried.
                            foreach (ScenarioImage image in targetImages)
                            {
                                if (image != null)
                                    LockTarget.UnlockResource(image.Identifier);
                            }

                            foreach (Machine replicaVm in lockReplicaVms)
                            {
                                if (replicaVm != null)
                                    LockTarget.UnlockResource(replicaVm.Identifier);
                            }
                        }

                        //作成されたVMをロック
                        try
                        {
                            if (Operation is ICreateVM)
                            {
                                // The created machine is registered as a lock target and locked by
                                // base.Lock; if that fails the status names the machine and the
                                // exception goes to the generic handler.
                                LockTarget.AddLockTargetId(((ICreateVM)Operation).VM.Identifier, LockAction.Register, true);
                            }
                            else if (Operation is ICloneVM)
                            {
                                LockTarget.AddLockTargetId(((ICloneVM)Operation).VM.Identifier, LockAction.Register, true);
                            }
                            base.Lock();
                        }
                        catch (Exception)
                        {
                            StatusDescription = string.Format(Resource.CreateVirtualMachine_LockFail, vm.Name);
                            throw;
                        }
                        

                        if (Operation is ICreateVM)
                        {
                            // newVM is the created machine with its cost set to regCost, read back
                            // through the operation's VM identifier.
                            this.newVM = SetMachineCost(((ICreateVM)Operation).VM.Identifier, regCost);
                        }
                        else if (Operation is ICloneVM)
                        {
                            this.newVM = SetMachineCost(((ICloneVM)Operation).VM.Identifier, regCost);
                        }
                        try
                        {
                            // The ticket reservation is swapped for one bound to newVM; the
                            // finally clears reserveCostFlg even if the swap throws, so Unlock
                            // never releases the ticket a second time.
                            this.reserveMachineCostFlg = CostReservation.Instance.UnreserveAndReserve(this.ticket, this.newVM);
                        }
                        finally
                        {
                            this.reserveCostFlg = false;
                        }
                        // A failed swap means the host has no room for the machine's cost, which
                        // is reported as capacity over.
                        if (!this.reserveMachineCostFlg)
                            ThrowFailOperationException(string.Format(Resource.CreateVirtualMachine_CapacityOver, VMOperationUtil.GetHostName(vms), vm.Name));

                        if (OpType != OperationType.HwProfileClone)
                        {
                            // A FullClone with no image has no history to record, so a high-level
                            // status message is raised instead.
                            if ((OpType == OperationType.FullClone) && (targetImages[i] == null))
                            {
                                var str = string.Format(
                                    System.Globalization.CultureInfo.InvariantCulture,
                                    Resource.CreateVirtualMachine_CannotRegisterHistory,
                                    vm.Name
                                );
                                StatusDescriptionWithLevel(this, new MessageEventArgs(str, EventHistoryLevel.High, Progress));
                            }
                            else
                            {
                                RegisterHistory(targetImages[i], this.newVM);
                            }
                        }
                        // The machine is reloaded before its access history is written; a failed
                        // reload ends the call as an invalid parameter.
                        if (!Reload<Machine>(ref this.newVM))
                        {
                            ThrowArgumentException("vm parameter is invalid.");
                        }
                        RegisterMachineAccessHistory(this.newVM);
                        // The created machine is handed to later parts under INSTANCE_VM.
                        SetReturnValue(INSTANCE_VM, this.newVM);
                        break;
                    }
                    else
                    {
                        // A failed or unfinished operation is rethrown here so the typed handlers
                        // below decide whether to retry.
                        throw Operation.Exception;
                    }
                }
                catch (InvalidVMServerException e)
                {
                    // An invalid VM server is never retried; it is logged with the host name and
                    // written to the event log.
                    ErrorLogger(e, Resource.CreateVirtualMachine_VMServerInvalid, VMOperationUtil.GetHostName(vms), vm.Name);
                    EventLogWriter(string.Format(ZenvoNor.ActionSequence.Resource.AS_EVLOG_CreateVirtualMachine_FAILED, e.Message));
                    throw;
                }
                catch (AddressConflictException e)
                {
                    // The first address conflict retries the same template after releasing the
                    // ticket; a second one fails the call.
                    if (!retryFlg)
                    {
                        ErrorLogger(e, Resource.CreateVirtualMachine_AddressConflict, vm.Name);
                        retryFlg = true;
                        if (reserveCostFlg)
                        {
                            CostReservation.Instance.Unreserve(this.ticket);
                            reserveCostFlg = false;
                        }
                    }
                    else
                    {
                        Error(e);
                        throw;
                    }
                }
                catch (DuplicateNameException e)
                {
                    // Without an alternative name a duplicate name fails at once.
                    if (alternativeVmname == null)
                    {
                        Error(e);
                        throw;
                    }

                    if (!changeFlg)
                    {
                        ErrorLogger(e, Resource.CreateVirtualMachine_DuplicateName, vm.Name, alternativeVmname);
                        changeFlg = true;
                        // The rename changes the Machine passed in, so later parts see the
                        // alternative name as well.
                        vm.Name = alternativeVmname;

                        if (reserveCostFlg)
                        {
                            CostReservation.Instance.Unreserve(this.ticket);
                            reserveCostFlg = false;
                        }
                    }
                    else
                    {
                        Error(e);
                        throw;
                    }
                }
                catch (OperationException e)
                {
                    //全部のテンプレートでOperation Exceptionが発生した場合は
                    //次の例外処理へ
                    if (i == templates.Length - 1)
                    {
                        Error(e);
                        throw;
                    }
                    // Any other operation failure moves on to the next template; only a failure on
                    // the last template is rethrown.
                    Logger(DLevel.WARN, "{0} : {1}", e.GetType().Name, e.Message);
                    Logger(DLevel.WARN, "CreateVM retry.Change template");
                    // Example: with three templates where 0 and 1 fail, passes use i = 0, 1 and 2,
                    // and a failure at 2 is rethrown; regCost is recomputed for each new i.
                    i++;
                    if (reserveCostFlg)
                    {
                        CostReservation.Instance.Unreserve(this.ticket);
                        reserveCostFlg = false;
                    }
                }
                catch (NotSupportedException)
                {
                    // Reached when no operation exists for OpType; it is written to the event log
                    // as not supported.
                    EventLogWriter(string.Format(ZenvoNor.ActionSequence.Resource.AS_EVLOG_CreateVirtualMachine_FAILED, ZenvoNor.ActionSequence.Resource.NotSupport_forEventlog));
                    Logger(DLevel.WARN, Resource.CreateVirtualMachine_Fail, vm.Name);
                    throw;
                }
                catch (Exception e)
                {
                    Error(e);
                    throw;
                }
            }
        }

        // 入力パラメーターを検査する。
        private void ValidateParameter()
        {
            // Any failure while reading or checking the parameters writes an invalid-parameter
            // event log entry and is then rethrown.
            try
            {
                //追加対象VM
                vm = PartsParams[TARGET_VM] as Machine;
                this.CheckParameterIsNotNull(vm, ZenvoNor.ActionSequence.Resource.Part_MachineInfo);
                //実行対象のVMS
                vms = PartsParams[TARGET_VMS] as Manager;
                this.CheckParameterIsNotNull(vms, ZenvoNor.ActionSequence.Resource.Part_ManagerInfo);
                //テンプレート
                templates = (Scenario[])PartsParams[TARGET_TEMPLATE_LIST];
                // Sets OpType again, so Invoke does not depend on values left by Lock.
                this.CheckArgumentTemplates(templates);
                // VERIFY_SCENARIO分のロックはLock()メソッド内で掛ける。

                //イメージ
                targetImages = (ScenarioImage[])PartsParams[TARGETIMAGES];
                this.CheckArgumentScenarioImages(targetImages);

                //サーバ定義
                serverDefinition = PartsParams[TARGET_SERVERDEFINITION] as ServerDefinition;
                // Besides this null check, the server definition is changed below by setting
                // RunningGroupId.
                this.CheckParameterIsNotNull(serverDefinition, ZenvoNor.ActionSequence.Resource.Part_ServerDefinitionInfo);

                // サーバグループ
                serverGroup = PartsParams[SERVER_GROUP] as ServerGroup;
                // The server group must be present and have a non-empty identifier.
                this.CheckArgumentServerGroup(serverGroup);

                // Hostのプロファイル設定
                customProfile = VMOperationUtil.GetHostProfile(serverDefinition, serverGroup);
                // The host profile is built from the server definition and group, then filled with
                // custom properties using the definition's owning group.
                ServerGroup owner = ZenvoNor.DataAccess.ServerGroup.GetOwner(serverDefinition);
                VMOperationUtil.SetCustomPropertyToHostProfile(customProfile, owner, serverGroup, serverDefinition, null);
                serverDefinition.RunningGroupId = serverGroup.Identifier;

                // データストア
                datastore = PartsParams[TARGET_DATASTORE] as DiskPartition;
                // 電源を投入する
                autoOn = (bool)PartsParams[AUTO_ON];
                // VM名重複時の代替名称
                alternativeVmname = PartsParams[ALTERNATIVE_VMNAME] as string;
                // ハードウェアプロファイル
                machineProfile = PartsParams[MACHINEPROFILE] as MachineProfile;
                // The hardware profile is passed on as read, before the DPM name check.
                ZenvoNor.DataAccess.TrafficShapingPolicyAccess.UpdateTrafficShapingPolicy(machineProfile);

                string errMessage;
                // A name rejected for DPM registration fails with the message returned by the
                // check.
                if (!VMOperationUtil.CheckDpmRegistableName(serverGroup, vm, serverDefinition, out errMessage))
                {
                    ThrowFailOperationException(errMessage);
                }
            }
            catch
            {
                EventLogWriter(string.Format(ZenvoNor.ActionSequence.Resource.AS_EVLOG_CreateVirtualMachine_FAILED, ZenvoNor.ActionSequence.Resource.InvalidParameter_forEventlog));
                throw;
            }
        }

        private void CheckArgumentScenarioImages(ScenarioImage[] images)
        {
            // Only a null or empty array is rejected; null entries are left to the callers.
            if ((images == null) || (images.Length == 0))
            {
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_ScenarioImage);
            }
        }

        private void CheckArgumentTemplates(Scenario[] templates)
        {
            if ((templates == null) || (templates.Length == 0))
            {
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_TemplateInfo);
            }

            // Every template must share the Type of the first; for example two templates of
            // different Type fail even if both are otherwise valid.
            if (Array.Exists<Scenario>(templates, (Scenario template) =>
                ((templates[0].Type != template.Type))))
            {
                ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.CreateVirtualMachine_InvalidTemplateSetting);
            }

            List<OperationType> checkOpTypes = new List<OperationType>();
            foreach (Scenario template in templates)
            {
                checkOpTypes.Add(VMOperationUtil.GetOperationType(template));
            }

            // The operation types derived from the templates must also match the first, so linked
            // and non-linked templates cannot be mixed.
            if (checkOpTypes.Exists(opType => (checkOpTypes[0] != opType)))
            {
                ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.CreateVirtualMachine_LinkCloneTypeMixed);
            }

            // The shared operation type becomes OpType, which drives locking, the DPM check and
            // operation building.
            OpType = checkOpTypes[0];
        }

        private void CheckArgumentServerGroup(ServerGroup serverGroup)
        {
            // A group with an empty Guid is rejected the same way as a missing group.
            if ((serverGroup == null) || (serverGroup.Identifier == Guid.Empty))
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_ServerGroupInfo);
        }

        private bool IsCostAlreadyReserved()
        {
            try
            {
                // The ticket field is filled here as a side effect; a null or wrongly typed value
                // yields false.
                ticket = PartsParams[keyCostReservationTicket] as CostReservationTicket;
                return ticket != null;
            }
            catch { }
            return false;
        }

        private void CheckDPMSetting()
        {
            // DataCenterへの仮登録チェック
            if (OpType == OperationType.HwProfileClone)
            {
                // A hardware profile clone also needs a registered DPM restore scenario.
                if (!VMOperationUtil.IsRegisterDPMRestoreScenario(vm, serverGroup, serverDefinition))
                {
                    ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.CreateVirtualMachine_NoRegisterDPMRestoreScneario);
                }
            }

            // DPM registration is required unless the type is FullClone or the first template uses
            // VMware customization.
            if (!VMOperationUtil.IsRegisterDPMSetting(serverGroup, serverDefinition, true)
                && (OpType != OperationType.FullClone)
                && (!VMOperationUtil.IsVMwareCustomize(templates[0])))
            {
                ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.CreateVirtualMachine_NoRegisterMachineToDPM);
            }

        }

        private IOperation GetOperation(Scenario template, ScenarioImage image)
        {
            // A null template is logged and raised as an argument error before any operation is
            // built.
            if (template == null)
            {
                Logger(DLevel.ERROR, "GetOperation(Template is Invalid");
                ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_TemplateInfo);
            }

            Machine server = null;

            // HwProfileClone and FullClone build without a replica; the other three first prepare
            // one through PreCreate.
            switch (OpType)
            {
                case OperationType.HwProfileClone:
                    return OperationFactory.CloneEmptyVM(vm, template, machineProfile, vms, datastore);
                case OperationType.LinkedClone:
                    // A replica returned by PreCreate is locked for verification and added to
                    // lockReplicaVms, so CreateOperation unlocks it after a successful creation.
                    server = PreCreate(vms, template, image, datastore);
                    if (server != null)
                    {
                        try
                        {
                            // A cancellation during the replica lock is rethrown as this part's
                            // own cancel exception.
                            ZenvoNor.ActionSequence.Parts.VMOperationUtil.LockResourceForVM(this, server, LockAction.ReferToVerification, System.Int32.MaxValue);
                        }
                        catch (CancelException)
                        {
                            ThrowCancelException();
                        }
                        this.lockReplicaVms.Add(server);
                    }
                    
                    return OperationFactory.LinkedCloneVM(vm, template, server, machineProfile, vms, Datastore);
                case OperationType.LinkedCreate:
                    server = PreCreate(vms, template, image, datastore);
                    if (server != null)
                    {
                        try
                        {
                            ZenvoNor.ActionSequence.Parts.VMOperationUtil.LockResourceForVM(this, server, LockAction.ReferToVerification, System.Int32.MaxValue);
                        }
                        catch (CancelException)
                        {
                            ThrowCancelException();
                        }
                        this.lockReplicaVms.Add(server);
                    }
                    return OperationFactory.LinkedCreateVM(vm, template, server, customProfile, machineProfile, vms, Datastore, autoOn);
                case OperationType.DiskClone:
                    server = PreCreate(vms, template, image, datastore); 

                    if (server != null)
                    {
                        try
                        {
                            ZenvoNor.ActionSequence.Parts.VMOperationUtil.LockResourceForVM(this, server, LockAction.ReferToVerification, System.Int32.MaxValue);
                        }
                        catch (CancelException)
                        {
                            ThrowCancelException();
                        }
                        this.lockReplicaVms.Add(server);
                    }
                    return OperationFactory.FullCloneVM(vm, template, server, customProfile, machineProfile, vms, Datastore);
                case OperationType.FullClone:
                    return OperationFactory.CreateVM(vm, template, customProfile, machineProfile, vms, datastore, autoOn);
            }

            // Reached only for an operation type with no case above; CreateOperation turns the
            // null into a not-supported failure.
            return null;
        }

        private void Error(Exception e)
        {
            // The file log entry naming the machine is skipped when vm was never read, but the
            // event log entry is always written.
            if (vm != null)
            {
                ErrorLogger(e, Resource.CreateVirtualMachine_Fail, vm.Name);
            }
            EventLogWriter(string.Format(ZenvoNor.ActionSequence.Resource.AS_EVLOG_CreateVirtualMachine_FAILED, e.Message));
        }

        private void EventLogWriter(string message)
        {
            // Every entry from this part is written as an Error with the part's event id.
            PartsLog.PutEventLog(message, System.Diagnostics.EventLogEntryType.Error,
                CRATEVM_EVENTID);
        }

    }
}

/*
 * Moves one virtual machine to another hypervisor host by trying, in a fixed order, whichever of
 * three requested kinds apply: migration (optionally suspended), move or storage migration
 * (optionally system disk only, optionally to a datastore), and failover. Invoke validates the
 * parameters, turns the three booleans into a flag set and hands control to InvokeOperations. A
 * failure there falls through to the next requested kind, except that cancellation, wrapped
 * startup failures and any failover failure end the part. Each kind walks the candidate host list
 * in order: it reserves capacity, checks locks, runs one provider operation and may power the
 * machine on. The machine record and its server definition record the start, success and failure,
 * while currentOperations is shared, under a lock, with Cancel and the progress handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;
using ConfigModel = ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;

using ZenvoNor.Provider;
using ZenvoNor.ActionSequence;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using Manager = ZenvoNor.Model.Manager;
using DiskPartition = ZenvoNor.Model.DiskPartition;


namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 仮想サーバを移動する (WAPE-2955)
    /// </summary>
    public class MigrateVirtualMachine : PartBase
    {
        /// <summary>
        /// 移動対象VM
        /// </summary>
        public const string TARGET_VM = "target_vm";

        /// <summary>
        /// 移動先ホストリスト
        /// </summary>
        public const string TARGET_VMS_LIST = "target_vmslist";

        /// <summary>
        /// 移動先データストア
        /// </summary>
        public const string TARGET_DATASTORE = "target_datastore";

        /// <summary>
        /// Migrateを行うか
        /// </summary>
        public const string ISMIGRATE = "isMigrate";
        /// <summary>
        /// Migrateを休止状態で行うフラグ
        /// </summary>
        public const string MIGRATEWITHSUSPEND = "MigrateWithSuspend";
        /// <summary>
        /// Moveを行うか
        /// </summary>
        public const string ISMOVE = "isMove";
        /// <summary>
        /// Moveをシャットダウン状態で行うフラグ
        /// </summary>
        public const string MOVEWITHSHUTDOWN = "MoveWithShutdown";
        /// <summary>
        /// 移動対象のディスクにシステムディスクのみを対象とするためのフラグ
        /// </summary>
        public const string MOVEONLYSYSTEMDISK = "MoveOnlySystemDisk";
        /// <summary>
        /// Failoverを行うか
        /// </summary>
        public const string ISFAILOVER = "isFailover";


        /// <summary>
        /// 移動した仮想サーバ
        /// </summary>
        public const string INSTANCE_VM = "instance_vm";


        /// <summary>
        /// 起動するか否かのパラメータ
        /// </summary>
        public const string AUTO_ON = "auto_on";


        #region memberVariable

        /// <summary>
        /// 移動対象VM
        /// </summary>
        private Machine vm;

        /// <summary>
        /// 移動先ホストリスト
        /// </summary>
        private Manager[] vmslist;

        /// <summary>
        /// 移動先データストア
        /// </summary>
        private DiskPartition datastore;

        /// <summary>
        /// Migrateを休止状態で行うフラグ
        /// </summary>
        private bool migrateWithSuspend;
        /// <summary>
        /// システムディスクのみ移す場合のフラグ
        /// </summary>
        private bool moveOnlySystemDisk;
        /// <summary>
        /// 起動するか否かのフラグ
        /// </summary>
        private bool autoOn;

        /// <summary>
        /// Default for the move mode. ValidateParameter always overwrites it from MOVEWITHSHUTDOWN,
        /// so the initial true only matters if this field is read before Invoke. True selects the
        /// shutdown-style move name and mode; false selects storage migration in both the operation
        /// name and OperationFactory.MoveVM.
        /// </summary>
        private bool moveWithShutdown = true;
        
        /// <summary>
        /// Move操作の途中で起動しなかった場合
        /// </summary>
        private bool IsStartUpException_Move;

        /// <summary>
        /// 移動経過状況
        /// </summary>
        private List<IOperation> currentOperations = new List<IOperation>();
        /// <summary>
        /// 最後に実施したmoveVMMigrateOperation
        /// </summary>
        private string lastOperationName = "";

        /// <summary>
        /// 識別子：仮想サーバ移動(Migrate)の操作を行う
        /// </summary>
        private MigrateType operationType;

        /// <summary>
        /// 電源启動处理 
        /// </summary>
        StartupTarget poweronOperation = null;
        /// <summary>
        /// 电源断处理
        /// </summary>
        ShutdownTarget shutdownOperation = null;

        /// <summary>
        /// レジストリのパス
        /// </summary>
        private static readonly string REGISTRY_PATH = "SOFTWARE\\CALTETIX\\PVM\\ActionSequence";
        /// <summary>
        /// レジストリのキー
        /// </summary>
        private static readonly string REGISTRY_MAXMIGRATE_VALUE = "MaxMigrateOperation";
        /// <summary>
        /// move,migrate,failover操作リトライ回数のデフォルト値
        /// </summary>
        private const int maxMigrateOperationDefault = 3;

        /// <summary>
        /// 一つの操作に対してリトライを行う回数
        /// </summary>
        private static int maxMigrateOperation = maxMigrateOperationDefault;

        /// <summary>
        /// migrateの連続実行回数
        /// </summary>
        private int migrateVM_InvokeCount = 0;
        /// <summary>
        /// moveの連続実行回数
        /// </summary>
        private int moveVM_InvokeCount = 0;
        /// <summary>
        /// failoverの連続実行回数
        /// </summary>
        private int failoverVM_InvokeCount = 0;

        /// <summary>
        /// 最終移動先のハイパーバイザー
        /// </summary>
        private Manager destinationVMS;
        #endregion


        #region constructor


        /// <summary>
        /// Initializes static members of the <see cref="MigrateVirtualMachine"/> class.
        /// </summary>
        static MigrateVirtualMachine()
        {
            // The per-kind retry limit comes from the registry once per process, passing
            // maxMigrateOperationDefault as the fallback argument. The int cast throws if the
            // returned object is not a boxed int.
            maxMigrateOperation = (int)VMOperationUtil.GetValue(REGISTRY_PATH, REGISTRY_MAXMIGRATE_VALUE, maxMigrateOperationDefault);
            // A stored 0 would disable the limit check entirely. The per-kind counters are
            // incremented before each attempt, so they are at least 1 and never equal 0.
            if (maxMigrateOperation == 0)
            {
                // Example: a configured 0 becomes 3. The third failed attempt of one kind then
                // stops the host loop even if more hosts remain.
                maxMigrateOperation = maxMigrateOperationDefault;
            }
        }

        /// <summary>
        /// Initializes a new instance of the MigrateVirtualMachine class.
        /// </summary>
        public MigrateVirtualMachine()
            : base()
        {
            // Each key/type pair declares a parameter this part accepts. ValidateParameter and
            // CheckMigrateOperationType later read these keys from PartsParams by the same
            // constant names.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET_VM, typeof(ConfigModel.Machine)));

            // The host list is an array, and its order is the order in which destinations are
            // tried by all three kinds.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET_VMS_LIST, typeof(ConfigModel.Manager[])));

            // The datastore may be absent. ValidateParameter uses an "as" cast, and MoveInvokeUnit
            // skips the datastore lock check when it is null.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET_DATASTORE, typeof(ConfigModel.DiskPartition)));

            this.ParamKeyList.Add(new KeyValuePair<string, Type>(ISMIGRATE, typeof(bool)));

            this.ParamKeyList.Add(new KeyValuePair<string, Type>(ISMOVE, typeof(bool)));

            this.ParamKeyList.Add(new KeyValuePair<string, Type>(ISFAILOVER, typeof(bool)));

            // INSTANCE_VM is listed as a parameter key but is used as this part's output.
            // SetReturnValue writes the re-read machine to it after every status update, or writes
            // the input machine when nothing is requested.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(INSTANCE_VM, typeof(ConfigModel.Machine)));

            this.ParamKeyList.Add(new KeyValuePair<string, Type>(AUTO_ON, typeof(bool)));

            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MIGRATEWITHSUSPEND, typeof(bool)));

            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MOVEWITHSHUTDOWN, typeof(bool)));

            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MOVEONLYSYSTEMDISK, typeof(bool)));

            // The target machine is registered as a lock target under the STORAGEMIGRATION action.
            // Destination host and datastore locks are only checked per attempt in the unit
            // methods, not taken here.
            this.LockTarget.AddLockTargetKey(TARGET_VM, ASLockManager.LockAction.STORAGEMIGRATION, true);

            // The part's description text comes from resources, not from the parameters.
            this.PartsDescription = Resource.MigrateVirtualMachine_PartsDescription;
        }
        #endregion



        #region main

        /// <summary>
        /// Entry point
        /// </summary>
        public override void Invoke()
        {
            // Order matters: ValidateParameter fills vm, vmslist, datastore and the flags.
            // CheckMigrateOperationType and every later step read those fields.
            this.ValidateParameter();
            // operationType is only ever OR-ed into, so it starts from its default value on a
            // fresh instance.
            this.CheckMigrateOperationType();

            // 操作が指定されていない場合
            if ((operationType & MigrateType.ALL) == 0)
            {
                // With no kind requested, the machine is returned unchanged. No status, event log
                // or server definition update happens, and no host is contacted.
                this.SetReturnValue(INSTANCE_VM, vm);
                return;
            }

            // Writes PROCESSING, logs event 2800 and marks the server definition as moving before
            // any provider call. This also replaces this.vm with a fresh database read.
            this.SetMachineExecuteStatus(this.vm, ExecuteStatus.PROCESSING);
            // Any exception escaping here has already set FAILED on the machine, because
            // InvokeOperations marks failure before rethrowing.
            InvokeOperations();
        }

        /// <summary>
        /// 仮想サーバの移動処理(Migrate,Move,Failover)を行います
        /// </summary>
        private void InvokeOperations()
        {
            // Collects failures across the fallback chain. ThrowException always rethrows the
            // first entry, so the reported error is the earliest failure, not the latest. Example:
            // migrate fails, move fails, failover fails, and the migrate exception is thrown.
            List<Exception> exceptions = new List<Exception>();

            // Migration is always attempted first when requested, and a success returns without
            // trying move or failover.
            if ((operationType & MigrateType.MIGRATE) == MigrateType.MIGRATE)
            {
                try
                {
                    // Passes the fields as arguments. MigrateInvoke refreshes this.vm, but its
                    // loop keeps using the reference passed here.
                    this.MigrateInvoke(vm, vmslist);
                    this.SetMachineExecuteStatus(this.vm, ExecuteStatus.COMPLETED);

                    // ステータスにlastOperationNameを表示するため、ここでは更新しない
                    return;
                }
                catch (FailStatusException e)
                {
                    // FailStatusException is what CallStartUpTargetParts produces when power-on
                    // after a successful migration fails. The machine has then already moved, so
                    // the chain stops instead of trying a move.
                    exceptions.Add(e);
                    this.SetMachineExecuteStatus(this.vm, ExecuteStatus.FAILED);
                    this.ThrowException(exceptions.ToArray());
                }
                catch (CancelException e)
                {
                    // Cancellation never falls through to move or failover.
                    exceptions.Add(e);
                    this.SetMachineExecuteStatus(this.vm, ExecuteStatus.FAILED);
                    this.ThrowException(exceptions.ToArray());
                }
                catch (Exception e)
                {
                    // Other failures are recorded and fall through to the next requested kind.
                    // This part only throws here when migration was the only kind requested.
                    exceptions.Add(e);
                    if (((operationType & MigrateType.MOVE) != MigrateType.MOVE) &&
                        ((operationType & MigrateType.FAILOVER) != MigrateType.FAILOVER))
                    {
                        this.SetMachineExecuteStatus(this.vm, ExecuteStatus.FAILED);
                        this.ThrowException(exceptions.ToArray());
                    }
                }
            }

            // Reached on first entry when migration was not requested, or after a non-final
            // migration failure.
            if ((operationType & MigrateType.MOVE) == MigrateType.MOVE)
            {
                try
                {
                    this.MoveInvoke(vm, vmslist, datastore);
                    this.SetMachineExecuteStatus(this.vm, ExecuteStatus.COMPLETED);

                    // ステータスにlastOperationNameを表示するため、ここでは更新しない
                    return;
                }
                catch (CancelException e)
                {
                    // Cancellation during move stops the chain even when failover was also
                    // requested.
                    exceptions.Add(e);
                    //キャンセル時はMove処理で例外発生した場合は、ここでのエラーログは不要
                    this.SetMachineExecuteStatus(this.vm, ExecuteStatus.FAILED);
                    this.ThrowException(exceptions.ToArray());
                }
                catch (Exception e)
                {
                    // Here the failure falls through to failover only when failover is requested
                    // and the failure did not come from powering on after a completed move.
                    // IsStartUpException_Move distinguishes the two.
                    exceptions.Add(e);
                    //MOVE操作のStartupで失敗した場合は例外をスローする
                    if ((operationType & MigrateType.FAILOVER) != MigrateType.FAILOVER || IsStartUpException_Move)
                    {
                        this.SetMachineExecuteStatus(this.vm, ExecuteStatus.FAILED);
                        this.ThrowException(exceptions.ToArray());
                    }
                }
            }

            // Failover is the last kind, so any failure here ends the part.
            if ((operationType & MigrateType.FAILOVER) == MigrateType.FAILOVER)
            {
                try
                {
                    // When this is reached after earlier failures, destinationVMS and
                    // lastOperationName keep the values of the most recent successful step or
                    // attempt. The kind methods only overwrite them when they get that far.
                    this.FailOverInvoke(vm, vmslist);
                    this.SetMachineExecuteStatus(this.vm, ExecuteStatus.COMPLETED);

                    // ステータスにlastOperationNameを表示するため、ここでは更新しない
                }
                catch (Exception e)
                {
                    // Any exception here, including cancellation, marks FAILED and rethrows the
                    // first recorded failure, which may be an earlier migrate or move error.
                    exceptions.Add(e);
                    this.SetMachineExecuteStatus(this.vm, ExecuteStatus.FAILED);
                    this.ThrowException(exceptions.ToArray());
                }
            }
        }


        /// <summary>
        /// 渡された例外を確認してSubParamに設定しておき、最後にスローします
        /// </summary>
        /// <param name="exceptions">発生した例外リスト</param>
        private void ThrowException(Exception[] exceptions)
        {
            // An empty or null list means nothing to throw, and the caller simply continues.
            if (exceptions == null || exceptions.Length == 0)
            {
                return;
            }
            // Only the first exception is thrown; the others in the list are discarded.
            throw exceptions[0];
        }


        #endregion


        #region 引数, 文字列の取得及びチェック

        /// <summary>
        /// 必須項目チェック
        /// </summary>
        private void ValidateParameter()
        {
            // An "as" cast: a value of the wrong type becomes null and is rejected the same way as
            // a missing one.
            this.vm = this.PartsParams[TARGET_VM] as Machine;
            if (this.vm == null)
            {
                // ThrowArgumentException is used to reject the parameter here, and the message
                // names the machine information resource.
                this.ThrowArgumentException(Resource.Part_MachineInfo);
            }

            // A direct cast: a value of another type throws InvalidCastException instead of being
            // reported as a missing host list.
            this.vmslist = (Manager[])this.PartsParams[TARGET_VMS_LIST];
            
            // Null and zero-length lists are both rejected. The kind loops rely on at least one
            // host, because "last host" is computed as Length - 1.
            if (this.vmslist == null || (this.vmslist != null && this.vmslist.Length == 0))
            {
                this.ThrowArgumentException(Resource.Part_ManagerInfo);
            }

            // No datastore means the provider picks placement. It also means no datastore lock is
            // checked in MoveInvokeUnit.
            this.datastore = this.PartsParams[TARGET_DATASTORE] as DiskPartition;
        
            // These four flags are unboxed directly, so a null value throws NullReferenceException
            // rather than defaulting to false.
            this.autoOn = (bool)this.PartsParams[AUTO_ON];

            this.migrateWithSuspend = (bool)this.PartsParams[MIGRATEWITHSUSPEND];

            this.moveWithShutdown = (bool)this.PartsParams[MOVEWITHSHUTDOWN];

            this.moveOnlySystemDisk = (bool)this.PartsParams[MOVEONLYSYSTEMDISK];
        }

        #endregion


        #region private function

        /// <summary>
        /// MVPのExecuteStatusを更新します。ServerDefinitionのRequestStatusも更新します。
        /// </summary>
        /// <param name="targetVm">初期選択時のVM</param>
        /// <param name="status">状態</param>
        private void SetMachineExecuteStatus(Machine targetVm, ExecuteStatus status)
        {
            // Stays empty unless a branch below both has a vm and chooses to log.
            string statusDescriptionMsg = "";

            // 処理状況に進捗具合を追加
            string progressMessageParam = this.lastOperationName;
            // 初期選択時のVM情報で登録
            ZenvoNor.Model.ServerDefinition sd = null;
            // The server definition is looked up from targetVm, but only while the field vm is
            // set. With no current vm, the RequestStatus changes below are skipped.
            if (this.vm != null)
            {
                sd = ZenvoNor.DataAccess.ServerDefinition.Read(targetVm);
            }

            // Each status writes one event log entry with its own id (2800, 2801, 2802) and one
            // RequestStatus value on the server definition.
            switch (status)
            {
                case ExecuteStatus.PROCESSING:

                    /// vmが登録されていない場合、ログを出力しない
                    if (this.vm != null)
                    {
                        // The start message lists every requested kind in one string, for example
                        // a migration name and a failover name joined by a comma, via
                        // BuildOperationTypeMessage.
                        statusDescriptionMsg = String.Format(Resource.MigrateVirtualMachine_Start, this.vm.Name, BuildOperationTypeMessage(operationType));
                        this.PutEventLog(statusDescriptionMsg, System.Diagnostics.EventLogEntryType.Information, 2800);
                    }

                    // ServerDefinitionに状態を設定
                    if (sd != null)
                    {
                        // The running job is taken from the remoting call context under the "Job"
                        // slot. When none is present, RequestType keeps its stored value.
                        IJob job = System.Runtime.Remoting.Messaging.CallContext.GetData("Job") as IJob;
                        if (job != null)
                        {
                            sd.RequestType = job.RequestStatus;
                        }
                        sd.RequestStatus = RequestStatus.MOVE_SET_MOVING;
                    }
                    break;
                // COMPLETED logs only when a destination host was actually recorded. A kind that
                // finished without setting destinationVMS produces no completion event.
                case ExecuteStatus.COMPLETED:
                    // 移動しなかった場合、ログを出力しない
                    if (this.vm != null && this.destinationVMS != null)
                    {
                        // A " ({2})" placeholder is appended to the resource format so the last
                        // attempted operation name (for example the move name with its system-disk
                        // suffix) appears after the host name.
                        statusDescriptionMsg = String.Format(
                            Resource.MigrateVirtualMachine_Complete + " ({2})",
                            this.vm.Name,
                            this.destinationVMS.HostName,
                            progressMessageParam);

                        this.PutEventLog(statusDescriptionMsg, System.Diagnostics.EventLogEntryType.Information, 2801);
                    }

                    // ServerDefinitionの移動終了を設定
                    if (sd != null)
                    { 
                        sd.RequestStatus = RequestStatus.MOVE_SET_COMPLETED;
                    }
                    break;
                // FAILED is logged with Information severity and includes lastOperationName. That
                // name is empty if failure happened before any host attempt was reached.
                case ExecuteStatus.FAILED:
                    /// vmが登録されていない場合、ログを出力しない
                    if (this.vm != null)
                    {
                        statusDescriptionMsg = String.Format(Resource.MigrateVirtualMachine_MigrateInvokeFail, this.vm.Name, progressMessageParam);
                        this.PutEventLog(statusDescriptionMsg, System.Diagnostics.EventLogEntryType.Information, 2802);
                    }

                    // ServerDefinitionに失敗を設定
                    if (sd != null)
                    {
                        sd.RequestStatus = RequestStatus.MOVE_SET_FAILED;
                    }
                    break;

            }

            // 排他処理するためデータベースから値を取得
            vm = ZenvoNor.DataAccess.Machine.Read(targetVm.Identifier);
            // The machine is re-read by identifier so that the status is written onto the current
            // database row, not onto the stale copy passed in. A missing row becomes a
            // FailOperationException.
            if (vm == null)
            {
                this.Logger(DLevel.ERROR, "VM Id is invalid");
                this.ThrowFailOperationException(Resource.MigrateVirtualMachine_CannotSetExecuteStatus);
            }

            // ExecuteStatus
            vm.ExecuteStatus = status;

            // Every persistence or notification failure in this block is converted into one
            // FailOperationException, and the original exception is only logged.
            try
            {
                // Saves the machine with its new ExecuteStatus first. The server definition is
                // saved afterwards only if it was found.
                DataAccess.DataAccessBase<ConfigModel.Machine, ConfigModel.MachineCollection>.Update(vm);

                // Event EventArgs with the machine target:
                MachineLogTargetEventArgs logTargetEvent = new MachineLogTargetEventArgs(this.vm, StatusType.Modify);

                // Notify the server of the changed model to refresh the inventory:
                this.CreateDescriptionLogTarget(this, logTargetEvent);

                if (sd != null)
                {
                    // Trace output shows the stored numeric RequestStatus and RequestType as enum
                    // names.
                    this.Logger(DLevel.TRACE, String.Format("Target Host is ({0}). RequestStatus is ({1}), RequestType is ({2})",
                        sd.HostName, ((RequestStatus)sd.RequestStatus).ToString(), ((RequestType)sd.RequestType).ToString()));
                    ZenvoNor.DataAccess.ServerDefinition.Update(sd);
                }
                // INSTANCE_VM is refreshed on every status change, so the caller sees the last
                // persisted machine state.
                this.SetReturnValue(INSTANCE_VM, vm);
            }
            catch (Exception e)
            {
                this.Logger(DLevel.ERROR, e.GetType().Name);
                this.Logger(DLevel.ERROR, e.Message);
                this.ThrowFailOperationException(Resource.MigrateVirtualMachine_CannotSetExecuteStatus);
            }
        }

        /// <summary>
        /// MVPのEventPolicyStatusを更新します。
        /// </summary>
        /// <param name="targetVm">初期選択時のVM</param>
        /// <param name="status">状態</param>
        private void SetMachineEventPolicyStatus(Machine targetVm, EventPolicyStatus status)
        {
            // 排他処理するためデータベースから値を取得
            vm = ZenvoNor.DataAccess.Machine.Read(targetVm.Identifier);
            // Same re-read rule as in SetMachineExecuteStatus. A vanished machine raises
            // FailOperationException.
            if (vm == null)
            {
                this.Logger(DLevel.ERROR, "VM Id is invalid");
                this.ThrowFailOperationException(Resource.MigrateVirtualMachine_CannotSetEventPolicytatus);
            }

            this.Logger(DLevel.DEBUG, "Machine[{0}] is EventPolicyStatus[{1}]", vm.Name, vm.EventPolicyStatus.ToString());
            // Skips the write when the machine is not running or already has the requested policy
            // status, so a repeated call costs one read and no update.
            if (!ZenvoNor.DataAccess.Machine.IsRunning(vm) || vm.EventPolicyStatus == status)
            {
                return;
            }

            vm.EventPolicyStatus = status;

            try
            {
                // An update failure is logged and rethrown as FailOperationException.
                DataAccess.DataAccessBase<ConfigModel.Machine, ConfigModel.MachineCollection>.Update(vm);
            }
            catch (Exception e)
            {
                this.Logger(DLevel.ERROR, e.GetType().Name);
                this.Logger(DLevel.ERROR, e.Message);
                this.ThrowFailOperationException(Resource.MigrateVirtualMachine_CannotSetEventPolicytatus);
            }
        }

        /// <summary>
        /// Migrate処理を行います
        /// </summary>
        /// <param name="vm">操作対象VM</param>
        /// <param name="vmsList">操作先vmsList</param>
        private void MigrateInvoke(Machine vm, ConfigModel.Manager[] vmsList)
        {
            // Suspended migration and live migration share all logic. They differ only in this
            // display name and in the flag passed to OperationFactory.MigrateVM.
            string operationName = this.migrateWithSuspend ? Resource.MigrateVirtualMachine_QuickMigrationOperation : Resource.MigrateVirtualMachine_MigrationOperation;
            this.StatusDescription = string.Format(Resource.MigrateVirtualMachine_MigrateInvokeStart, operationName);

            // Fails the whole migration early if the machine row no longer exists.
            this.RefreshVMModel();
            bool isReserved = false;

            // Hosts are tried strictly in list order until one succeeds. Example: for [A, B, C],
            // if A has no capacity it is skipped, B throws OperationException and the loop
            // continues, and C succeeds so destinationVMS becomes C.
            for (int i = 0; i < vmsList.Length; i++)
            {
                try
                {
                    this.StatusDescription = string.Format(Resource.MigrateVirtualMachine_Move, vm.Name, VMOperationUtil.GetHostName(vmsList[i]));

                    // VMStartする場合のみ取る
                    if (autoOn || (!autoOn && vm.PowerStatus == PowerStatus.ON))
                    {
                        isReserved = CostReservation.Instance.Reserve(vmsList[i], vm);
                        if (!isReserved)
                        {
                            this.Logger(DLevel.ERROR, "Capacity Over VMS:{0}", VMOperationUtil.GetHostName(vmsList[i]));
                            // Running out of capacity on the last host is the only capacity case
                            // that fails the kind. On earlier hosts it just moves to the next one.
                            if (i == vmsList.Length - 1)
                            {
                                this.ThrowFailOperationException(string.Format(Resource.MigrateVirtualMachine_MigrateCapacityOver, VMOperationUtil.GetHostName(vmsList[i]), vm.Name, operationName));
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }

                    // Set before the attempt so that a failure status message names the operation
                    // that was in progress.
                    this.lastOperationName = operationName;
                    this.MigrateInvokeUnit(vm, vmsList[i]);
                    // Only a completed unit records the destination that COMPLETED logging
                    // reports.
                    this.destinationVMS = vmsList[i];

                    // 移動終了
                    this.StatusDescription = string.Format(Resource.MigrateVirtualMachine_Complete, vm.Name, VMOperationUtil.GetHostName(vmsList[i]));
                    // The break still runs the finally block, so the capacity reservation is
                    // released even after success.
                    break;
                }
                catch (InvalidVMException e)
                {
                    // InvalidVMException means the machine itself is unusable, so no other host is
                    // tried.
                    this.ErrorLogger(e, Resource.MigrateVirtualMachine_MigrateInvokeFail, vm.Name, operationName);
                    // vmが無効な場合は、他のHostでも失敗するためスローして終了
                    throw;
                }
                catch (OperationException e)
                {
                    this.ErrorLogger(e, Resource.MigrateVirtualMachine_MigrateInvokeFail, vm.Name, operationName);

                    // 操作回数の上限に達した場合
                    if (maxMigrateOperation == this.migrateVM_InvokeCount)
                    {
                        this.Logger(DLevel.ERROR, "The limit({0}) of Migrate operation({1}) was exceeded.", maxMigrateOperation, this.migrateVM_InvokeCount);
                        throw;
                    }
                    // 最後のホストの場合
                    if (i == vmsList.Length - 1)
                    {
                        throw;
                    }
                    continue;
                }
                catch (CancelException e)
                {
                    this.ErrorLogger(e, Resource.MigrateVirtualMachine_MigrateInvokeCancel, vm.Name, operationName);
                    throw;
                }
                catch (Exception e)
                {
                    this.ErrorLogger(e, Resource.MigrateVirtualMachine_MigrateInvokeFail, vm.Name, operationName);
                    throw;
                }
                finally
                {
                    // The reservation covers one attempt only. It is released on success, failure,
                    // skip and rethrow, and isReserved is reset so the next host starts clean.
                    if (isReserved)
                    {
                        CostReservation.Instance.Unreserve(vmsList[i], vm);
                        isReserved = false;
                    }
                }
            }
        }

        /// <summary>
        /// MoveもしくはStorageMigration処理を行います
        /// </summary>
        /// <param name="vm">操作対象VM</param>
        /// <param name="vmsList">操作先vmsList</param>
        /// <param name="datastore">配置先データストア</param>
        private void MoveInvoke(Machine vm, ConfigModel.Manager[] vmsList, DiskPartition datastore)
        {
            // The base name follows the shutdown flag, and the system-disk resource text is
            // appended when only the system disk is moved. The same rule is repeated in
            // BuildOperationTypeMessage.
            string operationName = this.moveWithShutdown ? Resource.MigrateVirtualMachine_MoveOperation : Resource.MigrateVirtualMachine_StorageMigrationOperation;
            operationName = this.moveOnlySystemDisk ? (operationName + Resource.MigrateVirtualMachine_MoveOnlySystemDisk) : operationName;
            this.StatusDescription = string.Format(Resource.MigrateVirtualMachine_MigrateInvokeStart, operationName);

            bool isReserved = false;

            // Same host-order loop as MigrateInvoke, but without refreshing the machine model
            // first.
            for (int i = 0; i < vmsList.Length; i++)
            {
                try
                {
                    this.StatusDescription = string.Format(Resource.MigrateVirtualMachine_Move, vm.Name, VMOperationUtil.GetHostName(vmsList[i]));

                    // Unlike migration, a move reserves capacity only when auto-on is requested,
                    // regardless of the machine's current power state.
                    if (autoOn)
                    {
                        isReserved = CostReservation.Instance.Reserve(vmsList[i], vm);
                        if (!isReserved)
                        {
                            this.Logger(DLevel.ERROR, "Capacity Over VMS:{0}", VMOperationUtil.GetHostName(vmsList[i]));
                            if (i == vmsList.Length - 1)
                            {
                                this.ThrowFailOperationException(string.Format(Resource.MigrateVirtualMachine_MigrateCapacityOver, VMOperationUtil.GetHostName(vmsList[i]), vm.Name, operationName));
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }

                    this.lastOperationName = operationName;
                    // May raise the power-on failure that sets IsStartUpException_Move after the
                    // move itself has completed.
                    this.MoveInvokeUnit(vm, vmsList[i], datastore);
                    this.destinationVMS = vmsList[i];

                    // 移動終了
                    this.StatusDescription = string.Format(Resource.MigrateVirtualMachine_Complete, vm.Name, VMOperationUtil.GetHostName(vmsList[i]));
                    break;
                }
                catch (InvalidVMException e)
                {
                    this.ErrorLogger(e, Resource.MigrateVirtualMachine_MigrateInvokeFail, vm.Name, operationName);
                    // vmが無効な場合は、他のHostでも失敗するためスローして終了
                    throw;
                }
                catch (OperationException e)
                {
                    this.ErrorLogger(e, Resource.MigrateVirtualMachine_MigrateInvokeFail, vm.Name, operationName);

                    // 操作回数の上限に達した場合
                    if (maxMigrateOperation == this.moveVM_InvokeCount)
                    {
                        this.Logger(DLevel.ERROR, "The limit({0}) of Move operation({1}) was exceeded.", maxMigrateOperation, this.moveVM_InvokeCount);
                        throw;
                    }
                    // 最後のホストの場合
                    if (i == vmsList.Length - 1)
                    {
                        throw;
                    }
                    continue;
                }
                catch (CancelException e)
                {
                    this.ErrorLogger(e, Resource.MigrateVirtualMachine_MigrateInvokeCancel, vm.Name, operationName);
                    throw;
                }
                catch (Exception e)
                {
                    this.ErrorLogger(e, Resource.MigrateVirtualMachine_MigrateInvokeFail, vm.Name, operationName);
                    throw;
                }
                finally
                {
                    // Releases the per-attempt reservation, including after the break on success.
                    if (isReserved)
                    {
                        CostReservation.Instance.Unreserve(vmsList[i], vm);
                        isReserved = false;
                    }
                }
            }
        }

        /// <summary>
        /// Failover処理を行います
        /// </summary>
        /// <param name="vm">操作対象VM</param>
        /// <param name="vmsList">操作先vmsList</param>
        private void FailOverInvoke(Machine vm, ConfigModel.Manager[] vmsList)
        {
            // Failover has a single display name with no mode variants.
            string operationName = Resource.MigrateVirtualMachine_FailoverOperation;
            this.StatusDescription = string.Format(Resource.MigrateVirtualMachine_MigrateInvokeStart, operationName);

            bool isReserved = false;

            for (int i = 0; i < vmsList.Length; i++)
            {
                try
                {
                    this.StatusDescription = string.Format(Resource.MigrateVirtualMachine_Move, vm.Name, VMOperationUtil.GetHostName(vmsList[i]));

                    // Capacity is reserved only for auto-on, as in MoveInvoke.
                    if (autoOn)
                    {
                        isReserved = CostReservation.Instance.Reserve(vmsList[i], vm);
                        if (!isReserved)
                        {
                            this.Logger(DLevel.ERROR, "Capacity Over VMS:{0}", VMOperationUtil.GetHostName(vmsList[i]));
                            if (i == vmsList.Length - 1)
                            {
                                this.ThrowFailOperationException(string.Format(Resource.MigrateVirtualMachine_MigrateCapacityOver, VMOperationUtil.GetHostName(vmsList[i]), vm.Name, operationName));
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }

                    this.lastOperationName = operationName;
                    // Power-on failures inside this unit are not wrapped, so their original
                    // exception type decides which catch below handles them.
                    this.FailOverInvokeUnit(vm, vmsList[i]);
                    this.destinationVMS = vmsList[i];

                    // 移動終了
                    this.StatusDescription = string.Format(Resource.MigrateVirtualMachine_Complete, vm.Name, VMOperationUtil.GetHostName(vmsList[i]));
                    break;
                }
                catch (InvalidVMException e)
                {
                    this.ErrorLogger(e, Resource.MigrateVirtualMachine_MigrateInvokeFail, vm.Name, operationName);
                    // vmが無効な場合は、他のHostでも失敗するためスローして終了
                    throw;
                }catch (InvalidVMServerException e)
                {
                    this.ErrorLogger(e, Resource.MigrateVirtualMachine_MigrateInvokeFail, vm.Name, operationName);
                    // この場合も他のHostでも失敗するためスローして終了
                    throw;
                }
                catch (OperationException e)
                {
                    this.ErrorLogger(e, Resource.MigrateVirtualMachine_MigrateInvokeFail, vm.Name, operationName);

                    // 操作回数の上限に達した場合
                    if (maxMigrateOperation == this.failoverVM_InvokeCount)
                    {
                        this.Logger(DLevel.ERROR, "The limit({0}) of Failover operation({1}) was exceeded.", maxMigrateOperation, this.failoverVM_InvokeCount);
                        throw;
                    }
                    // 最後のホストの場合
                    if (i == vmsList.Length - 1)
                    {
                        throw;
                    }
                    continue;
                }
                catch (CancelException e)
                {
                    this.ErrorLogger(e, Resource.MigrateVirtualMachine_MigrateInvokeCancel, vm.Name, operationName);
                    throw;
                }
                catch (TimeoutException e)
                {
                    this.ErrorLogger(e, Resource.MigrateVirtualMachine_MigrateInvokeFail, vm.Name, operationName);

                    // 操作回数の上限に達した場合
                    if (maxMigrateOperation == this.failoverVM_InvokeCount)
                    {
                        this.Logger(DLevel.ERROR, "The limit({0}) of Failover operation({1}) was exceeded.", maxMigrateOperation, this.failoverVM_InvokeCount);
                        throw;
                    }
                    // 最後のホストの場合
                    if (i == vmsList.Length - 1)
                    {
                        throw;
                    }
                    continue;
                }
                catch (Exception e)
                {
                    this.ErrorLogger(e, Resource.MigrateVirtualMachine_MigrateInvokeFail, vm.Name, operationName);
                    throw;
                }
                finally
                {
                    // Releases the per-attempt reservation on every exit path of the iteration.
                    if (isReserved)
                    {
                        CostReservation.Instance.Unreserve(vmsList[i], vm);
                        isReserved = false;
                    }
                }
            }
        }

        /// <summary>
        /// 移動処理をキャンセルします。
        /// </summary>
        public override void Cancel()
        {
            // The base cancellation runs first, then the power controls, then the provider
            // operations.
            base.Cancel();

            if (this.poweronOperation != null)
            {
                this.poweronOperation.Cancel();
            }

            if (this.shutdownOperation != null)
            {
                this.shutdownOperation.Cancel();
            }

            // The same lock guards registration in the unit methods and the progress sum, so the
            // list is not enumerated while a new operation is being added.
            lock (this.currentOperations)
            {
                if (this.currentOperations == null)
                {
                    return;
                }
                // Only the first operation that supports cancellation and is still busy is
                // cancelled. Finished or non-cancellable entries from earlier host attempts are
                // passed over.
                foreach (IOperation op in this.currentOperations)
                {
                    if (op != null && op.CancelSupported && op.IsBusy)
                    {
                        op.Cancel();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// パラメータに設定された、移動処理のどれを行うかを判断します。
        /// </summary>
        private void CheckMigrateOperationType()
        {
            // The three flags are independent and may be combined. Each one present adds a kind,
            // and InvokeOperations tries them in the fixed order migrate, move, failover.
            if ((bool)this.PartsParams[ISMIGRATE])
            {
                this.operationType |= MigrateType.MIGRATE;
            }

            if ((bool)this.PartsParams[ISMOVE])
            {
                this.operationType |= MigrateType.MOVE;
            }

            if ((bool)this.PartsParams[ISFAILOVER])
            {
                this.operationType |= MigrateType.FAILOVER;
            }

            // Logs the combined flag value so the chosen kinds are visible before any status
            // change.
            this.Logger(DLevel.FUNCINFO, "PartsName:{0} MigrateType:{1}", this.PartsName, this.operationType.ToString());
        }

        /// <summary>
        /// ハイパーバイザー移動の一回の処理を行います
        /// </summary>
        /// <param name="vm">操作対象VM</param>
        /// <param name="vms">操作先vms</param>
        private void MigrateInvokeUnit(Machine vm, ConfigModel.Manager vms)
        {
            // Get & validate migration operation provider
            IMigrateVM migration = OperationFactory.MigrateVM(vm, vms, this.migrateWithSuspend);
            // A null provider means this host/VM combination has no migration support. The
            // not-supported exception is not an OperationException type here, so the host loop
            // rethrows it.
            if (migration == null)
            {
                this.ThrowNotSupportedException(this.migrateWithSuspend ? Resource.MigrateVirtualMachine_QuickMigrationOperation : Resource.MigrateVirtualMachine_MigrationOperation);
            }

            // パフォーマンス劣化防止のためハイパーバイザーのロックチェックを行う
            ASLockManager lockManager = ASLockManager.GetInstance();
            // The host's own machine record must exist with a non-empty identifier. Otherwise an
            // OperationException is thrown so the caller moves on to the next host.
            ConfigModel.Machine vmsMachine = ZenvoNor.DataAccess.Machine.Read(vms.InstalledMachineId);
            if (vmsMachine == null || vmsMachine.Identifier == System.Guid.Empty)
            {
                throw new OperationException("VMServerMachine is invalid.");
            }
            // CanLock only asks whether the job could lock the host for MIGRATE. A busy host
            // raises OperationException, which the caller treats as "try the next host".
            if (!lockManager.CanLock(this.JobId, vmsMachine.Identifier, ASLockManager.LockAction.MIGRATE))
            {
                throw new OperationException(String.Format(Resource.MigrateVirtualMachine_VMServerLock, VMOperationUtil.GetHostName(vms)));
            }

            // Registered before invocation so Cancel can reach it while it runs and
            // ProgressChanged can include it in the average.
            lock (this.currentOperations)
            {
                this.currentOperations.Add(migration);
            }

            ProviderOperation providerOperation = new ProviderOperation(this, false, true);
            // The handler is attached to every operation of every attempt. Earlier attempts stay
            // in currentOperations and still count in the progress average.
            migration.ProgressChanged += new EventHandler(this.ProgressChanged);

            // Incremented before the call, so an attempt that throws inside the provider still
            // counts toward maxMigrateOperation.
            this.migrateVM_InvokeCount++;

            providerOperation.InvokeOperation(migration, this);

            // A cancel that arrived while the provider ran is turned into a CancelException, even
            // if the provider itself returned normally.
            if (this.IsCanceled)
            {
                this.ThrowCancelException();
            }

            // 電源起動設定の場合
            if (autoOn)
            {
                // 起動済みの場合
                if (VMOperationUtil.IsPowerStatusOn(vm))
                {
                    // ゲストOSが稼動中でない時はログのみ残して処理を続ける（ここでの処理は致命的でないため）
                    if (!VMOperationUtil.IsGuestOsStatusOn(vm))
                    {
                        // A guest OS that is not yet running is only logged, and the migration is
                        // still reported as successful.
                        this.Logger(DLevel.FUNCINFO, "Migrate was successful, but vm' guest Status is not started.");
                    }
                }
                // 未起動の場合は起動処理を試みる
                else
                {
                    // 停止中の場合は、起動処理を行う
                    CallStartUpTargetParts(vm);
                }
            }
            // 電源停止時はMoveの電源停止を信じる
            else if (VMOperationUtil.IsPowerStatusOn(vm))
            {
                // Without auto-on, a machine that is still powered on after migration is only
                // logged. No shutdown is attempted here.
                this.Logger(DLevel.FUNCINFO, "Migrate was successful, but VM is power on.");
            }
        }

        /// <summary>
        /// ハイパーバイザー移動の一回の処理を行います
        /// </summary>
        /// <param name="vm">操作対象VM</param>
        /// <param name="vms">操作先vms</param>
        /// <param name="datastore">操作先データストア</param>
        private void MoveInvokeUnit(Machine vm, ConfigModel.Manager vms, ConfigModel.DiskPartition datastore)
        {
            // Get & validate move operation provider
            IMoveVM move = OperationFactory.MoveVM(vm, vms, datastore, this.moveWithShutdown, this.moveOnlySystemDisk);
            // The factory receives both mode flags. A null result becomes a not-supported error
            // named after the shutdown or storage-migration mode, without the system-disk suffix.
            if (move == null)
            {
                this.ThrowNotSupportedException(this.moveWithShutdown ? Resource.MigrateVirtualMachine_MoveOperation : Resource.MigrateVirtualMachine_StorageMigrationOperation);
            }

            // パフォーマンス劣化防止のためハイパーバイザー、データストアのロックチェックを行う
            ASLockManager lockManager = ASLockManager.GetInstance();

            // Same host-machine validity check as migration, and failure lets the loop try the
            // next host.
            ConfigModel.Machine vmsMachine = ZenvoNor.DataAccess.Machine.Read(vms.InstalledMachineId);
            if (vmsMachine == null || vmsMachine.Identifier == System.Guid.Empty)
            {
                throw new OperationException("VMServerMachine is invalid.");
            }

            if (!lockManager.CanLock(this.JobId, vmsMachine.Identifier, ASLockManager.LockAction.MIGRATE))
            {
                throw new OperationException(String.Format(Resource.MigrateVirtualMachine_VMServerLock, VMOperationUtil.GetHostName(vms)));
            }

            // The datastore is only checked when one was given, using the STORAGEMIGRATION lock
            // action, and a locked datastore also sends the loop to the next host.
            if (datastore != null)
            {
                if (!lockManager.CanLock(this.JobId, datastore.Identifier, ASLockManager.LockAction.STORAGEMIGRATION))
                {
                    throw new OperationException(String.Format(Resource.MigrateVirtualMachine_DatastoreLock, datastore.Name));
                }
            }

            lock (this.currentOperations)
            {
                this.currentOperations.Add(move);
            }

            // The move checks for cancellation after registering the operation but before starting
            // it, so a cancelled job never starts the provider.
            if (this.IsCanceled)
            {
                this.ThrowCancelException();
            }

            ProviderOperation providerOperation = new ProviderOperation(this, false, true);
            move.ProgressChanged += new EventHandler(this.ProgressChanged);

            // Counted just before the provider call, matching the limit check in MoveInvoke.
            this.moveVM_InvokeCount++;
            providerOperation.InvokeOperation(move, this);

            // Cancellation during the provider run takes priority over the power-on step.
            if (this.IsCanceled)
            {
                this.ThrowCancelException();
            }

            // 電源起動設定の場合
            if (autoOn)
            {
                // Power-on runs with exception wrapping, so non-cancel failures arrive as
                // FailStatusException.
                try
                {
                    this.CallStartUpTargetParts(vm);
                }
                catch (Exception)
                {
                    // Marks the failure as happening after the move completed. InvokeOperations
                    // reads this flag to avoid a failover of a machine that already moved.
                    this.IsStartUpException_Move = true;
                    throw;
                }
            }
        }

        /// <summary>
        /// フェールオーバー移動の一回の処理を行います
        /// </summary>
        /// <param name="vm">操作対象VM</param>
        /// <param name="vms">操作先vms</param>
        private void FailOverInvokeUnit(Machine vm, ConfigModel.Manager vms)
        {
            // Get & validate migration operation provider
            IFailoverVM failover = OperationFactory.FailoverVM(vm, vms);
            // A null provider means failover is not supported for this host and machine.
            if (failover == null)
            {
                this.ThrowNotSupportedException(Resource.MigrateVirtualMachine_FailoverOperation);
            }

            // パフォーマンス劣化防止のためハイパーバイザーのロックチェックを行う
            ASLockManager lockManager = ASLockManager.GetInstance();
            // Same host record and lock checks as the other kinds, and each failure is an
            // OperationException that advances to the next host.
            ConfigModel.Machine vmsMachine = ZenvoNor.DataAccess.Machine.Read(vms.InstalledMachineId);
            if (vmsMachine == null || vmsMachine.Identifier == System.Guid.Empty)
            {
                throw new OperationException("VMServerMachine is invalid.");
            }
            if (!lockManager.CanLock(this.JobId, vmsMachine.Identifier, ASLockManager.LockAction.MIGRATE))
            {
                throw new OperationException(String.Format(Resource.MigrateVirtualMachine_VMServerLock, VMOperationUtil.GetHostName(vms)));
            }

            lock (this.currentOperations)
            {
                this.currentOperations.Add(failover);
            }

            // Cancellation is checked after registering the operation but before it starts.
            if (this.IsCanceled)
            {
                this.ThrowCancelException();
            }

            ProviderOperation providerOperation = new ProviderOperation(this, false, true);
            failover.ProgressChanged += new EventHandler(this.ProgressChanged);

            // Counted before the provider call, so the limit includes attempts that fail inside
            // the provider.
            this.failoverVM_InvokeCount++;

            providerOperation.InvokeOperation(failover, this);

            if (this.IsCanceled)
            {
                this.ThrowCancelException();
            }

            // 電源起動設定の場合
            if (autoOn)
            {
                // Wrapping is turned off for failover, so the startup part's original exception,
                // including cancellation and timeouts, reaches FailOverInvoke unchanged.
                this.CallStartUpTargetParts(vm, false);
            }
        }

        /// <summary>
        /// 進捗度を計算して記録します。プログレスバーには記録しません。
        /// </summary>
        /// <param name="source">IOperation</param>
        /// <param name="args">イベント引数</param>
        private void ProgressChanged(object source, EventArgs args)
        {
            IOperation operation = source as IOperation;

            // Events from non-operation sources are ignored.
            if (operation == null)
            {
                return;
            }

            // Avoids dividing by zero before any operation has been registered.
            if (this.currentOperations.Count == 0)
            {
                return;
            }

            int totalProgress = 0;

            lock (this.currentOperations)
            {
                foreach (IOperation op in this.currentOperations)
                {
                    if (op != null)
                    {
                        totalProgress += op.ProgressPercentage;
                    }
                }
            }

            // Progress is the plain average over every registered operation. Example: an earlier
            // failed attempt stuck at 40 and the current one at 100 give (40 + 100) / 2 = 70.
            int nowProgress = totalProgress / this.currentOperations.Count;
            // An average of exactly 100 is reported as 99, so this handler never shows the part as
            // complete. Status completion is left to the ExecuteStatus update.
            this.Progress = nowProgress == 100 ? 99 : nowProgress;
        }

        /// <summary>
        /// 移動したVMの起動関数
        /// </summary>
        /// <param name="vm">起動対象仮想マシン</param>
        private void CallStartUpTargetParts(Machine vm)
        {
            // Defaults to wrapping startup failures, as used after migration and move.
            this.CallStartUpTargetParts(vm, true);
        }

        /// <summary>
        /// 移動したVMの起動関数
        /// </summary>
        /// <param name="vm">起動対象仮想マシン</param>
        /// <param name="isChangeExceptionType">FailStatusExceptionにラップするか</param>
        private void CallStartUpTargetParts(Machine vm, bool isChangeExceptionType)
        {
            // Builds the argument set for a nested StartupTarget part: a single target machine, a
            // real start (RequestOnly false) and the non-quick path.
            Dictionary<string, object> powerOnParameters = new Dictionary<string, object>();
            powerOnParameters.Add("TargetMachines", null);
            powerOnParameters.Add("TargetMachine", vm);
            powerOnParameters.Add("RequestOnly", false);
            powerOnParameters.Add("IsQuick", false);

            try
            {
                // The nested part runs synchronously within this job, and any exception it raises
                // is handled below.
                this.CallPart<StartupTarget>(powerOnParameters, true);
            }
            catch (Exception e)
            {
                this.Logger(DLevel.ERROR, string.Format("{0} : {1} cannnot invoke poweron.", this.PartsName, vm.Name));
                this.Logger(DLevel.ERROR, e.GetType().Name);
                this.Logger(DLevel.ERROR, e.Message);

                // Without wrapping, the original exception is rethrown after logging, which is the
                // failover path.
                if (!isChangeExceptionType)
                {
                    throw;
                }
                // キャンセルの場合は、そのままスロー
                if (e is CancelException)
                {
                    throw;
                }
                // No.7163 ( Moveで「要求の処理に失敗: タイムアウト」と表示される )
                // No.7026 ( 仮想サーバ移動エラー 「タイムアウトのため電源制御処理に失敗しました。」 )
                this.ThrowFailStatusException(string.Format(Resource.PowerControlTarget_Failed, Resource.PowerControlType_Startup, vm.Name, e.Message));
            }
        }

        /// <summary>
        /// 失敗時に単純にエラーログを記録し、マスコンのprogressStatusに反映します。
        /// </summary>
        /// <param name="e">例外</param>
        /// <param name="message">マスコンのprogressStatusに反映するメッセージ</param>
        /// <param name="parameters">メッセージのパラメータ</param>
        private void ErrorLogger(Exception e, string message, params string[] parameters)
        {
            // A null exception still updates the status text; only the type and message logging is
            // skipped.
            if (e != null)
            {
                this.Logger(DLevel.ERROR, e.GetType().Name);
                this.Logger(DLevel.ERROR, e.Message);
            }
            // The formatted resource becomes the visible status description. Callers pass the
            // machine name and operation name as the format arguments.
            this.StatusDescription = string.Format(message, parameters);
        }

        /// <summary>
        /// VM情報を更新する
        /// </summary>
        private void RefreshVMModel()
        {
            // Replaces the field with a freshly loaded model. A null result means the machine row
            // is gone and ends the operation with FailOperationException.
            this.vm = VMOperationUtil.RefreshModel<ConfigModel.Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>(vm);
            if (vm == null)
            {
                this.ThrowFailOperationException("A virtual machine doesn't exist.");
            }
        }

        /// <summary>
        /// Builds the start-message list of requested kinds in the fixed order migrate, move,
        /// failover, separated by ", ". For example, migration without suspend plus failover yields
        /// the migration name, then ", ", then the failover name. An empty flag set yields an empty
        /// string.
        /// </summary>
        private string BuildOperationTypeMessage(MigrateType operationType)
        {
            string message = "";

            if ((operationType & MigrateType.MIGRATE) == MigrateType.MIGRATE)
            {
                message = this.migrateWithSuspend ? Resource.MigrateVirtualMachine_QuickMigrationOperation : Resource.MigrateVirtualMachine_MigrationOperation;
            }

            if ((operationType & MigrateType.MOVE) == MigrateType.MOVE)
            {
                // A separator is added only when something precedes, so a single kind has no
                // leading comma.
                if (!string.IsNullOrEmpty(message))
                {
                    message += ", ";
                }

                // Uses the same naming rule as MoveInvoke, so the start message and the later
                // status text describe the move identically.
                string operationName = this.moveWithShutdown ? Resource.MigrateVirtualMachine_MoveOperation : Resource.MigrateVirtualMachine_StorageMigrationOperation;
                operationName = this.moveOnlySystemDisk ? (operationName + Resource.MigrateVirtualMachine_MoveOnlySystemDisk) : operationName;

                message += operationName;
            }

            // Failover is always appended last, matching the order in which InvokeOperations tries
            // the kinds.
            if ((operationType & MigrateType.FAILOVER) == MigrateType.FAILOVER)
            {
                if (!string.IsNullOrEmpty(message))
                {
                    message += ", ";
                }

                message += Resource.MigrateVirtualMachine_FailoverOperation;
            }

            return message;

        }

        #endregion
    }
}

/*
 * Moves a managed, non-running server machine into a logical server group as a running server.
 * Invoke checks the inputs and rereads the machine. It assigns a host name and IP address to the
 * server definition in one transaction, then marks the machine running in a second committed
 * transaction. License and resource pool limit checks follow while the hardware status is held at
 * Processing; a failure there restores the status, moves the machine to the group's shared pool
 * and rethrows. On success it clears hardware parts status, resets the previous pool status and
 * records the machine as an updated operation target on the job's event history.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using ZenvoNor;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using MachineDataAccess = ZenvoNor.DataAccess.Machine;
using HardwarePartsStatusSetting = ZenvoNor.DataAccess.HardwarePartsStatusSetting;
using ManagementLog = ZenvoNor.DataAccess.ManagementLog;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
using ServerDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;
using EventHistoryDao = ZenvoNor.ConfigurationManagement.Dao.EventHistory;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// The MoveFromManagedToGroup parts class which move server machine from Managed to Group. <br/>
    /// The MoveFromManagedToGroup パーツクラスです。サーバ管理下のサーバ機器を稼働状態に変更します。
    /// </summary>
    public class MoveFromManagedToGroup : PartBase
    {

        #region constants
        /// <summary>
        /// Keys into PartsParams; the same strings name the parameters, the lock targets and the
        /// returned machine value.
        /// </summary>
        private const string LOGICAL_SERVER_GROUP = "LogicalServerGroup";
        private const string MACHINE = "Machine";
        private const string SERVERDEFINITION = "ServerDefinition";
        private const string RESOURCEPOOLCOMPOUND = "ResourcePoolCompound";
        #endregion

        /// <summary>
        /// constructor <br/>
        /// コンストラクタ
        /// </summary>
        public MoveFromManagedToGroup()
        {
            // Set explanation of Parts. 
            // パーツの処理説明を設定します。
            this.PartsDescription = Resource.MoveFromManagedToGroup_PartsDescription;

            // Set type of parameter. 
            // 入力引数の型を設定します。
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERDEFINITION, typeof(ServerDefinition)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(LOGICAL_SERVER_GROUP, typeof(ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(RESOURCEPOOLCOMPOUND, typeof(ResourcePoolCompound)));

            // Lock common resources. 
            // 共通リソースをロックします。
            this.LockTarget.AddLockTargetKey(SERVERDEFINITION, ActionSequence.ASLockManager.LockAction.ADD_OR_UPD, true);
            // The group is locked for add or update alongside the server definition and machine;
            // the resource pool compound has no lock entry.
            this.LockTarget.AddLockTargetKey(LOGICAL_SERVER_GROUP, ActionSequence.ASLockManager.LockAction.ADD_OR_UPD, true);
            this.LockTarget.AddLockTargetKey(MACHINE, ActionSequence.ASLockManager.LockAction.ADD_OR_UPD, true);
        }

        /// <summary>
        /// I explain the process of parts in this method. <br/>
        /// 直接起動されます。パーツの処理を記述します。
        /// </summary>
        public override void Invoke()
        {
            // 入力情報チェック
            ServerGroup group = this.PartsParams[LOGICAL_SERVER_GROUP] as ServerGroup;
            if (group == null)
            {
                this.ThrowArgumentNullException(LOGICAL_SERVER_GROUP);
            }

            Machine machine = this.PartsParams[MACHINE] as Machine;
            if (machine == null)
            {
                this.ThrowArgumentNullException(MACHINE);
            }

            ServerDefinition serverDefinition = this.PartsParams[SERVERDEFINITION] as ServerDefinition;
            if (serverDefinition == null)
            {
                this.ThrowArgumentNullException(SERVERDEFINITION);
            }

            // The pool compound is optional: when null it is still passed to ToRunning, and the
            // resource pool limit check is skipped.
            ResourcePoolCompound poolCompound = this.PartsParams[RESOURCEPOOLCOMPOUND] as ResourcePoolCompound;

            // リソースの存在チェック
            machine = MachineDataAccess.Read(machine.Identifier);
            if (machine == null)
            {
                this.ThrowFailOperationException(string.Format(Resource.DataRead_InformationNotFound, MACHINE));
            }
            // The reread machine replaces the passed one and is set as the return value before the
            // status checks, so the returned object carries the stored state.
            this.SetReturnValue(MACHINE, machine);

            // ManagedStatus
            if (machine.ManagedStatus != ManagedStatus.Managed)
            {
                // Only a machine whose ManagedStatus is Managed may move; a machine that is
                // already running is rejected next.
                this.ThrowArgumentException("ManagedStatus");
            }

            // RunningStatus
            if (machine.RunningStatus == RunningStatus.Running)
            {
                this.ThrowArgumentException("RunningStatus");
            }

            // 物理機登録/見直し
            Machine physicalMachine = null;
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    // ServerDefinitionのHostName,IPAddressを割り当てます
                    ServerDefinitionDao serverDefinitionDao = trans.GetDao<ServerDefinitionDao>();
                    // A failed or duplicate IP assignment raises IPAddressAssignException, which
                    // is reported as a warning event and logged instead of stopping the move; the
                    // transaction is committed either way.
                    serverDefinitionDao.AssignIPAddress(serverDefinition, group);
                }
                catch (IPAddressAssignException ex)
                {
                    // 重複IP検出結果をイベント登録に回す為のシステムログ出力処理
                    this.StatusDescriptionWithLevel(this, new MessageEventArgs(ex.Message, EventHistoryLevel.WARNING, this.Progress));
                    NetworkOperationUtl.OutPutExceotionLog(ex);
                }

                // コミット
                trans.Commit();
            }

            // Runs in its own transaction after the IP commit, so the assigned address stays
            // stored even if ToRunning fails.
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                MachineDao machineDao = trans.GetDao<MachineDao>();
                machineDao.ToRunning(machine, group, serverDefinition, poolCompound);
                // Read in the same transaction after ToRunning; it may be null and is used only at
                // the end to clear the physical machine's hardware parts status.
                physicalMachine = machineDao.ReadPhysical(machine);

                // コミット
                trans.Commit();
            }

            // ライセンス数を超えてないか確認
            HardwareStatus current = machine.HardwareStatus;
            // The original hardware status is kept in current and the machine is saved as
            // Processing while the checks run; each of the three outcomes below writes current
            // back.
            machine.HardwareStatus = HardwareStatus.Processing;

            MachineDataAccess.Update(machine);

            try
            {
                LicenseUtility.Confirm(this, machine);
            }
            catch (Exception ex)
            {
                this.Logger(DLevel.WARNING, ex.GetType().Name);
                this.Logger(DLevel.WARNING, ex.Message);
                // ハードウェア配置不可ならサーバーを稼働状態に戻さずプールに戻す
                machine.HardwareStatus = current;
                MachineDataAccess.Update(machine);
                // ToRunning has already committed, so a failed license check undoes the move by
                // sending the machine to the group's shared pool, then rethrows with the original
                // stack.
                MachineDataAccess.ToSharedPool(machine, group);
                throw;
            }

            //制限値チェック
            try
            {
                // Without a pool compound there is no limit to check and the move proceeds.
                if (poolCompound != null)
                {
                    ResourceUtility.CheckResourcePoolLimit(poolCompound, machine);
                }
            }
            catch (Exception ex)
            {
                this.Logger(DLevel.WARNING, ex.GetType().Name);
                this.Logger(DLevel.WARNING, ex.Message);
                // 制限値超えてたらサーバーを稼働状態に戻さずプールに戻す
                machine.HardwareStatus = current;
                MachineDataAccess.Update(machine);
                // Same recovery as the license failure: restore the status, return the machine to
                // the shared pool, rethrow.
                MachineDataAccess.ToSharedPool(machine, group);
                throw;
            }


            machine.HardwareStatus = current;
            MachineDataAccess.Update(machine);

            // Hardware parts status is cleared for the moved machine and, when one was found, for
            // its physical machine.
            HardwarePartsStatusSetting.ClearHardwarePartsStatus(machine.Identifier); // Note: 物理機にステータスが登録されない問題もクリア処理入れれば解決する
            if (physicalMachine != null)
            {
                HardwarePartsStatusSetting.ClearHardwarePartsStatus(physicalMachine.Identifier); // Note: 物理機にステータスが登録されない問題もクリア処理入れれば解決する
            }

            // ここまでいけばホストに配置しようとしていた物理機を未設定に戻す処理のみとなる
            machine.PreviousPoolStatus = PreviousPoolStatus.NOT_SET; // 未設定へ変更
            // PreviousPoolStatus is reset to NOT_SET only after both checks have passed.
            MachineDataAccess.Update(machine); // 更新

            // The job comes from the call context; without it the move stays complete and only the
            // operation log entry is skipped.
            var job = CallContext.GetData("Job") as IJob;
            if (job == null)
            {
                PartsLog.Logger(DLevel.WARNING, "Failed to get job");
                return;
            }
            EventHistory eventHistory = null;
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                // Only the first event history enumerated for the job number is used; the loop
                // breaks after one item.
                foreach (var eventHis in trans.GetDao<EventHistoryDao>().EnumerateByJobNumber(job.JobId))
                {
                    eventHistory = eventHis;
                    break;
                }
            }

            if (eventHistory == null)
            {
                PartsLog.Logger(DLevel.WARNING, "Failed to get eventHistory");
                return;
            }
            var operationTargets = new List<ModelBase>();
            operationTargets.Add(machine);
            // Records the machine as an UPDATE operation target of that event, passing an empty
            // map of existing targets.
            ManagementLog.CreateOperationTarget(eventHistory, this.JobId, operationTargets, new Dictionary<Guid, OperationTarget>(), StatusType.UPDATE);
        }
    }
}

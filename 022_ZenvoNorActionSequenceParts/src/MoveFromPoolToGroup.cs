/*
 * Moves a pooled server machine into a server group as a running server, picking a server
 * definition when none is given. Without one, it runs the GetGroup part inline to find the group's
 * work group and takes the first unused definition there. It assigns the IP address and marks the
 * machine running in separate committed transactions; a virtual machine's physical host is first
 * placed in the group's shared pool. License and limit failures restore the hardware status,
 * return the machine to the pool and rethrow. On success the server definition is marked running
 * and the machine's per-move status is reset.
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
using ServerDefinitionDataAccess = ZenvoNor.DataAccess.ServerDefinition;
using HardwarePartsStatusSetting = ZenvoNor.DataAccess.HardwarePartsStatusSetting;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
using ServerDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// The MoveFromPoolToGroup parts class which move server machine from Pool to Group. <br/>
    /// The MoveFromPoolToGroup パーツクラスです。プールにあるサーバ機器を稼動状態に変更します。
    /// </summary>
    public class MoveFromPoolToGroup : PartBase
    {
        #region constants
        private const string SERVERGROUP = "ServerGroup";
        private const string MACHINE = "Machine";
        private const string SERVERDEFINITION = "ServerDefinition";
        /// <summary>
        /// WorkGroup is not in ParamKeyList; it only names the result slot used when GetGroup runs
        /// inside Invoke.
        /// </summary>
        private const string WORKGROUP = "WorkGroup";
        /// <summary>
        /// Declared as a bool parameter, but Invoke only writes it, as a return value set to true
        /// once the license check and the physical host update succeed.
        /// </summary>
        private const string ISCOMPLETETORUNNING = "IsCompleteToRunning";
        private const string RESOURCEPOOLCOMPOUND = "ResourcePoolCompound";
        #endregion

        /// <summary>
        /// constructor <br/>
        /// コンストラクタ
        /// </summary>
        public MoveFromPoolToGroup()
        {
            // Set explanation of Parts. 
            // パーツの処理説明を設定します。
            this.PartsDescription = Resource.MoveFromPoolToGroup_PartsDescription;

            // Set type of parameter. 
            // 入力引数の型を設定します。
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERGROUP, typeof(ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERDEFINITION, typeof(ServerDefinition)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(ISCOMPLETETORUNNING, typeof(bool)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(RESOURCEPOOLCOMPOUND, typeof(ResourcePoolCompound)));

            // Lock common resources. 
            // 共通リソースをロックします。
            this.LockTarget.AddLockTargetKey(SERVERGROUP, ActionSequence.ASLockManager.LockAction.ADD_OR_UPD, true);
            // Only the group and the machine are locked; the server definition and the pool
            // compound have no lock entries.
            this.LockTarget.AddLockTargetKey(MACHINE, ActionSequence.ASLockManager.LockAction.ADD_OR_UPD, true);
        }

        /// <summary>
        /// I explain the process of parts in this method. <br/>
        /// 直接起動されます。パーツの処理を記述します。
        /// </summary>
        public override void Invoke()
        {
            // 入力情報チェック
            ServerGroup group = this.PartsParams[SERVERGROUP] as ServerGroup;
            if (group == null)
            {
                this.ThrowArgumentNullException(SERVERGROUP);
            }

            Machine machine = this.PartsParams[MACHINE] as Machine;
            if (machine == null)
            {
                this.ThrowArgumentNullException(MACHINE);
            }

            // serverDefinitionが未指定の場合、論理サーバグループから取得して使用する
            ServerDefinition serverDefinition = this.PartsParams[SERVERDEFINITION] as ServerDefinition;

            // A missing parameter, or one that is not a ServerDefinition, makes the part choose a
            // definition itself.
            if (serverDefinition == null)
            {
                // 論理サーバグループが保持するワークグループを取得
                var getGroupParams = new Dictionary<string, object>();
                getGroupParams.Add(SERVERGROUP, group);
                // GetGroup receives this same dictionary with a null WorkGroup entry, and Invoke
                // reads the work group back from that entry afterwards, so the nested part has to
                // fill it in.
                getGroupParams.Add(WORKGROUP, null);
                var getGroup = new GetGroup();
                getGroup.SetPartsParameter(this.JobId, 0, getGroupParams);
                getGroup.Invoke();

                ServerGroup workGroup = getGroupParams[WORKGROUP] as ServerGroup;

                ServerDefinitionCollection serverDefinitions = ServerDefinitionDataAccess.EnumerateUnused(workGroup);

                // No unused definition in the work group fails the move; otherwise the first one
                // in enumeration order is bound. For example, of three unused definitions, the
                // first one listed is used.
                if (serverDefinitions.Count == 0)
                    this.ThrowFailOperationException(Resource.MoveFromPoolToGroup_NotUnusedServerDefinition);

                // 使用可能なServerDefinitionの先頭と決め打ちで紐づける
                serverDefinition = serverDefinitions[0];
            }

            ResourcePoolCompound poolCompound = this.PartsParams[RESOURCEPOOLCOMPOUND] as ResourcePoolCompound;

            // リソースの存在チェック
            String machineName = machine.Name;
            // The name is captured before the reread because machine becomes null when the record
            // is gone, and the error message still needs it.
            machine = MachineDataAccess.Read(machine.Identifier);
            if (machine == null)
            {
                this.ThrowFailStatusException(string.Format(Resource.DataRead_InformationNotFound, machineName));
            }

            // The stored machine is set as the return value before the running check, so it is set
            // even when the move is refused.
            this.SetReturnValue(MACHINE, machine);

            // A machine that is already running cannot be moved from the pool.
            if (machine.RunningStatus == RunningStatus.Running)
            {
                this.ThrowFailOperationException(Resource.MoveFromPoolToGroup_RunningMachine);
            }

            // 物理機登録/見直し
            Machine physicalMachine = null;
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    // ServerDefinitionのHostName,IPAddressを割り当てます
                    ServerDefinitionDao serverDefinitionDao = trans.GetDao<ServerDefinitionDao>();
                    // An IP assignment exception becomes a warning event plus a log entry, and the
                    // commit still happens.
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

            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                MachineDao machineDao = trans.GetDao<MachineDao>();
                // For a virtual machine, the physical host is first put into the group's shared
                // pool in the same transaction as ToRunning, so both commit together.
                if ((machine.MachineSubType & MachineSubType.Virtual) == MachineSubType.Virtual)
                {

                    Machine physical = machineDao.ReadPhysical(machine);
                    if (physical != null)
                    {
                        machineDao.ToSharedPool(physical, group);
                    }
                }

                machineDao.ToRunning(machine, group, serverDefinition, poolCompound);
                // Read after ToRunning and kept for clearing parts status at the end; it may be
                // null.
                physicalMachine = machineDao.ReadPhysical(machine);

                // コミット
                trans.Commit();
            }

            //====================
            // リソースの稼働状態を更新　ここから
            //====================
            // ライセンス数を超えてないか確認
            HardwareStatus current = machine.HardwareStatus;
            // current holds the original hardware status; the machine is saved as Processing until
            // one of the outcomes below writes current back.
            machine.HardwareStatus = HardwareStatus.Processing;
            MachineDataAccess.Update(machine);

            //=========================
            // ハードウェア配置ここから
            //=========================
            try
            {
                LicenseUtility.Confirm(this, machine);
                // This transaction commits only for a virtual machine with a physical host. In
                // that case the host's ExecuteStatus becomes Normaly and a MACHINE_DEPLOY log
                // target is raised for it.
                using (Transaction trans = Cmdb.Default.GetTransaction())
                {
                    MachineDao machineDao = trans.GetDao<MachineDao>();
                    if ((machine.MachineSubType & MachineSubType.Virtual) == MachineSubType.Virtual)
                    {
                        Machine physical = machineDao.ReadPhysical(machine);
                        if (physical != null)
                        {
                            physical.ExecuteStatus = ExecuteStatus.Normaly;
                            machineDao.Update(physical);
                            trans.Commit();

                            MachineLogTargetEventArgs machineLogTargetEventArgs = new MachineLogTargetEventArgs(physical, StatusType.MACHINE_DEPLOY);
                            this.CreateDescriptionLogTarget(this, machineLogTargetEventArgs);
                        }
                    }
                }
                // Reached only when neither the license check nor the host update threw; it is set
                // before the pool limit check runs.
                this.SetReturnValue(ISCOMPLETETORUNNING, true);
            }
            //===========================
            // ハードウェア配置失敗ここから
            //===========================
            catch (Exception ex)
            {
                // ライセンス数超えてたらサーバーを稼働状態に戻さずプールに戻す
                this.Logger(DLevel.WARNING, ex.GetType().Name);
                this.Logger(DLevel.WARNING, ex.Message);

                // Any exception from the license check or the host update lands here, so the same
                // restore runs whichever step failed.
                machine.HardwareStatus = current;
                MachineDataAccess.Update(machine);

                using (Transaction trans = Cmdb.Default.GetTransaction())
                {
                    MachineDao machineDao = trans.GetDao<MachineDao>();
                    // The rollback mirrors the move. A virtual machine returns to the shared pool
                    // and its physical host to the pool, or a warning event is raised when no host
                    // is found. A non-virtual machine goes back to the pool directly.
                    if ((machine.MachineSubType & MachineSubType.Virtual) == MachineSubType.Virtual)
                    {
                        machineDao.ToSharedPool(machine, group);
                        Machine phsicalMachine = machineDao.ReadPhysical(machine);
                        if (phsicalMachine == null)
                        {
                            this.StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(Resource.NotFoundPhysicalMachine, machine.Name), EventHistoryLevel.WARNING, this.Progress));

                        }
                        else
                        {
                            machineDao.ToPool(phsicalMachine, group);
                        }
                    }
                    else
                    {
                        machineDao.ToPool(machine, group);
                    }

                    trans.Commit();
                }
                // Rethrown after the rollback commit, so the caller sees the original failure.
                throw;
            }
            //=========================
            // ハードウェア配置ここまで
            //=========================

            //=======================
            // 制限値超えるかチェック
            //=======================
            try
            {
                //制限値チェック
                if (poolCompound != null)
                {
                    // Skipped when no pool compound was passed.
                    ResourceUtility.CheckResourcePoolLimit(poolCompound, machine);
                }
            }
            catch (Exception ex)
            {
                // 制限値超えてたらサーバーを稼働状態に戻さずプールに戻す
                this.Logger(DLevel.WARNING, ex.GetType().Name);
                this.Logger(DLevel.WARNING, ex.Message);

                machine.HardwareStatus = current;
                MachineDataAccess.Update(machine);

                // This rollback restores the status and moves the machine itself to the pool
                // through the data access layer, without the virtual or host handling used above.
                MachineDataAccess.ToPool(machine, group);

                throw;
            }
            //=========================
            // 制限値超えるかチェックここまで
            //=========================

            machine.HardwareStatus = current;
            MachineDataAccess.Update(machine);
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                ServerDefinitionDao serverDefinitionDao = trans.GetDao<ServerDefinitionDao>();
                // Marks the server definition as RUNNING. Its RequestType is copied from the call
                // context's job only when a job is present; otherwise it keeps its current value.
                serverDefinition.RequestStatus = RequestStatus.RUNNING;
                var job = CallContext.GetData("Job") as IJob;
                if (job != null)
                {
                    serverDefinition.RequestType = job.RequestStatus;
                }
                serverDefinitionDao.Update(serverDefinition);
                trans.Commit();
            }
            Logger(DLevel.DEBUG, string.Format("Target Host is ({0}). RequestStatus is ({1}), RequestType is ({2})", serverDefinition.HostName, serverDefinition.RequestStatus.ToString(), serverDefinition.RequestType.ToString()));
            // Parts status is cleared for the machine and, when one was found, for its physical
            // machine.
            HardwarePartsStatusSetting.ClearHardwarePartsStatus(machine.Identifier); // Note: 物理機にステータスが登録されない問題もクリア処理入れれば解決する
            if (physicalMachine != null)
            {
                HardwarePartsStatusSetting.ClearHardwarePartsStatus(physicalMachine.Identifier); // Note: 物理機にステータスが登録されない問題もクリア処理入れれば解決する
            }

            // ここまでいけばホストに配置しようとしていた物理機を未設定に戻す処理のみとなる
            machine.PreviousPoolStatus = PreviousPoolStatus.NOT_SET; // 未設定へ変更
            // PreviousPoolStatus returns to NOT_SET only after every check has passed.
            MachineDataAccess.Update(machine); // 更新
            //====================
            // リソースの稼働状態を更新　ここまで
            //====================
        }
    }
}

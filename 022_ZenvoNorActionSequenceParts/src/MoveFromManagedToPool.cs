/*
 * Returns a managed server machine to a logical server group's pool. Invoke checks the inputs,
 * rereads the machine and refuses one that is reserved for deletion. In a single transaction it
 * then moves either the machine itself or, for a virtual machine, its physical host into the pool.
 * Data access errors are logged as warnings and rethrown.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using MachineDataAccess = ZenvoNor.DataAccess.Machine;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// The MoveFromManagedToPool parts class which move server machine from Managed to Pool. <br/>
    /// The MoveFromManagedToPool パーツクラスです。サーバ管理下のサーバ機器を未稼働に変更します。
    /// </summary>
    public class MoveFromManagedToPool : PartBase
    {
        #region constants
        private const string LOGICAL_SERVER_GROUP = "LogicalServerGroup";
        private const string MACHINE = "Machine";
        #endregion

        /// <summary>
        /// constructor <br/>
        /// コンストラクタ
        /// </summary>
        public MoveFromManagedToPool()
        {
            // Set explanation of Parts. 
            // パーツの処理説明を設定します。
            this.PartsDescription = Resource.MoveFromManagedToPool_PartsDescription;

            // Set type of parameter. 
            // 入力引数の型を設定します。
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(LOGICAL_SERVER_GROUP, typeof(ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));

            // Lock common resources. 
            // 共通リソースをロックします。
            this.LockTarget.AddLockTargetKey(LOGICAL_SERVER_GROUP, ActionSequence.ASLockManager.LockAction.ADD_OR_UPD, true);
            // The machine is locked for delete while the group is locked for add or update.
            this.LockTarget.AddLockTargetKey(MACHINE, ActionSequence.ASLockManager.LockAction.DELETE, true);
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

            // リソースの存在チェック
            machine = MachineDataAccess.Read(machine.ElementId);
            // The machine is reread by ElementId; a missing record fails the operation.
            if (machine == null)
            {
                this.ThrowFailOperationException(string.Format(Resource.DataRead_InformationNotFound, MACHINE));
            }

            // サーバの削除予約中のチェック
            if ((machine.ManagedSubStatus & ManagedSubStatus.DeleteReservation) == ManagedSubStatus.DeleteReservation)
            {
                // ManagedSubStatus is a flag set, so only the DeleteReservation bit is tested;
                // other bits set alongside it do not affect the check.
                this.ThrowFailStatusException(Resource.Search_DeletePending); // 運用管理の業務エラーになります。
            }

            // The stored machine is returned only after the delete reservation check passes.
            this.SetReturnValue(MACHINE, machine);

            // 更新
            try
            {
                using (Transaction trans = Cmdb.Default.GetTransaction())
                {
                    MachineDao machineDao = trans.GetDao<MachineDao>();
                    ServerGroupDao groupDao = trans.GetDao<ServerGroupDao>();
                    // A virtual machine is not moved itself. Its physical host goes to the pool
                    // instead, and only when the host is not already in this group's pool.
                    if ((machine.MachineSubType & MachineSubType.Virtual) == MachineSubType.Virtual)
                    {
                        Machine physicalMachine = machineDao.ReadPhysical(machine);
                        // When no physical machine is found, a virtual machine leaves the
                        // transaction unchanged, and the commit still runs.
                        if (physicalMachine != null)
                        {
                            var pool = new List<ServerGroup>(groupDao.EnumeratePool(physicalMachine));
                            // Matches by Identifier, not by object identity. Example: if the
                            // host's pools are groups A and B and the target is B, ToPool is
                            // skipped; with target C it runs.
                            ServerGroup findTarget = pool.Find(delegate(ServerGroup group_) { return group_.Identifier == group.Identifier; });
                            if (findTarget == null)
                            {
                                machineDao.ToPool(physicalMachine, group);
                            }
                        }
                    }
                    else
                    {
                        machineDao.ToPool(machine, group);
                    }
                    // Both branches share this single commit.
                    trans.Commit();
                }
            }
            catch (DataAccessException ex)
            {
                // Only DataAccessException is logged as a warning before being rethrown; other
                // exceptions pass up unlogged.
                this.Logger(DLevel.WARNING, ex.Message);
                throw;
            }
        }
    }
}

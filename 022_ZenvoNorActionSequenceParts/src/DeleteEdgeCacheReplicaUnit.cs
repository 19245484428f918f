/*
 * Deletes one edge-cache replica VM on behalf of a calling Part, guarded by a resource lock on the
 * VM's identifier. Invoke validates the Machine, then LockReplica polls once a second for a DELETE
 * lock until it succeeds, the caller is cancelled, or the timeout passes; each poll first checks
 * through EnableDeleteEdgeCache that the VM still exists and has no shared VMs. With the lock
 * held, the check runs once more, the VM is removed through the base class's Machine Delete, and
 * the lock is released in a finally block. EnableDeleteEdgeCache overwrites the edgeCacheReplica
 * field with the refreshed model, so later steps use current data.
 */
using System;
using System.Threading;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    public class DeleteEdgeCacheReplicaUnit : ReplicaControlUnitBase
    {
        /// <summary> 削除対象 Machine</summary>
        private Machine edgeCacheReplica = null;
        /// <summary> タイムアウト値</summary>
        private int timeout = 0;

        /// <summary>
        /// <see cref="DeleteEdgeCacheReplicaUnit" />クラスのインスタンスを初期化します。
        /// </summary>
        public DeleteEdgeCacheReplicaUnit(
            PartBase caller,
            Machine edgeCacheReplica,
            int timeout)
            : base(caller)
        {
            this.edgeCacheReplica = edgeCacheReplica;
            this.timeout = timeout;
        }

        public void Invoke()
        {
            // Validation runs before locking, so a null or wrong-subtype Machine fails without any
            // lock being taken or released.
            ValidateParameter();

            // ロックする。
            LockReplica();

            // The try starts only after LockReplica returns, so a timeout or cancel, which happens
            // before the lock is held, never reaches the unlock in finally.
            try
            {
                // EdgeCacheReplica操作の前処理
                EnableDeleteEdgeCache();

                // 選択されたReplicaの削除を行う
                Delete(edgeCacheReplica);
            }
            finally
            {
                // ロックを解放する
                Caller.LockTarget.UnlockResource(edgeCacheReplica.Identifier);
            }
        }

        /// <summary>
        /// ロック取得。
        /// ロック取得に失敗した場合は1秒毎に取得をリトライする
        /// </summary>
        /// <exception cref="TimeoutException">ロック取得にtimeout値以上かかった場合</exception>
        private void LockReplica()
        {
            Trace3("Try to lock for Replica={0} (timeout = {1}).", edgeCacheReplica.Name, timeout);

            DateTime startTime = DateTime.Now;
            while (true)
            {
                // キャンセルされていたら処理を中断する
                if (Caller.IsCanceled)
                {
                    throw new CancelException();
                }

                // The test is strictly greater: with timeout 0 the first pass sees about 0 seconds
                // and still tries once, and after the 1-second sleep the elapsed time exceeds 0
                // and TimeoutException is thrown.
                if ((DateTime.Now - startTime).TotalSeconds > timeout)
                {
                    string msg = string.Format("Could not lock for vm({0}).", edgeCacheReplica.Name);
                    throw new TimeoutException(msg);
                }

                // 削除可能か確認する
                EnableDeleteEdgeCache();

                try
                {
                    Caller.Logger(DLevel.VERBOSE, "try to lock resource. (machine={0}, id={1})", edgeCacheReplica.Name, edgeCacheReplica.Identifier);
                    Caller.LockTarget.LockResource(edgeCacheReplica.Identifier, LockAction.DELETE, true);
                    Trace3("target machine was locked. (machine={0}, id={1})", edgeCacheReplica.Name, edgeCacheReplica.Identifier);

                    break;
                }
                catch (ReserveResourceException)
                {
                }
                catch (LockResourceException)
                {
                }
                // Only ReserveResourceException and LockResourceException reach this pause and are
                // retried; the loop exits only by break on success or by an exception.
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// EdgeCacheReplicaが削除可能かを確認します
        /// </summary>
        /// <exception cref="OperationException">EdgeCacheReplicaが存在しない場合</exception>
        /// <exception cref="OperationException">管理対象配下の任意のVMにSharedVMが一つでも存在する場合</exception>
        private void EnableDeleteEdgeCache()
        {
            // 削除するEdgeCacheReplicaMachineの存在チェックし、最新情報を取得する
            Machine replicaMachine = VMOperationUtil.RefreshModel<Machine, ConfigurationManagement.Dao.Machine>(edgeCacheReplica);
            if (null == replicaMachine)
            {
                throw new OperationException("EdgeCacheVM does not exist.");
            }
            this.edgeCacheReplica = replicaMachine;

            // 管理対象配下の任意のVMにSharedVMが一つでも存在する場合はEdgeCacheReplica削除を失敗させる
            if (VMOperationUtil.GetSharedVMs(replicaMachine).Count > 0)
            {
                throw new OperationException(string.Format("SharedVM exists. Replica={0}", replicaMachine.Name));
            }
        }
        /// <summary>
        /// パラメータチェック
        /// </summary>
        /// <exception cref="ArgumentNullException">引数がnull</exception>
        /// <exception cref="ArgumentException">引数が不適切</exception>
        private void ValidateParameter()
        {
            if (null == edgeCacheReplica)
            {
                throw new ArgumentNullException("edgeCacheReplica", "The value is not set parameter.");
            }
            // Flag test: the subtype may carry other bits as long as the EdgeCacheReplica bit is
            // set.
            if ((edgeCacheReplica.MachineSubType & MachineSubType.EdgeCacheReplica) != MachineSubType.EdgeCacheReplica)
            {
                throw new ArgumentException("MachineSubType is not EdgeCacheReplica.");
            }
        }
    }
}

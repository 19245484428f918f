/*
 * Deletes snapshots of a machine on top of SnapshotControlBase, either one given snapshot or all
 * of them, depending on the TARGETALL parameter. GetOperation supplies the base class with a
 * DeleteAllSnapshots operation for a VM when all snapshots are targeted, or a DeleteSnapshot
 * operation when one snapshot is targeted. DeleteAllSnapshots covers the remaining case, all
 * snapshots on a machine that is not a VM: it lists them with a GetSnapshots operation and deletes
 * each with its own DeleteSnapshot operation. Each helper replaces Operation and runs it with
 * TryOperation.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor;
    using static ZenvoNor.ActionSequence.ASLockManager;
    using ZenvoNor.Model;
    using ZenvoNor.Provider;
    using Resource = ZenvoNor.ActionSequence.Resource;

    #region DeleteSnapshot

    /// <summary>
    /// 管理対象のスナップショットを削除します。
    /// </summary>
    public class DeleteSnapshot : SnapshotControlBase
    {
        /// <summary>
        /// Initializes a new instance of the DeleteSnapshot class.
        /// </summary>
        public DeleteSnapshot()
            : base()
        {
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(TARGETALL, typeof(bool)));
            this.PartsParamsDescription.Add(TARGETALL, new PartBase.ParamsDescription(Resource.DeleteSnapshot_ParamTARGETALL));

            this.PartsDescription = Resource.DeleteSnapshot_PartsDescription;

            this.EventStart = 3128;
            this.EventEnd = 3129;
            this.EventCancel = 3130;
            this.EventError = 3131;
        }

        /// <summary>
        /// オペレーションを取得する
        /// </summary>
        /// <param name="machine">仮想マシン</param>
        /// <param name="snapshot">スナップショット</param>
        protected sealed override void GetOperation(Machine machine, Snapshot snapshot)
        {
            //削除対象のスナップショットに応じてオペレーションを取得
            if (IsTargetAll() && (machine.Type & MachineType.VM) == MachineType.VM)
            {
                // ターゲットがすべてのスナップショットである場合
                base.Operation = OperationFactory.DeleteAllSnapshots(machine);
                // A VM has all its snapshots deleted by one operation; a null operation is
                // reported as not supported.
                if (this.Operation == null)
                {
                    this.ThrowNotSupportedException("DeleteAllSnapshots Operation.");
                }
            }
            // 指定したスナップショットを削除する場合
            else if (!IsTargetAll())
            {
                // With TARGETALL false, the given snapshot is deleted on any machine type; with
                // TARGETALL true on a machine that is not a VM, neither branch sets an operation.
                base.Operation = OperationFactory.DeleteSnapshot(machine, snapshot);
                if (this.Operation == null)
                {
                    this.ThrowNotSupportedException(Resource.DeleteSnapshot_PartsDescription);
                }
            }
            
            this.Logger(DLevel.ERROR, "IsTargetAll({0})", this.IsTargetAll().ToString());
        }

        /// <summary>
        /// すべてのスナップショットを削除する
        /// </summary>
        /// <param name="machine">仮想マシン</param>
        protected override void DeleteAllSnapshots(Machine machine)
        {
            // Returns at once unless all snapshots are targeted and the machine is not a VM; for a
            // VM, the single operation from GetOperation covers this case.
            if (!IsTargetAll() || (machine.Type & MachineType.VM) == MachineType.VM)
            {
                return;
            }

            // Each snapshot is deleted by a separate operation, and an exception from one stops
            // the loop.
            foreach (Snapshot snapshot in this.GetSnapshots(machine))
            {
                this.DeleteSnapshotUnit(machine, snapshot);
            }
        }

        /// <summary>
        /// 処理内容を表す文字列
        /// </summary>
        protected sealed override string SnapshotControlType
        {
            get
            {
                // The text follows TARGETALL, so it reads as delete-all even when the snapshots
                // are removed one by one.
                if (IsTargetAll())
                {
                    return Resource.DeleteAllSnapshot;
                }
                else
                {
                    return Resource.DeleteSnapshot;
                }
            }
        }

        /// <summary>
        /// スナップショットの一覧を取得する
        /// </summary>
        /// <param name="machine">マシン</param>
        /// <returns>スナップショットの一覧</returns>
        private IList<Snapshot> GetSnapshots(Machine machine)
        {
            this.Operation = OperationFactory.GetSnapshots(machine);

            if (this.Operation == null)
            {
                this.ThrowNotSupportedException(Resource.GetSnapshot);
            }

            this.TryOperation();

            // A null Snapshots list becomes an empty list, so the loop in DeleteAllSnapshots then
            // deletes nothing.
            if (((IGetSnapshots)this.Operation).Snapshots != null)
            {
                return ((IGetSnapshots)this.Operation).Snapshots;
            }
            else
            {
                return new List<Snapshot>();
            }
        }

        /// <summary>
        /// snapshotを一つ削除する
        /// </summary>
        /// <param name="machine">マシン</param>
        /// <param name="snapshot">削除する対象のスナップショット</param>
        private void DeleteSnapshotUnit(Machine machine, Snapshot snapshot)
        {
            // Operation is overwritten on each call, so after the loop it holds the last delete
            // operation.
            this.Operation = OperationFactory.DeleteSnapshot(machine, snapshot);

            if (this.Operation == null)
            {
                this.ThrowNotSupportedException(Resource.DeleteSnapshot_PartsDescription);
            }

            this.TryOperation();
        }
    }

    #endregion
}

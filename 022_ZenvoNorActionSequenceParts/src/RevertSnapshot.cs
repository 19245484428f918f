/*
 * Reverts a virtual machine to a snapshot by supplying a revert operation to the snapshot-control
 * base class. The constructor sets the part description and event numbers. GetOperation asks the
 * provider's operation factory for a revert of the given machine and snapshot.
 */
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 仮想マシンのスナップショットに復元するParts
    /// </summary>
    public class RevertSnapshot : SnapshotControlBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RevertSnapshot()
        {
            PartsDescription = Resource.RevertSnapshot_PartsDescription;

            EventStart = 3240;
            EventEnd = 3241;
            EventCancel = 3242;
            EventError = 3243;
        }

        /// <summary>
        /// スナップショット復元の作成
        /// </summary>
        protected sealed override void GetOperation(Machine machine, Snapshot snapshot)
        {
            Operation = OperationFactory.RevertVM(machine, snapshot);
            // A null from the factory means no revert operation is available, so a not-supported
            // error is raised instead of leaving Operation null.
            if (Operation == null)
            {
                ThrowNotSupportedException(Resource.RevertSnapshot_PartsDescription);
            }
        }

        /// <summary>
        /// スナップショット操作種別の名称
        /// </summary>
        protected sealed override string SnapshotControlType => Resource.RevertSnapshot;
    }
}

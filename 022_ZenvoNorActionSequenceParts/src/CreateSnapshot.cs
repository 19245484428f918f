/*
 * Specializes the shared snapshot-control part for creation. The constructor sets the description
 * and the start, end, cancel and error event numbers, GetOperation asks OperationFactory for a
 * create operation for the machine and snapshot, and SnapshotControlType supplies this control
 * kind's resource label.
 */
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ActionSequence.Parts;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    ///  スナップショット作成
    /// </summary>
    public class CreateSnapshot : SnapshotControlBase 
    {
        public CreateSnapshot()
        {
            PartsDescription = Resource.CreateSnapshot_PartsDescription;
            EventStart = 3084;
            EventEnd = 3085;
            EventCancel = 3086;
            EventError = 3087;
        }
        /// <summary>
        /// スナップショットのオペレーション
        /// </summary>
        /// <param name="machine">対象ホスト</param>
        /// <param name="snapshot">スナップショット</param>
        protected sealed override void GetOperation(Machine machine, Snapshot snapshot)
        {
            Operation = OperationFactory.CreateSnapshot(machine, snapshot);
            // A null operation means the factory offers no create operation here, so the part
            // stops with a not-supported exception instead of running.
            if (Operation == null)
            {
                ThrowNotSupportedException(Resource.CreateSnapshot_PartsDescription);
            }
        }
        /// <summary>
        /// スナップショットコントロールの種類取得
        /// </summary>
        protected sealed override string SnapshotControlType
        {
            get { return Resource.CreateSnapshot; }
        }
    }
}

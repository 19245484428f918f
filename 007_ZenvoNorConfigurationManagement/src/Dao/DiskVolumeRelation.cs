/*
 * Data access for disk-volume relation records. Each public method wraps one typed call on the
 * relation table adapter in the base class's ModifyModel or ReadModel delegate. The adapter is
 * obtained once in the constructor and shared by every call.
 */
using System;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// DN vԏW̃MB
    /// </summary>
    public class DiskVolumeRelation : Relation<Model.DiskVolumeRelation>
    {
        /// <summary>
        /// RXgN^
        /// </summary>
        /// <param name="session">TransactionIuWFNg</param>
        internal DiskVolumeRelation(Transaction session) : base(session) 
        {
            // Each method below casts TableAdapter back to this concrete adapter type to reach its
            // relation-specific queries, so this assignment must stay in step with those casts.
            TableAdapter = session.GetAdapter<Adapter.DiskVolumeRelationTableAdapters.TBL_DiskVolumeRelationTableAdapter>();
        }

        /// <summary>
        /// ̃G^eДWڂ폜
        /// </summary>
        /// <param name="elementId">ID</param>
        public void DeleteRelated(Guid elementId)
        {
            // Both deletes run in one delegate. The first removes rows whose disk volume is the
            // element, and the second removes rows that use it as target, so the element is
            // cleared from both sides of the relation.
            ModifyModel(() => {
                ((Adapter.DiskVolumeRelationTableAdapters.TBL_DiskVolumeRelationTableAdapter)TableAdapter)
                    .DeleteByDiskVolumeId(elementId);
                //eɑݒĂڂ폜
                ((Adapter.DiskVolumeRelationTableAdapters.TBL_DiskVolumeRelationTableAdapter)TableAdapter)
                    .DeleteByTargetId(elementId);
            });
        }
        /// <summary>
        /// Updates the relation.
        /// </summary>
        public override void Update(Model.DiskVolumeRelation model)
        {
            ModifyModel(() =>
            {
                ((Adapter.DiskVolumeRelationTableAdapters.TBL_DiskVolumeRelationTableAdapter)TableAdapter)
                    .Update(model);
            });
        }
        /// <summary>
        /// }VID+DiskVolumẽJ΂̏擾ioMachine:DiskVolume} or {DiskVolume:DiskVolume}j
        /// </summary>
        public Model.DiskVolumeRelation ReadMachineIdAndDiskVolumeId(Guid machineId, Guid volumeId)
        {
            // A single relation is returned for the machine and volume pair, as the adapter's
            // query yields it.
            return ReadModel(() => {
                //ID_[TargetId/VolumeId]id
                return ((Adapter.DiskVolumeRelationTableAdapters.TBL_DiskVolumeRelationTableAdapter)TableAdapter).ReadByMachineIdAndDiskVolumeId
                    (machineId, volumeId);
            });
        }

    }
}

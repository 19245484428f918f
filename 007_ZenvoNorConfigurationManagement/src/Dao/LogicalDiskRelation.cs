/*
 * Deletes and reads logical disk relation rows through an adapter bound from the session.
 */
using System;
using ZenvoNor.ConfigurationManagement.Adapter.LogicalDiskRelationTableAdapters;
using ZenvoNor.Model;
using LogicalDiskRelationModel = ZenvoNor.Model.LogicalDiskRelation;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class LogicalDiskRelation : Relation<LogicalDiskRelationModel>
    {
        internal LogicalDiskRelation(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<TBL_LogicalDiskRelationTableAdapter>();
        }

        /// <summary>
        /// Clears the rows where elementId is the parent and the rows where it is the disk
        /// partition, so one call serves either kind of element being removed.
        /// </summary>
        public void DeleteRelated(Guid elementId)
        {
            ModifyModel(() =>
            {
                ((TBL_LogicalDiskRelationTableAdapter)TableAdapter).DeleteByParentId(elementId);

                ((TBL_LogicalDiskRelationTableAdapter)TableAdapter).DeleteByDiskPartitionId(elementId);
            });
        }

        /// <summary>
        /// Returns, through ReadModel, the relation for the parent and disk volume pair as the
        /// adapter's ReadByDiskVolume yields it.
        /// </summary>
        public LogicalDiskRelationModel ReadByDiskVolume(Guid parentId, Guid diskVolumeId)
        {
            return ReadModel(() =>
                {
                    return ((TBL_LogicalDiskRelationTableAdapter)TableAdapter).ReadByDiskVolume(parentId, diskVolumeId);
                });
        }
    }
}

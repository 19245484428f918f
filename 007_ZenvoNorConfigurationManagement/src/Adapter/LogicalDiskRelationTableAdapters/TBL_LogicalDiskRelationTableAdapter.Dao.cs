namespace ZenvoNor.ConfigurationManagement.Adapter.LogicalDiskRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_LogicalDiskRelation that the LogicalDiskRelation DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_LogicalDiskRelationTableAdapter {
        internal ZenvoNor.Model.LogicalDiskRelation ReadByDiskVolume(Guid parentId, Guid diskVolumeId) {
            SqlCommand command = CreateCommand("SELECT ldr.* FROM TBL_LogicalDiskRelation AS ldr INNER JOIN TBL_DiskPartition AS dp ON dp.Identifier = ldr.DiskPartitionId WHERE (ldr.ParentId = @ParentId) AND (dp.DiskVolumeId = @DiskVolumeId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            AddParameter(command, "@DiskVolumeId", SqlDbType.UniqueIdentifier, diskVolumeId);
            foreach (ZenvoNor.Model.LogicalDiskRelation row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}

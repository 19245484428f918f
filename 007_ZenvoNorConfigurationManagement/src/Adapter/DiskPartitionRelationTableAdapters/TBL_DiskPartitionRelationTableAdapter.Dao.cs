namespace ZenvoNor.ConfigurationManagement.Adapter.DiskPartitionRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_DiskPartitionRelation that the DiskPartitionRelation DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_DiskPartitionRelationTableAdapter {
        internal int DeleteByDiskPartitionId(Guid diskPartitionId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DiskPartitionRelation] WHERE ([DiskPartitionId] = @DiskPartitionId)");
            AddParameter(command, "@DiskPartitionId", SqlDbType.UniqueIdentifier, diskPartitionId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DiskPartitionRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }

        internal int DeleteWithReverse(ZenvoNor.Model.DiskPartitionRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DiskPartitionRelation] WHERE (([DiskPartitionId] = @DiskPartitionId) AND ([TargetId] = @TargetId)) OR (([DiskPartitionId] = @TargetId) AND ([TargetId] = @DiskPartitionId))");
            AddParameter(command, "@DiskPartitionId", SqlDbType.UniqueIdentifier, model.DiskPartitionId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        internal IEnumerable<ZenvoNor.Model.DiskPartitionRelation> EnumerateByDiskPartitionId(Guid diskPartitionId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DiskPartitionRelation WHERE (DiskPartitionId = @DiskPartitionId)");
            AddParameter(command, "@DiskPartitionId", SqlDbType.UniqueIdentifier, diskPartitionId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DiskPartitionRelation> EnumerateByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DiskPartitionRelation WHERE (TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Select(command);
        }
    }
}

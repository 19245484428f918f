namespace ZenvoNor.ConfigurationManagement.Adapter.DiskPartitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_DiskPartition that the DiskPartition DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_DiskPartitionTableAdapter {
        internal IEnumerable<ZenvoNor.Model.DiskPartition> Enumerate(ZenvoNor.Model.DiskVolume model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DiskPartition WHERE (DiskVolumeId = @DiskVolumeId)");
            AddParameter(command, "@DiskVolumeId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        // A host's or a group's partitions: those the DAO's Connect(ServerDefinition|ServerGroup, …) relates to it in
        // TBL_LogicalDiskRelation.
        internal IEnumerable<ZenvoNor.Model.DiskPartition> Enumerate(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT dp.* FROM TBL_DiskPartition AS dp INNER JOIN TBL_LogicalDiskRelation AS rel ON dp.Identifier = rel.DiskPartitionId WHERE (rel.ParentId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DiskPartition> Enumerate(ZenvoNor.Model.DiskPartition model) {
            SqlCommand command = CreateCommand("SELECT dp.* FROM TBL_DiskPartition AS dp INNER JOIN TBL_DiskPartitionRelation AS rel ON dp.Identifier = rel.TargetId WHERE (rel.DiskPartitionId = @DiskPartitionId)");
            AddParameter(command, "@DiskPartitionId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DiskPartition> Enumerate(ZenvoNor.Model.Machine model) {
            SqlCommand command = CreateCommand("SELECT dp.* FROM TBL_DiskPartition AS dp INNER JOIN TBL_DiskPartitionRelation AS rel ON dp.Identifier = rel.DiskPartitionId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DiskPartition> Enumerate(ZenvoNor.DiskType type) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DiskPartition WHERE ((Type & @Type) <> 0)");
            AddParameter(command, "@Type", SqlDbType.Int, (int)type);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DiskPartition> EnumerateRdmFromVmPartition(ZenvoNor.Model.DiskPartition model) {
            SqlCommand command = CreateCommand("SELECT dp.* FROM TBL_DiskPartition AS dp INNER JOIN TBL_DiskPartitionRelation AS rel ON dp.Identifier = rel.TargetId WHERE (rel.DiskPartitionId = @DiskPartitionId) AND ((dp.Type & @Rdm) <> 0)");
            AddParameter(command, "@DiskPartitionId", SqlDbType.UniqueIdentifier, model.Identifier);
            AddParameter(command, "@Rdm", SqlDbType.Int, (int)ZenvoNor.DiskType.Rdm);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DiskPartition> EnumerateDatastoreByStorageVolume(ZenvoNor.Model.DiskVolume model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DiskPartition WHERE (DiskVolumeId = @DiskVolumeId) AND ((Type & @DataStore) <> 0)");
            AddParameter(command, "@DiskVolumeId", SqlDbType.UniqueIdentifier, model.Identifier);
            AddParameter(command, "@DataStore", SqlDbType.Int, (int)ZenvoNor.DiskType.DataStore);
            return Select(command);
        }
    }
}

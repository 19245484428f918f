namespace ZenvoNor.ConfigurationManagement.Adapter.DatastoreFileTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_DatastoreFile that the DatastoreFile DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_DatastoreFileTableAdapter {
        internal IEnumerable<ZenvoNor.Model.DatastoreFile> Enumerate(ZenvoNor.Model.DiskPartition model) {
            SqlCommand command = CreateCommand("SELECT df.* FROM TBL_DatastoreFile AS df INNER JOIN TBL_DiskPartitionRelation AS rel ON df.Identifier = rel.TargetId WHERE (rel.DiskPartitionId = @DiskPartitionId)");
            AddParameter(command, "@DiskPartitionId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DatastoreFile> Enumerate(ZenvoNor.DatastoreFileType type) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DatastoreFile WHERE (Type = @Type)");
            AddParameter(command, "@Type", SqlDbType.Int, (int)type);
            return Select(command);
        }
    }
}

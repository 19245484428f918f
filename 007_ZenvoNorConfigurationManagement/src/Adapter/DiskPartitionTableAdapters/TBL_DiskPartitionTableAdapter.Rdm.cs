namespace ZenvoNor.ConfigurationManagement.Adapter.DiskPartitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Text;

    /// <summary>
    /// The clean RDM LUNs (partitions of the RDM type with a clean LUN status) that a machine can
    /// use, sized within a range, and the partitions of a list of identifiers.
    /// </summary>
    internal partial class TBL_DiskPartitionTableAdapter {
        internal List<Guid> EnumerateCleanRdmLunIds(ZenvoNor.Model.Machine model, int lowestSize, int highestSize) {
            SqlCommand command = CreateCommand("SELECT dp.Identifier FROM TBL_DiskPartition AS dp INNER JOIN TBL_DiskPartitionRelation AS rel ON dp.Identifier = rel.DiskPartitionId " +
                "WHERE (rel.TargetId = @TargetId) AND ((dp.Type & @Rdm) <> 0) AND (dp.LunStatus = @Clean) AND (dp.Size >= @Lowest) AND (dp.Size < @Highest) ORDER BY dp.Size");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            AddParameter(command, "@Rdm", SqlDbType.Int, (int)ZenvoNor.DiskType.Rdm);
            AddParameter(command, "@Clean", SqlDbType.Int, (int)ZenvoNor.LunStatus.Clean);
            AddParameter(command, "@Lowest", SqlDbType.Int, lowestSize);
            AddParameter(command, "@Highest", SqlDbType.Int, highestSize);
            List<Guid> ids = new List<Guid>();
            using (command)
            using (SqlDataReader reader = command.ExecuteReader()) {
                while (reader.Read()) {
                    ids.Add(reader.GetGuid(0));
                }
            }
            return ids;
        }

        internal IEnumerable<ZenvoNor.Model.DiskPartition> EnumerateCleanRdmLun(List<Guid> ids) {
            if (ids.Count == 0) {
                return new List<ZenvoNor.Model.DiskPartition>();
            }
            StringBuilder names = new StringBuilder();
            SqlCommand command = CreateCommand("");
            for (int i = 0; i < ids.Count; i++) {
                names.Append(i == 0 ? "" : ", ").Append("@Id").Append(i);
                AddParameter(command, "@Id" + i, SqlDbType.UniqueIdentifier, ids[i]);
            }
            command.CommandText = "SELECT " + Columns + " FROM TBL_DiskPartition WHERE (Identifier IN (" + names + "))";
            return Select(command);
        }
    }
}

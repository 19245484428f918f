namespace ZenvoNor.ConfigurationManagement.Adapter.StoragePoolTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_StoragePool that the StoragePool DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_StoragePoolTableAdapter {
        internal IEnumerable<ZenvoNor.Model.StoragePool> Enumerate(ZenvoNor.ManagedStatus managedStatus) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_StoragePool WHERE (ManagedStatus = @ManagedStatus)");
            AddParameter(command, "@ManagedStatus", SqlDbType.Int, (int)managedStatus);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.StoragePool> Enumerate(ZenvoNor.Model.DiskArray model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_StoragePool WHERE (DiskArrayId = @DiskArrayId)");
            AddParameter(command, "@DiskArrayId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.StoragePool> Enumerate(ZenvoNor.Model.DiskArray model, string poolId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_StoragePool WHERE (DiskArrayId = @DiskArrayId) AND (PoolId = @PoolId)");
            AddParameter(command, "@DiskArrayId", SqlDbType.UniqueIdentifier, model.Identifier);
            AddParameter(command, "@PoolId", SqlDbType.NVarChar, poolId);
            return Select(command);
        }

        internal ZenvoNor.Model.StoragePool ReadByDiskVolumeId(Guid diskVolumeId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_StoragePool WHERE Identifier IN (SELECT dv.StoragePoolId FROM TBL_DiskVolume AS dv WHERE (dv.Identifier = @DiskVolumeId))");
            AddParameter(command, "@DiskVolumeId", SqlDbType.UniqueIdentifier, diskVolumeId);
            foreach (ZenvoNor.Model.StoragePool row in Select(command)) {
                return row;
            }
            return null;
        }

        internal IEnumerable<string> EnumerateTag() {
            SqlCommand command = CreateCommand("SELECT DISTINCT t.Keyword FROM TBL_Tag AS t INNER JOIN TBL_StoragePool AS sp ON t.ParentId = sp.Identifier ORDER BY t.Keyword");
            List<string> names = new List<string>();
            using (command)
            using (SqlDataReader reader = command.ExecuteReader()) {
                while (reader.Read()) {
                    names.Add(reader.IsDBNull(0) ? null : reader.GetString(0));
                }
            }
            return names;
        }

        internal IEnumerable<string> EnumerateTag(ZenvoNor.Model.DiskArray array) {
            SqlCommand command = CreateCommand("SELECT DISTINCT t.Keyword FROM TBL_Tag AS t INNER JOIN TBL_StoragePool AS sp ON t.ParentId = sp.Identifier WHERE (sp.DiskArrayId = @DiskArrayId) ORDER BY t.Keyword");
            AddParameter(command, "@DiskArrayId", SqlDbType.UniqueIdentifier, array.Identifier);
            List<string> names = new List<string>();
            using (command)
            using (SqlDataReader reader = command.ExecuteReader()) {
                while (reader.Read()) {
                    names.Add(reader.IsDBNull(0) ? null : reader.GetString(0));
                }
            }
            return names;
        }
    }
}

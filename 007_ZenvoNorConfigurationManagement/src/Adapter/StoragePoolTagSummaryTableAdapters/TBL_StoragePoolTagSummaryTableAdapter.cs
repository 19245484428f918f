namespace ZenvoNor.ConfigurationManagement.Adapter.StoragePoolTagSummaryTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using Model = ZenvoNor.Model;

    /// <summary>
    /// The storage pools summed up by their tags (no table of its own): for each tag keyword
    /// (TBL_Tag rows whose parent is a storage pool) the sizes of the tagged pools, the number of
    /// their disk volumes, the largest volume and the disk arrays they belong to.
    /// </summary>
    internal partial class TBL_StoragePoolTagSummaryTableAdapter : TableAdapterBase {
        private const string Query =
            "SELECT t.Keyword AS TagName, SUM(sp.Size) AS Size, SUM(sp.Usage) AS Usage, SUM(sp.PhysicalSize) AS PhysicalSize, SUM(sp.ConsumedSize) AS ConsumedSize, " +
            "SUM((SELECT COUNT(*) FROM TBL_DiskVolume AS dv WHERE (dv.StoragePoolId = sp.Identifier) AND (dv.ManagedStatus = @Managed))) AS DiskVolumeCount, " +
            "SUM((SELECT COUNT(*) FROM TBL_DiskVolume AS dv WHERE (dv.StoragePoolId = sp.Identifier))) AS AllDiskVolumeCount, " +
            "MAX((SELECT MAX(dv.Size) FROM TBL_DiskVolume AS dv WHERE (dv.StoragePoolId = sp.Identifier))) AS MaxVolumeSize " +
            "FROM TBL_Tag AS t INNER JOIN TBL_StoragePool AS sp ON t.ParentId = sp.Identifier ";

        internal TBL_StoragePoolTagSummaryTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_StoragePool";
        }

        private List<Model.StoragePoolTagSummary> Select(string where, Guid arrayId) {
            SqlCommand command = Utility.CreateCommand(Session, Query + where + " GROUP BY t.Keyword ORDER BY t.Keyword");
            command.Parameters.Add("@Managed", SqlDbType.Int).Value = (int)ManagedStatus.Managed;
            command.Parameters.Add("@ArrayId", SqlDbType.UniqueIdentifier).Value = arrayId;
            List<Model.StoragePoolTagSummary> list = new List<Model.StoragePoolTagSummary>();
            using (command)
            using (SqlDataReader reader = command.ExecuteReader()) {
                while (reader.Read()) {
                    Model.StoragePoolTagSummary summary = new Model.StoragePoolTagSummary();
                    summary.TagName = reader.GetString(0);
                    summary.Size = reader.IsDBNull(1) ? 0 : Convert.ToInt64(reader.GetValue(1));
                    summary.Usage = reader.IsDBNull(2) ? 0 : Convert.ToInt64(reader.GetValue(2));
                    summary.PhysicalSize = reader.IsDBNull(3) ? 0 : Convert.ToInt64(reader.GetValue(3));
                    summary.ConsumedSize = reader.IsDBNull(4) ? 0 : Convert.ToInt64(reader.GetValue(4));
                    summary.DiskVolumeCount = reader.IsDBNull(5) ? 0 : Convert.ToInt32(reader.GetValue(5));
                    summary.AllDiskVolumeCount = reader.IsDBNull(6) ? 0 : Convert.ToInt32(reader.GetValue(6));
                    summary.MaxVolumeSize = reader.IsDBNull(7) ? 0 : Convert.ToInt64(reader.GetValue(7));
                    list.Add(summary);
                }
            }
            Dictionary<string, List<Model.DiskArray>> arrays = this.Session.GetDao<Dao.DiskArray>().EnumerateWithStoragePoolTag();
            foreach (Model.StoragePoolTagSummary summary in list) {
                List<Model.DiskArray> tagged;
                summary.DiskArrayList = arrays.TryGetValue(summary.TagName, out tagged) ? tagged : new List<Model.DiskArray>();
            }
            return list;
        }

        internal List<Model.StoragePoolTagSummary> Enumerate() {
            return Select("WHERE (@ArrayId IS NOT NULL)", Guid.Empty);
        }

        internal List<Model.StoragePoolTagSummary> Enumerate(Model.DiskArray array) {
            return Select("WHERE (sp.DiskArrayId = @ArrayId)", array.Identifier);
        }
    }
}

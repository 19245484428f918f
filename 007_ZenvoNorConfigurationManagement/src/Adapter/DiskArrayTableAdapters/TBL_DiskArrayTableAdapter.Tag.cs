namespace ZenvoNor.ConfigurationManagement.Adapter.DiskArrayTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The disk arrays with the tags of their storage pools, and disk arrays by identifier, that
    /// the DiskArray DAO reads.
    /// </summary>
    internal partial class TBL_DiskArrayTableAdapter {
        internal IEnumerable<ZenvoNor.Model.DiskArray> Enumerate(IEnumerable<Guid> ids) {
            return Select(Utility.EnumerateModelCommand(Session, "TBL_DiskArray", ids, this.m_SortKey));
        }

        /// <summary>
        /// One row for each disk array and tag keyword of its storage pools.
        /// </summary>
        internal IEnumerable<DiskArrayWithTag> EnumerateWithStoragePoolTag() {
            SqlCommand command = CreateCommand("SELECT DISTINCT da.*, t.Keyword AS TagName FROM TBL_DiskArray AS da INNER JOIN TBL_StoragePool AS sp ON sp.DiskArrayId = da.Identifier INNER JOIN TBL_Tag AS t ON t.ParentId = sp.Identifier");
            List<DiskArrayWithTag> rows = new List<DiskArrayWithTag>();
            using (command)
            using (SqlDataReader reader = command.ExecuteReader()) {
                while (reader.Read()) {
                    DiskArrayWithTag row = new DiskArrayWithTag();
                    row.Copy(ModelReader.DiskArray(reader, null));
                    row.TagName = reader.GetString(reader.GetOrdinal("TagName"));
                    rows.Add(row);
                }
            }
            return rows;
        }
    }
}

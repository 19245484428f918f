namespace ZenvoNor.ConfigurationManagement.Adapter.TagTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Text;

    /// <summary>
    /// The tags of the elements whose identifiers the comma-separated list holds, each identifier
    /// passed as a parameter.
    /// </summary>
    internal partial class TBL_TagTableAdapter {
        internal IEnumerable<ZenvoNor.Model.Tag> GetTagKeyword(string idListString) {
            List<Guid> ids = new List<Guid>();
            foreach (string part in (idListString ?? "").Split(',')) {
                string id = part.Trim().Trim('\'');
                if (id.Length > 0) {
                    ids.Add(new Guid(id));
                }
            }
            if (ids.Count == 0) {
                return new List<ZenvoNor.Model.Tag>();
            }
            StringBuilder names = new StringBuilder();
            SqlCommand command = CreateCommand("");
            for (int i = 0; i < ids.Count; i++) {
                names.Append(i == 0 ? "" : ", ").Append("@Id").Append(i);
                AddParameter(command, "@Id" + i, SqlDbType.UniqueIdentifier, ids[i]);
            }
            command.CommandText = "SELECT " + Columns + " FROM TBL_Tag WHERE (ParentId IN (" + names + "))";
            return Select(command);
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.LicenseTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_License: one row per registered licence key. It only stores and reads
    /// the keys; what a key allows is decided by Model.License and the License DAO.
    /// </summary>
    internal partial class TBL_LicenseTableAdapter : TableAdapterBase {
        internal TBL_LicenseTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_License";
            m_SortKey = "[Key]";
        }

        private SqlCommand CreateCommand(string sql, string key) {
            SqlCommand command = Utility.CreateQuery(Session);
            command.CommandText = sql;
            if (key != null) {
                command.Parameters.Add("@Key", SqlDbType.NVarChar).Value = key;
            }
            return command;
        }

        public int Create(ZenvoNor.Model.License model) {
            using (SqlCommand command = CreateCommand("INSERT INTO [TBL_License] ([Key]) VALUES (@Key)", model.Key)) {
                return command.ExecuteNonQuery();
            }
        }

        public int Delete(ZenvoNor.Model.License model) {
            using (SqlCommand command = CreateCommand("DELETE FROM [TBL_License] WHERE ([Key] = @Key)", model.Key)) {
                return command.ExecuteNonQuery();
            }
        }

        public IEnumerable<ZenvoNor.Model.License> Enumerate() {
            SqlCommand command = CreateCommand("SELECT [Key] FROM TBL_License", null);
            SetSortOrder(command);
            return Read(command);
        }

        /// <summary>
        /// The licence of this key, or null when the key is not registered.
        /// </summary>
        public ZenvoNor.Model.License Read(string key) {
            foreach (ZenvoNor.Model.License license in Read(CreateCommand("SELECT [Key] FROM TBL_License WHERE ([Key] = @Key)", key))) {
                return license;
            }
            return null;
        }

        private static List<ZenvoNor.Model.License> Read(SqlCommand command) {
            List<ZenvoNor.Model.License> licenses = new List<ZenvoNor.Model.License>();
            using (command)
            using (SqlDataReader reader = Utility.ExecuteReader(command)) {
                while (reader.Read()) {
                    licenses.Add(new ZenvoNor.Model.License(reader.GetString(0)));
                }
            }
            return licenses;
        }
    }
}

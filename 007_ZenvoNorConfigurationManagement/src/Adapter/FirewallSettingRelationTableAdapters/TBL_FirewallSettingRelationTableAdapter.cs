namespace ZenvoNor.ConfigurationManagement.Adapter.FirewallSettingRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_FirewallSettingRelation: the relation rows as ZenvoNor.Model.FirewallSettingRelation, keyed by Identifier, with the
    /// queries that the FirewallSettingRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_FirewallSettingRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.FirewallSettingRelation>, IRelationTableAdapter<ZenvoNor.Model.FirewallSettingRelation> {
        private const string Columns = "[Identifier]";

        internal TBL_FirewallSettingRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_FirewallSettingRelation";
        }

        private SqlCommand CreateCommand(string sql) {
            SqlCommand command = Utility.CreateQuery(Session);
            command.CommandText = sql;
            return command;
        }

        private static void AddParameter(SqlCommand command, string name, SqlDbType type, object value) {
            command.Parameters.Add(name, type).Value = value ?? DBNull.Value;
        }

        private static int Execute(SqlCommand command) {
            using (command) {
                return command.ExecuteNonQuery();
            }
        }

        private IEnumerable<ZenvoNor.Model.FirewallSettingRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.FirewallSettingRelation>(Utility.EnumerateModel(Utility.ReaderToModel<ZenvoNor.Model.FirewallSettingRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.FirewallSettingRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_FirewallSettingRelation] () VALUES ()");
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.FirewallSettingRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_FirewallSettingRelation] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.Identifier);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.FirewallSettingRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_FirewallSettingRelation] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.Identifier);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.FirewallSettingRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_FirewallSettingRelation"));
        }

        public ZenvoNor.Model.FirewallSettingRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_FirewallSettingRelation WHERE (Identifier = @PrimaryKey) AND (Identifier = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.FirewallSettingRelation model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

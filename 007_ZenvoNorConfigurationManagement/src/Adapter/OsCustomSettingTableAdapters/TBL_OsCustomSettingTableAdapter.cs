namespace ZenvoNor.ConfigurationManagement.Adapter.OsCustomSettingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_OsCustomSetting: the element table's rows as ZenvoNor.Model.OsCustomSetting, with the queries
    /// that the OsCustomSetting DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_OsCustomSettingTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.OsCustomSetting>, IElementTableAdapter<ZenvoNor.Model.OsCustomSetting> {
        private const string Columns = "[Identifier], [ResourcePoolType]";

        internal TBL_OsCustomSettingTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_OsCustomSetting";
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

        private IEnumerable<ZenvoNor.Model.OsCustomSetting> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.OsCustomSetting>(Utility.EnumerateModel<ZenvoNor.Model.OsCustomSetting>(Utility.ReaderToModel<ZenvoNor.Model.OsCustomSetting>, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.OsCustomSetting model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_OsCustomSetting] ([Identifier], [ResourcePoolType]) VALUES (@Identifier, @ResourcePoolType)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ResourcePoolType", SqlDbType.Int, model.ResourcePoolType);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.OsCustomSetting model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_OsCustomSetting] SET [ResourcePoolType] = @ResourcePoolType WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ResourcePoolType", SqlDbType.Int, model.ResourcePoolType);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.OsCustomSetting model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_OsCustomSetting] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.OsCustomSetting> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_OsCustomSetting"));
        }

        public ZenvoNor.Model.OsCustomSetting Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OsCustomSetting WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.OsCustomSetting model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

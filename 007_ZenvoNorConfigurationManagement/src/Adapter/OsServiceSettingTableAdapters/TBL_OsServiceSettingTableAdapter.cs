namespace ZenvoNor.ConfigurationManagement.Adapter.OsServiceSettingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_OsServiceSetting: the element table's rows as ZenvoNor.Model.OsServiceSetting, with the queries
    /// that the OsServiceSetting DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_OsServiceSettingTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.OsServiceSetting>, IElementTableAdapter<ZenvoNor.Model.OsServiceSetting> {
        private const string Columns = "[Identifier], [MachineId], [Name], [DisplayName], [StartupType], [WaitForStartup]";

        internal TBL_OsServiceSettingTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_OsServiceSetting";
        }

        private IEnumerable<ZenvoNor.Model.OsServiceSetting> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.OsServiceSetting>(Utility.EnumerateModel(ModelReader.OsServiceSetting, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.OsServiceSetting model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_OsServiceSetting] ([Identifier], [MachineId], [Name], [DisplayName], [StartupType], [WaitForStartup]) VALUES (@Identifier, @MachineId, @Name, @DisplayName, @StartupType, @WaitForStartup)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.MachineId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@DisplayName", SqlDbType.NVarChar, model.DisplayName);
            AddParameter(command, "@StartupType", SqlDbType.Int, model.StartupType);
            AddParameter(command, "@WaitForStartup", SqlDbType.Bit, model.WaitForStartup);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.OsServiceSetting model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_OsServiceSetting] SET [MachineId] = @MachineId, [Name] = @Name, [DisplayName] = @DisplayName, [StartupType] = @StartupType, [WaitForStartup] = @WaitForStartup WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.MachineId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@DisplayName", SqlDbType.NVarChar, model.DisplayName);
            AddParameter(command, "@StartupType", SqlDbType.Int, model.StartupType);
            AddParameter(command, "@WaitForStartup", SqlDbType.Bit, model.WaitForStartup);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.OsServiceSetting model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_OsServiceSetting] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.OsServiceSetting> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_OsServiceSetting"));
        }

        public ZenvoNor.Model.OsServiceSetting Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OsServiceSetting WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.OsServiceSetting model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.MachineConfigurationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_MachineConfiguration: the element table's rows as ZenvoNor.Model.MachineConfiguration, with the queries
    /// that the MachineConfiguration DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_MachineConfigurationTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.MachineConfiguration>, IElementTableAdapter<ZenvoNor.Model.MachineConfiguration> {
        private const string Columns = "[Identifier], [Name], [Type], [Data], [MachineId]";

        internal TBL_MachineConfigurationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_MachineConfiguration";
        }

        private IEnumerable<ZenvoNor.Model.MachineConfiguration> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.MachineConfiguration>(Utility.EnumerateModel(ModelReader.MachineConfiguration, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.MachineConfiguration model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_MachineConfiguration] ([Identifier], [Name], [Type], [Data], [MachineId]) VALUES (@Identifier, @Name, @Type, @Data, @MachineId)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Data", SqlDbType.NVarChar, model.Data);
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.MachineId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.MachineConfiguration model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_MachineConfiguration] SET [Name] = @Name, [Type] = @Type, [Data] = @Data, [MachineId] = @MachineId WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Data", SqlDbType.NVarChar, model.Data);
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.MachineId);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.MachineConfiguration model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_MachineConfiguration] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.MachineConfiguration> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_MachineConfiguration"));
        }

        public ZenvoNor.Model.MachineConfiguration Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_MachineConfiguration WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.MachineConfiguration model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

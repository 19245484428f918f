namespace ZenvoNor.ConfigurationManagement.Adapter.NameServerDefinitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_NameServerDefinition: the element table's rows as ZenvoNor.Model.NameServerDefinition, with the queries
    /// that the NameServerDefinition DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_NameServerDefinitionTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.NameServerDefinition>, IElementTableAdapter<ZenvoNor.Model.NameServerDefinition> {
        private const string Columns = "[Identifier], [ParentId], [Type], [NicNumber], [SecondaryIpAddress], [TertiaryIpAddress], [Description]";

        internal TBL_NameServerDefinitionTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_NameServerDefinition";
        }

        private IEnumerable<ZenvoNor.Model.NameServerDefinition> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.NameServerDefinition>(Utility.EnumerateModel(ModelReader.NameServerDefinition, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.NameServerDefinition model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_NameServerDefinition] ([Identifier], [ParentId], [Type], [NicNumber], [SecondaryIpAddress], [TertiaryIpAddress], [Description]) VALUES (@Identifier, @ParentId, @Type, @NicNumber, @SecondaryIpAddress, @TertiaryIpAddress, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@NicNumber", SqlDbType.Int, model.NicNumber);
            AddParameter(command, "@SecondaryIpAddress", SqlDbType.NVarChar, model.SecondaryIpAddress);
            AddParameter(command, "@TertiaryIpAddress", SqlDbType.NVarChar, model.TertiaryIpAddress);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.NameServerDefinition model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_NameServerDefinition] SET [ParentId] = @ParentId, [Type] = @Type, [NicNumber] = @NicNumber, [SecondaryIpAddress] = @SecondaryIpAddress, [TertiaryIpAddress] = @TertiaryIpAddress, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@NicNumber", SqlDbType.Int, model.NicNumber);
            AddParameter(command, "@SecondaryIpAddress", SqlDbType.NVarChar, model.SecondaryIpAddress);
            AddParameter(command, "@TertiaryIpAddress", SqlDbType.NVarChar, model.TertiaryIpAddress);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.NameServerDefinition model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_NameServerDefinition] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.NameServerDefinition> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_NameServerDefinition"));
        }

        public ZenvoNor.Model.NameServerDefinition Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NameServerDefinition WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.NameServerDefinition model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

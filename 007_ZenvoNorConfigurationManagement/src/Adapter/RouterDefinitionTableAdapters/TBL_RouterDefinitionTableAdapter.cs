namespace ZenvoNor.ConfigurationManagement.Adapter.RouterDefinitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_RouterDefinition: the element table's rows as ZenvoNor.Model.RouterDefinition, with the queries
    /// that the RouterDefinition DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_RouterDefinitionTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.RouterDefinition>, IElementTableAdapter<ZenvoNor.Model.RouterDefinition> {
        private const string Columns = "[Identifier], [ParentId], [Name], [DefaultGateway]";

        internal TBL_RouterDefinitionTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_RouterDefinition";
        }

        private IEnumerable<ZenvoNor.Model.RouterDefinition> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.RouterDefinition>(Utility.EnumerateModel(ModelReader.RouterDefinition, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.RouterDefinition model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_RouterDefinition] ([Identifier], [ParentId], [Name], [DefaultGateway]) VALUES (@Identifier, @ParentId, @Name, @DefaultGateway)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@DefaultGateway", SqlDbType.NVarChar, model.DefaultGateway);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.RouterDefinition model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_RouterDefinition] SET [ParentId] = @ParentId, [Name] = @Name, [DefaultGateway] = @DefaultGateway WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@DefaultGateway", SqlDbType.NVarChar, model.DefaultGateway);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.RouterDefinition model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_RouterDefinition] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.RouterDefinition> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_RouterDefinition"));
        }

        public ZenvoNor.Model.RouterDefinition Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_RouterDefinition WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.RouterDefinition model in Select(command)) {
                return model;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.RouterDefinition> EnumerateByParentId(Guid parentId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_RouterDefinition WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            return Select(command);
        }
    }
}

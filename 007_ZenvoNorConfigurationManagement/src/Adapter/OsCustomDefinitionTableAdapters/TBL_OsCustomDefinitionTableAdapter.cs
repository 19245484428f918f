namespace ZenvoNor.ConfigurationManagement.Adapter.OsCustomDefinitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_OsCustomDefinition: the element table's rows as ZenvoNor.Model.OsCustomDefinition, with the queries
    /// that the OsCustomDefinition DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_OsCustomDefinitionTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.OsCustomDefinition>, IElementTableAdapter<ZenvoNor.Model.OsCustomDefinition> {
        private const string Columns = "[Identifier], [ParentId], [DomainType], [NetworkName], [DomainAccount], [DomainPassword], [DomainSuffix]";

        internal TBL_OsCustomDefinitionTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_OsCustomDefinition";
        }

        private IEnumerable<ZenvoNor.Model.OsCustomDefinition> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.OsCustomDefinition>(Utility.EnumerateModel(ModelReader.OsCustomDefinition, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.OsCustomDefinition model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_OsCustomDefinition] ([Identifier], [ParentId], [DomainType], [NetworkName], [DomainAccount], [DomainPassword], [DomainSuffix]) VALUES (@Identifier, @ParentId, @DomainType, @NetworkName, @DomainAccount, @DomainPassword, @DomainSuffix)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@DomainType", SqlDbType.Int, model.DomainType);
            AddParameter(command, "@NetworkName", SqlDbType.NVarChar, model.NetworkName);
            AddParameter(command, "@DomainAccount", SqlDbType.NVarChar, model.DomainAccount);
            AddParameter(command, "@DomainPassword", SqlDbType.NVarChar, model.DomainPassword);
            AddParameter(command, "@DomainSuffix", SqlDbType.NVarChar, model.DomainSuffix);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.OsCustomDefinition model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_OsCustomDefinition] SET [ParentId] = @ParentId, [DomainType] = @DomainType, [NetworkName] = @NetworkName, [DomainAccount] = @DomainAccount, [DomainPassword] = @DomainPassword, [DomainSuffix] = @DomainSuffix WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@DomainType", SqlDbType.Int, model.DomainType);
            AddParameter(command, "@NetworkName", SqlDbType.NVarChar, model.NetworkName);
            AddParameter(command, "@DomainAccount", SqlDbType.NVarChar, model.DomainAccount);
            AddParameter(command, "@DomainPassword", SqlDbType.NVarChar, model.DomainPassword);
            AddParameter(command, "@DomainSuffix", SqlDbType.NVarChar, model.DomainSuffix);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.OsCustomDefinition model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_OsCustomDefinition] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.OsCustomDefinition> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_OsCustomDefinition"));
        }

        public ZenvoNor.Model.OsCustomDefinition Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OsCustomDefinition WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.OsCustomDefinition model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

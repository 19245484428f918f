namespace ZenvoNor.ConfigurationManagement.Adapter.DomainDefinitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_DomainDefinition: the element table's rows as ZenvoNor.Model.DomainDefinition, with the queries
    /// that the DomainDefinition DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_DomainDefinitionTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.DomainDefinition>, IElementTableAdapter<ZenvoNor.Model.DomainDefinition> {
        private const string Columns = "[Identifier], [ParentId], [WorkgroupName], [DomainName], [Account], [Password], [Suffix], [Description]";

        internal TBL_DomainDefinitionTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_DomainDefinition";
        }

        private IEnumerable<ZenvoNor.Model.DomainDefinition> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.DomainDefinition>(Utility.EnumerateModel(ModelReader.DomainDefinition, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.DomainDefinition model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_DomainDefinition] ([Identifier], [ParentId], [WorkgroupName], [DomainName], [Account], [Password], [Suffix], [Description]) VALUES (@Identifier, @ParentId, @WorkgroupName, @DomainName, @Account, @Password, @Suffix, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@WorkgroupName", SqlDbType.NVarChar, model.WorkgroupName);
            AddParameter(command, "@DomainName", SqlDbType.NVarChar, model.DomainName);
            AddParameter(command, "@Account", SqlDbType.NVarChar, model.Account);
            AddParameter(command, "@Password", SqlDbType.NVarChar, model.Password);
            AddParameter(command, "@Suffix", SqlDbType.NVarChar, model.Suffix);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.DomainDefinition model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_DomainDefinition] SET [ParentId] = @ParentId, [WorkgroupName] = @WorkgroupName, [DomainName] = @DomainName, [Account] = @Account, [Password] = @Password, [Suffix] = @Suffix, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@WorkgroupName", SqlDbType.NVarChar, model.WorkgroupName);
            AddParameter(command, "@DomainName", SqlDbType.NVarChar, model.DomainName);
            AddParameter(command, "@Account", SqlDbType.NVarChar, model.Account);
            AddParameter(command, "@Password", SqlDbType.NVarChar, model.Password);
            AddParameter(command, "@Suffix", SqlDbType.NVarChar, model.Suffix);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.DomainDefinition model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DomainDefinition] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.DomainDefinition> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_DomainDefinition"));
        }

        public ZenvoNor.Model.DomainDefinition Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DomainDefinition WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.DomainDefinition model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

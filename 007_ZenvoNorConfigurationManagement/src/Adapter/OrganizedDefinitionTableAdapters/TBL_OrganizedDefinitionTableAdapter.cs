namespace ZenvoNor.ConfigurationManagement.Adapter.OrganizedDefinitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_OrganizedDefinition: the element table's rows as ZenvoNor.Model.OrganizedDefinition, with the queries
    /// that the OrganizedDefinition DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_OrganizedDefinitionTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.OrganizedDefinition>, IElementTableAdapter<ZenvoNor.Model.OrganizedDefinition> {
        private const string Columns = "[Identifier], [SourceName], [ParentId], [Name], [Owner], [Organization], [TimezoneCustomCode], [ProductId], [LicenseMode], [MaxConnection]";

        internal TBL_OrganizedDefinitionTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_OrganizedDefinition";
        }

        private IEnumerable<ZenvoNor.Model.OrganizedDefinition> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.OrganizedDefinition>(Utility.EnumerateModel<ZenvoNor.Model.OrganizedDefinition>(Utility.ReaderToModel<ZenvoNor.Model.OrganizedDefinition>, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.OrganizedDefinition model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_OrganizedDefinition] ([Identifier], [SourceName], [ParentId], [Name], [Owner], [Organization], [TimezoneCustomCode], [ProductId], [LicenseMode], [MaxConnection]) VALUES (@Identifier, @SourceName, @ParentId, @Name, @Owner, @Organization, @TimezoneCustomCode, @ProductId, @LicenseMode, @MaxConnection)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@SourceName", SqlDbType.NVarChar, model.SourceName);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Owner", SqlDbType.NVarChar, model.Owner);
            AddParameter(command, "@Organization", SqlDbType.NVarChar, model.Organization);
            AddParameter(command, "@TimezoneCustomCode", SqlDbType.NVarChar, model.TimezoneCustomCode);
            AddParameter(command, "@ProductId", SqlDbType.NVarChar, model.ProductId);
            AddParameter(command, "@LicenseMode", SqlDbType.Int, model.LicenseMode);
            AddParameter(command, "@MaxConnection", SqlDbType.Int, model.MaxConnection);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.OrganizedDefinition model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_OrganizedDefinition] SET [SourceName] = @SourceName, [ParentId] = @ParentId, [Name] = @Name, [Owner] = @Owner, [Organization] = @Organization, [TimezoneCustomCode] = @TimezoneCustomCode, [ProductId] = @ProductId, [LicenseMode] = @LicenseMode, [MaxConnection] = @MaxConnection WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@SourceName", SqlDbType.NVarChar, model.SourceName);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Owner", SqlDbType.NVarChar, model.Owner);
            AddParameter(command, "@Organization", SqlDbType.NVarChar, model.Organization);
            AddParameter(command, "@TimezoneCustomCode", SqlDbType.NVarChar, model.TimezoneCustomCode);
            AddParameter(command, "@ProductId", SqlDbType.NVarChar, model.ProductId);
            AddParameter(command, "@LicenseMode", SqlDbType.Int, model.LicenseMode);
            AddParameter(command, "@MaxConnection", SqlDbType.Int, model.MaxConnection);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.OrganizedDefinition model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_OrganizedDefinition] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.OrganizedDefinition> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_OrganizedDefinition"));
        }

        public ZenvoNor.Model.OrganizedDefinition Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OrganizedDefinition WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.OrganizedDefinition model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

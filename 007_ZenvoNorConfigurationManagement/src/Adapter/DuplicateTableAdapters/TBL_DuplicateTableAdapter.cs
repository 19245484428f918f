namespace ZenvoNor.ConfigurationManagement.Adapter.DuplicateTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_Duplicate: the element table's rows as ZenvoNor.Model.Duplicate, with the queries
    /// that the Duplicate DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_DuplicateTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.Duplicate>, IElementTableAdapter<ZenvoNor.Model.Duplicate> {
        private const string Columns = "[Identifier], [Name], [OperatingSystem], [Owner], [Organization], [ProductId], [LicenseMode], [MaxConnection], [TimezoneCustomCode], [Description]";

        internal TBL_DuplicateTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_Duplicate";
        }

        private IEnumerable<ZenvoNor.Model.Duplicate> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.Duplicate>(Utility.EnumerateModel(ModelReader.Duplicate, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.Duplicate model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_Duplicate] ([Identifier], [Name], [OperatingSystem], [Owner], [Organization], [ProductId], [LicenseMode], [MaxConnection], [TimezoneCustomCode], [Description]) VALUES (@Identifier, @Name, @OperatingSystem, @Owner, @Organization, @ProductId, @LicenseMode, @MaxConnection, @TimezoneCustomCode, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@OperatingSystem", SqlDbType.Int, model.OperatingSystem);
            AddParameter(command, "@Owner", SqlDbType.NVarChar, model.Owner);
            AddParameter(command, "@Organization", SqlDbType.NVarChar, model.Organization);
            AddParameter(command, "@ProductId", SqlDbType.NVarChar, model.ProductId);
            AddParameter(command, "@LicenseMode", SqlDbType.Int, model.LicenseMode);
            AddParameter(command, "@MaxConnection", SqlDbType.Int, model.MaxConnection);
            AddParameter(command, "@TimezoneCustomCode", SqlDbType.NVarChar, model.TimezoneCustomCode);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.Duplicate model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_Duplicate] SET [Name] = @Name, [OperatingSystem] = @OperatingSystem, [Owner] = @Owner, [Organization] = @Organization, [ProductId] = @ProductId, [LicenseMode] = @LicenseMode, [MaxConnection] = @MaxConnection, [TimezoneCustomCode] = @TimezoneCustomCode, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@OperatingSystem", SqlDbType.Int, model.OperatingSystem);
            AddParameter(command, "@Owner", SqlDbType.NVarChar, model.Owner);
            AddParameter(command, "@Organization", SqlDbType.NVarChar, model.Organization);
            AddParameter(command, "@ProductId", SqlDbType.NVarChar, model.ProductId);
            AddParameter(command, "@LicenseMode", SqlDbType.Int, model.LicenseMode);
            AddParameter(command, "@MaxConnection", SqlDbType.Int, model.MaxConnection);
            AddParameter(command, "@TimezoneCustomCode", SqlDbType.NVarChar, model.TimezoneCustomCode);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.Duplicate model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_Duplicate] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.Duplicate> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_Duplicate"));
        }

        public ZenvoNor.Model.Duplicate Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Duplicate WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.Duplicate model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

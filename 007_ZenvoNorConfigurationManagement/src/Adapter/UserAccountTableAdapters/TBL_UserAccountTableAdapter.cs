namespace ZenvoNor.ConfigurationManagement.Adapter.UserAccountTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_UserAccount: the element table's rows as ZenvoNor.Model.UserAccount, with the queries
    /// that the UserAccount DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_UserAccountTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.UserAccount>, IElementTableAdapter<ZenvoNor.Model.UserAccount> {
        private const string Columns = "[Identifier], [Name], [Password], [Authority], [ParentId], [Description], [Disabled], [EmailAddress], [LoginDate], [CertificationType], [CertificatedDate], [DomainName], [Type], [InvalidLoginAttempts], [DisabledType], [LoginIPAddress]";

        internal TBL_UserAccountTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_UserAccount";
        }

        private IEnumerable<ZenvoNor.Model.UserAccount> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.UserAccount>(Utility.EnumerateModel(ModelReader.UserAccount, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.UserAccount model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_UserAccount] ([Identifier], [Name], [Password], [Authority], [ParentId], [Description], [Disabled], [EmailAddress], [LoginDate], [CertificationType], [CertificatedDate], [DomainName], [Type], [InvalidLoginAttempts], [DisabledType], [LoginIPAddress]) VALUES (@Identifier, @Name, @Password, @Authority, @ParentId, @Description, @Disabled, @EmailAddress, @LoginDate, @CertificationType, @CertificatedDate, @DomainName, @Type, @InvalidLoginAttempts, @DisabledType, @LoginIPAddress)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Password", SqlDbType.NVarChar, model.Password);
            AddParameter(command, "@Authority", SqlDbType.Int, model.Authority);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Disabled", SqlDbType.Bit, model.Disabled);
            AddParameter(command, "@EmailAddress", SqlDbType.NVarChar, model.EmailAddress);
            AddParameter(command, "@LoginDate", SqlDbType.DateTime, model.LoginDate);
            AddParameter(command, "@CertificationType", SqlDbType.Int, model.CertificationType);
            AddParameter(command, "@CertificatedDate", SqlDbType.DateTime, model.CertificatedDate);
            AddParameter(command, "@DomainName", SqlDbType.NVarChar, model.DomainName);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@InvalidLoginAttempts", SqlDbType.Int, model.InvalidLoginAttempts);
            AddParameter(command, "@DisabledType", SqlDbType.Int, model.DisabledType);
            AddParameter(command, "@LoginIPAddress", SqlDbType.NVarChar, model.LoginIPAddress);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.UserAccount model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_UserAccount] SET [Name] = @Name, [Password] = @Password, [Authority] = @Authority, [ParentId] = @ParentId, [Description] = @Description, [Disabled] = @Disabled, [EmailAddress] = @EmailAddress, [LoginDate] = @LoginDate, [CertificationType] = @CertificationType, [CertificatedDate] = @CertificatedDate, [DomainName] = @DomainName, [Type] = @Type, [InvalidLoginAttempts] = @InvalidLoginAttempts, [DisabledType] = @DisabledType, [LoginIPAddress] = @LoginIPAddress WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Password", SqlDbType.NVarChar, model.Password);
            AddParameter(command, "@Authority", SqlDbType.Int, model.Authority);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Disabled", SqlDbType.Bit, model.Disabled);
            AddParameter(command, "@EmailAddress", SqlDbType.NVarChar, model.EmailAddress);
            AddParameter(command, "@LoginDate", SqlDbType.DateTime, model.LoginDate);
            AddParameter(command, "@CertificationType", SqlDbType.Int, model.CertificationType);
            AddParameter(command, "@CertificatedDate", SqlDbType.DateTime, model.CertificatedDate);
            AddParameter(command, "@DomainName", SqlDbType.NVarChar, model.DomainName);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@InvalidLoginAttempts", SqlDbType.Int, model.InvalidLoginAttempts);
            AddParameter(command, "@DisabledType", SqlDbType.Int, model.DisabledType);
            AddParameter(command, "@LoginIPAddress", SqlDbType.NVarChar, model.LoginIPAddress);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.UserAccount model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_UserAccount] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.UserAccount> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_UserAccount"));
        }

        public ZenvoNor.Model.UserAccount Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_UserAccount WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.UserAccount model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.MachineAccountTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_MachineAccount: the element table's rows as ZenvoNor.Model.MachineAccount, with the queries
    /// that the MachineAccount DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_MachineAccountTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.MachineAccount>, IElementTableAdapter<ZenvoNor.Model.MachineAccount> {
        private const string Columns = "[Identifier], [ParentId], [Type], [UserName], [Password], [Hostname], [HostnameType], [Enable], [UrlAccess]";

        internal TBL_MachineAccountTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_MachineAccount";
        }

        private IEnumerable<ZenvoNor.Model.MachineAccount> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.MachineAccount>(Utility.EnumerateModel(ModelReader.MachineAccount, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.MachineAccount model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_MachineAccount] ([Identifier], [ParentId], [Type], [UserName], [Password], [Hostname], [HostnameType], [Enable], [UrlAccess]) VALUES (@Identifier, @ParentId, @Type, @UserName, @Password, @Hostname, @HostnameType, @Enable, @UrlAccess)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@UserName", SqlDbType.NVarChar, model.UserName);
            AddParameter(command, "@Password", SqlDbType.NVarChar, model.Password);
            AddParameter(command, "@Hostname", SqlDbType.NVarChar, model.Hostname);
            AddParameter(command, "@HostnameType", SqlDbType.Int, model.HostnameType);
            AddParameter(command, "@Enable", SqlDbType.Bit, model.Enable);
            AddParameter(command, "@UrlAccess", SqlDbType.Bit, model.UrlAccess);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.MachineAccount model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_MachineAccount] SET [ParentId] = @ParentId, [Type] = @Type, [UserName] = @UserName, [Password] = @Password, [Hostname] = @Hostname, [HostnameType] = @HostnameType, [Enable] = @Enable, [UrlAccess] = @UrlAccess WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@UserName", SqlDbType.NVarChar, model.UserName);
            AddParameter(command, "@Password", SqlDbType.NVarChar, model.Password);
            AddParameter(command, "@Hostname", SqlDbType.NVarChar, model.Hostname);
            AddParameter(command, "@HostnameType", SqlDbType.Int, model.HostnameType);
            AddParameter(command, "@Enable", SqlDbType.Bit, model.Enable);
            AddParameter(command, "@UrlAccess", SqlDbType.Bit, model.UrlAccess);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.MachineAccount model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_MachineAccount] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.MachineAccount> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_MachineAccount"));
        }

        public ZenvoNor.Model.MachineAccount Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_MachineAccount WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.MachineAccount model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

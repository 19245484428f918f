namespace ZenvoNor.ConfigurationManagement.Adapter.AccountProfileTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_AccountProfile: the element table's rows as ZenvoNor.Model.AccountProfile, with the queries
    /// that the AccountProfile DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_AccountProfileTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.AccountProfile>, IElementTableAdapter<ZenvoNor.Model.AccountProfile> {
        private const string Columns = "[Identifier], [ParentId], [Name], [Password], [GroupNames], [RoleType], [Builtin]";

        internal TBL_AccountProfileTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_AccountProfile";
        }

        private IEnumerable<ZenvoNor.Model.AccountProfile> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.AccountProfile>(Utility.EnumerateModel(ModelReader.AccountProfile, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.AccountProfile model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_AccountProfile] ([Identifier], [ParentId], [Name], [Password], [GroupNames], [RoleType], [Builtin]) VALUES (@Identifier, @ParentId, @Name, @Password, @GroupNames, @RoleType, @Builtin)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Password", SqlDbType.NVarChar, model.Password);
            AddParameter(command, "@GroupNames", SqlDbType.NVarChar, model.GroupNames);
            AddParameter(command, "@RoleType", SqlDbType.Int, model.RoleType);
            AddParameter(command, "@Builtin", SqlDbType.Bit, model.Builtin);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.AccountProfile model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_AccountProfile] SET [ParentId] = @ParentId, [Name] = @Name, [Password] = @Password, [GroupNames] = @GroupNames, [RoleType] = @RoleType, [Builtin] = @Builtin WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Password", SqlDbType.NVarChar, model.Password);
            AddParameter(command, "@GroupNames", SqlDbType.NVarChar, model.GroupNames);
            AddParameter(command, "@RoleType", SqlDbType.Int, model.RoleType);
            AddParameter(command, "@Builtin", SqlDbType.Bit, model.Builtin);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.AccountProfile model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_AccountProfile] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.AccountProfile> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_AccountProfile"));
        }

        public ZenvoNor.Model.AccountProfile Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_AccountProfile WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.AccountProfile model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByParentId(Guid parentId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_AccountProfile] WHERE ([ParentId] = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            return Execute(command);
        }

        internal IEnumerable<ZenvoNor.Model.AccountProfile> EnumerateByParentId(Guid parentId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_AccountProfile WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            return Select(command);
        }
    }
}

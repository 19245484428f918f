namespace ZenvoNor.ConfigurationManagement.Adapter.RoleTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_Role: the element table's rows as ZenvoNor.Model.Role, with the queries
    /// that the Role DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_RoleTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.Role>, IElementTableAdapter<ZenvoNor.Model.Role> {
        private const string Columns = "[Identifier], [Name], [RoleType], [Description]";

        internal TBL_RoleTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_Role";
        }

        private IEnumerable<ZenvoNor.Model.Role> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.Role>(Utility.EnumerateModel<ZenvoNor.Model.Role>(Utility.ReaderToModel<ZenvoNor.Model.Role>, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.Role model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_Role] ([Identifier], [Name], [RoleType], [Description]) VALUES (@Identifier, @Name, @RoleType, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@RoleType", SqlDbType.Int, model.RoleType);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.Role model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_Role] SET [Name] = @Name, [RoleType] = @RoleType, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@RoleType", SqlDbType.Int, model.RoleType);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.Role model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_Role] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.Role> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_Role"));
        }

        public ZenvoNor.Model.Role Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Role WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.Role model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

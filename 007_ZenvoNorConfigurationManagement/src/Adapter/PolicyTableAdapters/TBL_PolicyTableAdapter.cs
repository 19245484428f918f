namespace ZenvoNor.ConfigurationManagement.Adapter.PolicyTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_Policy: the element table's rows as ZenvoNor.Model.Policy, with the queries
    /// that the Policy DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_PolicyTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.Policy>, IElementTableAdapter<ZenvoNor.Model.Policy> {
        private const string Columns = "[Identifier], [Name], [RoleGroupId], [Type], [Description]";

        internal TBL_PolicyTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_Policy";
        }

        private IEnumerable<ZenvoNor.Model.Policy> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.Policy>(Utility.EnumerateModel(ModelReader.Policy, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.Policy model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_Policy] ([Identifier], [Name], [RoleGroupId], [Type], [Description]) VALUES (@Identifier, @Name, @RoleGroupId, @Type, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@RoleGroupId", SqlDbType.UniqueIdentifier, model.RoleGroupId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.Policy model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_Policy] SET [Name] = @Name, [RoleGroupId] = @RoleGroupId, [Type] = @Type, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@RoleGroupId", SqlDbType.UniqueIdentifier, model.RoleGroupId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.Policy model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_Policy] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.Policy> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_Policy"));
        }

        public ZenvoNor.Model.Policy Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Policy WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.Policy model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.PrivilegeTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_Privilege: the element table's rows as ZenvoNor.Model.Privilege, with the queries
    /// that the Privilege DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_PrivilegeTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.Privilege>, IElementTableAdapter<ZenvoNor.Model.Privilege> {
        private const string Columns = "[Identifier], [ParentId], [Name], [Keyword], [Description], [OrderNo]";

        internal TBL_PrivilegeTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_Privilege";
        }

        private IEnumerable<ZenvoNor.Model.Privilege> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.Privilege>(Utility.EnumerateModel<ZenvoNor.Model.Privilege>(Utility.ReaderToModel<ZenvoNor.Model.Privilege>, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.Privilege model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_Privilege] ([Identifier], [ParentId], [Name], [Keyword], [Description], [OrderNo]) VALUES (@Identifier, @ParentId, @Name, @Keyword, @Description, @OrderNo)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Keyword", SqlDbType.NVarChar, model.Keyword);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@OrderNo", SqlDbType.Int, model.OrderNo);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.Privilege model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_Privilege] SET [ParentId] = @ParentId, [Name] = @Name, [Keyword] = @Keyword, [Description] = @Description, [OrderNo] = @OrderNo WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Keyword", SqlDbType.NVarChar, model.Keyword);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@OrderNo", SqlDbType.Int, model.OrderNo);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.Privilege model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_Privilege] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.Privilege> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_Privilege"));
        }

        public ZenvoNor.Model.Privilege Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Privilege WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.Privilege model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

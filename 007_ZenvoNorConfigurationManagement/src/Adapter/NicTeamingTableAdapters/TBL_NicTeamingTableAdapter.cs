namespace ZenvoNor.ConfigurationManagement.Adapter.NicTeamingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_NicTeaming: the element table's rows as ZenvoNor.Model.NicTeaming, with the queries
    /// that the NicTeaming DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_NicTeamingTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.NicTeaming>, IElementTableAdapter<ZenvoNor.Model.NicTeaming> {
        private const string Columns = "[Identifier], [PartsId], [Software], [Type], [Description]";

        internal TBL_NicTeamingTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_NicTeaming";
        }

        private IEnumerable<ZenvoNor.Model.NicTeaming> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.NicTeaming>(Utility.EnumerateModel(ModelReader.NicTeaming, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.NicTeaming model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_NicTeaming] ([Identifier], [PartsId], [Software], [Type], [Description]) VALUES (@Identifier, @PartsId, @Software, @Type, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@PartsId", SqlDbType.UniqueIdentifier, model.PartsId);
            AddParameter(command, "@Software", SqlDbType.Int, model.Software);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.NicTeaming model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_NicTeaming] SET [PartsId] = @PartsId, [Software] = @Software, [Type] = @Type, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@PartsId", SqlDbType.UniqueIdentifier, model.PartsId);
            AddParameter(command, "@Software", SqlDbType.Int, model.Software);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.NicTeaming model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_NicTeaming] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.NicTeaming> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_NicTeaming"));
        }

        public ZenvoNor.Model.NicTeaming Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NicTeaming WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.NicTeaming model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

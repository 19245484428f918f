namespace ZenvoNor.ConfigurationManagement.Adapter.TagTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_Tag: the element table's rows as ZenvoNor.Model.Tag, with the queries
    /// that the Tag DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_TagTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.Tag>, IElementTableAdapter<ZenvoNor.Model.Tag> {
        private const string Columns = "[Identifier], [ParentId], [ParentType], [Keyword]";

        internal TBL_TagTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_Tag";
        }

        private IEnumerable<ZenvoNor.Model.Tag> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.Tag>(Utility.EnumerateModel(ModelReader.Tag, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.Tag model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_Tag] ([Identifier], [ParentId], [ParentType], [Keyword]) VALUES (@Identifier, @ParentId, @ParentType, @Keyword)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@ParentType", SqlDbType.Int, model.ParentType);
            AddParameter(command, "@Keyword", SqlDbType.NVarChar, model.Keyword);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.Tag model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_Tag] SET [ParentId] = @ParentId, [ParentType] = @ParentType, [Keyword] = @Keyword WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@ParentType", SqlDbType.Int, model.ParentType);
            AddParameter(command, "@Keyword", SqlDbType.NVarChar, model.Keyword);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.Tag model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_Tag] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.Tag> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_Tag"));
        }

        public ZenvoNor.Model.Tag Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Tag WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.Tag model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

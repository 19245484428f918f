namespace ZenvoNor.ConfigurationManagement.Adapter.CustomObjectNodeTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_CustomObjectNode: the element table's rows as ZenvoNor.Model.CustomObjectNode, with the queries
    /// that the CustomObjectNode DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_CustomObjectNodeTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.CustomObjectNode>, IElementTableAdapter<ZenvoNor.Model.CustomObjectNode> {
        private const string Columns = "[Identifier], [ParentId], [Name], [path], [HardwareStatus]";

        internal TBL_CustomObjectNodeTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_CustomObjectNode";
        }

        private IEnumerable<ZenvoNor.Model.CustomObjectNode> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.CustomObjectNode>(Utility.EnumerateModel(ModelReader.CustomObjectNode, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.CustomObjectNode model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_CustomObjectNode] ([Identifier], [ParentId], [Name], [path], [HardwareStatus]) VALUES (@Identifier, @ParentId, @Name, @path, @HardwareStatus)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@path", SqlDbType.NVarChar, model.path);
            AddParameter(command, "@HardwareStatus", SqlDbType.Int, model.HardwareStatus);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.CustomObjectNode model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_CustomObjectNode] SET [ParentId] = @ParentId, [Name] = @Name, [path] = @path, [HardwareStatus] = @HardwareStatus WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@path", SqlDbType.NVarChar, model.path);
            AddParameter(command, "@HardwareStatus", SqlDbType.Int, model.HardwareStatus);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.CustomObjectNode model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_CustomObjectNode] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.CustomObjectNode> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_CustomObjectNode"));
        }

        public ZenvoNor.Model.CustomObjectNode Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomObjectNode WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.CustomObjectNode model in Select(command)) {
                return model;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.CustomObjectNode> EnumerateByParentId(Guid parentId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomObjectNode WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            return Select(command);
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.LogicalDeviceInfoTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_LogicalDeviceInfo: the element table's rows as ZenvoNor.Model.LogicalDeviceInfo, with the queries
    /// that the LogicalDeviceInfo DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_LogicalDeviceInfoTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.LogicalDeviceInfo>, IElementTableAdapter<ZenvoNor.Model.LogicalDeviceInfo> {
        private const string Columns = "[Identifier], [ParentId], [Name]";

        internal TBL_LogicalDeviceInfoTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_LogicalDeviceInfo";
        }

        private IEnumerable<ZenvoNor.Model.LogicalDeviceInfo> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.LogicalDeviceInfo>(Utility.EnumerateModel(ModelReader.LogicalDeviceInfo, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.LogicalDeviceInfo model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_LogicalDeviceInfo] ([Identifier], [ParentId], [Name]) VALUES (@Identifier, @ParentId, @Name)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.LogicalDeviceInfo model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_LogicalDeviceInfo] SET [ParentId] = @ParentId, [Name] = @Name WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.LogicalDeviceInfo model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_LogicalDeviceInfo] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.LogicalDeviceInfo> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_LogicalDeviceInfo"));
        }

        public ZenvoNor.Model.LogicalDeviceInfo Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_LogicalDeviceInfo WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.LogicalDeviceInfo model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.VirtualNetworkDefinitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_VirtualNetworkDefinition: the element table's rows as ZenvoNor.Model.VirtualNetworkDefinition, with the queries
    /// that the VirtualNetworkDefinition DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_VirtualNetworkDefinitionTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.VirtualNetworkDefinition>, IElementTableAdapter<ZenvoNor.Model.VirtualNetworkDefinition> {
        private const string Columns = "[Identifier], [ParentId], [NicIndex], [VirtualNetworkName], [Description]";

        internal TBL_VirtualNetworkDefinitionTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_VirtualNetworkDefinition";
        }

        private IEnumerable<ZenvoNor.Model.VirtualNetworkDefinition> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.VirtualNetworkDefinition>(Utility.EnumerateModel(ModelReader.VirtualNetworkDefinition, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.VirtualNetworkDefinition model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_VirtualNetworkDefinition] ([Identifier], [ParentId], [NicIndex], [VirtualNetworkName], [Description]) VALUES (@Identifier, @ParentId, @NicIndex, @VirtualNetworkName, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@NicIndex", SqlDbType.Int, model.NicIndex);
            AddParameter(command, "@VirtualNetworkName", SqlDbType.NVarChar, model.VirtualNetworkName);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.VirtualNetworkDefinition model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_VirtualNetworkDefinition] SET [ParentId] = @ParentId, [NicIndex] = @NicIndex, [VirtualNetworkName] = @VirtualNetworkName, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@NicIndex", SqlDbType.Int, model.NicIndex);
            AddParameter(command, "@VirtualNetworkName", SqlDbType.NVarChar, model.VirtualNetworkName);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.VirtualNetworkDefinition model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_VirtualNetworkDefinition] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.VirtualNetworkDefinition> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_VirtualNetworkDefinition"));
        }

        public ZenvoNor.Model.VirtualNetworkDefinition Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_VirtualNetworkDefinition WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.VirtualNetworkDefinition model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

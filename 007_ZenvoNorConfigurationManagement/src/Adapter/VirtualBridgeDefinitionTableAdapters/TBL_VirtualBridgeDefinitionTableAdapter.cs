namespace ZenvoNor.ConfigurationManagement.Adapter.VirtualBridgeDefinitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_VirtualBridgeDefinition: the element table's rows as ZenvoNor.Model.VirtualBridgeDefinition, with the queries
    /// that the VirtualBridgeDefinition DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_VirtualBridgeDefinitionTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.VirtualBridgeDefinition>, IElementTableAdapter<ZenvoNor.Model.VirtualBridgeDefinition> {
        private const string Columns = "[Identifier], [VirtualTenantNetworkDefinitionId], [Name], [MappingMode], [VlanId]";

        internal TBL_VirtualBridgeDefinitionTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_VirtualBridgeDefinition";
        }

        private IEnumerable<ZenvoNor.Model.VirtualBridgeDefinition> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.VirtualBridgeDefinition>(Utility.EnumerateModel(ModelReader.VirtualBridgeDefinition, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.VirtualBridgeDefinition model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_VirtualBridgeDefinition] ([Identifier], [VirtualTenantNetworkDefinitionId], [Name], [MappingMode], [VlanId]) VALUES (@Identifier, @VirtualTenantNetworkDefinitionId, @Name, @MappingMode, @VlanId)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@VirtualTenantNetworkDefinitionId", SqlDbType.UniqueIdentifier, model.VirtualTenantNetworkDefinitionId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@MappingMode", SqlDbType.Int, model.MappingMode);
            AddParameter(command, "@VlanId", SqlDbType.Int, model.VlanId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.VirtualBridgeDefinition model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_VirtualBridgeDefinition] SET [VirtualTenantNetworkDefinitionId] = @VirtualTenantNetworkDefinitionId, [Name] = @Name, [MappingMode] = @MappingMode, [VlanId] = @VlanId WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@VirtualTenantNetworkDefinitionId", SqlDbType.UniqueIdentifier, model.VirtualTenantNetworkDefinitionId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@MappingMode", SqlDbType.Int, model.MappingMode);
            AddParameter(command, "@VlanId", SqlDbType.Int, model.VlanId);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.VirtualBridgeDefinition model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_VirtualBridgeDefinition] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.VirtualBridgeDefinition> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_VirtualBridgeDefinition"));
        }

        public ZenvoNor.Model.VirtualBridgeDefinition Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_VirtualBridgeDefinition WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.VirtualBridgeDefinition model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

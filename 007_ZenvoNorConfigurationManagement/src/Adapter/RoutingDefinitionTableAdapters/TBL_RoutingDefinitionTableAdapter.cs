namespace ZenvoNor.ConfigurationManagement.Adapter.RoutingDefinitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_RoutingDefinition: the element table's rows as ZenvoNor.Model.RoutingDefinition, with the queries
    /// that the RoutingDefinition DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_RoutingDefinitionTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.RoutingDefinition>, IElementTableAdapter<ZenvoNor.Model.RoutingDefinition> {
        private const string Columns = "[Identifier], [ParentId], [SourceAddress], [DestinationAddress], [Netmask], [NextHopAddress], [Metric]";

        internal TBL_RoutingDefinitionTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_RoutingDefinition";
        }

        private IEnumerable<ZenvoNor.Model.RoutingDefinition> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.RoutingDefinition>(Utility.EnumerateModel(ModelReader.RoutingDefinition, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.RoutingDefinition model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_RoutingDefinition] ([Identifier], [ParentId], [SourceAddress], [DestinationAddress], [Netmask], [NextHopAddress], [Metric]) VALUES (@Identifier, @ParentId, @SourceAddress, @DestinationAddress, @Netmask, @NextHopAddress, @Metric)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@SourceAddress", SqlDbType.NVarChar, model.SourceAddress);
            AddParameter(command, "@DestinationAddress", SqlDbType.NVarChar, model.DestinationAddress);
            AddParameter(command, "@Netmask", SqlDbType.NVarChar, model.Netmask);
            AddParameter(command, "@NextHopAddress", SqlDbType.NVarChar, model.NextHopAddress);
            AddParameter(command, "@Metric", SqlDbType.Int, model.Metric);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.RoutingDefinition model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_RoutingDefinition] SET [ParentId] = @ParentId, [SourceAddress] = @SourceAddress, [DestinationAddress] = @DestinationAddress, [Netmask] = @Netmask, [NextHopAddress] = @NextHopAddress, [Metric] = @Metric WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@SourceAddress", SqlDbType.NVarChar, model.SourceAddress);
            AddParameter(command, "@DestinationAddress", SqlDbType.NVarChar, model.DestinationAddress);
            AddParameter(command, "@Netmask", SqlDbType.NVarChar, model.Netmask);
            AddParameter(command, "@NextHopAddress", SqlDbType.NVarChar, model.NextHopAddress);
            AddParameter(command, "@Metric", SqlDbType.Int, model.Metric);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.RoutingDefinition model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_RoutingDefinition] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.RoutingDefinition> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_RoutingDefinition"));
        }

        public ZenvoNor.Model.RoutingDefinition Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_RoutingDefinition WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.RoutingDefinition model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByParentId(Guid parentId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_RoutingDefinition] WHERE ([ParentId] = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            return Execute(command);
        }

        internal IEnumerable<ZenvoNor.Model.RoutingDefinition> EnumerateByParentId(Guid parentId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_RoutingDefinition WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            return Select(command);
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.DeviceRoutingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_DeviceRouting: the element table's rows as ZenvoNor.Model.DeviceRouting, with the queries
    /// that the DeviceRouting DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_DeviceRoutingTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.DeviceRouting>, IElementTableAdapter<ZenvoNor.Model.DeviceRouting> {
        private const string Columns = "[Identifier], [SourceAddress], [DestinationAddress], [DestinationMask], [RoutingGateway], [Metric], [Description]";

        internal TBL_DeviceRoutingTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_DeviceRouting";
        }

        private IEnumerable<ZenvoNor.Model.DeviceRouting> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.DeviceRouting>(Utility.EnumerateModel(ModelReader.DeviceRouting, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.DeviceRouting model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_DeviceRouting] ([Identifier], [SourceAddress], [DestinationAddress], [DestinationMask], [RoutingGateway], [Metric], [Description]) VALUES (@Identifier, @SourceAddress, @DestinationAddress, @DestinationMask, @RoutingGateway, @Metric, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@SourceAddress", SqlDbType.NVarChar, model.SourceAddress);
            AddParameter(command, "@DestinationAddress", SqlDbType.NVarChar, model.DestinationAddress);
            AddParameter(command, "@DestinationMask", SqlDbType.NVarChar, model.DestinationMask);
            AddParameter(command, "@RoutingGateway", SqlDbType.NVarChar, model.RoutingGateway);
            AddParameter(command, "@Metric", SqlDbType.Int, model.Metric);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.DeviceRouting model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_DeviceRouting] SET [SourceAddress] = @SourceAddress, [DestinationAddress] = @DestinationAddress, [DestinationMask] = @DestinationMask, [RoutingGateway] = @RoutingGateway, [Metric] = @Metric, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@SourceAddress", SqlDbType.NVarChar, model.SourceAddress);
            AddParameter(command, "@DestinationAddress", SqlDbType.NVarChar, model.DestinationAddress);
            AddParameter(command, "@DestinationMask", SqlDbType.NVarChar, model.DestinationMask);
            AddParameter(command, "@RoutingGateway", SqlDbType.NVarChar, model.RoutingGateway);
            AddParameter(command, "@Metric", SqlDbType.Int, model.Metric);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.DeviceRouting model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DeviceRouting] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.DeviceRouting> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_DeviceRouting"));
        }

        public ZenvoNor.Model.DeviceRouting Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DeviceRouting WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.DeviceRouting model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.AccessControlTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_AccessControl: the element table's rows as ZenvoNor.Model.AccessControl, with the queries
    /// that the AccessControl DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_AccessControlTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.AccessControl>, IElementTableAdapter<ZenvoNor.Model.AccessControl> {
        private const string Columns = "[Identifier], [AclId], [FilterNumber], [AclAction], [SourceAddress], [SourcePort], [SourceProtocolName], [SourceProtocolNumber], [SourceService], [SourceEtherType], [DestinationAddress], [DestinationPort], [DestinationProtocolName], [DestinationProtocolNumber], [DestinationService], [DestinationEtherType], [Established], [Description]";

        internal TBL_AccessControlTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_AccessControl";
        }

        private IEnumerable<ZenvoNor.Model.AccessControl> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.AccessControl>(Utility.EnumerateModel(ModelReader.AccessControl, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.AccessControl model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_AccessControl] ([Identifier], [AclId], [FilterNumber], [AclAction], [SourceAddress], [SourcePort], [SourceProtocolName], [SourceProtocolNumber], [SourceService], [SourceEtherType], [DestinationAddress], [DestinationPort], [DestinationProtocolName], [DestinationProtocolNumber], [DestinationService], [DestinationEtherType], [Established], [Description]) VALUES (@Identifier, @AclId, @FilterNumber, @AclAction, @SourceAddress, @SourcePort, @SourceProtocolName, @SourceProtocolNumber, @SourceService, @SourceEtherType, @DestinationAddress, @DestinationPort, @DestinationProtocolName, @DestinationProtocolNumber, @DestinationService, @DestinationEtherType, @Established, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@AclId", SqlDbType.UniqueIdentifier, model.AclId);
            AddParameter(command, "@FilterNumber", SqlDbType.Int, model.FilterNumber);
            AddParameter(command, "@AclAction", SqlDbType.Bit, model.AclAction);
            AddParameter(command, "@SourceAddress", SqlDbType.NVarChar, model.SourceAddress);
            AddParameter(command, "@SourcePort", SqlDbType.Int, model.SourcePort);
            AddParameter(command, "@SourceProtocolName", SqlDbType.NVarChar, model.SourceProtocolName);
            AddParameter(command, "@SourceProtocolNumber", SqlDbType.Int, model.SourceProtocolNumber);
            AddParameter(command, "@SourceService", SqlDbType.NVarChar, model.SourceService);
            AddParameter(command, "@SourceEtherType", SqlDbType.Int, model.SourceEtherType);
            AddParameter(command, "@DestinationAddress", SqlDbType.NVarChar, model.DestinationAddress);
            AddParameter(command, "@DestinationPort", SqlDbType.Int, model.DestinationPort);
            AddParameter(command, "@DestinationProtocolName", SqlDbType.NVarChar, model.DestinationProtocolName);
            AddParameter(command, "@DestinationProtocolNumber", SqlDbType.Int, model.DestinationProtocolNumber);
            AddParameter(command, "@DestinationService", SqlDbType.NVarChar, model.DestinationService);
            AddParameter(command, "@DestinationEtherType", SqlDbType.Int, model.DestinationEtherType);
            AddParameter(command, "@Established", SqlDbType.Bit, model.Established);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.AccessControl model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_AccessControl] SET [AclId] = @AclId, [FilterNumber] = @FilterNumber, [AclAction] = @AclAction, [SourceAddress] = @SourceAddress, [SourcePort] = @SourcePort, [SourceProtocolName] = @SourceProtocolName, [SourceProtocolNumber] = @SourceProtocolNumber, [SourceService] = @SourceService, [SourceEtherType] = @SourceEtherType, [DestinationAddress] = @DestinationAddress, [DestinationPort] = @DestinationPort, [DestinationProtocolName] = @DestinationProtocolName, [DestinationProtocolNumber] = @DestinationProtocolNumber, [DestinationService] = @DestinationService, [DestinationEtherType] = @DestinationEtherType, [Established] = @Established, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@AclId", SqlDbType.UniqueIdentifier, model.AclId);
            AddParameter(command, "@FilterNumber", SqlDbType.Int, model.FilterNumber);
            AddParameter(command, "@AclAction", SqlDbType.Bit, model.AclAction);
            AddParameter(command, "@SourceAddress", SqlDbType.NVarChar, model.SourceAddress);
            AddParameter(command, "@SourcePort", SqlDbType.Int, model.SourcePort);
            AddParameter(command, "@SourceProtocolName", SqlDbType.NVarChar, model.SourceProtocolName);
            AddParameter(command, "@SourceProtocolNumber", SqlDbType.Int, model.SourceProtocolNumber);
            AddParameter(command, "@SourceService", SqlDbType.NVarChar, model.SourceService);
            AddParameter(command, "@SourceEtherType", SqlDbType.Int, model.SourceEtherType);
            AddParameter(command, "@DestinationAddress", SqlDbType.NVarChar, model.DestinationAddress);
            AddParameter(command, "@DestinationPort", SqlDbType.Int, model.DestinationPort);
            AddParameter(command, "@DestinationProtocolName", SqlDbType.NVarChar, model.DestinationProtocolName);
            AddParameter(command, "@DestinationProtocolNumber", SqlDbType.Int, model.DestinationProtocolNumber);
            AddParameter(command, "@DestinationService", SqlDbType.NVarChar, model.DestinationService);
            AddParameter(command, "@DestinationEtherType", SqlDbType.Int, model.DestinationEtherType);
            AddParameter(command, "@Established", SqlDbType.Bit, model.Established);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.AccessControl model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_AccessControl] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.AccessControl> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_AccessControl"));
        }

        public ZenvoNor.Model.AccessControl Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_AccessControl WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.AccessControl model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.PacketFilteringRuleTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_PacketFilteringRule: the element table's rows as ZenvoNor.Model.PacketFilteringRule, with the queries
    /// that the PacketFilteringRule DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_PacketFilteringRuleTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.PacketFilteringRule>, IElementTableAdapter<ZenvoNor.Model.PacketFilteringRule> {
        private const string Columns = "[Identifier], [NetworkId], [Number], [IpVersion], [Protocol], [SourceIpAddress], [SourcePort], [DestinationIpAddress], [DestinationPort], [Handling]";

        internal TBL_PacketFilteringRuleTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_PacketFilteringRule";
        }

        private IEnumerable<ZenvoNor.Model.PacketFilteringRule> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.PacketFilteringRule>(Utility.EnumerateModel(ModelReader.PacketFilteringRule, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.PacketFilteringRule model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_PacketFilteringRule] ([Identifier], [NetworkId], [Number], [IpVersion], [Protocol], [SourceIpAddress], [SourcePort], [DestinationIpAddress], [DestinationPort], [Handling]) VALUES (@Identifier, @NetworkId, @Number, @IpVersion, @Protocol, @SourceIpAddress, @SourcePort, @DestinationIpAddress, @DestinationPort, @Handling)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.NetworkId);
            AddParameter(command, "@Number", SqlDbType.Int, model.Number);
            AddParameter(command, "@IpVersion", SqlDbType.Int, model.IpVersion);
            AddParameter(command, "@Protocol", SqlDbType.Int, model.Protocol);
            AddParameter(command, "@SourceIpAddress", SqlDbType.NVarChar, model.SourceIpAddress);
            AddParameter(command, "@SourcePort", SqlDbType.Int, model.SourcePort);
            AddParameter(command, "@DestinationIpAddress", SqlDbType.NVarChar, model.DestinationIpAddress);
            AddParameter(command, "@DestinationPort", SqlDbType.Int, model.DestinationPort);
            AddParameter(command, "@Handling", SqlDbType.Int, model.Handling);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.PacketFilteringRule model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_PacketFilteringRule] SET [NetworkId] = @NetworkId, [Number] = @Number, [IpVersion] = @IpVersion, [Protocol] = @Protocol, [SourceIpAddress] = @SourceIpAddress, [SourcePort] = @SourcePort, [DestinationIpAddress] = @DestinationIpAddress, [DestinationPort] = @DestinationPort, [Handling] = @Handling WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.NetworkId);
            AddParameter(command, "@Number", SqlDbType.Int, model.Number);
            AddParameter(command, "@IpVersion", SqlDbType.Int, model.IpVersion);
            AddParameter(command, "@Protocol", SqlDbType.Int, model.Protocol);
            AddParameter(command, "@SourceIpAddress", SqlDbType.NVarChar, model.SourceIpAddress);
            AddParameter(command, "@SourcePort", SqlDbType.Int, model.SourcePort);
            AddParameter(command, "@DestinationIpAddress", SqlDbType.NVarChar, model.DestinationIpAddress);
            AddParameter(command, "@DestinationPort", SqlDbType.Int, model.DestinationPort);
            AddParameter(command, "@Handling", SqlDbType.Int, model.Handling);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.PacketFilteringRule model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PacketFilteringRule] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.PacketFilteringRule> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_PacketFilteringRule"));
        }

        public ZenvoNor.Model.PacketFilteringRule Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PacketFilteringRule WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.PacketFilteringRule model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

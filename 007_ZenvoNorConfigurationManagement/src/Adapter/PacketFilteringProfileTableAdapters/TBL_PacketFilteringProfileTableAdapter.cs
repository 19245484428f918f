namespace ZenvoNor.ConfigurationManagement.Adapter.PacketFilteringProfileTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_PacketFilteringProfile: the element table's rows as ZenvoNor.Model.PacketFilteringProfile, with the queries
    /// that the PacketFilteringProfile DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_PacketFilteringProfileTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.PacketFilteringProfile>, IElementTableAdapter<ZenvoNor.Model.PacketFilteringProfile> {
        private const string Columns = "[Identifier], [FirewallProfileId], [Number], [IpVersion], [Protocol], [SourceIpAddress], [SourcePort], [DestinationIpAddress], [DestinationPort], [Handling]";

        internal TBL_PacketFilteringProfileTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_PacketFilteringProfile";
        }

        private IEnumerable<ZenvoNor.Model.PacketFilteringProfile> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.PacketFilteringProfile>(Utility.EnumerateModel(ModelReader.PacketFilteringProfile, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.PacketFilteringProfile model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_PacketFilteringProfile] ([Identifier], [FirewallProfileId], [Number], [IpVersion], [Protocol], [SourceIpAddress], [SourcePort], [DestinationIpAddress], [DestinationPort], [Handling]) VALUES (@Identifier, @FirewallProfileId, @Number, @IpVersion, @Protocol, @SourceIpAddress, @SourcePort, @DestinationIpAddress, @DestinationPort, @Handling)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@FirewallProfileId", SqlDbType.UniqueIdentifier, model.FirewallProfileId);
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

        public int Update(ZenvoNor.Model.PacketFilteringProfile model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_PacketFilteringProfile] SET [FirewallProfileId] = @FirewallProfileId, [Number] = @Number, [IpVersion] = @IpVersion, [Protocol] = @Protocol, [SourceIpAddress] = @SourceIpAddress, [SourcePort] = @SourcePort, [DestinationIpAddress] = @DestinationIpAddress, [DestinationPort] = @DestinationPort, [Handling] = @Handling WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@FirewallProfileId", SqlDbType.UniqueIdentifier, model.FirewallProfileId);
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

        public int Delete(ZenvoNor.Model.PacketFilteringProfile model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PacketFilteringProfile] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.PacketFilteringProfile> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_PacketFilteringProfile"));
        }

        public ZenvoNor.Model.PacketFilteringProfile Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PacketFilteringProfile WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.PacketFilteringProfile model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

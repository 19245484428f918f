namespace ZenvoNor.ConfigurationManagement.Adapter.IpAddressPoolTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_IpAddressPool: the element table's rows as ZenvoNor.Model.IpAddressPool, with the queries
    /// that the IpAddressPool DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_IpAddressPoolTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.IpAddressPool>, IElementTableAdapter<ZenvoNor.Model.IpAddressPool> {
        private const string Columns = "[NetworkId], [Identifier], [Name], [SubnetMask], [Gateway], [SubnetPrefixLength], [IpVersion]";

        internal TBL_IpAddressPoolTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_IpAddressPool";
        }

        private IEnumerable<ZenvoNor.Model.IpAddressPool> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.IpAddressPool>(Utility.EnumerateModel(ModelReader.IpAddressPool, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.IpAddressPool model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_IpAddressPool] ([Identifier], [NetworkId], [Name], [SubnetMask], [Gateway], [SubnetPrefixLength], [IpVersion]) VALUES (@Identifier, @NetworkId, @Name, @SubnetMask, @Gateway, @SubnetPrefixLength, @IpVersion)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.NetworkId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@SubnetMask", SqlDbType.NVarChar, model.SubnetMask);
            AddParameter(command, "@Gateway", SqlDbType.NVarChar, model.Gateway);
            AddParameter(command, "@SubnetPrefixLength", SqlDbType.Int, model.SubnetPrefixLength);
            AddParameter(command, "@IpVersion", SqlDbType.Int, model.IpVersion);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.IpAddressPool model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_IpAddressPool] SET [NetworkId] = @NetworkId, [Name] = @Name, [SubnetMask] = @SubnetMask, [Gateway] = @Gateway, [SubnetPrefixLength] = @SubnetPrefixLength, [IpVersion] = @IpVersion WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.NetworkId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@SubnetMask", SqlDbType.NVarChar, model.SubnetMask);
            AddParameter(command, "@Gateway", SqlDbType.NVarChar, model.Gateway);
            AddParameter(command, "@SubnetPrefixLength", SqlDbType.Int, model.SubnetPrefixLength);
            AddParameter(command, "@IpVersion", SqlDbType.Int, model.IpVersion);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.IpAddressPool model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_IpAddressPool] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.IpAddressPool> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_IpAddressPool"));
        }

        public ZenvoNor.Model.IpAddressPool Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_IpAddressPool WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.IpAddressPool model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

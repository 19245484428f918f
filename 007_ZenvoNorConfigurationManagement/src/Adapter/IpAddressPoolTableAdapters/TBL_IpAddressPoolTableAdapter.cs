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
        private const string Columns = "[NetworkId], [Identifier]";

        internal TBL_IpAddressPoolTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_IpAddressPool";
        }

        private IEnumerable<ZenvoNor.Model.IpAddressPool> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.IpAddressPool>(Utility.EnumerateModel<ZenvoNor.Model.IpAddressPool>(Utility.ReaderToModel<ZenvoNor.Model.IpAddressPool>, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.IpAddressPool model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_IpAddressPool] ([Identifier], [NetworkId]) VALUES (@Identifier, @NetworkId)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.NetworkId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.IpAddressPool model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_IpAddressPool] SET [NetworkId] = @NetworkId WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.NetworkId);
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

namespace ZenvoNor.ConfigurationManagement.Adapter.VirtualTenantNetworkTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_VirtualTenantNetwork: the element table's rows as ZenvoNor.Model.VirtualTenantNetwork, with the queries
    /// that the VirtualTenantNetwork DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_VirtualTenantNetworkTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.VirtualTenantNetwork>, IElementTableAdapter<ZenvoNor.Model.VirtualTenantNetwork> {
        private const string Columns = "[Identifier], [Name]";

        internal TBL_VirtualTenantNetworkTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_VirtualTenantNetwork";
        }

        private IEnumerable<ZenvoNor.Model.VirtualTenantNetwork> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.VirtualTenantNetwork>(Utility.EnumerateModel(ModelReader.VirtualTenantNetwork, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.VirtualTenantNetwork model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_VirtualTenantNetwork] ([Identifier], [Name]) VALUES (@Identifier, @Name)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.VirtualTenantNetwork model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_VirtualTenantNetwork] SET [Name] = @Name WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.VirtualTenantNetwork model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_VirtualTenantNetwork] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.VirtualTenantNetwork> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_VirtualTenantNetwork"));
        }

        public ZenvoNor.Model.VirtualTenantNetwork Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_VirtualTenantNetwork WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.VirtualTenantNetwork model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

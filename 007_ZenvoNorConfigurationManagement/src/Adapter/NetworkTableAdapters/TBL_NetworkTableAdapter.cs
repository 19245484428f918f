namespace ZenvoNor.ConfigurationManagement.Adapter.NetworkTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_Network: the element table's rows as ZenvoNor.Model.Network, with the queries
    /// that the Network DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_NetworkTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.Network>, IElementTableAdapter<ZenvoNor.Model.Network> {
        private const string Columns = "[Identifier], [Name], [DirectFlag], [Description], [ResourcePoolType], [TenantId], [NetworkVirtualizationType]";

        internal TBL_NetworkTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_Network";
        }

        private IEnumerable<ZenvoNor.Model.Network> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.Network>(Utility.EnumerateModel(ModelReader.Network, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.Network model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_Network] ([Identifier], [Name], [DirectFlag], [Description], [ResourcePoolType], [TenantId], [NetworkVirtualizationType]) VALUES (@Identifier, @Name, @DirectFlag, @Description, @ResourcePoolType, @TenantId, @NetworkVirtualizationType)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@DirectFlag", SqlDbType.Bit, model.DirectFlag);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ResourcePoolType", SqlDbType.Int, model.ResourcePoolType);
            AddParameter(command, "@TenantId", SqlDbType.NVarChar, model.TenantId);
            AddParameter(command, "@NetworkVirtualizationType", SqlDbType.Int, model.NetworkVirtualizationType);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.Network model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_Network] SET [Name] = @Name, [DirectFlag] = @DirectFlag, [Description] = @Description, [ResourcePoolType] = @ResourcePoolType, [TenantId] = @TenantId, [NetworkVirtualizationType] = @NetworkVirtualizationType WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@DirectFlag", SqlDbType.Bit, model.DirectFlag);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ResourcePoolType", SqlDbType.Int, model.ResourcePoolType);
            AddParameter(command, "@TenantId", SqlDbType.NVarChar, model.TenantId);
            AddParameter(command, "@NetworkVirtualizationType", SqlDbType.Int, model.NetworkVirtualizationType);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.Network model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_Network] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.Network> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_Network"));
        }

        public ZenvoNor.Model.Network Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Network WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.Network model in Select(command)) {
                return model;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.Network> EnumerateByDirectFlag(bool directFlag) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Network WHERE (DirectFlag = @DirectFlag)");
            AddParameter(command, "@DirectFlag", SqlDbType.Bit, directFlag);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.Network> EnumerateByName(string name) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Network WHERE (Name = @Name)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, name);
            return Select(command);
        }
    }
}

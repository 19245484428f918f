namespace ZenvoNor.ConfigurationManagement.Adapter.NetworkProfileTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_NetworkProfile: the element table's rows as ZenvoNor.Model.NetworkProfile, with the queries
    /// that the NetworkProfile DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_NetworkProfileTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.NetworkProfile>, IElementTableAdapter<ZenvoNor.Model.NetworkProfile> {
        private const string Columns = "[Identifier], [ParentId], [ResourceAllocationBaseId], [Type], [IndexId], [IpAddress], [ConnectedDevice], [VlanId], [TeamingType], [ActiveState], [Description], [Netmask]";

        internal TBL_NetworkProfileTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_NetworkProfile";
        }

        private IEnumerable<ZenvoNor.Model.NetworkProfile> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.NetworkProfile>(Utility.EnumerateModel(ModelReader.NetworkProfile, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.NetworkProfile model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_NetworkProfile] ([Identifier], [ParentId], [ResourceAllocationBaseId], [Type], [IndexId], [IpAddress], [ConnectedDevice], [VlanId], [TeamingType], [ActiveState], [Description], [Netmask]) VALUES (@Identifier, @ParentId, @ResourceAllocationBaseId, @Type, @IndexId, @IpAddress, @ConnectedDevice, @VlanId, @TeamingType, @ActiveState, @Description, @Netmask)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@ResourceAllocationBaseId", SqlDbType.UniqueIdentifier, model.ResourceAllocationBaseId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@IndexId", SqlDbType.Int, model.IndexId);
            AddParameter(command, "@IpAddress", SqlDbType.NVarChar, model.IpAddress);
            AddParameter(command, "@ConnectedDevice", SqlDbType.NVarChar, model.ConnectedDevice);
            AddParameter(command, "@VlanId", SqlDbType.Int, model.VlanId);
            AddParameter(command, "@TeamingType", SqlDbType.Int, model.TeamingType);
            AddParameter(command, "@ActiveState", SqlDbType.Bit, model.ActiveState);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Netmask", SqlDbType.NVarChar, model.Netmask);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.NetworkProfile model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_NetworkProfile] SET [ParentId] = @ParentId, [ResourceAllocationBaseId] = @ResourceAllocationBaseId, [Type] = @Type, [IndexId] = @IndexId, [IpAddress] = @IpAddress, [ConnectedDevice] = @ConnectedDevice, [VlanId] = @VlanId, [TeamingType] = @TeamingType, [ActiveState] = @ActiveState, [Description] = @Description, [Netmask] = @Netmask WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@ResourceAllocationBaseId", SqlDbType.UniqueIdentifier, model.ResourceAllocationBaseId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@IndexId", SqlDbType.Int, model.IndexId);
            AddParameter(command, "@IpAddress", SqlDbType.NVarChar, model.IpAddress);
            AddParameter(command, "@ConnectedDevice", SqlDbType.NVarChar, model.ConnectedDevice);
            AddParameter(command, "@VlanId", SqlDbType.Int, model.VlanId);
            AddParameter(command, "@TeamingType", SqlDbType.Int, model.TeamingType);
            AddParameter(command, "@ActiveState", SqlDbType.Bit, model.ActiveState);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Netmask", SqlDbType.NVarChar, model.Netmask);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.NetworkProfile model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_NetworkProfile] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.NetworkProfile> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_NetworkProfile"));
        }

        public ZenvoNor.Model.NetworkProfile Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NetworkProfile WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.NetworkProfile model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.DeviceVlanTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_DeviceVlan: the element table's rows as ZenvoNor.Model.DeviceVlan, with the queries
    /// that the DeviceVlan DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_DeviceVlanTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.DeviceVlan>, IElementTableAdapter<ZenvoNor.Model.DeviceVlan> {
        private const string Columns = "[Identifier], [Name], [VlanId], [Type], [IpAddress], [NetMask], [Description], [ProtectFlag], [ManagedStatus], [ManagedSubStatus], [SecondaryId], [PortGroupType], [ExternalId]";

        internal TBL_DeviceVlanTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_DeviceVlan";
        }

        private IEnumerable<ZenvoNor.Model.DeviceVlan> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.DeviceVlan>(Utility.EnumerateModel(ModelReader.DeviceVlan, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.DeviceVlan model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_DeviceVlan] ([Identifier], [Name], [VlanId], [Type], [IpAddress], [NetMask], [Description], [ProtectFlag], [ManagedStatus], [ManagedSubStatus], [SecondaryId], [PortGroupType], [ExternalId]) VALUES (@Identifier, @Name, @VlanId, @Type, @IpAddress, @NetMask, @Description, @ProtectFlag, @ManagedStatus, @ManagedSubStatus, @SecondaryId, @PortGroupType, @ExternalId)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@VlanId", SqlDbType.Int, model.VlanId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@IpAddress", SqlDbType.NVarChar, model.IpAddress);
            AddParameter(command, "@NetMask", SqlDbType.NVarChar, model.NetMask);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ProtectFlag", SqlDbType.Bit, model.ProtectFlag);
            AddParameter(command, "@ManagedStatus", SqlDbType.Int, model.ManagedStatus);
            AddParameter(command, "@ManagedSubStatus", SqlDbType.Int, model.ManagedSubStatus);
            AddParameter(command, "@SecondaryId", SqlDbType.Int, model.SecondaryId);
            AddParameter(command, "@PortGroupType", SqlDbType.Int, model.PortGroupType);
            AddParameter(command, "@ExternalId", SqlDbType.NVarChar, model.ExternalId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.DeviceVlan model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_DeviceVlan] SET [Name] = @Name, [VlanId] = @VlanId, [Type] = @Type, [IpAddress] = @IpAddress, [NetMask] = @NetMask, [Description] = @Description, [ProtectFlag] = @ProtectFlag, [ManagedStatus] = @ManagedStatus, [ManagedSubStatus] = @ManagedSubStatus, [SecondaryId] = @SecondaryId, [PortGroupType] = @PortGroupType, [ExternalId] = @ExternalId WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@VlanId", SqlDbType.Int, model.VlanId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@IpAddress", SqlDbType.NVarChar, model.IpAddress);
            AddParameter(command, "@NetMask", SqlDbType.NVarChar, model.NetMask);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ProtectFlag", SqlDbType.Bit, model.ProtectFlag);
            AddParameter(command, "@ManagedStatus", SqlDbType.Int, model.ManagedStatus);
            AddParameter(command, "@ManagedSubStatus", SqlDbType.Int, model.ManagedSubStatus);
            AddParameter(command, "@SecondaryId", SqlDbType.Int, model.SecondaryId);
            AddParameter(command, "@PortGroupType", SqlDbType.Int, model.PortGroupType);
            AddParameter(command, "@ExternalId", SqlDbType.NVarChar, model.ExternalId);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.DeviceVlan model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DeviceVlan] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.DeviceVlan> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_DeviceVlan"));
        }

        public ZenvoNor.Model.DeviceVlan Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DeviceVlan WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.DeviceVlan model in Select(command)) {
                return model;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.DeviceVlan> EnumerateByExternalId(string externalId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DeviceVlan WHERE (ExternalId = @ExternalId)");
            AddParameter(command, "@ExternalId", SqlDbType.NVarChar, externalId);
            return Select(command);
        }
    }
}

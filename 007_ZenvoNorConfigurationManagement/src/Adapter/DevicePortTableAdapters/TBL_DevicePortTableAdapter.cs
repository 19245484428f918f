namespace ZenvoNor.ConfigurationManagement.Adapter.DevicePortTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_DevicePort: the element table's rows as ZenvoNor.Model.DevicePort, with the queries
    /// that the DevicePort DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_DevicePortTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.DevicePort>, IElementTableAdapter<ZenvoNor.Model.DevicePort> {
        private const string Columns = "[Identifier], [ParentId], [Name], [Type], [BitRate], [ConnectionStatus], [IpAddress], [MacAddress], [TagType], [Description], [ProtectFlag], [ManagedStatus], [ManagedSubStatus], [Netmask], [PermanentAddress], [HardwareStatus]";

        internal TBL_DevicePortTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_DevicePort";
        }

        private IEnumerable<ZenvoNor.Model.DevicePort> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.DevicePort>(Utility.EnumerateModel(ModelReader.DevicePort, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.DevicePort model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_DevicePort] ([Identifier], [ParentId], [Name], [Type], [BitRate], [ConnectionStatus], [IpAddress], [MacAddress], [TagType], [Description], [ProtectFlag], [ManagedStatus], [ManagedSubStatus], [Netmask], [PermanentAddress], [HardwareStatus]) VALUES (@Identifier, @ParentId, @Name, @Type, @BitRate, @ConnectionStatus, @IpAddress, @MacAddress, @TagType, @Description, @ProtectFlag, @ManagedStatus, @ManagedSubStatus, @Netmask, @PermanentAddress, @HardwareStatus)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@BitRate", SqlDbType.Int, model.BitRate);
            AddParameter(command, "@ConnectionStatus", SqlDbType.Int, model.ConnectionStatus);
            AddParameter(command, "@IpAddress", SqlDbType.NVarChar, model.IpAddress);
            AddParameter(command, "@MacAddress", SqlDbType.NVarChar, model.MacAddress);
            AddParameter(command, "@TagType", SqlDbType.Bit, model.TagType);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ProtectFlag", SqlDbType.Bit, model.ProtectFlag);
            AddParameter(command, "@ManagedStatus", SqlDbType.Int, model.ManagedStatus);
            AddParameter(command, "@ManagedSubStatus", SqlDbType.Int, model.ManagedSubStatus);
            AddParameter(command, "@Netmask", SqlDbType.NVarChar, model.Netmask);
            AddParameter(command, "@PermanentAddress", SqlDbType.NVarChar, model.PermanentAddress);
            AddParameter(command, "@HardwareStatus", SqlDbType.Int, model.HardwareStatus);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.DevicePort model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_DevicePort] SET [ParentId] = @ParentId, [Name] = @Name, [Type] = @Type, [BitRate] = @BitRate, [ConnectionStatus] = @ConnectionStatus, [IpAddress] = @IpAddress, [MacAddress] = @MacAddress, [TagType] = @TagType, [Description] = @Description, [ProtectFlag] = @ProtectFlag, [ManagedStatus] = @ManagedStatus, [ManagedSubStatus] = @ManagedSubStatus, [Netmask] = @Netmask, [PermanentAddress] = @PermanentAddress, [HardwareStatus] = @HardwareStatus WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@BitRate", SqlDbType.Int, model.BitRate);
            AddParameter(command, "@ConnectionStatus", SqlDbType.Int, model.ConnectionStatus);
            AddParameter(command, "@IpAddress", SqlDbType.NVarChar, model.IpAddress);
            AddParameter(command, "@MacAddress", SqlDbType.NVarChar, model.MacAddress);
            AddParameter(command, "@TagType", SqlDbType.Bit, model.TagType);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ProtectFlag", SqlDbType.Bit, model.ProtectFlag);
            AddParameter(command, "@ManagedStatus", SqlDbType.Int, model.ManagedStatus);
            AddParameter(command, "@ManagedSubStatus", SqlDbType.Int, model.ManagedSubStatus);
            AddParameter(command, "@Netmask", SqlDbType.NVarChar, model.Netmask);
            AddParameter(command, "@PermanentAddress", SqlDbType.NVarChar, model.PermanentAddress);
            AddParameter(command, "@HardwareStatus", SqlDbType.Int, model.HardwareStatus);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.DevicePort model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DevicePort] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.DevicePort> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_DevicePort"));
        }

        public ZenvoNor.Model.DevicePort Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DevicePort WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.DevicePort model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.NetworkDeviceTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_NetworkDevice: the element table's rows as ZenvoNor.Model.NetworkDevice, with the queries
    /// that the NetworkDevice DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_NetworkDeviceTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.NetworkDevice>, IElementTableAdapter<ZenvoNor.Model.NetworkDevice> {
        private const string Columns = "[Identifier], [Uuid], [Type], [FunctionType], [Name], [IpAddress], [MacAddress], [ModelName], [OsVersion], [Account], [LogOnPassword], [EnablePassword], [Number], [ManagedStatus], [Description], [ManagedSubStatus], [ConnectedAddress], [ParentId], [Netmask], [SummaryStatus], [HardwareStatus]";

        internal TBL_NetworkDeviceTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_NetworkDevice";
        }

        private IEnumerable<ZenvoNor.Model.NetworkDevice> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.NetworkDevice>(Utility.EnumerateModel(ModelReader.NetworkDevice, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.NetworkDevice model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_NetworkDevice] ([Identifier], [Uuid], [Type], [FunctionType], [Name], [IpAddress], [MacAddress], [ModelName], [OsVersion], [Account], [LogOnPassword], [EnablePassword], [Number], [ManagedStatus], [Description], [ManagedSubStatus], [ConnectedAddress], [ParentId], [Netmask], [SummaryStatus], [HardwareStatus]) VALUES (@Identifier, @Uuid, @Type, @FunctionType, @Name, @IpAddress, @MacAddress, @ModelName, @OsVersion, @Account, @LogOnPassword, @EnablePassword, @Number, @ManagedStatus, @Description, @ManagedSubStatus, @ConnectedAddress, @ParentId, @Netmask, @SummaryStatus, @HardwareStatus)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Uuid", SqlDbType.UniqueIdentifier, model.Uuid);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@FunctionType", SqlDbType.Int, model.FunctionType);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@IpAddress", SqlDbType.NVarChar, model.IpAddress);
            AddParameter(command, "@MacAddress", SqlDbType.NVarChar, model.MacAddress);
            AddParameter(command, "@ModelName", SqlDbType.NVarChar, model.ModelName);
            AddParameter(command, "@OsVersion", SqlDbType.NVarChar, model.OsVersion);
            AddParameter(command, "@Account", SqlDbType.NVarChar, model.Account);
            AddParameter(command, "@LogOnPassword", SqlDbType.NVarChar, model.LogOnPassword);
            AddParameter(command, "@EnablePassword", SqlDbType.NVarChar, model.EnablePassword);
            AddParameter(command, "@Number", SqlDbType.Int, model.Number);
            AddParameter(command, "@ManagedStatus", SqlDbType.Int, model.ManagedStatus);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ManagedSubStatus", SqlDbType.Int, model.ManagedSubStatus);
            AddParameter(command, "@ConnectedAddress", SqlDbType.NVarChar, model.ConnectedAddress);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Netmask", SqlDbType.NVarChar, model.Netmask);
            AddParameter(command, "@SummaryStatus", SqlDbType.Int, model.SummaryStatus);
            AddParameter(command, "@HardwareStatus", SqlDbType.Int, model.HardwareStatus);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.NetworkDevice model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_NetworkDevice] SET [Uuid] = @Uuid, [Type] = @Type, [FunctionType] = @FunctionType, [Name] = @Name, [IpAddress] = @IpAddress, [MacAddress] = @MacAddress, [ModelName] = @ModelName, [OsVersion] = @OsVersion, [Account] = @Account, [LogOnPassword] = @LogOnPassword, [EnablePassword] = @EnablePassword, [Number] = @Number, [ManagedStatus] = @ManagedStatus, [Description] = @Description, [ManagedSubStatus] = @ManagedSubStatus, [ConnectedAddress] = @ConnectedAddress, [ParentId] = @ParentId, [Netmask] = @Netmask, [SummaryStatus] = @SummaryStatus, [HardwareStatus] = @HardwareStatus WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Uuid", SqlDbType.UniqueIdentifier, model.Uuid);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@FunctionType", SqlDbType.Int, model.FunctionType);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@IpAddress", SqlDbType.NVarChar, model.IpAddress);
            AddParameter(command, "@MacAddress", SqlDbType.NVarChar, model.MacAddress);
            AddParameter(command, "@ModelName", SqlDbType.NVarChar, model.ModelName);
            AddParameter(command, "@OsVersion", SqlDbType.NVarChar, model.OsVersion);
            AddParameter(command, "@Account", SqlDbType.NVarChar, model.Account);
            AddParameter(command, "@LogOnPassword", SqlDbType.NVarChar, model.LogOnPassword);
            AddParameter(command, "@EnablePassword", SqlDbType.NVarChar, model.EnablePassword);
            AddParameter(command, "@Number", SqlDbType.Int, model.Number);
            AddParameter(command, "@ManagedStatus", SqlDbType.Int, model.ManagedStatus);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ManagedSubStatus", SqlDbType.Int, model.ManagedSubStatus);
            AddParameter(command, "@ConnectedAddress", SqlDbType.NVarChar, model.ConnectedAddress);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Netmask", SqlDbType.NVarChar, model.Netmask);
            AddParameter(command, "@SummaryStatus", SqlDbType.Int, model.SummaryStatus);
            AddParameter(command, "@HardwareStatus", SqlDbType.Int, model.HardwareStatus);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.NetworkDevice model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_NetworkDevice] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.NetworkDevice> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_NetworkDevice"));
        }

        public ZenvoNor.Model.NetworkDevice Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NetworkDevice WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.NetworkDevice model in Select(command)) {
                return model;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.NetworkDevice> EnumerateByParentId(Guid parentId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NetworkDevice WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            return Select(command);
        }
    }
}

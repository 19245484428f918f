namespace ZenvoNor.ConfigurationManagement.Adapter.CustomObjectTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_CustomObject: the element table's rows as ZenvoNor.Model.CustomObject, with the queries
    /// that the CustomObject DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_CustomObjectTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.CustomObject>, IElementTableAdapter<ZenvoNor.Model.CustomObject> {
        private const string Columns = "[Identifier], [Version], [Name], [ProductName], [Type], [Description], [IPAddress], [ManagedStatus], [MaintenanceStatus], [SummaryStatus], [HardwareStatus], [EventPolicyStatus], [DeviceId], [Entry], [EntryName]";

        internal TBL_CustomObjectTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_CustomObject";
        }

        private IEnumerable<ZenvoNor.Model.CustomObject> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.CustomObject>(Utility.EnumerateModel(ModelReader.CustomObject, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.CustomObject model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_CustomObject] ([Identifier], [Version], [Name], [ProductName], [Type], [Description], [IPAddress], [ManagedStatus], [MaintenanceStatus], [SummaryStatus], [HardwareStatus], [EventPolicyStatus], [DeviceId], [Entry], [EntryName]) VALUES (@Identifier, @Version, @Name, @ProductName, @Type, @Description, @IPAddress, @ManagedStatus, @MaintenanceStatus, @SummaryStatus, @HardwareStatus, @EventPolicyStatus, @DeviceId, @Entry, @EntryName)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Version", SqlDbType.NVarChar, model.Version);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@ProductName", SqlDbType.NVarChar, model.ProductName);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@IPAddress", SqlDbType.NVarChar, model.IPAddress == null ? null : model.IPAddress.ToString());
            AddParameter(command, "@ManagedStatus", SqlDbType.Int, model.ManagedStatus);
            AddParameter(command, "@MaintenanceStatus", SqlDbType.Int, model.MaintenanceStatus);
            AddParameter(command, "@SummaryStatus", SqlDbType.Int, model.SummaryStatus);
            AddParameter(command, "@HardwareStatus", SqlDbType.Int, model.HardwareStatus);
            AddParameter(command, "@EventPolicyStatus", SqlDbType.Int, model.EventPolicyStatus);
            AddParameter(command, "@DeviceId", SqlDbType.UniqueIdentifier, model.DeviceId);
            AddParameter(command, "@Entry", SqlDbType.DateTime, model.Entry);
            AddParameter(command, "@EntryName", SqlDbType.NVarChar, model.EntryName);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.CustomObject model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_CustomObject] SET [Version] = @Version, [Name] = @Name, [ProductName] = @ProductName, [Type] = @Type, [Description] = @Description, [IPAddress] = @IPAddress, [ManagedStatus] = @ManagedStatus, [MaintenanceStatus] = @MaintenanceStatus, [SummaryStatus] = @SummaryStatus, [HardwareStatus] = @HardwareStatus, [EventPolicyStatus] = @EventPolicyStatus, [DeviceId] = @DeviceId, [Entry] = @Entry, [EntryName] = @EntryName WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Version", SqlDbType.NVarChar, model.Version);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@ProductName", SqlDbType.NVarChar, model.ProductName);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@IPAddress", SqlDbType.NVarChar, model.IPAddress == null ? null : model.IPAddress.ToString());
            AddParameter(command, "@ManagedStatus", SqlDbType.Int, model.ManagedStatus);
            AddParameter(command, "@MaintenanceStatus", SqlDbType.Int, model.MaintenanceStatus);
            AddParameter(command, "@SummaryStatus", SqlDbType.Int, model.SummaryStatus);
            AddParameter(command, "@HardwareStatus", SqlDbType.Int, model.HardwareStatus);
            AddParameter(command, "@EventPolicyStatus", SqlDbType.Int, model.EventPolicyStatus);
            AddParameter(command, "@DeviceId", SqlDbType.UniqueIdentifier, model.DeviceId);
            AddParameter(command, "@Entry", SqlDbType.DateTime, model.Entry);
            AddParameter(command, "@EntryName", SqlDbType.NVarChar, model.EntryName);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.CustomObject model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_CustomObject] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.CustomObject> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_CustomObject"));
        }

        public ZenvoNor.Model.CustomObject Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomObject WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.CustomObject model in Select(command)) {
                return model;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.CustomObject> EnumerateByDevice(Guid deviceId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomObject WHERE (DeviceId = @DeviceId)");
            AddParameter(command, "@DeviceId", SqlDbType.UniqueIdentifier, deviceId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.CustomObject> EnumerateByDeviceId(Guid deviceId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomObject WHERE (DeviceId = @DeviceId)");
            AddParameter(command, "@DeviceId", SqlDbType.UniqueIdentifier, deviceId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.CustomObject> EnumerateByName(string name) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomObject WHERE (Name = @Name)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, name);
            return Select(command);
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.DiskArrayTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_DiskArray: the element table's rows as ZenvoNor.Model.DiskArray, with the queries
    /// that the DiskArray DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_DiskArrayTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.DiskArray>, IElementTableAdapter<ZenvoNor.Model.DiskArray> {
        private const string Columns = "[Identifier], [Name], [Type], [Number], [Description], [ManagedStatus], [IpAddress], [UserId], [Password], [Scope], [HardwareStatus], [SerialNumber], [ManagedSubStatus], [UsesCapability], [Manufacturer], [SummaryStatus], [OperationalStatus]";

        internal TBL_DiskArrayTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_DiskArray";
        }

        private IEnumerable<ZenvoNor.Model.DiskArray> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.DiskArray>(Utility.EnumerateModel<ZenvoNor.Model.DiskArray>(ModelReader.DiskArray, command, ExtendedParameterDao));
        }

        private static void AddValues(SqlCommand command, ZenvoNor.Model.DiskArray model) {
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Type", SqlDbType.NVarChar, model.Type);
            AddParameter(command, "@Number", SqlDbType.NVarChar, model.Number);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ManagedStatus", SqlDbType.Int, (int)model.ManagedStatus);
            AddParameter(command, "@IpAddress", SqlDbType.NVarChar, model.IpAddress == null ? null : model.IpAddress.ToString());
            AddParameter(command, "@UserId", SqlDbType.NVarChar, model.UserId);
            AddParameter(command, "@Password", SqlDbType.NVarChar, model.Password);
            AddParameter(command, "@Scope", SqlDbType.Int, model.Scope);
            AddParameter(command, "@HardwareStatus", SqlDbType.Int, (int)model.HardwareStatus);
            AddParameter(command, "@SerialNumber", SqlDbType.NVarChar, model.SerialNumber);
            AddParameter(command, "@ManagedSubStatus", SqlDbType.Int, (int)model.ManagedSubStatus);
            AddParameter(command, "@UsesCapability", SqlDbType.Int, (int)model.UsesCapability);
            AddParameter(command, "@Manufacturer", SqlDbType.NVarChar, model.Manufacturer);
            AddParameter(command, "@SummaryStatus", SqlDbType.Int, (int)model.SummaryStatus);
            AddParameter(command, "@OperationalStatus", SqlDbType.Int, (int)model.OperationalStatus);
        }

        public int Create(ZenvoNor.Model.DiskArray model) {
            if (model.Identifier == Guid.Empty) {
                model.Identifier = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_DiskArray] (" + Columns + ") VALUES (@Identifier, @Name, @Type, @Number, @Description, @ManagedStatus, @IpAddress, @UserId, @Password, @Scope, @HardwareStatus, @SerialNumber, @ManagedSubStatus, @UsesCapability, @Manufacturer, @SummaryStatus, @OperationalStatus)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.Identifier);
            AddValues(command, model);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.DiskArray model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_DiskArray] SET [Name] = @Name, [Type] = @Type, [Number] = @Number, [Description] = @Description, [ManagedStatus] = @ManagedStatus, [IpAddress] = @IpAddress, [UserId] = @UserId, [Password] = @Password, [Scope] = @Scope, [HardwareStatus] = @HardwareStatus, [SerialNumber] = @SerialNumber, [ManagedSubStatus] = @ManagedSubStatus, [UsesCapability] = @UsesCapability, [Manufacturer] = @Manufacturer, [SummaryStatus] = @SummaryStatus, [OperationalStatus] = @OperationalStatus WHERE ([Identifier] = @Identifier)");
            AddValues(command, model);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.Identifier);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.DiskArray model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DiskArray] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.Identifier);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.DiskArray> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_DiskArray"));
        }

        public ZenvoNor.Model.DiskArray Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DiskArray WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.DiskArray row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.ManagerTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_Manager: the element table's rows as ZenvoNor.Model.Manager, with the queries
    /// that the Manager DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_ManagerTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.Manager>, IElementTableAdapter<ZenvoNor.Model.Manager> {
        private const string Columns = "[Identifier], [Type], [InstalledMachineId], [Url], [HostName], [IpAddress], [NetMask], [PortNo], [UserId], [Password], [ProductName], [Version], [Description], [ManagedStatus], [SubstanceFlag], [ConnectionStatus], [RefreshAllTarget]";

        internal TBL_ManagerTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_Manager";
        }

        private IEnumerable<ZenvoNor.Model.Manager> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.Manager>(Utility.EnumerateModel(ModelReader.Manager, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.Manager model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_Manager] ([Identifier], [Type], [InstalledMachineId], [Url], [HostName], [IpAddress], [NetMask], [PortNo], [UserId], [Password], [ProductName], [Version], [Description], [ManagedStatus], [SubstanceFlag], [ConnectionStatus], [RefreshAllTarget]) VALUES (@Identifier, @Type, @InstalledMachineId, @Url, @HostName, @IpAddress, @NetMask, @PortNo, @UserId, @Password, @ProductName, @Version, @Description, @ManagedStatus, @SubstanceFlag, @ConnectionStatus, @RefreshAllTarget)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@InstalledMachineId", SqlDbType.UniqueIdentifier, model.InstalledMachineId);
            AddParameter(command, "@Url", SqlDbType.NVarChar, model.Url == null ? null : model.Url.ToString());
            AddParameter(command, "@HostName", SqlDbType.NVarChar, model.HostName);
            AddParameter(command, "@IpAddress", SqlDbType.NVarChar, model.IpAddress);
            AddParameter(command, "@NetMask", SqlDbType.NVarChar, model.NetMask);
            AddParameter(command, "@PortNo", SqlDbType.Int, model.PortNo);
            AddParameter(command, "@UserId", SqlDbType.NVarChar, model.UserId);
            AddParameter(command, "@Password", SqlDbType.NVarChar, model.Password);
            AddParameter(command, "@ProductName", SqlDbType.NVarChar, model.ProductName);
            AddParameter(command, "@Version", SqlDbType.NVarChar, model.Version);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ManagedStatus", SqlDbType.Int, model.ManagedStatus);
            AddParameter(command, "@SubstanceFlag", SqlDbType.Bit, model.SubstanceFlag);
            AddParameter(command, "@ConnectionStatus", SqlDbType.Int, model.ConnectionStatus);
            AddParameter(command, "@RefreshAllTarget", SqlDbType.Bit, model.RefreshAllTarget);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.Manager model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_Manager] SET [Type] = @Type, [InstalledMachineId] = @InstalledMachineId, [Url] = @Url, [HostName] = @HostName, [IpAddress] = @IpAddress, [NetMask] = @NetMask, [PortNo] = @PortNo, [UserId] = @UserId, [Password] = @Password, [ProductName] = @ProductName, [Version] = @Version, [Description] = @Description, [ManagedStatus] = @ManagedStatus, [SubstanceFlag] = @SubstanceFlag, [ConnectionStatus] = @ConnectionStatus, [RefreshAllTarget] = @RefreshAllTarget WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@InstalledMachineId", SqlDbType.UniqueIdentifier, model.InstalledMachineId);
            AddParameter(command, "@Url", SqlDbType.NVarChar, model.Url == null ? null : model.Url.ToString());
            AddParameter(command, "@HostName", SqlDbType.NVarChar, model.HostName);
            AddParameter(command, "@IpAddress", SqlDbType.NVarChar, model.IpAddress);
            AddParameter(command, "@NetMask", SqlDbType.NVarChar, model.NetMask);
            AddParameter(command, "@PortNo", SqlDbType.Int, model.PortNo);
            AddParameter(command, "@UserId", SqlDbType.NVarChar, model.UserId);
            AddParameter(command, "@Password", SqlDbType.NVarChar, model.Password);
            AddParameter(command, "@ProductName", SqlDbType.NVarChar, model.ProductName);
            AddParameter(command, "@Version", SqlDbType.NVarChar, model.Version);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ManagedStatus", SqlDbType.Int, model.ManagedStatus);
            AddParameter(command, "@SubstanceFlag", SqlDbType.Bit, model.SubstanceFlag);
            AddParameter(command, "@ConnectionStatus", SqlDbType.Int, model.ConnectionStatus);
            AddParameter(command, "@RefreshAllTarget", SqlDbType.Bit, model.RefreshAllTarget);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.Manager model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_Manager] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.Manager> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_Manager"));
        }

        public ZenvoNor.Model.Manager Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Manager WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.Manager model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

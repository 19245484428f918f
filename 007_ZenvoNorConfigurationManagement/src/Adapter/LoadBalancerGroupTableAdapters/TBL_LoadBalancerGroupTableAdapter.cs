namespace ZenvoNor.ConfigurationManagement.Adapter.LoadBalancerGroupTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_LoadBalancerGroup: the element table's rows as ZenvoNor.Model.LoadBalancerGroup, with the queries
    /// that the LoadBalancerGroup DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_LoadBalancerGroupTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.LoadBalancerGroup>, IElementTableAdapter<ZenvoNor.Model.LoadBalancerGroup> {
        private const string Columns = "[Identifier], [Name], [VirtualServerName], [VirtualIpAddress], [VirtualPort], [VirtualProtocol], [LoadBalanceType], [SessionType], [Cookie], [DefaultRealServerPort], [DefaultRealServerCapacity], [Segment], [NetMask], [Description], [ProtectFlag], [ManagedStatus], [ManagedSubStatus], [ForwardType], [PersistentTime], [CpuLoadCapacity], [RangeNetMask], [CookiePersistentTime], [ClientIpAddressFrom], [ClientIpAddressTo], [ClientUrl], [ClientContentType], [MaxConnectionCount]";

        internal TBL_LoadBalancerGroupTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_LoadBalancerGroup";
        }

        private IEnumerable<ZenvoNor.Model.LoadBalancerGroup> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.LoadBalancerGroup>(Utility.EnumerateModel(ModelReader.LoadBalancerGroup, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.LoadBalancerGroup model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_LoadBalancerGroup] ([Identifier], [Name], [VirtualServerName], [VirtualIpAddress], [VirtualPort], [VirtualProtocol], [LoadBalanceType], [SessionType], [Cookie], [DefaultRealServerPort], [DefaultRealServerCapacity], [Segment], [NetMask], [Description], [ProtectFlag], [ManagedStatus], [ManagedSubStatus], [ForwardType], [PersistentTime], [CpuLoadCapacity], [RangeNetMask], [CookiePersistentTime], [ClientIpAddressFrom], [ClientIpAddressTo], [ClientUrl], [ClientContentType], [MaxConnectionCount]) VALUES (@Identifier, @Name, @VirtualServerName, @VirtualIpAddress, @VirtualPort, @VirtualProtocol, @LoadBalanceType, @SessionType, @Cookie, @DefaultRealServerPort, @DefaultRealServerCapacity, @Segment, @NetMask, @Description, @ProtectFlag, @ManagedStatus, @ManagedSubStatus, @ForwardType, @PersistentTime, @CpuLoadCapacity, @RangeNetMask, @CookiePersistentTime, @ClientIpAddressFrom, @ClientIpAddressTo, @ClientUrl, @ClientContentType, @MaxConnectionCount)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@VirtualServerName", SqlDbType.NVarChar, model.VirtualServerName);
            AddParameter(command, "@VirtualIpAddress", SqlDbType.NVarChar, model.VirtualIpAddress);
            AddParameter(command, "@VirtualPort", SqlDbType.NVarChar, model.VirtualPort);
            AddParameter(command, "@VirtualProtocol", SqlDbType.Int, model.VirtualProtocol);
            AddParameter(command, "@LoadBalanceType", SqlDbType.Int, model.LoadBalanceType);
            AddParameter(command, "@SessionType", SqlDbType.Int, model.SessionType);
            AddParameter(command, "@Cookie", SqlDbType.NVarChar, model.Cookie);
            AddParameter(command, "@DefaultRealServerPort", SqlDbType.Int, model.DefaultRealServerPort);
            AddParameter(command, "@DefaultRealServerCapacity", SqlDbType.Int, model.DefaultRealServerCapacity);
            AddParameter(command, "@Segment", SqlDbType.NVarChar, model.Segment);
            AddParameter(command, "@NetMask", SqlDbType.NVarChar, model.NetMask);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ProtectFlag", SqlDbType.Bit, model.ProtectFlag);
            AddParameter(command, "@ManagedStatus", SqlDbType.Int, model.ManagedStatus);
            AddParameter(command, "@ManagedSubStatus", SqlDbType.Int, model.ManagedSubStatus);
            AddParameter(command, "@ForwardType", SqlDbType.Int, model.ForwardType);
            AddParameter(command, "@PersistentTime", SqlDbType.Int, model.PersistentTime);
            AddParameter(command, "@CpuLoadCapacity", SqlDbType.Bit, model.CpuLoadCapacity);
            AddParameter(command, "@RangeNetMask", SqlDbType.NVarChar, model.RangeNetMask);
            AddParameter(command, "@CookiePersistentTime", SqlDbType.Int, model.CookiePersistentTime);
            AddParameter(command, "@ClientIpAddressFrom", SqlDbType.NVarChar, model.ClientIpAddressFrom);
            AddParameter(command, "@ClientIpAddressTo", SqlDbType.NVarChar, model.ClientIpAddressTo);
            AddParameter(command, "@ClientUrl", SqlDbType.NVarChar, model.ClientUrl);
            AddParameter(command, "@ClientContentType", SqlDbType.Int, model.ClientContentType);
            AddParameter(command, "@MaxConnectionCount", SqlDbType.Int, model.MaxConnectionCount);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.LoadBalancerGroup model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_LoadBalancerGroup] SET [Name] = @Name, [VirtualServerName] = @VirtualServerName, [VirtualIpAddress] = @VirtualIpAddress, [VirtualPort] = @VirtualPort, [VirtualProtocol] = @VirtualProtocol, [LoadBalanceType] = @LoadBalanceType, [SessionType] = @SessionType, [Cookie] = @Cookie, [DefaultRealServerPort] = @DefaultRealServerPort, [DefaultRealServerCapacity] = @DefaultRealServerCapacity, [Segment] = @Segment, [NetMask] = @NetMask, [Description] = @Description, [ProtectFlag] = @ProtectFlag, [ManagedStatus] = @ManagedStatus, [ManagedSubStatus] = @ManagedSubStatus, [ForwardType] = @ForwardType, [PersistentTime] = @PersistentTime, [CpuLoadCapacity] = @CpuLoadCapacity, [RangeNetMask] = @RangeNetMask, [CookiePersistentTime] = @CookiePersistentTime, [ClientIpAddressFrom] = @ClientIpAddressFrom, [ClientIpAddressTo] = @ClientIpAddressTo, [ClientUrl] = @ClientUrl, [ClientContentType] = @ClientContentType, [MaxConnectionCount] = @MaxConnectionCount WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@VirtualServerName", SqlDbType.NVarChar, model.VirtualServerName);
            AddParameter(command, "@VirtualIpAddress", SqlDbType.NVarChar, model.VirtualIpAddress);
            AddParameter(command, "@VirtualPort", SqlDbType.NVarChar, model.VirtualPort);
            AddParameter(command, "@VirtualProtocol", SqlDbType.Int, model.VirtualProtocol);
            AddParameter(command, "@LoadBalanceType", SqlDbType.Int, model.LoadBalanceType);
            AddParameter(command, "@SessionType", SqlDbType.Int, model.SessionType);
            AddParameter(command, "@Cookie", SqlDbType.NVarChar, model.Cookie);
            AddParameter(command, "@DefaultRealServerPort", SqlDbType.Int, model.DefaultRealServerPort);
            AddParameter(command, "@DefaultRealServerCapacity", SqlDbType.Int, model.DefaultRealServerCapacity);
            AddParameter(command, "@Segment", SqlDbType.NVarChar, model.Segment);
            AddParameter(command, "@NetMask", SqlDbType.NVarChar, model.NetMask);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ProtectFlag", SqlDbType.Bit, model.ProtectFlag);
            AddParameter(command, "@ManagedStatus", SqlDbType.Int, model.ManagedStatus);
            AddParameter(command, "@ManagedSubStatus", SqlDbType.Int, model.ManagedSubStatus);
            AddParameter(command, "@ForwardType", SqlDbType.Int, model.ForwardType);
            AddParameter(command, "@PersistentTime", SqlDbType.Int, model.PersistentTime);
            AddParameter(command, "@CpuLoadCapacity", SqlDbType.Bit, model.CpuLoadCapacity);
            AddParameter(command, "@RangeNetMask", SqlDbType.NVarChar, model.RangeNetMask);
            AddParameter(command, "@CookiePersistentTime", SqlDbType.Int, model.CookiePersistentTime);
            AddParameter(command, "@ClientIpAddressFrom", SqlDbType.NVarChar, model.ClientIpAddressFrom);
            AddParameter(command, "@ClientIpAddressTo", SqlDbType.NVarChar, model.ClientIpAddressTo);
            AddParameter(command, "@ClientUrl", SqlDbType.NVarChar, model.ClientUrl);
            AddParameter(command, "@ClientContentType", SqlDbType.Int, model.ClientContentType);
            AddParameter(command, "@MaxConnectionCount", SqlDbType.Int, model.MaxConnectionCount);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.LoadBalancerGroup model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_LoadBalancerGroup] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.LoadBalancerGroup> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_LoadBalancerGroup"));
        }

        public ZenvoNor.Model.LoadBalancerGroup Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_LoadBalancerGroup WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.LoadBalancerGroup model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

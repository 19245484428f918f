namespace ZenvoNor.ConfigurationManagement.Adapter.VirtualTenantNetworkSettingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_VirtualTenantNetworkSetting: the element table's rows as ZenvoNor.Model.VirtualTenantNetworkSetting, with the queries
    /// that the VirtualTenantNetworkSetting DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_VirtualTenantNetworkSettingTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.VirtualTenantNetworkSetting>, IElementTableAdapter<ZenvoNor.Model.VirtualTenantNetworkSetting> {
        private const string Columns = "[Identifier], [NetworkId], [ControllerName], [VirtualTenantNetworkName]";

        internal TBL_VirtualTenantNetworkSettingTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_VirtualTenantNetworkSetting";
        }

        private IEnumerable<ZenvoNor.Model.VirtualTenantNetworkSetting> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.VirtualTenantNetworkSetting>(Utility.EnumerateModel(ModelReader.VirtualTenantNetworkSetting, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.VirtualTenantNetworkSetting model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_VirtualTenantNetworkSetting] ([Identifier], [NetworkId], [ControllerName], [VirtualTenantNetworkName]) VALUES (@Identifier, @NetworkId, @ControllerName, @VirtualTenantNetworkName)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.NetworkId);
            AddParameter(command, "@ControllerName", SqlDbType.NVarChar, model.ControllerName);
            AddParameter(command, "@VirtualTenantNetworkName", SqlDbType.NVarChar, model.VirtualTenantNetworkName);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.VirtualTenantNetworkSetting model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_VirtualTenantNetworkSetting] SET [NetworkId] = @NetworkId, [ControllerName] = @ControllerName, [VirtualTenantNetworkName] = @VirtualTenantNetworkName WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.NetworkId);
            AddParameter(command, "@ControllerName", SqlDbType.NVarChar, model.ControllerName);
            AddParameter(command, "@VirtualTenantNetworkName", SqlDbType.NVarChar, model.VirtualTenantNetworkName);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.VirtualTenantNetworkSetting model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_VirtualTenantNetworkSetting] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.VirtualTenantNetworkSetting> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_VirtualTenantNetworkSetting"));
        }

        public ZenvoNor.Model.VirtualTenantNetworkSetting Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_VirtualTenantNetworkSetting WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.VirtualTenantNetworkSetting model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

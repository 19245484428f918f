namespace ZenvoNor.ConfigurationManagement.Adapter.VirtualTenantNetworkSettingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_VirtualTenantNetworkSetting that the VirtualTenantNetworkSetting DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_VirtualTenantNetworkSettingTableAdapter {
        internal ZenvoNor.Model.VirtualTenantNetworkSetting Read(ZenvoNor.Model.Network model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_VirtualTenantNetworkSetting WHERE (NetworkId = @NetworkId)");
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.Identifier);
            foreach (ZenvoNor.Model.VirtualTenantNetworkSetting row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}

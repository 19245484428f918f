namespace ZenvoNor.ConfigurationManagement.Adapter.VirtualBridgeDefinitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_VirtualBridgeDefinition that the VirtualBridgeDefinition DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_VirtualBridgeDefinitionTableAdapter {
        internal IEnumerable<ZenvoNor.Model.VirtualBridgeDefinition> Enumerate(ZenvoNor.Model.VirtualTenantNetworkSetting model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_VirtualBridgeDefinition WHERE (VirtualTenantNetworkDefinitionId = @Id)");
            AddParameter(command, "@Id", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.PacketFilteringRuleTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_PacketFilteringRule that the PacketFilteringRule DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_PacketFilteringRuleTableAdapter {
        internal IEnumerable<ZenvoNor.Model.PacketFilteringRule> Enumerate(ZenvoNor.Model.NetworkDevice model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PacketFilteringRule WHERE (NetworkId = @NetworkId)");
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.PacketFilteringRule> Enumerate(ZenvoNor.Model.Network model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PacketFilteringRule WHERE (NetworkId = @NetworkId)");
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}

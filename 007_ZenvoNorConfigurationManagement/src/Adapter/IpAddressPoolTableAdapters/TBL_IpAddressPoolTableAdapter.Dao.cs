namespace ZenvoNor.ConfigurationManagement.Adapter.IpAddressPoolTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_IpAddressPool that the IpAddressPool DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_IpAddressPoolTableAdapter {
        internal IEnumerable<ZenvoNor.Model.IpAddressPool> Enumerate(ZenvoNor.Model.Network model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_IpAddressPool WHERE (NetworkId = @NetworkId)");
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal ZenvoNor.Model.IpAddressPool Read(string networkName) {
            SqlCommand command = CreateCommand("SELECT pool.* FROM TBL_IpAddressPool AS pool INNER JOIN TBL_Network AS nw ON pool.NetworkId = nw.Identifier WHERE (nw.Name = @Name)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, networkName);
            foreach (ZenvoNor.Model.IpAddressPool row in Select(command)) {
                return row;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.IpAddressPool> EnumerateByNetworkName(string networkName) {
            SqlCommand command = CreateCommand("SELECT pool.* FROM TBL_IpAddressPool AS pool INNER JOIN TBL_Network AS nw ON pool.NetworkId = nw.Identifier WHERE (nw.Name = @Name)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, networkName);
            return Select(command);
        }
    }
}

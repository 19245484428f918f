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
    
        /// <summary>
        /// The pools of the networks related to the physical network group, by the NIC number of the
        /// relation (TBL_GroupRelation); a relation without a number maps to -1.
        /// </summary>
        internal Dictionary<int, List<ZenvoNor.Model.IpAddressPool>> EnumerateWithNicNumber(ZenvoNor.Model.ServerDefinition sdef, ZenvoNor.Model.ServerGroup modelGroup) {
            List<KeyValuePair<int, Guid>> networks = new List<KeyValuePair<int, Guid>>();
            SqlCommand command = CreateCommand("SELECT gr.NicNumber, gr.TargetId FROM TBL_GroupRelation AS gr INNER JOIN TBL_Network AS nw ON gr.TargetId = nw.Identifier WHERE (gr.GroupId = @GroupId) ORDER BY gr.NicNumber");
            AddParameter(command, "@GroupId", SqlDbType.UniqueIdentifier, modelGroup.Identifier);
            using (command)
            using (SqlDataReader reader = command.ExecuteReader()) {
                while (reader.Read()) {
                    networks.Add(new KeyValuePair<int, Guid>(reader.IsDBNull(0) ? -1 : Convert.ToInt32(reader.GetValue(0)), reader.GetGuid(1)));
                }
            }
            Dictionary<int, List<ZenvoNor.Model.IpAddressPool>> map = new Dictionary<int, List<ZenvoNor.Model.IpAddressPool>>();
            foreach (KeyValuePair<int, Guid> network in networks) {
                command = CreateCommand("SELECT " + Columns + " FROM TBL_IpAddressPool WHERE (NetworkId = @NetworkId)");
                AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, network.Value);
                if (!map.ContainsKey(network.Key)) {
                    map.Add(network.Key, new List<ZenvoNor.Model.IpAddressPool>());
                }
                map[network.Key].AddRange(Select(command));
            }
            return map;
        }
}
}

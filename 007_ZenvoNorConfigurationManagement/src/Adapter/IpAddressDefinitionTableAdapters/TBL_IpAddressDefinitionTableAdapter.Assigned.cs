namespace ZenvoNor.ConfigurationManagement.Adapter.IpAddressDefinitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Net;
    using System.Text;

    /// <summary>
    /// The assigned addresses (rows with an address) of a pool, of the pools of the pool's network,
    /// of the definitions of some groups, and the primary address of each running machine.
    /// </summary>
    internal partial class TBL_IpAddressDefinitionTableAdapter {
        private const string Assigned = "(ipd.IpAddress IS NOT NULL) AND (ipd.IpAddress <> '')";

        internal IEnumerable<ZenvoNor.Model.IpAddressDefinition> EnumerateAssigned(ZenvoNor.Model.IpAddressPool ipPool) {
            SqlCommand command = CreateCommand("SELECT ipd.* FROM TBL_IpAddressDefinition AS ipd WHERE (ipd.IpAddressPoolId = @IpAddressPoolId) AND " + Assigned);
            AddParameter(command, "@IpAddressPoolId", SqlDbType.UniqueIdentifier, ipPool.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.IpAddressDefinition> EnumerateAssignedInPhysicalNetwork(ZenvoNor.Model.IpAddressPool ipPool) {
            SqlCommand command = CreateCommand("SELECT ipd.* FROM TBL_IpAddressDefinition AS ipd INNER JOIN TBL_IpAddressPool AS pool ON ipd.IpAddressPoolId = pool.Identifier WHERE (pool.NetworkId = @NetworkId) AND " + Assigned);
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, ipPool.NetworkId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.IpAddressDefinition> EnumerateAssignedInVirtualNetwork(List<Guid> groupIdList) {
            if (groupIdList == null || groupIdList.Count == 0) {
                return new List<ZenvoNor.Model.IpAddressDefinition>();
            }
            StringBuilder names = new StringBuilder();
            SqlCommand command = CreateCommand("");
            for (int i = 0; i < groupIdList.Count; i++) {
                names.Append(i == 0 ? "" : ", ").Append("@GroupId").Append(i);
                AddParameter(command, "@GroupId" + i, SqlDbType.UniqueIdentifier, groupIdList[i]);
            }
            command.CommandText = "SELECT ipd.* FROM TBL_IpAddressDefinition AS ipd INNER JOIN TBL_ServerDefinition AS sd ON ipd.ServerDefinitionId = sd.Identifier WHERE (sd.OwnerGroupId IN (" + names + ")) AND " + Assigned;
            return Select(command);
        }

        /// <summary>
        /// The first address (lowest NIC number and index) of each definition in use, keyed by its machine.
        /// </summary>
        internal Dictionary<Guid, IPAddress> GetRunningPrimary() {
            SqlCommand command = CreateCommand("SELECT sd.MachineId, ipd.IpAddress FROM TBL_IpAddressDefinition AS ipd INNER JOIN TBL_ServerDefinition AS sd ON ipd.ServerDefinitionId = sd.Identifier WHERE (sd.UsedFlag = @UsedFlag) AND " + Assigned + " ORDER BY ipd.NicNumber DESC, ipd.NicIndex DESC");
            AddParameter(command, "@UsedFlag", SqlDbType.Bit, true);
            Dictionary<Guid, IPAddress> result = new Dictionary<Guid, IPAddress>();
            using (command)
            using (SqlDataReader reader = command.ExecuteReader()) {
                while (reader.Read()) {
                    IPAddress address;
                    if (!reader.IsDBNull(0) && IPAddress.TryParse(reader.GetString(1), out address)) {
                        result[reader.GetGuid(0)] = address;
                    }
                }
            }
            return result;
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.ResourcePoolTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The reserved and the consumed amounts of the pools of a resource pool compound, summed per
    /// resource type.
    /// </summary>
    internal partial class TBL_ResourcePoolTableAdapter {
        private Dictionary<ResourceType, long> SumByType(string column, Guid rpcId) {
            SqlCommand command = CreateCommand("SELECT Type, SUM(" + column + ") FROM TBL_ResourcePool WHERE (ResourcePoolCompoundId = @ResourcePoolCompoundId) GROUP BY Type");
            AddParameter(command, "@ResourcePoolCompoundId", SqlDbType.UniqueIdentifier, rpcId);
            Dictionary<ResourceType, long> totals = new Dictionary<ResourceType, long>();
            using (command)
            using (SqlDataReader reader = command.ExecuteReader()) {
                while (reader.Read()) {
                    totals[(ResourceType)reader.GetInt32(0)] = reader.IsDBNull(1) ? 0 : Convert.ToInt64(reader.GetValue(1));
                }
            }
            return totals;
        }

        internal Dictionary<ResourceType, long> GetReservedCapacity(Guid rpcId) {
            return SumByType("Reserved", rpcId);
        }

        internal Dictionary<ResourceType, long> GetTotalConsumed(Guid rpcId) {
            return SumByType("CurrentlyConsumed", rpcId);
        }
    }
}

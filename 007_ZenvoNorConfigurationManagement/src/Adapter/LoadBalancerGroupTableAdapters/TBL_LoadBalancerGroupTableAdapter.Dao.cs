namespace ZenvoNor.ConfigurationManagement.Adapter.LoadBalancerGroupTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_LoadBalancerGroup that the LoadBalancerGroup DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_LoadBalancerGroupTableAdapter {
        internal IEnumerable<ZenvoNor.Model.LoadBalancerGroup> Enumerate(ZenvoNor.Model.ServerDefinition model) {
            SqlCommand command = CreateCommand("SELECT lbg.* FROM TBL_LoadBalancerGroup AS lbg INNER JOIN TBL_LoadBalancerGroupRelation AS rel ON lbg.Identifier = rel.LoadBalancerGroupId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        // A server group's load balancer groups: those the DAO's Connect(ServerGroup, …) relates to it in TBL_GroupRelation.
        internal IEnumerable<ZenvoNor.Model.LoadBalancerGroup> Enumerate(ZenvoNor.Model.ServerGroup model) {
            SqlCommand command = CreateCommand("SELECT lbg.* FROM TBL_LoadBalancerGroup AS lbg INNER JOIN TBL_GroupRelation AS rel ON lbg.Identifier = rel.TargetId WHERE (rel.GroupId = @GroupId)");
            AddParameter(command, "@GroupId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        // A load balancer's groups: those the DAO's Connect(NetworkDevice, …) relates to it in TBL_NetworkDeviceRelation.
        internal IEnumerable<ZenvoNor.Model.LoadBalancerGroup> Enumerate(ZenvoNor.Model.NetworkDevice model) {
            SqlCommand command = CreateCommand("SELECT lbg.* FROM TBL_LoadBalancerGroup AS lbg INNER JOIN TBL_NetworkDeviceRelation AS rel ON lbg.Identifier = rel.TargetId WHERE (rel.NetworkDeviceId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}

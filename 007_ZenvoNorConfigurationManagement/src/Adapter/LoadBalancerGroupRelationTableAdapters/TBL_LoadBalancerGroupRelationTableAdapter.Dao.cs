namespace ZenvoNor.ConfigurationManagement.Adapter.LoadBalancerGroupRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_LoadBalancerGroupRelation that the LoadBalancerGroupRelation DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_LoadBalancerGroupRelationTableAdapter {
        internal int DeleteByLBGroupId(Guid loadBalancerGroupId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_LoadBalancerGroupRelation] WHERE ([LoadBalancerGroupId] = @LoadBalancerGroupId)");
            AddParameter(command, "@LoadBalancerGroupId", SqlDbType.UniqueIdentifier, loadBalancerGroupId);
            return Execute(command);
        }
    }
}

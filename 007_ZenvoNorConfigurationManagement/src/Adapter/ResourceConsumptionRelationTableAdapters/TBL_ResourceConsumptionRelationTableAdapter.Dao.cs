namespace ZenvoNor.ConfigurationManagement.Adapter.ResourceConsumptionRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_ResourceConsumptionRelation that the ResourceConsumptionRelation DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_ResourceConsumptionRelationTableAdapter {
        internal int DeleteByResourcePoolId(Guid resourcePoolId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ResourceConsumptionRelation] WHERE ([ResourcePoolId] = @ResourcePoolId)");
            AddParameter(command, "@ResourcePoolId", SqlDbType.UniqueIdentifier, resourcePoolId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ResourceConsumptionRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }
    }
}

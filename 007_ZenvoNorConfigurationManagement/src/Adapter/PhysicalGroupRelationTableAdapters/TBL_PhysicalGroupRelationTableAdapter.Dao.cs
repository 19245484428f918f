namespace ZenvoNor.ConfigurationManagement.Adapter.PhysicalGroupRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_PhysicalGroupRelation that the PhysicalGroupRelation DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_PhysicalGroupRelationTableAdapter {
        internal int DeleteWithReverse(ZenvoNor.Model.PhysicalGroupRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PhysicalGroupRelation] WHERE (([PhysicalGroupId] = @PhysicalGroupId) AND ([TargetId] = @TargetId)) OR (([PhysicalGroupId] = @TargetId) AND ([TargetId] = @PhysicalGroupId))");
            AddParameter(command, "@PhysicalGroupId", SqlDbType.UniqueIdentifier, model.PhysicalGroupId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }
    }
}

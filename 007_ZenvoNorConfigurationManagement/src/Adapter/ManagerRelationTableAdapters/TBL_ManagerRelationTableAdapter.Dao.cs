namespace ZenvoNor.ConfigurationManagement.Adapter.ManagerRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_ManagerRelation that the ManagerRelation DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_ManagerRelationTableAdapter {
        internal int DeleteWithReverse(ZenvoNor.Model.ManagerRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ManagerRelation] WHERE (([ManagerId] = @ManagerId) AND ([TargetId] = @TargetId)) OR (([ManagerId] = @TargetId) AND ([TargetId] = @ManagerId))");
            AddParameter(command, "@ManagerId", SqlDbType.UniqueIdentifier, model.ManagerId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }
    }
}

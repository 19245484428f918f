namespace ZenvoNor.ConfigurationManagement.Adapter.ResourceAssignmentRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_ResourceAssignmentRelation that the ResourceAssignmentRelation DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_ResourceAssignmentRelationTableAdapter {
        internal int DeleteByOwnerId(Guid ownerId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ResourceAssignmentRelation] WHERE ([OwnerId] = @OwnerId)");
            AddParameter(command, "@OwnerId", SqlDbType.UniqueIdentifier, ownerId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ResourceAssignmentRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }
    }
}

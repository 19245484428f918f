namespace ZenvoNor.ConfigurationManagement.Adapter.UserAccountRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_UserAccountRelation that the UserAccountRelation DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_UserAccountRelationTableAdapter {
        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_UserAccountRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }

        internal int DeleteByUserGroupId(Guid userGroupId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_UserAccountRelation] WHERE ([UserGroupId] = @UserGroupId)");
            AddParameter(command, "@UserGroupId", SqlDbType.UniqueIdentifier, userGroupId);
            return Execute(command);
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.RoleTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_Role that the Role DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_RoleTableAdapter {
        internal IEnumerable<ZenvoNor.Model.Role> EnumerateByUserAccountId(Guid userAccountId) {
            SqlCommand command = CreateCommand("SELECT DISTINCT rl.* FROM TBL_Role AS rl INNER JOIN TBL_RoleRelation AS rel ON rl.Identifier = rel.RoleId WHERE (rel.UserAccountId = @UserAccountId)");
            AddParameter(command, "@UserAccountId", SqlDbType.UniqueIdentifier, userAccountId);
            return Select(command);
        }

        internal ZenvoNor.Model.Role Read(Guid userAccountId, Guid resourceId) {
            SqlCommand command = CreateCommand("SELECT rl.* FROM TBL_Role AS rl INNER JOIN TBL_RoleRelation AS rel ON rl.Identifier = rel.RoleId WHERE (rel.UserAccountId = @UserAccountId) AND (rel.TargetResourceId = @TargetResourceId)");
            AddParameter(command, "@UserAccountId", SqlDbType.UniqueIdentifier, userAccountId);
            AddParameter(command, "@TargetResourceId", SqlDbType.UniqueIdentifier, resourceId);
            foreach (ZenvoNor.Model.Role row in Select(command)) {
                return row;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.Role> EnumerateAll(ZenvoNor.Model.UserAccount user) {
            SqlCommand command = CreateCommand("SELECT DISTINCT rl.* FROM TBL_Role AS rl INNER JOIN TBL_RoleRelation AS rel ON rl.Identifier = rel.RoleId WHERE (rel.UserAccountId = @UserAccountId) OR rel.UserAccountId IN (SELECT uar.UserGroupId FROM TBL_UserAccountRelation AS uar WHERE (uar.TargetId = @UserAccountId))");
            AddParameter(command, "@UserAccountId", SqlDbType.UniqueIdentifier, user.Identifier);
            return Select(command);
        }
    }
}

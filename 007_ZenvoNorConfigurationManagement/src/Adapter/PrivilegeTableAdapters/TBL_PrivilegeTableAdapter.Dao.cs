namespace ZenvoNor.ConfigurationManagement.Adapter.PrivilegeTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_Privilege that the Privilege DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_PrivilegeTableAdapter {
        internal IEnumerable<ZenvoNor.Model.Privilege> EnumerateByRoleId(Guid roleId) {
            SqlCommand command = CreateCommand("SELECT pv.* FROM TBL_Privilege AS pv INNER JOIN TBL_PrivilegeRelation AS rel ON pv.Identifier = rel.PrivilegeId WHERE (rel.RoleId = @RoleId)");
            AddParameter(command, "@RoleId", SqlDbType.UniqueIdentifier, roleId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.Privilege> EnumerateByUser(Guid userAccountId, ZenvoNor.RoleType roleType) {
            SqlCommand command = CreateCommand("SELECT DISTINCT pv.* FROM TBL_Privilege AS pv INNER JOIN TBL_PrivilegeRelation AS prel ON pv.Identifier = prel.PrivilegeId INNER JOIN TBL_Role AS rl ON rl.Identifier = prel.RoleId INNER JOIN TBL_RoleRelation AS rr ON rr.RoleId = rl.Identifier WHERE (rr.UserAccountId = @UserAccountId) AND ((rl.RoleType & @RoleType) <> 0)");
            AddParameter(command, "@UserAccountId", SqlDbType.UniqueIdentifier, userAccountId);
            AddParameter(command, "@RoleType", SqlDbType.Int, (int)roleType);
            return Select(command);
        }
    }
}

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
    }
}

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
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.PrivilegeRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_PrivilegeRelation that the PrivilegeRelation DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_PrivilegeRelationTableAdapter {
        internal int DeleteByPrivilegeId(Guid privilegeId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PrivilegeRelation] WHERE ([PrivilegeId] = @PrivilegeId)");
            AddParameter(command, "@PrivilegeId", SqlDbType.UniqueIdentifier, privilegeId);
            return Execute(command);
        }

        internal int DeleteByRoleId(Guid roleId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PrivilegeRelation] WHERE ([RoleId] = @RoleId)");
            AddParameter(command, "@RoleId", SqlDbType.UniqueIdentifier, roleId);
            return Execute(command);
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.RoleTableAdapters {
    using System;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The role types of all roles of a user (directly or through its user groups) merged into one.
    /// </summary>
    internal partial class TBL_RoleTableAdapter {
        internal RoleType GetMergedRoleType(ZenvoNor.Model.UserAccount user) {
            RoleType merged = RoleType.Unknown;
            foreach (ZenvoNor.Model.Role role in EnumerateAll(user)) {
                merged |= role.RoleType;
            }
            return merged;
        }
    }
}

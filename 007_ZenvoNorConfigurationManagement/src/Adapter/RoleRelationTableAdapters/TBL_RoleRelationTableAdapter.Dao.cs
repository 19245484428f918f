namespace ZenvoNor.ConfigurationManagement.Adapter.RoleRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_RoleRelation that the RoleRelation DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_RoleRelationTableAdapter {
        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_RoleRelation] WHERE ([TargetResourceId] = @TargetResourceId) OR ([UserAccountId] = @TargetResourceId)");
            AddParameter(command, "@TargetResourceId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }

        internal int DeleteByTargetResourceIdAndType(Guid targetResourceId, string targetType) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_RoleRelation] WHERE ([TargetResourceId] = @TargetResourceId) AND ([TargetType] = @TargetType)");
            AddParameter(command, "@TargetResourceId", SqlDbType.UniqueIdentifier, targetResourceId);
            AddParameter(command, "@TargetType", SqlDbType.NVarChar, targetType);
            return Execute(command);
        }

        internal IEnumerable<ZenvoNor.Model.RoleRelation> Enumerate(ZenvoNor.Model.Role role, ZenvoNor.Model.UserAccount user) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_RoleRelation WHERE (RoleId = @RoleId) AND (UserAccountId = @UserAccountId)");
            AddParameter(command, "@RoleId", SqlDbType.UniqueIdentifier, role.Identifier);
            AddParameter(command, "@UserAccountId", SqlDbType.UniqueIdentifier, user.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.RoleRelation> Enumerate(ZenvoNor.Model.Role role, ZenvoNor.UserType userType) {
            SqlCommand command = CreateCommand("SELECT rr.* FROM TBL_RoleRelation AS rr INNER JOIN TBL_UserAccount AS ua ON rr.UserAccountId = ua.Identifier WHERE (rr.RoleId = @RoleId) AND (ua.Type = @Type)");
            AddParameter(command, "@RoleId", SqlDbType.UniqueIdentifier, role.Identifier);
            AddParameter(command, "@Type", SqlDbType.Int, (int)userType);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.RoleRelation> EnumerateByUserId(Guid userAccountId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_RoleRelation WHERE (UserAccountId = @UserAccountId)");
            AddParameter(command, "@UserAccountId", SqlDbType.UniqueIdentifier, userAccountId);
            return Select(command);
        }

        internal ZenvoNor.Model.RoleRelation ReadByAllKey(Guid roleId, Guid userAccountId, Guid targetResourceId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_RoleRelation WHERE (RoleId = @RoleId) AND (UserAccountId = @UserAccountId) AND (TargetResourceId = @TargetResourceId)");
            AddParameter(command, "@RoleId", SqlDbType.UniqueIdentifier, roleId);
            AddParameter(command, "@UserAccountId", SqlDbType.UniqueIdentifier, userAccountId);
            AddParameter(command, "@TargetResourceId", SqlDbType.UniqueIdentifier, targetResourceId);
            foreach (ZenvoNor.Model.RoleRelation row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}

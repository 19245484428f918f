namespace ZenvoNor.ConfigurationManagement.Adapter.UserAccountTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_UserAccount that the UserAccount DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_UserAccountTableAdapter {
        internal IEnumerable<ZenvoNor.Model.UserAccount> Enumerate(ZenvoNor.UserType type) {
            // UserType.NotSpecified asks for accounts of every type.
            if (type == ZenvoNor.UserType.NotSpecified) {
                return Select(CreateCommand("SELECT " + Columns + " FROM TBL_UserAccount"));
            }
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_UserAccount WHERE (Type = @Type)");
            AddParameter(command, "@Type", SqlDbType.Int, (int)type);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.UserAccount> Enumerate(ZenvoNor.CertificationType certificationType) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_UserAccount WHERE (CertificationType = @CertificationType)");
            AddParameter(command, "@CertificationType", SqlDbType.Int, (int)certificationType);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.UserAccount> Enumerate(Guid roleId, ZenvoNor.UserType type) {
            SqlCommand command = CreateCommand("SELECT DISTINCT ua.* FROM TBL_UserAccount AS ua INNER JOIN TBL_RoleRelation AS rel ON ua.Identifier = rel.UserAccountId WHERE (rel.RoleId = @RoleId) AND (ua.Type = @Type)");
            AddParameter(command, "@RoleId", SqlDbType.UniqueIdentifier, roleId);
            AddParameter(command, "@Type", SqlDbType.Int, (int)type);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.UserAccount> Enumerate(Guid targetResourceId) {
            SqlCommand command = CreateCommand("SELECT DISTINCT ua.* FROM TBL_UserAccount AS ua INNER JOIN TBL_RoleRelation AS rel ON ua.Identifier = rel.UserAccountId WHERE (rel.TargetResourceId = @TargetResourceId)");
            AddParameter(command, "@TargetResourceId", SqlDbType.UniqueIdentifier, targetResourceId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.UserAccount> EnumerateUser(Guid userGroupId) {
            SqlCommand command = CreateCommand("SELECT ua.* FROM TBL_UserAccount AS ua INNER JOIN TBL_UserAccountRelation AS rel ON ua.Identifier = rel.TargetId WHERE (rel.UserGroupId = @UserGroupId)");
            AddParameter(command, "@UserGroupId", SqlDbType.UniqueIdentifier, userGroupId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.UserAccount> EnumerateUserGroup(Guid userId) {
            SqlCommand command = CreateCommand("SELECT ua.* FROM TBL_UserAccount AS ua INNER JOIN TBL_UserAccountRelation AS rel ON ua.Identifier = rel.UserGroupId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, userId);
            return Select(command);
        }

        internal int GetGroupNumByUserIdAndGroupName(Guid userId, string groupName) {
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM TBL_UserAccount AS ua INNER JOIN TBL_UserAccountRelation AS rel ON ua.Identifier = rel.UserGroupId WHERE (rel.TargetId = @TargetId) AND (ua.Name = @Name)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, userId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, groupName);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        internal ZenvoNor.Model.UserAccount Read(string name, ZenvoNor.CertificationType type) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_UserAccount WHERE (Name = @Name) AND (CertificationType = @CertificationType)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, name);
            AddParameter(command, "@CertificationType", SqlDbType.Int, (int)type);
            foreach (ZenvoNor.Model.UserAccount row in Select(command)) {
                return row;
            }
            return null;
        }

        internal int UpdateEnabled(Guid identifier, bool disabled) {
            SqlCommand command = CreateCommand("UPDATE [TBL_UserAccount] SET [Disabled] = @Disabled WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Disabled", SqlDbType.Bit, disabled);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, identifier);
            return Execute(command);
        }

        internal IEnumerable<ZenvoNor.Model.UserAccount> EnumerateInTenant(string tenantId) {
            SqlCommand command = CreateCommand("SELECT DISTINCT ua.* FROM TBL_UserAccount AS ua INNER JOIN TBL_RoleRelation AS rel ON ua.Identifier = rel.UserAccountId INNER JOIN TBL_ServerGroup AS sg ON sg.Identifier = rel.TargetResourceId WHERE (sg.TenantId = @TenantId)");
            AddParameter(command, "@TenantId", SqlDbType.NVarChar, tenantId);
            return Select(command);
        }

        internal ZenvoNor.Model.UserAccount Read(string name, ZenvoNor.UserType type) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_UserAccount WHERE (Name = @Name) AND (Type = @Type)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, name);
            AddParameter(command, "@Type", SqlDbType.Int, (int)type);
            foreach (ZenvoNor.Model.UserAccount row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}

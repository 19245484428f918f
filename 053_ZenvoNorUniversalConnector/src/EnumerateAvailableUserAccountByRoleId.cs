/*
 * Returns the user accounts that a role can still be applied to and that the logged-on user may
 * manage, passed through RoleUtility.MergeUsersAuthority. The role and its available users are
 * resolved in one transaction, and passwords are replaced afterwards. System administrators get
 * every available user; other callers get themselves plus their child users among the available
 * ones.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    class EnumerateAvailableUserAccountByRoleId : OperationContract<UserAccountCollection>
    {
        /// <summary>
        /// The constructor and InvokeImpl share this key for the role ID in ParameterList.
        /// </summary>
        private const string KEY_ROLEID = "roleIdKey";

        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.UnitAdministrator;
            }
        }

        protected override bool CheckRolePermission{
            get
            {
                return true;
            }
        }

        public EnumerateAvailableUserAccountByRoleId(Guid roleId)
        {
            ParameterList[KEY_ROLEID] = roleId;
        }

        protected override UserAccountCollection InvokeImpl()
        {
            var logOnUser = UserManagement.GetLogOnUser();

            // システム権限なし または ユニット権限なし
            if (null == logOnUser)
            {
                // A missing logged-on user yields an empty collection, not null.
                return new UserAccountCollection();
            }

            Guid roleId = (Guid)ParameterList[KEY_ROLEID];
            List<UserAccount> allUsers = null;
            List<UserAccount> availableUsers = null;
            using (var transaction = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.Model.Role role = RoleUtility.GetRole(transaction, roleId);
                // Both RoleUtility list calls run in the same transaction, and availableUsers is
                // used only after that transaction is disposed.
                allUsers = RoleUtility.GetAllUserAccountList(transaction, role, UserType.User);
                availableUsers = RoleUtility.GetAvailableUserAccountList(transaction, allUsers, UserType.User);
            }

            var availableUserList = new UserAccountCollection();
            if (UserAccountType.SystemAdministrator == logOnUser.Authority)
            {
                foreach (var user in availableUsers)
                {
                    user.Password = UserManagement.ReplacePassword(user.Password);
                    availableUserList.Add(user);
                }

                return RoleUtility.MergeUsersAuthority(availableUserList);
            }

            // The unit administrator path adds the caller first, then children from the
            // unconnected subset.
            logOnUser.Password = UserManagement.ReplacePassword(logOnUser.Password);
            // Added without checking availableUsers, so the caller is always the first entry of
            // the unit result.
            availableUserList.Add(logOnUser);

            // Child users added here have their passwords replaced, as in the system
            // administrator path.
            UserManagement.GetChildUser(availableUsers, availableUserList, logOnUser);
            foreach (var user in availableUserList)
            {
                // ReferenceEquals skips the logged-on user object, whose password was already
                // replaced above, so that object does not pass through ReplacePassword a second
                // time.
                if (!ReferenceEquals(user, logOnUser))
                {
                    user.Password = UserManagement.ReplacePassword(user.Password);
                }
            }
            return RoleUtility.MergeUsersAuthority(availableUserList);

        }
    }
}

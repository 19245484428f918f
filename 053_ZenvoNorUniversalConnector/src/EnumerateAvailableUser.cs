/*
 * Lists the user accounts that the logged-on user may manage, each as a RoleSetting that is
 * optionally paired with one role. InvokeImpl reads the role, when its ID is not Guid.Empty, and
 * every user account in one transaction. It then filters the accounts by authority in
 * GetAvailableUserList, replaces their passwords and builds each setting from
 * RoleUtility.MergeUserAuthority of the user. Without a role, the RoleSetting carries only the
 * user.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    class EnumerateAvailableUser : OperationContract<IEnumerable<RoleSetting>>
    {
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.UnitAdministrator;
            }
        }

        private System.Guid roleId;

        private string culture;

        public EnumerateAvailableUser(System.Guid roleId, string culture)
        {
            this.roleId = roleId;
            this.culture = culture;
        }
        protected override IEnumerable<RoleSetting> InvokeImpl()
        {
            List<RoleSetting> roleSetting = new List<RoleSetting>();
            UserAccount logOnUser = UserManagement.GetLogOnUser();

            // システム権限なし または ユニット権限なし
            if (null == logOnUser)
            {
                return roleSetting;
            }

            ZenvoNor.Model.Role role = null;
            List<UserAccount> allUsers = null;
            using (var transaction = Cmdb.Default.GetTransaction())
            {
                // Guid.Empty means no role: role stays null, and each setting is built without
                // ConstructRoleSetting.
                if (roleId != Guid.Empty)
                {
                    role = RoleUtility.GetRole(transaction, roleId);
                }

                var userDao = transaction.GetDao<Dao.UserAccount>();
                // 削除されていないユーザアカウントをすべて取得する
                allUsers = new System.Collections.Generic.List<UserAccount>(userDao.Enumerate(UserType.User));
            }

            var userList = GetAvailableUserList(logOnUser, allUsers);
            foreach (var user in userList)
            {
                // Replaced only on the filtered list, after the transaction has closed; in the
                // unit path this includes the logged-on user object.
                user.Password = UserManagement.ReplacePassword(user.Password);
            }

            foreach (var user in userList)
            {
                RoleSetting roleSettings;
                if (null == role)
                {
                    roleSettings = new RoleSetting();
                    // MergeUserAuthority is applied in both branches, so the role only decides
                    // whether ConstructRoleSetting is used.
                    roleSettings.User = RoleUtility.MergeUserAuthority(user);
                }
                else
                {
                    roleSettings = RoleUtility.ConstructRoleSetting(role, RoleUtility.MergeUserAuthority(user), this.culture);
                }

                roleSetting.Add(roleSettings);
            }

            return roleSetting;
        }

        private List<UserAccount> GetAvailableUserList(UserAccount logOnUser, List<UserAccount> allUserList)
        {
            if (UserAccountType.SystemAdministrator == logOnUser.Authority)
            {
                // System administrators get every user that the DAO returned, as the same list
                // object.
                return allUserList;
            }

            var availableUserList = new List<UserAccount>();

            UserAccountCollection userAccountCollection = new UserAccountCollection();
            // Children are taken from the full user list. For a unit administrator, the result is
            // those children followed by the logged-on user, who is added whether or not it
            // appears in allUserList.
            UserManagement.GetChildUser(allUserList, userAccountCollection, logOnUser);
            availableUserList.AddRange(userAccountCollection);

            // ユニット管理者の場合、取得した子ユーザーアカウントにログオンしているユーザーは入っていないため、ここで加算する
            availableUserList.Add(logOnUser);

            return availableUserList;
        }
    }
}

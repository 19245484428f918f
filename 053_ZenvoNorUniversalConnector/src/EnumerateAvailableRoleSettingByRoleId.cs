/*
 * Reads the role and narrows the users that RoleUtility.GetAllUserAccountList returns for it with
 * GetAvailableUserAccountList. It replaces their passwords through UserManagement.ReplacePassword
 * and then filters them by the caller's authority. A system administrator gets every remaining
 * user, while other callers get their child users plus themselves when present. Everything runs in
 * one transaction, and each user is paired with the role as a RoleSetting.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 指定したロールを適用可能なユーザー情報とロール情報の組み合わせを取得する
    /// </summary>
    class EnumerateAvailableRoleSettingByRoleId : OperationContract<IEnumerable<RoleSetting>>
    {
        /// <summary>
        /// The constructor and InvokeImpl share this key for the role ID in ParameterList.
        /// </summary>
        private const string KEY_ROLEID = "roleId";

        private string culture;

        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.UnitAdministrator;
            }
        }

        /// <summary>
        /// 指定したロールを適用可能なユーザー情報とロール情報の組み合わせを取得する
        /// </summary>
        /// <param name="roleId">適用したいロールのID。</param>
        /// <param name="culture">ロール、ポリシーの名称変換用。</param>
        public EnumerateAvailableRoleSettingByRoleId(Guid roleId, string culture)
        {
            ParameterList[KEY_ROLEID] = roleId;
            this.culture = culture;
        }

        /// <summary>
        /// 指定したロールを適用可能なユーザー情報とロール情報の組み合わせを取得する
        /// </summary>
        protected override IEnumerable<RoleSetting> InvokeImpl()
        {
            List<RoleSetting> roleSettings = new List<RoleSetting>();

            // ログオンユーザ情報
            // システム権限なし または ユニット権限なし
            UserAccount logOnUser = UserManagement.GetLogOnUser();
            if (null == logOnUser)
            {
                return roleSettings;
            }

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Guid roleId = (Guid)ParameterList[KEY_ROLEID];
                Model.Role role = RoleUtility.GetRole(session, roleId);
                var unconnectedUserList = GetUnconnectedUserList(session, role);

                foreach (var user in unconnectedUserList)
                {
                    // Passwords are replaced before the authority filter runs, so every account
                    // that is returned already carries the replaced value.
                    user.Password = UserManagement.ReplacePassword(user.Password);
                }

                var availableUserList = GetAvailableUserAccountList(session, unconnectedUserList, logOnUser);
                foreach (UserAccount user in availableUserList)
                {
                    // Each RoleSetting pairs the same role object with one user; when no users are
                    // available, the result is empty.
                    roleSettings.Add(RoleUtility.ConstructRoleSetting(role, user, this.culture));
                }
            }

            return roleSettings;
        }

        /// <summary>
        /// ユーザーと未接続なアカウント情報を返す
        /// </summary>
        private List<UserAccount> GetUnconnectedUserList(Transaction session, Model.Role role)
        {
            // Both RoleUtility calls use the caller's open session, so they share the transaction
            // in which the role was read.
            var allUserAccounts = RoleUtility.GetAllUserAccountList(session, role, UserType.User);
            return RoleUtility.GetAvailableUserAccountList(session, allUserAccounts, UserType.User);
        }

        /// <summary>
        /// 未接続なユーザー情報が
        /// システム権限 or ユニット権限かで処理を分ける
        /// </summary>
        private List<UserAccount> GetAvailableUserAccountList(Transaction session, List<UserAccount> unconnectedUserList, UserAccount logOnUser)
        {
            if (UserAccountType.SystemAdministrator == logOnUser.Authority)
            {
                // The unconnected list itself is returned, not a copy.
                return unconnectedUserList;
            }

            var availableUsers = new List<UserAccount>();

            UserAccountCollection collection = new UserAccountCollection();
            // GetChildUser works on the unconnected list relative to the logged-on user, so only
            // children that are still unconnected can appear.
            UserManagement.GetChildUser(unconnectedUserList, collection, logOnUser);
            availableUsers.AddRange(collection);

            // ユニット権限の場合、子ユーザーからログオンユーザーを除去しているため、ここで加算しておく
            var logOn = unconnectedUserList.Find(user => user.Identifier == logOnUser.Identifier);
            if (null != logOn)
            {
                // The logged-on user object is appended instead of the match found in the list, so
                // its password is replaced here separately.
                logOnUser.Password = UserManagement.ReplacePassword(logOnUser.Password);
                availableUsers.Add(logOnUser);
            }

            return availableUsers;
        }
    }
}

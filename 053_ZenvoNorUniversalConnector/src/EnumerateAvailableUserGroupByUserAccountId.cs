/*
 * Resolves one user account and converts the user groups it can still be connected to into
 * UserGroup objects. The account lookup and both RoleUtility list calls share one transaction; the
 * conversion with RoleUtility.ConstructUserGroup runs after that transaction is disposed. With no
 * logged-on user, the result is an empty list.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 指定したユーザアカウントを接続可能なユーザグループの情報を取得する。
    /// </summary>
    class EnumerateAvailableUserGroupByUserAccountId : OperationContract<IEnumerable<UserGroup>>
    {
        /// <summary>
        /// The constructor and InvokeImpl share this key for the account ID in ParameterList.
        /// </summary>
        private const string KEY_USERACCOUNT = "userAccountIdKey";

        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.UnitAdministrator;
            }
        }

        protected override bool CheckRolePermission
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 指定したユーザアカウントを接続可能なユーザグループの情報を取得する。
        /// </summary>
        /// <param name="userAccountId">ユーザアカウントの一意の識別子。</param>
        public EnumerateAvailableUserGroupByUserAccountId(Guid userAccountId)
        {
            ParameterList[KEY_USERACCOUNT] = userAccountId;
        }

        protected override IEnumerable<UserGroup> InvokeImpl()
        {
            if (null == UserManagement.GetLogOnUser())
            {
                return new List<UserGroup>();
            }

            Guid userAccountId = (Guid)ParameterList[KEY_USERACCOUNT];
            List<UserAccount> availableUserAccountList = null;
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                UserAccount userAccount = RoleUtility.GetUserAccount(session, userAccountId);

                // Here GetAllUserAccountList is given the user account rather than a role, and it
                // is asked for UserType.UserGroup entries.
                var allUserAccountList = RoleUtility.GetAllUserAccountList(session, userAccount, UserType.UserGroup);
                availableUserAccountList = RoleUtility.GetAvailableUserAccountList(session, allUserAccountList, UserType.UserGroup);
            }

            var userGroupList = new List<UserGroup>();
            // Uses the single-argument ConstructUserGroup, so no culture is applied; an empty
            // available list yields an empty result.
            availableUserAccountList.ForEach((userGroup) => userGroupList.Add(RoleUtility.ConstructUserGroup(userGroup)));

            return userGroupList;
        }
    }
}

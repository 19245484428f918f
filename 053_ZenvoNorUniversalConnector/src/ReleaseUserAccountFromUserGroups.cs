/*
 * Removes one user account from a set of user groups, for admins with role permission. With no
 * logon user, InvokeImpl returns null without acting. Otherwise it reads the user and the groups
 * in one transaction and passes them to DisconnectUser. DisconnectUser opens a second transaction
 * that disconnects the user from those groups, confirms user accounts and commits. Every path
 * returns null.
 */
using System;
using System.Collections.Generic;
using Model = ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;

namespace ZenvoNor.UniversalConnector
{
    internal class ReleaseUserAccountFromUserGroups : OperationContract<Object>
    {
        private const String UserAccountIdKey = "userAccountIdKey";
        private const String UserGroupIdListKey = "userGroupIdListKey";

        private IEnumerable<Guid> userGroupIds;

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Admin; }
        }

        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        public ReleaseUserAccountFromUserGroups(Guid userAccountId, Guid[] userGroupIdList)
        {
            ParameterList[UserAccountIdKey] = userAccountId;
            // The group ids are kept in userGroupIds, which InvokeImpl reads instead of
            // ParameterList.
            ParameterList[UserGroupIdListKey] = this.userGroupIds = userGroupIdList;
        }

        protected override Object InvokeImpl()
        {
            //ログオンユーザが、OperationOwnerが空
            //ならば、ログオンしていない。または、自然ログオフされている
            //後処理はないのでnullで返す
            Model.UserAccount logOnUser = UserManagement.GetLogOnUser();
            if (logOnUser == null)
            {
                return null;
            }

            Guid userAccountId = (Guid)ParameterList[UserAccountIdKey];
            Model.UserAccount userAccount;
            List<Model.UserAccount> userGroupList = null;

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                userAccount = RoleUtility.GetUserAccount(session, userAccountId);
                userGroupList = RoleUtility.GetUserGroupList(session, this.userGroupIds);
            }

            // This runs after the read transaction is disposed and works on the objects that
            // transaction loaded.
            DisconnectUser(userAccount, userGroupList);

            return null;
        }

        private void DisconnectUser(Model.UserAccount user, List<Model.UserAccount> userGroupList)
        {
            // The disconnect, the confirmation and Commit all use one session, with Commit last.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.UserAccount userAccountDao = session.GetDao<Dao.UserAccount>();
                userAccountDao.DisconnectToUser(user, userGroupList);
                RoleUtility.ConfirmUserAccount(session);
                session.Commit();
            }
        }
    }
}

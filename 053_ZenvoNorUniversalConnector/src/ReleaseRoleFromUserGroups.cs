/*
 * Detaches one role from a set of user groups, for admins with role permission. With no logon user
 * it returns null at once. Otherwise a first transaction resolves the role, the groups and the
 * relations linking them. A second transaction deletes those relations, confirms through the user
 * account DAO and commits. Every path returns null.
 */
using System;
using System.Collections.Generic;
using Model = ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;

namespace ZenvoNor.UniversalConnector
{
    internal class ReleaseRoleFromUserGroups : OperationContract<Object>
    {
        private const String KEY_ROLEID = "roleIdKey";
        private const String KEY_USERGROUPIDLIST = "userGroupIdListKey";

        private IEnumerable<Guid> userGroupIds;

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Admin; }
        }

        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        public ReleaseRoleFromUserGroups(Guid roleId, Guid[] userGroupIdList)
        {
            ParameterList[KEY_ROLEID] = roleId;
            // The group ids are stored both in ParameterList and in userGroupIds, and InvokeImpl
            // uses the field.
            ParameterList[KEY_USERGROUPIDLIST] = this.userGroupIds = userGroupIdList;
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

            Guid roleId = (Guid)ParameterList[KEY_ROLEID];

            List<Model.RoleRelation> roleRelationList = null;

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // ロールとユーザグループから関連情報を取得
                Model.Role role = RoleUtility.GetRole(session, roleId);
                // Groups come back as UserAccount objects, so the same relation lookup that serves
                // users also serves groups.
                List<Model.UserAccount> userGroups = RoleUtility.GetUserGroupList(session, this.userGroupIds);
                roleRelationList = RoleUtility.GetRoleRelationList(session, role, userGroups);
            }

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // The relations deleted here are the ones read by the earlier, already closed
                // transaction.
                RoleUtility.DeleteRoleRelation(session, roleRelationList);

                Dao.UserAccount userAccountDao = session.GetDao<Dao.UserAccount>();
                // Confirm is called directly on the user account DAO of this session, before
                // Commit.
                userAccountDao.Confirm();
                session.Commit();
            }

            return null;
        }
    }
}

/*
 * Detaches one role from a set of user accounts, for admins with role permission. When no one is
 * logged on, InvokeImpl does nothing and returns null. Otherwise a first transaction reads the
 * role, the users and the relations between them. A second transaction deletes those relations,
 * confirms user accounts and commits. Every path returns null.
 */
using System;
using System.Collections.Generic;
using Model = ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;

namespace ZenvoNor.UniversalConnector
{
    internal class ReleaseRoleFromUserAccounts : OperationContract<Object>
    {
        private const String KEY_ROLEID = "roleIdKey";
        private const String KEY_USERIDLIST = "userIdListKey";

        private IEnumerable<Guid> userIds;

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Admin; }
        }

        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        public ReleaseRoleFromUserAccounts(Guid roleId, Guid[] userIdList)
        {
            ParameterList[KEY_ROLEID] = roleId;
            // The id array is kept both in ParameterList and in userIds, and InvokeImpl reads it
            // from the field.
            ParameterList[KEY_USERIDLIST] = this.userIds = userIdList;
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
                // ロールとユーザから関連情報を取得
                Model.Role role = RoleUtility.GetRole(session, roleId);
                List<Model.UserAccount> users = RoleUtility.GetUserList(session, this.userIds);
                roleRelationList = RoleUtility.GetRoleRelationList(session, role, users);
            }

            // Deletion runs in a separate transaction from the read, so it acts on the relations
            // found when the first transaction ran.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                RoleUtility.DeleteRoleRelation(session, roleRelationList);

                Dao.UserAccount userAccountDao = session.GetDao<Dao.UserAccount>();
                RoleUtility.ConfirmUserAccount(session);
                session.Commit();
            }

            return null;
        }
    }
}

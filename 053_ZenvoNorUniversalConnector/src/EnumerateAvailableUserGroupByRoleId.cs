/*
 * Reads the role and narrows the groups from RoleUtility.GetAllUserAccountList with
 * GetAvailableUserAccountList, all in one transaction. Each remaining group is then converted with
 * ConstructUserGroupWithRoleSetting after the transaction is disposed. This operation makes no
 * logged-on user check and passes no culture.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 指定したロールを適用可能なユーザグループ情報とロール情報の組み合わせを取得する。
    /// </summary>
    class EnumerateAvailableUserGroupByRoleId : OperationContract<IEnumerable<UserGroup>>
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

        protected override bool CheckRolePermission
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 指定したロールを適用可能なユーザグループ情報とロール情報の組み合わせを取得する。
        /// </summary>
        /// <param name="roleId">適用したいロールの一意の識別子。</param>
        public EnumerateAvailableUserGroupByRoleId(Guid roleId)
        {
            ParameterList[KEY_ROLEID] = roleId;
        }

        protected override IEnumerable<UserGroup> InvokeImpl()
        {
            Guid roleId = (Guid)ParameterList[KEY_ROLEID];
            List<UserAccount> availableUserAccountList = null;
            ZenvoNor.Model.Role role = null;

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                role = RoleUtility.GetRole(session, roleId);
                var allUserAccountList = RoleUtility.GetAllUserAccountList(session, role, UserType.UserGroup);
                availableUserAccountList = RoleUtility.GetAvailableUserAccountList(session, allUserAccountList, UserType.UserGroup);
            }

            var userGroupList = new List<UserGroup>();
            // This overload takes no culture argument. One UserGroup is added per available
            // account, in list order.
            availableUserAccountList.ForEach((userGroup) => userGroupList.Add(RoleUtility.ConstructUserGroupWithRoleSetting(role, userGroup)));

            return userGroupList;
        }
    }
}

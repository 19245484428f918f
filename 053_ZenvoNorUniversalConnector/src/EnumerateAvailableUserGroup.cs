/*
 * Lists every user group as a UserGroup, optionally combined with one role's setting. InvokeImpl
 * reads the role, when its ID is not Guid.Empty, and all UserType.UserGroup accounts in one
 * transaction. ConstructUserGroup converts each account after the transaction is disposed. It uses
 * RoleUtility.ConstructUserGroupWithRoleSetting when a role was found and
 * RoleUtility.ConstructUserGroup otherwise.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    class EnumerateAvailableUserGroup : OperationContract<IEnumerable<UserGroup>>
    {
        private System.Guid roleId;

        private string culture;

        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.UnitAdministrator;
            }
        }

        public EnumerateAvailableUserGroup(System.Guid roleId, string culture)
        {
            this.roleId = roleId;
            this.culture = culture;
        }
        protected override IEnumerable<UserGroup> InvokeImpl()
        {
            Model.Role role = null;
            List<UserAccount> allUserGroup = null;
            // DB情報取得
            using (var transaction = Cmdb.Default.GetTransaction())
            {
                // Guid.Empty leaves role null, which makes ConstructUserGroup use the plain
                // conversion for every group.
                if (roleId != Guid.Empty)
                {
                    role = RoleUtility.GetRole(transaction, roleId);
                }

                var userAccountDao = transaction.GetDao<Dao.UserAccount>();
                allUserGroup = new System.Collections.Generic.List<UserAccount>(userAccountDao.Enumerate(UserType.UserGroup));
            }
            
            return ConstructUserGroup(role, allUserGroup);
        }

        private List<UserGroup> ConstructUserGroup(Model.Role role, List<UserAccount> allGroupList)
        {
            List<UserGroup> retUserGroupWithRoleSettingClasses = new System.Collections.Generic.List<UserGroup>();

            foreach (UserAccount userAccount in allGroupList)
            {
                UserGroup userGroup;
                // The branch is chosen inside the loop but depends only on role, so all groups in
                // one call take the same branch.
                if (null == role)
                {
                    userGroup = RoleUtility.ConstructUserGroup(userAccount, this.culture);
                }
                else
                {
                    userGroup = RoleUtility.ConstructUserGroupWithRoleSetting(role, userAccount, this.culture);
                }
                retUserGroupWithRoleSettingClasses.Add(userGroup);
            }

            // Holds one entry per group, in the order the DAO enumerated them; no groups yields an
            // empty list.
            return retUserGroupWithRoleSettingClasses;
        }
    }
}

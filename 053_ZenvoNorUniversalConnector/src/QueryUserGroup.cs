/*
 * Builds the user group view for one group id, with its role settings localized to the given
 * culture, gated by the "updateusergroup" privilege on the system resource. Inside one transaction
 * the group is read and turned into a UserGroup. If the logon user is not an admin, the owned-user
 * list is cut down to the users that caller may list. After the transaction, each remaining owned
 * user is replaced by a copy with its authority merged in.
 */
using System;
using System.Collections.Generic;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;

namespace ZenvoNor.UniversalConnector
{
    internal class QueryUserGroup : OperationContract<UserGroup>
    {
        private const String KEY_USERGROUPID = "userGroupIdKey";

        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        protected override List<Guid> TargetResourceIdList
        {
            get { return new List<Guid>() { RoleUtility.TARGET_SYSTEM_ID }; }
        }

        protected override String PrivilegeKeyword
        {
            get { return "updateusergroup"; }
        }

        /// <summary>
        /// The default "ja" is always overwritten by the constructor, so a null culture passed in
        /// replaces it.
        /// </summary>
        private String culture = "ja";

        public QueryUserGroup(Guid userGroupId, String culture)
        {
            ParameterList[KEY_USERGROUPID] = userGroupId;
            this.culture = culture;
        }

        protected override UserGroup InvokeImpl()
        {
            Guid userGroupId = (Guid)ParameterList[KEY_USERGROUPID];

            UserGroup retVal;
            Model.UserAccount userGroup = new Model.UserAccount();

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                userGroup = RoleUtility.GetUserAccount(session, userGroupId);
                retVal = RoleUtility.ConstructUserGroupWithRoleSetting(session, userGroup, culture);

                Model.UserAccount logOnUser = UserManagement.GetLogOnUser();
                // Admins see every owned user; any other logon user gets only the filtered list.
                if (logOnUser.Authority != UserAccountType.Admin)
                {
                    retVal.OwnedUsers = RoleUtility.GetListableUserList(
                        session, new List<Model.UserAccount>(retVal.OwnedUsers), logOnUser).ToArray();
                }
            }

            // This runs after the transaction closes and writes each merged account back into the
            // same array slot.
            for (int i = 0; i < retVal.OwnedUsers.Length; ++i)
            {
                retVal.OwnedUsers[i] = RoleUtility.MergeUserAuthority(retVal.OwnedUsers[i]);
            }

            return retVal;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using DaoRoleRelation = ZenvoNor.ConfigurationManagement.Dao.RoleRelation;
using DaoUserAccount = ZenvoNor.ConfigurationManagement.Dao.UserAccount;


namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Update User Account Attribute (without the update of status).
    /// </summary>
    internal class UpdateUserAccountSetting : OperationContract<object>
    {
        /// <summary>
        /// The key to UserAccount of input.
        /// </summary>
        private const string KEY_USER = "user";

        /// <summary>
        /// Permitted limit of processing.
        /// </summary>
        protected override UserAccountType Authority
        {
            // Only a system administrator may run this operation.
            get { return UserAccountType.SystemAdministrator; }
        }

        /// <summary>
        /// Does it issue an Event?
        /// </summary>
        protected override bool UseEvent
        {
            get { return true; }
        }

        /// <summary>
        /// Do you author evidence?
        /// </summary>
        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        /// <summary>
        /// Resource list target of the Role.
        /// </summary>
        protected override List<Guid> TargetResourceIdList
        {
            get { return new List<Guid>() { RoleUtility.TARGET_SYSTEM_ID }; }
        }

        /// <summary>
        /// Name of Privilege.
        /// </summary>
        protected override string PrivilegeKeyword
        {
            get { return "updateuseraccount"; }
        }

        /// <summary>
        /// UserAccount.
        /// </summary>
        private UserAccount user = new UserAccount();

        /// <summary>
        /// Password is updated or not.
        /// </summary>
        private bool updatePassword;

        /// <summary>
        /// Group's ID.
        /// </summary>
        private Guid[] groupIds;

        /// <summary>
        /// Setting of Role.
        /// </summary>
        private RoleSetting[] roleSettings;

        /// <summary>
        /// The UpdateUserAccountSetting class constructor.
        /// </summary>
        /// <param name="userAccount">UserAccount.</param>
        /// <param name="updatePassword">Password is updated or not.</param>
        /// <param name="groupIds">ID of Group.</param>
        /// <param name="roleSettings">Setting of Role.</param>
        public UpdateUserAccountSetting(UserAccount userAccount,
                                        bool updatePassword,
                                        Guid[] groupIds,
                                        RoleSetting[] roleSettings)
        {
            ParameterList[UpdateUserAccountSetting.KEY_USER] = userAccount;
            this.updatePassword = updatePassword;
            this.groupIds = groupIds;
            this.roleSettings = roleSettings;
        }

        /// <summary>
        /// Verify the obstacle argument.
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            this.user = (UserAccount)this.ParameterList[KEY_USER];

            // The name must be 1 to 32 characters long with none of " * + , / : ; < = > ? [ \ ] |,
            // so the name "a/b" is rejected. A null name makes Regex.Match throw
            // ArgumentNullException.
            Regex regex = new Regex(
                @"^[^""*+,/:;<=>?\[\\\]|]{1,32}$");

            if (!regex.Match(user.Name).Success)
            {
                // message : The item which does not exist, a wrong value or a null value in a parameter was specified. It does specify in the item '{0}' in the parameter.
                throw new ArgumentException(string.Format(
                                                CultureInfo.CurrentCulture,
                                                Resource.ArgumentExceptionMessage,
                                                "UserName"));
            }

            if (updatePassword)
            {
                // The password is checked only when it is being changed, so on other updates it
                // may be empty.
                Utility.ValidateUserPasswod(this.user.Password);
            }
        }

        /// <summary>
        /// To change the UserAccount attribute (without the update of status).
        /// </summary>
        protected override object InvokeImpl()
        {
            lock (typeof(UniversalConnectorServer))
            {
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    // Combine this from other.
                    List<System.Guid> roleIds = new List<Guid>();
                    // A null roleSettings array throws here, even though ConnectRoles allows it.
                    foreach (RoleSetting roleSetting in this.roleSettings)
                    {
                        roleIds.Add(roleSetting.Role.Identifier);
                    }

                    // Only in System Roles all(None), I verify whether it is specified.
                    if (!RoleUtility.HasOnlyOneForAllRole(roleIds.ToArray()))
                    {
                        // The user may be given at most one role for all resources.
                        throw new ArgumentException(Resource.FailedAddUserAccount);
                    }

                    // Groups and roles are always removed before being added again, so the new
                    // lists replace the old ones completely, and an empty or null list leaves the
                    // user with none.
                    this.UpdateUserAccount(session);
                    this.DisconnectGroups(session);
                    this.DisconnectRoles(session);
                    this.ConnectGroups(session);
                    this.ConnectRoles(session);

                    // This runs after the changes and before the commit, so a failure here rolls
                    // back the whole update.
                    RoleUtility.ConfirmUserAccount(session);

                    session.Commit();
                }
            }

            this.InformationLog(
                EventHistoryLevel.Middle,
                string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.UpdateUserAccount,
                    this.EventData.EventHistory != null ? this.EventData.EventHistory.TargetInformation : string.Empty,
                    this.user.Name));

            // The cutting rerating for us who was renewed in the log.
            if (this.updatePassword)
            {
                var operationUser = UserManagement.GetLogOnUser();
                if (operationUser != null)
                {
                    // The new password is never written to the log; only the fact that it was
                    // changed is recorded.
                    Logger.DebugLogging(
                        DLevel.DETAIL,
                        string.Format(
                            CultureInfo.CurrentCulture,
                            "USER {0} updated user password on USER {1}.",
                            operationUser.Name,
                            this.user.Name));
                }
            }

            return null;
        }


        /// <summary>
        /// To change UserAccount.
        /// </summary>
        private void UpdateUserAccount(Transaction session)
        {
            // The account is reserved for the whole read-modify-write sequence.
            using (ReserveResource reserver =
                new ReserveResource(new ModelBase[] { this.user }))
            {
                UserAccount targetUser;
                try
                {
                    targetUser = RoleUtility.GetUserAccount(session, this.user.Identifier);
                }
                catch
                {
                    // Assume that the error is generated by UserAccount deleted erroneously.
                    // message : It attempted access to this function after the target user was deleted because it had no use in Guest.
                    throw new ArgumentException(
                                  string.Format(
                                      CultureInfo.CurrentCulture,
                                      Resource.ExecuteExceptionMessageAccountMayBeDeleted));
                }

                if (updatePassword)
                {
                    // The password is stored encoded, and the update below writes the password
                    // column only when updatePassword is true.
                    targetUser.Password = Encoding.Encode(this.user.Password);
                }

                if (targetUser.CertificationType != user.CertificationType)
                {
                    // The certification date is cleared when the certification type changes, so a
                    // date from the old type is not kept.
                    targetUser.CertificatedDate = null;
                }

                // Only these fields are copied from the request; the name and the status stay as
                // they are in the database.
                targetUser.Description = this.user.Description;
                targetUser.CertificationType = this.user.CertificationType;
                targetUser.EmailAddress = this.user.EmailAddress;

                DaoUserAccount dao = session.GetDao<DaoUserAccount>();
                // Update in DB.
                dao.Update(targetUser, this.updatePassword);
            }
        }


        /// <summary>
        /// To cancel relation of Group.
        /// </summary>
        private void DisconnectGroups(Transaction session)
        {
            // Get DaoUserAccount.
            DaoUserAccount userDao = session.GetDao<DaoUserAccount>();

            // Acquire the group to which a user belongs.
            List<UserAccount> oldGroupList
                = new List<UserAccount>(userDao.EnumerateUserGroup(user));

            // Connection Group is cut off.
            if (oldGroupList.Count > 0)
            {
                userDao.DisconnectToUser(user, oldGroupList);
            }
        }


        /// <summary>
        /// To cancel relation of Role.
        /// </summary>
        private void DisconnectRoles(Transaction session)
        {
            // Get DaoRoleRelation.
            DaoRoleRelation roleRelationDao = session.GetDao<DaoRoleRelation>();

            // Relation of Role processed by a user is acquired.
            foreach (RoleRelation relation in roleRelationDao.Enumerate())
            {
                // The user informed with parameter, but it considers the thing.
                if (relation.UserAccountId == user.Identifier)
                {
                    // Every relation in the database is enumerated and then filtered in memory,
                    // and all of this user's relations are removed whoever granted them.
                    roleRelationDao.Delete(relation);
                }
            }
        }

        /// <summary>
        /// Add it to Group.
        /// </summary>
        private void ConnectGroups(Transaction session)
        {
            // There is no authority setup,
            // I make pass.
            if (this.groupIds == null || this.groupIds.Length <= 0)
            {
                return;
            }

            // add Group.
            List<UserAccount> nweGroupList = RoleUtility.GetUserGroupList(session, this.groupIds);
            // Group IDs that do not resolve to groups are dropped, and when none resolve no
            // connection is made.
            if (nweGroupList.Count > 0)
            {
                DaoUserAccount userDao = session.GetDao<DaoUserAccount>();
                // Add it to Group.
                userDao.ConnectToUser(user, nweGroupList);
            }
        }

        /// <summary>
        /// To add Role.
        /// </summary>
        private void ConnectRoles(Transaction session)
        {
            // There is no authority setup,
            // I make pass.
            if (roleSettings == null || roleSettings.Length <= 0)
            {
                return;
            }

            // RoleSetting is inspected, and acquire object which can be processed by a user.
            List<RoleSetting> roleSettingList =
                RoleUtility.GetAvailableRoleSetting(session, roleSettings);

            DaoRoleRelation roleRelationDao = session.GetDao<DaoRoleRelation>();
            // Rebuild RoleRelation.
            foreach (RoleSetting roleSetting in roleSettingList)
            {
                // RoleRelation of intelligence level is generated and added in RoleSetting.
                RoleRelation newRoleRelation =
                    RoleUtility.ConstructRoleRelation(session, roleSetting);
                // This mirrors the rebuild in UpdateRole: each relation is created, and a
                // virtualization target also gets its system relation when one can be built.
                roleRelationDao.Create(newRoleRelation);

                // Let's append a virtualization apparatus close System role.
                if ((newRoleRelation.TargetType == "vmsmanager")
                    || (newRoleRelation.TargetType == "vmsmachine"))
                {
                    RoleRelation vmsRoleRelation
                        = RoleUtility.ConstructVmsRoleRelation(session, newRoleRelation);
                    if (vmsRoleRelation != null)
                    {
                        roleRelationDao.Create(vmsRoleRelation);
                    }
                }
            }
        }
    }
}

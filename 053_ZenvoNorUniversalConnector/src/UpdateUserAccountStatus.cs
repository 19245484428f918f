using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using DaoUserAccount = ZenvoNor.ConfigurationManagement.Dao.UserAccount;
using ZenvoNor.Model;


namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Update User Account Status.
    /// </summary>
    internal class UpdateUserAccountStatus : OperationContract<object>
    {
        /// <summary>
        /// Key of a list of IDs of parameter sheet.
        /// </summary>
        private const string UserIdsKey = "userIdsKey";

        /// <summary>
        /// Processing Authority.
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.SystemAdministrator; }
        }

        /// <summary>
        /// Do you author evidence?
        /// </summary>
        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        /// <summary>
        /// Is the Event needed?
        /// </summary>
        protected override bool UseEvent
        {
            get { return true; }
        }

        /// <summary>
        /// The UpdateUserAccountStatus class constructor.
        /// </summary>
        /// <param name="userIds">ID of the User.</param>
        public UpdateUserAccountStatus(List<Guid> userIds)
        {
            // Each ID listed here has its status toggled; the list does not state whether the
            // account is to be enabled or disabled.
            ParameterList[UserIdsKey] = userIds;
        }

        /// <summary>
        /// Change processing of the UserAccount status realized.
        /// </summary>
        protected override object InvokeImpl()
        {
            // Take the ID of UserAccount.
            List<System.Guid> userIds =
                (List<System.Guid>)ParameterList[UserIdsKey];

            // Take the ID of the logon user.
            UserAccount loginUser = UserManagement.GetLogOnUser();
            // Cannot update operation person himself.
            if (userIds.Contains(loginUser.Identifier))
            {
                // An administrator cannot toggle their own account, which prevents them from
                // locking themselves out; the whole batch is refused before the lock is taken.
                throw new Exception(string.Format(
                    CultureInfo.InvariantCulture,
                    Resource.ExecuteExceptionDisableLoginUser));
            }

            lock (typeof(UniversalConnectorServer))
            {
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    // Get DaoUserAccount.
                    DaoUserAccount userAccountDao
                        = session.GetDao<Dao.UserAccount>();

                    UserAccount user = new UserAccount();
                    String logStr = String.Empty;
                    foreach (Guid userId in userIds)
                    {
                        // IDs that do not exist are skipped without an error.
                        user = userAccountDao.Read(userId);
                        if (user != null)
                        {
                            this.UpdateUserAccount(user);
                            // Update in DB.
                            userAccountDao.Update(user);

                            logStr = string.Format(
                                Resource.ChangeUserAccountStatus,
                                loginUser.Name,
                                user.Name,
                                user.Disabled ? Resource.Disable : Resource.Enable);
                            // Details is expressed to the log.
                            Logger.DebugLogging(DLevel.DETAIL, logStr);
                            // Event is issued.
                            InformationLog(EventHistoryLevel.Middle, logStr);
                        }
                    }

                    // This runs after all the toggles, so the whole batch commits or fails
                    // together.
                    RoleUtility.ConfirmUserAccount(session);

                    // Save in DB.
                    session.Commit();
                }
            }

            return null;
        }

        /// <summary>
        /// The state of UserAccount, changes it.
        /// </summary>
        private void UpdateUserAccount(UserAccount user)
        {
            // Validate if it is "Disabling" so far.
            if (!user.Disabled)
            {
                // "StopByAdminisrator".
                user.DisabledType = UserDisabledType.StopByAdminisrator;
            }
            else
            {
                // If successive failure numbers of times of login authority.
                if (user.DisabledType == UserDisabledType.StopByFailure)
                {
                    // Successive failure numbers of times of login authority cancel it.
                    user.InvalidLoginAttempts = 0;
                }

                // "NotDisable" it does.
                user.DisabledType = UserDisabledType.Active;
            }

            // We reverse Validate after change.
            user.Disabled = !user.Disabled;
        }
    }
}

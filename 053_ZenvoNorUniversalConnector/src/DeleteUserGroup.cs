/*
 * Deletes a set of user groups in two transactions while holding a process-wide lock on the
 * UniversalConnectorServer type. GetDeleteUserGroup resolves the constructor's IDs to accounts in
 * a first transaction, and the identifiers of those accounts are reserved with LockResource.
 * DeleteUserGroups then resolves those identifiers again in a second transaction, deletes the
 * groups, calls RoleUtility.ConfirmUserAccount and commits. The non-empty group names are written
 * to the event history at Warning level afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    using Reservation = ZenvoNor.Model.Reservation;
    internal class DeleteUserGroup : OperationContract<object>
    {
        /// <summary>
        /// ParameterList key for the ID array. The same array is also kept in userGroupIdList, and
        /// that field is what InvokeImpl actually reads.
        /// </summary>
        private const string KEY_USERGROUPID = "userGroupIdListKey";

        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.SystemAdministrator;
            }
        }

        protected override bool UseEvent
        {
            get
            {
                return true;
            }
        }

        protected override bool CheckRolePermission
        {
            get
            {
                return true;
            }
        }

        protected override List<Guid> TargetResourceIdList
        {
            get
            {
                return new System.Collections.Generic.List<System.Guid> { RoleUtility.TARGET_SYSTEM_ID };
            }
        }

        /// <summary>
        /// Set only by the constructor and passed straight to RoleUtility.GetUserGroupList in
        /// GetDeleteUserGroup.
        /// </summary>
        IEnumerable<System.Guid> userGroupIdList;

        /// <summary>
        /// UserGroupを削除する。
        /// </summary>
        /// <param name="userGroupIds">ユーザグループの識別情報。</param>
        public DeleteUserGroup(System.Guid[] userGroupIds)
        {
            ParameterList[KEY_USERGROUPID] = userGroupIdList = userGroupIds;
        }

        protected override object InvokeImpl()
        {
            List<string> userGroupNameList = new List<string>();

            lock (typeof(UniversalConnectorServer))
            {
                List<Guid> deleteUserGroupId = new List<Guid>();
                foreach (UserAccount userGroup in GetDeleteUserGroup())
                {
                    deleteUserGroupId.Add(userGroup.Identifier);

                    // Groups with a null or empty name are still deleted, but they are left out of
                    // the logged name list.
                    if (!string.IsNullOrEmpty(userGroup.Name))
                    {
                        userGroupNameList.Add(userGroup.Name);
                    }
                }

                //ロック
                //ユーザ削除の処理に時間がかかるため、予約する
                Reservation[] locks = LockResource(deleteUserGroupId.ToArray());

                try
                {
                    // The IDs, not the accounts read earlier, are passed on, so the deletion works
                    // on a fresh read in its own transaction.
                    DeleteUserGroups(deleteUserGroupId);
                }
                finally
                {
                    // Released in finally so that the reservation does not outlive a failed delete
                    // or commit.
                    UnlockResource(locks);
                }
                
            }

            // Logged after the lock is released. When no groups were resolved, the message is
            // still written, with an empty name list.
            InformationLog(EventHistoryLevel.Warning,
                           string.Format(CultureInfo.CurrentCulture,
                                         Resource.DeleteUserGroup,
                                         null != EventData.EventHistory ? EventData.EventHistory.TargetInformation : "",
                                         string.Join(",", userGroupNameList.ToArray())));

            return null;
        }

        private List<UserAccount> GetDeleteUserGroup()
        {
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // The transaction is disposed as soon as the list is returned; afterwards the
                // accounts are used only for their Identifier and Name.
                var userAccountList = RoleUtility.GetUserGroupList(session, userGroupIdList);

                return userAccountList;
            }
        }

        private void DeleteUserGroups(List<Guid> deleteUserGroupId)
        {
            List<UserAccount> deleteUserGroup;

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // Because the groups are read again by ID after the reservation, only groups that
                // GetUserGroupList still returns are deleted.
                deleteUserGroup = RoleUtility.GetUserGroupList(session, deleteUserGroupId);

                Dao.UserAccount userAccountDao = session.GetDao<Dao.UserAccount>();
                deleteUserGroup.ForEach(userGroup => userAccountDao.Delete(userGroup));

                // Called on the same session before Commit, so anything it writes is committed
                // together with the deletions.
                RoleUtility.ConfirmUserAccount(session);

                session.Commit();
            }
        }
    }
}

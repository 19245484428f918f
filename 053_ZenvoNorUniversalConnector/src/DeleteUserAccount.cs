/*
 * Deletes one user account and every child user found for it, inside one CMDB transaction held
 * under a process-wide lock on the UniversalConnectorServer type. InvokeImpl reads the target and
 * refuses the request when the target is the logged-on user or when the logged-on user is among
 * its children. It then collects the IDs and names, reserves them with LockResource, deletes each
 * account still present, calls RoleUtility.ConfirmUserAccount and commits. After the lock is
 * released, the collected names go to the event history and the debug log, and the policy graph
 * setting is refreshed.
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
    internal class DeleteUserAccount : OperationContract<object>
    {
        /// <summary>
        /// The constructor stores the target ID in ParameterList under this key and InvokeImpl
        /// reads it back, so both sides must use the same key.
        /// </summary>
        private const string UserIdKey = "userId";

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
        /// UserAccountの削除
        /// </summary>
        /// <param name="userId">UserAccountの一意の識別子。</param>
        public DeleteUserAccount(Guid userId)
        {
            ParameterList[UserIdKey] = userId;
        }

        /// <summary>
        /// DeleteUserAccountクラスの実装メソッド
        /// UserAccountの削除
        /// </summary>
        protected override object InvokeImpl()
        {
            // The unboxing cast assumes the constructor stored a Guid under this key; a value of
            // any other type throws InvalidCastException.
            Guid userId = (Guid)ParameterList[UserIdKey];
            // Read before the lock is taken; it serves both self-delete checks and the debug log
            // message.
            UserAccount logOnUser = UserManagement.GetLogOnUser();

            // Declared outside the lock and the transaction so that the names of the deleted
            // accounts are still available for logging after both are released.
            List<string> deleteUserList = new List<string>();

            // Locking on the type object serializes this deletion with any other code in this
            // process that locks the same type.
            lock (typeof(UniversalConnectorServer))
            {
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    Reservation[] locks = null;
                    List<Guid> deleteUserIds = new List<Guid>();

                    Dao.UserAccount userDao = session.GetDao<Dao.UserAccount>();

                    // 論理削除ユーザを取得
                    UserAccount user = userDao.Read(userId);

                    // 削除対象が消えていた場合は何もしない
                    if (null == user)
                    {
                        var msg = "Specified user is already deleted.";
                        Logger.DebugLogging(DLevel.WARNING, msg);
                        // Returning null here also skips the event log, the debug log and the
                        // graph setting update, because all of them come after the lock block.
                        return null;
                    }

                    // ログオン中の自分は削除できない。
                    if (logOnUser.Name.ToUpper() == user.Name.ToUpper())
                    {
                        // The names were compared through ToUpper, so for example 'Admin' and
                        // 'ADMIN' count as the same user. The throw leaves the transaction
                        // uncommitted.
                        throw new System.ArgumentException(ZenvoNor.UniversalConnector.Resource.ExecuteExceptionDeleteUserAccount);
                    }

                    // 削除対象
                    deleteUserIds.Add(user.Identifier);
                    deleteUserList.Add(user.Name);

                    // 削除対象の子ユーザ
                    UserAccountCollection childUsers = new UserAccountCollection();
                    // GetChildUser receives every UserType.User account from the DAO together with
                    // the target and fills childUsers. The target itself was already recorded
                    // above.
                    UserManagement.GetChildUser(new List<UserAccount>(userDao.Enumerate(UserType.User)), childUsers, user);

                    foreach (var deleteUser in childUsers)
                    {
                        // Unlike the name check above, this check compares identifiers. A
                        // logged-on user found among the children aborts the request before
                        // anything is reserved or deleted.
                        if (logOnUser.Identifier == deleteUser.Identifier)
                        {
                            throw new System.Exception(Resource.FailedDeleteChildLogOnUser);
                        }
                        deleteUserIds.Add(deleteUser.Identifier);
                        deleteUserList.Add(deleteUser.Name);
                    }

                    //ユーザ削除の処理に時間がかかるため、予約する
                    locks = LockResource(deleteUserIds.ToArray());

                    try
                    {
                        // Each ID is read again after the reservation, so an account removed in
                        // the meantime yields null and is skipped instead of being passed to
                        // Delete.
                        foreach (Guid deleteUserId in deleteUserIds)
                        {
                            UserAccount deleteUser = userDao.Read(deleteUserId);

                            // すでに削除されている場合はスキップ
                            if (null != deleteUser)
                            {
                                userDao.Delete(deleteUser);
                            }
                        }

                        // Called on the same session before Commit, so whatever it writes is
                        // committed together with the deletions.
                        RoleUtility.ConfirmUserAccount(session);

                        session.Commit();
                    }
                    finally
                    {
                        // The finally block releases the reservations even when a delete,
                        // ConfirmUserAccount or Commit throws; in those cases the session is
                        // disposed without Commit.
                        UnlockResource(locks);
                    }
                }
            }

            // By this point the list holds at least the target's name, because the not-found case
            // has already returned.
            if (null != deleteUserList && 0 < deleteUserList.Count)
            {

                // The event text is Resource.DeleteUserAccount formatted with the event history's
                // target information (empty when EventHistory is null) and the comma-joined names,
                // for example 'alice,bob' for a target with one child.
                InformationLog(EventHistoryLevel.Information,
                               string.Format(CultureInfo.CurrentCulture,
                                             Resource.DeleteUserAccount,
                                             null != EventData.EventHistory ? EventData.EventHistory.TargetInformation : "",
                                             string.Join(",", deleteUserList.ToArray())));

                Logger.DebugLogging(DLevel.NOTICE,
                                    string.Format(CultureInfo.CurrentCulture, "USER {0} deleted user account on USER {1}.",
                                    logOnUser.Name,
                                    string.Join(",", deleteUserList.ToArray())));
            }

            // Runs after the lock and the transaction are released, and only when the target
            // existed.
            GraphSettingManager.Instance.UpdateGraphSetting(ElementType.Policy);

            return null;
        }
    }
}

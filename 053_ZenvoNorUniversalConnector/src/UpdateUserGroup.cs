/*
 * Replaces a user group's name, description, member users and role relations with the values sent
 * by the client. The constructor stores the group under a parameter key, and ValidateParameter
 * reads it back into a field and checks the name. InvokeImpl then reads the stored group account
 * in one transaction and, in a second one, updates the account, disconnects its users and role
 * relations, reconnects the requested users and roles, confirms and commits. The work runs under a
 * lock on the UniversalConnectorServer type, and an event history entry is written afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System.Globalization;

using UserAccountDao = ZenvoNor.ConfigurationManagement.Dao.UserAccount;
using RoleDao = ZenvoNor.ConfigurationManagement.Dao.Role;
using RoleRelationDao = ZenvoNor.ConfigurationManagement.Dao.RoleRelation;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ユーザーグループを更新します。
    /// </summary>
    class UpdateUserGroup : OperationContract<Object>
    {
        /// <summary>
        /// Key under which the constructor stores the group in ParameterList and under which
        /// ValidateParameter reads it back.
        /// </summary>
        private const string KET_USERGROUP = "userGroupKey";
        /// <summary>
        /// IDs of the users to connect to the group; null leaves the group with no users
        /// reconnected.
        /// </summary>
        private IEnumerable<Guid> userIdList;

        /// <param name="userGroup">ユーザーグループ情報</param>
        /// <param name="userIds">自分の配下にあるユーザーIDリスト</param>
        /// <param name="roleIds">自分の配下にあるロールIDリスト</param>
        public UpdateUserGroup(UserGroup userGroup, Guid[] userIds, Guid[] roleIds)
        {
            this.ParameterList[KET_USERGROUP] = userGroup;
            this.userIdList = userIds;
        }

        /// <summary>
        /// 実行に必要な最低権限を表すユーザーアカウント種別を取得します。
        /// </summary>
        protected override UserAccountType Authority
        {
            // Only super users may run this operation.
            get { return UserAccountType.SuperUser; }
        }

        /// <summary>
        /// イベントを使用するかどうかを取得します。
        /// </summary>
        protected override bool UseEvent
        {
            get { return true; }
        }

        /// <summary>
        /// ロール権限チェックを行うかどうかを取得します。
        /// </summary>
        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        /// <summary>
        /// Roleの権限で行いますよ
        /// </summary>
        protected override List<Guid> TargetResourceIdList
        {
            // A one-element list holding RoleUtility.TARGET_SYSTEM_ID, so the resource targets for
            // this operation are that system ID alone.
            get
            {
                return new List<Guid> { RoleUtility.TARGET_SYSTEM_ID };
            }
        }

        /// <summary>
        /// 内部処理で使用する変数
        /// </summary>
        UserGroup userGroup = new UserGroup();

        /// <summary>
        /// パラメータの検証を行います。
        /// </summary>
        /// <remarks>
        /// クライアントから渡されたパラメータを検証します。
        /// </remarks>
        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            // Replaces the field's empty placeholder with the client's group; the cast throws if
            // the parameter is not a UserGroup.
            this.userGroup = (UserGroup)this.ParameterList[KET_USERGROUP];

            // ユーザーグループ名を検証
            Regex regex = new Regex("^[^\"*+,/:;<=>?\\[\\\\\\]|]{1,32}$");
            // The pattern accepts 1 to 32 characters, none of which may be " * + , / : ; < = > ? [
            // \ ] or |; e.g. "Dev Team" passes, while "a/b" or a 33-character name throws
            // ArgumentException.
            if (!regex.Match(this.userGroup.Name).Success)
            {
                // 許可されていない文字が指定されています : {0}
                throw new ArgumentException(
                   String.Format(
                       CultureInfo.CurrentCulture,
                       Resource.ArgumentExceptionMessage,
                       "UserGroupName"));
            }
        }

        /// <summary>
        /// ユーザーグループを更新します。
        /// </summary>
        /// <returns>実行結果（使用しない）</returns>
        protected override Object InvokeImpl()
        {
            // Locking on the UniversalConnectorServer type object serializes this update with any
            // other code that locks the same object.
            lock (typeof(UniversalConnectorServer))
            {
                // /////////////////////////////////
                // ユーザーグループ情報取得
                // /////////////////////////////////
                UserAccount updateUserGroup;
                // The account is only read here, so this transaction is disposed without a commit;
                // the loaded object is then updated in the second transaction.
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    updateUserGroup = RoleUtility.GetUserAccount(session, this.userGroup.Identifier);
                }

                // Disconnecting before connecting means users and roles not resent by the client
                // are dropped; if any step throws, Commit is never reached.
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    //ユーザーグループ情報更新
                    this.UpdateUserGroupData(session, updateUserGroup);

                    //ユーザー情報・ロール情報切断
                    this.DisconnectUserGroup(session, updateUserGroup);

                    //ユーザー情報・ロール割当
                    this.ConnectUserGroup(session, updateUserGroup);

                    RoleUtility.ConfirmUserAccount(session);

                    session.Commit();
                }
            }

            // イベント履歴
            this.InformationLog(
                EventHistoryLevel.Normal,
                String.Format(
                    CultureInfo.CurrentCulture,
                    Resource.UpdateUserGroup,
                    EventData.EventHistory != null ? EventData.EventHistory.TargetInformation : "",
                    this.userGroup.Name));

            // The operation has no result value; callers get null.
            return null;
        }

        /// <summary>
        /// ユーザーグループ情報更新
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="updateUserGroup">ユーザーグループ情報</param>
        private void UpdateUserGroupData(Transaction session, UserAccount updateUserGroup)
        {
            // DB更新
            UserAccountDao userDao = session.GetDao<UserAccountDao>();
            // Name and Description are copied as given, so a null Description from the client is
            // stored as null.
            updateUserGroup.Name = this.userGroup.Name;
            updateUserGroup.Description = this.userGroup.Description;
            userDao.Update(updateUserGroup);
        }

        /// <summary>
        /// ユーザー情報・ロール情報切断
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="userGroup">ユーザーグループ情報</param>
        private void DisconnectUsers(Transaction session, UserAccount userGroup)
        {
            //配下ユーザー検索
            UserAccountDao userDao = session.GetDao<UserAccountDao>();
            // Current members of the group, which are the candidates for disconnection.
            List<UserAccount> userList = new List<UserAccount>(userDao.EnumerateUser(userGroup));

            List<Model.UserAccount> listableUsers = userList;

            UserAccount logOnUser = UserManagement.GetLogOnUser();
            // Callers who are not super users only disconnect the members they may list, and other
            // members stay connected.
            if (logOnUser.Authority != UserAccountType.SuperUser)
            {
                listableUsers = RoleUtility.GetListableUserList(session, userList, logOnUser);
            }

            // 切断対象ユーザーが存在する場合切断
            if (listableUsers.Count > 0)
            {
                // The DAO is not called when nothing is left to disconnect.
                userDao.DisconnectToUserGroup(userGroup, listableUsers);
            }
        }

        /// <summary>
        /// ユーザー情報・ロール情報切断
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="updateUserGroup">ユーザーグループ情報</param>
        private void DisconnectUserGroup(Transaction session, UserAccount updateUserGroup)
        {
            // Users are detached first; then every role relation tied to the group's roles is
            // deleted, so ConnectUserGroup starts from a group with no role relations.
            this.DisconnectUsers(session, updateUserGroup);

            RoleDao roleDao = session.GetDao<RoleDao>();

            // グループの管理ロールを検索
            List<Model.Role> roleList = new List<Model.Role>(roleDao.Enumerate(updateUserGroup));

            // ロール設定の取得
            List<RoleRelation> roleRelationList = RoleUtility.GetRoleRelationList(session, updateUserGroup, roleList);

            // ロール設定の削除
            RoleUtility.DeleteRoleRelation(session, roleRelationList);
        }

        /// <summary>
        /// ユーザー情報・ロール情報割当
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="updateUserGroup">ユーザーグループ情報</param>
        private void ConnectUserGroup(Transaction session, UserAccount updateUserGroup)
        {
            // Only the users that RoleUtility.GetUserList returns for the given IDs are connected,
            // and the DAO is skipped when it returns none.
            if (this.userIdList != null)
            {
                UserAccountDao userDao = session.GetDao<UserAccountDao>();

                //ユーザー情報取得
                List<Model.UserAccount> userList = RoleUtility.GetUserList(session, this.userIdList);

                // 登録対象ユーザーが存在する場合登録
                if (userList.Count > 0)
                {
                    userDao.ConnectToUserGroup(updateUserGroup, userList);
                }
            }

            // With no OwnedRoleSettings the group keeps no role relations, since all were deleted
            // earlier in the same transaction.
            if (this.userGroup.OwnedRoleSettings != null)
            {
                // ロールが存在するかチェック
                List<RoleSetting> availableRoleSetting = RoleUtility.GetAvailableRoleSetting(session, this.userGroup.OwnedRoleSettings);
                // Only the settings returned by RoleUtility.GetAvailableRoleSetting are created.
                RoleRelationDao roleRelationDao = session.GetDao<RoleRelationDao>();

                // ロール設定新規登録
                foreach (RoleSetting roleSetting in availableRoleSetting)
                {
                    Model.RoleRelation roleRelation = RoleUtility.ConstructRoleRelation(session, roleSetting);

                    roleRelationDao.Create(roleRelation);

                    // Targets of type "vmsmanager" or "vmsmachine" get a second relation built by
                    // ConstructVmsRoleRelation; a null result creates nothing extra.
                    if (roleRelation.TargetType != "vmsmanager" &&
                        roleRelation.TargetType != "vmsmachine")
                    {
                        continue;
                    }

                    Model.RoleRelation vmsRoleRelation = RoleUtility.ConstructVmsRoleRelation(session, roleRelation);

                    if (vmsRoleRelation != null)
                    {
                        roleRelationDao.Create(vmsRoleRelation);
                    }

                }
            }
        }
    }
}

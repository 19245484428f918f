/*
 * Adds one user account to a set of user groups in a single transaction, for callers with System
 * authority. The account ID goes into ParameterList, and the group IDs into both ParameterList and
 * a field. InvokeImpl loads the account and the groups through RoleUtility, links them with the
 * user-account DAO's ConnectToUser, and commits.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// ユーザアカウントを指定したユーザグループに追加する処理を行います。
	/// </summary>
	internal class AddUserAccountToUserGroups : OperationContract<object>
	{
		private const string KEY_USERACCOUNTID = "userAccountIdKey";
		private const string KEY_USERGROUPIDLIST = "userGroupIdListKey";
		private IEnumerable<Guid> userGroupIds;

        /// <summary>
        /// 実行に必要な権限を取得します。
        /// </summary>
		protected override UserAccountType Authority
		{
			get
			{
				return UserAccountType.System;
			}
		}

        /// <summary>
        /// 役割権限の確認を行います。
        /// </summary>
		protected override bool CheckRolePermission
		{
			get { return true; }
		}

        /// <summary>
        /// ユーザアカウントを特定のユーザグループに所属させることを目的とした、オペレーションオブジェクトを初期化します。
        /// </summary>
        /// <param name="userAccountId">変更を行う対象のユーザアカウント。</param>
        /// <param name="userGroupIdList">対象のユーザアカウントが登録されるユーザグループ群</param>
		public AddUserAccountToUserGroups(Guid userAccountId, Guid[] userGroupIdList)
		{
			ParameterList[KEY_USERACCOUNTID] = userAccountId;
			ParameterList[KEY_USERGROUPIDLIST] = userGroupIds = userGroupIdList;
		}

        /// <summary>
        /// 指定したユーザアカウントを、ユーザグループ群に追加したものにする。
        /// </summary>
        protected override object InvokeImpl()
		{
			UserAccount account = UserManagement.GetLogOnUser();
			// With no logged-on user, the method returns null and nothing is changed.
			if (account == null)
			{
				return null;
			}
			Guid userAccountId = (System.Guid)ParameterList[KEY_USERACCOUNTID];
			using(Transaction session=Cmdb.Default.GetTransaction()){
				UserAccount currentAccount = RoleUtility.GetUserAccount( session, userAccountId );
				// Groups are loaded as UserAccount objects from the group ID field, not from
				// ParameterList.
				List<UserAccount> groupList = RoleUtility.GetUserGroupList(session, userGroupIds);
				Dao.UserAccount dao = session.GetDao<Dao.UserAccount>();
				// Nothing is committed unless this call and the lookups before it finish; an
				// exception in any of them skips the commit.
				dao.ConnectToUser(currentAccount, groupList);
				session.Commit();
			}
			return null;	// 戻り値なしの場合nullを返す
		}
	}
}

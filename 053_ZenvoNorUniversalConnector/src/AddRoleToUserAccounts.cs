/*
 * Relates one role to a set of user accounts in a single transaction, for callers with System
 * authority. The constructor stores the role ID in ParameterList, and the account IDs in both
 * ParameterList and a field. InvokeImpl resolves the role through RoleUtility.GetRole, passes it
 * with the IDs to RoleUtility.RelateRoleToUserAccount, and commits.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// 指定したユーザーアカウントに指定した役割を関連づける処理を行います。
	/// </summary>
	internal class AddRoleToUserAccounts : OperationContract<object>
	{
		private const string KEY_ROLEID = "roleIdKey";
		private const string KEY_USERIDLIST = "userIdListKey";
		private IEnumerable<System.Guid> userIds;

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
        /// すでにあるユーザアカウント群に役割を追加することを目的としたオペレーションオブジェクトを初期化します。
        /// </summary>
        /// <param name="roleId">情報を変更するユーザアカウントの役割。</param>
        /// <param name="userIdList">役割を登録するユーザアカウントの配列。</param>
		public AddRoleToUserAccounts(System.Guid roleId, System.Guid[] userIdList)
		{
			ParameterList[KEY_ROLEID] = roleId;
			ParameterList[KEY_USERIDLIST] = userIds = userIdList;
		}

        /// <summary>
        /// ユーザアカウント群一覧を、役割を付加したものに更新します。
        /// </summary>
        protected override object InvokeImpl()
		{
			UserAccount account = UserManagement.GetLogOnUser();
			// With no logged-on user, the call returns null without opening a transaction or
			// changing anything.
			if (account == null)
			{
				return null;
			}
			// The role ID is read back from ParameterList, while the account IDs come from the
			// field set in the constructor.
			Guid roleId = (System.Guid)ParameterList[KEY_ROLEID];
			using (Transaction session = Cmdb.Default.GetTransaction()) {
				Role role = RoleUtility.GetRole(session, roleId);
				RoleUtility.RelateRoleToUserAccount(session, role, userIds);
				session.Commit();
			}
			return null;	// 戻り値なしの場合nullを返す
		}
	}
}

/*
 * Assigns a role to user groups by handing the role ID and the group ID array to a nested
 * AddRoleToUserAccounts operation. The database work, the transaction and the null result
 * therefore all come from that operation.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// 指定したユーザーグループに指定した役割を関連づける処理を行います。
	/// </summary>
	internal class AddRoleToUserGroups : OperationContract<object>
	{
		private const string KEY_ROLEID = "roleIdKey";
		private const string KEY_USERGROUPIDLIST = "userGroupIdListKey";
		private Guid roleId;
		private Guid[] userGroupIds;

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
        /// すでにあるユーザグループ群に役割を追加することを目的としたオペレーションオブジェクトを初期化します。
        /// </summary>
        /// <param name="roleId">情報を変更するユーザグループの役割。</param>
        /// <param name="userGroupIdList">役割を登録するユーザグループの配列。</param>
		public AddRoleToUserGroups(Guid roleId, Guid[] userGroupIdList)
		{
			this.roleId = roleId;
			this.userGroupIds = userGroupIdList;
		}

        /// <summary>
        /// ユーザグループ群一覧を、役割を付加したものに更新します。
        /// </summary>
        protected override object InvokeImpl()
		{
            // The group IDs are passed where AddRoleToUserAccounts takes account IDs. The nested
            // Invoke opens its own transaction, and its result is returned unchanged.
            AddRoleToUserAccounts operation = new AddRoleToUserAccounts(roleId, userGroupIds);
            return operation.Invoke();
        }
	}
}

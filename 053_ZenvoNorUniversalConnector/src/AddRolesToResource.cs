/*
 * Assigns several roles to one user account and target by running AddRoleToResource once per role
 * ID. ValidateParameter requires a relation with a non-empty account ID and clears TargetType.
 * InvokeImpl then reuses that single relation object, setting RoleId before each nested operation.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// 複数の役割を一括でユーザーアカウントに関連づけます。
	/// </summary>
	internal class AddRolesToResource : OperationContract<object>
	{
		private const string KEY_ROLERELATION = "relationKey";
		private const string KEY_ROLEIDLIST = "roleIdListKey";
		RoleRelation relation;
		IEnumerable<Guid> roleIds;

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
        /// Checked against the system target ID, the same as AddRoleToResource.
        /// </summary>
        protected override List<Guid> TargetResourceIdList
        {
            get
            {
                List<Guid> list = new List<Guid>();
                list.Add(RoleUtility.TARGET_SYSTEM_ID);
                return list;
            }
        }

		/// <summary>
		/// 複数の役割を一括でユーザーアカウントに関連づけます。<br/>
		/// </summary>
		/// <param name="relation">
		/// ユーザーアカウントIDとターゲットリソースIDを持つオブジェクト。<br/>
		/// 設定するリソースプールやサーバー群。<br/>
		/// ユーザーアカウントに関連づける役割で対象とするリソースもこのオブジェクトに設定できます。<br/>
		/// </param>
		/// <param name="roleIdList">関連づける役割のGUIDの配列</param>
		public AddRolesToResource(RoleRelation relation,Guid[] roleIdList)
		{
			ParameterList[KEY_ROLERELATION] = this.relation = relation;
			ParameterList[KEY_ROLEIDLIST] = this.roleIds = roleIdList;
		}

		/// <summary>
		/// パラメータを検証します。
		/// </summary>
		protected override void ValidateParameter()
		{
			if (relation == null || relation.UserAccountId == Guid.Empty)
			{
				throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "roleRelation"));
			}
			relation.TargetType = string.Empty;
		}

		/// <summary>
		/// 指定したユーザーアカウントに指定された役割を一括で関連づけます。
		/// </summary>
		/// <returns>なし</returns>
		protected override object InvokeImpl()
		{
			// Roles are processed in order, each in its own nested transaction, so an exception on
			// one role stops the loop while the earlier roles stay committed. The shared relation
			// carries changes forward: if the first role maps an empty target to TARGET_SYSTEM_ID,
			// later roles start with that target.
			foreach (Guid roleId in roleIds)
			{
				relation.RoleId = roleId;
				AddRoleToResource operation = new AddRoleToResource(relation);
				operation.Invoke();
			}
			return null;	// 戻り値なしの場合nullを返す
		}
	}
}

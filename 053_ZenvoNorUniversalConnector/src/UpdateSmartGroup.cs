/*
 * Updates a static or dynamic smart group. ValidateParameter reads the stored group and, only when
 * the name has changed, uses the parent group's details to check that the new name is not already
 * taken; it then checks the name's characters. InvokeImpl reserves the group and has
 * SmartGroupCommon.UpdateSmartGroup apply the group and its condition in a transaction, then
 * commits. It releases the reservation in finally and logs the edit only after success.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using DfDao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement.Condition;
using System.Globalization;

namespace ZenvoNor.UniversalConnector
{
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
	/// <summary>
	/// スマートグループ更新処理のクラスです。
	/// </summary>
	class UpdateSmartGroup : OperationContract<object>
	{
		private const string smartGroupParamKey = "smartGroup";
		private const string smartGroupConditionParamKey = "smartGroupCondition";
		/// <summary>
		/// Supplied by the constructor and used only to resolve the parent during validation.
		/// </summary>
		private Guid parentGroupId;
		/// <summary>
		/// Filled by ValidateParameter only when the name has changed; otherwise it stays null.
		/// </summary>
		private SmartGroupParentDetail parentGroupInfo;

		/// <summary>
		/// 操作を実行する権限を取得します。
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.OperationGroup; }
		}

		/// <summary>
		/// アイテム画面で行った操作をイベントログに登録するかどうかを示す値を取得します。
		/// </summary>
		protected override bool UseEvent
		{
			get { return true; }
		}

		/// <summary>
		/// 静的グループまたは動的グループを更新するコンストラクタです。
		/// </summary>
		/// <param name="parentGroupId">更新対象の上位グループのグループID</param>
		/// <param name="smartGroup">更新対象のグループ情報</param>
		/// <param name="smartGroupCondition">グループ更新情報</param>
		public UpdateSmartGroup(Guid parentGroupId, PhysicalGroup smartGroup, SmartGroupCondition smartGroupCondition)
		{
			this.parentGroupId = parentGroupId;

			this.ParameterList[smartGroupParamKey] = smartGroup;
			this.ParameterList[smartGroupConditionParamKey] = smartGroupCondition;
		}


		/// <summary>
		/// 与えられたパラメータを検査します。
		/// パラメータが符号するならば処理を続行します。そうでない場合は 例外 がスローされます。
		/// </summary>
		protected override void ValidateParameter()
		{
			base.ValidateParameter();

			PhysicalGroup smartGroup = (PhysicalGroup)this.ParameterList[smartGroupParamKey];

			//グループ名変更があるかどうかをチェックする
			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				DfDao.PhysicalGroup dao = tran.GetDao<DfDao.PhysicalGroup>();
				PhysicalGroup preGroup = dao.Read(smartGroup.Identifier);
				// The comparison is ordinal and case-sensitive, so changing only the letter case
				// still triggers the uniqueness check.
				if (smartGroup.Name != preGroup.Name)
				{
					//上位グループ情報を取得
					this.parentGroupInfo = new SmartGroupParentDetail(tran, this.parentGroupId);

					//重複グループ名存在チェック
					if (this.parentGroupInfo.IsNotExistName(tran, smartGroup.Identifier, smartGroup.Name) == false)
					{
						// A false result from IsNotExistName, given the group's ID and new name,
						// is treated as a duplicate name.
						throw new ExecuteException(Resource.ExecuteExceptionNotUnique);
					}
				}
			}

			//グループ名に不適切な文字列がないかをチェック
			if (Utility.IsFreeString(smartGroup.Name, Utility.AllowedStringForGroup) == false)
			{
				// Unlike the uniqueness check, the character check runs on every update, whether
				// the group was renamed or not.
				throw new ArgumentException(
					String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, smartGroup.Name));
			}
		}

		/// <summary>
		/// 静的グループまたは動的グループを更新します。
		/// </summary>
		protected override object InvokeImpl()
		{
			PhysicalGroup smartGroup = (PhysicalGroup)this.ParameterList[smartGroupParamKey];

			// Only the group itself is reserved, and the reservation is released in finally even
			// if the update throws.
			Model.Reservation[] reservations = LockResource(new Guid[] { smartGroup.Identifier });

			try
			{
				using (Transaction tran = Cmdb.Default.GetTransaction())
				{
					SmartGroupCommon.UpdateSmartGroup(
						tran, smartGroup, (SmartGroupCondition)this.ParameterList[smartGroupConditionParamKey], true);
					tran.Commit();
				}
			}
			finally
			{
				UnlockResource(reservations);
			}

			// イベントログを記録する
			this.InformationLog(EventHistoryLevel.High,
				ActionLog.GetMessageWithTarget(EventData.EventHistory, Resource.TargetSmartGroup, smartGroup.Name, Resource.ActionEdit));

			return null;
		}
	}
}

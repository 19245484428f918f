using System;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// GUI設定情報を削除するデータコントラクトクラスです。
	/// </summary>
	internal class DeleteGraphSetting : OperationContract<object>
	{
		/// <summary>
		/// 使用する権限を返します。
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.Admin; }
		}

		private SettingCondition[] settingConditions;

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		/// <param name="settingConditions">検索条件を指定します。</param>
		public DeleteGraphSetting(SettingCondition[] settingConditions)
		{
			this.settingConditions = settingConditions;
		}


		/// <summary>
		/// 入力されたパラメータを検証します。
		/// </summary>
		/// <exception cref="ArgumentException">
		/// ・settingConditions が null の場合
		/// </exception>
		protected override void ValidateParameter()
		{
			// Only null is rejected; an empty array passes validation and is handed to the manager
			// unchanged.
			if(settingConditions == null) {
				throw new ArgumentException(String.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "settingConditions"));
			}
		}

		/// <summary>
		/// DeleteGraphSetting
		/// </summary>
		/// <returns>戻り値はありません</returns>
		/// <exception cref="ArgumentException">
		/// ・settingConditions が null の場合
		/// </exception>
		/// <exception cref="UcxException">
		/// ・認証に失敗した場合
		/// ・権限がない場合
		/// </exception>
		protected override object InvokeImpl()
		{
			// 共通部分
			GraphSettingManager.Instance.DeleteGraphSetting(settingConditions);
			// The operation has no result; null is returned only to satisfy the object-typed
			// contract.
			return null;
		}
	}
}

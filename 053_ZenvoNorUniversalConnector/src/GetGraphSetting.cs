using System;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// GUI設定情報を取得するデータコントラクトクラスです。
	/// </summary>
	internal class GetGraphSetting : OperationContract<GraphSetting>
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
		public GetGraphSetting(SettingCondition[] settingConditions)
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
			// Only null is rejected; an empty array or conditions with null members are passed on
			// to the manager as they are.
			if (settingConditions == null) {
				throw new ArgumentException(String.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "settingConditions"));
			}
		}

		/// <summary>
		/// GetGraphSetting
		/// </summary>
		/// <returns>GUI設定情報を返します。</returns>
		/// <exception cref="ArgumentException">
		/// settingConditions が null の場合
		/// </exception>
		/// <exception cref="UcxException">
		/// ・認証に失敗した場合
		/// ・権限がない場合
		/// </exception>
		protected override GraphSetting InvokeImpl()
		{
			// 共通部分
			return GraphSettingManager.Instance.GetGraphSetting(settingConditions);
		}
	}
}

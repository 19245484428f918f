using System;
using System.Collections.Generic;
using System.ServiceModel;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// リソースプールモニタのしきい値を設定する処理を定義します。
	/// </summary>
	/// <remarks>
	/// このクラスでは、次のような処理を行います。<br />
	/// - リソースプールコンパウンドにしきい値情報を設定
	/// </remarks>
	/// <seealso cref="ZenvoNor.UniversalConnector.OperationContract" />
	internal class SetResourcePoolMonitorSetting : OperationContract<object>
	{
		Guid targetId;
		Dictionary<ResourceType, ResourceSummaryThreshold> settings;

		/// <summary>
		/// <see cref="SetResourcePoolMonitorSetting"/> オブジェクトを初期化します。
		/// </summary>
		/// <param name="targetId">ID。</param>
		/// <param name="settings">リソースプールサマリの設定。</param>
		public SetResourcePoolMonitorSetting( Guid targetId, Dictionary<ResourceType, ResourceSummaryThreshold> settings )
		{
			this.targetId = targetId;
			this.settings = settings;
		}

		/// <summary>
		/// ユーザアカウントの権限種別を取得します。
		/// </summary>
		protected override UserAccountType Authority
		{
			get
			{
				// Changing thresholds needs administrator rights, while reading them needs only
				// operator rights.
				return UserAccountType.Administrators;
			}
		}

		/// <summary>
		/// 処理を実行し、処理結果を取得します。
		/// </summary>
		/// <returns>処理結果。</returns>
		protected override object InvokeImpl()
		{
			// The dictionary is passed on as given; entries it does not contain are left to
			// SetThreshold.
			ResourcePoolMonitorUtility.SetThreshold( this.targetId, settings );
			return null;
		}
	}
}

/*
 * Returns the threshold settings per resource type for the given target ID, read through
 * ResourcePoolMonitorUtility; the raw flag chooses values before adjustment instead of adjusted
 * ones, and the ID is written to the debug log after the read.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// リソースプールモニタのしきい値を取得する処理を定義します。
	/// </summary>
	/// <remarks>
	/// このクラスでは、次のような処理を行います。<br />
	/// - リソースプールコンパウンドに設定されたしきい値情報を取得
	/// </remarks>
	/// <seealso cref="ZenvoNor.UniversalConnector.OperationContract" />
	internal class GetResourceSummaryThreshold : OperationContract<Dictionary<ResourceType, ResourceSummaryThreshold>>
	{
		/// <summary>
		/// Set once in the constructor and read only by InvokeImpl.
		/// </summary>
		private bool raw;
		private Guid targetId;

		/// <summary>
		/// <see cref="GetResourceSummaryThreshold"/> オブジェクトを初期化します。
		/// </summary>
		/// <param name="targetId">ID。</param>
		/// <param name="raw">補正前の値を取得するか。</param>
		public GetResourceSummaryThreshold( Guid targetId, bool raw )
		{
			this.targetId = targetId;
			this.raw = raw;
		}

		/// <summary>
		/// ユーザアカウントの権限種別を取得します。
		/// </summary>
		protected override UserAccountType Authority
		{
			get
			{
				return UserAccountType.Operators;
			}
		}

		/// <summary>
		/// 処理を実行し、処理結果を取得します。
		/// </summary>
		/// <returns>処理結果。</returns>
		protected override Dictionary<ResourceType, ResourceSummaryThreshold> InvokeImpl()
		{
			// GetRawThresholds is used when raw is true, GetAdjustedThresholds otherwise; the
			// returned dictionary is passed back untouched.
			var result = this.raw ? ResourcePoolMonitorUtility.GetRawThresholds( targetId )
				: ResourcePoolMonitorUtility.GetAdjustedThresholds( targetId );

			Logger.DebugLogging( DLevel.Debug, String.Format( "ResourcePoolCompound Identifier : {0}", targetId ) );

			return result;
		}
	}
}

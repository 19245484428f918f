/*
 * Returns all action records that belong to one execution history. The constructor stores the
 * history identifier, and InvokeImpl wraps it in an EventHistory that has only Identifier set,
 * which it hands to the EventAction DAO's Enumerate inside a transaction.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Core;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// アクションを一覧するクラスです。
	/// </summary>
    [OperationBehavior(
		typeof(CommonUniversalFilter),
		"EnumerateEventActionByEventHistoryId")]
    [System.ComponentModel.Description("実行履歴(job)識別子をキーとして実行結果情報一覧(jobdetail)を取得する")]
	internal class EnumerateEventActionByEventHistoryId : OperationContract<IEnumerable<EventAction>>
	{
		/// <summary>
		/// 認証に使用するユーザーアカウントのタイプを取得します。
		/// </summary>
		/// <value>認証に使用するユーザーアカウントのタイプ。</value>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.Operators; }
		}

		/// <summary>
		/// パラメータのキーです。
		/// </summary>
		private const string eventIdParamKey = "eventIdentifier";

		/// <summary>
		/// <see cref="EnumerateEventActionByEventHistoryId"/>のインスタンスを初期化します。
		/// </summary>
		/// <param name="eventHistoryIdentifier">一覧を取得する対象となる実行履歴の識別子。</param>
		internal EnumerateEventActionByEventHistoryId(Guid eventHistoryIdentifier)
		{
			// Stored boxed as a Guid; InvokeImpl unboxes it with a direct cast.
			ParameterList[eventIdParamKey] = eventHistoryIdentifier;
		}

		/// <summary>
		/// <see cref="Operation{TResult}.InvokeImpl"/>を参照してください。
		/// </summary>
		protected override IEnumerable<EventAction> InvokeImpl()
		{
			List<EventAction> result = new List<EventAction>();

			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				// Only Identifier is filled, so the DAO query has to rely on it alone.
				EventHistory history = new EventHistory();
				history.Identifier = (Guid)ParameterList[eventIdParamKey];

				Dao.EventAction dao = session.GetDao<Dao.EventAction>();
				result.AddRange(dao.Enumerate(history));
			}
			// The count is logged even when it is zero.
			Logger.DebugLogging(DLevel.Info, "Count : " + result.Count);
			return result;
		}
	}
}

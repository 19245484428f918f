/*
 * Singleton that defines and sends this provider's resource events. There is one scale-out
 * recommendation and pool load notifications for root pools and sub pools at the Critical, Warning
 * and Info levels, each either asserted or deasserted. Init builds a template list of 13 events,
 * exposed through EventList. The send methods build fresh events with the same ids instead of
 * reusing that list. Each event has the Warning category and carries the UTC time of its creation.
 * Nothing is sent unless Enabled is true, and a null group throws before that check.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	// ZenvoNor.Resource of the one library would hide this part's resources otherwise.
	using Resource = ZenvoNor.ActionSequence.Resource;
	/// <summary>
	/// 最適配置イベント
	/// </summary>
	public class OptimalPlacementEvent
	{
		#region メンバ変数

		// シングルトンインスタンス
		private static OptimalPlacementEvent instance = new OptimalPlacementEvent();

		// OPのイベントID
		private const string providerId = "OptimizedPlacement";

		// スケールアウト推奨
		private const string idScaleout = "Scaleout Recommendation";

		// リソースプールのイベント種別
		private const string idResourceBase = "Resource-Pool {0}";

		// サブリソースプールのイベント種別
		private const string idSubResourceBase = "Sub-Resource-Pool {0}";

		/// <summary>
		/// Suffixes that GetPoolEventName joins with the level name.
		/// </summary>
		private const string idAsserted = "Asserted";
		private const string idDeasserted = "Deasserted";

		// イベント送出の有効/無効
		private bool enabled;

		// リソース負荷通知イベントのリスト
		private List<ResourceEvent> eventList = new List<ResourceEvent>();

		#endregion

		#region メソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		private OptimalPlacementEvent()
		{
			// ResoureceEventにOPのイベントを登録
			Init();
		}

		/// <summary>
		/// Fills the fields that all events share; Time is the moment the event is built.
		/// </summary>
		private ResourceEvent CreateBaseEvent()
		{
			ResourceEvent item = new ResourceEvent();
			item.Detail = new ResourceEventDetail();
			item.Detail.Time = DateTime.UtcNow;
			item.Category = EventCategory.Warning;
			item.ProviderId = OptimalPlacementEvent.providerId;

			return item;
		}

		private ResourceEvent CreateScaleoutEvent()
		{
			ResourceEvent item = CreateBaseEvent();
			item.Detail.Id = idScaleout;
			item.Detail.Messages = Resource.ResourceEvent_RequireScaleout;
			return item;
		}

		/// <summary>
		/// The Id comes from GetPoolEventName, so the templates and the sent events get matching
		/// ids.
		/// </summary>
		private ResourceEvent CreateResourceNotifyEvent( PoolEventLevel level, bool root, bool assert, string message )
		{
			ResourceEvent item = CreateBaseEvent();
			item.Detail.Id = GetPoolEventName(level, root, assert);
			item.Detail.Messages = message;
			return item;
		}

		/// <summary>
		/// イベント初期化
		/// </summary>
		private void Init()
		{
			// Locks the current list object while replacing it with a newly filled list.
			lock( eventList )
			{
				// イベントリスト初期化。
				eventList = new List<ResourceEvent>();

				// スケールアウト推奨
				eventList.Add( CreateScaleoutEvent() );

				// スケールアウトセット
				eventList.Add( CreateResourceNotifyEvent(PoolEventLevel.Critical, true, true, Resource.ResourcePool_CriticalAsserted) );
				eventList.Add( CreateResourceNotifyEvent(PoolEventLevel.Warning, true, true, Resource.ResourcePool_WarningAsserted) );
				eventList.Add( CreateResourceNotifyEvent(PoolEventLevel.Info, true, true, Resource.ResourcePool_InfoAsserted) );

				// スケールアウトクリア
				eventList.Add( CreateResourceNotifyEvent(PoolEventLevel.Critical, true, false, Resource.ResourcePool_CriticalDeasserted) );
				eventList.Add( CreateResourceNotifyEvent(PoolEventLevel.Warning, true, false, Resource.ResourcePool_WarningDeasserted) );
				eventList.Add( CreateResourceNotifyEvent(PoolEventLevel.Info, true, false, Resource.ResourcePool_InfoDeasserted) );

				// サブリソースプールスケールアウトセット
				eventList.Add( CreateResourceNotifyEvent(PoolEventLevel.Critical, false, true, Resource.SubResourcePool_CriticalAsserted) );
				eventList.Add( CreateResourceNotifyEvent(PoolEventLevel.Warning, false, true, Resource.SubResourcePool_WarningAsserted) );
				eventList.Add( CreateResourceNotifyEvent(PoolEventLevel.Info, false, true, Resource.SubResourcePool_InfoAsserted) );

				// サブリソースプールスケールアウトクリア
				eventList.Add( CreateResourceNotifyEvent(PoolEventLevel.Critical, false, false, Resource.SubResourcePool_CriticalDeasserted) );
				eventList.Add( CreateResourceNotifyEvent(PoolEventLevel.Warning, false, false, Resource.SubResourcePool_WarningDeasserted) );
				eventList.Add( CreateResourceNotifyEvent(PoolEventLevel.Info, false, false, Resource.SubResourcePool_InfoDeasserted) );
			}
		}

		/// <summary>
		/// いずれかの種別のリソースプールイベント名を返す
		/// </summary>
		/// <param name="level">イベントレベル</param>
		/// <param name="root">ルート（グループ）リソースプール</param>
		/// <param name="assert">オンオフ</param>
		private string GetPoolEventName(PoolEventLevel level, bool root, bool assert)
		{
			// Example: Warning, root, assert gives "Resource-Pool Warning Asserted"; Info, sub
			// pool, deassert gives "Sub-Resource-Pool Info Deasserted". The level text is the enum
			// member name.
			string name = root ? idResourceBase : idSubResourceBase;
			string target = String.Format( "{0} {1}", level.ToString(), assert ? idAsserted : idDeasserted );
			return String.Format( name, target );
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// 該当プロバイダが持つリソースイベントのリストを返す
		/// </summary>
		public ResourceEvent[] EventList
		{
			get
			{
				// Returns a new array, so callers cannot change the list itself; the event objects
				// in it are shared.
				return eventList.ToArray();
			}
		}

		/// <summary>
		/// シングルトン実装のインスタンス
		/// </summary>
		public static OptimalPlacementEvent Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// イベント送出の有効/無効
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set
			{
				enabled = value;
				EngineLogger.Trace1.Log( "event enabled={0}", enabled );
			}
		}
		#endregion


		#region インスタンスメソッド

		// スケールアウト推奨
		public void ScaleOut( ServerGroup group )
		{
			if( group == null )
			{
				// The single-string constructor sets this text as the parameter name.
				throw new ArgumentNullException( "group is null" );
			}

			EngineLogger.Trace1.Log( "call scaleout (enabled = {0}, group={1}[{2}]).", enabled, group.Name, group.Identifier );

			// 無効の場合なにもしない
			if( !enabled )
			{
				// When disabled, the call is logged but no event is built or sent.
				return;
			}

			// プロバイダからイベントを登録しておき、
			// 本メソッドでは、リソースの通知のみを行っている。
			ResourceEvent rse = CreateScaleoutEvent();
			// The group's Name also serves as the target's log message.
			rse.Target = new ServerGroupTarget(group, group.Name);
			rse.SendEvent();
		}

		// リソース負荷通知処理
		public void NotifyResource( ServerGroup group, PoolEventLevel level, bool root, bool assert, string message )
		{
			if( group == null )
			{
				throw new ArgumentNullException( "group is null" );
			}

			// The call is logged before the Enabled check. When enabled, the message becomes the
			// event name, a period, a newline and then the given text, for example "Resource-Pool
			// Critical Asserted." followed by that text. For the OK level, an event is built but
			// never sent.
			MonitorLogger.Debug.Log("call notify resource (enabled={0}, group={1}[{2}], level={3} type={4}/{5}",enabled, group.Name, group.Identifier, level,root?"root":"sub",assert?"assert":"deassert");

			// 無効の場合なにもしない
			if( !enabled )
			{
				return;
			}

			// 通知メッセージ
			string notice = string.Format("{0}.\n{1}", GetPoolEventName(level, root, assert), message);

			// 最適配置のリソースイベントインスタンス作成
			ResourceEvent targetEvent = CreateResourceNotifyEvent(level, root, assert, notice);

			// 通知先作成（サーバグループ）
			targetEvent.Target = new ServerGroupTarget( group, group.Name );

			// OKの通知は行わない
			if( level != PoolEventLevel.OK )
			{
				// 該当するイベントを実行する
				targetEvent.SendEvent();
			}
		}

		#endregion
	}
}

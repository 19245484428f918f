/*
 * Decides how many stopped hosts to power on so that the number of empty running hosts reaches
 * NumReserveMachines, and builds at most one workflow of startup activities. Callers add hosts
 * with AddTarget and set NumReserveMachines before calling Search. Search collects host-scoped
 * performance data for those hosts and counts the empty active ones. If it finds too few, it
 * passes the shortfall to GenerateWorkflow. GenerateWorkflow counts hosts that are already
 * starting, drops hosts that cannot be used, ranks the rest by score and schedules a
 * startup-or-wait activity for each host it needs. The max argument of Search is not read here.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	// ZenvoNor.Resource of the one library would hide this part's resources otherwise.
	using Resource = ZenvoNor.ActionSequence.Resource;
	/// <summary>
	/// 電源投入エンジンクラス
	/// </summary>
	internal class Engine_PredictiveStartup : EngineBase, IEngine_PredictiveStartup
	{
		#region メンバ変数

		/// <summary>
		/// Filled only by AddTarget and never cleared by this class, so every Search covers all
		/// hosts added so far.
		/// </summary>
		private List<Machine> targetHosts;
		/// <summary>
		/// Built as the startup variant in the constructor; GenerateWorkflow uses it to penalize or
		/// exclude hosts that are dependent.
		/// </summary>
		private DependencyManager dependencyManager;
		#endregion

		#region IEngine_PredictiveStartup メンバ

		/// <summary>
		/// 予約機サーバ台数。
		/// </summary>
		public int NumReserveMachines
		{
			// The number of empty active hosts to keep. Any value of zero or below is already met
			// by any empty count, so Search then returns no workflow.
			get;
			set;
		}

		/// <summary>
		/// 対象ホスト一覧。
		/// </summary>
		public ICollection<Machine> TargetHosts
		{
			// Returns the live list, so hosts added through this collection are also collected by
			// Search.
			get { return targetHosts; }
		}

		/// <summary>
		/// 取得ワークフロー数(常に1）。
		/// </summary>
		public int SearchMax
		{
			get { return 1; }
		}

		/// <summary>
		/// 対象ホストを追加。
		/// </summary>
		/// <param name="host">ホスト</param>
		public void AddTarget( Machine host )
		{
			// Duplicates are not checked; a host added twice is passed twice to the collector's
			// AddSourceHost.
			targetHosts.Add( host );
		}

		#endregion

		#region コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Engine_PredictiveStartup()
		{
			targetHosts = new List<Machine>();
			dependencyManager = new DependencyManager_Startup();
		}
		#endregion

		#region メソッド
		/// <summary>
		/// 一時停止中ホストの起動ワークフローを検索する。
		/// </summary>
		/// <param name="max">検索する最大数</param>
		/// <returns>ワークフロー</returns>
		public override Workflow[] Search( int max)
		{
			Trace1.Log( "called (reserve={0})", NumReserveMachines );

			// With no targets, nothing is collected and an empty array is returned before the
			// reserve count is compared.
			if( targetHosts.Count == 0 )
			{
				Trace1.Log("target list is empty" );
				return new Workflow[0];
			}

			// 稼働中ホスト情報(Host,VM,強調度など)を取得
			PerformanceDataCollector collector = new PerformanceDataCollector();
			// Every target is registered with a null second argument before RetrieveAll runs. Both
			// the empty-host count and the candidate selection read from this one collector.
			collector.MachinePerfScope = MachinePerfScope.Host;
			targetHosts.ForEach( host => collector.AddSourceHost( host, null ) );
			collector.RetrieveAll();

			// Example: with a reserve of 3 and 1 empty host, GenerateWorkflow is asked for 2 more.
			// With 3 or more empty hosts, Search stops here with an information message.
			int numHostEmpty = GetNumOfEmptyHost( collector );
			if( numHostEmpty >= NumReserveMachines )
			{
				/// 予約機台数が足りているので、何もしない
				Trace1.Log( "nothing to do(empty={0}/{1})", numHostEmpty, NumReserveMachines );
				NotifyMessage( EventHistoryLevel.INFORMATION, Resource.PredictiveStartup_NothingToDo, numHostEmpty, NumReserveMachines );
				return new Workflow[0];
			}

			Workflow workflow = GenerateWorkflow( collector, NumReserveMachines - numHostEmpty);

			// When hosts that are already starting cover the shortfall, GenerateWorkflow returns a
			// workflow with no activities, and it is still returned in a one-element array.
			if( workflow == null )
			{
				return new Workflow[0];
			}
			else
			{
				return new Workflow[] { workflow };
			}
		}

		/// <summary>
		/// ワークフローを生成する。
		/// </summary>
		/// <param name="collector">パフォーマンス情報収集クラス</param>
		/// <param name="numStartup">起動が必要なサーバ台数</param>
		/// <returns>ワークフロー</returns>
		private Workflow GenerateWorkflow( PerformanceDataCollector collector, int numStartup )
		{
			// The workflow is created first so that the early return for already-starting hosts
			// hands back an empty workflow.
			Workflow workflow = new Workflow();
			// A reserved host passes the filter below only if this shared registry lists it as
			// starting; such hosts then count as starting rather than as candidates.
			StartingHostRegistry registry = StartingHostRegistry.Instance;

			// 一時停止中のホストを取得
			var inactiveHosts = collector.AllHost(
				hostPerf => hostPerf.IsNotActive && hostPerf.IsNotFaulted && hostPerf.IsNotMaintenance && hostPerf.IsManaged &&
					(
						hostPerf.IsNotReserved || registry.IsRegistered( hostPerf )
					)
			);

			// 起動中のサーバを検出
			List<HostMachinePerformance> startingHosts = inactiveHosts.FindAll(
				hostPerf => registry.IsRegistered( hostPerf )
			);

			Trace1.Log( "need_to_start={0} now_starting={1}", numStartup, startingHosts.Count );
			// The count starts at the number of hosts already starting and rises by one for each
			// chosen host, so starting hosts count toward the shortfall.
			int totalHostNum = startingHosts.Count;
			List<HostMachinePerformance> startupHosts = new List<HostMachinePerformance>();

			// 起動中のサーバで不足分を満たせるかを調べる
			if( totalHostNum >= numStartup )
			{
				Trace1.Log( "detected starting host" );
				NotifyMessageAndEvent( EventHistoryLevel.INFORMATION, PlacementEventId.PredictiveStartup_Info, Resource.PredictiveStartup_DetectedStartingHost );
				return workflow;
			}

			// 投入対象外とするホスト
			HashSet<Guid> invalidHosts = new HashSet<Guid>();

			/// 起動対象外とするホストが
			/// ・依存する一時停止中ホスト
			///   (強依存でなければOK、強依存の場合はサービス影響度のペナルティを与え、投入対象の最下位に配置
			/// ・起動中のホスト
			foreach( var host in inactiveHosts )
			{
				// A dependent host gets a fixed penalty subtracted from its Capacity to form its
				// Score, which moves it toward the end of the ranking. A host that is dependent
				// and not weakly dependent is excluded, and so is a host that is already starting.
				// In practice, the penalty only affects the rank of weakly dependent hosts.
				bool bDependent = dependencyManager.IsDependent(host.Machine);

				//  ・依存している場合はサービス影響度のペナルティを与え、最下位に配置
				host.Score = bDependent ? host.Capacity - 33554432L : host.Capacity;

				if( ( bDependent && ! dependencyManager.IsWeakDependency( host.Machine ) ) ||  startingHosts.Contains( host ) )
				{
					invalidHosts.Add( host.MachineId );
				}
				else
				{
					Trace5.Log( "host:{0} score={1}", host.Name, host.Score );
				}
			}

			// The removal runs after the loop because changing a list during foreach throws.
			inactiveHosts.RemoveAll( hostPerf => invalidHosts.Contains( hostPerf.MachineId ) );

			// 投入対象をサービス影響度の大きい順にソートする
			inactiveHosts.Sort( (perf1, perf2) =>
				{
					// Sorts by Score, highest first. For scores 50 and 80, diff is positive, so
					// the method returns 1 and the host with 80 comes first. Only the sign of the
					// long difference is returned, so it is never narrowed to int.
					long diff = perf2.Score - perf1.Score;
					if( diff != 0 )
					{
						return diff > 0 ? 1 : -1;
					}
					return 0;
				}
			);

			// 候補ホストを選択
			foreach( var inactiveHost in inactiveHosts )
			{
				startupHosts.Add( inactiveHost );
				// Example: 3 hosts are needed and 1 is already starting. The count begins at 1,
				// the first candidate makes it 2, the second makes it 3, and the loop stops with
				// two hosts chosen.
				if( ++totalHostNum >= numStartup )
				{
					break;
				}
			}

			// 候補ホストを起動ワークフローに追加する
			foreach( var host in startupHosts )
			{
				// One activity is scheduled for each chosen host, in ranking order.
				StartupOrWaitActivity activity = ActivityMaker.StartupOrWait( false, host.Machine );
				workflow.Schedule( activity );
				Trace1.Log( "schedule startup: {0}", host.Name );
			}

			// If the candidates run out before the shortfall is met, the partial workflow is still
			// returned, together with an information event.
			if( totalHostNum < numStartup )
			{
				Trace1.Log( "not enough(reserved={0} startup={1} starting={2})", NumReserveMachines, startupHosts.Count, startingHosts.Count );
				NotifyMessageAndEvent( EventHistoryLevel.INFORMATION, PlacementEventId.PredictiveStartup_Info, Resource.PredictiveStartup_NotEnough );
			}

			return workflow;
		}

		/// <summary>
		/// 空きサーバ台数を返す。
		/// </summary>
		/// <param name="collector">パフォーマンス情報収集クラス</param>
		/// <returns>空きサーバ台数</returns>
		private int GetNumOfEmptyHost(PerformanceDataCollector collector)
		{
			//有効なホストを取得
			List<HostMachinePerformance> activeHosts = GetActiveHosts(collector.AllHost());

			// With no active hosts the empty count is 0, so any positive reserve leads to
			// startups.
			if (activeHosts.Count == 0)
			{
				return 0;
			}

			// コスト計算対象のVMを取得
			List<VirtualMachinePerformance> allVirtualMachines = collector.AllVM( vmPerf => ( vmPerf.IsActiveOnCmdb || vmPerf.IsReserved ) );

			// Each VM's SimulatedParent is set to its current Parent, so the count below works on
			// the current placement.
			allVirtualMachines.ForEach( vmPerf => vmPerf.SimulatedParent = vmPerf.Parent );

			return GetNumOfEmptyHost(activeHosts, allVirtualMachines);
		}

		/// <summary>
		/// 有効なホストのリストを返す。
		/// </summary>
		private List<HostMachinePerformance> GetActiveHosts(List<HostMachinePerformance> allHosts)
		{
			// An active host that is faulted counts only when UseFaultedHost is set; hosts in
			// maintenance or unmanaged hosts never count.
			return allHosts.FindAll(
				hostPerf =>
					// 稼動中
					hostPerf.IsActive &&
					// (障害ホストを予約機対象とする設定ならば障害中でもいいが、デフォルトは障害中HOSTは除外）
					(hostPerf.IsNotFaulted || UseFaultedHost) &&
					// メンテナンス中でない
					hostPerf.IsNotMaintenance &&
					// 管理下サーバ
					hostPerf.IsManaged
				);
		}
		#endregion
	}
}

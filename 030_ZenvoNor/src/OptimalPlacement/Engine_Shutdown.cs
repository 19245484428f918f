/*
 * Builds at most one workflow that shuts down the hosts added with AddTarget. Search collects host
 * data for them. It skips each host whose AllowShutdown is false, with a warning event, and
 * schedules an OptimizedShutdown activity for every other host. If no host qualifies, it returns
 * no workflow. IsSafe is passed to each activity, and the max argument is not read.
 */
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	// ZenvoNor.Resource of the one library would hide this part's resources otherwise.
	using Resource = ZenvoNor.ActionSequence.Resource;
	/// <summary>
	/// シャットダウンエンジンクラス
	/// </summary>
	internal class Engine_Shutdown : EngineBase, IEngine_Shutdown
	{
		#region メンバ変数
		private List<Machine> targetHosts;
		#endregion

		#region プロパティ

		/// <summary>
		/// 対象ホスト一覧
		/// </summary>
		public ICollection<Machine> TargetHosts
		{
			get { return targetHosts; }
		}

		/// <summary>
		/// VM稼働状況を考慮するフラグ
		/// </summary>
		public bool IsSafe { get; set; }

		#endregion

		#region メソッド

		#region IEngine_Shutdown メンバ

		/// <summary>
		/// 対象ホストを追加
		/// </summary>
		public void AddTarget( Machine host )
		{
			// Adds to the same list that Search reads; duplicates are not checked.
			TargetHosts.Add( host );
		}
		#endregion

		#endregion

		#region コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Engine_Shutdown()
		{
			targetHosts = new List<Machine>();
		}
		#endregion

		#region 検索

		/// <summary>
		/// 取得ワークフロー数(常に1）
		/// </summary>
		public int SearchMax
		{
			get { return 1; }
		}

		/// <summary>
		/// ワークフローを取得する
		/// </summary>
		/// <param name="max">取得数</param>
		/// <returns>ワークフロー配列を返す</returns>
		public override Workflow[] Search( int max )
		{
			// With no targets, an empty array is returned before any data is collected.
			if( TargetHosts.Count == 0 )
			{
				return new Workflow[0];
			}

			// ワークフローを生成
			Workflow workflow = new Workflow();

			//ホストとVMのパフォーマンス情報を取得する
			PerformanceDataCollector collector = new PerformanceDataCollector();
			collector.MachinePerfScope = MachinePerfScope.Host;
			targetHosts.ForEach( host => collector.AddSourceHost( host, null ) );
			collector.RetrieveAll();

			foreach( var host in collector.AllHost() )
			{
				Trace1.Log( "machine:{0} allow-shutdown:{1}", host.Name, host.AllowShutdown );
				// A refused host only produces a warning event; the other hosts are still
				// scheduled.
				if( !host.AllowShutdown )
				{
					// machine:{0} is not allowed to stop.
					NotifyMessageAndEvent( EventHistoryLevel.WARNING, PlacementEventId.PredictiveShutdown_Warning, Resource.PredictiveShutdown_NotAllowed, host.Name );
					continue;
				}

				// 当該ホストを起動待機にするアクティビティを生成
				OptimizedShutdownActivity activity = ActivityMaker.OptimizedShutdown( IsSafe, true, host.Machine );
				// ワークフローに追加
				workflow.Schedule( activity );
			}

			// The workflow is empty only when every collected host refused shutdown.
			if( workflow.Activities.Count == 0 )
			{
				Trace1.Log( "all hosts can not stop." );
				return new Workflow[0];
			}
			else
			{
				return new Workflow[] { workflow };
			}
		}

		#endregion
	}
}

/*
 * Runs the load-balancing placement recommendation and suppresses it when the target group has had
 * too many recent load-balance runs. The constructor registers the AllowScaleout input and reads
 * the flood window and threshold through GetRegValue. ValidatePartsParams stores the AllowScaleout
 * flag, and SetupEngineImpl copies it onto the engine. PrepareEngineProcess runs the flood check,
 * which sets detectFlood. PostEngineProcess then reads detectFlood to record a Skipped result
 * instead of calling the base post-processing.
 */
using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;


namespace ZenvoNor.ActionSequence.Parts
{
	//[負荷分散]
	[Accessible]
	public
	class
	RecommendLoadBalance : Recommend_VMPlacement
	{
		public
		const	string	keyAllowScaleout = "AllowScaleout";

		private
		const	string	keyRefFloodMinutes = "LoadBalance_FloodCheckInterval";
		private
		const	string	keyFloodThreshold = "LoadBalance_FloodThreshold";

		/// <summary>
		/// Length in minutes of the history window that CheckFlood counts over.
		/// </summary>
		private
		int	refFloodMinutes = 120;
		/// <summary>
		/// The group is flooded only when the count is strictly greater than this value. With the
		/// default 24, the 25th counted run trips it.
		/// </summary>
		private
		int	floodThresholdByGroup = 24;

		private
		bool	allowScaleout;

		/// <summary>
		/// Set only by CheckFlood, and read by PostEngineProcess to take the skip path.
		/// </summary>
		private
		bool	detectFlood;

		public
		RecommendLoadBalance()
		{
			PartsDescription = Resource.PartsDescription_LoadBalance;

			//[入力パラメータ]
			ParamKeyList.Add(new KeyValuePair<string, Type>(keyAllowScaleout, typeof(bool)));

			// Each setting is passed its initializer as the default and 1..int.MaxValue as the
			// bounds.
			PlacementType = OptimalPlacementType.LoadBalance;

			//異常検出値の設定値（※設定値が存在しないように仕様）
			refFloodMinutes = GetRegValue(keyRefFloodMinutes, refFloodMinutes, 1, int.MaxValue);
			floodThresholdByGroup = GetRegValue(keyFloodThreshold, floodThresholdByGroup, 1, int.MaxValue);
		}

		protected override
		void
		ValidatePartsParams()
		{
			base.ValidatePartsParams();

			//Scale-Out許可
			TryGetValueParameter(keyAllowScaleout, out allowScaleout, true);
		}

		protected override
		void
		PrepareEngineProcess()
		{
			base.PrepareEngineProcess();

			// Runs after the base preparation, so TargetGroup and SourceVMServer are already
			// available to the check.
			CheckFlood();
		}

		private
		void
		CheckFlood()
		{
			//同じグループについて異常な回数配置計画しているかどうかを判定する。

			//対象グループの直近実行結果を取得する。
			Dictionary<Guid, RecommendationHistoryInfo[]> prevInfo = RecommendationResultHistory.Instance.GetAllHistories(TargetGroup, refFloodMinutes);

			OptimalPlacementParts.Trace.Log("called flood check: previnfo count={0}", prevInfo.Count);
			// With no history in the window, the count stays at zero and no flood is possible.
			if (prevInfo.Count == 0)
			{
				return;
			}

			//Load-Balanceの実行回数を数える。
			int	count = 0;

			{
				RecommendationHistoryInfo[]	infoSet;

				foreach (Guid id in prevInfo.Keys)
				{
					// Counts load-balance entries of every result except Skipped, so Completed,
					// Failed and Canceled runs all add to the total.
					infoSet = Array.FindAll(prevInfo[id], delegate(RecommendationHistoryInfo info)
					{
						return	(info.Type == OptimalPlacementType.LoadBalance
							 &&  info.Result != RecommendationResult.Skipped);	//Wait状態の場合は、実行されている判定する。
					});
					if (infoSet != null && 1 <= infoSet.Length)
					{
						count +=infoSet.Length;
					}
				}
			}
			OptimalPlacementParts.Trace.Log("loadbalace count={0}(max:{1})/{2}min", count, floodThresholdByGroup, refFloodMinutes);

			// Strict comparison, e.g. count 24 against the default threshold 24 does not trip.
			if (floodThresholdByGroup < count)
			{
				OptimalPlacementParts.Info.Log("flood of operations was detected on group({0}).", (object)TargetGroup.Name);
				NotifyMessage(EventHistoryLevel.None, Resource.LoadBalance_DetectFlood, SourceVMServer.Name, floodThresholdByGroup, refFloodMinutes);

				detectFlood	= true;
				// The part is marked not executable, and detectFlood routes PostEngineProcess to
				// the skip branch.
				IsExecutable = false;
			}

			return;
		}

		protected override
		IEngine_VMPlacement
		SetupEngineImpl()
		{
			IEngine_LoadBalance	engine = EngineFactory.LoadBalance();
			engine.AllowScaleout = allowScaleout;
			engine.MaxMigrations = MigrationMax;

			return	(engine);
		}

		protected override
		void
		PostEngineProcess(Workflow wf)
		{
			RecommendationResultHistory	historyMgr = RecommendationResultHistory.Instance;

			if (detectFlood)
			{
				// The run is recorded as Skipped, and the base post-processing is bypassed.
				// Because the filter in CheckFlood ignores Skipped entries, these records never
				// feed later flood counts.
				historyMgr.SetResult(JobId, SourceVMServer, RecommendationResult.Skipped, RecommendationState.Wait);

				return;
			}
			
			base.PostEngineProcess(wf);

		}
	}
}

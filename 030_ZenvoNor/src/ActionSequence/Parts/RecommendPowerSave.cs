/*
 * Runs the power-save placement recommendation, guarded by a chain of pre-checks that can block it
 * and by a cancellation when a competing placement is registered. PrepareEngineProcess calls every
 * check in turn: hold, spare host, freeze, per-host and per-group flood, conflict, and dependency.
 * Each check that finds a problem ORs a reason into state and clears IsExecutable. None of them
 * stops the later checks, so several reasons can accumulate. PrepareSetup cancels the job if
 * Failover or LoadBalance is registered for the group. PostEngineProcess writes the outcome to
 * RecommendationResultHistory. SetResult maps the combined flags to Failed, Skipped or Completed
 * and may put the host into a wait period.
 */
using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;


namespace ZenvoNor.ActionSequence.Parts
{
	//[省電力]
	[Accessible]
	public
	class
	RecommendPowerSave : Recommend_VMPlacement
	{
		private
		const	string	keyFreezeInterval = "PowerSave_FreezeInterval";
		private
		const	string	keyRefFloodMinutes = "PowerSave_FloodCheckInterval";
		private
		const	string	keyRefConflictMinutes = "PowerSave_ConflictCheckInterval";
		private
		const	string	keyFloodGroupThreshold = "PowerSave_FloodThresholdByGroup";
		private
		const	string	keyFloodSourceThreshold = "PowerSave_FloodThresholdByHost";

		/// <summary>
		/// Minutes during which a completed power-save that included a shutdown blocks a new one,
		/// checked by CheckFreeze.
		/// </summary>
		private
		int	freezeInterval = 20;
		/// <summary>
		/// Window in minutes shared by the per-host and per-group flood checks.
		/// </summary>
		private
		int	refFloodMinutes = 60;
		/// <summary>
		/// Window in minutes in which any non-power-save history entry counts as a conflict.
		/// </summary>
		private
		int	refConflictMinutes = 10;
		/// <summary>
		/// Group flood trips only when its count is strictly above this, e.g. 11 entries against
		/// the default 10.
		/// </summary>
		private
		int	floodThresholdByGroup = 10;
		/// <summary>
		/// Host flood trips at strictly more than this many non-completed power-save entries, e.g.
		/// 4 against the default 3.
		/// </summary>
		private
		int	floodThresholdByHost = 3;

		/// <summary>
		/// Set by CheckSkipMode. When true, PostEngineProcess records a Skipped/Wait result and
		/// ignores every other flag.
		/// </summary>
		private
		bool	skipMode;
		/// <summary>
		/// Reason flags collected by the pre-checks. They are OR-ed with the engine's own state
		/// only in the final branch of PostEngineProcess.
		/// </summary>
		private
		RecommendationState	state;

		/// <summary>
		/// Kept so PostEngineProcess can read the engine's RecommendationState. If it was never set
		/// up, that state is taken as None.
		/// </summary>
		private
		IEngine_PowerSave	engine;
		
		public
		RecommendPowerSave()
		{
			PartsDescription = Resource.PartsDescription_PowerSave;

			PlacementType = OptimalPlacementType.PowerSave;

			// Each value is read with its initializer as the default and bounds 1..int.MaxValue.
			freezeInterval = GetRegValue(keyFreezeInterval, freezeInterval, 1, int.MaxValue);
			refFloodMinutes = GetRegValue(keyRefFloodMinutes, refFloodMinutes, 1, int.MaxValue);
			refConflictMinutes = GetRegValue(keyRefConflictMinutes, refConflictMinutes, 1, int.MaxValue);
			floodThresholdByGroup = GetRegValue(keyFloodGroupThreshold, floodThresholdByGroup, 1, int.MaxValue);
			floodThresholdByHost = GetRegValue(keyFloodSourceThreshold, floodThresholdByHost, 1, int.MaxValue);
		}

		protected override
		IEngine_VMPlacement
		SetupEngineImpl()
		{
			engine = EngineFactory.PowerSave();
			// NumReserveMachines comes from the base class and tells the engine how many machines
			// to keep in reserve.
			engine.NumReserveMachines = NumReserveMachines;

			return	(engine);
		}

		protected override
		void
		PrepareEngineProcess()
		{
			base.PrepareEngineProcess();

			OptimalPlacementParts.Verbose.Log("powersave params(interval): freeze={0}min flood=(h={1},g={2})/{3}min conflict={4}min", freezeInterval, floodThresholdByHost, floodThresholdByGroup, refFloodMinutes, refConflictMinutes);

			//最適配置計画を停止する物理OSかどうかを取得する
			CheckSkipMode();

			//予備系物理OSの場合は、コールドスタンバイを行わない。
			CheckSpareHost();

			//計画直後の省電力実行を抑止設定がONか、
			CheckFreeze();

			//最適配置計画の異常検知を行う。
			CheckPreviousStatus();

			//依存関係に起因した物理OS停止でないかを判定する
			CheckDependency();
		}

		protected override
		void
		PrepareSetup()
		{
			//競合する最適配置計画が実行中でないことの確認を行う
			{
				// The first Failover or LoadBalance type registered for the group records a
				// Canceled/ConflictOperation result and sets a non-forced wait on the host. It
				// then calls ThrowCancelException.
				ICollection<OptimalPlacementType> placementSet = OptimalPlacementRegistry.Instance.GetPlacementTypes(TargetGroup.Identifier);
				foreach (OptimalPlacementType types in placementSet)
				{
					if (types == OptimalPlacementType.Failover
					|| 	types == OptimalPlacementType.LoadBalance)
					{
						MessageEventArgs mea = new MessageEventArgs(Resource.PowerSave_ForceCancel, EventHistoryLevel.None, Progress);
						StatusDescriptionWithLevel(this, mea);
						
						//配置計画結果履歴にキャンセルしたならけた位　cancelledを設定
						RecommendationResultHistory.Instance.SetResult(
							JobId, 
							SourceVMServer, 
							RecommendationResult.Canceled,
							RecommendationState.ConflictOperation);

						//最適配置計画実行履歴を更新する。
						int wait = RecommendationResultHistory.Instance.SetWait(SourceVMServer, false);
						OptimalPlacementParts.Info.Log("power-save wait {0}min. for {1}.", wait, SourceVMServer.Name);

						base.ThrowCancelException();
					}
				}
			}
		}

		private
		void
		CheckPreviousStatus()
		{
			//同じグループのタスクを取得する
			Dictionary<Guid, RecommendationHistoryInfo[]>	prevInfo = RecommendationResultHistory.Instance.GetAllHistories(TargetGroup, refFloodMinutes);
			// With nothing in the flood window, the conflict check is also skipped, even though it
			// uses its own window.
			if (prevInfo.Count == 0)
			{
				return;
			}

			//同じ物理OSの成功した履歴があるかどうか--->異常検知
			if (prevInfo.ContainsKey(SourceVMServer.Identifier))
			{
				// Only the source host's own entries go to the per-host check. All hosts' entries
				// go to the group check below.
				CheckFloodBySource(prevInfo[SourceVMServer.Identifier]);
			}

			//同じグループ内での異常検知
			CheckFlood(prevInfo);

			//同じグループ内の競合する最適配置計画を異常検知する。
			CheckConflictStatus();
		}

		/// <summary>
		/// 直近の抑止を確認する
		/// </summary>
		private
		void
		CheckFreeze()
		{
			//対象グループ直近（抑止以内）の実行記録を取得する
			Dictionary<Guid, RecommendationHistoryInfo[]> prevInfo = RecommendationResultHistory.Instance.GetAllHistories(TargetGroup, freezeInterval);
			if (prevInfo.Count == 0)
			{
				return;
			}

			RecommendationHistoryInfo[]	infoSet;
			// The freeze triggers if any host in the group has a completed power-save with the
			// WithShutdown bit set inside freezeInterval.
			foreach (Guid id in prevInfo.Keys)
			{
				infoSet = prevInfo[id];

				bool exists = Array.Exists(infoSet, delegate(RecommendationHistoryInfo info)
				{
					return	(info.Type == OptimalPlacementType.PowerSave 
					&&   info.Result == RecommendationResult.Completed 
					&&  (info.State & RecommendationState.WithShutdown) == RecommendationState.WithShutdown);
				});
				if (exists)
				{
					NotifyMessage(EventHistoryLevel.Info, Resource.PowerSave_FreezeOperation, SourceVMServer.Name);
					state |= RecommendationState.Freeze;
					IsExecutable = false;
					// A single matching entry is enough, so the search stops here.
					break;
				}
			}

			return;
		}

		private
		void
		CheckFloodBySource(RecommendationHistoryInfo[] prevInfoSet)
		{
			//異常を確認する
			if (prevInfoSet.Length == 0)
			{
				return;
			}

			//同じ物理OSで失敗した回数
			RecommendationHistoryInfo[] failinfo = Array.FindAll(prevInfoSet, delegate(RecommendationHistoryInfo info)
			{
				// Every power-save result other than Completed counts as a failure here, including
				// Skipped and Canceled.
				return	(info.Result != RecommendationResult.Completed 
					 &&  info.Type == OptimalPlacementType.PowerSave);
			});

			if (floodThresholdByHost < failinfo.Length)
			{
				OptimalPlacementParts.Info.Log("flood of operations is detected on host({0}).", SourceVMServer.Name);
				IsExecutable = false;
				NotifyMessage(EventHistoryLevel.Info, Resource.PowerSave_DetectFlood, SourceVMServer.Name);
				
				state |= RecommendationState.Flood;
			}

			return;
		}


		private
		void
		CheckFlood(Dictionary<Guid, RecommendationHistoryInfo[]>  prevInfo)
		{
			//異常を確認する
			if (prevInfo.Count == 0)
			{
				return;
			}

			//同じグループで、成功した、または省電力以外の履歴の件数
			int count = 0;
			RecommendationHistoryInfo[] infoSet;
			foreach (Guid id in prevInfo.Keys)
			{

				// An entry counts if it completed, whatever its type, or if it is not a
				// power-save, whatever its result. A failed LoadBalance counts, a failed PowerSave
				// does not.
				infoSet = Array.FindAll(prevInfo[id], delegate(RecommendationHistoryInfo info)
				{
					return	(info.Result == RecommendationResult.Completed 
					 	 ||  info.Type != OptimalPlacementType.PowerSave
					);
				});
				if (infoSet != null)
				{
					count += infoSet.Length;
				}
			}

			if (floodThresholdByGroup < count)
			{
				OptimalPlacementParts.Info.Log("flood of operations was detected on group with host({0}).", SourceVMServer.Name);
				IsExecutable = false;
				NotifyMessage(EventHistoryLevel.Info, Resource.PowerSave_DetectFlood, SourceVMServer.Name);
				
				state |= RecommendationState.Flood;
			}
			
			return;
		}

		private
		void
		CheckConflictStatus()
		{
			//同じグループの他のタスクの異常を確認
			//ターゲットグループを取得する
			//グループについて直近分だけのタスクを取得する
			Dictionary<Guid, RecommendationHistoryInfo[]> prevInfo = RecommendationResultHistory.Instance.GetAllHistories(TargetGroup, refConflictMinutes);
			if (prevInfo.Count == 0)
			{

				return;
			}

			//競合する配置計画（LoadBalance、Failover）の実行結果が一件でも存在すれば
			bool invalid = false;
			RecommendationHistoryInfo[]	infoSet;

			foreach (Guid id in prevInfo.Keys)
			{
				infoSet = prevInfo[id];
				// Any non-power-save entry in the conflict window, whether LoadBalance, Failover
				// or another type, and whatever its result, marks a conflict.
				bool exists = Array.Exists(infoSet,delegate(RecommendationHistoryInfo info)
				{
					return	(info.Type != OptimalPlacementType.PowerSave);
				});
				if (exists)
				{
					invalid = true;
					break;
				}
			}

			if (invalid)
			{
				OptimalPlacementParts.Info.Log("conflict operation is detected on host({0}).", SourceVMServer.Name);
				NotifyMessage(EventHistoryLevel.Info, Resource.PowerSave_DetectConflictOperation, SourceVMServer.Name);
				
				state |= RecommendationState.ConflictOperation;
				IsExecutable = false;
			}

			return;
		}


		private
		void
		CheckSkipMode()
		{
			//取得した最適配置計画の結果を参照して、今回の最適配置計画を抑止する状態であるか
			RecommendationResultHistory historyMgr = RecommendationResultHistory.Instance;

			//混在モードの場合は、最適配置計画の抑止制御対象にならないので、常にFalse
			skipMode = historyMgr.IsHolded(SourceVMServer);
			// The held duration below is only logged. PostEngineProcess reads it again for the
			// user message.
			if (skipMode)
			{
				int holded = historyMgr.GetHoldedDuration(SourceVMServer);
				OptimalPlacementParts.Trace.Log("powersave is holded(left={0}min).", holded);

				state |= RecommendationState.Wait;
				IsExecutable = false;
			}

			return;
		}

		private
		void
		CheckSpareHost()
		{
			//対象の物理OSが予備系フラグがON
			if (((int)SourceHost.OptimizedPlacementFlag & (int)OptimizedPlacementFlag.Spare) == (int)OptimizedPlacementFlag.Spare)
			{
				// Bit test on the host's placement flags; other bits do not affect the result.
				state |= RecommendationState.Spare;
				IsExecutable = false;

				OptimalPlacementParts.Info.Log("host is spare --> skip");
				NotifyMessage(EventHistoryLevel.Info, Resource.PowerSave_DetectSpare, SourceVMServer.Name);

			}

			return;
		}

		private
		void
		CheckDependency()
		{
			//物理OSの依存関係を取得する
			//全ての物理OSに対して探索を実施し、物理OS全体の依存関係から対象の物理OSの依存関係を取得する
			using (MyTransaction tran = MyTransaction.Begin())
			{
				// Looks up the machines that depend on the source server's startup dependency
				// property. A non-empty result means shutting the host down is not allowed.
				IDictionary<Guid, Machine> dependencymachines = tran.GetDependencySource(SourceVMServer, tran.GetDependencyProperty(
								SourceVMServer, DependencyOperationType.Startup));
				if (dependencymachines == null
				|| dependencymachines.Count == 0)
				{
					return;
				}

				state |= RecommendationState.Dependency;
				IsExecutable = false;

				OptimalPlacementParts.Info.Log("detect dependency --> skip");
				NotifyMessage(EventHistoryLevel.Info, Resource.PowerSave_DetectDependency, SourceVMServer.Name);

			}

			return;
		}

		protected override
		void
		PostEngineProcess(Workflow wf)
		{
			Int32	duration;

			//スキップモード実行中の処理場で終わったか？
			if (skipMode)
			{
				// A held host gets a Skipped/Wait record and a message with the remaining hold
				// minutes. No wait period is set here.
				RecommendationResultHistory.Instance.SetResult(JobId, SourceVMServer, RecommendationResult.Skipped, RecommendationState.Wait);

				duration = RecommendationResultHistory.Instance.GetHoldedDuration(SourceVMServer);
				NotifyMessage(EventHistoryLevel.Info, Resource.PowerSave_Holded, SourceVMServer.Name, duration);

				return;
			}

			// A null engine means SetupEngineImpl did not run, so no engine state is available.
			RecommendationState	final = (null == engine) ? RecommendationState.None : engine.RecommendationState;
			// A workflow exists and the engine did not report Reserved, so the result is Completed
			// with the engine's state alone. Reasons collected in this.state are not included.
			if (wf != null && !HasFlag(final, RecommendationState.Reserved))
			{
				RecommendationResultHistory.Instance.SetResult(JobId, SourceVMServer, RecommendationResult.Completed, final);
				
				return;
			}

			//予約状態の場合、状態残しておくことで、次回は対象物理OSを対象としない

			//Recommendの処理フローが正常に実行された場合は、CompleteをRecommend履歴に設定を行う。
			//中止された場合は、　Cancelをセットする
			RecommendationState result = final | this.state;
			// Used when there is no workflow or the engine reported Reserved. The collected
			// pre-check reasons are merged in so that SetResult can classify them.
			SetResult(result);

			return;
		}

		/// <summary>
		/// Classifies the flags passed in, not the field of the same name, by precedence. The first
		/// group gives Failed with a non-forced wait, the second gives Failed with a forced wait,
		/// Freeze alone gives Skipped, and anything else gives Completed.
		/// </summary>
		protected
		void
		SetResult(RecommendationState state)
		{
			//どんな状態だったら、成功したのか。
			RecommendationResult	result = RecommendationResult.Completed;

			//失敗させる状態か
			bool	fail = false;

			//held, startup, excluded
			bool	forcely = true;

			// The first group takes priority, e.g. Flood|ConflictOperation lands here, so the
			// later wait is non-forced.
			if (HasFlag(state, RecommendationState.Hold | RecommendationState.Unmanaged | RecommendationState.ComplexRestriction | RecommendationState.Flood | RecommendationState.Dependency | RecommendationState.Spare))
			{
				result = RecommendationResult.Failed;
				fail = true;
				forcely = false;
			}
			else if ( HasFlag(state, RecommendationState.LowPriority |RecommendationState.ConflictOperation | RecommendationState.Reserved | RecommendationState.NotAllowed | RecommendationState.Capacity | RecommendationState.HighLoad))
			{
				result = RecommendationResult.Failed;
				fail = true;
			}
			else if (HasFlag(state, RecommendationState.Freeze))
			{
				result = RecommendationResult.Skipped;
			}

			RecommendationResultHistory historyMgr = RecommendationResultHistory.Instance;

			historyMgr.SetResult(JobId, SourceVMServer, result, state);

			OptimalPlacementParts.Trace.Log("power-save recommendation : result={0} reason={1}", result, state);

			//一定時間休止を行うかどうか
			if (fail)
			{
				// SetWait returns the wait length in minutes. The user is notified only when it is
				// positive.
				int	duration = historyMgr.SetWait(SourceVMServer, forcely);
				if (0 < duration)
				{
					OptimalPlacementParts.Trace.Log("set wait-mode on host({0}) : {1}min.", SourceVMServer.Name, duration);
					NotifyMessage(EventHistoryLevel.None, Resource.PowerSave_EnterWaitMode, SourceVMServer.Name, duration);
				}
			}

			return;
		}

		private
		bool
		HasFlag(RecommendationState actual, RecommendationState expect)
		{
			// True when any bit of expect is set in actual, so a combined mask means "any of
			// these", not "all of these".
			return	!((actual & expect) == 0);
		}
	}
}

/*
 * Searches for a set of VM moves that relieves a source host, using simulated host and VM
 * performance figures. Search picks the target VMs, merging Eq-restricted VMs into combined VMs,
 * and checks the memory data. It then runs a depth-first search with no startup hosts, followed by
 * one search for each startup-host count up to MaxStartupHost. Each search trial-applies moves
 * with Move and Undo on shared simulated state, so every Move must be paired with an Undo before
 * the next trial. Finished solutions are stored as Candidates; OutputResult replays them in
 * ascending Score order until Output accepts one. Subclasses supply the scoring and the
 * source/destination feasibility tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.Model;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.OptimalPlacement.TaltanorDev
{
	// ZenvoNor.Resource of the one library would hide this part's resources otherwise.
	using Resource = ZenvoNor.ActionSequence.Resource;
	/// <summary>
	/// OptimalPlacement戦略クラス
	/// </summary>
	abstract class Strategy_VMPlacement<T> : StrategyBase_VMPlacement<T> where T : IEngine_VMPlacement
	{
		/// <summary>
		/// VMs recorded in each candidate's Outsources instead of its MoveInfos; PushCandidate
		/// leaves them out of the move list, and OutputResult adds a chosen candidate's entries
		/// back here.
		/// </summary>
		internal List<VirtualMachinePerformance> OutsourceTargets { get; set; }	//追加対象の仮想マシン

        /// <summary>
        /// Node budget for SearchRecursive. nodeRemaining starts from it when the object is built
        /// and is only ever decremented, so the 5000 steps cover every search this instance runs.
        /// </summary>
        private const int maxStep = 5000;
        /// <summary>
        /// The fallback passed both to EngineRegistry.GetDouble and to AdjustThreshold. Initialize
        /// keeps the clamped result in reservedCpuThreshold for ReservedResourceScore.
        /// </summary>
        private const double defaultReservedCpuThreshold = 0.7;
        private const string keyReservedCpuThreshold = "ReservedCpuThreshold";
        private double reservedCpuThreshold;
        /// <summary>
        /// Memory counterpart of the CPU threshold, clamped to
        /// 0..HostMachinePerformance.ReservedMemMax in Initialize.
        /// </summary>
        private const double defaultReservedMemThreshold = 0.5;
        private const string keyReservedMemThreshold = "ReservedMemThreshold";
        private double reservedMemThreshold;

		private int nodeRemaining = maxStep;

		/// <summary>
		/// The cache is created lazily on first access and reused afterwards.
		/// </summary>
		protected CmdbCache CmdbCache { 
			get 
			{
				//キャッシュ取得失敗時は再取得
				if (cmdbCache == null)
				{
					cmdbCache = new CmdbCache();
				}
				return cmdbCache;
			}
		}
		/// <summary>
		/// Set in Initialize from CmdbCache. When true, GetMemoryUsage reports VM MemorySize and
		/// ResetPerfs derives host memory usage from assigned memory.
		/// </summary>
		protected virtual bool UseMemorySizeAsUsage { get; private set; }
		/// <summary>
		/// Set by Search from ValidateMemoryStatus on every run.
		/// </summary>
		protected bool UseMemoryCheck { get; set; }
		private CmdbCache cmdbCache;

		/// <summary>
		/// Upper bound on search depth, counted in member VMs. SearchRecursive stops at this value
		/// or at TargetVMBase.Count, whichever comes first.
		/// </summary>
		protected virtual int MaxTargets { get { return int.MaxValue;} }
		protected virtual HostMachinePerformance SourceHost { get { return Engine.SourceHost; } }
		/// <summary>
		/// May hold combined Eq VMs, each standing for several real VMs. TargetVMBase lists the
		/// expanded members, so a group of three adds one entry here and three there.
		/// </summary>
		protected virtual List<VirtualMachinePerformance> TargetVM { get; set; }
		protected virtual List<VirtualMachinePerformance> TargetVMBase { get; set; }
		/// <summary>
		/// Rebuilt by every Search(num) call: the destination-eligible hosts plus any hosts marked
		/// IsSelected for startup.
		/// </summary>
		protected virtual List<HostMachinePerformance> DestinationHost { get; set; }
		public RestrictionManager RestrictionManager { get { return restrictionManager; } }
		private RestrictionManager restrictionManager;
		/// <summary>
		/// Per-VM cache of the hosts whose datastores the VM shares, filled by InitLocationMap.
		/// </summary>
		private Dictionary<VirtualMachinePerformance, HashSet<HostMachinePerformance>> locationMap = new Dictionary<VirtualMachinePerformance, HashSet<HostMachinePerformance>>();

		protected virtual bool Failover { get { return false; } }
		/// <summary>
		/// Counts PushCandidate calls since the last ResetPerfs. Reaching Engine.SearchMax makes
		/// PushCandidate return true, which unwinds the recursion.
		/// </summary>
		protected int ResultCounter { get; set; }
		protected List<Candidate> Candidates { get; private set; }
		protected StrategyFlags Flags { get; set; }
		/// <summary>
		/// Search runs one extra pass for each count from 1 to this value, unless HasCompleteResult
		/// ends the loop early.
		/// </summary>
		protected virtual int MaxStartupHost { get { return 1; } }

		/// <summary>
		/// When true, SearchRecursive accepts hosts that do not share a datastore with the VM, and
		/// FailoverScore adds a penalty for them.
		/// </summary>
		protected virtual bool DoMove { get { return false; } }

		/// <summary>
		/// Accumulated during the search and read by OutputResult logging and
		/// SendNotifyForEmptyResult. Bits are only ever set, never cleared, in this class.
		/// </summary>
		[Flags]
		protected enum StrategyFlags
		{
			None = 0,
			Interrupted = 1 << 0,
			TargetIsNotFound = 1 << 1,
			ReachMaxDepth = 1 << 2,
		}

		/// <summary>
		/// Snapshot of one solution: the moves, the outsourced VMs and the startup hosts, with a
		/// Score from GetCandidateScore. CompareTo orders candidates by ascending Score.
		/// </summary>
		protected class Candidate : IComparable<Candidate>
		{
			/// <summary>
			/// Static, so Ids keep increasing across all candidates built, not per search.
			/// </summary>
			public static long counter;
			public long Id { get; set; }
			public List<MoveInfo> MoveInfos { get; set; }
			public int CpuUsage { get; set; }
			public double Score { get; set; }
			public List<VirtualMachinePerformance> Outsources { get; set; }
			public List<HostMachinePerformance> StartupHosts { get; set; }
			/// <summary>
			/// Moves plus outsourced VMs. PushCandidate discards a candidate whose Size is 0.
			/// </summary>
			public int Size { get { return MoveInfos.Count + Outsources.Count; } }

			public Candidate()
			{
				Id = counter++;
				MoveInfos = new List<MoveInfo>();
				StartupHosts = new List<HostMachinePerformance>();
				Outsources = new List<VirtualMachinePerformance>();
			}

			/// <summary>
			/// Equal scores compare as 0, and List.Sort is not stable, so the order among tied
			/// candidates is not fixed.
			/// </summary>
			public int CompareTo(Candidate other)
			{
				if (Score == other.Score)
				{
					return 0;
				}
				return Score > other.Score ? 1 : -1;
			}
		}

		public Strategy_VMPlacement() : base()
		{
			OutsourceTargets = new List<VirtualMachinePerformance>();
			Candidates = new List<Candidate>();
		}

		/// <summary>
		/// When Engine is null the message is formatted and then dropped.
		/// </summary>
		protected void NotifyMessage(EventHistoryLevel level, string messageFormat, params object[] args)
		{
			// EventHistoryへNotifyする
			string message = string.Format(messageFormat, args);
			MessageEventArgs eventArgs = new MessageEventArgs(message, level, 0);
			if (Engine != null)
			{
				Engine.NotifyMessage(eventArgs);
			}
		}
		/// <summary>
		/// Sends the formatted text to the event history through NotifyMessage and, when Engine is
		/// present, to the event log under the given event id.
		/// </summary>
		protected void NotifyMessageAndEvent(EventHistoryLevel level, PlacementEventId eventLogId, string messageFormat, params object[] args)
		{
			// EventHistoryへNotifyする
			string message = string.Format(messageFormat, args);
			EventLogArgs eventLogArgs = new EventLogArgs(message, EventLogArgs.ConvertType(level), (int)eventLogId);

			NotifyMessage(level, message);

			// ManagementPackへNotifyする
			if (Engine != null)
			{
				Engine.NotifyEvent(eventLogArgs);
			}
		}

		public override void Initialize()
		{
			// The base is initialized first, because Engine.RestrictionManager and the registry
			// values are read right after.
			base.Initialize();

			restrictionManager = Engine.RestrictionManager;
			Flags = StrategyFlags.None;

			// Each registry value is clamped into 0..ReservedCpuMax (or ReservedMemMax), with the
			// default given as the fallback.
			reservedCpuThreshold = AdjustThreshold(EngineRegistry.GetDouble(keyReservedCpuThreshold, defaultReservedCpuThreshold), 0d, HostMachinePerformance.ReservedCpuMax, defaultReservedCpuThreshold);
			reservedMemThreshold = AdjustThreshold(EngineRegistry.GetDouble(keyReservedMemThreshold, defaultReservedMemThreshold), 0d, HostMachinePerformance.ReservedMemMax, defaultReservedMemThreshold);
            UseMemorySizeAsUsage = CmdbCache.UseVMSizeAsHostMemoryUsage;

            string message;
            message = string.Format("Reservation Threshold: cpu={0}/{1} mem={2}/{3}",
                    reservedCpuThreshold, HostMachinePerformance.ReservedCpuMax,
                    reservedMemThreshold, HostMachinePerformance.ReservedMemMax);
            NotifyMessage(EventHistoryLevel.Information, message);
            StrategyBase.Trace1.Log("{0}, MemorySizeMode={1}", message, UseMemorySizeAsUsage);
		}

        //Override to restore reservedCpu/MemorySize and EstimatedMemoryUsage
        protected override void ResetPerfs()
        {
            // After the base reset, each host gets its system share added to the reserved figures.
            // For example, TotalCpuMHz 10000 with HostSystemCpuRatio 0.05 reserves Ceiling(500) =
            // 500 MHz.
            base.ResetPerfs();

            foreach (HostMachinePerformance hostPerf in hostPerfs.Values)
            {
                int sysCpu = (int)Math.Ceiling(hostPerf.TotalCpuMHz * CmdbCache.HostSystemCpuRatio);
                hostPerf.EstimatedReservedCpuMHz += sysCpu;
                int sysMem = (int)Math.Ceiling(hostPerf.MemorySize * CmdbCache.HostSystemMemoryRatio);
                hostPerf.EstimatedReservedMemorySize += sysMem;
                // In memory-size mode, usage becomes the assigned memory plus the system share.
                if (UseMemorySizeAsUsage)
                {
                    hostPerf.EstimatedMemoryUsage = hostPerf.AssignedMemorySize + sysMem;
                }
                // Estimated memory usage is raised to at least the reserved size whenever the
                // reported MemoryUsage is below it.
                if (hostPerf.MemoryUsage < hostPerf.EstimatedReservedMemorySize)
                {
                    hostPerf.EstimatedMemoryUsage = hostPerf.EstimatedReservedMemorySize;
                }
            }
            //TargetVM/SimulatedParentのリセット
            if (TargetVM != null)
            {
                foreach (VirtualMachinePerformance targetVMPerf in TargetVM)
                {
                    // Combined Eq VMs get their simulated location put back to Parent, so each
                    // pass starts with the group on its source host.
                    if (targetVMPerf.EqGroup != null)
                    {
                        //Note: TargetVMが更新される前のSourceHostのEqGroupを使っている
                        //      TargetVMが変更されるのはフォールトホスト->遷移して違うEqGroupにはならないはず
                        targetVMPerf.SimulatedParent = targetVMPerf.Parent;
                    }
                }
            }
            // Cleared here so the Engine.SearchMax limit applies separately to each pass.
            ResultCounter = 0;
        }

		// 制約を元に最適化し、答えを出力する
		public override void Search()
		{
			StrategyBase.Trace1.Log("call");
			// Ne relations are applied to all VMs before targets are chosen, because
			// IncludeNeMember relies on the resulting NeGroup lists.
			this.RestrictionManager.ApplyNeRelations(AllVM());

			SelectTargetVM();
			SelectAdditional();

            // Fills locationMap for every target up front and logs the hosts each VM cannot reach
            // by shared storage.
            TargetVM.ForEach(delegate(VirtualMachinePerformance vmPerf) { InitLocationMap(vmPerf); });		//ストレージの不一致をバリデーションする
            UseMemoryCheck = ValidateMemoryStatus();		//メモリ情報のバリデーション
            StrategyBase.Trace1.Log("memory check = {0}", UseMemoryCheck);
            if (!UseMemoryCheck)
            {
                NotifyMessage(EventHistoryLevel.Debug, Resource.VMPlacement_MemoryCheckIsDisabled);
            }
            // When validation fails, Search returns before OutputResult, so nothing is output at
            // all.
            if (!ValidateForSearch())
			{
				return;
			}
			// The first pass uses no startup hosts; later passes call SearchWithStartup, which
			// resets the simulated state before searching.
			Search(0);
			StrategyBase.Trace1.Log("max-search-count: {0}", MaxStartupHost);
			for (int i = 1; i <= MaxStartupHost; i++)
			{
				if (HasCompleteResult)
				{
					StrategyBase.Trace5.Log("detect complete-result");
					break;
				}
				SearchWithStartup(i);
			}
			// SearchAdditional runs only when no pass produced a candidate.
			if (Candidates.Count == 0)
			{
				SearchAdditional();
			}
			OutputResult();
		}

		/// <summary>
		/// False here, so unless overridden every startup count up to MaxStartupHost is tried.
		/// </summary>
		protected virtual bool HasCompleteResult { get { return false; } }

		protected void SelectTargetVM()
		{
			// Keeps active, managed VMs that are neither on hold nor dependent on the source host
			// under the current Failover mode.
			var rawVMs = SourceHost.Children.FindAll(delegate(VirtualMachinePerformance vmPerf) {
				return vmPerf.IsActive && vmPerf.IsManaged && !this.RestrictionManager.HasHold(vmPerf.Machine) && !this.RestrictionManager.IsDependent(vmPerf.Machine, SourceHost.Machine, Failover);
			});
			// Merges Eq-related VMs into combined VMs before the IsTarget filter is applied to
			// each entry.
			var vmList = CreateEqVMList(rawVMs);
			var targets = new List<VirtualMachinePerformance>();
			var tmpTargetVMBase = new List<VirtualMachinePerformance>();
			foreach (VirtualMachinePerformance vmPerf in vmList)
			{
				if (IsTarget(vmPerf))
				{
					targets.Add(vmPerf);
					if (vmPerf.EqGroup == null)
					{
						tmpTargetVMBase.Add(vmPerf);
					}
					else
					{
						// A combined VM contributes every one of its members to TargetVMBase, so
						// the depth limit counts real VMs.
						vmPerf.EqGroup.ForEach(delegate(VirtualMachinePerformance perf) { tmpTargetVMBase.Add(perf); });
					}
				}
            }
			TargetVM = targets;
			TargetVMBase = tmpTargetVMBase;
		}

		protected virtual void SelectAdditional()
		{ }

		protected virtual int SearchForRestrictedVM()
		{
			return 0;
		}

		protected virtual void SearchWithStartup(int num)
		{
			// Clears the previous pass's simulated moves and counters before the next search.
			ResetPerfs();
			Search(num);
		}
		/// <summary>
		/// Marks the chosen startup hosts, rebuilds DestinationHost and starts the recursion at the
		/// depth returned by SearchForRestrictedVM.
		/// </summary>
		protected void Search(int num)
		{
			StrategyBase.Trace1.Log("called, startup_num={0}", num);
			var startupHosts = SelectStartupHosts(num);
			// 候補削減のため起動ホストの数が同じであれば探索をスキップする
			if (startupHosts == null && num > 0 || startupHosts != null && num > startupHosts.Length)
			{
				StrategyBase.Trace1.Log("condition is same as the previous search : skip");
				return;
			}

			if (startupHosts != null)
			{
				// IsSelected lets these hosts into DestinationHost and makes PushCandidate record
				// them as StartupHosts.
				Array.ForEach(startupHosts, delegate(HostMachinePerformance hostPerf) { hostPerf.IsSelected = true; });
			}
			DestinationHost = AllHost(delegate(HostMachinePerformance hostPerf) {
				return IsDestination(hostPerf) || hostPerf.IsSelected;
			});
			int restrictedDepth = SearchForRestrictedVM();
			SearchRecursive(restrictedDepth);
		}

		/// <summary>
		/// Returns true to stop the whole search: either the node budget ran out or PushCandidate
		/// reached Engine.SearchMax. A false return lets the caller try its next move.
		/// </summary>
		protected virtual bool SearchRecursive(int depth)
		{
			// The budget is checked before anything else, so even a node that would succeed counts
			// against it.
			if (--nodeRemaining < 0)
			{
				StrategyBase.Trace1.Log("number of search step reached limitation");
				Flags |= StrategyFlags.Interrupted;
				return true;
			}

            // Once the source host is acceptable, the current simulated moves are recorded as a
            // candidate.
            if (SourceIsOK(SourceHost))
			{		
				StrategyBase.Trace5.Log("source host is ok.");
				return PushCandidate();
			}
			// Depth counts member VMs, so it can equal TargetVMBase.Count even when TargetVM holds
			// fewer entries.
			if (depth == TargetVMBase.Count || depth >= MaxTargets)
			{	//深さが仮想マシンの数を超えたとき(物理マシン数制限はいれてない)
				Flags |= StrategyFlags.ReachMaxDepth;
				return ReachedMaximumDepth(depth);
			}
			var moveInfos = new List<MoveInfo>();
			foreach (VirtualMachinePerformance targetVM in TargetVM)
			{
                // VMs already moved on this branch are not moved again.
                if (targetVM.IsMoved)
				{	//使用済みの仮想マシンは対象外
					continue;
				}
				var destinations = GetDestinations(targetVM, DestinationHost);
				if (destinations.Count == 0)
				{
					continue;
				}
				foreach (HostMachinePerformance destinationHost in destinations)
				{
					if (!this.RestrictionManager.CanMove(targetVM.Machine, destinationHost.Machine, Failover))
					{
						continue;
					}
					if (IncludeNeMember(targetVM, destinationHost))
					{
						continue;
					}
                    // A host without a shared datastore is allowed only when DoMove is set.
                    if (!IsOnSharedDatastore(targetVM, destinationHost) && !DoMove)
                    {
                        continue;
                    }
					// Trial move: feasibility is measured on the moved state, and Undo restores it
					// before the next host is tried. GetScore in CreateMoveInfo therefore sees the
					// pre-move state.
					Move(targetVM, destinationHost);
					int nextDepth = depth + (targetVM.EqGroup == null ? 1 : targetVM.EqGroup.Count);
					bool isOK = DestinationIsOK(destinationHost) && nextDepth <= MaxTargets;
					Undo(targetVM);
					if (isOK)
					{
						moveInfos.Add(CreateMoveInfo(targetVM, destinationHost));
					}
				}
			}
			// No feasible move remains, so the partial result reached so far is recorded. At depth
			// 0 this also sets TargetIsNotFound.
			if (moveInfos.Count == 0)
			{	// 目的地の候補なし（移動不可能）
				ConfirmIncompleteOutput(depth);
				return PushCandidate();
			}
			// Moves are tried in MoveInfo.CompareByScore order, and the first branch returning
			// true ends the loop.
			moveInfos.Sort(MoveInfo.CompareByScore);
			bool ret = false;
			foreach (MoveInfo moveInfo in moveInfos)
			{
				Move(moveInfo.vm, moveInfo.host);
				TraceLog(moveInfo, depth);
				// Depth advances by group size. For example, a combined VM of three moved at depth
				// 2 recurses at depth 5.
				int nextDepth = moveInfo.vm.EqGroup == null ? 1 : moveInfo.vm.EqGroup.Count;
				ret = SearchRecursive(depth + nextDepth);
				Undo(moveInfo.vm);
				if (ret)
				{
					break;
				}
			}
			return ret;
		}

		/// <summary>
		/// True when any Ne member that is active or selected sits, in the simulation, on the given
		/// host. This keeps Ne-related VMs off the same host.
		/// </summary>
		protected bool IncludeNeMember(VirtualMachinePerformance vmPerf, HostMachinePerformance hostPerf)
		{
			if (vmPerf.NeGroup == null || vmPerf.NeGroup.Count == 0)
			{
				return false;
			}
			var ret = vmPerf.NeGroup.FindAll(delegate(VirtualMachinePerformance p) { return (p.IsActive || p.IsSelected) && p.SimulatedParent == hostPerf; });
			return ret.Count > 0 ? true : false;
		}

		//移動先となるホストの仮想マシンに対する取得
		private List<HostMachinePerformance> GetDestinations(VirtualMachinePerformance targetVM, List<HostMachinePerformance> destinationCandidates)
		{
			// Unrestricted VMs get every candidate host. Datastore sharing and feasibility for
			// them are checked later, in SearchRecursive.
			if (!this.RestrictionManager.IsRestricted(targetVM.Machine))
			{
				return GetDestinationAdditional(destinationCandidates);
			}

			var restrictedCands = new List<HostMachinePerformance>();
			var targetCands = this.RestrictionManager.GetCandidates(targetVM.Machine, destinationCandidates, Failover, true);
			if (targetCands.Length == 0)
			{
				return restrictedCands;
			}
			// Once a feasible host has been found at some priority level, any later host with a
			// higher level ends the walk. If no host is feasible yet, curPriority stays at
			// int.MaxValue and nothing breaks. For example, levels [1,2] with the level-1 host
			// feasible yield only that host.
			int curPriority = int.MaxValue;		//現時点までの保護の優先度
			foreach (HostMachinePerformance hostPerf in targetCands)
			{
                int hostPriority = this.RestrictionManager.GetPriorityLevel(targetVM.Machine, hostPerf.Machine, false);
				//探索している対象の優先度(保護の優先度ではない)が保護の優先度を上回ってたら break
				if (hostPriority > curPriority)
				{
					break;
				}
				if (!IsOnSharedDatastore(targetVM, hostPerf))
				{//ホストから共有ストレージが見えない場合、移動対象とみなさない。
					continue;
				}
				Move(targetVM, hostPerf);
				bool isOK = DestinationIsOK(hostPerf);
				Undo(targetVM);
				if (!isOK)
				{
					continue;
				}
				curPriority = hostPriority;
				restrictedCands.Add(hostPerf);
			}
			return GetDestinationAdditional(restrictedCands);
		}

		protected virtual List<HostMachinePerformance> GetDestinationAdditional(List<HostMachinePerformance> candidates)
		{
			return candidates;
		}

		protected virtual bool ValidateForSearch()
		{
			return true;
		}

		/// <summary>
		/// Hitting the depth limit records the current state as a candidate, like a successful
		/// source check.
		/// </summary>
		protected virtual bool ReachedMaximumDepth(int depth)
		{
			StrategyBase.Trace1.Log("Reached maximum depth(actual={0} max={1}), or number of targets", depth, MaxTargets);
			return PushCandidate();
		}

		protected virtual HostMachinePerformance[] SelectStartupHosts(int num)
		{
			// No startup hosts by default.
			return new HostMachinePerformance[0];
		}

		/// <summary>
		/// Depth 0 means no move was possible from the start, which sets TargetIsNotFound.
		/// </summary>
		protected virtual void ConfirmIncompleteOutput(int depth)
		{
			StrategyBase.Trace5.Log("called: depth={0}", depth);
			if (depth == 0)
			{
				Flags |= StrategyFlags.TargetIsNotFound;
			}
		}

		/// <summary>
		/// Builds a candidate from the current simulated state. Each VM flagged IsSelected that is
		/// not in OutsourceTargets becomes a move to its SimulatedParent.
		/// </summary>
		protected bool PushCandidate()
		{
			StrategyBase.Trace5.Log("call");
			var newCan = new Candidate();
            var selectedVMs = AllVM(delegate(VirtualMachinePerformance vmPerf) { return vmPerf.IsSelected && !OutsourceTargets.Contains(vmPerf); });
			foreach (VirtualMachinePerformance vmPerf in selectedVMs)
			{
				var info = new MoveInfo();
				info.vm = vmPerf;
				info.host = vmPerf.SimulatedParent;
				newCan.MoveInfos.Add(info);
			}
			//追加の対象も候補に加える
			OutsourceTargets.ForEach(delegate(VirtualMachinePerformance target) { newCan.Outsources.Add(target); });
			newCan.CpuUsage = SourceHost.EstimatedUsage;
			var startupHosts = AllHost(delegate(HostMachinePerformance hostPerf) {
                return hostPerf.IsSelected;
			});
			newCan.StartupHosts = startupHosts;
			newCan.Score = GetCandidateScore(newCan);
			// An empty candidate is discarded and returns false, so the search continues without
			// spending the SearchMax count.
			if (newCan.Size == 0)
			{
				StrategyBase.Trace1.Log("result is empty");
				return false;
			}
			bool existsInCandidates = Candidates.Exists(delegate(Candidate other) {
				return IsSameCandidate(newCan, other);
			});
			// Duplicates are not stored but still count toward Engine.SearchMax.
			if (existsInCandidates)
			{
				StrategyBase.Trace5.Log("ignore candidate");
				return ++ResultCounter >= Engine.SearchMax;
			}
			StrategyBase.Trace1.Log("push id={0} size={1} usage={2} score={3}", newCan.Id, newCan.Size, newCan.CpuUsage, newCan.Score);
			Candidates.Add(newCan);
			return ++ResultCounter >= Engine.SearchMax;
		}

		/// <summary>
		/// Two candidates match when their sizes and startup-host counts are equal and every move
		/// in source appears in target. Outsources and the identities of the startup hosts are not
		/// compared.
		/// </summary>
		private bool IsSameCandidate(Candidate source, Candidate target)
		{
			if (source.Size != target.Size || source.StartupHosts.Count != target.StartupHosts.Count)
			{
				return false;
			}
			bool ret;
			foreach (MoveInfo sinfo in source.MoveInfos)
			{
				ret = target.MoveInfos.Exists(delegate(MoveInfo tinfo) {
					return sinfo.vm == tinfo.vm && sinfo.host == tinfo.host;
				});
				if (!ret)
				{
					return false;
				}
			}
			return true;
		}

		protected virtual void OutputResult()
		{
			StrategyBase.Trace1.Log("called, num_candidates={0} flags={1}", Candidates.Count, Flags);
			// With no candidates, the reason is reported and Output runs on the freshly reset
			// state.
			if (Candidates.Count == 0)
			{
				SendNotifyForEmptyResult();
				ResetPerfs();
				Output();
				return;
			}
			// Candidates are sorted by ascending Score. Each one is replayed from a reset state,
			// and the first whose Output returns true ends the loop.
			Candidates.Sort();
			foreach (Candidate candidate in Candidates)
			{
				ResetPerfs();
				candidate.MoveInfos.ForEach(delegate(MoveInfo minfo) { Move(minfo.vm, minfo.host); });
				candidate.StartupHosts.ForEach(delegate(HostMachinePerformance host) { host.IsSelected = true; });
				// Entries added for earlier candidates remain in OutsourceTargets; only duplicates
				// are skipped.
				foreach (VirtualMachinePerformance target in candidate.Outsources)
				{
					if (!OutsourceTargets.Contains(target))
					{
						OutsourceTargets.Add(target);
					}
				}
				OutputResultAdditional();
				StrategyBase.Trace1.Log("try-output: id={0}", candidate.Id);
				bool ret = Output();
				if (ret)
				{
					return;
				}
			}
		}

		protected virtual void OutputResultAdditional()
		{ }

		protected virtual void SearchAdditional()
		{ }

		protected virtual void SendNotifyForEmptyResult()
		{
			if ((Flags & StrategyFlags.Interrupted) == StrategyFlags.Interrupted)
			{
				NotifyMessage(EventHistoryLevel.Debug, Resource.VMPlacement_SearchIsInterrupted);
			}
		}

        /// <summary>
        /// Returns target unchanged when restrictions are disabled or target has no Eq, and then
        /// notInList is null. Otherwise notInList receives the Eq machines absent from vmList. The
        /// same eqSet collection is reused and trimmed for that.
        /// </summary>
        protected VirtualMachinePerformance CreateEqVM(VirtualMachinePerformance target, ICollection<VirtualMachinePerformance> vmList, out ICollection<Machine> notInList)
        {
            notInList = null;
            if (!restrictionManager.Enable || !restrictionManager.HasEq(target.Machine))
            {
                //restrictionManagerは無効 or targetVMにEqなし
                return target;
            }

            //vmListからターゲットVMからみたEq-VM群をfilter
            var eqVMs = new List<VirtualMachinePerformance>();
            var eqSet = restrictionManager.GetEqSet(target, vmList, true);
            foreach (VirtualMachinePerformance vmPerf in vmList)
            {
                if (eqSet.Contains(vmPerf.Machine))
                {
                    eqVMs.Add(vmPerf);
                }
            }
            //EQ-VMをeqSetから除去
            foreach (VirtualMachinePerformance vmPerf in eqVMs)
            {
                eqSet.Remove(vmPerf.Machine);
            }
            notInList = eqSet;
            //filterされた結果0 or 1 なのであれば VMを作る必要がない
            if (eqVMs.Count <= 1)
            {
                return target;
            }
            //EqGroup持つ架空のVMを作る
            return new VirtualMachinePerformance(eqVMs);
        }

		/// <summary>
		/// Groups Eq-related VMs into one combined VM each. checkList stops a group's members from
		/// being processed again when the loop reaches them. Eq machines not found in rawVMs are
		/// ignored.
		/// </summary>
		protected List<VirtualMachinePerformance> CreateEqVMList(ICollection<VirtualMachinePerformance> rawVMs)
		{
			var retList = new List<VirtualMachinePerformance>();
			var checkList = new HashSet<Guid>();
			//VM = VMPerfの辞書
			var vmMap = new Dictionary<Guid, VirtualMachinePerformance>();
			foreach (VirtualMachinePerformance vmPerf in rawVMs)
			{
				// If Identifiers repeat in rawVMs, the last VM with that Identifier wins.
				vmMap[vmPerf.Machine.Identifier] = vmPerf;
			}

			foreach (VirtualMachinePerformance vmPerf in rawVMs)
			{
                if (checkList.Contains(vmPerf.Machine.Identifier))
                {
                    continue;
                }
                if (!restrictionManager.HasEq(vmPerf.Machine))
                {
                    retList.Add(vmPerf);
                    continue;
                }
                ICollection<Machine> eqSet = restrictionManager.GetEqSet(vmPerf.Machine, rawVMs, false);
                if (eqSet == null)
                {
                    retList.Add(vmPerf);
                    continue;
                }
                List<VirtualMachinePerformance> childVMs = new List<VirtualMachinePerformance>();
                List<string> rejected = new List<string>();
                foreach (Machine eqVM in eqSet)
                {
                    if (vmMap.ContainsKey(eqVM.Identifier))
                    {
                        VirtualMachinePerformance v = vmMap[eqVM.Identifier];
                        checkList.Add(v.Machine.Identifier);
                        // Rejected members are marked as checked but never added to retList, so
                        // they drop out of the targets. For example, with A, B, C in an Eq set and
                        // B rejected, A and C form the group; with only A accepted, A is added
                        // alone.
                        if (CanAddToEqSet(v))
                        {
                            childVMs.Add(v);
                        }
                        else
                        {
                            rejected.Add(v.Name);
                        }
                    }
                }
                VirtualMachinePerformance virtualVMPerf;
                if (childVMs.Count <= 1)
                {
                    childVMs.ForEach(delegate(VirtualMachinePerformance perf)
                    {
                        retList.Add(perf);
                    });
                }
                else
                {
                    virtualVMPerf = new VirtualMachinePerformance(childVMs);
                    StrategyBase.Trace1.Log("create eq-set: {0}", virtualVMPerf.Name);
                    retList.Add(virtualVMPerf);
                }
                if (rejected.Count > 0)
                {
                    StrategyBase.Trace1.Log("reject from eq-set: {0}", String.Join(",", rejected.ToArray()));
                }
            }
			return retList;
		}

		protected virtual bool CanAddToEqSet(VirtualMachinePerformance vmPerf)
		{
			return true;
		}

		/// <summary>
		/// Fills the cache on first use for a VM and then answers from the cached host set.
		/// </summary>
		protected bool IsOnSharedDatastore(VirtualMachinePerformance vm, HostMachinePerformance host)
		{
			if (!locationMap.ContainsKey(vm))
			{
				InitLocationMap(vm);
			}
			var sharedHosts = locationMap[vm];
			return sharedHosts.Contains(host);
		}

		private void InitLocationMap(VirtualMachinePerformance vm)
		{
			var sharedHosts = new HashSet<HostMachinePerformance>();
			var baddies = new List<string>();
			// All hosts are checked, not just destinations, so the cached set serves any host
			// later passed to IsOnSharedDatastore.
			foreach (HostMachinePerformance host in AllHost())
			{
				bool hasMatchedDs = vm.IsOnSharedStorage(host);
				if (hasMatchedDs)
				{
					sharedHosts.Add(host);
				}
				else
				{
					baddies.Add(host.Name);
				}
			}
			if (baddies.Count > 0)
			{
				string baddiesMessage = string.Join(", ", baddies.ToArray());
				StrategyBase.Trace1.Log("{0} : exclude {1} (not shared ds).", vm.Name, baddiesMessage);
			}
			locationMap[vm] = sharedHosts;
		}

		//override: MemorySize is used as memory usage
		protected override int GetMemoryUsage(VirtualMachinePerformance vmPerf)
		{
			if (!UseMemorySizeAsUsage)
			{
				return base.GetMemoryUsage(vmPerf);
			}
			// A negative MemorySize is counted as 0.
			return vmPerf.MemorySize >= 0 ? vmPerf.MemorySize : 0;
		}
		internal override bool IsTarget(VirtualMachinePerformance vmPerf)
		{
			return vmPerf.IsActive && vmPerf.IsManaged && vmPerf.IsNotReserved && vmPerf.IsNotMaintenance;
		}
		internal override bool IsDestination(HostMachinePerformance hostPerf)
		{
			// A faulted host qualifies only when Engine.UseFaultedHost is set. Spare hosts,
			// reserved hosts and hosts without storage shared with SourceHost are excluded.
			return 
				hostPerf.IsDestination && hostPerf.IsActive &&
				((hostPerf.IsNotFaulted || Engine.UseFaultedHost) && !Engine.HostManager.IsSpareHost(hostPerf.Machine) && hostPerf.IsNotReserved) 
				&& hostPerf.HasSameStorage(SourceHost);
		}

		internal override bool CanStart(HostMachinePerformance hostPerf)
		{
			// A host that can be started must be inactive, unfaulted and not a spare. A reserved
			// host qualifies only while IsStarting.
			return hostPerf.IsDestination && hostPerf.IsNotActive && hostPerf.IsNotFaulted && !Engine.HostManager.IsSpareHost(hostPerf.Machine) && (hostPerf.IsNotReserved || hostPerf.IsStarting);
		}

		protected MoveInfo CreateMoveInfo(VirtualMachinePerformance vm, HostMachinePerformance host)
		{
			var moveInfo = new MoveInfo();
			moveInfo.vm = vm;
			moveInfo.host = host;
			moveInfo.score = GetScore(vm, host);
			return moveInfo;
		}

		protected abstract double GetCandidateScore(Candidate candidate);
		protected abstract bool SourceIsOK(HostMachinePerformance host);
		protected abstract bool DestinationIsOK(HostMachinePerformance host);
		protected abstract double GetScore(VirtualMachinePerformance vm, HostMachinePerformance host);

		protected void TraceLog(MoveInfo mi, int depth)
		{
			// CPU usage is divided by CpuCount to give a per-CPU figure; the integer division
			// truncates.
			int psusage = mi.host.EstimatedCost;
			int cpuusage = mi.host.EstimatedUsage;
			int memusage = mi.host.EstimatedMemoryUsage;
			int memsize = mi.host.MemorySize;
			int rCpu = mi.host.EstimatedReservedCpuMHz;
			int rMem = mi.host.EstimatedReservedMemorySize;
			if (mi.host.CpuCount > 1)
			{
				cpuusage = cpuusage / mi.host.CpuCount;
			}
			StrategyBase.Trace1.Log("depth={0}, move={1}, usage={2}%/cpu, memory={3}MB(/{4}MB), cost={5}, reserve(cpu={6}MHz rmem={7}MB)", depth, mi, cpuusage, memusage, memsize, psusage, rCpu, rMem);
		}

        /// <summary>
        /// Memory情報に基づく検証を行う。
        /// </summary>
        /// <returns>true: 検証成功  false:検証失敗(Memory情報を使用しない)</returns>
        protected virtual bool ValidateMemoryStatus()
        {
            // A false result turns the memory check off for the search rather than stopping it.
            if (SourceHost.OverCommitRatio < 0)
            {
                StrategyBase.Trace5.Log("memory check failed (OverCommitRatio < 0.0)");
                return false;
            }
            foreach (HostMachinePerformance host in AllHost())
            {
                if (host.MemorySize < 0)
                {
                    StrategyBase.Trace5.Log("memory check failed because the host({0}) has not size of memory", host.Name, host.MemorySize);
                    return false;
                }
                // Only hosts that could receive VMs need a valid MemoryUsage; a negative
                // MemorySize fails on any host.
                if (host.IsNotActive || host.IsReserved || (!Engine.UseFaultedHost && host.IsFaulted))
                {
                    continue;
                }
                if (!host.HasSameStorage(SourceHost))
                {
                    continue;
                }
                if (host.MemoryUsage < 0)
                {
                    StrategyBase.Trace5.Log("memory check failed because mem_usage of host({0}) = {1}", host.Name, host.MemoryUsage);
                    return false;
                }
            }

            //VM側も足りない場合がないかチェックする
            foreach (VirtualMachinePerformance vm in AllVM())
            {
                //メモリの制限値も設定されているかどうか.
                if (vm.MemoryUsage < 0 && vm.MemorySize < 0 && IsTarget(vm))
                {
                    StrategyBase.Trace5.Log("memory check failed because mem_size of vm({0}) = {1}", vm.Name, vm.MemorySize);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns 0 or a negative penalty. A penalty applies for each resource whose reservation,
        /// after adding the VM, exceeds the host's threshold share. Hosts with zero capacity are
        /// skipped.
        /// </summary>
        protected double ReservedResourceScore(VirtualMachinePerformance vm, HostMachinePerformance host, double baseScore)
        {
            double sc = 0;
            if (host.TotalCpuMHz > 0 && host.TotalCpuMHz * reservedCpuThreshold < host.EstimatedReservedCpuMHz + vm.ReservedCpuMHz)
            {
                //reservedCPUが増える
                sc -= GetReservedScore(host.TotalCpuMHz, host.EstimatedReservedCpuMHz + vm.ReservedCpuMHz, reservedCpuThreshold, baseScore);
            }
            if (host.MemorySize > 0 && host.MemorySize * reservedMemThreshold < host.EstimatedReservedMemorySize + vm.ReservedMemorySize)
            {
                //reservedMemが増える
                sc -= GetReservedScore(host.MemorySize, host.EstimatedReservedMemorySize + vm.ReservedMemorySize, reservedMemThreshold, baseScore);
            }
            return sc;
        }

        /// <summary>
        /// Scales baseScore linearly from 0 at the threshold to 1 at full capacity, clamped to
        /// 0..1. For example, max 10000, threshold 0.7 and actual 8500 give 1500 / 3000 = 0.5, so
        /// half of baseScore is returned. A threshold outside 0..1 yields 0.
        /// </summary>
        private double GetReservedScore(double max, double actual, double thresholdRatio, double baseScore)
        {
            if (thresholdRatio < 0.0 || thresholdRatio >= 1.0)
            {
                return 0.0;
            }
            double denom = max * (1.0 - thresholdRatio);
            double numer = actual - max * thresholdRatio;
            double rate = numer / denom;
            if (rate < 0.0)
            {
                rate = 0.0;
            }
            if (rate > 1.0)
            {
                rate = 1.0;
            }
            return baseScore * rate;
        }

		protected double FailoverScore(VirtualMachinePerformance vm, HostMachinePerformance host)
		{
			// 負荷を考慮したコスト
			double ret = 1024d * (host.EstimatedCost + vm.Machine.Capacity) / host.Machine.Capacity - 1024d * vm.Machine.Capacity;
			// スペアホストの優先度をコストに加える
			ret += 1048576d * (Engine.HostManager.IsSpareHost(host.Machine) ? Engine.HostManager.GetPriority(host.Machine) - 1 : 0);
			if (DoMove && !IsOnSharedDatastore(vm, host))
			{
				ret += 2097152d;
			}
			return ret;
		}

        protected double LoadBalanceScore(VirtualMachinePerformance vm, HostMachinePerformance host)
        {
            // The parent's excess over MaxUsage is taken before the trial Move.
            double diff = (vm.Parent.CpuUsage - (double)MaxUsage) * vm.Parent.CpuCount;
            Move(vm, host);
            double variance = Variance(vm.Parent, host, PerfType.Cpu);
            // When the parent is over MaxUsage and the VM carries less than half of the excess, a
            // bias grows as the VM's load shrinks. For example, diff 80 and a VM load of 20 give
            // bias (40-20)/40 = 0.5, adding base_bias × 0.25.
            if (vm.Parent.IsUsageOver(MaxUsage) && vm.CpuUsage * vm.CpuCount < (diff / 2))
            {
                //移動してできるホストの中に他のホストよりoverしてるものがいたら、そこに移動させない方向にバイアスをかける
                double base_bias = (vm.Parent.CpuUsage * (double)vm.Parent.CpuUsage) * vm.Parent.CpuCount * vm.Parent.CpuCount;
                double bias = (diff / 2 - vm.CpuUsage * vm.CpuCount) / (diff / 2);
                variance += (bias > 0.0) ? (base_bias * bias * bias) : 0.0;
            }
            // Undo restores the simulated state, so scoring leaves no move behind.
            Undo(vm);
            return variance;
        }

        protected double PowerSaveScore(VirtualMachinePerformance vm, HostMachinePerformance host)
        {
            double sc = (host.EstimatedUsage + (double)vm.NormalizedUsage);
            // Hosts with an EstimatedCost of 0 get 1048576 subtracted from their score.
            if (host.EstimatedCost == 0) //host.IsDown
            {
                //起動する(cost増える)より既に稼働中のホストを移動先に選ぶ方がいい
                sc -= 1048576d;
            }
            return sc;
        }

		//二つの量に対してバリアンスを計算する
		protected static double Variance(HostMachinePerformance host1, HostMachinePerformance host2, PerfType type)
		{
			switch (type)
			{
			case PerfType.Cpu:
				return Variance(new double[] { host1.EstimatedUsage / (double)host1.CpuCount, host2.EstimatedUsage / (double)host2.CpuCount});
			case PerfType.Capacity:
				return Variance(new double[] {host1.EstimatedCost, host2.EstimatedCost});
			default:
				throw new NotImplementedException("not implemented");
			}
		}

		/// <summary>
		/// Population variance, dividing by the count. For example, [2, 4] gives mean 3 and (1 + 1)
		/// / 2 = 1. Null or empty input throws.
		/// </summary>
		protected static double Variance(double[] usages)
		{
			if (usages == null || usages.Length == 0)
			{
				throw new ArgumentException("usages is invalid.");
			}
			// 分散を計算する
			double sum = 0, usage;
			foreach (double element in usages)
			{
				usage = (double)element;
				sum += usage;
			}
			double avg = sum / usages.Length;
			sum = 0;
			foreach (double element in usages)
			{
				usage = (double)element;
				double diff = usage - avg;
				sum += diff * diff;
			}
			return sum / usages.Length;
		}

	}// end of class
}// end of namespace

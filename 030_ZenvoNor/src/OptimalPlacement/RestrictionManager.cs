/*
 * Decides where virtual machines may be placed on hosts, according to the placement restrictions
 * configured for a running server group. Init reads the group's on/off switch and its restriction
 * data set. It resolves every referenced host definition to a Machine, then builds pin, eq, ne and
 * hold lookups keyed by machine identifier. The query methods (CanMove, IsBest, GetPriorityLevel,
 * GetCandidates and the Eq/Ne helpers) read only those lookups, and each one checks Enable first,
 * returning a default answer when restrictions are off. Pin rules carry a priority and
 * FORCE/WEAK/IGNORE flags; in failover, a source with any FORCE rule is judged by its FORCE rules
 * alone.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	/// <summary>
	/// Init must be called after construction; until it succeeds, Enable is false and every public
	/// query answers as though no restriction existed.
	/// </summary>
	public class RestrictionManager
	{
		// for GetCandidates(RESOURCE#8205)
		private delegate Guid GetIdentifier(object o);

		/// <summary>
		/// Init enables restrictions only when the running group's extended parameter under this
		/// key equals extParamEnabled exactly; the string comparison is case-sensitive.
		/// </summary>
		private const string keyExtParamRestriction = "PlacementRestriction";
		private const string extParamEnabled = "Enabled";

		/// <summary>
		/// Set only by Init, and false until Init gets through the group and data-set checks.
		/// </summary>
		public bool Enable { get; private set; }

		/// <summary>
		/// Copied from the data set's HasInvalid during Init.
		/// </summary>
		public bool IncludeInvalid { get; private set; } // for RESOURCE#8550

		/// <summary>
		/// Level that GetPriorityLevel returns for a target no rule allows, and for any host other
		/// than a held VM's recorded host; MaxPriority exposes the same value.
		/// </summary>
		protected const int invalidPriority = 63;

		// for RESOURCE#8550 GetCandidates debug
		public Dictionary<PlacementRestriction, RestrictionErrorType> InvalidRestriction { get; private set; }

		public int MaxPriority
		{
			get
			{
				return invalidPriority;
			}
		}

		private ServerGroup oGroup;
		private ServerGroup rGroup;
		/// <summary>
		/// When true, group machines are taken from the owner group alone; when false, the running
		/// group is also passed to GetGroupMachines to narrow them.
		/// </summary>
		private bool useOwner;

		/// <summary>
		/// Raw pin rules keyed by definition ids, used by the ServerDefinition overloads; pinnedMap
		/// holds the same rules resolved to machine ids.
		/// </summary>
		private List<PlacementRestriction> pinnedList;
		/// <summary>
		/// Eq and ne relations keyed by definition id, taken straight from the data set.
		/// </summary>
		private Dictionary<Guid, HashSet<Guid>> eqMap;
		private Dictionary<Guid, HashSet<Guid>> neMap;

		/// <summary>
		/// Maps a definition (host) id to its Machine; every rule id is resolved through this map,
		/// and ids missing from it are logged as invalid.
		/// </summary>
		private Dictionary<Guid, Machine> defMachineMap;
		/// <summary>
		/// Maps a machine id to its Machine for every id referenced by any rule; used as the
		/// fallback when looking up eq/ne partners and when naming machines in the log.
		/// </summary>
		private Dictionary<Guid, Machine> vmMap;
		/// <summary>
		/// Machines of the owner group, optionally narrowed to the running group, keyed by machine
		/// id; SetupHold swaps a held VM's host for the instance found here.
		/// </summary>
		private Dictionary<Guid, Machine> groupMachineMap;

		/// <summary>
		/// Maps a source machine id to its pin rules; a source whose every target failed to resolve
		/// still has an entry, holding an empty list.
		/// </summary>
		private Dictionary<Guid, List<RestrictionInfo>> pinnedMap;
		/// <summary>
		/// Each member id maps to the shared set of its relation group, and that set includes the
		/// member itself.
		/// </summary>
		private Dictionary<Guid, HashSet<Guid>> eqMachineMap;
		private Dictionary<Guid, HashSet<Guid>> neMachineMap;
		/// <summary>
		/// Source machine ids with at least one FORCE rule (weakSet: at least one WEAK rule),
		/// recorded even when that rule's target could not be resolved.
		/// </summary>
		private HashSet<Guid> forceSet;
		private HashSet<Guid> weakSet;
		/// <summary>
		/// Maps a held VM's id to the host it currently runs on, or to null when no current host
		/// was found; a null entry blocks every move of that VM.
		/// </summary>
		private Dictionary<Guid, Machine> holdMap; // RESOURCE#7250
		/// <summary>
		/// These protected accessors return the live dictionaries, so a change made through them by
		/// a subclass affects later queries.
		/// </summary>
		protected Dictionary<Guid, List<RestrictionInfo>> PinnedMap
		{
			get
			{
				return this.pinnedMap;
			}
		}

		protected Dictionary<Guid, Machine> GroupMachineMap  // RESOURCE#10347
		{
			get
			{
				return this.groupMachineMap;
			}
		}

		protected Dictionary<Guid, Machine> HoldMap
		{
			get
			{
				return this.holdMap;
			}
		}

		private RestrictionDataCollector collector;
		/// <summary>
		/// Created lazily on first read; assign a different collector before Init to use it
		/// instead.
		/// </summary>
		internal RestrictionDataCollector DataCollector
		{
			get
			{
				if (collector == null)
				{
					collector = new RestrictionDataCollector();
				}
				return collector;
			}
			set
			{
				collector = value;
			}
		}

		/// <summary>
		/// One resolved pin rule. Sorting uses level = Priorirty*2 - (Force?1:0), so lower priority
		/// numbers come first and a FORCE rule precedes a plain rule of the same priority: priority
		/// 1 with FORCE gives 1, priority 1 plain gives 2, and priority 2 with FORCE gives 3.
		/// </summary>
		protected class RestrictionInfo : IComparable<RestrictionInfo>
		{
			private Guid sourceMachineId;
			private Guid targetMachineId;
			private bool force;
			private bool weak;
			private bool ignore;
			private RestrictionType type;

			public Guid SourceMachineId
			{
				get
				{
					return this.sourceMachineId;
				}
			}
			public Guid TargetMachineId
			{
				get
				{
					return this.targetMachineId;
				}
			}
			public bool Force
			{
				get
				{
					return this.force;
				}
			}
			public bool Weak
			{
				get
				{
					return this.weak;
				}
			}
			public bool Ignore
			{
				get
				{
					return this.ignore;
				}
			}
			/// <summary>
			/// The default of 1 is always replaced by the rule's Priority in the constructor.
			/// </summary>
			private int priority = 1;
			public int Priorirty
			{
				get
				{
					return this.priority;
				}
			}
			public RestrictionType Type
			{
				get
				{
					return this.type;
				}
			}

			public RestrictionInfo(Guid sourceMachineId, Guid targetMachineId, PlacementRestriction restriction)
			{
				this.sourceMachineId = sourceMachineId;
				this.targetMachineId = targetMachineId;
				// Each flag is tested by masking its own bit, so a single rule can be FORCE, WEAK
				// and IGNORE at once.
				this.force = ((int)restriction.Flag & (int)RestrictionFlag.FORCE) == (int)RestrictionFlag.FORCE;
				this.weak = ((int)restriction.Flag & (int)RestrictionFlag.WEAK) == (int)RestrictionFlag.WEAK;
				this.ignore = ((int)restriction.Flag & (int)RestrictionFlag.IGNORE) == (int)RestrictionFlag.IGNORE;
				this.type = restriction.Type;
				this.priority = restriction.Priority;	// RESOURCE#6916
			}
			public int CompareTo(RestrictionInfo other)
			{
				int myLevel = (this.Priorirty * 2) - (this.Force ? 1 : 0);
				int oLevel = (other.Priorirty * 2) - (other.Force ? 1 : 0);
				return myLevel - oLevel;
			}
		}

		protected ServerGroup OwnerGroup
		{
			get
			{
				return this.oGroup;
			}
		}

		protected ServerGroup RunningGroup
		{
			get
			{
				return this.rGroup;
			}
		}

		protected List<PlacementRestriction> PinnedList	// RESOURCE#10767対応 ConstraintManager内で判定を行うのでprotected修飾子に変更する
		{
			get
			{
				return this.pinnedList;
			}
		}

		/// <summary>
		/// Definition-id-to-Machine map (defMachineMap), exposed for subclasses.
		/// </summary>
		protected Dictionary<Guid, Machine> HostMachineMap
		{
			get { return defMachineMap; }
		}

		/// <summary>
		/// Either group may be null; Init then logs a warning and leaves restrictions disabled.
		/// </summary>
		public RestrictionManager(ServerGroup owner, ServerGroup running, bool useOwner)
		{
			this.oGroup = owner;
			this.rGroup = running;
			this.useOwner = useOwner;
		}
		public RestrictionManager(ServerGroup owner, ServerGroup running)
			: this(owner, running, false)
		{
		}

		/// <summary>
		/// Reads the definition of source and its owner and running groups in one transaction. If
		/// no definition exists, both groups stay null and useOwner stays false, so Init turns
		/// restrictions off.
		/// </summary>
		public RestrictionManager(Machine source, bool useOwner)
		{
			using (MyTransaction session = MyTransaction.Begin())
			{
				ServerDefinition def = session.GetServerDefinition(source);
				if (def == null) return;

				this.oGroup = session.GetOwnerGroup(def);
				this.rGroup = session.GetRunningGroup(def);
			}
			this.useOwner = useOwner;
		}
		public RestrictionManager(Machine source) : this(source, false)
		{
		}

		/// <summary>
		/// Order matters: CreateDefMachineMap fills defMachineMap, vmMap and groupMachineMap, which
		/// SetupPin, SetupEq, SetupNe and SetupHold then read to resolve ids and name machines. Any
		/// early return leaves Enable false and the maps null; public queries test Enable before
		/// reading any map.
		/// </summary>
		public virtual void Init()
		{
			if (this.oGroup == null || this.rGroup == null)
			{
				EngineLogger.Warning.Log("group is null");
				this.Enable = false;
				return;
			}
			EngineParameterLogger.Info.Log("init for owner={0}/running={1}",
						this.oGroup.Name, this.rGroup.Name);

			// ContainsKey guards the indexer, and the value must equal extParamEnabled exactly.
			this.Enable = this.rGroup.ExtendedParameters.ContainsKey(keyExtParamRestriction) && this.rGroup.ExtendedParameters[keyExtParamRestriction] == extParamEnabled;
			EngineLogger.Trace1.Log("placement restriction = {0}", this.Enable);
			if (!this.Enable) return;

			// A null data set also disables restrictions, so the lookups below are built only when
			// data exists.
			RestrictionDataSet dataset = RestrictionUtil.Instance.GetDataSet(this.rGroup);
			if (dataset == null)
			{
				EngineLogger.Trace5.Log("restriction is empty.");
				this.Enable = false;
				return;
			}
			this.pinnedList = dataset.HostBasePinRestrictions;
			this.eqMap = dataset.EqMap;
			this.neMap = dataset.NeMap;
			// for RESOURCE#8550 GetCandidates対象外ログ追加 start
			this.IncludeInvalid = dataset.HasInvalid;
			this.InvalidRestriction = dataset.InvalidRestrictions;
			// for RESOURCE#8550 GetCandidates対象外ログ追加 end

			CreateDefMachineMap(dataset);
			SetupPin(dataset);
			SetupEq(dataset);
			SetupNe(dataset);
			SetupHold(dataset);
		}

		/// <summary>
		/// The Machine overloads query the maps resolved to machine ids; the ServerDefinition
		/// overloads query the data set's maps keyed by definition id.
		/// </summary>
		public virtual bool HasEq(Machine machine)
		{
			return HasVMRelation(machine.Identifier, eqMachineMap);
		}

		public bool HasEq(ServerDefinition def)
		{
			return HasVMRelation(def.Identifier, eqMap);
		}

		public virtual bool HasNe(Machine machine)
		{
			return HasVMRelation(machine.Identifier, neMachineMap);
		}

		public virtual bool HasNe(ServerDefinition def)
		{
			return HasVMRelation(def.Identifier, neMap);
		}

		/// <summary>
		/// True when id belongs to any relation group; always false while restrictions are
		/// disabled.
		/// </summary>
		private bool HasVMRelation(Guid id, Dictionary<Guid, HashSet<Guid>> map)	// RESOURCE#8550
		{
			if (!this.Enable) return false;
			return map.ContainsKey(id);
		}

		public bool AreEq(Machine source, Machine target)
		{
			return HasSameRelation(source.Identifier, target.Identifier, eqMachineMap);
		}

		public bool AreEq(ServerDefinition source, ServerDefinition target)
		{
			return HasSameRelation(source.Identifier, target.Identifier, eqMap);
		}

		public bool AreNe(Machine source, Machine target)
		{
			return HasSameRelation(source.Identifier, target.Identifier, neMachineMap);
		}

		public bool AreNe(ServerDefinition source, ServerDefinition target)
		{
			return HasSameRelation(source.Identifier, target.Identifier, neMap);
		}

		/// <summary>
		/// True only when both ids sit in the same relation group, because every member's key holds
		/// the whole group; a source paired with itself counts whenever the source is a member.
		/// </summary>
		private bool HasSameRelation(Guid sourceId, Guid targetId, Dictionary<Guid, HashSet<Guid>> map)
		{
			if (!Enable) return false;
			if (!map.ContainsKey(sourceId))
				return false;
			HashSet<Guid> targetIds = map[sourceId];
			return targetIds.Contains(targetId);
		}

		/// <summary>
		/// Partners are resolved only from vmMap. The result is null when restrictions are disabled
		/// or the machine has no eq group; otherwise it also contains the machine itself if that
		/// machine is in vmMap.
		/// </summary>
		public virtual ICollection<Machine> GetEqSet(Machine machine)		// 04/02/16 RESOURCE#8550
		{
			return GetVMRelationSetFromMachineMap(this.eqMachineMap, machine, null, true);
		}

		public ICollection<Machine> GetEqSet(Machine machine, ICollection<Machine> targetMachines)
		{
			return GetEqSet(machine, targetMachines, true);
		}

		public ICollection<Machine> GetEqSet(Machine machine, ICollection<VirtualMachinePerformance> targetVMs)
		{
			return GetEqSet(machine, targetVMs, true);
		}

		/// <summary>
		/// Instances from targetMachines are preferred in the result; with useManagerCache false,
		/// partners not found in targetMachines are dropped. When an identifier repeats, the last
		/// element wins.
		/// </summary>
		public ICollection<Machine> GetEqSet(Machine machine, ICollection<Machine> targetMachines, bool useManagerCache)
		{
			Dictionary<Guid, Machine> targetMap = new Dictionary<Guid, Machine>();
			if (targetMachines != null)
			{
				foreach (Machine vm in targetMachines)
					targetMap[vm.Identifier] = vm;
			}
			return GetVMRelationSetFromMachineMap(this.eqMachineMap, machine, targetMap, useManagerCache);
		}

		public ICollection<Machine> GetEqSet(Machine machine, ICollection<VirtualMachinePerformance> targetVMs, bool useManagerCache)
		{
			Dictionary<Guid, Machine> targetMap = new Dictionary<Guid, Machine>();
			if (targetVMs != null)
			{
				foreach (VirtualMachinePerformance vm in targetVMs)
					targetMap[vm.Machine.Identifier] = vm.Machine;
			}
			return GetVMRelationSetFromMachineMap(this.eqMachineMap, machine, targetMap, useManagerCache);
		}

		public virtual ICollection<Machine> GetNeSet(Machine machine)	// 04/02/16 RESOURCE#8550
		{
			return GetVMRelationSetFromMachineMap(this.neMachineMap, machine, null, true);
		}

		public ICollection<Machine> GetNeSet(Machine machine, ICollection<Machine> targetMachines)
		{
			return GetNeSet(machine, targetMachines, true);
		}

		public ICollection<Machine> GetNeSet(Machine machine, ICollection<VirtualMachinePerformance> targetVMs)
		{
			return GetNeSet(machine, targetVMs, true);
		}

		public ICollection<Machine> GetNeSet(Machine machine, ICollection<Machine> targetMachines, bool useManagerCache)
		{
			Dictionary<Guid, Machine> targetMap = new Dictionary<Guid, Machine>();
			if (targetMachines != null)
			{
				foreach (Machine vm in targetMachines)
					targetMap[vm.Identifier] = vm;
			}
			return GetVMRelationSetFromMachineMap(this.neMachineMap, machine, targetMap, useManagerCache);
		}

		public ICollection<Machine> GetNeSet(Machine machine, ICollection<VirtualMachinePerformance> targetVMs, bool useManagerCache)
		{
			Dictionary<Guid, Machine> targetMap = new Dictionary<Guid, Machine>();
			if (targetVMs != null)
			{
				foreach (VirtualMachinePerformance vm in targetVMs)
					targetMap[vm.MachineId] = vm.Machine;
			}
			return GetVMRelationSetFromMachineMap(this.neMachineMap, machine, targetMap, useManagerCache);
		}

		/// <summary>
		/// Returns null rather than an empty set when disabled or when the machine has no group, so
		/// callers must check for null. Each partner id is taken from localMap first, then from
		/// vmMap if useGlobalMap allows; ids found in neither are left out.
		/// </summary>
		private ICollection<Machine> GetVMRelationSetFromMachineMap(
			Dictionary<Guid, HashSet<Guid>> relationMap, Machine machine, Dictionary<Guid, Machine> localMap, bool useGlobalMap)
		{
			if (!Enable)
				return null;
			if (!relationMap.ContainsKey(machine.Identifier))
				return null;
			HashSet<Machine> machines = new HashSet<Machine>();
			HashSet<Guid> machineIds = relationMap[machine.Identifier];
			foreach (Guid mid in machineIds)
			{
				// 今回検索対象の仮想サーバー
				if (localMap != null && localMap.ContainsKey(mid))
					machines.Add(localMap[mid]);
				// 全仮想サーバー(ただしHostVMServerレコードをもたないHOLDされているサーバは区別できないのでこのマップから除外しなければおかしなことになる)
				else if (useGlobalMap && vmMap.ContainsKey(mid))
					machines.Add(vmMap[mid]);
			}
			return machines;
		}

		/// <summary>
		/// True for any VM listed as held, even when its current host is unknown.
		/// </summary>
		public virtual bool HasHold(Machine machine)
		{
			if (!Enable) return false;
			return this.holdMap.ContainsKey(machine.Identifier);
		}

		public virtual bool CanMove(Machine source, Machine target)
		{
			return CanMove(source, target, false);
		}

		/// <summary>
		/// 指定したサーバを対象サーバへ移動してもよいか判定する
		/// </summary>
		public virtual bool CanMove(Machine source, Machine target, bool failover)
		{
			if (!Enable) return true;

			if (this.HoldMap.ContainsKey(source.Identifier))
			{
				Machine resMachine = this.HoldMap[source.Identifier];
				// A held VM whose current host was not found cannot move at all.
				if (resMachine == null) return false;

				return target.Identifier == resMachine.Identifier;
			}

			if (!this.pinnedMap.ContainsKey(source.Identifier))
				return true;

			List<RestrictionInfo> list = this.pinnedMap[source.Identifier];
			// 通常時（failover以外）の場合は、対象外へは一切移動不可
			if (list.Count == 0)
			{
				if (!failover) return false;
				// マスタリストに含まれていない場合は移動可能とする
				return !ContainForceRestriction(source);
			}

			bool isRestricted = false;	// RESOURCE#10767対応
			// Computed once before the loop; it decides the failover answer below.
			bool containForce = ContainForceRestriction(source);
			foreach (RestrictionInfo rinfo in list)	// RESOURCE#10767対応
			{
				// 制約ルールフォローの場合のみ、Forceのみを取得
				if (failover && !rinfo.Force) continue;

				// RESOURCE#10767 制約ルール解除
				// 移動先(移動先ルール対象サーバ)の場合
				if (target.Identifier == rinfo.TargetMachineId)
					isRestricted = true;	// RESOURCE#10767
			}
			// 制約ルールフォローの場合から呼び出されている場合（NECESSITATEの場合）は上記のFORCEの判定のみ行う
			if (failover)
			{
				// In failover, a source with no FORCE rule is unrestricted, whatever isRestricted
				// says.
				if (!containForce) return true;	// マスタリストに含まれていなければ
				return isRestricted;
			}
			// RESOURCE#10767対応 制約ルール解除
			// 通常時：移動先制約ルール対象の場合を返却する
			return isRestricted;
		}

		public virtual bool CanCreate(ServerDefinition source, Machine target)
		{
			return false;
		}

		/// <summary>
		/// A VM counts as restricted when it has pin rules (even an empty list) or is held; callers
		/// check for hold before indexing pinnedMap.
		/// </summary>
		public virtual bool IsRestricted(Machine source)
		{
			if (!Enable) return false;
			// RESOURCE#7250 CurrentMachine=HOLD時はHoldOut扱い(検索されない)とする
			return this.pinnedMap.ContainsKey(source.Identifier) || this.holdMap.ContainsKey(source.Identifier);
		}
		/// <summary>
		/// Scans the raw rules by definition id, so a source counts as restricted even when none of
		/// its ids resolved to a machine.
		/// </summary>
		public bool IsRestricted(ServerDefinition source)
		{
			if (!this.Enable) return false;
			foreach (PlacementRestriction dpr in this.pinnedList)
			{
				if (dpr.SourceId == source.Identifier)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Pin rules take precedence over hold: a VM present in both maps is judged only by its
		/// rules.
		/// </summary>
		public bool IsRestricted(Machine source, Machine target)
		{
			if (!Enable) return false;

			if (this.pinnedMap.ContainsKey(source.Identifier))
			{
				List<RestrictionInfo> list = this.pinnedMap[source.Identifier];
				return list.Exists(ri => ri.TargetMachineId == target.Identifier);
			}
			else if (this.holdMap.ContainsKey(source.Identifier))
			{
				Machine resMachine = this.holdMap[source.Identifier];
				if (resMachine == null) return false;
				return resMachine.Identifier == target.Identifier;
			}
			return false;
		}

		/// <summary>
		/// 指定したサーバがマスタリストに含まれているか判定する
		/// </summary>
		public bool ContainForceRestriction(Machine source)
		{
			if (!Enable) return false;
			// Membership is decided in SetupPin from the FORCE flag of any of the source's rules.
			return forceSet.Contains(source.Identifier);
		}

		public bool HasWeak(Machine source)
		{
			if (!Enable) return false;
			return weakSet.Contains(source.Identifier);
		}

		public virtual bool IsBest(Machine source, Machine target)
		{
			return IsBest(source, target, false);
		}

		/// <summary>
		/// True when the target's rule has the lowest priority number among the rules considered.
		/// Example: rules to A (priority 1) and B (priority 2); target B gives a minimum of 1
		/// against 2, so false, while target A gives true. An unrestricted source is best anywhere,
		/// a held VM only on its recorded host, and a target with no rule never.
		/// </summary>
		public virtual bool IsBest(Machine source, Machine target, bool failover)
		{
			if (!IsRestricted(source)) return true;

			if (this.holdMap.ContainsKey(source.Identifier))
			{
				Machine resMachine = this.holdMap[source.Identifier];
				if (resMachine == null) return false;
				return target.Identifier == resMachine.Identifier;
			}

			RestrictionInfo targetRinfo = null;	// RESOURCE#10767対応
			int minPriority = int.MaxValue;		// RESOURCE#10767対応
			// Serves as the filter flag: true only in failover for a source that has a FORCE rule,
			// in which case non-FORCE rules are skipped.
			bool isRestricted = failover && ContainForceRestriction(source);	// RESOURCE#10767対応
			List<RestrictionInfo> rinfoList = this.pinnedMap[source.Identifier];
			foreach (RestrictionInfo rinfo in rinfoList)	// RESOURCE#10767対応
			{
				// 制約ルールフォロー時、制約ルールFORCE解除の場合スキップ
				if (isRestricted && !rinfo.Force) continue;

				// 移動先(移動先ルール対象サーバ)の場合
				if (rinfo.TargetMachineId == target.Identifier)
					targetRinfo = rinfo;	// RESOURCE#10767対応

				// 「最も優先度の高い」制約ルール対象のためのロジック
				if (rinfo.Priorirty < minPriority)
					minPriority = rinfo.Priorirty;
			}
			// If several rules name the same target, the last one considered is the one compared.
			return targetRinfo != null && minPriority == targetRinfo.Priorirty;
		}
		/// <summary>
		/// Definition-level variant built on the raw rules: targets that do not resolve through
		/// defMachineMap are left out of both the match and the minimum, and FORCE plays no part.
		/// </summary>
		public bool IsBest(ServerDefinition source, Machine target)
		{
			if (!IsRestricted(source)) return true;

			PlacementRestriction restriction = null;
			int minPriority = int.MaxValue;
			foreach (PlacementRestriction dpr in this.pinnedList)
			{
				if (dpr.SourceId != source.Identifier) continue;
				// 対象外(マップにない)はスキップ
				if (!this.defMachineMap.ContainsKey(dpr.TargetId)) continue;
				Machine m = this.defMachineMap[dpr.TargetId];
				if (m.Identifier == target.Identifier)
					restriction = dpr;
				if (dpr.Priority < minPriority)
					minPriority = dpr.Priority;
			}

			return restriction != null && minPriority == restriction.Priority;
		}

		/// <summary>
		/// True when the rule from source to parent carries the IGNORE flag, or, for a held VM,
		/// when parent is its recorded host.
		/// </summary>
		public bool IsDependent(Machine source, Machine parent, bool failover)
		{
			if (!IsRestricted(source)) return false;

			if (this.holdMap.ContainsKey(source.Identifier))
			{
				Machine resMachine = this.holdMap[source.Identifier];
				if (resMachine == null) return false;
				return parent.Identifier == resMachine.Identifier;
			}

			// pinMapから、source=>リストの一覧を取得する
			List<RestrictionInfo>RinfoList = this.pinnedMap[source.Identifier];
			// そのリストから、parent[移動先(HostVMA)]を含むものを取得する
			RestrictionInfo ri = RinfoList.Find(rinfo => rinfo.TargetMachineId == parent.Identifier);
			return ri != null && ri.Ignore;
		}

		public virtual int GetPriorityLevel(Machine source, Machine target)
		{
			return GetPriorityLevel(source, target, false);
		}

		/// <summary>
		/// 追い出しの場合、優先度のレベルが2倍になる
		/// </summary>
		public int GetPriorityLevel(Machine source, Machine target, bool failover)
		{
			if (!IsRestricted(source)) return 0;

			if (this.holdMap.ContainsKey(source.Identifier))
			{
				Machine resMachine = this.holdMap[source.Identifier];
				// The held VM's recorded host gets the best level, 1; every other host, or any
				// host when none was recorded, gets invalidPriority.
				if (resMachine == null) return invalidPriority;
				if (target.Identifier != resMachine.Identifier)
					return invalidPriority;
				// RESOURCE#7250 HOLDから外れる移動先がある場合は移動候補として扱う
				return 1;
			}

			// pinMapから、source=>リストの一覧を取得する
			List<RestrictionInfo> rinfoList = this.pinnedMap[source.Identifier];
			// When several rules name the same target, the first match wins.
			RestrictionInfo ri = rinfoList.Find(rinfo => rinfo.TargetMachineId == target.Identifier);
			// FORCEは本メソッド内で優先制限と考慮し、優先度を2倍して返す
			if (ri == null) return invalidPriority;
			int answer = failover ? (ri.Priorirty * 2) - (ri.Force ? 1 : 0) : ri.Priorirty;	// forceなら優先度を上げる
			return answer;
		}

		/// <summary>
		/// Returns 0 when the definition has no rules, the raw priority of the first rule whose
		/// target resolves to target, and invalidPriority when no rule does.
		/// </summary>
		public int GetPriorityLevel(ServerDefinition source, Machine target)	// RESOURCE#8550
		{
			if (!this.IsRestricted(source)) return 0;
			List<PlacementRestriction> rs = this.pinnedList.FindAll(r => r.SourceId == source.Identifier);
			if (rs == null || rs.Count == 0) return 0;
			foreach (PlacementRestriction r in rs)
			{
				// 対象外(マップにない)はスキップ
				if (!this.defMachineMap.ContainsKey(r.TargetId)) continue;
				Machine m = this.defMachineMap[r.TargetId];
				if (m.Identifier == target.Identifier)
					return r.Priority;
			}

			return invalidPriority;
		}

		/// <summary>
		/// The two-argument forms pass failover=false and includeFree=false; the three-argument
		/// forms set includeFree to true.
		/// </summary>
		public Machine[] GetCandidates(Machine source, ICollection<Machine> targets)
		{
			return GetCandidates(source, targets, false, false);
		}

		public Machine[] GetCandidates(Machine source, ICollection<Machine> targets, bool failover)
		{
			return GetCandidates(source, targets, failover, true);
		}

		public Machine[] GetCandidates(Machine source, ICollection<Machine> targets, bool failover, bool includeFree)
		{
			// Elements that are not Machine map to Guid.Empty.
			return GetCandidates<Machine>(source, targets, failover, includeFree, (object o) =>
				{
					Machine m = o as Machine;
					if (m == null) return Guid.Empty;
					return m.Identifier;
				});
		}

		/// <summary>
		/// Return ordered targets.
		/// </summary>
		public virtual HostMachinePerformance[] GetCandidates(Machine source, ICollection<HostMachinePerformance> targets)
		{
			return GetCandidates(source, targets, false, false);
		}

		public HostMachinePerformance[] GetCandidates(Machine source, ICollection<HostMachinePerformance> targets, bool failover)
		{
			return GetCandidates(source, targets, failover, true);
		}

		public HostMachinePerformance[] GetCandidates(Machine source, ICollection<HostMachinePerformance> targets, bool failover, bool includeFree)
		{
			return GetCandidates<HostMachinePerformance>(source, targets, failover, includeFree, 
				(object o) =>
				{
					// Elements are read as MachinePerformance to reach the Machine identifier.
					MachinePerformance perf = o as MachinePerformance;
					if (perf == null) return Guid.Empty;
					return perf.Machine.Identifier;
				});
		}

		/// <summary>
		/// Ranks targets for source. When disabled, every target is returned; a held VM gets at
		/// most the one target that is its current host. A VM without rules gets none in failover
		/// if it has a FORCE rule, and all targets otherwise. Otherwise targets named by its rules
		/// come first in sort order and the rest are dropped; in failover for a source without
		/// FORCE, the rest are appended in their given order when includeFree is true.
		/// </summary>
		private TMachine[] GetCandidates<TMachine>(Machine source, ICollection<TMachine> targets, bool failover, bool includeFree, 
			GetIdentifier idGetter)
		{
			if (!Enable)
				return new List<TMachine>(targets).ToArray();

			if (this.holdMap.ContainsKey(source.Identifier))
			{
				List<TMachine> l = new List<TMachine>(1);
				Machine resMachine = this.holdMap[source.Identifier];
				if (resMachine == null) return l.ToArray();
				foreach (TMachine target in targets)
				{
					// VMの現在の移動先であるホストを選択する
					if (resMachine.Identifier == idGetter(target))
					{
						l.Add(target);
						// Only the first element with that identifier is taken.
						break;
					}
				}
				return l.ToArray();
			}

			// Returns a filtered copy, so sorting it below leaves pinnedMap's order intact.
			List<RestrictionInfo> rinfoList = GetRestrictions(source, failover);
			// rinfoList==null は restrictionに従わない条件だけど…。
			if (rinfoList == null)
				return (failover && ContainForceRestriction(source) ?
							// master list対象は移動させない（対象外以外）
							new List<TMachine>() :
							// master list対象外はそのまま移動させてよい
							new List<TMachine>(targets)).ToArray();

			Dictionary<Guid, TMachine> targetMap = new Dictionary<Guid, TMachine>();
			// When an identifier repeats among targets, the last element is kept.
			foreach (TMachine target in targets)		// ④対象サーバーより作成したTMachine型のRestrictionMapに追加する
				targetMap[idGetter(target)] = target;

			// 優先順位付
			rinfoList.Sort();

			// sourceを移動させてよい対象サーバ（+優先度）一覧を生成する
			List<TMachine> candidates = new List<TMachine>();
			// Candidates follow rule order; rules whose target is not among targets contribute
			// nothing.
			foreach (RestrictionInfo rinfo in rinfoList)
			{
				if (targetMap.ContainsKey(rinfo.TargetMachineId))
				{
					candidates.Add(targetMap[rinfo.TargetMachineId]);
				}
			}
			if (failover && !ContainForceRestriction(source))	// master list対象外は、すべての対象ホストに移動させてよい
			{
				// RESOURCE#9674 フォローオペの場合のみ候補に戻す
				if (includeFree)
				{
					foreach (TMachine host in targets)
					{
						// Hosts already ranked are skipped, so free hosts only extend the list
						// after the rule-based ones.
						if (candidates.Contains(host)) continue;

						candidates.Add(host);
					}
				}
			}
			return candidates.ToArray();
		}

		/// <summary>
		/// Sets NeGroup on each performance that has ne partners among perfs, to those partners'
		/// performance objects, excluding the VM itself. Only partners present in perfs are used,
		/// since the manager's cache is bypassed; a group of one, which is just the VM itself,
		/// leaves NeGroup untouched.
		/// </summary>
		public void ApplyNeRelations(ICollection<VirtualMachinePerformance> perfs)
		{
			if (!Enable) return;
			Dictionary<Guid, VirtualMachinePerformance> map = new Dictionary<Guid, VirtualMachinePerformance>();
			foreach (VirtualMachinePerformance perf in perfs)
				map[perf.MachineId] = perf;
			foreach (VirtualMachinePerformance perf in perfs)
			{
				if (!this.HasNe(perf.Machine))
					continue;
				ICollection<Machine> neGroup = GetNeSet((Machine)perf, perfs, false);
				if (neGroup == null || neGroup.Count <= 1)
					continue;

				// The capacity excludes the VM itself, which belongs to its own ne set.
				perf.NeGroup = new List<VirtualMachinePerformance>(neGroup.Count - 1);
				foreach (Machine m in neGroup)
				{
					if (perf.MachineId == m.Identifier)
						continue;
					if (map.ContainsKey(m.Identifier))
						perf.NeGroup.Add(map[m.Identifier]);
				}
			}
		}

		/// <summary>
		/// Returns null when restrictions are disabled or the source has no rules. In failover, a
		/// source with any FORCE rule keeps only its FORCE rules; otherwise all its rules are
		/// copied into a new list.
		/// </summary>
		private List<RestrictionInfo> GetRestrictions(Machine source, bool failover)
		{
			if (!Enable || !pinnedMap.ContainsKey(source.Identifier))
				return null;

			List<RestrictionInfo> rinfoList = pinnedMap[source.Identifier];
			bool forceOnly = failover ? ContainForceRestriction(source) : false;
			List<RestrictionInfo> filteredRinfoList = new List<RestrictionInfo>();	// ①条件に準じマッチする制約ルールリスト
			foreach (RestrictionInfo rinfo in rinfoList)
			{
				if (rinfo.SourceMachineId != source.Identifier) continue;
				if(!forceOnly || rinfo.Force)  // failover求められていて制約ルールFORCE解除の場合スキップ
					filteredRinfoList.Add(rinfo);	// 条件に合致すれば制約ルールリストを追加する
			}
			return filteredRinfoList;
		}

		/// <summary>
		/// Resolves a set of definition ids to machine ids through defMachineMap; ids with no
		/// machine are returned in invalidIds for logging.
		/// </summary>
		private void GetVMRelationMachineIds(HashSet<Guid> hostIdSet, out HashSet<Guid> machineSet, out List<Guid> invalidIds)
		{
			machineSet = new HashSet<Guid>();
			invalidIds = new List<Guid>();
			foreach(Guid hostId in hostIdSet)
			{
				if (!this.defMachineMap.ContainsKey(hostId))
				{
					invalidIds.Add(hostId);
					continue;
				}
				Machine machine = this.defMachineMap[hostId];
				machineSet.Add(machine.Identifier);
			}
		}

		/// <summary>
		/// Builds pinnedMap, forceSet and weakSet from the raw pin rules, then logs the rules that
		/// could not be resolved. A rule whose source has no machine is dropped entirely. A rule
		/// whose target has none still records the source's FORCE/WEAK flags and makes sure the
		/// source has an entry, possibly an empty list, which CanMove treats as allowing no normal
		/// move.
		/// </summary>
		private void SetupPin(RestrictionDataSet dataset)
		{
			Dictionary<Guid, List<RestrictionInfo>> pinned = new Dictionary<Guid, List<RestrictionInfo>>();
			HashSet<Guid> forceSet = new HashSet<Guid>();
			HashSet<Guid> weakSet = new HashSet<Guid>();

			List<PlacementRestriction> invalidSources = new List<PlacementRestriction>();
			List<PlacementRestriction> invalidTargets = new List<PlacementRestriction>();

			foreach (PlacementRestriction restriction in dataset.HostBasePinRestrictions)
			{
				// 対象外(マップにない)はチェックしない
				if (!this.defMachineMap.ContainsKey(restriction.SourceId))
				{
					invalidSources.Add(restriction);
					continue;
				}
				Machine source = this.defMachineMap[restriction.SourceId];

				if (!weakSet.Contains(source.Identifier) && ((int)restriction.Flag & (int)RestrictionFlag.WEAK) == (int)RestrictionFlag.WEAK)
					weakSet.Add(source.Identifier);
				if (!forceSet.Contains(source.Identifier) && ((int)restriction.Flag & (int)RestrictionFlag.FORCE) == (int)RestrictionFlag.FORCE)
					forceSet.Add(source.Identifier);

				// 対象外(マップにない)はチェックしない
				if (!this.defMachineMap.ContainsKey(restriction.TargetId))
				{
					invalidTargets.Add(restriction);
					if (!pinned.ContainsKey(source.Identifier))
						pinned[source.Identifier] = new List<RestrictionInfo>();
					continue;
				}

				Machine target = this.defMachineMap[restriction.TargetId];
				AddRestriction(pinned, source, target, restriction);
			}
			this.pinnedMap = pinned;
			// for RESOURCE#9545 Start
			this.forceSet = forceSet;
			this.weakSet = weakSet;
			// for RESOURCE#9545 End

			using (MyTransaction session = MyTransaction.Begin())
			{
				// Caches the definitions read in this transaction, so an id repeated across
				// invalid rules is read once; ids that fail to read are not cached.
				Dictionary<Guid, ServerDefinition> sdInnerMap = new Dictionary<Guid, ServerDefinition>();
				foreach (PlacementRestriction r in invalidSources)
				{
					ServerDefinition sd = GetDefinition(session, sdInnerMap, r.SourceId);
					ServerDefinition td = GetDefinition(session, sdInnerMap, r.TargetId);
					string source = (sd == null) ? r.SourceId.ToString() : sd.HostName;
					string target = (td == null) ? r.TargetId.ToString() : td.HostName;
					EngineParameterLogger.Info.Log("invalid restriction:{0}/{1}->{2} type={3}",
													this.rGroup.Name, source, target, r.Type);
				}
				foreach (PlacementRestriction r in invalidTargets)
				{
					ServerDefinition td = GetDefinition(session, sdInnerMap, r.TargetId);
					// The source of every invalid-target rule was resolved in the loop above, so
					// this lookup finds it.
					Machine sm = this.defMachineMap[r.SourceId];
					string target = (td == null) ? r.TargetId.ToString() : td.HostName;
					EngineParameterLogger.Info.Log("empty target is detect: {0}/{1}:->{2} type={3} flags={4}",
													this.rGroup.Name, sm.Name, target, r.Type, r.Flag);
				}
			}
		}

		/// <summary>
		/// Builds eq groups keyed by machine id; unresolved members are logged and left out of the
		/// groups.
		/// </summary>
		private void SetupEq(RestrictionDataSet dataset)
		{
			Dictionary<Guid, HashSet<Guid>> eqMap;
			List<HashSet<Guid>> idSets;
			List<Guid> invalidHosts;
			ConstructMachineMap(dataset.EqMembers, out eqMap, out idSets, out invalidHosts);
			this.NotifyRelation("eq", idSets);
			this.NotifyEmpty("eq", invalidHosts);
			this.eqMachineMap = eqMap;
		}
		private void SetupNe(RestrictionDataSet dataset)
		{
			Dictionary<Guid, HashSet<Guid>> neMap;
			List<HashSet<Guid>> idSets;
			List<Guid> invalidHosts;
			ConstructMachineMap(dataset.NeMembers, out neMap, out idSets, out invalidHosts);
			this.NotifyRelation("ne", idSets);
			this.NotifyEmpty("ne", invalidHosts);
			this.neMachineMap = neMap;
		}

		/// <summary>
		/// Each member id maps to the same HashSet instance as the rest of its group. If a machine
		/// appears in two groups, the later group overwrites its key, while both sets stay in
		/// machineIdSets.
		/// </summary>
		private void ConstructMachineMap(List<HashSet<Guid>> hostIdSets,
			out Dictionary<Guid, HashSet<Guid>> machineMap, out List<HashSet<Guid>> machineIdSets, out List<Guid> invalidHosts)
		{
			machineMap = new Dictionary<Guid, HashSet<Guid>>();
			machineIdSets = new List<HashSet<Guid>>(hostIdSets.Count);
			List<Guid> invalids = new List<Guid>();	// for RESOURCE#8550
			foreach (HashSet<Guid> hostIdSet in hostIdSets)
			{
				HashSet<Guid> machineIds;
				List<Guid> invalidIds;
				GetVMRelationMachineIds(hostIdSet, out machineIds, out invalidIds);
				foreach (Guid id in machineIds)
					machineMap[id] = machineIds;
				machineIdSets.Add(machineIds);
				// for RESOURCE#8550 start
				invalidIds.ForEach(id => invalids.Add(id));
				// for RESOURCE#8550 end
			}
			invalidHosts = invalids;	// for RESOURCE#8550
		}

		/// <summary>
		/// Logs one line per group, with names taken from vmMap; members missing from vmMap are
		/// omitted, and a group with no known member logs nothing.
		/// </summary>
		private void NotifyRelation(string type, List<HashSet<Guid>> idSets)
		{
			EngineParameterLogger logger = EngineParameterLogger.Info;
			foreach(HashSet<Guid> set in idSets)
			{
				List<string> names = new List<string>(set.Count);
				foreach (Guid id in set)
				{
					// RESOURCE#8550:vmMap==hostMachineMap(filteredMap) はVM解決前処理
					if(vmMap.ContainsKey(id))
						names.Add(vmMap[id].Name);
				}

				if(names.Count > 0)
					logger.Log("{0}: {1}", type, String.Join(",", names));
			}
		}

		// VMに設定されたHOLD制約の有効化 and 制約解除の確認処理を追加
		private void SetupHold(RestrictionDataSet dataset)
		{
			// Records each hold target's current host within one transaction. Unresolved targets
			// are logged as invalid; a target with no current host is stored with null, which
			// blocks every move in CanMove and yields invalidPriority.
			List<Guid> invalidHosts = new List<Guid>();
			Dictionary<Guid, Machine> holdMap = new Dictionary<Guid, Machine>();
			using (MyTransaction session = MyTransaction.Begin())
				foreach (Guid vmConstId in dataset.HoldTargets)
				{
					if (!this.defMachineMap.ContainsKey(vmConstId))
					{
						invalidHosts.Add(vmConstId);
						continue;
					}

					Machine consumerDef = this.defMachineMap[vmConstId];
					Machine currentMachine = session.GetHostVMServer(consumerDef);	// 現在の移動先の情報を取得する
					// When the current host is one of the group's machines, the group's Machine
					// instance with that identifier replaces the one read from the session.
					if (currentMachine != null)
					{
						// 制約解除チェック
						// 対象サーバが「制約解除」の対象となっていた場合、
						// MachineのIdentifierを取得し、次の処理を行う
						if (this.groupMachineMap.ContainsKey(currentMachine.Identifier))
						{
							// 該当したMachineをcurrentMachineにJoinが適用された
							// Host[Host(FORCE固定)->OwnerGroup[VM]]の情報に書き換える
							currentMachine = this.groupMachineMap[currentMachine.Identifier];
						}
						EngineParameterLogger.Info.Log("hold:{0}->{1}", consumerDef.Name, currentMachine.Name);
					}
					else
						EngineParameterLogger.Info.Log("hold: current vms is not found(target={0})",
							consumerDef.Name);

					// Stored even when null, so the VM is still treated as held.
					holdMap[consumerDef.Identifier] = currentMachine;
				}
			this.NotifyEmpty("hold", invalidHosts);
			this.holdMap = holdMap;
		}

		/// <summary>
		/// Returns before opening a transaction when there is nothing to log; ids whose definition
		/// cannot be read are logged by raw id.
		/// </summary>
		private void NotifyEmpty(string type, ICollection<Guid> ids)
		{
			if (ids.Count < 1) return;
			EngineParameterLogger logger = EngineParameterLogger.Info;
			using (MyTransaction session = MyTransaction.Begin())
				foreach (Guid id in ids)
				{
					ServerDefinition sd = GetDefinition(session, id);
					if (sd != null)
						logger.Log("{0}: machine is not assigned: name={1}", type, sd.HostName);
					else// RESOURCE#8550 L1 start
						logger.Log("{0}: invalid host: id={1}", type, id);
					// RESOURCE#8550 L1 end
				}
		}

		/// <summary>
		/// Creates the source's list on first use and appends to it, so rules keep data-set order
		/// within each source.
		/// </summary>
		private void AddRestriction(Dictionary<Guid, List<RestrictionInfo>> map,
									Machine source, Machine target, PlacementRestriction restriction)
		{
			if (!map.ContainsKey(source.Identifier))
				map[source.Identifier] = new List<RestrictionInfo>();

			RestrictionInfo ri = new RestrictionInfo(source.Identifier, target.Identifier, restriction);
			map[source.Identifier].Add(ri);
			EngineParameterLogger.Info.Log("restricted: {0}->{1} : {2}(Priority={3},Force={4},Weak={5})",
				source.Name, target.Name, ri.Type, ri.Priorirty, ri.Force, ri.Weak);
		}

		/// <summary>
		/// Collects every definition id referenced by the pin, eq, ne and hold data and resolves
		/// them in one collector call; vmMap receives those machines keyed by machine id.
		/// groupMachineMap holds the owner group's machines, narrowed by the running group unless
		/// useOwner. defMachineMap is the collector's HostMachineMap, read after the lookup.
		/// </summary>
		private void CreateDefMachineMap(RestrictionDataSet dataset)
		{
			Dictionary<Guid, Machine> machineIdMap = new Dictionary<Guid, Machine>();
			Dictionary<Guid, Machine> groupIdMap = new Dictionary<Guid, Machine>();

			HashSet<Guid> hostIds = new HashSet<Guid>();
			foreach (PlacementRestriction r in dataset.HostBasePinRestrictions)
			{
				hostIds.Add(r.SourceId);
				hostIds.Add(r.TargetId);
			}
			foreach (HashSet<Guid> set in dataset.EqMembers)
				foreach (Guid id in set)
					hostIds.Add(id);
			foreach (HashSet<Guid> set in dataset.NeMembers)
				foreach (Guid id in set)
					hostIds.Add(id);
			foreach(Guid id in dataset.HoldTargets)
				hostIds.Add(id);

			Dictionary<Guid, Machine> hostMachineMap = DataCollector.GetMachinesFromHostIds(hostIds);
			foreach (Machine vm in hostMachineMap.Values)
				machineIdMap[vm.Identifier] = vm;

			// This local feeds groupMachineMap, not the vmMap field.
			Dictionary<Guid, Machine> vmMap = DataCollector.GetGroupMachines(this.oGroup, useOwner ? null : rGroup);
			foreach (Machine vm in vmMap.Values)
				groupIdMap[vm.Identifier] = vm;

			this.defMachineMap = DataCollector.HostMachineMap;
			this.vmMap = machineIdMap;
			this.groupMachineMap = groupIdMap;
		}

		/// <summary>
		/// Reads the definition and then its machine; any exception, including one from a missing
		/// definition, yields null.
		/// </summary>
		private Machine GetMachine(MyTransaction session, Guid definitionId)
		{
			Machine resultMachine = null;
			try
			{
				ServerDefinition def = session.sdDao.Read(definitionId);
				resultMachine = session.mDao.Read(def.MachineId);
			}
			catch { }
			return resultMachine;
		}
		/// <summary>
		/// Exceptions from the read are swallowed and give null.
		/// </summary>
		private ServerDefinition GetDefinition(MyTransaction session, Guid definitionId)
		{
			ServerDefinition resultDef = null;
			try
			{
				resultDef = session.sdDao.Read(definitionId);
			}
			catch { }
			return resultDef;
		}
		/// <summary>
		/// Only definitions that were found are cached, so an id that failed is read again next
		/// time.
		/// </summary>
		private ServerDefinition GetDefinition(MyTransaction session, Dictionary<Guid, ServerDefinition> mapping, Guid definitionId)
		{
			ServerDefinition retDef;
			if (mapping.ContainsKey(definitionId))
				retDef = mapping[definitionId];
			else
			{
				retDef = GetDefinition(session, definitionId);
				if (retDef != null)
					mapping[definitionId] = retDef;
			}
			return retDef;
		}

		/// <summary>
		/// Returns all owner-group definitions when useOwner is set; otherwise only those whose
		/// RunningGroupId equals running's identifier.
		/// </summary>
		private ServerDefinition[] GetServerDefinitions(MyTransaction session, ServerGroup owner, ServerGroup running, bool useOwner)
		{
			ServerDefinition[] defs = session.GetServerDefinitions(owner);
			if (useOwner)
				return defs;

			List<ServerDefinition> list = new List<ServerDefinition>();
			foreach (ServerDefinition def in defs)
			{
				if (def.RunningGroupId == running.Identifier)
					list.Add(def);
			}
			return list.ToArray();
		}

		/// <summary>
		/// Looks only in vmMap, without checking Enable, and returns null for an unknown id.
		/// </summary>
		protected Machine GetRestrictedVMFromId(Guid id)
		{
			if (!this.vmMap.ContainsKey(id)) return null;
			return this.vmMap[id];
		}
	}
}

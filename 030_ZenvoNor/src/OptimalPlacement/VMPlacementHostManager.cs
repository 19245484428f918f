/*
 * Sorts the hosts of an owner/running server group for VM placement: which are continuous spares,
 * which are opened spares, and what priority each machine has. All the work happens once, in the
 * constructor. Server definitions are fetched through the data collector and priorities are
 * recorded first. Then the spare-flagged definitions are split by the Opened flag and resolved to
 * machines. Definition IDs and machine IDs are kept in separate sets, so each query overload
 * checks the set that matches its argument type.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	/// <summary>
	/// 仮想マシン配置ホスト管理クラス.
	/// リカバリ優先床/スペア稼働床管理を実装する.
	/// </summary>
	public class VMPlacementHostManager
	{
		/// <summary>サーバ定義の最大プライオリティ</summary>
		private const int maxPriority = 7;

		/// <summary>オーナーのサーバグループ</summary>
		private ServerGroup owner;

		/// <summary>実行のサーバグループ</summary>
		private ServerGroup running;

		/// <summary>スペアホストのIDセット.</summary>
		private HashSet<Guid> spareHosts;

		/// <summary>スペアホストのマシンIDセット.</summary>
		private HashSet<Guid> spareMachines;

		/// <summary>開放スペアのIDセット.</summary>
		private HashSet<Guid> openedHosts;

		/// <summary>開放スペアマシンのIDセット.</summary>
		private HashSet<Guid> openedMachines;

		/// <summary>優先度マップ. マシン id - 優先度（小さいほど優先度大）</summary>
		private Dictionary<Guid, int> priorityMap;

		/// <summary>フラグマップ. マシンid - 最適化配置フラグ</summary>
		private Dictionary<Guid, OptimizedPlacementFlag> flagMap;

		/// <summary>
		/// 仮想マシン配置データコレクター.
		/// </summary>
		internal RestrictionDataCollector DataCollector
		{
			get {
				// Lazily creates a default collector when none was supplied. The two-argument
				// constructor passes null, so it ends up here.
				if (this.collector == null) {
					this.collector = new RestrictionDataCollector ();
				}
				return this.collector;
			}
			set {
				// Assigning after construction does not rebuild the sets, which the constructor's
				// Init call fills once.
				this.collector = value;
			}
		}

		/// <summary>
		/// 仮想マシン配置データコレクター.
		/// </summary>
		private RestrictionDataCollector collector;

		#region 初期化
		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name="owner">オーナーグループ</param>
		/// <param name="running">稼動グループ</param>
		public VMPlacementHostManager (ServerGroup owner, ServerGroup running)
			: this (owner, running, null)
		{
			// NOP
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name="owner">オーナーグループ</param>
		/// <param name="running">稼動グループ</param>
		/// <param name="collector">仮想マシン配置データコレクター</param>
		internal VMPlacementHostManager (ServerGroup owner, ServerGroup running,
			RestrictionDataCollector collector)
		{
			this.owner = owner;
			this.running = running;
			// Null is accepted; DataCollector then builds a default instance on first use.
			this.collector = collector;  // default is DataCollector

			// The collections exist before Init, so every query still answers false or the default
			// priority when Init exits early.
			this.spareHosts = new HashSet<Guid> ();
			this.spareMachines = new HashSet<Guid> ();
			this.openedHosts = new HashSet<Guid> ();
			this.openedMachines = new HashSet<Guid> ();
			this.priorityMap = new Dictionary<Guid, int> ();
			this.flagMap = new Dictionary<Guid, OptimizedPlacementFlag> ();

			// Init runs inside the constructor, so all classification happens once per instance.
			Init ();
		}
		#endregion 初期化

		#region プロパティ
		/// <summary>
		/// プライオリティの最大値.
		/// </summary>
		public int MaxPriority
		{
			// The same value is given to machines with no valid priority; see AdjustPriority and
			// GetPriority.
			get { return VMPlacementHostManager.maxPriority; }
		}

		/// <summary>
		/// スペアホスト(連続稼働スペア)が存在するかどうかの情報.
		/// </summary>
		public bool HasSpare { get; set; }

		/// <summary>
		/// スペアホスト数.
		/// </summary>
		public int CountSpare {
			// Counts continuous spare definitions only, not machines and not opened spares. It can
			// be nonzero even when no definition resolved to a machine.
			get { return this.spareHosts.Count; }
		}
		#endregion プロパティ

		#region 判定処理
		/// <summary>
		/// 指定したサーバ定義がスペアホストかどうかを判定する.
		/// </summary>
		/// <param name="host">サーバ定義</param>
		/// <returns>true の場合はスペアホスト</returns>
		public bool IsSpareHost (ServerDefinition host) {
			// Checks definition IDs. A Machine must use the other overload, because machine IDs
			// are kept in spareMachines.
			return this.spareHosts.Contains (host.Identifier);
		}

		/// <summary>
		/// 指定したマシンがスペアホストかどうかを判定する.
		/// </summary>
		/// <param name="machine">マシン</param>
		/// <returns>true の場合はスペアホスト</returns>
		public bool IsSpareHost (Machine machine) {
			return this.spareMachines.Contains (machine.Identifier);
		}

		/// <summary>
		/// 指定したサーバ定義が開放スペアかどうかを判定する.
		/// </summary>
		/// <param name="host">サーバ定義</param>
		/// <returns>true の場合は開放スペア</returns>
		public bool IsOpenedHost (ServerDefinition host) {
			return this.openedHosts.Contains (host.Identifier);
		}

		/// <summary>
		/// 指定マシンが開放スペアかどうかを判定する.
		/// </summary>
		/// <param name="machine">マシン</param>
		/// <returns>true の場合は開放スペア</returns>
		public bool IsOpenedHost (Machine machine) {
			return this.openedMachines.Contains (machine.Identifier);
		}

		/// <summary>
		/// 仮想マシンのプライオリティを取得する.
		/// </summary>
		/// <param name="machine">対象マシン</param>
		/// <returns>プライオリティ</returns>
		public int GetPriority (Machine machine) {
			// Machines without a recorded priority get maxPriority, the lowest rank, since smaller
			// numbers rank higher.
			if (this.priorityMap.ContainsKey (machine.Identifier) == false) {
				return VMPlacementHostManager.maxPriority;
			}
			return this.priorityMap [machine.Identifier];
		}

		/// <summary>
		/// 仮想マシンが開放対象（n番化対象）かどうかを判定する.
		/// </summary>
		/// <param name="machine">仮想マシン</param>
		/// <returns>true の場合は n番化対象</returns>
		public bool IsOpenTarget (Machine machine) {
			// Only continuous spares are entered in flagMap, so opened spares and ordinary hosts
			// always return false.
			if (this.flagMap.ContainsKey (machine.Identifier) == false) {
				return false;
			}
			// Example: flags of Spare alone give true; Spare with Continuous gives false.
			return (
				false == HasFlag(
					this.flagMap [machine.Identifier],
					OptimizedPlacementFlag.Continuous)
						);
		}
		#endregion 判定処理

		#region 内部処理
		/// <summary>
		/// 初期化処理.
		/// </summary>
		private void Init () {
			// グループ構成情報の取得処理
			EngineLogger.Trace1.Log (
				"init for owner={0}/running={1}", owner.Name, running == null ? "<null>" : running.Name);
			// running may be null, as the log line above allows; both groups are handed to the
			// collector.
			List<ServerDefinition> slots =
				DataCollector.GetServerDefinitions (owner, running);

			// With no definitions, every set stays empty and HasSpare keeps its default false.
			if (slots == null || slots.Count == 0) {
				return;
			}

			// Priorities must be filled before InitSpare, because InitReservedHosts reads
			// priorityMap when logging each spare.
			this.InitPriority (slots);
			this.InitSpare (slots);
		}

		/// <summary>
		/// プライオリティを初期化する.
		/// </summary>
		/// <param name="hosts">サーバ定義リスト</param>
		private void InitPriority (List<ServerDefinition> hosts) {
			// 配下の物理マシン取得・プライオリティの抽出
			Dictionary<ServerDefinition, Machine> serverMap =
				DataCollector.GetMachines (hosts);

			foreach (ServerDefinition slot in serverMap.Keys) {
				Machine machine = serverMap [slot];
				// A definition with no machine gets no priority entry, and GetPriority then falls
				// back to maxPriority.
				if (machine == null) {
					continue;
				}
				this.priorityMap [machine.Identifier] =
					this.AdjustPriority (slot);
			}
		}

		/// <summary>
		/// スペアホスト情報を初期化する.
		/// </summary>
		/// <param name="hosts">サーバ定義</param>
		private void InitSpare (List<ServerDefinition> hosts) {
			// スペアホスト取得を取得
			List<ServerDefinition> extracted = hosts.FindAll (
				(ServerDefinition host) => {
					// A definition is a spare only when its flags contain Spare. The Opened bit
					// then decides which category it belongs to.
					return HasFlag (
						host.OptimizedPlacementFlag, OptimizedPlacementFlag.Spare);
				});

			// 通常スペアと開放スペアを分離
			List<ServerDefinition> closed = extracted.FindAll (
				(ServerDefinition host) => {
					return ! HasFlag (
						host.OptimizedPlacementFlag, OptimizedPlacementFlag.Opened);
				});
			List<ServerDefinition> opened = extracted.FindAll (
				(ServerDefinition host) => {
					return HasFlag (
						host.OptimizedPlacementFlag, OptimizedPlacementFlag.Opened);
				});

			// HasSpare also turns true for groups that have only opened spares.
			this.HasSpare = (extracted.Count > 0);

			if (extracted.Count == 0) {
				return;
			}

			// スペアホスト管理対象へ正味スペアホストを登録/初期化
			this.InitReservedHosts (closed);

			// スペアホスト管理対象へ開放スペアを登録/初期化
			this.InitOpenedHosts (opened);
		}

		/// <summary>
		/// 平時スペアホストを初期化する.
		/// </summary>
		/// <param name="targetHosts">平時スペアホスト</param>
		private void InitReservedHosts (List<ServerDefinition> targetHosts) {
			if (targetHosts == null || targetHosts.Count == 0) {
				return;
			}

			// スペアホストに機番登録
			targetHosts.ForEach (
				(ServerDefinition host) => {
					// Definition IDs are recorded before the machine lookup, so CountSpare
					// includes definitions that have no machine.
					this.spareHosts.Add (host.Identifier);
				});

			// ホストから連続稼働スペアのマシンを取得する。
			Dictionary<ServerDefinition, Machine> targetMachines =
				DataCollector.GetMachines (targetHosts);
			if (targetMachines == null || targetMachines.Count == 0) {
				// When no machines are found, the log reports the group as held and spareMachines
				// stays empty.
				EngineLogger.Trace1.Log ("group={0}/{1} is holded",
					this.owner.Name, this.running == null ? "null" : this.running.Name); // [通常監査]
				return;
			}

			foreach (ServerDefinition slot in targetMachines.Keys) {
				Machine serverMachine = targetMachines [slot];
				if (serverMachine == null) {
					continue;
				}
				// pri is used only in the log line below.
				int pri = this.priorityMap.ContainsKey (serverMachine.Identifier) ?
					this.priorityMap [serverMachine.Identifier] : VMPlacementHostManager.maxPriority;
				OptimizedPlacementFlag flag = slot.OptimizedPlacementFlag;

				EngineLogger.Trace1.Log ("spare = {0}(pri={1}, flag={2})",
					serverMachine.Name, pri, flag); // [通常監査]

				// マシンにマコ登録/初期化
				this.spareMachines.Add (serverMachine.Identifier);
				// Flags are recorded only for continuous spare machines, and this is what
				// IsOpenTarget reads.
				this.flagMap [serverMachine.Identifier] = slot.OptimizedPlacementFlag;
			}
		}

		/// <summary>
		/// 開放スペアホストを初期化する.
		/// </summary>
		/// <param name="targetHosts">開放スペアホスト</param>
		private void InitOpenedHosts (List<ServerDefinition> targetHosts) {

			if (targetHosts == null || targetHosts.Count == 0) {
				return;
			}

			targetHosts.ForEach (
				(ServerDefinition host) => {
					// Opened definitions are registered the same way, but no flags are recorded
					// for their machines.
					this.openedHosts.Add (host.Identifier);
				});

			Dictionary<ServerDefinition, Machine> openedMachines =
				DataCollector.GetMachines (targetHosts);
			if (openedMachines == null || openedMachines.Count == 0) {
				return;
			}

			foreach (ServerDefinition slot in openedMachines.Keys) {
				Machine serverMachine = openedMachines [slot];
				if (serverMachine == null) {
					continue;
				}
				EngineLogger.Trace1.Log ("opened spare = {0}",
					serverMachine.Name); // [通常監査]

				// マシンにマコ登録/初期化
				this.openedMachines.Add (serverMachine.Identifier);
			}
		}
		#endregion 内部処理

		#region private メソッド
		/// <summary>
		/// プライオリティを考慮し紛い物のプライオリティ（過去互換）により過去互換を図る.
		/// </summary>
		/// <param name="host">対象サーバ定義</param>
		private int AdjustPriority (
			ServerDefinition host)
		{
			// Values from 1 to 7 pass through unchanged; zero, negatives and anything above 7
			// become 7. Example: 0 gives 7, 3 gives 3, 9 gives 7.
			if (host.Priority >= 1 && host.Priority <= VMPlacementHostManager.maxPriority) {
				return host.Priority;
			}

			return VMPlacementHostManager.maxPriority;
		}
		#endregion private メソッド

		#region static メソッド
		/// <summary>
		/// サーバ定義が指定したフラグを持つかどうかを判定する.
		/// </summary>
		/// <param name="actual">現状フラグ（論理積を取る前）</param>
		/// <param name="expect">期待フラグ（論理積を取った後）</param>
		/// <returns>true の場合は期待フラグ</returns>
		public static bool HasFlag (
			OptimizedPlacementFlag actual, OptimizedPlacementFlag expect)
		{
			// True only when every bit of expect is set in actual. Example: Spare|Opened checked
			// against Spare is true, while Spare checked against Spare|Opened is false. An expect
			// with no bits is always true.
			return ((actual & expect) == expect);
		}
		#endregion static メソッド
	}
}

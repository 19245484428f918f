/*
 * Decides whether a virtual machine may be moved to, created on, or counts as the best choice of,
 * a given host, adding spare-host, hold and opened-spare exceptions on top of the base restriction
 * checks. Init must run first. It builds the base state, a VMPlacementHostManager that sorts hosts
 * into continuous spares and opened spares, and a map from each restricted VM to its parent
 * machine. CanMove, CanCreate and IsBest then read PinnedMap, PinnedList, HoldMap and the machine
 * maps from the base class. In all three, weak rules whose destinations are all unsafe are
 * dropped, and the answer falls back to only keeping VMs off continuous spare hosts.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	/// <summary>
	/// 最適配置配置制約マネージャの拡張クラス.
	/// リカバリ優先床/スペア稼働床を想定した配置制約のロジックを実装する.
	/// </summary>
	public class ExtRestrictionManager : RestrictionManager {

		/// <summary>ホスト管理クラス.</summary>
		private VMPlacementHostManager hostManager;

		/// <summary>VM/親機マッピング情報.</summary>
		private Dictionary<Guid, Machine> parentRelationMap;

		#region 初期化
		/// <summary>
		/// 仮想マシン配置制約のエンジンを初期化する.
		/// </summary>
		/// <param name="owner">対象グループ（保持）</param>
		/// <param name="running">対象グループ（稼働中）</param>
		/// <param name="useOwner">
		/// true の場合は、owner で初期化する. false の場合は、running で初期化する.
		/// </param>
		public ExtRestrictionManager (ServerGroup owner, ServerGroup running, bool useOwner)
			: base (owner, running, useOwner) {
		}

		/// <summary>
		/// 仮想マシン配置制約のエンジンを初期化する.
		/// 保持モデルを優先的に使用し、保持モデルが無効な場合に稼働中モデルに切り替える.
		/// </summary>
		/// <param name="owner">対象グループ（保持）</param>
		/// <param name="running">対象グループ（稼働中）</param>
		public ExtRestrictionManager (ServerGroup owner, ServerGroup running)
			: base (owner, running) {
		}

		/// <summary>
		/// 仮想マシン配置制約のエンジンを初期化する.
		/// </summary>
		/// <param name="source">対象マシン</param>
		public ExtRestrictionManager (Machine source)
			: base (source) {
		}

		/// <summary>
		/// 仮想マシン配置制約のエンジンを初期化する.
		/// </summary>
		/// <param name="source">対象マシン.</param>
		/// <param name="useOwner">
		/// true の場合は、owner で初期化する. false の場合は、running で初期化する.
		/// </param>
		public ExtRestrictionManager (Machine source, bool useOwner)
			: base (source, useOwner) {
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public override void Init () {
			// 基底クラスの初期化
			base.Init ();

			// ホスト管理クラスの初期化
			this.hostManager = new VMPlacementHostManager (OwnerGroup, RunningGroup, DataCollector);

			// 親機/VMのマッピング情報を構築する
			ConstructParentMap ();
		}
		#endregion 初期化

		#region 制約判定
		/// <summary>
		/// 仮想マシンの移動制約を判定する.
		/// 制約に空きスペアが許可されていないければ、移動先スペアは抑止される.
		/// </summary>
		/// <param name="source">対象.</param>
		/// <param name="target">移動先.</param>
		/// <returns>true の場合は、移動可.</returns>
		public override bool CanMove (Machine source, Machine target) {
			// [p6.5]
			// VM最適配置機能が使用できない場合は、リカバリ優先階/稼働スペア階の抑止のみ考慮する.
			if (Enable == false) {
				// With placement disabled, only continuous spare hosts are refused, because
				// IsSpareHost(Machine) ignores opened spares.
				bool ret = (IsSpareHost (target) == false);
				return ret;
			}

			// 元機が保留床の場合は、抑止しない
			// 確実に復元先を引力先にするためにこのチェックは早め
			if (IsOnHoldHost (source, target) == true) {
				return true;
			}

			// 指定したVMが、制約対象となっていない場合
			if (PinnedMap.ContainsKey (source.Identifier) == false) {
				// A VM without a PinnedMap entry has no pin rules, so the continuous-spare ban is
				// its only limit.
				bool ret = (IsSpareHost (target) == false);
				return ret;
			}

			// 元機が開放スペアの場合は、抑止しない
			if (IsOnOpenedSpare (source, target) == true) {
				// Moving back to its own parent is allowed ahead of any pin rule when that parent
				// is an opened spare. IsOnOpenedSpare reads parentRelationMap, which is only
				// assigned during Init.
				return true;
			}

			// 制約条件取得
			List<RestrictionInfo> pinList = PinnedMap [source.Identifier];
			// When HasWeak is true, the pin rules are dropped if none of their destinations is
			// safe.
			bool hasWeak = HasWeak (source);

			// An empty rule list with no weak rule blocks every target. An empty list with a weak
			// rule counts as released and only avoids spares.
			if (pinList.Count == 0) {   // 引力ルールなし
				if (hasWeak == false) {     // 引力/弱引力なし
					return false;
				} else {                    // 制約解除済
					bool ret = (IsSpareHost (target) == false);
					return ret;
				}
			}

			// 移動適格性判定
			bool partialResult = false;
			bool allInvalid = false;
			// partialResult becomes true when target is one of the rule destinations. allInvalid
			// stays true unless a weak rule points at a safe machine in GroupMachineMap.
			DetermineMovePropriety (target, pinList, hasWeak, out partialResult, out allInvalid);

			if (hasWeak == false) {     // 引力ルール
				return partialResult;
			}

			// --- 弱引力ルール ---
			if (allInvalid == false) {  // 安全な復元先あり: 制約適用
				// Example: weak rules to host A (HardwareStatus Failure) and host B (healthy),
				// with target C. B is safe, so allInvalid is false, and C is refused because no
				// rule names it.
				return partialResult;
			}

			// 弱引力ルールが全滅: 鎮火
			bool presult = (IsSpareHost (target) == false);

			// Example: weak rules to A and B, both failed. allInvalid stays true, so C is allowed
			// unless it is a continuous spare.
			return presult;
		}

		/// <summary>
		/// サーバ定義に対応する仮想マシンの作成先制約を判定する.
		/// 制約に空きスペアが許可されていないければ、作成先リカバリ優先階は抑止される.
		/// </summary>
		/// <param name="source">サーバ定義.</param>
		/// <param name="target">対応して稼働中仮想マシン</param>
		/// <returns>true の場合は、作成先として選択可. 制約がない場合も true.</returns>
		public override bool CanCreate (ServerDefinition source, Machine target) {
			// [p6.5]
			// VM最適配置機能が使用できない場合は、リカバリ優先階/稼働スペア階の抑止のみ考慮する.
			if (Enable == false) {
				bool ret = (IsSpareHost (target) == false);
				return ret;
			}

			// 指定したVMが、制約対象となっていない場合
			List<PlacementRestriction> pinned = PinnedList.FindAll (
				(PlacementRestriction r) => {
					return r.SourceId == source.Identifier;
				});

			// Rules are matched from PinnedList on the definition's Identifier, not taken from
			// PinnedMap. With no match, only the spare ban applies.
			if (pinned == null || pinned.Count == 0) {
				bool ret = (IsSpareHost (target) == false);
				return ret;
			}

			// 弱引力有無
			bool hasWeak =
				pinned.Exists ((PlacementRestriction r) => {
					// A single rule carrying the Weak bit makes the whole rule set weak.
					return RestrictionFlag.Weak == (r.Flag & RestrictionFlag.Weak);
				});

			bool foundOwn = false;
			// allInvalid starts true, and only a weak rule with a safe, resolved destination
			// clears it.
			bool allInvalid = true;

			foreach (PlacementRestriction r in pinned) {
				// Rules whose TargetId is missing from HostMachineMap are ignored entirely: they
				// neither match the target nor count as safe.
				if (HostMachineMap.ContainsKey (r.TargetId) == false) {
					continue;
				}
				Machine destination = HostMachineMap [r.TargetId];

				// The target is compared with the machine that TargetId resolves to in
				// HostMachineMap, not with TargetId itself.
				if (target.Identifier == destination.Identifier) {
					foundOwn = true;
				}
				if (hasWeak == false) {
					continue;
				}
				// --- 弱引力ルール ---
				if (IsSafeDestination (destination) == true) {
					allInvalid = false;
				}
			}

			// The outcome follows CanMove. Strict rules need a match. Weak rules need a match only
			// while some destination is safe.
			if (hasWeak == false) {     // 引力ルール
				bool ret = foundOwn;
				return ret;
			}

			// --- 弱引力ルール ---
			if (allInvalid == false) {  // 安全な復元先あり: 制約適用
				return foundOwn;
			}

			// 弱引力ルールが全滅: 鎮火
			bool presult = (IsSpareHost (target) == false);

			return presult;
		}

		/// <summary>
		/// 移動先が最適移動先であるかを判定する.
		/// 制約に空きスペアが許可されているなら、制約逸脱を認める.
		/// </summary>
		/// <param name="source">対象.</param>
		/// <param name="target">移動先.</param>
		/// <returns>
		/// true の場合は、移動先は制約を満たした最良の移動先.
		/// 制約がない場合も true を返す.
		/// </returns>
		public override bool IsBest (Machine source, Machine target) {
			// Without restrictions every target is best. After this check PinnedMap is indexed
			// directly, so a source passing IsRestricted needs an entry there.
			if (IsRestricted (source) == false) {  // 対象マシンの制約なし
				return true;
			}

			// 元機が保留床の場合は、抑止しない
			if (IsOnHoldHost (source, target) == true) {
				return true;
			}

			RestrictionInfo bestInfo = null;
			int minimumPriority = int.MaxValue;
			bool hasWeak = HasWeak (source);

			bool foundSafeDest = false;

			// One pass records the rule naming the target (the last one if several do), the
			// smallest Priorirty over all rules, and whether any destination is safe.
			foreach (RestrictionInfo info in PinnedMap [source.Identifier]) {
				if (info.TargetMachineId == target.Identifier) {
					bestInfo = info;
				}
				if (info.Priorirty < minimumPriority) {
					minimumPriority = info.Priorirty;
				}
				// --- 弱引力ルール ---
				if (GroupMachineMap.ContainsKey (info.TargetMachineId) == false) {
					// 復元先が空き確保している場合 ∨ 弱引力ルール適用無し: 鎮火
					if (hasWeak == true) foundSafeDest = true;
					// With a weak rule, a destination absent from GroupMachineMap counts as safe
					// and keeps the rules applied. DetermineMovePropriety skips such entries
					// instead.
					continue;
				}
				Machine destination = GroupMachineMap [info.TargetMachineId];
				if (IsSafeDestination (destination) == true) {
					foundSafeDest = true;
				}
			}

			// Weak rules with no safe destination are dropped, so any target is best, spares
			// included.
			if (hasWeak == true && foundSafeDest == false) {
				// 弱引力有り かつ 安全な復元先無し: 弱引力ルール鎮火
				return true;
			}

			// The smaller Priorirty wins. Example: rules to A with 2 and B with 1. Target B gives
			// 1 == 1 and is best, target A gives 2 != 1, and an unlisted target leaves bestInfo
			// null and fails. Tied hosts are all best.
			bool ret = (bestInfo != null && minimumPriority == bestInfo.Priorirty);
			return ret;
		}
		#endregion 制約判定

		#region private メソッド - 制約判定
		/// <summary>
		/// 対象マシンがスペアホストかどうかを返却する.
		/// </summary>
		/// <param name="host">対象マシン</param>
		/// <returns>true の場合はスペアホスト</returns>
		private bool IsSpareHost (Machine host) {
			// Checks continuous spares only; opened spares are excluded.
			return IsSpareHost (host, true, false);
		}

		/// <summary>
		/// 対象マシンが開放スペアかどうかを返却する.
		/// </summary>
		/// <param name="host">対象マシン</param>
		/// <returns>true の場合は開放スペア</returns>
		private bool IsOpenedHost (Machine host) {
			// Checks opened spares only.
			return IsSpareHost (host, false, true);
		}

		/// <summary>
		/// （内部用）対象マシンがスペアホストかどうかを返却する.
		/// </summary>
		/// <param name="host">対象マシン</param>
		/// <param name="includeClosed">true の場合は、連続稼働スペアを含める</param>
		/// <param name="includeOpened">true の場合は、開放スペアを含める</param>
		/// <returns>true の場合はスペアホスト</returns>
		private bool IsSpareHost (Machine host, bool includeClosed, bool includeOpened) {
			// Before Init, or when the group has no spare-flagged definitions, no host counts as
			// any kind of spare.
			if (this.hostManager == null) {
				return false;
			}
			// HasSpare is also true when only opened spares exist, so the set checks below still
			// decide.
			if (this.hostManager.HasSpare == false) {
				return false;
			}

			if (includeClosed == true) {
				if (hostManager.IsSpareHost (host) == true) {
					return true;
				}
			}
			if (includeOpened == true) {
				if (hostManager.IsOpenedHost (host) == true) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 移動先が安全な移動先（稼働可能、保持状態）かどうかを判定する.
		/// </summary>
		/// <param name="destination">移動先</param>
		/// <returns>true の場合は、安全な移動先</returns>
		private bool IsSafeDestination (Machine destination) {
			// Failed or unknown hardware, or a Reserved maintenance state, is unsafe. Every other
			// combination is safe.
			if (destination.HardwareStatus == HardwareStatus.Failure) {
				return false;
			} else if (destination.HardwareStatus == HardwareStatus.Unknown) {
				return false;
			} else if (destination.MaintenanceStatus == MaintenanceStatus.Reserved) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// サーバが保留床に移動しているかどうかを判定する.
		/// </summary>
		/// <param name="source">対象</param>
		/// <param name="destination">移動先</param>
		/// <returns>true の場合は移動先が保留床</returns>
		private bool IsOnHoldHost (Machine source, Machine destination) {
			if (HoldMap.ContainsKey (source.Identifier) == false) {
				return false;
			}
			Machine holdMachine = HoldMap [source.Identifier];
			// A HoldMap entry holding null means there is no hold machine, so nothing matches.
			if (holdMachine == null) {
				return false;
			}
			return destination.Identifier == holdMachine.Identifier;
		}

		/// <summary>
		/// サーバが開放スペアに移動しているかどうかを判定する.
		/// </summary>
		/// <param name="source">対象</param>
		/// <param name="target">移動先</param>
		/// <returns>true の場合は、開放スペアに移動中</returns>
		private bool IsOnOpenedSpare (Machine source, Machine target) {

			bool bResult = false;

			// 1) 移動先が開放スペア？
			if (IsOpenedHost (target) == true) {
				// 2) 移動先が親機の場合
				if (this.parentRelationMap.ContainsKey (source.Identifier) == true) {
					Machine parentMachine =
						this.parentRelationMap [source.Identifier];
					// Both conditions are required: target is an opened spare, and it is the
					// parent recorded for source. A source missing from parentRelationMap gives
					// false.
					bResult = (parentMachine.Identifier == target.Identifier);
				}
			}

			return bResult;
		}

		/// <summary>
		/// 指定した機番が移動対象として、適切であるかを判定する.
		/// </summary>
		/// <param name="target">移動先</param>
		/// <param name="pinList">制約情報リスト</param>
		/// <param name="hasWeak">弱引力有無</param>
		/// <param name="partialResult">部分制約適用結果</param>
		/// <param name="allInvalid">全制約適用結果</param>
		private void DetermineMovePropriety (
			Machine target, List<RestrictionInfo> pinList, bool hasWeak,
			out bool partialResult, out bool allInvalid)
		{
			partialResult = false;
			allInvalid = true;
			// Without weak rules the loop stops at the first match and leaves allInvalid true.
			// Callers ignore allInvalid in that case.
			foreach (RestrictionInfo info in pinList) {
				if (info.TargetMachineId == target.Identifier) {
					partialResult = true;
					if (hasWeak == false) {
						return; // [1-3: 引/弱引]
					}
				}
				if (hasWeak == false) {
					continue;
				}
				// --- 弱引力ルール ---
				Machine destination = GroupMachineMap.ContainsKey (info.TargetMachineId) ? 
					GroupMachineMap [info.TargetMachineId] : null;
				// Destinations absent from GroupMachineMap neither match as safe nor clear
				// allInvalid.
				if (destination == null) {
					continue;
				}
				if (IsSafeDestination (destination) == true) {
					allInvalid = false; // [1-5: 弱引・鎮火]
				}
			}
		}
		#endregion private メソッド - 制約判定

		#region private メソッド - Map構築
		/// <summary>
		/// 親機/VMのマッピング情報を構築する.
		/// </summary>
		private void ConstructParentMap () {
			// An empty map is kept so that later lookups in IsOnOpenedSpare still have a
			// dictionary to query.
			if (PinnedMap == null) {	// 制約対象が無ければ、詮索不要
				parentRelationMap = new Dictionary<Guid, Machine> ();
				return;
			}

			// AppGroupに所属しているVMを親機リストから取得を試みるため、
			// PinnedMapのキーから稼働マシンに変換したものを取得し、ここで渡す
			List<Machine> pinnedCheckedMachines = new List<Machine> ();
			foreach (Guid machineId in PinnedMap.Keys) {
				// Each pinned id is resolved to a machine. Ids that resolve to null are logged and
				// left out, so they never get a parent entry.
				Machine pinnedCheckedMachine = GetRestrictedVMFromId (machineId);
				if (pinnedCheckedMachine == null) {
					EngineLogger.Trace1.Log (
						"detect unknown vm: id={0}",
						machineId); // [通常監査]
					continue;
				}
				pinnedCheckedMachines.Add (pinnedCheckedMachine);
			}
			// IsOnOpenedSpare indexes whatever map is returned here.
			this.parentRelationMap = DataCollector.GetParentMap (pinnedCheckedMachines);
		}
		#endregion private メソッド - Map構築
	}
}

/*
 * Keeps one process-wide record of placement recommendations for each host, and a per-host backoff
 * that holds off repeated placement decisions. SetHistory opens an entry for a job on a host and
 * is the only path that triggers periodic cleanup. SetResult and SetState only fill in entries for
 * hosts that already have a list. SetWait creates or lengthens a RecommendationWait, whose hold
 * grows in a Fibonacci-like series of min-minute units up to max, and IsHolded and
 * GetHoldedDuration read that hold. Every method that touches the stores takes the lock on the
 * single instance, and its settings are read from EngineRegistry once, when that instance is
 * built.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement {
	/// <summary>
	///   最適配置推奨結果を記憶しておき、後から参照するための記憶領域です。
	/// </summary>
	internal class RecommendationResultHistory {
		/// <summary>
		///   維持時間（秒）を参照するキー
		/// </summary>
		const string keyLifeTime = "OptimizedPlacementHistory_Lifetime";

		/// <summary>
		///   格納数を参照するキー
		/// </summary>
		const string keyHistorySize = "OptimizedPLacementHistory_Max";

		/// <summary>
		///   ガベッジコレクション間隔を参照するキー
		/// </summary>
		const string keyGcTime = "OptimizedPlacementHistory_GCInterval";

		/// <summary>
		///   有効化フラグを参照するキー
		/// </summary>
		const string keyGcEnable = "OptimizedPlacementHistory_Enabled";

		/// <summary>
		///   唯一のインスタンスです。
		/// </summary>
		static RecommendationResultHistory instance = new RecommendationResultHistory();

		/// <summary>
		///   インスタンスを取得します。
		/// </summary>
		internal static RecommendationResultHistory Instance {
			get {
				return instance;
			}
		}

		/// <summary>
		///   配置推奨履歴の寿命を秒単位で取得します。
		/// </summary>
		internal int LifeTime {
			get; private set;
		}

		/// <summary>
		///   保持可能な履歴の最大数を取得します。
		/// </summary>
		internal int HistorySize {
			get; private set;
		}

		#region private fields

		/// <summary>
		///   配置先ごとの最適化履歴
		/// </summary>
		Dictionary<Guid, List<RecommendationHistoryInfo>> histories = new Dictionary<Guid, List<RecommendationHistoryInfo>>();

		/// <summary>
		///   配置先ごとの配置保留情報
		/// </summary>
		Dictionary<Guid, RecommendationWait> waitInfo = new Dictionary<Guid, RecommendationWait>();

		/// <summary>
		///   最終ガベッジコレクション時刻
		/// </summary>
		DateTime gcTime = DateTime.Now;

		/// <summary>
		///   履歴の寿命（デフォルト値）
		/// </summary>
		int defLifetime = 86400;

		/// <summary>
		///   履歴最大数（デフォルト値）
		/// </summary>
		int defHistorySize = 200;

		/// <summary>
		///   ガベッジコレクションを行う間隔（秒）
		/// </summary>
		int gcInterval    = 3600;

		/// <summary>
		///   履歴機構の有効化フラグ。
		/// </summary>
		bool enable = true;
		#endregion

		#region constructors

		/// <summary>
		///   唯一のインスタンスを構築します。
		/// </summary>
		private RecommendationResultHistory() {
			// These values are read only here, so later changes in EngineRegistry do not affect
			// LifeTime, HistorySize, gcInterval or enable for the running singleton.
			LifeTime    = EngineRegistry.GetValue<int>(keyLifeTime  , defLifetime);
			HistorySize = EngineRegistry.GetValue<int>(keyHistorySize, defHistorySize);
			gcInterval  = EngineRegistry.GetValue<int>(keyGcTime    , gcInterval);

			// Any nonzero value turns recording on. With 0, most methods return a neutral value
			// without touching the stores: None, an empty collection, false, or 0 from SetWait.
			enable      = EngineRegistry.GetValue<int>(keyGcEnable  , 1) != 0;

			EngineLogger.Trace1.Log("Recommendation result history: enable={0} lifetime={1}, size={2}, gc_interval={3}", enable, LifeTime, HistorySize, gcInterval);
		}
		#endregion

		#region public Methods

		/// <summary>
		///   指定された配置予定 VM に対し、配置予定自体を記録します。
		/// </summary>
		/// <param name="jobId">配置予定の識別子</param>
		/// <param name="host">配置先となるサーバ</param>
		/// <param name="group">対象となるサーバグループ</param>
		/// <param name="type">配置の種別</param>
		internal void SetHistory(string jobId, Machine host, ServerGroup group, OptimalPlacementType type) {
			if( !enable ) {
				return;
			}
			bool mutlock = false;
			try {
				System.Threading.Monitor.Enter(instance, ref mutlock);

				EngineLogger.Trace5.Log("set-history: job={0} target={1}({2}) type={3}", jobId, group.Name, host.Name, type);
				// Cleanup runs only from here. Monitor is reentrant, so GarbageCollect can take
				// the same lock again while it is held here without blocking.
				GarbageCollect();
				if( !histories.ContainsKey(host.Identifier) ) {
					histories[host.Identifier] = new List<RecommendationHistoryInfo>();
				} else {
					List<RecommendationHistoryInfo> list = histories[host.Identifier];
					// A jobId already recorded for this host keeps its first entry unchanged,
					// including its time and type.
					if( list.Exists(info => info.JobId == jobId) ) {
						return;
					}
				}
				RecommendationHistoryInfo item = new RecommendationHistoryInfo();
				item.JobId     = jobId;
				// New entries start with Result and State set to None for SetResult or SetState to
				// fill in later. The EventTime set here is what cleanup and the minute windows
				// compare against.
				item.EventTime = DateTime.Now;
				item.Result    = RecommendationResult.None;
				item.State     = RecommendationState.None;
				item.Type      = type;
				item.MachineId = host.Identifier;
				item.GroupId   = group.Identifier;
				histories[host.Identifier].Add(item);
			} finally {
				if( mutlock ) {
					System.Threading.Monitor.Exit(instance);
				}
			}
		}

		/// <summary>
		///   指定された配置予定 VM に対し、リソースの示唆結果を記録します。
		/// </summary>
		/// <param name="jobId">配置予定の識別子</param>
		/// <param name="host">配置先となるサーバ</param>
		/// <param name="result">リソースの示唆結果</param>
		internal void SetResult(string jobId, Machine host, RecommendationResult result) {
			// Updates only the result and leaves the state as it was.
			SetResult(jobId, host, result, RecommendationState.None, true, false);
		}

		/// <summary>
		///   指定された配置予定 VM に対し、リソースの示唆結果と配置状態を記録します。
		/// </summary>
		/// <param name="jobId">配置予定の識別子</param>
		/// <param name="host">配置先となるサーバ</param>
		/// <param name="result">リソースの示唆結果</param>
		/// <param name="state">配置状態</param>
		internal void SetResult(string jobId, Machine host, RecommendationResult result, RecommendationState state) {
			// Updates both the result and the state.
			SetResult(jobId, host, result, state, true, true);
		}

		/// <summary>
		///   指定された配置予定 VM に対し、配置状態を記録します。
		/// </summary>
		/// <param name="jobId">配置予定の識別子</param>
		/// <param name="host">配置先となるサーバ</param>
		/// <param name="state">配置状態</param>
		internal void SetState(string jobId, Machine host, RecommendationState state) {
			// Updates only the state; the None result passed here is ignored because updateResult
			// is false.
			SetResult(jobId, host, RecommendationResult.None, state, false, true);
		}

		/// <summary>
		///   指定された配置予定 VM に対し、リソースの示唆結果と配置状態を記録する処理を実装します。
		/// </summary>
		/// <param name="jobId">配置予定の識別子</param>
		/// <param name="host">配置先となるサーバ</param>
		/// <param name="result">リソースの示唆結果</param>
		/// <param name="state">配置状態</param>
		/// <param name="updateResult">示唆結果を更新するならば真</param>
		/// <param name="updateState">配置状態を更新するならば真</param>
		private void SetResult(string jobId, Machine host, RecommendationResult result, RecommendationState state, bool updateResult, bool updateState) {
			if( !enable ) {
				return;
			}
			bool mutlock = false;
			try {
				System.Threading.Monitor.Enter(instance, ref mutlock);
				// Nothing is recorded for a host without a list. A result or state for a host that
				// never went through SetHistory, or whose list cleanup removed, is dropped without
				// notice.
				if( !histories.ContainsKey(host.Identifier) ) {
					return;
				}
				List<RecommendationHistoryInfo> list = histories[host.Identifier];
				RecommendationHistoryInfo item = list.Find(info => info.JobId == jobId);
				// An unknown job on a known host gets a bare entry with only JobId and EventTime
				// set, so its Type, MachineId and GroupId keep their default values.
				if( item == null ) {
					item = new RecommendationHistoryInfo();
					item.JobId     = jobId;
					item.EventTime = DateTime.Now;
					histories[host.Identifier].Add(item);
				}
				if( updateResult ) {
					item.Result = result;
				}
				if( updateState ) {
					item.State = state;
				}
				EngineLogger.Trace5.Log("updated: {0}", item);
			} finally {
				if( mutlock ) {
					System.Threading.Monitor.Exit(instance);
				}
			}
		}

		/// <summary>
		///   配置バッチの並行動作を抑止する目的で、以降の配置可否判断結果を
		///   一定の期間保留するかどうかを設定します。
		/// </summary>
		/// <param name="host">配置先となるサーバ</param>
		/// <param name="forceInit">遅延を強制的にリセットするならば真</param>
		/// <returns>配置再試行を行うまでの遅延分数。再試行を禁ずるならば -1</returns>
		internal int SetWait(Machine host, bool forceInit) {
			if( !enable ) {
				return 0;
			}
			bool mutlock = false;
			try {
				System.Threading.Monitor.Enter(instance, ref mutlock);
				RecommendationWait wait;
				// With forceInit, or with no earlier wait, a fresh wait of one unit (min minutes)
				// is started.
				if( waitInfo.ContainsKey(host.Identifier) && !forceInit ) {
					wait = waitInfo[host.Identifier];
					// A wait past its wait time plus the additional memory minutes is forgotten,
					// and the backoff restarts from one unit.
					if( !wait.IsAlive ) {
						wait = new RecommendationWait();
						waitInfo[host.Identifier] = wait;
					} else {
						// While the hold is still running, -1 refuses another wait. Once the hold
						// has run out but is still remembered, Next lengthens it and restarts the
						// clock. With min 60 and max 1440, repeated calls give 60, 60, 120, 180,
						// 300, 480, 780, 1260 and then 1440 minutes.
						if( !wait.IsAvailable ) {
							wait.Next();
						} else {
							return -1;
						}
					}
				} else {
					wait = new RecommendationWait();
					waitInfo[host.Identifier] = wait;
				}
				EngineLogger.Trace5.Log("set_wait: {0}min for {1}", wait.WaitMinutes, host.Name);
				return wait.WaitMinutes;
			} finally {
				if( mutlock ) {
					System.Threading.Monitor.Exit(instance);
				}
			}
		}

		/// <summary>
		///   指定された配置予定 VM に対し、リソースの示唆結果を取得します。
		/// </summary>
		/// <param name="jobId">配置予定の識別子</param>
		/// <param name="host">配置先となるサーバ</param>
		/// <returns>リソースの示唆結果</returns>
		internal RecommendationResult GetCurrentResult(string jobId, Machine host) {
			if( !enable ) {
				return RecommendationResult.None;
			}
			bool mutlock = false;
			try {
				System.Threading.Monitor.Enter(instance, ref mutlock);
				// An unknown host and an unknown job both give None, the same value as an entry
				// whose result was never set.
				if( !histories.ContainsKey(host.Identifier) ) {
					return RecommendationResult.None;
				}
				List<RecommendationHistoryInfo> list = histories[host.Identifier];
				RecommendationHistoryInfo item = list.Find(info => info.JobId == jobId);
				return item != null ? item.Result : RecommendationResult.None;
			} finally {
				if( mutlock ) {
					System.Threading.Monitor.Exit(instance);
				}
			}
		}

		/// <summary>
		///   指定された配置先に対する最適配置の実施結果の履歴を取得します。
		/// </summary>
		/// <param name="host">対象となる配置先</param>
		/// <param name="minutes">取得する履歴の期間（分）</param>
		/// <returns>配置の結果</returns>
		internal List<RecommendationHistoryInfo> GetHistories(Machine host, int minutes) {
			List<RecommendationHistoryInfo> result = new List<RecommendationHistoryInfo>();
			if( !enable ) {
				return result;
			}
			DateTime now;
			bool mutlock = false;
			try {
				System.Threading.Monitor.Enter(instance, ref mutlock);
				now = DateTime.Now;
				if( !histories.ContainsKey(host.Identifier) ) {
					return result;
				}
				foreach( RecommendationHistoryInfo info in histories[host.Identifier] ) {
					// An entry is kept while EventTime plus minutes is not before now. With
					// minutes 30, an entry 31 minutes old is skipped and one 29 minutes old is
					// returned. The list holds the stored objects themselves, so callers see later
					// updates to them.
					if( info.EventTime.AddMinutes(minutes) < now ) {
						continue;
					}
					result.Add(info);
				}
			} finally {
				if( mutlock ) {
					System.Threading.Monitor.Exit(instance);
				}
			}
			return result;
		}

		/// <summary>
		///   すべての最適配置履歴を取得します。
		/// </summary>
		/// <param name="minutes">取得する履歴の期間（分）</param>
		/// <returns>取得済みのすべての順位配置履歴</returns>
		internal Dictionary<Guid, RecommendationHistoryInfo[]> GetAllHistories(int minutes) {
			// A null group turns off the group filter in the overload below.
			return GetAllHistories(null, minutes);
		}

		/// <summary>
		///   指定されたグループに属するすべての最適配置履歴を取得します。
		/// </summary>
		/// <param name="group">配置先となるグループ</param>
		/// <param name="minutes">取得する履歴の期間（分）</param>
		/// <returns>取得済みのグループに属するすべての最適配置履歴</returns>
		internal Dictionary<Guid, RecommendationHistoryInfo[]> GetAllHistories(ServerGroup group, int minutes) {
			Dictionary<Guid, RecommendationHistoryInfo[]> result = new Dictionary<Guid, RecommendationHistoryInfo[]>();
			if( !enable ) {
				return result;
			}
			DateTime now;
			bool mutlock = false;
			try {
				System.Threading.Monitor.Enter(instance, ref mutlock);
				now = DateTime.Now;
				foreach( Guid key in histories.Keys ) {
					List<RecommendationHistoryInfo> list = histories[key];
					if( list.Count == 0 ) {
						continue;
					}
					// The whole host list is matched by the GroupId of its first entry only; later
					// entries in the list are not checked.
					if( group != null && list[0].GroupId != group.Identifier ) {
						continue;
					}
					List<RecommendationHistoryInfo> filter = new List<RecommendationHistoryInfo>();
					foreach( RecommendationHistoryInfo info in list ) {
						if( info.EventTime.AddMinutes(minutes) < now ) {
							continue;
						}
						filter.Add(info);
					}
					// Hosts with no entry inside the window are left out of the result rather than
					// mapped to an empty array.
					if( filter.Count > 0 ) {
						result[key] = filter.ToArray();
					}
				}
			} finally {
				if( mutlock ) {
					System.Threading.Monitor.Exit(instance);
				}
			}
			return result;
		}

		/// <summary>
		///   指定された VM に対し、一定時間、最適配置判定を保留させるかどうかを判定します。
		/// </summary>
		/// <param name="host">配置判定を保留する必要がある配置先</param>
		/// <returns>一定時間、最適配置判定を保留させるならば真</returns>
		/// <remarks>
		///   最適配置計算が指定された対象を計算中であった場合や、そのほかの理由により、
		///   対象のコンポーネントが長時間ビジー状態にあると判断される時に配置判定を見合わせたい
		///   ような場合に本メソッドを使用します。
		///   一定期間、最適配置判定を保留させる必要が生じた時に、SetWait メソッドを
		///   呼び出しておくならば、最適化 VM 配置バッチは、
		///   ビジー状態である時に本メソッドを呼び出し、処理を中断する機構とすることで、
		///   計算資源の浪費を防ぐことが可能です。
		/// </remarks>
		internal bool IsHolded(Machine host) {
			if( !enable ) {
				return false;
			}
			// This read takes the same lock as the methods that change waitInfo.
			lock( instance ) {
				// True only while the stored wait has not run out. A host that never called
				// SetWait, or whose wait cleanup removed, is not held.
				if( waitInfo.ContainsKey(host.Identifier) ) {
					RecommendationWait wait = waitInfo[host.Identifier];
					return wait.IsAvailable;
				}
			}
			return false;
		}

		/// <summary>
		///   指定された VM に対し、一定時間、最適配置判定を保留させるかどうかを判定します。
		///   そして、保留させる場合に、その保留時間を取得します。
		/// </summary>
		/// <param name="host">配置判定を保留する必要がある配置先</param>
		/// <returns>保留時間の残り分数。保留情報がなければ -1</returns>
		internal int GetHoldedDuration(Machine host) {
			// Unlike the other readers, this does not check enable. LeftMinutes rounds up, so 61
			// seconds left gives 2. An expired wait that cleanup has not yet removed gives -1, the
			// same as having no wait.
			lock( instance ) {
				if( waitInfo.ContainsKey(host.Identifier) ) {
					RecommendationWait wait = waitInfo[host.Identifier];
					return wait.LeftMinutes;
				}
			}
			return -1;
		}
		#endregion

		#region private methods
		/// <summary>
		///   ガベッジコレクションを起動します。
		/// </summary>
		private void GarbageCollect() {
			DateTime now = DateTime.Now;
			TimeSpan ts = now - gcTime;
			// Runs at most once per gcInterval seconds; with 3600, calls within an hour of the
			// last run return here.
			if( ts.TotalSeconds < gcInterval ) {
				return;
			}

			bool mutlock = false;
			try {
				System.Threading.Monitor.Enter(instance, ref mutlock);
				List<Guid> remove = new List<Guid>();
				int count = 0;
				foreach( Guid key in histories.Keys ) {
					List<RecommendationHistoryInfo> list = histories[key];
					// Removes entries older than LifeTime seconds; with 86400, an entry recorded
					// more than a day ago is removed. A host list left empty is then removed
					// together with its key.
					list.RemoveAll(info => now > info.EventTime.AddSeconds(LifeTime));
					count += list.Count;
					if( list.Count == 0 ) {
						remove.Add(key);
					}
				}
				// Keys are gathered first and removed after the loop, because a Dictionary cannot
				// be changed while its Keys are being enumerated.
				remove.ForEach(key => histories.Remove(key));

				remove.Clear();
				// A wait is dropped only when it is no longer alive, that is, past its wait time
				// plus the additional minutes. This lets SetWait still lengthen a wait that has
				// only just run out.
				foreach( Guid key in waitInfo.Keys ) {
					RecommendationWait wait = waitInfo[key];
					if( !wait.IsAlive ) {
						remove.Add(key);
					}
				}
				remove.ForEach(key => waitInfo.Remove(key));
				gcTime = now;

				EngineLogger.Trace5.Log("gc: {0} hist_size={1} wait_size={2}", now, count, waitInfo.Count);
			} finally {
				if( mutlock ) {
					System.Threading.Monitor.Exit(instance);
				}
			}
		}
		#endregion

		/// <summary>
		/// Drops every history and wait by replacing both dictionaries under the lock. The last
		/// cleanup time is left as it was.
		/// </summary>
		internal void Clear() {
			bool mutlock = false;
			try {
				System.Threading.Monitor.Enter(instance, ref mutlock);
				histories = new Dictionary<Guid, List<RecommendationHistoryInfo>>();
				waitInfo  = new Dictionary<Guid, RecommendationWait>();
			}
			finally {
				if( mutlock ) {
					System.Threading.Monitor.Exit(instance);
				}
			}
		}
	}

	/// <summary>
	///   配置保留情報を格納するだけの型です。
	/// </summary>
	internal class RecommendationWait {
		/// <summary>
		///   最大待ち時間を処理中に参照するキー
		/// </summary>
		const string keyMax        = "OptimizedPlacementHistory_MaxWaitMinutes";

		/// <summary>
		///   最短待ち時間を処理中に参照するキー
		/// </summary>
		const string keyMin        = "OptimizedPlacementHistory_MinWaitMinutes";

		/// <summary>
		///   推奨結果保持時間に加算する時間を処理中に参照するキー
		/// </summary>
		const string keyAdditional = "OptimizedPlacementHistory_MemoryMinutes";

		/// <summary>
		///   以前、利用された待ち時間
		/// </summary>
		int previous = 0;

		/// <summary>
		///   最後に計算された待ち時間
		/// </summary>
		int current  = 1;

		/// <summary>
		///   推奨結果の保持を目的として加算する時間（分単位）
		/// </summary>
		int additional = 360;

		/// <summary>
		///   最大待ち時間
		/// </summary>
		int max = 1440;

		/// <summary>
		///   最短待ち時間
		/// </summary>
		int min = 60;

		/// <summary>
		///   配置の待ち時間を決定した日時
		/// </summary>
		DateTime definedTime;

		/// <summary>
		///   配置保留情報の型のインスタンスを準備します。
		/// </summary>
		public RecommendationWait() {
			// Settings are read before definedTime is set, so the first hold uses current registry
			// values. Because current starts at 1, the first hold is one unit.
			UpdateState();
			definedTime = DateTime.Now;
		}

		public int WaitMinutes {
			get {
				// current counts units of min minutes, capped at max. With min 60, current 8 gives
				// 480, and current 34 gives 2040, which is capped to 1440.
				int wait = current * min;
				return wait >= max ? max : wait;
			}
		}

		public bool IsAlive {
			get {
				// The wait stays remembered for additional minutes after its hold ends. With a
				// 60-minute hold and 360 additional minutes, it is alive for 420 minutes after
				// definedTime.
				int total = WaitMinutes + additional;
				return definedTime.AddMinutes(total) > DateTime.Now;
			}
		}

		public bool IsAvailable {
			get {
				// True while the hold has not yet run out, which is what IsHolded reports.
				return definedTime.AddMinutes(WaitMinutes) > DateTime.Now;
			}
		}

		public int LeftMinutes {
			get {
				TimeSpan left = definedTime.AddMinutes(WaitMinutes) - DateTime.Now;
				// Returns -1 once the hold has run out. Otherwise the remaining time is rounded up
				// to whole minutes and clamped to Int32.MaxValue.
				if( left.Ticks < 0 ) {
					return -1;
				}
				double dm = Math.Ceiling(left.TotalMinutes);
				if( dm > Int32.MaxValue ) {
					return Int32.MaxValue;
				}
				return (int)dm;
			}
		}

		/// <summary>
		///   次の最適配置保留時間を算出します。
		/// </summary>
		public void Next() {
			// Registry values are read again on every step, so min, max and additional can change
			// for a wait already in progress.
			UpdateState();
			// current follows previous plus current, giving 1, 1, 2, 3, 5, 8 units. Once the
			// capped wait reaches max, the counters stop growing, but definedTime is still reset
			// so the hold starts again.
			if( WaitMinutes < max ) {
				int next = previous + current;
				EngineLogger.Trace1.Log("previous={0} current={1} next={2} unit={3}min", previous, current, next, min);
				previous = current;
				current  = next;
			}
			definedTime = DateTime.Now;
		}

		private void UpdateState() {
			max   = EngineRegistry.GetValue<int>(keyMax, max);
			min   = EngineRegistry.GetValue<int>(keyMin, min);
			additional = EngineRegistry.GetValue<int>(keyAdditional, additional);
		}
	}

	/// <summary>
	///   最適配置履歴の情報を格納する型です。
	/// </summary>
	public class RecommendationHistoryInfo {
		/// <summary>
		///   配置予定の識別名を取得もしくは設定します。
		/// </summary>
		public string JobId {
			get; set;
		}
		/// <summary>
		///   対象となるサーバグループの識別子を取得もしくは設定します。
		/// </summary>
		public Guid GroupId {
			get; set;
		}
		/// <summary>
		///   対象となるサーバの識別子を取得もしくは設定します。
		/// </summary>
		public Guid MachineId {
			get; set;
		}
		/// <summary>
		///   記録を行った日時を取得もしくは設定します。
		/// </summary>
		public DateTime EventTime {
			get; set;
		}
		/// <summary>
		///   リソースに対する操作の結果を取得もしくは設定します。
		/// </summary>
		public RecommendationResult Result {
			get; set;
		}
		/// <summary>
		///   リソースに対する操作の結果が確定したかどうかの情報を取得もしくは設定します。
		/// </summary>
		public RecommendationState State {
			get; set;
		}
		/// <summary>
		///   履歴に記録されている配置予定の扱いを取得もしくは設定します。
		/// </summary>
		public OptimalPlacementType Type {
			get; set;
		}

		/// <summary>
		///   オブジェクトが保持する情報を文字列値の形に変換します。
		/// </summary>
		/// <returns>
		///   オブジェクトが保持する情報を表現する文字列値
		/// </returns>
		public override string ToString() {
			// Used by this namespace's trace logs; Result and State are printed as one pair
			// separated by a slash.
			return string.Format("JobID={0} EventTime={1} Type={2} Result={3}/{4}", JobId, EventTime, Type, Result, State);
		}
	}
}

/*
 * Static factory that turns machines and settings into Activity objects for starting, stopping,
 * rebooting, suspending, failing over, migrating and creating VMs, plus event-log, volume-binding
 * and host-wait activities. Most methods forward their arguments to a single constructor,
 * sometimes filling some flags with fixed values. The batched start and reboot paths group VMs by
 * the MachineId of their parent host and read per-host and per-datastore limits and an interval
 * from EngineRegistry. They then call CreateActivitiesForMultipleVMs, which interleaves the hosts,
 * splits the VMs into batches that stay within both limits, and gives each later batch a longer
 * delay in milliseconds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.OptimalPlacement
{
	//==================================================================
	/// <summary>仮想マシンの起動アクティビティを作成するクラス。</summary>
	//==================================================================
	internal static class ActivityMaker
	{
		/// <summary>
		/// Registry key for the host startup timeout in seconds. WaitStartupHost multiplies the
		/// value by 1000 before passing it on.
		/// </summary>
		private const string keyWaitHostTimeout = "WaitStartupHostTimeout";
		/// <summary>
		/// With this default of 1800 seconds, WaitStartupHost passes a timeout of 1,800,000.
		/// </summary>
		private const int defaultWaitHostTimeout = 1800;
		/// <summary>
		/// The private StartupVMs overload reads the next three keys. It treats the two maxima as
		/// counts per batch and the interval as seconds.
		/// </summary>
		private const string keyStartupMaxPerHost = "StartupVMsOnSameHost_Max";
		private const string keyStartupMaxPerDS = "StartupVMsOnSameHost_MaxPerDatastore";
		private const string keyStartupInterval = "StartupVMsOnSameHost_Interval";
		/// <summary>
		/// The private RebootVMs overload reads the next three keys with the same meaning as the
		/// startup keys.
		/// </summary>
		private const string keyRebootMaxPerHost = "RebootVMsOnSameHost_Max";
		private const string keyRebootMaxPerDS = "RebootVMsOnSameHost_MaxPerDatastore";
		private const string keyRebootInterval = "RebootVMsOnSameHost_Interval";
		/// <summary>
		/// These defaults apply when a key is absent. They also replace a maximum read as zero or
		/// less, and an interval whose millisecond value comes out negative. An interval of 30
		/// becomes 30000 milliseconds.
		/// </summary>
		private const int defaultStartupMaxPerHost = 5;
		private const int defaultStartupMaxPerDS = 20;
		private const int defaultStartupInterval = 30;
		private const int defaultRebootMaxPerHost = 5;
		private const int defaultRebootMaxPerDS = 20;
		private const int defaultRebootInterval = 30;

		#region VMの起動操作
		//------------------------------------------------------
		/// <summary>
		/// VMの起動操作アクティビティを作成する。
		/// </summary>
		/// <param name="machines">起動アクティビティの対象VM</param>
		public static StartupActivity Startup(params Machine[] machines)
		{
			// Creates a StartupActivity with no delay or limit handling; every machine goes into
			// this single activity.
			return new StartupActivity(machines);
		}
		//------------------------------------------------------
		/// <summary>
		/// VMの起動操作アクティビティを作成する。
		/// </summary>
		/// <param name="isQuick">クイック機能状態</param>
		/// <param name="machines">起動アクティビティの対象VM</param>
		public static StartupActivity Startup(bool isQuick, params Machine[] machines)
		{
			// Forwards isQuick together with the machines to the two-argument StartupActivity
			// constructor.
			return new StartupActivity(isQuick, machines);
		}
		//------------------------------------------------------
		/// <summary>
		/// VMの起動操作アクティビティを作成する。
		/// </summary>
		/// <param name="isQuick">クイック機能状態</param>
		/// <param name="useEventLog">イベントログにホストリソース監視結果を出力するか</param>
		/// <param name="machines">起動アクティビティの対象VM</param>
		public static StartupActivity Startup(bool isQuick, bool useEventLog, params Machine[] machines)
		{
			// Passes 0 as the leading argument, ahead of the two flags and the machines.
			return new StartupActivity(0, isQuick, useEventLog, machines);
		}
		//------------------------------------------------------
		/// <summary>
		/// VMの起動操作アクティビティを作成する。
		/// </summary>
		/// <param name="autoDependency">依存関係を考慮するかどうか</param>
		/// <param name="machines">起動アクティビティの対象VM</param>
		public static OptimizedStartupActivity OptimizedStartup(bool autoDependency, params Machine[] machines)
		{
			// Creates an OptimizedStartupActivity that keeps the full machine array and the
			// autoDependency flag together.
			return new OptimizedStartupActivity(autoDependency, machines);
		}
		//------------------------------------------------------
		/// <summary>
		/// VMの起動操作アクティビティを作成する。<br />
		/// 既に起動中のVMは起動の代わりに待機に切り替える。<br />
		/// 少ないクリックで最適化起動を行うためのアクティビティです。単独では使用されません。
		/// </summary>
		/// <param name="machine">起動アクティビティの対象VM</param>
		public static StartupOrWaitActivity StartupOrWait(Machine machine)
		{
			// Passes false for the optimized flag. This overload matches StartupOrWait(false,
			// machine).
			return new StartupOrWaitActivity(false /* don't optimize */, machine);
		}
		//------------------------------------------------------
		/// <summary>
		/// VMの起動操作アクティビティを作成する。<br />
		/// 既に起動中のVMは起動の代わりに待機に切り替える。<br />
		/// 依存有り時に最適化起動を行うためのアクティビティです。単独では使用されません。
		/// </summary>
		/// <param name="optimized">最適化動作モニタから使われるかどうか</param>
		/// <param name="machine">起動アクティビティの対象VM</param>
		public static StartupOrWaitActivity StartupOrWait(bool optimized, Machine machine)
		{
			// Passes the caller's optimized flag straight through to StartupOrWaitActivity.
			return new StartupOrWaitActivity(optimized, machine);
		}

		//------------------------------------------------------
		/// <summary>
		/// 同一ホスト上のVMの起動アクティビティを、設定された上限値に基づき複数に分割して作成する。
		/// </summary>
		/// <param name="isQuick">クイック機能状態</param>
		/// <param name="vmListOnSameHost">起動アクティビティの対象VM<br />対象VMは同一ホスト上のVMであること。(内部では、処理効率を上げるためのチェック等は実施されません)
		/// </param>
		public static List<StartupActivity> StartupVMsOnSameHost(bool isQuick, List<VirtualMachinePerformance> vmListOnSameHost)
		{
			// Wraps the single list as one host group, so batches are split only by the per-host
			// and per-datastore limits. VMs that are already running are not separated out on this
			// path.
			return StartupVMs(isQuick, new List<VirtualMachinePerformance>[] { vmListOnSameHost });
		}
		//------------------------------------------------------
		/// <summary>
		/// 起動アクティビティを作成する。<br />
		/// 起動アクティビティは、同一ホスト上のVMで更に、設定された上限値に基づき複数に分割して作成されます。
		/// </summary>
		/// <param name="isQuick">クイック機能状態</param>
		/// <param name="vmList">起動アクティビティの対象VM</param>
		public static List<StartupActivity> StartupVMs(bool isQuick, List<VirtualMachinePerformance> vmList)
		{
			// Collects VMs that count as running. They are not batched, and at the end they go
			// into one undelayed activity.
			List<Machine> started = new List<Machine>();
			// Groups the VMs that are not running by the MachineId of their parent host. Each
			// value becomes one host group for batching.
			Dictionary<Guid, List<VirtualMachinePerformance>> hostMap = new Dictionary<Guid, List<VirtualMachinePerformance>>();

			foreach (VirtualMachinePerformance vmPerf in vmList)
			{
				// Uses the observed state when HasActualStatus is true; otherwise it uses the CMDB
				// state. For example, a VM that has an actual status and is not active is batched,
				// even if the CMDB says it is active.
				if (vmPerf.HasActualStatus ? vmPerf.IsActive : vmPerf.IsActiveOnCmdb)		// 起動中実績のあるVM
				{
					started.Add(vmPerf.Machine);
				}
				else
				{
					List<VirtualMachinePerformance> listOnHost;
					// Creates the host's list the first time its MachineId is seen, so VMs on the
					// same host end up in one list in input order.
					if (!hostMap.TryGetValue(vmPerf.Parent.MachineId, out listOnHost))
					{
						listOnHost = new List<VirtualMachinePerformance>();
						hostMap[vmPerf.Parent.MachineId] = listOnHost;
					}
					listOnHost.Add(vmPerf);
				}
			}

			// 起動対象のアクティビティを生成
			List<StartupActivity> activities = hostMap.Count > 0 ? StartupVMs(isQuick, hostMap.Values) : new List<StartupActivity>();
			// An empty vmList produces an empty result. The hostMap check above also avoids the
			// single empty batch that CreateActivitiesForMultipleVMs produces when it gets no VMs.
			if (started.Count > 0)
			{
				// 起動済のVMは待機を追加
				activities.Add(Startup(isQuick, started.ToArray()));
			}

			// Batched activities come first in the result, and the activity for already-running
			// VMs comes last.
			return activities;
		}
		//------------------------------------------------------
		static List<StartupActivity> StartupVMs(bool isQuick, ICollection<List<VirtualMachinePerformance>> vmListsOnSameHost)
		{
			#region 同一ホスト上での起動数上限、開始待ち合わせ
			// A setting of 0 or less would let no machine into a batch, so it falls back to the
			// default of 5.
			int maxPerHost = EngineRegistry.GetValue<int>(keyStartupMaxPerHost, defaultStartupMaxPerHost);
			if (maxPerHost <= 0) maxPerHost = defaultStartupMaxPerHost;
			
			// The datastore maximum falls back to 20 on the same rule. Both maxima are therefore
			// at least 1.
			int maxPerDatastore = EngineRegistry.GetValue<int>(keyStartupMaxPerDS, defaultStartupMaxPerDS);
			if (maxPerDatastore <= 0) maxPerDatastore = defaultStartupMaxPerDS;

			// The registry value is in seconds and is converted to milliseconds. Zero is kept,
			// which gives every batch a delay of 0.
			int intervalToNext = EngineRegistry.GetValue<int>(keyStartupInterval, defaultStartupInterval) * 1000;
			if (intervalToNext < 0) intervalToNext = defaultStartupInterval * 1000;

			// Writes the limits in effect to the trace log, with the interval already in
			// milliseconds.
			EngineLogger.Trace1.Log("max/Host={0},max/DS={1},interval={2}", maxPerHost, maxPerDatastore, intervalToNext);
			#endregion

			// The delegate closes over isQuick and builds each batch's StartupActivity with its
			// computed delay.
			return CreateActivitiesForMultipleVMs<StartupActivity>(vmListsOnSameHost,
				maxPerHost, maxPerDatastore, intervalToNext,
				delegate(int delayTime, Machine[] machines)
				{
					return new StartupActivity(delayTime, isQuick, machines);
				}
			);
		}
		//------------------------------------------------------
		#endregion

		#region VMの再起動操作

		//------------------------------------------------------
		/// <summary>
		/// 再起動アクティビティを作成する。<br />
		/// 同一ホスト上のVMで、設定された上限値に基づき複数に分割して作成されます。
		/// </summary>
		/// <param name="isQuick">クイック機能状態</param>
		/// <param name="vmListOnSameHost">アクティビティの対象VM<br />対象VMは同一ホスト上のVMであること。(内部では、処理効率を上げるためのチェック等は実施されません)
		/// </param>
		public static List<RebootActivity> RebootVMsOnSameHost(bool isQuick, List<VirtualMachinePerformance> vmListOnSameHost)
		{
			// Wraps the single list as one host group, as StartupVMsOnSameHost does, without
			// separating out running VMs.
			return RebootVMs(isQuick, new List<VirtualMachinePerformance>[] { vmListOnSameHost });
		}
		//------------------------------------------------------
		/// <summary>
		/// 再起動アクティビティを作成する。<br />
		/// 再起動アクティビティは、同一ホスト上のVMで更に、設定された上限値に基づき複数に分割して作成されます。
		/// </summary>
		/// <param name="isQuick">クイック機能状態</param>
		/// <param name="vmList">再起動アクティビティの対象VM</param>
		public static List<RebootActivity> RebootVMs(bool isQuick, List<VirtualMachinePerformance> vmList)
		{
			// Unlike StartupVMs, this method includes every VM regardless of its state. An empty
			// vmList still reaches CreateActivitiesForMultipleVMs and yields one RebootActivity
			// with an empty machine array.
			Dictionary<Guid, List<VirtualMachinePerformance>> hostMap = new Dictionary<Guid, List<VirtualMachinePerformance>>();

			foreach (VirtualMachinePerformance vmPerf in vmList)
			{
				List<VirtualMachinePerformance> listOnHost;
				if (!hostMap.TryGetValue(vmPerf.Parent.MachineId, out listOnHost))
				{
					listOnHost = new List<VirtualMachinePerformance>();
					hostMap[vmPerf.Parent.MachineId] = listOnHost;
				}
				listOnHost.Add(vmPerf);
			}

			// Hands the per-host lists to the private overload, which reads the reboot limits.
			return RebootVMs(isQuick, hostMap.Values);
		}
		//------------------------------------------------------
		static List<RebootActivity> RebootVMs(bool isQuick, ICollection<List<VirtualMachinePerformance>> vmListsOnSameHost)
		{
			#region 同一ホスト上での再起動数上限、開始待ち合わせ
			// Follows the same fallback rules as the startup limits, but reads the reboot keys: a
			// maximum of 0 or less becomes 5 per host and 20 per datastore.
			int maxPerHost = EngineRegistry.GetValue<int>(keyRebootMaxPerHost, defaultRebootMaxPerHost);
			if (maxPerHost <= 0) maxPerHost = defaultRebootMaxPerHost;

			int maxPerDatastore = EngineRegistry.GetValue<int>(keyRebootMaxPerDS, defaultRebootMaxPerDS);
			if (maxPerDatastore <= 0) maxPerDatastore = defaultRebootMaxPerDS;

			// The interval is in seconds and is converted to milliseconds. A negative product is
			// replaced by 30000.
			int intervalToNext = EngineRegistry.GetValue<int>(keyRebootInterval, defaultRebootInterval) * 1000;
			if (intervalToNext < 0) intervalToNext = defaultRebootInterval * 1000;

			EngineLogger.Trace1.Log("max/Host={0},max/DS={1},interval={2}", maxPerHost, maxPerDatastore, intervalToNext);
			#endregion

			// The delegate creates a RebootActivity with each batch's delay and the captured
			// isQuick flag.
			return CreateActivitiesForMultipleVMs<RebootActivity>(vmListsOnSameHost,
				maxPerHost, maxPerDatastore, intervalToNext,
				delegate(int delayTime, Machine[] machines)
				{
					return new RebootActivity(delayTime, isQuick, machines);
				}
			);
		}
		//------------------------------------------------------
		private delegate TActivity CreateMachinesActivityDelegate<TActivity>(int delayTime, Machine[] machines);
		/// <summary>
		/// Splits the VMs into batches in two phases. First it flattens the host lists round-robin;
		/// then it repeatedly takes a pass over the flat list, admitting each machine whose host
		/// and datastore are still under their maximum for that pass. Because the counters restart
		/// at zero on every pass and both maxima are at least 1, each pass takes at least the first
		/// remaining machine, so the loop ends. The result holds one activity per pass, in pass
		/// order.
		/// </summary>
		static List<TActivity> CreateActivitiesForMultipleVMs<TActivity>(ICollection<List<VirtualMachinePerformance>> vmListsOnSameHost,
			int maxPerHost,
			int maxPerDatastore,
			int intervalToNext,
			CreateMachinesActivityDelegate<TActivity> createActivity)
			where TActivity : Activity
		{
			// 後でリストから要素を削除して行くので、新たなリストを作る
			List<List<VirtualMachinePerformance>> perHost = new List<List<VirtualMachinePerformance>>(vmListsOnSameHost);

			// 同一ホスト毎のアクティビティを巡回しながら、先頭の要素を取り出す。
			// 次回はホスト毎の次の要素を同様に巡回。それを繰り返す。
			List<Machine> flatList = new List<Machine>();
			// Distinct datastore names in the order they were first seen. A machine's position in
			// this list is its datastore index.
			List<string> datastoreName = new List<string>();
			// These maps are keyed by Machine and give the counter slot for each machine's host
			// and datastore.
			Dictionary<Machine, int> mapToHostIndex = new Dictionary<Machine, int>();
			Dictionary<Machine, int> mapToDatastoreIndex = new Dictionary<Machine, int>();
			// Round-robin flattening: take element 0 of every host, then element 1 of every host,
			// and so on. For example, host A [a1,a2,a3] and host B [b1] give a1, b1, a2, a3.
			for (int index = 0; ; ++index)
			{
				// The outer loop stops after a round in which no host list still has an element at
				// this index.
				bool breakFlag = true;
				for (int i = 0; i < perHost.Count; ++i)
				{
					if (index < perHost[i].Count)
					{
						breakFlag = false;
						Machine machine = perHost[i][index].Machine;
						flatList.Add(machine);
						// The host index is the list's position in perHost, which matches the size
						// of nHosted below.
						mapToHostIndex[machine] = i;
						// VMs with a null or empty Location share the empty-string datastore
						// entry, so they count against one common limit.
						string dsName = GetDatastoreName(machine);
						int dsIndex = datastoreName.IndexOf(dsName);
						if (dsIndex < 0)
						{
							datastoreName.Add(dsName);
							dsIndex = datastoreName.Count - 1;
						}
						mapToDatastoreIndex[machine] = dsIndex;
					}
				}
				if (breakFlag) break;
			}

			// Per-pass counters: one slot per host group and one per distinct datastore.
			int[] nHosted = new int[vmListsOnSameHost.Count];
			int[] nDSed = new int[datastoreName.Count];
			List<List<Machine>> listForEachActivity = new List<List<Machine>>();
			// With maxPerHost 2 and flat list a1, b1, a2, a3, the first pass takes a1, b1 and a2
			// and then stops at a3, because host A has reached 2. The second pass takes a3. An
			// empty flat list still runs one pass and adds an empty batch.
			do
			{
				List<Machine> forEachActivity = new List<Machine>();
				// The counters are reset at the start of each pass, because the limits apply to
				// one batch only, not in total.
				Array.Clear(nHosted, 0, nHosted.Length);
				Array.Clear(nDSed, 0, nDSed.Length);
				foreach (Machine machine in flatList)
				{
					// 同一ホストの制限(同一DSの制限)に達していない
					if (nHosted[mapToHostIndex[machine]] < maxPerHost &&
						nDSed[mapToDatastoreIndex[machine]] < maxPerDatastore)
					{
						forEachActivity.Add(machine);
						// カウント増やす
						++nHosted[mapToHostIndex[machine]];
						++nDSed[mapToDatastoreIndex[machine]];
					}
				}
				// Machines that were skipped stay in the flat list in their original order and are
				// considered again in the next pass.
				listForEachActivity.Add(forEachActivity);
				foreach (Machine machine in forEachActivity)
				{
					// 次の分を作りはじめるので、前の分から削除
					flatList.Remove(machine);
				}
			} while (flatList.Count > 0);

			List<TActivity> activities = new List<TActivity>();
			for (int i = 0; i < listForEachActivity.Count; ++i)
			{
				// Batch i starts intervalToNext * i milliseconds later. With 30000, three batches
				// get delays of 0, 30000 and 60000.
				int delayTime = intervalToNext * i;
				// A product that comes out negative is clamped to 0.
				if (delayTime < 0) delayTime = 0;
				activities.Add(createActivity(delayTime, listForEachActivity[i].ToArray()));
			}

			return activities;
		}

		//------------------------------------------------------
		/// <summary>
		/// VMが置かれているデータストア名を返す。
		/// </summary>
		/// <param name="vm"></param>
		/// <returns></returns>
		static string GetDatastoreName(Machine vm)
		{
			// Maps both null and empty Location to string.Empty, so these VMs fall into one
			// datastore bucket for the limit count.
			if (string.IsNullOrEmpty(vm.Location))
			{
				return string.Empty;
			}
			return vm.Location;
		}

		//------------------------------------------------------
		#endregion

		#region フェイルオーバ

		//------------------------------------------------------
		/// <summary>
		/// フェイルオーバ用の起動操作アクティビティを作成する。
		/// </summary>
		/// <param name="doMigrate">リソース移動得権を利用して構成変更するかどうか。</param>
		/// <param name="doMove">ディスクコピーを利用して構成変更するかどうか。</param>
		/// <param name="doFailover">フェイルオーバで構成変更するかどうか。</param>
		/// <param name="migrateWithSuspend">リソース移動得権を使った移動で一時停止を行うか。</param>
		/// <param name="moveWithShutdown">ディスクコピーによる移動で停止を行うか。</param>
		/// <param name="moveOnlySystemDisk">ディスクコピーによる移動でシステムディスクだけを移動するか。</param>
		/// <param name="destinationHosts">フェイルオーバ先として許可するホスト機器のID。<br />指定が無い場合は空の配列を指定する。</param>
		/// <param name="excludeHosts">フェイルオーバ先として除外するホスト機器のID。<br />指定が無い場合は空の配列を指定する。</param>
		/// <param name="excludeStartupTargets">移動先を探す際に起動を行わないホスト機器のID。<br />指定が無い場合は空の配列を指定する。</param>
		/// <param name="notifyEventLog">起動失敗時にイベントログに情報を出力するか。</param>
		/// <param name="machines">リソース監視で異常とされたホスト機器上のVM。</param>
		public static FailoverStartupActivity FailoverStartup(
			bool doMigrate, 
			bool doMove, 
			bool doFailover, 
			bool migrateWithSuspend, 
			bool moveWithShutdown, 
			bool moveOnlySystemDisk,
			Guid[] destinationHosts, 
			Guid[] excludeHosts, 
			Guid[] excludeStartupTargets,
			bool notifyEventLog,
			params Machine[] machines)
		{
			// Forwards every flag and host-ID array in order. The batching limits used by
			// StartupVMs do not apply here.
			return new FailoverStartupActivity(
				doMigrate, doMove, doFailover,
				migrateWithSuspend, moveWithShutdown, moveOnlySystemDisk,
				destinationHosts, excludeHosts, excludeStartupTargets, notifyEventLog, machines);
		}
		//------------------------------------------------------
		#endregion

		#region VMの停止操作

		//----------------------------------------------------------------
		/// <summary>
		/// 優先度開始停止に依存関係判断をする必要が無い停止操作(Stop依存となっている被依存VMの停止)として停止アクティビティを作成する。
		/// </summary>
		/// <param name="machines">停止アクティビティの対象VM</param>
		public static ShutdownActivity Shutdown(params Machine[] machines)
		{
			// Uses the constructor that takes only machines, so no isSafe or isPermissive value is
			// set here.
			return new ShutdownActivity(machines);
		}
		//----------------------------------------------------------------
		/// <summary>
		/// VMの停止操作アクティビティを作成する。
		/// </summary>
		/// <param name="isSafe">他のVMに影響を与える可能性のあるVMを停止対象に含まないかどうか</param>
		/// <param name="machines">停止アクティビティの対象VM</param>
		public static ShutdownActivity Shutdown(bool isSafe, params Machine[] machines)
		{
			// Passes false for isPermissive, so this overload equals Shutdown(isSafe, false,
			// machines).
			return new ShutdownActivity(isSafe, false, machines);
		}
		//----------------------------------------------------------------
		/// <summary>
		/// VMの停止操作アクティビティを作成する。
		/// </summary>
		/// <param name="isSafe">他のVMに影響を与える可能性のあるVMを停止対象に含まないかどうか</param>
		/// <param name="isPermissive">対象マシンにVMwareToolsやハートビートからの応答が無かった場合でも、障害にしない</param>
		/// <param name="machines">停止アクティビティの対象VM</param>
		public static ShutdownActivity Shutdown(bool isSafe, bool isPermissive, params Machine[] machines)
		{
			// Forwards both flags unchanged.
			return new ShutdownActivity(isSafe, isPermissive, machines);
		}
		//----------------------------------------------------------------
		/// <summary>
		/// VMの最適化停止操作アクティビティを作成する。
		/// </summary>
		/// <param name="machines">停止アクティビティの対象VM</param>
		public static OptimizedShutdownActivity OptimizedShutdown(params Machine[] machines)
		{
			// Uses the constructor that takes only machines, without isSafe or notifyEventLog.
			return new OptimizedShutdownActivity(machines);
		}
		//----------------------------------------------------------------
		/// <summary>
		/// VMの最適化停止操作アクティビティを作成する。
		/// </summary>
		/// <param name="isSafe">他のVMに影響を与える可能性のあるVMを停止対象に含まないかどうか</param>
		/// <param name="notifyEventLog">停止失敗時にイベントログへ情報を出力するか</param>
		/// <param name="machines">停止アクティビティの対象VM</param>
		public static OptimizedShutdownActivity OptimizedShutdown(bool isSafe, bool notifyEventLog, params Machine[] machines)
		{
			// Forwards isSafe and notifyEventLog, in that order, to the constructor.
			return new OptimizedShutdownActivity(isSafe, notifyEventLog, machines);
		}
		//----------------------------------------------------------------
		/// <summary>
		/// エアコン連動停止停止操作アクティビティを作成する。
		/// </summary>
		/// <param name="machine">停止アクティビティの対象VM</param>
		/// <param name="groupId">停止アクティビティを発行するエアコン連動グループのID</param>
		public static PowerSaveShutdownActivity ShutdownForPowerSave(Machine machine, Guid groupId)
		{
			// Takes a single machine and the group ID, not an array like the other shutdown
			// factories.
			return new PowerSaveShutdownActivity(machine, groupId);
		}
		//------------------------------------------------------
		#endregion

		#region VMの再起動操作

		//------------------------------------------------------
		/// <summary>
		/// VMの再起動操作アクティビティを作成する。
		/// </summary>
		/// <param name="machines">再起動アクティビティの対象VM</param>
		public static RebootActivity Reboot(params Machine[] machines)
		{
			// Creates a RebootActivity without delay, for callers that do not need the batched
			// reboot path.
			return new RebootActivity(machines);
		}
		//------------------------------------------------------
		/// <summary>
		/// VMの再起動操作アクティビティを作成する。
		/// </summary>
		/// <param name="isQuick">クイック機能状態</param>
		/// <param name="machines">再起動アクティビティの対象VM</param>
		public static RebootActivity Reboot(bool isQuick, params Machine[] machines)
		{
			// Forwards isQuick to the two-argument RebootActivity constructor, again without
			// delay.
			return new RebootActivity(isQuick, machines);
		}
		//------------------------------------------------------
		/// <summary>
		/// フェイルオーバのための再起動操作アクティビティを作成する。
		/// </summary>
		/// <param name="excludeHosts">フェイルオーバ先として除外するホスト機器のID。<br />指定が無い場合は空の配列を指定する。</param>
		/// <param name="notifyEventLog">起動失敗時にイベントログに情報を出力するか。</param>
		/// <param name="machines">移動元となるホスト機器上のVM。</param>
		public static FailoverRebootActivity FailoverReboot(Guid[] excludeHosts, bool notifyEventLog, params Machine[] machines)
		{
			// Forwards the excluded hosts, the event-log flag and the machines to
			// FailoverRebootActivity.
			return new FailoverRebootActivity(excludeHosts, notifyEventLog, machines);
		}
		#endregion

		#region ホスト関係

		//------------------------------------------------------
		/// <summary>
		/// ホストのシール解除操作アクティビティを作成する。
		/// </summary>
		/// <param name="targets">解除対象ホストの配列</param>
		public static UnsealActivity UnsealHost(Machine[] targets)
		{
			// The targets array is not a params array, so callers must build it themselves.
			return new UnsealActivity(targets);
		}

		//------------------------------------------------------
		#endregion

		#region 停止(suspend)

		//------------------------------------------------------
		public static SuspendActivity Suspend(params Machine[] machines)
		{
			// Creates a SuspendActivity with the machines only.
			return new SuspendActivity(machines);
		}
		//----------------------------------------------------------------
		/// <summary>
		/// VMの停止操作アクティビティを作成する。
		/// </summary>
		public static SuspendActivity Suspend(bool isPermissive, params Machine[] machines)
		{
			// Forwards isPermissive ahead of the machines.
			return new SuspendActivity(isPermissive, machines);
		}
		//------------------------------------------------------
		#endregion

		#region マイグレーション
		//----------------------------------------------------------------
		public static MigrateVMActivity Migrate(Machine vm, params Manager[] hosts)
		{
			// Same as Migrate(vm, hosts, false): autoOn is off.
			return Migrate(vm, hosts, false);
		}
		//----------------------------------------------------------------
		public static MigrateVMActivity Migrate(Machine vm
			, Manager[] hosts
			, bool autoOn)
		{
			// Fixes the remaining options: no datastore, doMigrate true, doMove and doFailover
			// false, and suspend, shutdown and system-disk-only all false.
			return Migrate(vm, hosts, null, true, false, false, autoOn, false, false, false);
		}
		//----------------------------------------------------------------
		public static MigrateVMActivity Migrate(Machine vm
			, Manager[] hosts
			, DiskPartition datastore
			, bool doMigrate
			, bool doMove
			, bool doFailover
			, bool autoOn
			, bool migrateWithSuspend
			, bool moveWithShutdown
			, bool moveOnlySystemDisk)
		{
			// Every migration-style factory below passes its flags through here in this exact
			// order: migrate, move, failover, autoOn, then the suspend, shutdown and system-disk
			// options.
			return new MigrateVMActivity(vm, hosts, datastore,
				doMigrate, doMove, doFailover, autoOn,
				migrateWithSuspend, moveWithShutdown, moveOnlySystemDisk);
		}
		//----------------------------------------------------------------
		/// <summary>
		/// フェイルオーバアクティビティを作成する。
		/// </summary>
		/// <param name="vm"></param>
		/// <param name="hosts">フェイルオーバ先として選び得るホストリスト</param>
		/// <returns></returns>
		public static MigrateVMActivity Failover(Machine vm
			, Manager[] hosts, bool doMigrate, bool doMove, bool doFailover
			, bool migrateWithSuspend, bool moveWithShutdown, bool moveOnlySystemDisk)
		{
			// An empty host array is rejected with ArgumentException before any activity is built.
			// A null array fails on the Length access instead.
			if (hosts.Length == 0)
			{
				throw new ArgumentException("MakeFailover hosts");
			}
			// autoOn is always true for failover. The datastore stays null.
			return Migrate(vm, hosts, null, doMigrate, doMove, doFailover, true,
				migrateWithSuspend, moveWithShutdown, moveOnlySystemDisk);
		}
		//----------------------------------------------------------------
		/// <summary>
		/// 移動アクティビティを作成する。
		/// </summary>
		/// <param name="vm"></param>
		/// <param name="hosts">移動先ホストリスト</param>
		/// <returns></returns>
		public static MigrateVMActivity Move(Machine vm, Manager[] hosts, bool doMigrate, bool doMove, bool doFailover, bool autoOn, bool moveOnlySystemDisk)
		{
			// Rejects an empty destination list in the same way as Failover.
			if (hosts.Length == 0)
			{
				throw new ArgumentException("MakeMove hosts");
			}
			// For a move, migrateWithSuspend is always false and moveWithShutdown is always true.
			// The caller's autoOn is kept.
			return Migrate(vm, hosts, null, doMigrate, doMove, doFailover, autoOn,
				false, true, moveOnlySystemDisk);
		}
		//----------------------------------------------------------------
		/// <summary>
		/// テンプレート移動アクティビティを作成する。
		/// </summary>
		/// <param name="template"></param>
		/// <returns></returns>
		public static MoveTemplateActivity Move(Scenario template, Manager[] hosts)
		{
			// Same empty-host check as the VM Move overload. The datastore argument passed to
			// MoveTemplateActivity is null.
			if (hosts.Length == 0)
			{
				throw new ArgumentException("MakeMove hosts");
			}
			return new MoveTemplateActivity(template, hosts, null);
		}
		//----------------------------------------------------------------
		/// <summary>
		/// 移動フェイルオーバアクティビティを作成する
		/// </summary>
		public static MigrateVMActivity MigrateFailover(Machine vm
			, Manager[] hosts
			, bool autoOn)
		{
			// Sets doMigrate and doFailover to true and doMove to false, with no host-count check.
			// The suspend, shutdown and system-disk options are false.
			return Migrate(vm, hosts, null, true, false, true, autoOn, false, false, false);
		}
		//----------------------------------------------------------------
		/// <summary>
		/// フェイルオーバ移動アクティビティを作成する
		/// </summary>
		public static FailoverVMActivity FailoverMigrate(Machine vm
			, Manager[] hosts
			, bool autoOn)
		{
			// Builds a FailoverVMActivity directly instead of going through Migrate, so none of
			// the migrate, move or failover flags apply.
			return new FailoverVMActivity(vm, hosts, autoOn);
		}
		//----------------------------------------------------------------
		#endregion

		#region リソース作成操作

		#region VM作成操作アクティビティ

		//----------------------------------------------------------------
		/// <summary>
		/// VMの作成アクティビティを作成する
		/// </summary>
		public static Activity CreateVM(string vmName, string alternativeVMName
			, Manager host, DiskPartition storage, Scenario[] templates, ScenarioImage[] images
			, ServerGroup serverGroup, ServerDefinition serverDefinition, MachineProfile machineProfile
			, bool autoOn, CostReservationTicket reservedTicket, DiskPartition[] rdmStorages, DiskVolume[] rdmVolumes)
		{
			// The VM does not exist yet, so a new Machine carrying only the requested name is
			// created as the activity's target.
			return new CreateVMActivity(new Machine() { Name = vmName }, alternativeVMName, host, storage, templates, images, serverGroup, serverDefinition, machineProfile, autoOn, reservedTicket, rdmStorages, rdmVolumes);
		}

		/// <summary>
		/// Creates an empty VM the same way: a fresh Machine holding only vmName, with OS name
		/// information and image files instead of templates.
		/// </summary>
		public static Activity CreateEmptyVM(string vmName, string alternativeVMName
			, Manager host, DiskPartition storage
			, ServerGroup serverGroup, ServerDefinition serverDefinition, MachineProfile machineProfile, OsNameInformation osNameInfo, DatastoreFile[] imageFiles, DiskPartition[] rdmStorages, DiskVolume[] rdmVolumes)
		{
			// No cost reservation ticket or autoOn flag is passed on this path.
			return new CreateEmptyVMActivity(new Machine() { Name = vmName }, alternativeVMName, host, storage, serverGroup, serverDefinition, machineProfile, osNameInfo, imageFiles, rdmStorages, rdmVolumes);
		}

		/// <summary>
		/// Builds an import activity from importFile, again targeting a new Machine that holds only
		/// vmName.
		/// </summary>
		public static Activity ImportVM(string vmName, string alternativeVMName
			, Manager host, DiskPartition storage
			, ServerGroup serverGroup, ServerDefinition serverDefinition, MachineProfile machineProfile
			, DirectoryContents importFile
			, DiskPartition[] rdmStorages, DiskVolume[] rdmVolumes)
		{
			return new ImportVMActivity(new Machine() { Name = vmName }, alternativeVMName, host, storage, serverGroup, serverDefinition, machineProfile, importFile, rdmStorages, rdmVolumes);
		}

		//----------------------------------------------------------------
		/// <summary>
		/// VMの再構成操作アクティビティを作成する。
		/// </summary>
		/// <param name="vm">再構成アクティビティの対象VM</param>
		public static Activity ReconstructVM(Machine vm, ReconstructRequestType type, bool force, MachineProfile machineProfile, List<string> warningMessages, DiskPartition[] rdmStorages, DiskVolume[] rdmVolumes)
		{
			// Forwards all arguments. The warningMessages list is passed by reference, so the
			// activity works on the caller's list.
			return new ReconstructVMActivity(vm, type, force, machineProfile, warningMessages, rdmStorages, rdmVolumes);
		}

		//----------------------------------------------------------------
		/// <summary>
		/// VMのカスタマイズ操作アクティビティを作成する。
		/// </summary>
		/// <param name="vm">カスタマイズアクティビティの対象VM</param>
		public static Activity CustomizeVM(Machine vm, ServerGroup serverGroup, ServerDefinition serverDefinition, MachineProfile machineProfile, List<string> warningMessages, DiskPartition[] rdmStorages, DiskVolume[] rdmVolumes)
		{
			// The warningMessages list is passed as the same list object the caller holds.
			return new CustomizeVMActivity(vm, serverGroup, serverDefinition, machineProfile, warningMessages, rdmStorages, rdmVolumes);
		}
		//----------------------------------------------------------------
		public static Activity PrepareFailover(Machine source)
		{
			// Uses the one-argument PrepareFailoverActivity constructor, with the source only.
			return new PrepareFailoverActivity(source);
		}
		//----------------------------------------------------------------
		public static Activity ReplaceMaster(Machine source, Machine target)
		{
			// Builds a PrepareFailoverActivity too, but with both source and target machines.
			return new PrepareFailoverActivity(source, target);
		}
		//----------------------------------------------------------------
		public static Activity ScaleOut(ServerGroup running)
		{
			// Wraps the running server group in a ScaleoutActivity.
			return new ScaleoutActivity(running);
		}
		//----------------------------------------------------------------
		#endregion

		#region イベントログ操作アクティビティ

		//----------------------------------------------------------------
		/// <summary>
		/// イベントログ操作アクティビティを作成する。
		/// </summary>
		public static Activity EventLog(EventLogEntryType type, int eventLogId, string format, params object[] args)
		{
			// The message is formatted here, before the activity exists. A format string that does
			// not match args throws FormatException from this call.
			string message = string.Format(format, args);
			return new EventLogActivity(type, eventLogId, message);
		}
		/// <summary>
		/// Same as the int overload; the PlacementEventId is cast to its numeric value.
		/// </summary>
		public static Activity EventLog(EventLogEntryType type, PlacementEventId eventLogId, string format, params object[] args)
		{
			return EventLog(type, (int)eventLogId, format, args);
		}

		//----------------------------------------------------------------
		#endregion

		#endregion

		#region バインド操作

		//----------------------------------------------------------------
		/// <summary>
		/// ボリューム作成アクティビティを作成する。
		/// </summary>
		public static BindDiskVolumeActivity BindDiskVolume(StorageProfile profile, StoragePoolSelectAlgorithm algorithm, bool isStorageReference, long poolCapacitySurplus)
		{
			// Forwards the storage profile, the pool selection algorithm, the reference flag and
			// the capacity surplus unchanged.
			return new BindDiskVolumeActivity(profile, algorithm, isStorageReference, poolCapacitySurplus);
		}

		//----------------------------------------------------------------
		#endregion

		#region 特殊アクティビティ

		//-------------------------------------------
		/// <summary>
		/// startupホストアクティビティを作成する。
		/// </summary>
		public static WaitStartupHostActivity WaitStartupHost(Machine machine)
		{
			// The registry value is in seconds and is converted to milliseconds. The default of
			// 1800 gives 1,800,000. A value read from the registry is used as is, without the
			// fallback applied to the batching settings.
			return WaitStartupHost(machine, EngineRegistry.GetValue<int>(keyWaitHostTimeout, defaultWaitHostTimeout) * 1000);
		}
		//-------------------------------------------
		/// <summary>
		/// startupホストアクティビティを作成する。
		/// </summary>
		public static WaitStartupHostActivity WaitStartupHost(Machine machine, int timeout)
		{
			// The timeout is passed through unchanged; callers of this overload give milliseconds
			// directly.
			return new WaitStartupHostActivity(machine, timeout);
		}
		//-------------------------------------------
		#endregion

	}
}

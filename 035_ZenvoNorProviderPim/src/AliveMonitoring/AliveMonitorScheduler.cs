/*
 * Runs periodic alive monitoring on a dedicated thread. Each cycle reloads settings from the
 * local-machine registry and collects running machines from server groups that carry a monitoring
 * definition. It then runs network and hypervisor checks in parallel on worker threads. Results
 * from completed checks are merged per machine, with any dead result taking precedence, and the
 * merged status drives the stored hardware-parts state and the alive or dead events. The static
 * configuration is shared by all instances and replaced as a whole on each reload. Load starts the
 * loop and UnLoad aborts it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using HardwarePartsStatus = ZenvoNor.DataAccess.HardwarePartsStatus;
using ZenvoNor.DataAccess;
using ZenvoNor.Provider.Pim.Properties;
using ZenvoNor.Provider.Pim.Event;

namespace ZenvoNor.Provider.Pim.AliveMonitoring
{
    using Resources = ZenvoNor.Provider.Pim.Properties.Resources;
    /// <summary>
    /// 定期生存監視タスクを実行するクラスです。
    /// </summary>
    public class AliveMonitorScheduler
    {
        #region fields

        /// <summary>
        /// Thread that runs Invoke. It is created in Load and stays null until then, which is why
        /// UnLoad checks for null.
        /// </summary>
        Thread schedulerThread;
        /// <summary>
        /// Sends dead and alive events, but only when a machine's stored state moves between valid
        /// and invalid.
        /// </summary>
        AliveMonitorEventManager eventManager;
        /// <summary>
        /// Internal and static, so every instance shares it. updateMonitorConfig swaps in a fully
        /// built object rather than editing this one, so a reader sees either the old settings or
        /// the new ones, never a mix.
        /// </summary>
        internal static RegularAliveMonitoringConfiguration RegularAliveMonitorConfig;

        #endregion

        #region constructors

        /// <summary>
        /// <see cref="AliveMonitorScheduler"/> クラスのインスタンスを生成します。
        /// </summary>
        public AliveMonitorScheduler()
        {
            // Loads settings first so RegularAliveMonitorConfig is set before Invoke or
            // aliveMonitoring read it.
            updateMonitorConfig();
            eventManager = new AliveMonitorEventManager();
        }

        #endregion

        #region methods

        /// <summary>
        /// ロードイベントが発生したときに呼ばれるメソッドです。
        /// このメソッド内でスケジューラスレッドを開始します。
        /// </summary>
        public bool Load()
        {
            // A new thread is created on each call. It is not marked as background and keeps
            // looping until UnLoad aborts it.
            schedulerThread = new System.Threading.Thread(Invoke);
            schedulerThread.Start();
            return true;
        }
        /// <summary>
        /// アンロードイベントが発生したときに呼ばれるメソッドです。
        /// このメソッド内でスケジューラスレッドを停止します。
        /// </summary>
        public bool UnLoad()
        {
            if (schedulerThread != null && schedulerThread.IsAlive)
            {
                // Abort raises ThreadAbortException inside Invoke, whose handler resets the abort
                // and leaves the loop.
                schedulerThread.Abort();
            }
            return true;
        }

        /// <summary>
        /// 監視周期ごとに生存監視を呼び出します。
        /// </summary>
        public void Invoke()
        {
            while (true)
            {
                try
                {
                    // Settings are reloaded every cycle, so registry changes take effect from the
                    // next cycle without a restart.
                    updateMonitorConfig();
                    AliveMonitorLog.DebugLog("Scheduler", DLevel.INFO, RegularAliveMonitorConfig.ToCsv());

                    // Only the monitoring work is timed, so the sleep below can subtract it and
                    // keep cycles near the configured period.
                    Stopwatch st = new Stopwatch();
                    st.Start();
                    if (RegularAliveMonitorConfig.EnableAliveMonitor)
                    {
                        AliveMonitorLog.DebugLog("Scheduler", DLevel.DEBUG, "start alive monitor.");
                        aliveMonitoring();
                    }
                    st.Stop();
                    // The interval is in minutes and is converted to milliseconds, minus the time
                    // the pass took. For example, a 5-minute interval and a 12,000 ms pass give
                    // 300,000 - 12,000 = 288,000 ms of sleep. If the pass took 300,000 ms or more,
                    // the time overrun is logged instead and the next cycle starts immediately.
                    int interval = (RegularAliveMonitorConfig.MonitoringInterval * 60) * 1000 - (int)st.ElapsedMilliseconds;
                    if (interval > 0)
                    {
                        Thread.Sleep(interval);
                    }
                    else
                    {
                        string message = string.Format(Resources.MonitoringTimeOver,
                            st.ElapsedMilliseconds / 1000, RegularAliveMonitorConfig.MonitoringInterval * 60);
                        AliveMonitorLog.OperationLog(this, EventHistoryLevel.NORMAL, message);
                    }
                }
                catch (ThreadAbortException)
                {
                    AliveMonitorLog.DebugLog("Scheduler", DLevel.TRACE, "AliveMonitorScheduler - ThreadAbortException.thread end.");
                    // Without ResetAbort, the runtime would raise ThreadAbortException again at
                    // the end of this catch block. Resetting it lets the break end the loop
                    // normally.
                    Thread.ResetAbort();
                    break;
                }
                catch (Exception e)
                {
                    // Any other failure is logged and the thread sleeps a full interval before
                    // retrying, so a persistent error does not spin the loop. The sleep length
                    // comes from the most recently published configuration.
                    AliveMonitorLog.ExceptionLog(PimUtility.GetMethodName(), DLevel.FATAL, e);
                    Thread.Sleep(RegularAliveMonitorConfig.MonitoringInterval * 60 * 1000);
                }
            }
        }

        /// <summary>
        /// サーバグループ内のホストに対して監視を行います。
        /// </summary>
        void aliveMonitoring()
        {
            // 監視対象情報を取得
            List<Machine> allMachineList;           // 認識済みマシン情報
            // One list per management-server group. Each list becomes its own batch of hypervisor
            // operations.
            List<List<Machine>> vmsMachineLists;    // VM認識済みマシン情報群
            // Maps machine identifiers to the machines placed in either list. The state-transition
            // step uses it for names and for event payloads.
            Dictionary<Guid, Machine> machineDic;
            classifyMachines(out allMachineList, out vmsMachineLists, out machineDic);

            // ネットワーク監視対象台数のログ
            if (allMachineList != null)
            {
                // classifyMachines always assigns a new list, so this count is zero rather than
                // missing when nothing qualifies.
                AliveMonitorLog.DebugLog("Scheduler", DLevel.DEBUG, string.Format("Ping or Port monitoring machine count = {0}", allMachineList.Count));

            }

            // ネットワーク監視操作を作成
            IAliveMonitoringMachines[] operationsNet =
                OperationFactory.AliveMonitoringMachines(allMachineList.ToArray(), AliveMonitoringTargetType.Node);

            // VMS監視操作を作成
            List<IAliveMonitoringMachines[]> operationsVmsList = new List<IAliveMonitoringMachines[]>();
            // Network operations are built from the whole node list, even when that list is empty.
            // Hypervisor batches are built only when EnableVmsMonitor is set.
            if (RegularAliveMonitorConfig.EnableVmsMonitor)
            {
                AliveMonitorLog.DebugLog("Scheduler.aliveMonitoring", DLevel.DEBUG, "EnalbeVmsMonitor = true.");
                foreach (List<Machine> vmsMachines in vmsMachineLists)
                {
                    IAliveMonitoringMachines[] operations =
                        OperationFactory.AliveMonitoringMachines(vmsMachines.ToArray(), AliveMonitoringTargetType.HyperVisor);
                    // Empty batches are dropped so they do not raise the thread count computed
                    // below.
                    if (operations.Length > 0) operationsVmsList.Add(operations);
                }
            }

            // 並列操作すべき数を算出
            int maxExec = (operationsVmsList.Count + 1) > RegularAliveMonitorConfig.MaxParallelOperations ? RegularAliveMonitorConfig.MaxParallelOperations : operationsVmsList.Count + 1;
            // The thread count is the smaller of the batch count plus one and
            // MaxParallelOperations; the extra slot is for the network operations. For example, 4
            // batches with a maximum of 3 give 3 threads, and 1 batch with a maximum of 3 gives 2.
            // The reload clamps MaxParallelOperations to at least 1, so the array is never empty.
            OperationExecThread[] operationsThread = new OperationExecThread[maxExec];
            AliveMonitorLog.DebugLog("Scheduler.aliveMonitoring", DLevel.DEBUG,
                string.Format("vmsOperationsCount = {0}, ExecParallelOperation = {1}, MaxParallelOperations = {2}",
                operationsVmsList.Count, operationsThread.Length, RegularAliveMonitorConfig.MaxParallelOperations));

            // 操作スレッドを初期化
            for (int i = 0; i < operationsThread.Length; i++)
            {
                operationsThread[i] = new OperationExecThread();
            }

            // ネットワーク監視操作をセット
            operationsThread[0].AddOperations(operationsNet);

            // VMS監視操作をラウンドロビン方式でセット
            for (int i = 0; i < operationsVmsList.Count; i++)
            {
                // Thread 0 always holds the network operations, and batch i goes to thread (i + 1)
                // modulo the thread count. With 3 threads and 4 batches, batches 0 to 3 land on
                // threads 1, 2, 0 and 1.
                operationsThread[(i + 1) % operationsThread.Length].AddOperations(operationsVmsList[i]);
            }

            // 操作スレッドを起動、終了を待つ
            foreach (OperationExecThread thread in operationsThread)
            {
                // Every thread is started before any join, so the workers run at the same time.
                thread.Start();
            }
            foreach (OperationExecThread thread in operationsThread)
            {
                // Aggregation begins only after every worker has returned, so one slow operation
                // holds up the whole cycle.
                thread.Join();
            }

            // 各操作の監視結果を集約
            Dictionary<Guid, MergedResult> mergedResultDic = new Dictionary<Guid, MergedResult>();
            foreach (OperationExecThread thread in operationsThread)
            {
                foreach (IAliveMonitoringMachines operation in thread.OperationList)
                {
                    // Operations that threw or did not complete contribute nothing, so their
                    // machines keep their stored state this cycle unless another operation
                    // reported on them.
                    if (operation.Exception == null && operation.Completed)
                    {
                        mergeMonitoringResult(mergedResultDic, operation.Results);
                    }
                }
            }

            // 集約結果をもとにハードウェア状態を遷移
            foreach (KeyValuePair<Guid, MergedResult> item in mergedResultDic)
            {
                // A missing record is treated as unknown, just like a stored unknown state.
                HardwarePartsStatus partsStatusTemp = HardwarePartsStatusSetting.ReadHardwarePartsStatus(item.Key, HardwarePartsStatusName.HardwarePartsStatus);
                HardwarePartsState hwState = partsStatusTemp != null ? partsStatusTemp.PartsState : HardwarePartsState.STATE_UNKNOWN;

                // [03.02.01] ハードウェア状態遷移・通知仕様
                if (hwState == HardwarePartsState.STATE_UNKNOWN)
                {
                    // From unknown, the first result only records a baseline: dead becomes invalid
                    // and alive becomes valid, and no event is sent. The continue stops the checks
                    // below from firing on the same pass.
                    if (item.Value.Status == AliveMonitoringStatus.Dead)
                    {
                        HardwarePartsStatusSetting.UpdateHardwarePartsStatus(item.Key, HardwarePartsStatusName.HardwarePartsStatus, HardwarePartsState.STATE_INVALID);
                        AliveMonitorLog.DebugLog(PimUtility.GetMethodName(), DLevel.INFO,
                            string.Format("{0}:from invalid to dead. reason {1}.", machineDic[item.Key].Name, item.Value.Reason));
                    }
                    if (item.Value.Status == AliveMonitoringStatus.Alive)
                    {
                        HardwarePartsStatusSetting.UpdateHardwarePartsStatus(item.Key, HardwarePartsStatusName.HardwarePartsStatus, HardwarePartsState.STATE_VALID);
                        AliveMonitorLog.DebugLog(PimUtility.GetMethodName(), DLevel.INFO,
                            string.Format("{0}:from invalid to alive.", machineDic[item.Key].Name));
                    }
                    continue;
                }
                // Valid to dead: the state is stored as invalid and a dead event carries the
                // merged reason text.
                if (hwState == HardwarePartsState.STATE_VALID && item.Value.Status == AliveMonitoringStatus.Dead)
                {
                    HardwarePartsStatusSetting.UpdateHardwarePartsStatus(item.Key, HardwarePartsStatusName.HardwarePartsStatus, HardwarePartsState.STATE_INVALID);
                    eventManager.SendDeadEvent(machineDic[item.Key], item.Value.Reason);
                    AliveMonitorLog.DebugLog(PimUtility.GetMethodName(), DLevel.FATAL,
                        string.Format("{0}:from alive to dead. reason {1}.", machineDic[item.Key].Name, item.Value.Reason));
                    continue;
                }
                // Invalid to alive: the state is stored as valid and an alive event is sent. Valid
                // with alive, and invalid with dead, change nothing, so each transition raises
                // exactly one event.
                if (hwState == HardwarePartsState.STATE_INVALID && item.Value.Status == AliveMonitoringStatus.Alive)
                {
                    HardwarePartsStatusSetting.UpdateHardwarePartsStatus(item.Key, HardwarePartsStatusName.HardwarePartsStatus, HardwarePartsState.STATE_VALID);
                    eventManager.SendAliveEvent(machineDic[item.Key]);
                    AliveMonitorLog.DebugLog(PimUtility.GetMethodName(), DLevel.TRACE,
                        string.Format("{0}:from dead to alive.", machineDic[item.Key].Name));
                    continue;
                }
            }
        }

        /// <summary>
        /// サーバグループを走査して監視対象のマシン情報一覧、VM認識済みマシン情報一覧を取得します。
        /// </summary>
        /// <param name="allMachineList">ネットワーク監視対象のマシン情報一覧</param>
        /// <param name="vmsMachineLists">VM認識済みマシン情報一覧</param>
        /// <param name="machineDic">ネットワーク監視対象のマシンと監視対象の種類を格納するディクショナリ</param>
        void classifyMachines(out List<Machine> allMachineList, out List<List<Machine>> vmsMachineLists, out Dictionary<Guid, Machine> machineDic)
        {
            // All three outputs are assigned before the transaction opens, so they are non-null
            // whenever this method returns normally.
            allMachineList = new List<Machine>();
            vmsMachineLists = new List<List<Machine>>();
            machineDic = new Dictionary<Guid, Machine>();

            // Every data-access object below shares this one transaction, which is disposed when
            // the scan ends.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.ServerGroup serverGroupDao = transaction.GetDao<Dao.ServerGroup>();
                Dao.ServerDefinition serverDef = transaction.GetDao<Dao.ServerDefinition>();
                Dao.Machine machineDao = transaction.GetDao<Dao.Machine>();
                Dao.AliveMonitoringDefinition aliveMonDefDao = transaction.GetDao<Dao.AliveMonitoringDefinition>();

                // サーバグループ取得
                IEnumerable<ServerGroup> serverGroups = serverGroupDao.Enumerate(ServerGroupType.Group);
                // Only groups of type Group are scanned. Each one is used only if a monitoring
                // definition targets it directly.
                foreach (ServerGroup serverGroup in serverGroups)
                {
                    ServerGroupType serverGroupType = default(ServerGroupType);
                    IEnumerable<ServerGroup> serverGroupList;
                    try
                    {
                        // 監視定義存在チェック
                        AliveMonitoringDefinition aliveMonitoringDefinition = aliveMonDefDao.ReadByTargetId(serverGroup.Identifier);
                        if (aliveMonitoringDefinition == null) continue;

                        // 監視対象のグループで再度enumerate
                        serverGroupList = serverGroupDao.Enumerate(serverGroup);

                        // グループ種別を取得して監視対象か確認
                        foreach (ServerGroup enuserverGroup in serverGroupList)
                        {
                            // The type of the first child group decides whether the whole group is
                            // monitored. With no children, the type stays
                            // default(ServerGroupType).
                            serverGroupType = enuserverGroup.Type;
                            break;
                        }
                        // The type must be one whose kind is enabled in the configuration.
                        if (!enableMonitorModelType(serverGroupType)) continue;
                    }
                    catch (Exception e)
                    {
                        // A failure while reading the definition or the child groups skips only
                        // this group; the scan goes on.
                        AliveMonitorLog.DebugLog("classifyMachines", DLevel.FATAL,
                            string.Format("Exception. This group({0}) skip.", serverGroup.Name));
                        AliveMonitorLog.ExceptionLog("classifyMachines", DLevel.FATAL, e);
                        continue;
                    }

                    // ホスト取得
                    List<Machine> vmsMachineList = new List<Machine>();
                    foreach (ServerGroup enuserverGroup in serverGroupList)
                    {
                        // Only machines the data-access object reports as running are listed, and
                        // each is then filtered again below.
                        IEnumerable<Machine> machines = machineDao.EnumerateRunning(enuserverGroup);
                        foreach (Machine machine in machines)
                        {
                            try
                            {
                                // 監視対象のマシンか確認
                                if (!isMonitorTargetMachine(machine)) continue;
                                // 監視対象の種別を取得
                                AliveMonitoringTargetType targetType = getMonitoringTargetType(aliveMonDefDao, serverDef.Read(machine));
                                // ネットワーク監視対象ならネットワーク監視対象リストに追加
                                if ((targetType & AliveMonitoringTargetType.Node) != 0)
                                {
                                    // Any machine whose target type has the Node bit set joins the
                                    // network list, whatever its group kind.
                                    allMachineList.Add(machine);
                                    machineDic[machine.Identifier] = machine;
                                }
                                // VMS監視対象ならVMS対象リストに追加
                                if (serverGroupType == ServerGroupType.ManagementServer
                                    && (targetType & AliveMonitoringTargetType.HyperVisor) == AliveMonitoringTargetType.HyperVisor)
                                {
                                    vmsMachineList.Add(machine);
                                    machineDic[machine.Identifier] = machine;
                                }
                            }
                            catch (Exception e)
                            {
                                // A failure for one machine is logged and skips only that machine.
                                AliveMonitorLog.DebugLog("classifyMachines", DLevel.FATAL,
                                    string.Format("Exception. This machine({0}) skip.", machine.Name));
                                AliveMonitorLog.ExceptionLog("classifyMachines", DLevel.FATAL, e);
                            }
                        }
                    }
                    // Each management-server group with qualifying machines adds one list, so one
                    // group becomes one hypervisor batch.
                    if (vmsMachineList.Count > 0) vmsMachineLists.Add(vmsMachineList);
                }
            }
        }

        /// <summary>
        /// サーバグループ種別が監視対象か判定します。
        /// </summary>
        /// <param name="modelType">サーバグループ種別</param>
        /// <returns>監視対象なら true</returns>
        bool enableMonitorModelType(ServerGroupType modelType)
        {
            // Physical, management and virtual-machine groups are each gated by their own flag.
            // Any other group type is never monitored.
            if (modelType == ServerGroupType.PhysicalServer)
            {
                if (RegularAliveMonitorConfig.MonitoringPhysical) return true;
            }
            else if (modelType == ServerGroupType.ManagementServer)
            {
                if (RegularAliveMonitorConfig.MonitoringVMServer) return true;
            }
            else if (modelType == ServerGroupType.VirtualMachine)
            {
                if (RegularAliveMonitorConfig.MonitoringVM) return true;
            }
            return false;
        }

        /// <summary>
        /// マシンが監視対象であるか判定します。
        /// </summary>
        /// <param name="machine">マシン情報</param>
        /// <returns>監視対象なら true</returns>
        bool isMonitorTargetMachine(Machine machine)
        {
            //===== 稼動中、ハードウェア正常、イベント有効、稼動メンテ中でない =====
            if (machine.RunningStatus != RunningStatus.Running
                || machine.EventPolicyStatus != EventPolicyStatus.Enable
                || machine.MaintenanceStatus == MaintenanceStatus.InMaintenance)
            {
                // A machine that is not running, has events disabled or is in maintenance is
                // skipped outright, and the reason is logged.
                AliveMonitorLog.DebugLog("isMonitorTargetMachine", DLevel.ALL,
                    string.Format("{0} skip:RunningStatus={1}, EventPolicyStatus={2}, MaintenanceStatus={3}",
                    machine.Name, machine.RunningStatus, machine.EventPolicyStatus, machine.MaintenanceStatus));
                return false;
            }
            // HWPステータスを参照。DBにレコードがなければハードウェア状態は不明とみなす
            HardwarePartsStatus partsStatus = HardwarePartsStatusSetting.ReadHardwarePartsStatus(machine.Identifier, HardwarePartsStatusName.HardwarePartsStatus);
            // The hardware status is consulted only while the stored state is missing or unknown.
            // Once a valid or invalid state is stored, the hardware status no longer matters, so a
            // machine already marked invalid keeps being checked and can recover.
            if (partsStatus == null || partsStatus.PartsState == HardwarePartsState.STATE_UNKNOWN)
            {
                if (machine.HardwareStatus != HardwareStatus.Normal)
                {
                    string message = string.Format("{0} skip:HWStatus={1}, HWPStatus={2}",
                                machine.Name, machine.HardwareStatus, partsStatus == null ? "null" : partsStatus.PartsState.ToString());
                    AliveMonitorLog.DebugLog("isMonitorTargetMachine", DLevel.ALL, message);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 監視対象タイプを返します。
        /// </summary>
        /// <param name="aliveMonDefDao">監視定義DAO</param>
        /// <param name="host">監視対象のホスト</param>
        /// <returns>監視定義にある監視対象タイプ</returns>
        AliveMonitoringTargetType getMonitoringTargetType(Dao.AliveMonitoringDefinition aliveMonDefDao, ServerDefinition host)
        {
            AliveMonitoringDefinition aliveMonDef;
            // Lookup order is the host's own definition, then its running group, then its owner
            // group, and the first match wins. If none exists, the enum's default (zero) value is
            // returned.
            aliveMonDef = aliveMonDefDao.ReadByTargetId(host.Identifier);
            if (aliveMonDef != null) return aliveMonDef.MonitoringTargetType;
            aliveMonDef = aliveMonDefDao.ReadByTargetId(host.RunningGroupId);
            if (aliveMonDef != null) return aliveMonDef.MonitoringTargetType;
            aliveMonDef = aliveMonDefDao.ReadByTargetId(host.OwnerGroupId);
            if (aliveMonDef != null) return aliveMonDef.MonitoringTargetType;
            return default(AliveMonitoringTargetType);
        }

        /// <summary>
        /// 操作内の結果をマージして、1つの辞書にします。
        /// 1つでも dead の物があるなら dead とし、死因の先勝ちとします。
        /// それ以外は alive とします。
        /// </summary>
        /// <param name="mergedResultDic">マージされた監視結果を格納する辞書</param>
        /// <param name="operationResult">各操作の監視結果</param>
        void mergeMonitoringResult(Dictionary<Guid, MergedResult> mergedResultDic, Dictionary<Guid, AliveMonitoringResult> operationResult)
        {
            foreach (KeyValuePair<Guid, AliveMonitoringResult> item in operationResult)
            {
                // Undefined results are ignored, so a machine gets a merged entry only when some
                // operation reported it alive or dead.
                if (item.Value.Status != AliveMonitoringStatus.Undefined)
                {
                    // The first result for a machine creates its entry, and every later result
                    // merges into that same entry.
                    if (!mergedResultDic.ContainsKey(item.Key)) mergedResultDic[item.Key] = new MergedResult();
                    mergedResultDic[item.Key].Merge(item.Value);
                }
            }
        }

        /// <summary>
        /// レジストリから真偽値を取得します。取得できない場合は既定値を返します。
        /// </summary>
        /// <param name="regkey">レジストリキー</param>
        /// <param name="key">値の名前</param>
        /// <param name="value">既定値</param>
        /// <returns>取得した値</returns>
        static bool getRegistryValue(RegistryKey regkey, string key, bool value)
        {
            try
            {
                // The registry holds flags as integers, and any nonzero value means true. A
                // missing name yields the default as 1 or 0, and a value that cannot be converted
                // falls through to the default.
                return Convert.ToInt32(regkey.GetValue(key, value ? 1 : 0)) != 0;
            }
            catch
            {
            }
            return value;
        }

        /// <summary>
        /// レジストリから整数値を取得します。取得できない場合は既定値を返します。
        /// </summary>
        /// <param name="regkey">レジストリキー</param>
        /// <param name="key">値の名前</param>
        /// <param name="value">既定値</param>
        /// <returns>取得した値</returns>
        static int getRegistryValue(RegistryKey regkey, string key, int value)
        {
            try
            {
                // A missing name returns the default unchanged. A non-numeric value throws inside
                // Convert and is caught, so the default is returned.
                return Convert.ToInt32(regkey.GetValue(key, value));
            }
            catch
            {
            }
            return value;
        }

        /// <summary>
        /// レジストリから定期生存監視の設定を読み込み、設定を更新します。
        /// </summary>
        static void updateMonitorConfig()
        {
            // Starts from the configuration's default values, so any setting the registry lacks
            // keeps its default.
            RegularAliveMonitoringConfiguration config = new RegularAliveMonitoringConfiguration();
            try
            {
                // If the key is absent, OpenSubKey returns null and the defaults are published
                // unchanged.
                using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey("Software\\CALTETIX\\PVM\\AliveMonitor"))
                {
                    if (regkey != null)
                    {
                        config.EnableAliveMonitor = getRegistryValue(regkey, "EnableRegularAliveMonitor", config.EnableAliveMonitor);
                        config.EnablePingMonitor = getRegistryValue(regkey, "EnablePingMonitor", config.EnablePingMonitor);
                        config.EnablePortMonitor = getRegistryValue(regkey, "EnablePortMonitor", config.EnablePortMonitor);
                        config.EnableVmsMonitor = getRegistryValue(regkey, "EnableVmsMonitor", config.EnableVmsMonitor);

                        // 監視周期はレジストリでは秒単位
                        config.MonitoringInterval = getRegistryValue(regkey, "MonitorInterval", config.MonitoringInterval * 60) / 60;
                        if (config.MonitoringInterval < 1) config.MonitoringInterval = 1;

                        config.MonitoringPhysical = getRegistryValue(regkey, "MonitoringPhysical", config.MonitoringPhysical);
                        config.MonitoringVMServer = getRegistryValue(regkey, "MonitoringVMServer", config.MonitoringVMServer);
                        config.MonitoringVM = getRegistryValue(regkey, "MonitoringVM", config.MonitoringVM);

                        config.PingTimeout = getRegistryValue(regkey, "PingTimeout", config.PingTimeout);
                        // Timeouts and send intervals are at least 1, and retry counts are at
                        // least 0.
                        if (config.PingTimeout < 1) config.PingTimeout = 1;
                        config.PingRetry = getRegistryValue(regkey, "PingRetry", config.PingRetry);
                        if (config.PingRetry < 0) config.PingRetry = 0;
                        config.PingSendInterval = getRegistryValue(regkey, "PingSendInterval", config.PingSendInterval);
                        if (config.PingSendInterval < 1) config.PingSendInterval = 1;

                        config.PortMinThreads = getRegistryValue(regkey, "MinThreads", config.PortMinThreads);
                        if (config.PortMinThreads < 1) config.PortMinThreads = 1;
                        config.PortMaxThreads = getRegistryValue(regkey, "MaxThreads", config.PortMaxThreads);
                        // The maximum thread count is raised to the minimum when set below it, so
                        // the range is never inverted.
                        if (config.PortMaxThreads < config.PortMinThreads) config.PortMaxThreads = config.PortMinThreads;
                        config.PortConnectRetry = getRegistryValue(regkey, "PortConnectRetry", config.PortConnectRetry);
                        if (config.PortConnectRetry < 0) config.PortConnectRetry = 0;
                        // Goes through the same seconds-to-minutes conversion and clamp as the
                        // monitoring interval.
                        config.PortConnectTimeout = getRegistryValue(regkey, "PortConnectTimeout", config.PortConnectTimeout * 60) / 60;
                        if (config.PortConnectTimeout < 1) config.PortConnectTimeout = 1;

                        config.PortBlockBorder = getRegistryValue(regkey, "TcpPortBlockBorder", config.PortBlockBorder);
                        // The value is held between 0 and 2147483 inclusive.
                        if (config.PortBlockBorder < 0)
                        {
                            config.PortBlockBorder = 0;
                        }
                        else if (config.PortBlockBorder > 2147483)
                        {
                            config.PortBlockBorder = 2147483;
                        }

                        config.MaxParallelOperations = getRegistryValue(regkey, "MaxParallelOperations", config.MaxParallelOperations);
                        // At least 1, so aliveMonitoring always gets at least one worker thread.
                        if (config.MaxParallelOperations < 1) config.MaxParallelOperations = 1;
                    }
                }
            }
            catch
            {
            }
            // Published by a single reference assignment, even after a swallowed exception.
            // Settings read before the failure are kept, and the rest stay at their defaults.
            RegularAliveMonitorConfig = config;
        }

        #endregion

        #region definition

        /// <summary>
        /// 集約された監視結果を格納するクラスです。
        /// </summary>
        class MergedResult
        {
            /// <summary>
            /// Starts at the enum's default value. Merge lets Alive replace it only while it equals
            /// Undefined.
            /// </summary>
            AliveMonitoringStatus status;
            /// <summary>
            /// Holds one supplemental message per dead cause. The first message stored for a cause
            /// is the one kept.
            /// </summary>
            Dictionary<AliveMonitoringCause, string> reason;

            /// <summary>
            /// <see cref="MergedResult"/> クラスのインスタンスを初期化します。
            /// </summary>
            public MergedResult()
            {
                reason = new Dictionary<AliveMonitoringCause, string>();
            }

            /// <summary>
            /// 監視結果を取得します。
            /// </summary>
            public AliveMonitoringStatus Status { get { return status; } }

            /// <summary>
            /// 死因とその補足情報のペアを"死因　補足情報"の文字列で取得します。
            /// </summary>
            public string Reason
            {
                get
                {
                    // Non-dead results give an empty reason, so only dead events carry cause text.
                    if (status != AliveMonitoringStatus.Dead) return "";
                    StringBuilder info = new StringBuilder();
                    // Each entry appends its cause text, then its message if it has one, then a
                    // space. A cause the switch does not list contributes only its message.
                    foreach (KeyValuePair<AliveMonitoringCause, string> item in reason)
                    {
                        switch (item.Key)
                        {
                            case AliveMonitoringCause.PingFailed:
                                info.Append(Resources.DeadCausePingFailed);
                                break;
                            case AliveMonitoringCause.PortConnectFailed:
                                info.Append(Resources.DeadCausePortConnectFailed);
                                break;
                            case AliveMonitoringCause.PowerOff:
                                info.Append(Resources.DeadCausePowerOff);
                                break;
                            case AliveMonitoringCause.OperatingSystemOff:
                                info.Append(Resources.DeadCauseOperatingSystemOff);
                                break;
                            case AliveMonitoringCause.ServiceNonResponce:
                                info.Append(Resources.DeadCauseServiceNonResponce);
                                break;
                        }
                        if (!String.IsNullOrEmpty(item.Value)) info.Append(item.Value);
                        info.Append(" ");
                    }
                    return info.ToString();
                }
            }

            /// <summary>
            /// 監視結果をマージをします。
            /// 死因は先勝ちになります。
            /// </summary>
            /// <param name="result">マージする監視結果</param>
            public void Merge(AliveMonitoringResult result)
            {
                // Dead always overwrites, and Alive only fills an empty status, so once dead the
                // result stays dead. For example, Alive, then Dead(PingFailed, "a"), then
                // Dead(PingFailed, "b") yields Dead with the ping cause text followed by "a".
                if (result.Status == AliveMonitoringStatus.Alive)
                {
                    if (status == AliveMonitoringStatus.Undefined)
                    {
                        status = result.Status;
                    }
                }
                else if (result.Status == AliveMonitoringStatus.Dead)
                {
                    status = result.Status;
                    if (!reason.ContainsKey(result.DeadCause))
                    {
                        reason[result.DeadCause] = result.SupplementalMessage;
                    }
                }
            }
        }

        /// <summary>
        /// 並列実行クラスです。
        /// </summary>
        class OperationExecThread
        {
            /// <summary>
            /// Created in the constructor and started once. A second Start on the same Thread
            /// throws, so each instance serves one cycle.
            /// </summary>
            Thread execThread;
            List<IAliveMonitoringMachines> operationList;

            /// <summary>
            /// 実行される操作を取得します。
            /// </summary>
            public List<IAliveMonitoringMachines> OperationList { get { return operationList; } }

            /// <summary>
            /// <see cref="OperationExecThread"/>クラスのインスタンスを初期化します。
            /// </summary>
            public OperationExecThread()
            {
                operationList = new List<IAliveMonitoringMachines>();
                execThread = new Thread(worker);
            }

            /// <summary>
            /// 実行したい操作を追加します。
            /// </summary>
            /// <param name="operations">実行したい操作</param>
            public void AddOperations(IEnumerable<IAliveMonitoringMachines> operations)
            {
                // Operations must be added before Start, because the worker enumerates this list
                // while it runs.
                operationList.AddRange(operations);
            }

            /// <summary>
            /// スレッドを開始します。
            /// </summary>
            public void Start()
            {
                execThread.Start();
            }

            /// <summary>
            /// スレッドを終了するまで待機します。
            /// </summary>
            public void Join()
            {
                execThread.Join();
            }

            /// <summary>
            /// スレッドが終了するまを指定した時間内に終了するまで待機します。
            /// </summary>
            /// <param name="millisecondsTimeout">終了を待機する時間</param>
            /// <returns>終了したらtrue</returns>
            public bool Join(int millisecondsTimeout)
            {
                // Returns false if the thread is still running when the timeout expires.
                return execThread.Join(millisecondsTimeout);
            }

            /// <summary>
            /// 操作を実行するワーカーメソッドです。
            /// </summary>
            void worker()
            {
                // Operations run one after another on this thread. An exception from one is logged
                // and the next still runs; the aggregator reads each operation's Exception and
                // Completed afterwards.
                foreach (IAliveMonitoringMachines operation in operationList)
                {
                    try
                    {
                        operation.Invoke();
                    }
                    catch (Exception e)
                    {
                        AliveMonitorLog.ExceptionLog(PimUtility.GetMethodName(), DLevel.FATAL, e);
                    }
                }
            }
        }
        #endregion

    }
}

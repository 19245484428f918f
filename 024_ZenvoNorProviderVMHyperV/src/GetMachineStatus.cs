/*
 * Collects power and performance status for Hyper-V virtual machines and hosts into a dictionary
 * keyed by machine identifier. The constructor turns the MachineStatusScope flags into IsPower and
 * IsPerformance, and builds the list of summary fields to request. WorkerImpl limits how many
 * instances run at once with a static semaphore sized from the registry. It reads the memory
 * overcommit ratio and, for a cluster manager, may find the cluster master node so that it can
 * decide on power saving. It then classifies the machines and fills machineStatus, per host group
 * through GetVirtualMachineStatus and per single host through ConvertHostMachineStatus. The
 * inherited Scope is reassigned by each helper and by GetShutdownableNodeCount's caller path, so
 * the calls run one after another.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Threading;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// [ProviderSpec A1-3-1-2]
    /// サーバとしての機能を持つHyperVManagerプロセスが動作している
    /// 仮想サーバの情報を取得する。
    /// 取得した情報は、MachineStatus に格納して、
    /// HyperVManger プロセス動作中は常時メモリ上に保持する。
    /// </summary>
    public class GetMachineStatus : HyperVPowerOperation, IGetMachineStatus
    {
        /// <summary>
        /// [ProviderSpec A1-3-1-2-8]
        /// 処理開始時に指定された<see cref="MachineStatusScope"/>を取得する。
        /// </summary>
        public MachineStatusScope MachineStatusScope
        {
            // Returns the flags given to the constructor. The derived IsPower and IsPerformance
            // booleans are what the worker actually tests.
            get { return machineStatusScope; }
        }

        /// <summary>
        /// [ProviderSpec A1-3-1-2-9]
        /// 処理開始時に指定された<see cref="Machines"/>を取得する。
        /// </summary>
        public ICollection<Machine> Machines
        {
            // Returns the collection passed to the constructor, not a copy.
            get { return machines; }
        }

        /// <summary>
        /// [ProviderSpec A1-3-1-2-10]
        /// 取得した<see cref="MachineStatus"/>一覧を取得する。
        /// </summary>
        public Dictionary<Guid, MachineStatus> MachineStatus
        {
            // Created empty in the constructor. It is filled only by WorkerImpl.
            get { return machineStatus; }
        }

        /// <summary>
        /// [ProviderSpec A1-3-1-2-13]
        /// 取得した "MemoryOverCommitRatio" の値を取得する。
        /// </summary>
        public double MemoryOverCommitRatio
        {
            // This is 1.0 unless the registry supplies a ratio other than 0.0 when the worker
            // runs.
            get { return memoryOverCommitRatio; }
        }

        /// <summary>
        ///  <see cref="GetMachineStatus(Manager, MachineStatusScope, ICollection{Machine})"/>
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="machineStatusScope"></param>
        /// <param name="machines"></param>
        public GetMachineStatus(Manager manager, MachineStatusScope machineStatusScope, ICollection<Machine> machines)
            : base(manager, null)
        {
            // AnalyzeStatusScope runs in the constructor, so IsPower, IsPerformance and
            // RequestedInformation are fixed before WorkerImpl is called.
            this.machines = machines;
            this.machineStatusScope = machineStatusScope;
            // analyze
            AnalyzeStatusScope(machineStatusScope);

            this.machineStatus = new Dictionary<Guid, MachineStatus>();
        }

        /// <summary>
        /// 取得する意味を解析する
        /// </summary>
        /// <param name="machineStatusScope"></param>
        private void AnalyzeStatusScope(MachineStatusScope machineStatusScope)
        {
            // Each flag is tested on its own, so a scope that has both Power and Performance sets
            // both booleans, and a scope with neither sets neither.
            if ((machineStatusScope & MachineStatusScope.Power) == MachineStatusScope.Power)
            {
                IsPower = true;
            }
            if ((machineStatusScope & MachineStatusScope.Performance) == MachineStatusScope.Performance)
            {
                IsPerformance = true;
            }
            // Example: a scope of Power only builds the list ElementName, EnabledState, Heartbeat.
            // Performance only builds ElementName, NumberOfProcessors, EnabledState,
            // ProcessorLoad, MemoryUsage.
            List<uint> informations = new List<uint>();
            informations.Add((uint)SummaryInformationRequestedInformation.ElementName);
            if (IsPerformance)
            {
                informations.Add((uint)SummaryInformationRequestedInformation.NumberOfProcessors);
            }
            informations.Add((uint)SummaryInformationRequestedInformation.EnabledState);
            if (IsPerformance)
            {
                informations.Add((uint)SummaryInformationRequestedInformation.ProcessorLoad);
                informations.Add((uint)SummaryInformationRequestedInformation.MemoryUsage);
            }
            if (IsPower)
            {
                informations.Add((uint)SummaryInformationRequestedInformation.Heartbeat);
            }
            // The list is stored per instance, so the fields requested by GetAllVMSummaries
            // are those this instance chose. ElementName and
            // EnabledState are always requested. NumberOfProcessors, ProcessorLoad and MemoryUsage
            // are requested only for Performance, and Heartbeat only for Power.
            this.RequestedInformation = informations.ToArray();
        }

        /// <summary>
        /// [ProviderSpec A1-3-1-2-12]
        /// MachineStatus取得のワーカー処理。
        /// </summary>
        protected override void WorkerImpl()
        {
            // The registry value is in seconds. The default of 3600 becomes 3,600,000 milliseconds
            // in the WaitOne call below.
            int timeout = HyperVOperation.GetRegistryInt(KEY_SEMAPHORE_TIMEOUT, defaultSemaphoreTimeout);
            try // \FIX NES0522
            {
                // If the count is exhausted, the call blocks until another instance releases a
                // slot or the timeout expires.
                if (!semaphore.WaitOne(timeout * 1000)) // obtain semaphore or queue
                {
                    Debug.Log("Failed to get semaphore. MaxConcurrency: {0}, Semaphore Timeout: {1}s", MaxConcurrency, timeout);
                    // On a timeout no slot is held, so this exception leaves before the
                    // try/finally that releases the semaphore.
                    throw new TimeoutException(Resources.MSG_SEMAPHORE_TIMEOUT);
                }
            }
            catch (Exception ex)
            {
                Debug.Log("Failed to get semaphore. Exception: {0}", ex.ToString());
                throw ex;
            } // /FIX NES0522

            // From this point the semaphore is held. The finally block below releases it once,
            // whatever happens.
            TraceAll.Log("Called for {0} ({1})", Manager.HostName, machineStatusScope);
            try // 制御権取得後の処理を try～finally（解放処理）とする \FIX NES0522
            {
                // メモリ割り当て倍率をキャッシュする
                double ratio = HyperVOperation.GetRegistryDouble(KEY_MEMORY_OVERCOMMIT_RATIO);
                // A ratio of 0.0 leaves the field at its initial value of 1.0.
                if (ratio != 0.0)
                {
                    Debug.Log("MemoryOvercommitRatio: {0}", ratio);
                    memoryOverCommitRatio = ratio;
                }

                // レジストリアクセスの無効フラグを確認し、Scopeを作る
                HyperVScope master_scope = null;
                // The master node is looked up only for a power query on a manager whose type is
                // exactly Cluster. Otherwise master_scope stays null.
                if (IsPower && (Manager.Type == ManagerType.Cluster)) // PowerStatus & ClusterManager
                {
                    // The flag starts as true. A registry setting of true turns power saving off
                    // for this run.
                    if (HyperVOperation.GetBoolFromRegistry(KEY_DISABLE_POWER_SAVE, false))
                    {
                        doPowerSave = false;
                    }
                    if (doPowerSave)
                    {
                        Debug.Log("PowerSave enabled.");
                        try // try...catchが入るので一括でできない
                        {
                            // Any failure while finding the cluster or its master turns power
                            // saving off. The query itself still goes on.
                            HyperVCluster cluster = GetCluster(Manager);
                            // A null scope here is expected, for example when the cluster is not
                            // running. ConvertHostMachineStatus then treats every node as a
                            // non-master.
                            master_scope = cluster.GetNodeScope(cluster.GetMasterNode());
                            if (null == master_scope)
                            {
                                // ClusterMasterなしの状態は想定される状態。
                                // クラスタが動作していない場合など
                                Trace.Log("Master node is not existed.");
                            }
                            else
                            {
                                Trace.Log("Master: {0}", master_scope.Hostname);
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.Log("Failed to obtain master. Disabling PowerSave. ({0})", e.Message);
                            doPowerSave = false;
                        }
                    }
                }

                // 仮想マシンをHyperVホストマシン単位で分類する。
                Dictionary<Manager, List<Machine>> listMachinesByHostManager;
                List<Machine> listSingleHostMachines;
                List<Machine> listClusterNodeMachines;
                // The master scope is found before this call, because ConvertHostMachineStatus
                // needs it for each single host below.
                ClassifyMachines(machines,
                    out listMachinesByHostManager, out listSingleHostMachines, out listClusterNodeMachines);

                // 仮想マシンのマシン情報を取得する
                foreach (KeyValuePair<Manager, List<Machine>> group in listMachinesByHostManager)
                {
                    TraceAll.Log("VMS: {0} ({1}VM)", group.Key.HostName, group.Value.Count);
                    // GetVirtualMachineStatus catches its own errors and returns whatever it
                    // collected, so one unreachable host does not stop the other groups.
                    Dictionary<Guid, MachineStatus> vmStatus = GetVirtualMachineStatus(group.Key, group.Value);

                    foreach (KeyValuePair<Guid, MachineStatus> entry in vmStatus)
                    {
                        machineStatus[entry.Key] = entry.Value;
                    }
                }

                // ホストマシンのマシン情報を取得する
                foreach (Machine targetMachine in listSingleHostMachines)
                {
                    TraceAll.Log("Host: {0}", targetMachine.Name);
                    try
                    {
                        Manager host = DaoUtility.GetHostManagerByHost(targetMachine);
                        // Exceptions from the host lookup, or from status calls other than getting
                        // the scope, reach the catch below, and the host gets no entry.
                        MachineStatus hostStatus = ConvertHostMachineStatus(host, master_scope);
                        if (hostStatus != null)
                        {
                            machineStatus[targetMachine.Identifier] = hostStatus;
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        // A thread abort is rethrown so that the per-host catch below does not log
                        // it as a machine failure.
                        throw;
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Failed to get MachineStatus for {0} ({1}).", targetMachine.Name, e.Message);
                    }
                }
            }
            finally
            {
                // The slot is released even when classification or a status query throws.
                semaphore.Release();
            }
        }

        /// <summary>
        /// 仮想マシンからマシン情報を取得し、ディクショナリを作成する。
        /// </summary>
        /// <param name="hostmanager">HyperVのホスト(サーバ)を管理するマネージャオブジェクト</param>
        /// <param name="list">仮想マシンのリスト</param>
        /// <returns>仮想マシンのマシン情報</returns>
        private Dictionary<Guid, MachineStatus> GetVirtualMachineStatus(Manager hostmanager, List<Machine> list)
        {
            // This local dictionary hides the field of the same name. The caller merges its
            // entries into the field.
            Dictionary<Guid, MachineStatus> results = new Dictionary<Guid, MachineStatus>();
            try
            {
                // hostmanagerを用いて属するスコープを取得する
                Scope = GetScope(hostmanager);

                // 仮想サーバの情報を取得する
                Dictionary<Guid, ManagementBaseObject> summaries = Scope.GetAllVMSummaries(RequestedInformation);

                // ホストの論理プロセッサ数を取得する
                int totalMips = Scope.CPUNumberOfLogicalProcessors;

                // 情報の取得に成功したら、Machine情報を取得する。
                foreach (Machine machine in list)
                {
                    // GUIDを取得する
                    Guid guid = Guid.Empty;
                    // A VM whose GUID cannot be resolved is skipped and gets no entry.
                    try
                    {
                        guid = Scope.GetGuid(machine);
                    }
                    catch (OperationException ex)
                    {
                        Debug.Log("VM not found: {0} ({1})", machine.Name, ex.Message);
                        continue; // do not register
                    }
                    
                    ManagementBaseObject summary = null;
                    // The summaries hold only the fields listed in RequestedInformation. Reading a
                    // field that was not requested would fail inside GetValue.
                    if (!summaries.TryGetValue(guid, out summary))
                    {
                        Debug.Log("SummaryInformation not found for {0}", machine.Name);
                        continue; // do not register
                    }

                    // The local name hides the machineStatus field. This object is for one VM
                    // only.
                    MachineStatus machineStatus = new MachineStatus();
                    // MachineStatusを取得する
                    try
                    {
                        if (IsPerformance)
                        {
                            // CpuCount is set first because the CPU usage calculation below
                            // divides by it.
                            machineStatus.CpuCount = Convert.ToInt32(GetValue<ushort>(summary, "NumberOfProcessors"));
                        }
                        
                        {
                            // The power state is read on every query, since EnabledState is always
                            // requested.
                            machineStatus.PowerStatus = HyperVVM.ConvertPowerStatus(GetValue<ushort>(summary, "EnabledState"));
                            // Off and Unknown are both handled as a VM that is not running.
                            if (machineStatus.PowerStatus == PowerStatus.Off || machineStatus.PowerStatus == PowerStatus.Unknown)
                            {
                                if (IsPower)
                                {
                                    machineStatus.OperatingSystemStatus = OperatingSystemStatus.Down;
                                }
                                if (IsPerformance)
                                {
                                    machineStatus.CpuUsage = 0;
                                    // A VM that is not running reports CPU usage 0 and memory
                                    // usage -1. A host that is off reports 0 for both.
                                    machineStatus.MemoryUsage = -1;
                                }
                            }
                            else
                            {
                                if (IsPower)
                                {
                                    // The heartbeat is read only when the power state is neither
                                    // Off nor Unknown, and only when Heartbeat was requested, that
                                    // is, for a Power scope.
                                    machineStatus.OperatingSystemStatus = HyperVVM.ConvertHeartbeatStatus(GetValue<ushort>(summary, "Heartbeat"));
                                }
                                if (IsPerformance)
                                {
                                    // The calculation uses integer arithmetic. Example: load 25, 4
                                    // host logical processors, 2 VM processors gives 25 * 4 / 2 =
                                    // 50. A processor count of 0 throws here, and the catch below
                                    // skips the VM.
                                    machineStatus.CpuUsage = (GetValue<ushort>(summary, "ProcessorLoad") * totalMips) / machineStatus.CpuCount;
                                    machineStatus.MemoryUsage = (int)GetValue<ulong>(summary, "MemoryUsage");
                                }
                            }
                            // For a power query, every VM that is recorded is marked as allowed to
                            // shut down and as Master.
                            if (IsPower)
                            {
                                machineStatus.AllowShutdown = true;
                                machineStatus.Master = true;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Failed to get MachineStatus for {0} ({1}).", machine.Name, e.Message);
                        // A VM whose values cannot be read is left out of the results.
                        continue; 
                    }

                    // 仮想マシンの情報としたら、格納する。
                    results[machine.Identifier] = machineStatus;
                }
            }
            catch (Exception e)
            {
                // A failure to get the scope or the summaries ends the whole group. Entries
                // already collected are still returned.
                if (e is ConnectionException)
                {
                    Debug.Log("Failed to Connect to {0} ({1}).", hostmanager.HostName, e.Message);
                }
                else
                {
                    Debug.Log("Error: {0}", e);
                }
            }
            // If the scope could not be obtained, an empty dictionary is returned.
            return results;
        }

        /// <summary>
        /// HyperVホストマシンのマシン情報を取得する
        /// </summary>
        /// <param name="HostManager">HyperVホストマシンのマネージャオブジェクト</param>
        /// <param name="masterScope">ClusterのMasterノードHyperVScope。Masterノードが存在しない場合はnull</param>
        /// <returns>HyperVホストマシンのマシン情報</returns>
        private MachineStatus ConvertHostMachineStatus(Manager HostManager, HyperVScope masterScope)
        {
            // マネージャから、接続用のスコープを取得する
            try
            {
                // Only a ConnectionException is handled here. Other exceptions propagate to the
                // per-host catch in WorkerImpl.
                Scope = HyperVWMI.Instance.GetScope(HostManager);
            }
            catch (ConnectionException)
            {
                Debug.Log("Failed to get scope for {0}", HostManager.HostName);
                // A host that cannot be connected to is reported as powered off and down, with
                // AllowShutdown set, instead of being left out.
                return CreateDummyMachineStatus();
            }

            // 情報の取得に成功したら、マシン状態を取得する。
            MachineStatus machineStatus = new MachineStatus();
            // Only Off selects the powered-down branch, so any other power state goes on to query
            // the OS and the load.
            machineStatus.PowerStatus = Scope.GetPowerStatus();
            if (machineStatus.PowerStatus == PowerStatus.Off)
            {
                if (IsPower)
                {
                    machineStatus.OperatingSystemStatus = OperatingSystemStatus.Down;
                }
                if (IsPerformance)
                {
                    machineStatus.CpuUsage = 0;
                    machineStatus.MemoryUsage = 0;
                }
            }
            else
            {
                if (IsPower)
                {
                    machineStatus.OperatingSystemStatus = Scope.GetOperatingSystemStatus();
                }
                if (IsPerformance)
                {
                    // GetCPULoad's result is cast to int, which drops any fractional part.
                    machineStatus.CpuUsage = (int)Scope.GetCPULoad();
                    machineStatus.MemoryUsage = Scope.GetMemoryUsage();
                }
            }

            if (IsPerformance)
            {
                // CpuCount is filled in for a Performance scope whether the host is on or off.
                machineStatus.CpuCount = Scope.CPUNumberOfLogicalProcessors;
            }


            if (IsPower)
            {
                // This tests the type of the operation's own manager, not the host's, so every
                // host in one run gets the same branch.
                if (Manager.Type != ManagerType.Cluster)
                {
                    machineStatus.AllowShutdown = true;
                }
                else
                {
                    machineStatus.AllowShutdown = false;

                    // Power saving can only allow shutdown for a host that is On. Otherwise
                    // AllowShutdown stays false for a cluster.
                    if (doPowerSave && (machineStatus.PowerStatus == PowerStatus.On))
                    {
                        // マスターノードでなければ、ノードの重み設定とシャットダウン可能ノード数を調べる
                        if ((null == masterScope) || (Scope.Uuid != masterScope.Uuid)) // 接続先がマスターノードでなければ
                        {
                            // The majority setting is read through the host's own scope. Shutdown
                            // is allowed only if node weights exist and at least one more node can
                            // go down.
                            uint maj = HyperVCluster.GetClusterMajoritySetting(Scope);
                            if ((uint)NodeWeightSetting.Exist == maj && GetShutdownableNodeCount() > 0)
                            {
                                machineStatus.AllowShutdown = true;
                            }
                        }
                    }
                }
                // Master is true for every host on a power query, cluster or not.
                machineStatus.Master = true;
            }

            return machineStatus;
        }

        private MachineStatus CreateDummyMachineStatus()
        {
            // This fixed status is used for a host that cannot be connected to. It says powered
            // off and down, with zero counts and shutdown allowed.
            return new MachineStatus()
            {
                PowerStatus = PowerStatus.Off,
                OperatingSystemStatus = OperatingSystemStatus.Down,
                CpuCount = 0,
                CpuUsage = 0,
                MemoryUsage = 0,
                AllowShutdown = true,
                Master = true
            };
        }

        /// <summary>
        /// マシン状態をかんたんにデバッグ出力する
        /// </summary>
        /// <param name="ms">マシン状態</param>
        [System.Diagnostics.Conditional("DEBUG")]
        private void DebugOutput(MachineStatus ms)
        {
            // Because of the Conditional attribute, calls to this method are compiled away unless
            // DEBUG is defined.
            TraceAll.Log("PowerStatus {0}", ms.PowerStatus);
            if (IsPower)
            {
                TraceAll.Log("OperatingSystemStatus {0}", ms.OperatingSystemStatus);
            }
            if (IsPerformance)
            {
                TraceAll.Log("CpuCount {0}", ms.CpuCount);
                TraceAll.Log("CpuUsage {0}", ms.CpuUsage);
                TraceAll.Log("MemoryUsage {0}", ms.MemoryUsage);
            }
            if (IsPower)
            {
                TraceAll.Log("AllowShutdown {0}", ms.AllowShutdown);
            }
            TraceAll.Log("----------");
        }


        // Semaphore: ProviderOperation.Workerを並列に実行できないことに対処するために導入
        private static Semaphore semaphore = null;

        // Semaphore: 並列最大数 (Registry Default: 10)
        private static int MaxConcurrency = defaultGetMachineStatusMaxConcurrency;

        /// <summary>
        /// Stored only so that the property can return it. The worker reads IsPower and
        /// IsPerformance instead.
        /// </summary>
        private ZenvoNor.Provider.MachineStatusScope machineStatusScope;

        private ICollection<Machine> machines;

        // @return  MachineStatus
        private Dictionary<Guid, MachineStatus> machineStatus;

        private bool IsPower;

        private bool IsPerformance;

        /// <summary>
        /// Starts at 1.0, which the property returns when the registry gives no ratio other than
        /// 0.0.
        /// </summary>
        private double memoryOverCommitRatio = 1.0;

        /// <summary>
        /// Starts as true. WorkerImpl turns it off through the registry flag, or when it cannot
        /// find the master.
        /// </summary>
        private bool doPowerSave = true;

        /// <summary>
        /// Filled by AnalyzeStatusScope in the constructor. Unlike the static array in
        /// AliveMonitoringMachines, it is per instance because the scope differs between calls.
        /// </summary>
        private uint[] RequestedInformation = null;

        #region GetMachineStatus Provider独自Registry値

        private const string KEY_MEMORY_OVERCOMMIT_RATIO = "MemoryOverCommitRatio";

        private const double defaultMemoryOverCommitRatio = 1.0;

        // パワーセーブ無効(常時クラスタマスターに接続)
        private const string KEY_DISABLE_POWER_SAVE = "DisablePowerSave";

        private const bool defaultDisablePowerSave = false;

        // Semaphore: ProviderOperation.Workerを並列に実行できないことに対処するために導入
        private const string KEY_GET_MACHINE_STATUS_MAX_CONCURRENCY = "GetMachineStatusMaxConcurrency";
        /// <summary>
        /// The default is used when the registry read or the semaphore creation in the static
        /// constructor throws.
        /// </summary>
        private const int defaultGetMachineStatusMaxConcurrency = 10;

        private const string KEY_SEMAPHORE_TIMEOUT = "SemaphoreTimeout";
        /// <summary>
        /// This value is in seconds and is read again on each WorkerImpl call, not cached.
        /// </summary>
        private const int defaultSemaphoreTimeout = 3600;

        #endregion // GetMachineStatus Provider独自Registry値

        // 静的コンストラクタで Semaphore を生成する（並列呼び出しに対する制御）
        static GetMachineStatus()
        {
            try
            {
                // The static constructor runs once per process, so a change to this registry value
                // takes effect only after the process restarts.
                MaxConcurrency = HyperVOperation.GetRegistryInt(KEY_GET_MACHINE_STATUS_MAX_CONCURRENCY, defaultGetMachineStatusMaxConcurrency);
                // Semaphore初期化（自身を含めてMaxConcurrency個並列呼び出し可能）
                semaphore = new Semaphore(MaxConcurrency, MaxConcurrency);
                Debug.Log("MaxConcurrency: {0}", MaxConcurrency);
            }
            catch (Exception)
            {
                // Any failure falls back to 10 slots and resets MaxConcurrency, so the logged
                // value still matches the semaphore.
                semaphore = new Semaphore(defaultGetMachineStatusMaxConcurrency, defaultGetMachineStatusMaxConcurrency);
                MaxConcurrency = defaultGetMachineStatusMaxConcurrency;
            }
        }

        /// <summary>
        /// Nodes of this host's cluster that may still be shut down while a majority of all its nodes
        /// stays up: the up nodes less (nodes / 2 + 1), never below 0.
        /// </summary>
        private int GetShutdownableNodeCount()
        {
            // The cluster is taken from the current Scope, so the caller must already have pointed
            // Scope at the host being checked.
            HyperVCluster cluster = Scope.Cluster;
            int nodes = cluster.GetNodeList().Count;
            // Example: with 5 nodes and 4 up, the result is 4 - (2 + 1) = 1. With 4 nodes and 3
            // up, it is 3 - 3 = 0, so shutdown is not allowed.
            return Math.Max(0, cluster.GetUpNodeCount() - (nodes / 2 + 1));
        }
    }
}

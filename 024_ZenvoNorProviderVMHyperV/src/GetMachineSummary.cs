/*
 * Builds a MachineSummary for each requested Hyper-V virtual machine or host, keyed by the
 * machine's Identifier. WorkerImpl sorts the machines. It asks each host connection for all its
 * VMs' summary objects in one batch and wraps each result in a HyperVVMSummary or a
 * HyperVHostSummary. Machines that cannot be resolved get an empty summary from the base
 * HyperVMachineSummary. The summary classes fill their MachineSummary lazily: the first read of
 * the property runs Set, which calls the section overrides chosen by the MachineSummaryScope
 * flags. AnalyzeSummaryScope runs once in the constructor and decides which extra VM data
 * (settings objects, performance counters) the batch fetch must load so those overrides have what
 * they read.
 */
namespace ZenvoNor.Provider.VM.HyperV {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Management;
    using ZenvoNor;
    using ZenvoNor.Model;
    using ZenvoNor.Provider;

    /// <summary>
    /// マシンの情報取得に関する機能
    /// </summary>
    public class GetMachineSummary : HyperVPowerOperation, IGetMachineSummary {
        private ICollection<Machine> machines;
        private MachineSummaryScope summaryScope;
        private Dictionary<Guid, MachineSummary> machineSummary;
        /// <summary>
        /// Machines that end with an empty summary; ClassifyMachines creates it and the VM and host
        /// paths append to it, so it can be read only after both loops.
        /// </summary>
        private List<Machine> unknownlist;
        /// <summary>
        /// Set only by AnalyzeSummaryScope; when true, every VM must have a HyperVVM settings
        /// object or it is treated as unknown.
        /// </summary>
        private bool IsRequiredHvvm;
        private RequiredVMInfo requiredinfo;
        /// <summary>
        /// True only when QuickStatsAdvanced is requested; it decides whether the disk and network
        /// counter maps are fetched, and those maps stay null otherwise.
        /// </summary>
        private bool IsRequiredPerformanceData;

        /// <summary>
        /// Passed unchanged to GetAllVMSummaries to select the fields each returned object carries;
        /// the VM summary code reads EnabledState, Heartbeat, UpTime, ProcessorLoad, MemoryUsage
        /// and MemoryAvailable from those objects.
        /// </summary>
        private static uint[] RequestedInformation = new uint[] { 0u, 1u, 4u, 100u, 101u, 103u, 104u, 105u, 112u };

        /// <summary>
        /// VMのリストを取得する。
        /// </summary>
        public ICollection<Machine> Machines {
            get { return machines; }
        }

        /// <summary>
        /// 情報取得するスコープを取得する。
        /// </summary>
        public MachineSummaryScope SummaryScope {
            get { return summaryScope; }
        }

        /// <summary>
        /// 取得した情報を取得する。
        /// </summary>
        public Dictionary<Guid, MachineSummary> MachineSummary {
            get { return this.machineSummary; }
        }

        /// <summary>
        /// 情報取得
        /// </summary>
        /// <param name="manager">環境</param>
        /// <param name="machines">取得対象のマシン情報</param>
        /// <param name="scope">情報取得スコープ</param>
        public GetMachineSummary(Manager manager, ICollection<Machine> machines, MachineSummaryScope scope)
            : base(manager, null) {
            this.machines = machines;
            this.summaryScope = scope;
            this.machineSummary = new Dictionary<Guid, MachineSummary>();
            this.ShowVMInfo = false;
            // Runs in the constructor so that IsRequiredHvvm and IsRequiredPerformanceData are set
            // before WorkerImpl fetches any VM data.
            requiredinfo = AnalyzeSummaryScope(scope);
        }

        /// <summary>
        /// 情報取得
        /// </summary>
        protected override void WorkerImpl() {
            HyperVOperation.TraceAll.Log("SummaryScope:" + summaryScope);
            // A Nothing scope or a null or empty machine list leaves MachineSummary empty rather
            // than filled with placeholders.
            if (this.summaryScope == MachineSummaryScope.Nothing) {
                return;
            }
            if (this.machines == null || this.machines.Count == 0) {
                return;
            }

            List<Machine> updateCmdbList = new List<Machine>();
            // Only hosts that yield a summary go here; CmdbUtility.ComplementMachineSummary gets
            // this subset at the end, never VMs or unknown machines.
            Dictionary<Guid, MachineSummary> cmdbUsefulSummaryList = new Dictionary<Guid, MachineSummary>();
            Dictionary<Manager, List<Machine>> vmMachines;
            List<Machine> hostMachines;
            // Returns machines grouped per Manager connection, a separate host list, and a new
            // unknownlist that later steps append to.
            ClassifyMachines(this.machines, out vmMachines, out hostMachines, out this.unknownlist);

            //VM
            foreach (KeyValuePair<Manager, List<Machine>> kvp in vmMachines) {
                HyperVOperation.TraceAll.Log("VMS: {0} ({1}VM)", kvp.Key.HostName, kvp.Value.Count);
                List<HyperVMachineSummary> list = this.GetVMMachineSummary(kvp.Key, kvp.Value);
                foreach (HyperVMachineSummary ms in list) {
                    // Reading ms.MachineSummary here is what runs Set and reads the VM data; a
                    // later write for the same Identifier, such as the unknown-machine loop,
                    // replaces this entry.
                    machineSummary[ms.Identifier] = ms.MachineSummary;
                }
            }

            //Host
            foreach (Machine host in hostMachines) {
                HyperVOperation.TraceAll.Log("Host: {0}", host.Name);
                try {
                    // The constructor resolves the host's Manager. The MachineSummary read on the
                    // next line runs HyperVHostSummary.Set, which catches its own errors and falls
                    // back to empty data, so a host whose connection fails still reaches
                    // updateCmdbList.
                    HyperVHostSummary hs = new HyperVHostSummary(host, summaryScope);
                    machineSummary[hs.Identifier] = hs.MachineSummary;
                    updateCmdbList.Add(host);
                    cmdbUsefulSummaryList[hs.Identifier] = hs.MachineSummary;
                }
                catch (System.Threading.ThreadAbortException) {
                    throw;
                }
                catch (Exception e) {
                    HyperVOperation.Debug.Log("Failed to get MachineStatus for {0} ({1}).", host.Name, e.Message);
                    this.unknownlist.Add(host);
                }
            }
            // Must run after both loops because GetVMMachineSummary and the host catch append to
            // unknownlist; each entry gets only a name and NotAvailable power and OS status. A VM
            // summarized before its host's connection failed is also in the list, so its entry is
            // overwritten here.
            foreach (Machine m in this.unknownlist) {
                HyperVMachineSummary ms = new HyperVMachineSummary(m);
                machineSummary[ms.Identifier] = ms.MachineSummary;
            }
            // Errors from the CMDB step are only logged, so the summaries already in
            // machineSummary are kept.
            try {
                CmdbUtility.ComplementMachineSummary(updateCmdbList, cmdbUsefulSummaryList);
            }
            catch (Exception e) {
                HyperVOperation.Debug.Log(e.Message);
            }
        }

        /// <summary>
        /// VMの情報を取得する
        /// </summary>
        /// <param name="hostmanager">接続単位</param>
        /// <param name="list">VMリスト</param>
        private List<HyperVMachineSummary> GetVMMachineSummary(Manager hostmanager, List<Machine> list) {
            List<HyperVMachineSummary> summaryList = new List<HyperVMachineSummary>();
            try {
                // Replaces the inherited Scope with this host's connection; the HyperVVMSummary
                // objects built below keep this reference for their lazy Set.
                this.Scope = HyperVOperation.GetScope(hostmanager, true);
                // One call per host returns summary objects for all its VMs, keyed by VM Guid, so
                // each machine below needs only a dictionary lookup rather than its own query.
                Dictionary<Guid, ManagementBaseObject> summaries = this.Scope.GetAllVMSummaries(RequestedInformation);
                // Host logical processor count, shared by every VM on this host to turn
                // ProcessorLoad into MHz and into a per-VM percentage.
                int cpuQuantity = this.Scope.CPUNumberOfLogicalProcessors;
                Dictionary<string, HyperVVM> hymap = null;
                if (this.IsRequiredHvvm) {
                    // Keys are upper-case Guid strings, matching the ToUpper lookup below;
                    // requiredinfo tells it which settings to load.
                    hymap = Scope.GetVMListByGUID(this.requiredinfo);
                }
                Dictionary<string, ulong> VMDiskReadBytes = null;
                Dictionary<string, ulong> VMNetworkBytesOut = null;
                 // Fetched once per host and shared by all its VMs; they stay null unless
                 // QuickStatsAdvanced is in scope, the only case whose Set step reads them.
                 if (this.IsRequiredPerformanceData) {
                    VMDiskReadBytes = Scope.GetVMDiskPerformance();
                    VMNetworkBytesOut = Scope.GetVMNetworkPerformance();
                }
                
                foreach (Machine m in list) {
                    Guid vmId = Guid.Empty;
                    try {
                        // An OperationException here sends only this machine to unknownlist; the
                        // other VMs on the host still get summaries.
                        vmId = this.Scope.GetGuid(m);
                        HyperVOperation.Debug.Log("Obtained the VM : {0}", m.Name);
                    }
                    catch (OperationException e) {
                        HyperVOperation.Debug.Log("VM not found: {0} ({1})", m.Name, e.Message);
                        this.unknownlist.Add(m);
                        continue;
                    }
                    ManagementBaseObject summaryInfo = null;
                    if (!summaries.TryGetValue(vmId, out summaryInfo)) {
                        HyperVOperation.Debug.Log("SummaryInformation not found for {0}", m.Name);
                        this.unknownlist.Add(m);
                        continue;
                    }
                    HyperVVM vm = null;
                    // The settings object is required only when AnalyzeSummaryScope asked for it;
                    // otherwise vm stays null, and the Set steps that use it either check for null
                    // or run only under scopes that force it.
                    if (this.IsRequiredHvvm && !hymap.TryGetValue(vmId.ToString().ToUpper(), out vm)) {
                        HyperVOperation.Debug.Log("HyperVVM not found for {0}", m.Name);
                        this.unknownlist.Add(m);
                        continue;
                    }
                    
                    // Nothing is queried yet: the summary is built when WorkerImpl reads its
                    // MachineSummary property.
                    HyperVVMSummary nsMap = new HyperVVMSummary(m, this.summaryScope, this.Scope, summaryInfo, cpuQuantity, vm, VMDiskReadBytes, VMNetworkBytesOut);
                    summaryList.Add(nsMap);
                }
                return summaryList;
            }
            catch (Exception e) {
                // Any failure for the host, including a lost connection, marks every VM in the
                // group unknown, while VMs already added to summaryList are still returned.
                if (e is ConnectionException) {
                    HyperVOperation.Debug.Log("Failed to Connect to {0} ({1}).", hostmanager.HostName, e.Message);
                }
                else {
                    HyperVOperation.Debug.Log("Error: {0}", e);
                }
                foreach (Machine m in list) {
                    this.unknownlist.Add(m);
                }
                return summaryList;
            }
        }

        /// <summary>
        /// スコープの状態を解析し、VMに対して取得すべき情報をセットする
        /// </summary>
        /// <param name="summaryScope"></param>
        private RequiredVMInfo AnalyzeSummaryScope(MachineSummaryScope summaryScope) {
            // Each flag test ORs in the settings its Set step reads. For MachineBasic|StorageUsage
            // only the StorageUsage test matches, giving IsRequiredHvvm true, info Setting|Disk
            // and no performance data. MachineBasic alone needs no settings object because it
            // reads only the batch summary.
            RequiredVMInfo info = RequiredVMInfo.None;
            // Quick stats rescale host load by the VM's processor count.
            if ((summaryScope & MachineSummaryScope.QuickStats) == MachineSummaryScope.QuickStats) {
                this.IsRequiredHvvm = true;
                info |= RequiredVMInfo.Setting | RequiredVMInfo.CPU;
            }
            // Processor, Memory
            if ((summaryScope & MachineSummaryScope.ProcessorQuantityUsage) == MachineSummaryScope.ProcessorQuantityUsage) {
                this.IsRequiredHvvm = true;
                info |= RequiredVMInfo.Setting | RequiredVMInfo.CPU | RequiredVMInfo.Memory;
            }
            // The only scope that needs the per-host disk and network counters.
            if ((summaryScope & MachineSummaryScope.QuickStatsAdvanced) == MachineSummaryScope.QuickStatsAdvanced) {
                this.IsRequiredHvvm = true;
                this.IsRequiredPerformanceData = true;
                info |= RequiredVMInfo.Setting | RequiredVMInfo.Disk;
            }
            if ((summaryScope & MachineSummaryScope.StorageUsage) == MachineSummaryScope.StorageUsage) {
                this.IsRequiredHvvm = true;
                info |= RequiredVMInfo.Setting | RequiredVMInfo.Disk;
            }
            if ((summaryScope & MachineSummaryScope.IPAddresses) == MachineSummaryScope.IPAddresses) {
                this.IsRequiredHvvm = true;
                info |= RequiredVMInfo.Setting | RequiredVMInfo.OSInfo;
            }
            return info;
        }

        /// <summary>
        /// マシン情報取得結果のデバック出力。
        /// </summary>
        [Conditional("DEBUG")]
        private void DebugOutput() {
            // Calls to this method are removed unless DEBUG is defined; it dumps each non-null
            // section of every collected summary.
            Dictionary<Guid, MachineSummary>.ValueCollection collection = this.machineSummary.Values;
            foreach (MachineSummary info in collection) {
                if (info.MachineBasic != null) {
                    MachineBasic basic = info.MachineBasic;
                    Logger.TraceAll.Log("---MachineBasic---");
                    I("Name", basic.Name);
                    I("FullyQualifiedDomainName", basic.FullyQualifiedDomainName);
                    I("OperatingSystem", basic.OperatingSystem);
                    I("PowerStatus", basic.PowerStatus);
                    I("OperatingSystemStatus", basic.OperatingSystemStatus);
                    I("BootTime", basic.BootTime);
                    I("Uptime", basic.Uptime);
                }
                if (info.QuickStats != null) {
                    QuickStats stats = info.QuickStats;
                    Logger.TraceAll.Log("---QuickStats---");
                    I("GetTime", stats.GetTime);
                    I("CpuUsageTarget", stats.CpuUsageTarget);
                    I("CpuUsage", stats.CpuUsage);
                    I("CpuUsageMHz", stats.CpuUsageMHz);
                    I("HostCpuUsage", stats.HostCpuUsage);
                    I("HostCpuUsageMHz", stats.HostCpuUsageMHz);
                    I("DiskTransferRate", stats.DiskTransferRate);
                    I("MemoryUsage(VM)", stats.MemoryUsage);
                    I("MemoryUsageMB(VM)", stats.MemoryUsageMB);
                    I("HostMemoryUsage", stats.HostMemoryUsage);
                    I("HostMemoryUsageMB", stats.HostMemoryUsageMB);
                    I("NetworkTransferRate", stats.NetworkTransferRate);
                }
                if (info.PhysicalCpu != null) {
                    PhysicalProcessor cpu = info.PhysicalCpu;
                    Logger.TraceAll.Log("---PhysicalCpu---");
                    I("Checkpoint", cpu.Checkpoint);
                    I("NumSockets", cpu.NumSockets);
                    I("NumCores", cpu.NumCores);
                    I("NumThreads", cpu.NumThreads);
                    I("NumLogicalProcessors", cpu.NumLogicalProcessors);
                    I("MaxClockSpeed", cpu.MaxClockSpeed);
                    I("CurrentClockSpeed", cpu.CurrentClockSpeed);
                    I("Family", cpu.Family);
                    I("Model", cpu.Model);
                    I("Stepping", cpu.Stepping);
                    I("VendorName", cpu.VendorName);
                    I("MicrocodeVersion", cpu.MicrocodeVersion);
                }
                if (info.VirtualCpu != null) {
                    Logger.TraceAll.Log("---VirtualCpu---");
                    HardwareResource cpu = info.VirtualCpu;
                    I("Checkpoint", cpu.Checkpoint);
                    I("Size", cpu.VirtualQuantity);
                    I("Weight", cpu.Weight);
                    I("Limit", cpu.Limit);
                    I("Reservation", cpu.Reservation);
                }
                if (info.Memory != null) {
                    Logger.TraceAll.Log("---Memory---");
                    HardwareResource memory = info.Memory;
                    I("Checkpoint", memory.Checkpoint);
                    I("Size", memory.VirtualQuantity);
                    I("Weight", memory.Weight);
                    I("Limit", memory.Limit);
                    I("Reservation", memory.Reservation);
                }
                if (info.Storages != null) {
                    foreach (Storage storage in info.Storages) {
                        Logger.TraceAll.Log("---Storages---");
                        I("SyspropertyName", storage.Name);
                        I("DiskType", storage.DiskType);
                        I("Size", storage.Size);
                        I("Usage", storage.Usage);
                        I("Location", storage.Location);
                    }
                }
                if (info.IPAddresses != null) {
                    foreach (System.Net.IPAddress ip in info.IPAddresses) {
                        Logger.TraceAll.Log("---IPAddress---");
                        HyperVOperation.TraceAll.Log("Name {0}", ip);
                    }
                }
            }
        }

        /// <summary>
        /// Also removed outside DEBUG builds; null values are skipped so a section prints only the
        /// fields that were set, while boxed value-type arguments are never null and always print.
        /// </summary>
        [Conditional("DEBUG")]
        private void I(string name, object value) {
            if (value != null) {
                Logger.TraceAll.Log("{0}: {1}", name, value);
            }
        }
    }
    /// <summary>
    /// VMの状態を取得する基礎となるクラス
    /// </summary>
    class HyperVMachineSummary {
        /// <summary>
        /// The base builder: with scope Nothing it yields a MachineSummary holding only the name
        /// and NotAvailable statuses, which is what unresolved machines get.
        /// </summary>
        protected MachineSummaryScope summaryScope;
        protected Machine machine;
        protected HyperVScope scope;
        /// <summary>
        /// Created on the first MachineSummary read; every Set step writes into it.
        /// </summary>
        protected MachineSummary ms;

        /// <summary>
        /// 状態変化を表すクラスを取得する。
        /// </summary>
        internal MachineSummary MachineSummary {
            get {
                // Lazy: the first read creates ms and runs Set, and later reads return the same
                // object without querying again; ms is assigned before Set because the Set steps
                // write into it.
                if (this.ms == null) {
                    this.ms = new MachineSummary();
                    this.Set();
                }
                return this.ms;
            }
        }

        /// <summary>
        /// この状態の親である仮想マシンを特定するguidを取得。
        /// </summary>
        internal Guid Identifier {
            get { return this.machine.Identifier; }
        }
        /// <summary>
        /// Used for unknown machines; the Nothing scope makes Set produce only empty data.
        /// </summary>
        internal HyperVMachineSummary(Machine machine) {
            this.machine = machine;
            this.summaryScope = MachineSummaryScope.Nothing;
        }
        internal HyperVMachineSummary(Machine machine, MachineSummaryScope summaryScope) {
            this.machine = machine;
            this.summaryScope = summaryScope;
        }
        /// <summary>
        /// Steps run in a fixed order. MachineBasic comes first so the subclasses' GetPowerStatus
        /// can reuse its status. QuickStats comes before QuickStatsAdvanced so the advanced step
        /// adds to the same QuickStats object instead of creating one.
        /// </summary>
        internal virtual void Set() {
            if (this.summaryScope == MachineSummaryScope.Nothing) {
                this.SetEmptyData();
                return;
            }
            if ((this.summaryScope & MachineSummaryScope.MachineBasic) == MachineSummaryScope.MachineBasic) {
                SetMachineBasic();
            }
            if ((this.summaryScope & MachineSummaryScope.QuickStats) == MachineSummaryScope.QuickStats) {
                SetQuickStatsStandard();
            }
            if ((this.summaryScope & MachineSummaryScope.QuickStatsAdvanced) == MachineSummaryScope.QuickStatsAdvanced) {
                this.SetQuickStatsAdvanced();
            }
            if ((this.summaryScope & MachineSummaryScope.ProcessorQuantityUsage) == MachineSummaryScope.ProcessorQuantityUsage) {
                SetProcessors();
                SetMemory();
            }
            if ((this.summaryScope & MachineSummaryScope.StorageUsage) == MachineSummaryScope.StorageUsage) {
                this.SetStorage();
            }
            else {
                // With StorageUsage off, consumers still get an empty array rather than null.
                this.ms.Storages = new Storage[0];
            }
            if ((this.summaryScope & MachineSummaryScope.IPAddresses) == MachineSummaryScope.IPAddresses) {
                this.SetIPAddresses();
            }
        }
        /// <summary>
        /// Overwrites only MachineBasic; sections that an earlier step already wrote to ms stay as
        /// they are.
        /// </summary>
        protected void SetEmptyData() {
            var mb = new MachineBasic();
            mb.Name = this.machine.Name;
            mb.PowerStatus = PowerStatus.NotAvailable;
            mb.OperatingSystemStatus = OperatingSystemStatus.NotAvailable;
            this.ms.MachineBasic = mb;
        }
        /// <summary>
        /// Default no-ops, so the base class on its own adds nothing beyond the empty Storages
        /// array set when StorageUsage is off.
        /// </summary>
        protected virtual void SetMachineBasic() { }
        protected virtual void SetQuickStatsStandard() { }
        protected virtual void SetQuickStatsAdvanced() { }
        protected virtual void SetProcessors() { }
        protected virtual void SetMemory() { }
        protected virtual void SetStorage() { }
        protected virtual void SetIPAddresses() { }
    }
    /// <summary>
    /// VMの状態を取得する。
    /// </summary>
    class HyperVVMSummary : HyperVMachineSummary {
        /// <summary>
        /// The per-VM object from the host's batch query; it supplies power, heartbeat, uptime,
        /// load and memory values.
        /// </summary>
        ManagementBaseObject summaryInformation;
        /// <summary>
        /// The host's logical processor count, not the VM's.
        /// </summary>
        int cpuQuantity;
        /// <summary>
        /// Null unless AnalyzeSummaryScope required settings.
        /// </summary>
        HyperVVM vm;
        /// <summary>
        /// Per-host counter maps shared by all VMs, null unless QuickStatsAdvanced is in scope;
        /// disk keys are file paths with backslashes replaced by '-'.
        /// </summary>
        Dictionary<string, ulong> VMDiskData;
        Dictionary<string, ulong> VMNetworkData;

        internal HyperVVMSummary(Machine machine, MachineSummaryScope summaryScope, HyperVScope scope, ManagementBaseObject summaryInfo, int cpuQuantity, HyperVVM vm, Dictionary<string, ulong> VMDiskData, Dictionary<string, ulong> VMNetworkData)
            : base(machine, summaryScope) {
            this.summaryInformation = summaryInfo;
            this.cpuQuantity = cpuQuantity;
            this.scope = scope;
            this.vm = vm;
            this.VMDiskData = VMDiskData;
            this.VMNetworkData = VMNetworkData;
        }

        protected override void SetMachineBasic() {
            var mb = new MachineBasic();
            mb.Name = this.machine.Name;
            mb.FullyQualifiedDomainName = null;
            mb.PowerStatus = HyperVVM.ConvertPowerStatus(HyperVWMIBase.GetValue<ushort>(this.summaryInformation, "EnabledState"));
            // A powered-off or unavailable VM has no running OS, so Heartbeat is not read.
            if (mb.PowerStatus == PowerStatus.NotAvailable || mb.PowerStatus == PowerStatus.PoweredOff) {
                mb.OperatingSystemStatus = OperatingSystemStatus.NotAvailable;
            }
            else {
                mb.OperatingSystemStatus = HyperVVM.ConvertHeartbeatStatus(HyperVWMIBase.GetValue<ushort>(this.summaryInformation, "Heartbeat"));
            }
            // BootTime is left at DateTime.MinValue; only Uptime is derived.
            mb.BootTime = DateTime.MinValue;
            // UpTime is multiplied by 10000 ticks, so it is read as milliseconds: 90000 gives
            // 900,000,000 ticks, which is 90 seconds.
            mb.Uptime = new TimeSpan(Convert.ToInt64(HyperVWMIBase.GetValue<ulong>(this.summaryInformation, "UpTime") * 10000));
            this.ms.MachineBasic = mb;
        }
        protected override void SetQuickStatsStandard() {
            var qs = new QuickStats();
            qs.GetTime = DateTime.UtcNow;
            // VM load is tagged relative to the host; when the VM is off or unavailable, only
            // GetTime and this target are set.
            qs.CpuUsageTarget = CpuUsageTarget.VMHost;
            PowerStatus ps = this.GetPowerStatus();
            switch (ps) {
                case PowerStatus.NotAvailable:
                case PowerStatus.PoweredOff:
                    break;
                default:
                    ushort hostCpuUsage = HyperVWMIBase.GetValue<ushort>(this.summaryInformation, "ProcessorLoad");
                    qs.HostCpuUsage = hostCpuUsage;
                    // ProcessorLoad is a percentage of the whole host: 25 percent on 8 processors
                    // with MaxClockSpeed 2000 gives 25 * 16000 / 100 = 4000.
                    qs.HostCpuUsageMHz = (hostCpuUsage * (cpuQuantity * scope.MaxClockSpeed)) / 100f;
                    // Rescales host load to the VM's own processors; 25 percent on 8 host
                    // processors with 2 virtual ones gives 25 * 8 / 2 = 100 percent. The vm object
                    // is fetched whenever quick stats are in scope.
                    qs.CpuUsage = qs.HostCpuUsage * (float)cpuQuantity / (float)vm.ProcessorVirtualQuantity;
                    // The VM's MHz figure is the same host-based value.
                    qs.CpuUsageMHz = qs.HostCpuUsageMHz;
                    #region Memory

                    ulong hostMemoryUsage = HyperVWMIBase.GetValue<ulong>(this.summaryInformation, "MemoryUsage");
                    // Percent of host memory: a MemoryUsage of 2048 with a host MemorySize of 8192
                    // gives 25; the raw value also goes to HostMemoryUsageMB.
                    qs.HostMemoryUsage = (float)hostMemoryUsage * 100 / scope.MemorySize;
                    qs.HostMemoryUsageMB = hostMemoryUsage;

                    try {
                        // Guest-side usage is set only when the host scope reports dynamic memory
                        // and the VM supplies MemoryAvailable; otherwise MemoryUsage and
                        // MemoryUsageMB stay unset.
                        if (this.scope.IsDynamicMemoryEnabled && this.summaryInformation["MemoryAvailable"] != null) {
                            int memoryAvailable = HyperVWMIBase.GetValue<int>(this.summaryInformation, "MemoryAvailable");
                            // Int32.MaxValue is skipped, leaving the guest fields unset. With
                            // MemoryUsage 2048 and MemoryAvailable 20, MemoryUsageMB is 2048 * 80
                            // / 100 = 1638 after integer division and MemoryUsage is 80; a
                            // negative MemoryAvailable gives MemoryUsage 100.
                            if (memoryAvailable != Int32.MaxValue) {
                                qs.MemoryUsageMB = (float)((ulong)((long)hostMemoryUsage * (100 - memoryAvailable)) / 100);
                                qs.MemoryUsage = (memoryAvailable < 0) ? 100 : (100 - memoryAvailable);
                            }
                        }
                    }
                    catch (Exception ex) {
                        // A failure here is logged, and the host-level values already set are
                        // kept.
                        Logger.Debug.Log("Failed to get memory available info.: {0}", ex.Message);
                    }
                    #endregion
                    break;
            }
            this.ms.QuickStats = qs;
        }
        protected override void SetQuickStatsAdvanced() {
            // Creates QuickStats when the standard step did not run, so in that case only GetTime
            // and the rates are set.
            if (this.ms.QuickStats == null) {
                this.ms.QuickStats = new QuickStats();
                this.ms.QuickStats.GetTime = DateTime.UtcNow;
            }
            PowerStatus ps = this.GetPowerStatus();
            switch (ps) {
                case PowerStatus.NotAvailable:
                case PowerStatus.PoweredOff:
                    break;
                default:
                    // vm and both counter maps are non-null here, because QuickStatsAdvanced makes
                    // AnalyzeSummaryScope require settings and performance data.
                    this.ms.QuickStats.DiskTransferRate = this.GetVMDiskTransferRate();
                    this.ms.QuickStats.NetworkTransferRate = this.GetVMNetWorkTransferRate();
                    break;
            }

        }

        private float GetVMDiskTransferRate() {
            ulong VMDiskTransferRate = 0;
            // Adds the rate for each disk's base file and for every file in its AVHDInfo list;
            // paths with no counter entry count as zero.
            foreach (VMDisk disk in this.vm.VMDiskList) {
                VMDiskTransferRate += this.GetDiskTransferRateByPath(disk.info.Path);
                if (disk.AVHDInfo != null) {
                    foreach (VHDInfo vhdInfo in disk.AVHDInfo) {
                        VMDiskTransferRate += this.GetDiskTransferRateByPath(vhdInfo.Path);
                    }
                }
            }
            return VMDiskTransferRate;
        }

        private ulong GetDiskTransferRateByPath(String VhdName) {
            ulong VhdTransferRate = 0;
            // Counter keys use '-' for each backslash: a path like C:\VMs\a.vhdx is looked up as
            // C:-VMs-a.vhdx.
            string vhdKey = VhdName.Replace("\\", "-");
            try {
                // A missing key throws KeyNotFoundException, which is caught below and leaves the
                // rate at 0.
                VhdTransferRate = this.VMDiskData[vhdKey];
                Logger.TraceAll.Log("Data Found for {0}: {1}", vm.ElementName, VhdName);
            }
            catch (KeyNotFoundException) {
                // ignore
            }
            return VhdTransferRate;
        }

        private float GetVMNetWorkTransferRate() {
            ulong VMNetWorkTransferRate = 0;
            // Matching is by substring: a counter key counts when it contains both the VM's
            // ElementName and its Name, and all matching keys are summed.
            foreach (string vmNetworkDataKey in this.VMNetworkData.Keys) {
                // VM
                if (vmNetworkDataKey.Contains(vm.ElementName)) {
                    // NIC
                    if (vmNetworkDataKey.Contains(vm.Name.ToString())) {
                        Logger.TraceAll.Log("Data Found for {0}: {1}", vm.ElementName, vmNetworkDataKey);
                        VMNetWorkTransferRate += this.VMNetworkData[vmNetworkDataKey];
                    }
                }
            }

            return VMNetWorkTransferRate;
        }

        private PowerStatus GetPowerStatus() {
            // Reuses MachineBasic's status when that step ran, so both steps agree; otherwise it
            // reads EnabledState again, and without a summary object it returns NotAvailable.
            if (this.ms.MachineBasic != null) {
                return this.ms.MachineBasic.PowerStatus;
            }
            else if (this.summaryInformation != null) {
                return HyperVVM.ConvertPowerStatus(HyperVWMIBase.GetValue<ushort>(this.summaryInformation, "EnabledState"));
            }
            return PowerStatus.NotAvailable;
        }
        protected override void SetMemory() {
            // With no settings object, Memory stays null.
            if (this.vm == null) {
                return;
            }
            var memory = new HardwareResource();
            // The host scope's dynamic memory flag chooses between two cases. With it on, the size
            // is the current MemoryUsage (or the configured size if absent) and weight, limit and
            // reservation come from the VM. With it off, the size is the configured size and the
            // other three values are zero.
            if (this.scope.IsDynamicMemoryEnabled) {
                if (this.summaryInformation["MemoryUsage"] != null) {
                    memory.VirtualQuantity = (int)HyperVWMIBase.GetValue<ulong>(this.summaryInformation, "MemoryUsage");
                }
                else {
                    memory.VirtualQuantity = vm.MemorySize;
                }
                memory.Weight = (int)vm.MemoryWeight;
                memory.Limit = (int)vm.MemoryLimit;
                memory.Reservation = (int)vm.MemoryReservation;
            }
            else {
                memory.VirtualQuantity = vm.MemorySize;
                memory.Weight = 0;
                memory.Limit = 0;
                memory.Reservation = 0;
            }
            this.ms.Memory = memory;
        }
        protected override void SetProcessors() {
            if (this.vm == null) {
                return;
            }
            var cpu = new HardwareResource();
            cpu.VirtualQuantity = (int)vm.ProcessorVirtualQuantity;
            // Weight, limit and reservation are mapped by Converter helpers rather than copied
            // from the VM.
            cpu.Weight = Converter.CpuShareToTALTANOR(vm.ProcessorWeight);
            cpu.Limit = Converter.CpuLimitToTALTANOR(vm);
            cpu.Reservation = Converter.CpuReservationToTALTANOR(vm);
            this.ms.VirtualCpu = cpu;
        }
        protected override void SetStorage() {
            if (this.vm == null) {
                return;
            }
            var list = new List<Storage>();
            foreach (VMDisk disk in this.vm.VMDiskList) {
                var storage = new Storage();
                storage.Name = disk.GetDiskName();
                // ORs the flag from the VHD type with the flag vm.GetDiskType returns for this
                // disk and the VM's system disk path.
                storage.DiskType = Converter.ToDiskType(disk.info.VHDType) | this.vm.GetDiskType(disk, this.vm.VirtualSystemDiskPath);
                storage.Size = Converter.SetDiskSize(disk.info.Size);
                // Usage comes from GetAllDiffSize and Size from the disk info; the template and VM
                // counts are zero for VM disks.
                storage.Usage = (float)Converter.SetDiskSize(disk.GetAllDiffSize());
                storage.Location = disk.info.DataStore;
                storage.VMCount = 0;
                storage.RunningVMCount = 0;
                storage.NumFullCloneTemplates = 0;
                storage.NumHWProfileCloneTemplates = 0;
                storage.NumDiffCloneTemplates = 0;
                storage.NumDiskCloneTemplates = 0;
                storage.NumTotalTemplates = 0;
                list.Add(storage);
            }
            this.ms.Storages = list.ToArray();
        }
        protected override void SetIPAddresses() {
            if (this.vm == null) {
                return;
            }
            // Each address string goes through IPAddress.Parse, which throws FormatException on a
            // string that is not an address.
            this.ms.IPAddresses = Array.ConvertAll(this.vm.IPAddresses, System.Net.IPAddress.Parse);
        }
    }
    /// <summary>
    /// Summary of a Hyper-V host, read from its own WMI scope instead of a batch VM query; the
    /// scope is opened in Set, so every step below runs with it set.
    /// </summary>
    class HyperVHostSummary : HyperVMachineSummary {
        Manager hostManager;
        internal HyperVHostSummary(Machine machine, MachineSummaryScope summaryScope)
            : base(machine, summaryScope) {
            // Resolved at construction; an exception here is caught by WorkerImpl, which then
            // lists the host as unknown.
            this.hostManager = DaoUtility.GetHostManagerByHost(machine);
        }

        internal override void Set() {
            // Opens the scope before base.Set because every step reads it; CPU and memory data are
            // refreshed when ProcessorQuantityUsage or QuickStats shares any bit with the scope,
            // since both sections read them.
            try {
                this.scope = HyperVWMI.Instance.GetScope(hostManager);
                if ((this.summaryScope & MachineSummaryScope.ProcessorQuantityUsage) != 0 || (this.summaryScope & MachineSummaryScope.QuickStats) != 0) {
                    this.scope.UpdateCPUMem();
                }
                base.Set();
            }
            catch (Exception e) {
                // Any failure skips the remaining steps and replaces MachineBasic with empty data;
                // sections filled before the failure stay in ms.
                if (e is ConnectionException || e is System.Runtime.InteropServices.COMException) {
                    Logger.Debug.Log("Failed to Connect");
                }
                else {
                    Logger.Debug.Log("Failed. Exception: {0}", e.Message);
                }
                this.SetEmptyData();
            }
        }

        protected override void SetMachineBasic() {
            var mb = new MachineBasic();
            mb.Name = this.machine.Name;
            mb.FullyQualifiedDomainName = null;
            mb.PowerStatus = this.scope.GetPowerStatus();
            // Unlike the VM path, a PoweredOff host still has its OS status read; only
            // NotAvailable skips it.
            if (mb.PowerStatus == PowerStatus.NotAvailable) {
                mb.OperatingSystemStatus = OperatingSystemStatus.NotAvailable;
            }
            else {
                mb.OperatingSystemStatus = this.scope.GetOperatingSystemStatus();
            }
            // Refreshes the OS data before LastBootUpTime is read below.
            this.scope.UpdateOSInfo();
            mb.BootTime = this.scope.LastBootUpTime.ToUniversalTime();
            // Uptime is computed only for a powered-on host with a known boot time; a boot time
            // later than now, giving negative ticks, is logged and reported as TimeSpan.MinValue,
            // like the other cases.
            if (mb.PowerStatus == PowerStatus.PoweredOn && this.scope.LastBootUpTime != DateTime.MinValue) {
                DateTime current = DateTime.UtcNow;
                mb.Uptime = current - mb.BootTime;
                if (mb.Uptime.Ticks < 0) {
                    Logger.Debug.Log("UpTime Error.Machine:{0} Value:{1}", this.machine.Name, mb.Uptime.Ticks);
                    mb.Uptime = TimeSpan.MinValue;
                }
            }
            else {
                mb.Uptime = TimeSpan.MinValue;
            }
            this.ms.MachineBasic = mb;
        }
        protected override void SetQuickStatsStandard() {
            var qs = new QuickStats();
            qs.GetTime = DateTime.UtcNow;
            // Host load is tagged CpuUsageTarget.VM, the opposite of the tag on the VM path.
            qs.CpuUsageTarget = CpuUsageTarget.VM;
            PowerStatus ps = this.GetPowerStatus();
            switch (ps) {
                case PowerStatus.NotAvailable:
                case PowerStatus.PoweredOff:
                    break;
                default:

                    qs.CpuUsage = (float)this.scope.GetCPULoad();

                    // 50 percent load with MaxClockSpeed 2000 on 8 logical processors gives 50 *
                    // 2000 * 8 / 100 = 8000.
                    qs.CpuUsageMHz = (qs.CpuUsage * this.scope.MaxClockSpeed * this.scope.CPUNumberOfLogicalProcessors) / 100.0f;
                    qs.MemoryUsageMB = (float)this.scope.GetMemoryUsage();
                    // Percent of host memory: 4096 used of a MemorySize of 16384 gives 25.
                    qs.MemoryUsage = (float)qs.MemoryUsageMB * 100 / this.scope.MemorySize;
                    break;
            }
            this.ms.QuickStats = qs;
        }
        protected override void SetQuickStatsAdvanced() {
            if (this.ms.QuickStats == null) {
                this.ms.QuickStats = new QuickStats();
                this.ms.QuickStats.GetTime = DateTime.UtcNow;
            }
            PowerStatus ps = this.GetPowerStatus();
            switch (ps) {
                case PowerStatus.NotAvailable:
                case PowerStatus.PoweredOff:
                    break;
                default:
                    this.ms.QuickStats.DiskTransferRate = (float)this.scope.GetHostDiskTransferRate();
                    this.ms.QuickStats.NetworkTransferRate = (float)this.scope.GetHostNetWorkTransferRate();
                    break;
            }
        }
        private PowerStatus GetPowerStatus() {
            // Same reuse of MachineBasic's status as the VM path; otherwise it asks the scope
            // again.
            if (this.ms.MachineBasic != null) {
                return this.ms.MachineBasic.PowerStatus;
            }
            return this.scope.GetPowerStatus();
        }
        protected override void SetMemory() {
            var memory = new HardwareResource();
            // A host reports its total memory size, with no weight, limit or reservation.
            memory.VirtualQuantity = this.scope.MemorySize;
            memory.Weight = 0;
            memory.Limit = 0;
            memory.Reservation = 0;
            this.ms.Memory = memory;
        }
        protected override void SetProcessors() {
            var cpu = new PhysicalProcessor();
            cpu.NumLogicalProcessors = this.scope.CPUNumberOfLogicalProcessors;
            cpu.NumSockets = this.scope.CPUNumberOfPhysicalProcessors;
            cpu.NumCores = this.scope.CPUNumberOfCores;
            // NumThreads is set to the logical processor count and Family to the CPU name; Model,
            // Stepping, VendorName and MicrocodeVersion stay unset.
            cpu.NumThreads = cpu.NumLogicalProcessors;
            cpu.MaxClockSpeed = (int)this.scope.MaxClockSpeed;
            cpu.CurrentClockSpeed = (int)this.scope.CurrentClockSpeed;
            cpu.Family = this.scope.CPUName;
            this.ms.PhysicalCpu = cpu;
        }
        protected override void SetStorage() {
            var list = new List<Storage>();
            foreach (VolumeInfo v in this.scope.VolumeList) {
                list.Add(SetStorageProperties(v));
            }
            // Cluster shared volumes are appended after the local volumes only when the scope has
            // a cluster.
            if (this.scope.Cluster != null) {
                foreach (VolumeInfo vCsv in this.scope.Cluster.GetCSVInfoList()) {
                    list.Add(SetStorageProperties(vCsv));
                }
            }
            this.ms.Storages = list.ToArray();
        }

        private Storage SetStorageProperties(VolumeInfo v) {
            var storage = new Storage();
            storage.Name = this.scope.GetDataStoreName(v.Name);
            storage.DiskType = DiskType.Linear;
            storage.Size = Converter.Parse(v.TotalSize);
            // Usage is used space, TotalSize minus Freespace, passed through Converter.Parse;
            // every host volume is typed Linear.
            storage.Usage = (float)Converter.Parse(v.TotalSize - v.Freespace);
            storage.Location = v.Name;
            return storage;
        }
        protected override void SetIPAddresses() {
            this.ms.IPAddresses = this.scope.GetIpAddresses();
        }
    }
}

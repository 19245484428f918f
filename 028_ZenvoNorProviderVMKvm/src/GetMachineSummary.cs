/*
 * Builds a summary for each requested KVM machine: hosts and VMs are grouped into a map from host
 * summary to the VM summaries reached through that host's connection. Reading each entry's
 * MachineSummary lazily runs Set, which fetches libvirt data for the flags in the
 * MachineSummaryScope. When quick stats are requested, the worker sleeps and then calls Update on
 * every entry to refresh the per-interval values. All libvirt handles are released in a finally
 * block before the results are passed to CmdbUtility for complementing. The scope flags decide
 * both which fields are filled and which RequiredDomainInfo parts are requested.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
namespace ZenvoNor.Provider.VM.Kvm {
    using Logger = ZenvoNor.Provider.VM.Kvm.Libvirt.Logger;
    using Storage = ZenvoNor.Model.Storage;

 /// <summary>
 /// Operation that turns a list of machines and a scope into a dictionary of summaries keyed by
 /// machine identifier, filled when the worker runs WorkerImpl.
 /// </summary>
 public class GetMachineSummary : KvmPerformanceOperation, IGetMachineSummary {
  #region private members
  /// <summary>
  /// Machines the caller asked about; hosts and VMs may be mixed, and only their identifiers end up
  /// as keys in the result.
  /// </summary>
  private ICollection < Machine > machines; 
  private MachineSummaryScope summaryScope;
  /// <summary>
  /// Result map, empty until WorkerImpl runs; entries are overwritten by identifier, so a duplicate
  /// machine yields one entry.
  /// </summary>
  private Dictionary < Guid, MachineSummary > machineSummary;
  #endregion
  #region public properties
  public ICollection < Machine > Machines {
   get {
    return machines;
   }
  }
  public MachineSummaryScope SummaryScope {
   get {
    return summaryScope;
   }
  }
  public Dictionary < Guid, MachineSummary > MachineSummary {
   get {
    return machineSummary;
   }
  }
  #endregion
  #region constructor
  public GetMachineSummary(Manager manager, ICollection < Machine > machines, MachineSummaryScope scope) : base(manager) {
   this.machines = machines;
   this.summaryScope = scope;
   this.machineSummary = new Dictionary < Guid, MachineSummary > ();
  }
  #endregion
  #region Workerに実装したOperation処理 
  protected override void WorkerImpl() {
   KvmOperation.TraceAll.Log("SummaryScope:" + this.summaryScope);
   // A None scope or an empty or null machine list leaves the result empty without touching
   // libvirt.
   if (this.summaryScope == MachineSummaryScope.None) {
    return;
   }
   if (this.machines == null || this.machines.Count == 0) {
    return;
   }
   Dictionary < KvmHostSummary, List < KvmVMSummary >> list = null;
   try {
    list = CreateList();
    foreach(KeyValuePair < KvmHostSummary, List < KvmVMSummary >> pair in list) {
     // Reading MachineSummary here is what triggers the lazy Set, so all initial libvirt queries
     // happen during this loop.
     this.machineSummary[pair.Key.Identifier] = pair.Key.MachineSummary;
     // A host that entered the list only because one of its VMs needed its connection is dropped
     // from the result, because the caller did not ask for it.
     if (this.machines.All(x => !(x.Identifier.Equals(pair.Key.Identifier)))) {
      this.machineSummary.Remove(pair.Key.Identifier);
     }
     pair.Value.ForEach(x => {
      this.machineSummary[x.Identifier] = x.MachineSummary;
     });
    }
    // Set takes the first reading and Update the second, after Sleep, so usage and transfer values
    // have an interval to cover.
    if (KvmMachineSummary.IsPerformanceRequested(this.summaryScope)) {
     Sleep();
     foreach(KeyValuePair < KvmHostSummary, List < KvmVMSummary >> pair in list) {
      // Hosts removed from the result above are not refreshed, while their VMs still are.
      if (this.machineSummary.Keys.Any(x => x.Equals(pair.Key.Identifier))) {
       pair.Key.Update();
      }
      pair.Value.ForEach(x => {
       x.Update();
      });
     }
    }
   } finally {
    // The list may be null if CreateList threw. Each VM handle is freed before its host's Free, so
    // everything reached through the host connection is released first.
    if (list != null) {
     foreach(KeyValuePair < KvmHostSummary, List < KvmVMSummary >> pair in list) {
      pair.Value.ForEach(x => {
       x.Free();
      });
      pair.Key.Free();
     }
    }
   }
   // The libvirt results stay in place even when complementing from the database fails, because
   // that exception is only logged.
   try {
    CmdbUtility.ComplementMachineSummary(this.machines, this.machineSummary);
   } catch (Exception e) {
    KvmOperation.Debug.Log("Complementing with DB failed. {0}", e.Message);
   }
  }
  #endregion
  #region utilities
  #region SummaryList
  /// <summary>
  /// Calls to this method are only compiled when DEBUG is defined; it logs a section header for
  /// each populated part of every summary.
  /// </summary>
  [Conditional("DEBUG")]
  private void DebugOutput() {
   Dictionary < Guid, MachineSummary > .ValueCollection summaryList = this.machineSummary.Values;
   foreach(MachineSummary item in summaryList) {
    if (item.MachineBasic != null) {
     Logger.TraceAll.Log("---MachineBasic---");
     MachineBasic machineBasic = item.MachineBasic;
    }
    if (item.QuickStats != null) {
     Logger.TraceAll.Log("---QuickStats---");
     QuickStats quickStats = item.QuickStats;
    }
    if (item.PhysicalCpu != null) {
     Logger.TraceAll.Log("---PhysicalCpu---");
     PhysicalProcessor pcpu = item.PhysicalCpu;
    }
    if (item.VirtualCpu != null) {
     Logger.TraceAll.Log("---VirtualCpu---");
     HardwareResource vcpu = item.VirtualCpu;
    }
    if (item.Memory != null) {
     Logger.TraceAll.Log("---Memory---");
     HardwareResource memory = item.Memory;
    }
    if (item.Storages != null) {
     foreach(Storage storage in item.Storages) {
      Logger.TraceAll.Log("---Storages---");
     }
    }
    if (item.IPAddresses != null) {
     foreach(IPAddress ipadress in item.IPAddresses) {
      Logger.TraceAll.Log("---IPAddress---");
      KvmOperation.TraceAll.Log("Name {0}", ipadress);
     }
    }
   }
  }
  #endregion
  /// <summary>
  /// Also compiled only under DEBUG; null values are skipped.
  /// </summary>
  [Conditional("DEBUG")]
  private void I(string name, object value) {
   if (value != null) {
    Logger.TraceAll.Log(name, value);
   }
  }
  #region create a list of vm and its host to operate parallelly
  /// <summary>
  /// Groups hosts and VMs so that each VM is queried through its own host's connection.
  /// </summary>
  private Dictionary < KvmHostSummary, List < KvmVMSummary >> CreateList() {
   Dictionary < KvmHostSummary, List < KvmVMSummary >> list = new Dictionary < KvmHostSummary, List < KvmVMSummary >> ();
   foreach(Machine host in this.machines.Where(x => IsVMServer(x))) {
    // Checking identifiers prevents a host listed twice from getting two connections.
    if (list.Keys.All(x => !(x.Identifier.Equals(host.Identifier)))) {
     list.Add(new KvmHostSummary(host, this.summaryScope), new List < KvmVMSummary > ());
    }
   }
   foreach(Machine vm in this.machines.Where(x => IsVM(x))) {
    Manager manager;
    KvmHostSummary key;
    // The VM's host is located through its manager's InstalledMachineId, and a host that is not in
    // the input is loaded from the DAO and added as a key.
    manager = DaoUtility.GetHostManagerByVM(vm);
    if (list.Keys.All(x => !(x.Identifier.Equals(manager.InstalledMachineId)))) {
     Machine host = DaoUtility.FindById < Machine, Dao.Machine > (manager.InstalledMachineId);
     list.Add(new KvmHostSummary(host, this.summaryScope), new List < KvmVMSummary > ());
    }
    key = list.Keys.First(x => x.Identifier.Equals(manager.InstalledMachineId));
    // A VM already present under any host is skipped, so duplicates in the input produce one VM
    // summary.
    if (!list.Values.Any(x => x.Any(y => y.Identifier.Equals(vm.Identifier)))) {
     list[key].Add(new KvmVMSummary(vm, this.summaryScope, key));
    }
   }
   return list;
  }
  #endregion
  #endregion
 }
 //Data acquisition for each machine which is obtained by the param is dispersed into sub-objects.
 internal class KvmMachineSummary {
  #region fields
  protected MachineSummaryScope summaryScope;
  protected Machine machine;
  /// <summary>
  /// Created on the first read of MachineSummary; Set writes into it, so it must exist before Set
  /// runs.
  /// </summary>
  protected MachineSummary ms;
  #endregion
  #region properties
  internal MachineSummary MachineSummary {
   get {
    if (this.ms == null) {
     this.ms = new MachineSummary();
     // Set runs once per object; later reads return the same summary without querying again.
     this.Set();
    }
    return this.ms;
   }
  }
  internal Guid Identifier {
   get {
    return this.machine.Identifier;
   }
  }
  #endregion
  #region Contructor
  internal KvmMachineSummary(Machine machine) {
   this.machine = machine;
   this.summaryScope = MachineSummaryScope.None;
  }
  internal KvmMachineSummary(Machine machine, MachineSummaryScope summaryScope) {
   this.machine = machine;
   this.summaryScope = summaryScope;
  }
  #endregion
  #region methods
  /// <summary>
  /// True when either quick-stats flag is fully set in the scope.
  /// </summary>
  internal static bool IsPerformanceRequested(MachineSummaryScope scope) {
   if ((scope & MachineSummaryScope.QuickStatsStandard) == MachineSummaryScope.QuickStatsStandard||
    (scope & MachineSummaryScope.QuickStatsAdvanced) == MachineSummaryScope.QuickStatsAdvanced) {
    return true;
   }
   return false;
  }
  internal virtual void Set() {
   // With no scope, only a name and a powered-off, not-ready status are reported.
   if (this.summaryScope == MachineSummaryScope.None) {
    this.SetEmptyData();
    return;
   }
   if ((this.summaryScope & MachineSummaryScope.MachineBasic) == MachineSummaryScope.MachineBasic) {
    this.SetMachineBasic();
   }
   // The Processors flag fills both the CPU and the memory resources.
   if ((this.summaryScope & MachineSummaryScope.Processors) == MachineSummaryScope.Processors) {
    this.SetProcessors();
    this.SetMemory();
   }
   if ((this.summaryScope & MachineSummaryScope.Storage) == MachineSummaryScope.Storage) {
    this.SetStorage();
   }
   else {
    // When storage is not requested, Storages is an empty array rather than null.
    this.ms.Storages = new Storage[0];
   }
   if ((this.summaryScope & MachineSummaryScope.NetworkInfo) == MachineSummaryScope.NetworkInfo) {
    this.SetIPAddresses();
   }
  }
  /// <summary>
  /// Standard runs before Advanced, so Advanced can add transfer rates to the QuickStats object
  /// that Standard created.
  /// </summary>
  internal virtual void Update() {
   if ((this.summaryScope & MachineSummaryScope.QuickStatsStandard) == MachineSummaryScope.QuickStatsStandard) {
    this.SetQuickStatsStandard();
   }
   if ((this.summaryScope & MachineSummaryScope.QuickStatsAdvanced) == MachineSummaryScope.QuickStatsAdvanced) {
    this.SetQuickStatsAdvanced();
   }
  }
  /// <summary>
  /// No-op here; KvmVMSummary overrides it to release its domain handle.
  /// </summary>
  internal virtual void Free() {
  }
  protected void SetEmptyData() {
   MachineBasic basic = new MachineBasic();
   basic.Name = this.machine.Name;
   basic.PowerStatus = PowerStatus.PoweredOff;
   basic.OperatingSystemStatus = OperatingSystemStatus.NotReady;
   this.ms.MachineBasic = basic;
  }
  #region Add data to MahineSummary
  protected virtual void SetMachineBasic() {
  }
  protected virtual void SetQuickStatsStandard() {
  }
  protected virtual void SetQuickStatsAdvanced() {
  }
  protected virtual void SetProcessors() {
  }
  protected virtual void SetMemory() {
  }
  protected virtual void SetStorage() {
  }
  protected virtual void SetIPAddresses() {
  }
  #endregion
  #endregion
 }
 //Data acquisition for each VM which is obtained by the param is saved.
 internal class KvmVMSummary: KvmMachineSummary {
  #region fields
  private LibvirtDomain vm;
  private RequiredDomainInfo r;
  private KvmHostSummary host;
  #endregion
  #region constructor
  /// <summary>
  /// Each scope flag adds the RequiredDomainInfo parts that its setters read. For example,
  /// MachineBasic plus Storage requests Name, Uuid, DomainInfo, Agent and Disk.
  /// </summary>
  internal KvmVMSummary(Machine machine, MachineSummaryScope summaryScope, KvmHostSummary host): base(machine, summaryScope) {
   if ((summaryScope & MachineSummaryScope.MachineBasic) == MachineSummaryScope.MachineBasic) {
    this.r |= RequiredDomainInfo.Name | RequiredDomainInfo.Uuid | RequiredDomainInfo.DomainInfo | RequiredDomainInfo.Agent;
   }
   if ((summaryScope & MachineSummaryScope.QuickStatsStandard) == MachineSummaryScope.QuickStatsStandard) {
    this.r |= RequiredDomainInfo.DomainInfo | RequiredDomainInfo.Vcpus;
   }
   if ((summaryScope & MachineSummaryScope.QuickStatsAdvanced) == MachineSummaryScope.QuickStatsAdvanced) {
    this.r |= RequiredDomainInfo.Nic | RequiredDomainInfo.Disk | RequiredDomainInfo.IOPerformance;
   }
   if ((summaryScope & MachineSummaryScope.Processors) == MachineSummaryScope.Processors) {
    this.r |= RequiredDomainInfo.DomainInfo | RequiredDomainInfo.SchedInfo | RequiredDomainInfo.CpuTune;
   }
   if ((summaryScope & MachineSummaryScope.Storage) == MachineSummaryScope.Storage) {
    this.r |= RequiredDomainInfo.Disk;
   }
   this.host = host;
  }
  #region implements of KvmVMSummary
  internal override void Set() {
   try {
    // Without a host connection, or if the lookup throws, the VM is reported as powered off and
    // not ready instead of failing the whole operation.
    if (this.host != null && this.host.Conn != null) {
     this.vm = this.host.Conn.GetVM(machine, r);
     base.Set();
    }
    else {
     this.SetEmptyData();
    }
   }
   catch (Exception e) {
    Logger.Warning.Log("Failed to obtain vm information. {0}", e);
    this.SetEmptyData();
   }
  }
  internal override void Update() {
   try {
    if (this.vm != null) {
     // The refresh narrows the request to vCPU data, plus IO performance for the advanced scope,
     // instead of repeating the full query from Set.
     this.r = RequiredDomainInfo.Vcpus;
     if ((this.summaryScope & MachineSummaryScope.QuickStatsAdvanced) == MachineSummaryScope.QuickStatsAdvanced) {
      this.r |= RequiredDomainInfo.IOPerformance;
     }
     this.vm.Update(r);
    }
    base.Update();
   }
   catch (Exception e) {
    // Errors are logged and swallowed, so one failing VM does not stop updates of the others.
    Logger.Debug.Log("Failed to update. {0}", e.Message);
   }
  }
  internal override void Free() {
   if (this.vm != null) {
    this.vm.Free();
    // Clearing the field makes a second Free harmless.
    this.vm = null;
   }
  }
  #endregion
  #endregion
  #region MachineSummary settings
  #region ms.MachineBasic
  protected override void SetMachineBasic() {
   MachineBasic basic = new MachineBasic();
   basic.Name = this.machine.Name;
   basic.FullyQualifiedDomainName = null; 
   basic.PowerStatus = this.vm.PowerStatus;
   basic.OperatingSystemStatus = this.vm.OperatingSystemStatus;
   // Boot time and uptime are filled with MinValue sentinels rather than real values.
   basic.BootTime = DateTime.MinValue; 
   basic.Uptime = TimeSpan.MinValue; 
   this.ms.MachineBasic = basic;
  }
  #endregion
  #region ms.QuickStats
  #region QuickStatsStandard
  protected override void SetQuickStatsStandard() {
   QuickStats quickStats = new QuickStats();
   quickStats.GetTime = DateTime.UtcNow;
   quickStats.CpuUsageTarget = CpuUsageTarget.Total;
   quickStats.MemoryUsage = float.NaN;
   quickStats.MemoryUsageMB = float.NaN;
   quickStats.HostMemoryUsage = float.NaN;
   quickStats.HostMemoryUsageMB = float.NaN;
   // The VM counts as running when either the live domain or the summary from Set says it is
   // powered on.
   if((this.vm != null && this.vm.PowerStatus == PowerStatus.PoweredOn) ||
    (this.ms.MachineBasic != null && this.ms.MachineBasic.PowerStatus == PowerStatus.PoweredOn)) {
    //usage(%) of the VM CPU. 
    quickStats.CpuUsage = this.vm.GetCpuUsage();
    //compute the usage(MHz) of the VM.
    quickStats.CpuUsageMHz = float.IsNaN(quickStats.CpuUsage) ? float.NaN : quickStats.CpuUsage * this.vm.CpuNum * this.vm.CpuFrequency / 100f;
    //usage(%) of the CPU of the VM host.
    float hostusage = this.vm.GetCpuUsageTotal();
    // Total usage is divided by the host's CPU thread count to give a host percentage. For
    // example, a total of 200 with 8 threads gives 25.
    quickStats.HostCpuUsage = float.IsNaN(hostusage) ? hostusage : hostusage / this.host.Conn.Node.CpuThreads;
    //compute the usage(MHz) of the host. 
    quickStats.HostCpuUsageMHz = float.IsNaN(hostusage) ? float.NaN : hostusage * this.vm.CpuFrequency / 100f;
   }
   else {
    //CpuUsage is set to "NaN" because the VM power is OFF.
    quickStats.CpuUsage = float.NaN;
    quickStats.CpuUsageMHz = float.NaN;
    quickStats.HostCpuUsage = float.NaN;
    quickStats.HostCpuUsageMHz = float.NaN;
   }
   this.ms.QuickStats = quickStats;
  }
  #endregion
  #region QuickStatsAdvanced
  protected override void SetQuickStatsAdvanced() {
   // When only the advanced scope is set, no QuickStats object exists yet, so one is created here
   // with its own timestamp.
   if (this.ms.QuickStats == null) {
    this.ms.QuickStats = new QuickStats();
    this.ms.QuickStats.GetTime = DateTime.UtcNow;
   }
   if (this.vm == null) {
    this.ms.QuickStats.DiskTransferRate = float.NaN;
    this.ms.QuickStats.NetworkTransferRate = float.NaN;
    return;
   }
   //NoOperation is obtained because the transfer speeds are measured relative to the previous measurement.
   //There are no settings to be executed all vm battaries concurrently 
   //as KVM can  get speed by calling getting the total value from a specific vm.
   //The resources might be occupied because get function is executed each time.
   //The result gets better response per VM itself. However, the time between VMs gets longer.
   this.ms.QuickStats.DiskTransferRate = this.vm.GetBlockStats();
   this.ms.QuickStats.NetworkTransferRate = this.vm.GetNetworkStats();
  }
  #endregion
  #endregion
  #region ms.Memory
  protected override void SetMemory() {
   if (this.vm == null) {
    return;
   }
   HardwareResource memory = new HardwareResource();
   // The cast applies before the integer division. For example, 4194304 becomes 4096.
   memory.VirtualQuantity = (int) this.vm.MaxMemory / 1024;
   memory.Weight = 0;
   memory.Limit = 0;
   memory.Reservation = 0;
   this.ms.Memory = memory;
  }
  #endregion
  #region ms.VirtualCpu
  protected override void SetProcessors () {
   if (this.vm == null) {
    return;
   }
   HardwareResource vcpu = new HardwareResource();
   vcpu.VirtualQuantity = (int) this.vm.CpuNum;
   // A running domain reports its live CPU share; otherwise the weight comes from the stored CPU
   // parts configuration.
   if (this.vm.PowerStatus == PowerStatus.PoweredOn) {
    vcpu.Weight = Converter.ToPartsCpuShare(this.vm.CpuShare);
   }
   else {
    vcpu.Weight = GetCpuShare(DaoUtility.GetCpu(machine));
   }
   // The limit is derived from the scheduler period and quota together with the rated CPU
   // frequency.
   vcpu.Limit = Converter.ToPartsCpuLimit(this.vm.Period, this.vm.Quota, this.vm.CpuRatedFrequency); 
   vcpu.Reservation = 0;
   this.ms.VirtualCpu = vcpu;
  }
  /// <summary>
  /// Returns 0 when there are no parts, no share value, or a value that is not an integer.
  /// </summary>
  private int GetCpuShare(Parts cpu) {
   if (cpu == null || cpu.ShareValue == null) {
    return 0;
   }
   int value;
   if (int.TryParse(cpu.ShareValue, out value) ) {
    return value;
   }
   return 0;
  }
  #endregion
  #region ms.Storage
  protected override void SetStorage() {
   if (this.vm == null) {
    return;
   }
   List < Storage > list = new List < Storage > ();
   foreach (LibvirtVDisk vdisk in this.vm.DiskList) {
    Storage storage = new Storage();
    // Only the disk's first volume is reported. A disk with no volumes still adds an entry with
    // name, size, usage and location left unset.
    if(vdisk.VolumeList != null && vdisk.VolumeList.Count > 0) {
     storage.Name = vdisk.VolumeList[0].Name;
     // Integer division runs before the cast. For example, a capacity of 10737418240 becomes
     // 10240.
     storage.Size = (int) (vdisk.VolumeList[0].Capacity / 1024 / 1024);
     storage.Usage = (int) (vdisk.VolumeList[0].Allocation / 1024 / 1024);
     storage.Location = vdisk.VolumeList[0].PoolName;
    }
    // not used: because this data can not be obtained from the libvirt lib.
    storage.VMCount = 0; 
    storage.RunningVMCount = 0; 
    storage.NumFullCloneTemplates = 0;
    storage.NumHWProfileCloneTemplates = 0; 
    storage.NumDiffCloneTemplates = 0; 
    storage.NumDiskCloneTemplates = 0; 
    storage.NumTotalTemplates = 0;
    list.Add(storage);
   }
   // Replaces the list in the summary, one entry per disk in DiskList order.
   this.ms.Storages = list.ToArray();
  }
  #endregion
  #region ms.IPAddresses
  protected override void SetIPAddresses() {
   //kvmProviderにはNetWorkInfo用のメソッドがないため
   //取得できない。なので、何もしない。
  }
  #endregion
  #endregion
 }
}

/*
 * Wraps a CMDB Machine together with its live status and the working values that a placement
 * calculation reads and writes. MachinePerformance takes the measured status through Set. Set
 * fills in a missing CPU count from a transaction and marks the status as actual. The reservation
 * check runs lazily on first read and is then cached. HostMachinePerformance adds the host's VMs
 * and storages, projected cost, usage, memory and reservation totals, and the tests that compare
 * those projections with capacity, CPU and memory limits. SetReservedResources sums over Children,
 * so it gives meaningful totals only after that list has been filled.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.OptimalPlacement {
  public class MachinePerformance : MachineStatus {
    /// <summary>
    /// Stays false until Set receives a non-null status, so callers can tell whether the live
    /// status has replaced the values seeded by the constructor.
    /// </summary>
    private bool hasActualStatus = false;

    private Machine machine;
    private bool isSelected = false;
    private bool isSpecifiedTarget = false;
    private bool isAutoTarget = false;
    private bool dependency = false;
    private long score = 0;
    /// <summary>
    /// Cache for IsReserved: reserveChecked flips to true on the first read and is never reset, so
    /// isReserved then holds that first answer for the life of the object.
    /// </summary>
    private bool reserveChecked = false;
    private bool isReserved = false;
    /// <summary>
    /// -1 means the memory size is unknown; IsReservedMemorySizeOver treats a negative size as
    /// over, and SetReservedResources counts a negative VM size as 0.
    /// </summary>
    private int memorySize = -1;

    #region Status
    /// <summary>
    /// マシンの稼働状態
    /// </summary>
    public bool HasActualStatus { get { return hasActualStatus; } }

    /// <summary>
    /// 実稼動状態が正しく取得できているかどうか
    /// </summary>
    public bool HasActualPerf { get { return this.MemoryUsage >= 0; } }
    #endregion

    #region Machine Profile
    /// <summary>
    /// CMDBの値
    /// </summary>
    public Machine Machine { get => machine; set => machine = value; }
    public Guid MachineId { get => machine.Identifier; }
    public string Name { get => machine.Name; }
    public Int32 Capacity { get => machine.Capacity; }
    public Int32 Priority { get; set; }
    #endregion

    #region Power
    public bool IsActive { get => this.PowerStatus == PowerStatus.On; }
    public bool IsNotActive { get => !(this.IsActive); }
    /// <summary>
    /// Reads the power status stored on the Machine, while IsActive reads the live status copied in
    /// by the constructor or Set; IsInvalidPowerStatus compares these two sources.
    /// </summary>
    public bool IsActiveOnCmdb { get => this.Machine.PowerStatus == PowerStatus.On; }
    public bool IsInvalidPowerStatus {
      get {
        // Without a Machine there is nothing to compare against, so no mismatch is reported.
        if (this.Machine == null) { return false; }
        return this.Machine.PowerStatus != this.PowerStatus;
      }
    }
    #endregion

    #region Packing
    /// <summary>
    /// Packing target?
    /// </summary>
    public bool IsSelected { get => isSelected; set => isSelected = value; }
    public bool IsNotSelected { get => !isSelected; }
    #endregion

    #region Monitor
    public bool IsMaintenance { get => this.Machine.MaintenanceStatus == MaintenanceStatus.Maintenance; }
    public bool IsNotMaintenance { get => !(this.IsMaintenance); }
    public bool IsManaged { get => this.Machine.ManagedStatus == ManagedStatus.Managed; }
    public bool IsNotManaged { get => !(this.IsManaged); }

    public bool IsFaulted {
      get => this.Machine.HardwareStatus == HardwareStatus.FaultFreeze ||
             this.Machine.HardwareStatus == HardwareStatus.Fault;
    }
    public bool IsNotFaulted { get => !(this.IsFaulted); }

    /// <summary>
    /// FTマシン?
    /// </summary>
    public bool IsFT { get => (this.machine.MachineSubType & MachineSubType.FaultTolerant) == MachineSubType.FaultTolerant; }

    /// <summary>
    /// VM起動抑止
    /// </summary>
    public bool RestrainedVmPowerOn {
      // Bit test: true whenever the RestrainedVmPowerOn flag is set in the sub-status, whatever
      // other flags are also set.
      get => (this.machine.ManagedSubStatus & ManagedSubStatus.RestrainedVmPowerOn) == ManagedSubStatus.RestrainedVmPowerOn;
    }
    #endregion

    #region Target
    /// <summary>
    /// 移動先として指定されたマシン?
    /// </summary>
    public bool IsSpecifiedTarget {
      get => isSpecifiedTarget;
      set => isSpecifiedTarget = value;
    }

    /// <summary>
    /// 移動先として自動選択されたマシン?
    /// </summary>
    public bool IsAutoTarget {
      get => isAutoTarget;
      set => isAutoTarget = value;
    }

    /// <summary>
    /// 計算対象マシン?
    /// </summary>
    public bool IsTarget { get => isSpecifiedTarget || isAutoTarget; }
    #endregion

    #region Relation
    /// <summary>
    /// 依存関係の確認結果
    /// </summary>
    public bool Dependency { get => dependency; set => dependency = value; }
    #endregion

    #region Score
    public long Score { get => score; set => score = value; }
    #endregion

    /// <summary>
    /// The lock check runs at most once per instance, on the first read; a later change in the lock
    /// state is not seen by this object. Set's trace log reads this property, so after a non-null
    /// Set the value is already fixed.
    /// </summary>
    virtual public bool IsReserved {
      get {
        if (!reserveChecked) {
          isReserved = CheckReserved();
          reserveChecked = true;
        }
        return isReserved;
      }
    }

    /// <summary>
    /// A machine counts as reserved when this job cannot take the status-operation (Action) lock on it.
    /// </summary>
    protected virtual bool CheckReserved() {
      return
        !ASLockManager.GetInstance().CanLock(ThreadLocal.JobId, this.machine.Identifier,
         ASLockManager.LockAction.Action);
    }

    public bool IsNotReserved { get => !IsReserved; }

    public Int32 MemorySize {
      get => memorySize;
      set => memorySize = value;
    }
    /// <summary>
    /// For a host, SetReservedResources overwrites this with the sum over its active children.
    /// </summary>
    virtual public Int32 ReservedCpuMHz { get; set; }
    virtual public Int32 ReservedMemorySize { get; set; }

    internal MachinePerformance() { }

    /// <summary>
    /// Rejects null with ArgumentException, then seeds one CPU at 0% usage and copies power and OS
    /// status from the Machine. This lets limits that scale by CpuCount work before any live status
    /// arrives.
    /// </summary>
    internal MachinePerformance(Machine machine) {
      if (machine == null) {
        throw new ArgumentException("machine is null");
      }

      this.machine = machine;

      // Host
      this.CpuCount = 1;
      this.CpuUsage = 0;
      this.PowerStatus = machine.PowerStatus;
      this.OperatingSystemStatus = machine.OperatingSystemStatus;
    }

    /// <summary>
    /// A null status is ignored and leaves HasActualStatus false. Otherwise all status fields are
    /// copied first, because ComplementStatus and the trace log both read the copied values.
    /// </summary>
    internal virtual void Set(MachineStatus that) {
      if (that != null) {
        // HostMachinePerformance
        this.CpuCount = that.CpuCount;
        this.CpuUsage = that.CpuUsage;
        // VirtualMachinePerformance
        this.MemoryUsage = that.MemoryUsage;
        // Common
        this.PowerStatus = that.PowerStatus;
        this.OperatingSystemStatus = that.OperatingSystemStatus;
        this.AllowShutdown = that.AllowShutdown;
        this.Master = that.Master;

        // Runs after CpuCount has been copied, because it only acts on a reported count of 0.
        ComplementStatus();

        EngineLogger.Trace1.Log(
          "MachineStatus : {0} cpu={1}%(x{2}) memory={3}/{4} capa={5} power={6} os={7} shutdown={8} master={9} reserved={10} maintenance={11} managed={12} faulted={13} restrained={14}",
          Machine.Name, CpuUsage, CpuCount, MemoryUsage, MemorySize, Machine.Capacity, 
          PowerStatus, OperatingSystemStatus, AllowShutdown, Master,
          IsReserved, IsMaintenance, IsManaged, IsFaulted, RestrainedVmPowerOn);

        hasActualStatus = true;
      }
    }

    /// <summary>
    /// 現在状態として取得したものはこれ以外のものを補う。
    /// </summary>
    protected virtual void ComplementStatus() {
      // Only a reported count of 0 triggers the query. A query exception is logged and swallowed,
      // and any result that is not above zero becomes 1. For example, if the query throws,
      // cpuCount stays 0 and CpuCount is set to 1.
      if (this.CpuCount == 0) {
        int cpuCount = 0;
        using (MyTransaction txn = MyTransaction.Begin()) {
          try {
            cpuCount = txn.GetNumOfCpu(this.machine);
          }
          catch (Exception e) {
            EngineLogger.Trace1.Log(e.Message);
          }
        }
        this.CpuCount = (cpuCount > 0 ? cpuCount : 1);
        // Logs the raw query result, so it can show 0 while CpuCount was set to 1.
        EngineLogger.Trace5.Log("update: machine={0} cpuCount={1}", machine.Name, cpuCount);
      }
    }

    #region Implicit Operator
    /// <summary>
    /// Lets a MachinePerformance be passed wherever a Machine is expected; the conversion yields
    /// the wrapped instance itself.
    /// </summary>
    public static implicit operator Machine(MachinePerformance perf) { return perf.Machine; }
    #endregion
  }

  /// <summary>
  /// ホストの性能情報
  /// </summary>
  public class HostMachinePerformance : MachinePerformance {
    private Manager manager;
    private String path;

    private bool isSource;  // 縮退する場合、ソースになる。
    private bool isDestination;  // 移動先となれるか。

    /// <summary>
    /// SetReservedResources iterates this list to total the hosts' reservations and assigned
    /// memory.
    /// </summary>
    private List<VirtualMachinePerformance> children;
    private List<StoragePerformance> storages;

    private Int32 estimatedCost = 0;    // 計算上のマシンコスト
    private Int32 estimatedUsage = 0;   // 予想される利用率（％）

    // 負の数は、設定値が無効であることを示す。
    private double overCommitRatio = -1;
    /// <summary>
    /// Projected memory; IsMemoryUsageOver compares it with OverCommitRatio times MemorySize.
    /// </summary>
    private Int32 estimatedMemoryUsage = 0;

    // リソース予約
    private Int32 estimatedReservedCpuMHz = 0;
    private Int32 estimatedReservedMemorySize = 0;

    // バランス設定
    [ThreadStatic]
    private static double reservedCpuMax;

    [ThreadStatic]
    private static double reservedMemMax;

    private bool isStarting;

    /// <summary>
    /// The backing fields are ThreadStatic, so a value set on one thread is not seen on another,
    /// where it reads 0. With 0, any positive estimated reservation counts as over.
    /// </summary>
    public static double ReservedCpuMax { get => reservedCpuMax; set => reservedCpuMax = value; }
    public static double ReservedMemMax { get => reservedMemMax; set => reservedMemMax = value; }
    public double OverCommitRatio {
      get => overCommitRatio;
      set {
        const double minOverCommitRatio = 0F;
        const double maxOverCommitRatio = 2F;
        const double invalidOverCommitRatio = -1F;
        // Only values from 0 to 2 inclusive are kept; anything else is stored as -1, which
        // IsMemoryUsageOver treats as over. For example, 2.5 is stored as -1 and 1.5 is kept.
        double ratio = (value > maxOverCommitRatio || value < minOverCommitRatio) ? invalidOverCommitRatio : value;
        EngineLogger.Trace1.Log("OverCommitRatio={0:0.00} (input={1:0.00})", ratio, value);
        overCommitRatio = ratio;
      }
    }

    public Manager Manager { get => manager; set => manager = value; }
    public String Path { get => path; }

    public bool IsSource { get => isSource; set => isSource = value; }
    public bool IsDestination { get => isDestination; set => isDestination = value; }

    // 自ホストに稼動していると認識しているVM
    public List<VirtualMachinePerformance> Children { get => children; }
    // 管理対象ストレージの集合
    public List<StoragePerformance> Storages { get => storages; }
    // Ｃｏｓｔ
    public Int32 EstimatedCost { get => estimatedCost; set => estimatedCost = value; }
    public Int32 EstimatedUsage { get => estimatedUsage; set => estimatedUsage = value; }

    // 正規化した稼動率
    public Int32 NormalizedUsage { get => this.CpuUsage; }

    /// <summary>
    /// Written only by SetCpuMHz; until then it is 0, so TotalCpuMHz is 0 and IsReservedCpuMHzOver
    /// reports over.
    /// </summary>
    public Int32 CpuMHz { get; private set; } //MHz
    /// <summary>
    /// For example, 2400 MHz with 4 CPUs gives 9600 MHz.
    /// </summary>
    public Int32 TotalCpuMHz { get => this.CpuMHz * this.CpuCount; } //MHz
    public Int32 AssignedMemorySize { get; set; }

    public Int32 EstimatedReservedCpuMHz { get => estimatedReservedCpuMHz; set => estimatedReservedCpuMHz = value; }
    public Int32 EstimatedReservedMemorySize { get => estimatedReservedMemorySize; set => estimatedReservedMemorySize = value; }

    public Int32 EstimatedMemoryUsage { get => estimatedMemoryUsage; set => estimatedMemoryUsage = value; }

    public bool IsStarting { get => isStarting; set => isStarting = value; }

    internal HostMachinePerformance(Machine Machine, String path, bool isSource, bool isDestination) : base(Machine) {
      this.path = path;
      this.isSource = isSource;
      this.isDestination = isDestination;

      children = new List<VirtualMachinePerformance>();
      storages = new List<StoragePerformance>();
    }

    /// <summary>
    /// Hosts are checked the same way, with the status-operation (Action) lock.
    /// </summary>
    protected override bool CheckReserved() {
      return
        !ASLockManager.GetInstance().CanLock(ThreadLocal.JobId, this.Machine.Identifier,
         ASLockManager.LockAction.Action);
    }

    /// <summary>
    /// Runs the base copy first, then records whether the host is registered as starting; this
    /// second step is skipped when no Machine is set.
    /// </summary>
    internal override void Set(MachineStatus that) {
      base.Set(that);
      if (Machine != null) {
        isStarting = StartingHostRegistry.Instance.IsRegistered(Machine);
        EngineLogger.Trace1.Log("starting host = {0}", IsStarting);
      }
    }

    // この負荷レベルを超えているか
    public bool IsCapacityOver() {
      // The comparison is strict: a cost equal to Capacity is not over.
      return (estimatedCost > Machine.Capacity);
    }
    // この利用率を超えているか
    public bool IsUsageOver(int max) {
      // max is a per-CPU percentage scaled by CpuCount. For example, max 80 with 4 CPUs is over
      // only when estimatedUsage exceeds 320.
      return (estimatedUsage > (max * CpuCount));
    }
    // メモリ使用量が容量を超えていないか
    public bool IsMemoryUsageOver() {
      // A negative ratio (never set, or rejected by the setter) always counts as over. For
      // example, ratio 1.5 with MemorySize 8192 gives 12288, and a usage of 12000 leaves diff 288,
      // so the host is not over.
      if (OverCommitRatio < 0) {
        return true;
      }
      int overCommitMemorySize = (int)(OverCommitRatio * MemorySize);
      int diff = overCommitMemorySize - EstimatedMemoryUsage;
      return (diff < 0);
    }
    // 予約CPU量が予約最大値を超えていないか。
    public bool IsReservedCpuMHzOver() {
      // A zero or negative total counts as over. For example, 9600 MHz with reservedCpuMax 0.5 is
      // over above 4800 MHz.
      if (this.TotalCpuMHz <= 0) {
        return true;
      }
      return (this.EstimatedReservedCpuMHz > (this.TotalCpuMHz * reservedCpuMax));
    }
    // 予約メモリ量が予約最大値を超えていないか。
    public bool IsReservedMemorySizeOver() {
      // An unknown size (-1) counts as over. For example, 8192 MB with reservedMemMax 0.25 is over
      // above 2048 MB.
      if (MemorySize < 0) {
        return true;
      }
      return (this.EstimatedReservedMemorySize > (this.MemorySize * reservedMemMax));
    }
    // 縮退としてVMをここに移動できるか？
    public bool CanFailover(int cost) {
      // Failover tests cost only, while CanMigrate also tests usage. For example, Capacity 100,
      // estimatedCost 70 and cost 30 is allowed, because 100 <= 100.
      return estimatedCost + cost <= Machine.Capacity;
    }
    // 負荷分散移行としてVMをここに移動できるか？
    public bool CanMigrate(int max, int usage, int cost) {
      return (estimatedUsage + usage <= max * CpuCount) &&
             (estimatedCost + cost <= Machine.Capacity);
    }

    // ストレージを共有しているか？
    public bool HasSameStorage(HostMachinePerformance that) {
      // Returns true on the first of that host's storages which this host also holds; two hosts
      // that both have no storages share none.
      foreach (StoragePerformance sp in that.Storages) {
        if (HasStorage(sp)) {
          return true;
        }
      }
      return false;
    }

    public bool HasStorage(StoragePerformance storage) {
      return HasStorage(storage.DiskPartition);
    }

    public bool HasStorage(DiskPartition dp) {
      return GetStorage(dp) != null;
    }

    public StoragePerformance GetStorage(DiskPartition dp) {
      foreach (StoragePerformance spf in storages) {
        // Matches by partition identifier, not by reference, so separate objects for the same
        // partition match.
        if (spf.DiskPartition.Identifier == dp.Identifier) {
          return spf;
        }
      }
      return null;
    }

    // ストレージ名指定でパフォーマンス情報を取り出す。
    // 見つからなければnullを返す。
    public StoragePerformance GetStorage(string storageName) {
      foreach (StoragePerformance spf in storages) {
        // Uses string ==, which is ordinal and case-sensitive; the first match in list order wins.
        if (spf.Name == storageName) {
          return spf;
        }
      }
      return null;
    }

    /// <summary>
    /// Refreshes CpuMHz first, then sums over active children only, counting an unknown VM memory
    /// size as 0. For example, active VMs with 1000 MHz/2048 MB and 500 MHz/1024 MB plus one
    /// inactive VM give 1500 MHz and 3072 MB.
    /// </summary>
    public void SetReservedResources() {
      this.SetCpuMHz();
      Int32 totalCpuMHz = 0;
      Int32 totalMemorySize = 0;
      Int32 assigned = 0;

      foreach (VirtualMachinePerformance vm in children) {
        // Called on every child before the activity check, so inactive VMs also get their own
        // figures refreshed.
        vm.SetReservedResources();
        if (vm.IsNotActive) {
          continue;
        }
        totalCpuMHz += vm.ReservedCpuMHz;
        totalMemorySize += vm.ReservedMemorySize;
        assigned += (vm.MemorySize < 0) ? 0 : vm.MemorySize;
      }

      ReservedCpuMHz = totalCpuMHz;
      ReservedMemorySize = totalMemorySize;
      AssignedMemorySize = assigned;
      EngineLogger.Trace1.Log("resource: {0} cpu={1}MHz(x{2}), reserved: cpu={3}MHz mem={4}MB assigned:mem={5}MB",
        Name, CpuMHz, CpuCount, ReservedCpuMHz, ReservedMemorySize, AssignedMemorySize);
    }

    public void SetCpuMHz() {
      // Opens a separate transaction on each call.
      using (MyTransaction txn = MyTransaction.Begin()) {
        this.CpuMHz = txn.GetCpuMHz(Machine);
      }
    }

    public Int32 GetCpuIncrementToStartupVM(Int32 vmCost, TargetCpuRange cpuRange) {
      // Integer arithmetic that multiplies before dividing. For example, CapacityFull 100, 4 CPUs,
      // vmCost 50 and Capacity 200 give 100*4*50/200 = 100.
      return cpuRange.CapacityFull * this.CpuCount * vmCost / Capacity;
    }

    public Int32 GetCpuIncrementToStartupVM(VirtualMachinePerformance vm, TargetCpuRange cpuRange) {
      return GetCpuIncrementToStartupVM(vm.Capacity, cpuRange);
    }
  }
}

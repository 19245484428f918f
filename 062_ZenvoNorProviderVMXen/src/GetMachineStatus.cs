/*
 * Collects power, OS, CPU and memory status for a batch of CMDB machines through one Xen API
 * session, producing a dictionary keyed by machine identifier. WorkerImpl reads the overcommit
 * ratio, splits the batch into hosts and VMs, and processes the hosts first, so each VM can reuse
 * its host's stored status through FindVMSStatus. Host statuses that VMs need but that were not
 * requested go to a separate cache that is never exposed. If the pool manager does not answer, the
 * machines instead get fallback statuses from SetStatusInaccessibleMaster. The scope flags decide
 * whether power and OS fields, usage fields, or both are filled, and each machine in either loop
 * advances ProgressPercentage by an equal integer share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using CookComputing.XmlRpc;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    using VM = XenAPI.VM;

    /// <summary> 
    /// 稼動状態を取得クラス
    /// </summary>
    public class GetMachineStatus : XenPowerOperation, IGetMachineStatus
    {
        /// <summary>
        /// MemoryOverCommitRatio取得文字列
        /// </summary>
        private const string MEMORY_OVERCOMMIT_RATIO = "MemoryOverCommitRatio";
        /// <summary>
        /// MemoryOverCommitRatio
        /// </summary>
        private double memoryOverCommitRatio = 1;
        /// <summary>
        /// 対象マシン一覧
        /// </summary>
        private ICollection<Machine> machines;
        /// <summary>
        /// 対象マシンの一覧取得
        /// </summary>
        public ICollection<Machine> Machines { get { return machines; } }
        /// <summary>
        /// MemoryOverCommitRatio
        /// </summary>
        public double MemoryOverCommitRatio { get { return memoryOverCommitRatio; } }
        /// <summary>
        /// VMSの状態取得
        /// </summary>
        private Dictionary<Guid, MachineStatus> VMServerStatus = new Dictionary<Guid, MachineStatus>();
        /// <summary>
        /// 取得状態の取得
        /// </summary>
        private Dictionary<Guid, MachineStatus> machineStatus;
        /// <summary>
        /// Filled by AddMachineStatus with one entry per machine identifier. A machine is left
        /// without an entry if its processing threw, its VM record was null or its host is not in
        /// the CMDB, so callers must expect missing keys.
        /// </summary>
        public Dictionary<Guid, MachineStatus> MachineStatus { get { return machineStatus; } }
        /// <summary>
        /// 契約スタイル
        /// </summary>
        private MachineStatusScope scope;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">管理対象</param>
        /// <param name="scope">契約スタイル</param>
        /// <param name="machines">対象マシン</param>
        public GetMachineStatus(Manager manager, MachineStatusScope scope, ICollection<Machine> machines)
            : base(manager, null, 60000)
        {
            this.machines = machines;
            // Created fresh per instance. AddMachineStatus keeps the first status stored for an
            // identifier, so a machine listed twice keeps its first result.
            machineStatus = new Dictionary<Guid, MachineStatus>();
            this.scope = scope;
        }

        /// <summary>
        /// 工程：稼動状態の取得
        /// </summary>
        protected override void WorkerImpl()
        {
            XenOperation.Debug.Log("GetMachineStatus : start.");
            string retStr = (string)XenOperation.registry.GetRegistryValue(MEMORY_OVERCOMMIT_RATIO, "1.0");
            // TryParse writes 0 into the field when parsing fails, so the explicit reset is
            // needed. With a registry value of "abc" the ratio ends as 1, not 0.
            if (!Double.TryParse(retStr, out memoryOverCommitRatio))
            {
                memoryOverCommitRatio = 1D;
            }

            // VMとVMSを分ける
            List<Machine> vms = new List<Machine>();
            List<Machine> vm = new List<Machine>();
            // IsVM decides the split: hosts go to vms and guests go to vm. The hosts are walked
            // first so that FindVMSStatus finds their results in machineStatus instead of
            // evaluating them again.
            foreach (Machine machine in machines)
            {
                if (IsVM(machine))
                {
                    vm.Add(machine);
                }
                else
                {
                    vms.Add(machine);
                }
            }
            string message = string.Format("VMS count:{0}, VM count:{1}", vms.Count, vm.Count);
            XenOperation.Trace.Log(message);

            // 接続チェック
            if (!XenApiUtilities.IsAlive(Manager, CancelLock))
            {
                // With the manager unreachable, no session is opened and no Xen record is read.
                // Hosts and VMs get fallback statuses instead, and each one still advances
                // progress.
                SetStatusInaccessibleMaster(vms, true);
                SetStatusInaccessibleMaster(vm, false);
                XenOperation.Debug.Log("end.");
                return;
            }

            // DB注意ロック回避のため、現状はUnMangedSessionで実施
            GetUnManagedSession();
            // The timeout is set on the new session before any per-machine call, so every
            // GetRecord and query_data_source below runs under it.
            SessionManager.Instance.SetXenAPITimeout(Session, 20);
            // VMSの状態取得
            GetTargetMachineStatus(vms, true);
            // VMの状態取得
            GetTargetMachineStatus(vm, false);
            // A logout failure is swallowed, so the statuses already gathered are kept and
            // WorkerImpl ends normally.
            try
            {
                Session.logout();
            }
            catch
            {
            }
            XenOperation.Debug.Log("GetMachineStatus : end.");
        }

        /// <summary>
        /// 状態取得ループ処理
        /// </summary>
        /// <param name="machineList">対象リスト</param>
        /// <param name="isVMS">VMSかどうか</param>
        private void GetTargetMachineStatus(List<Machine> machineList, bool isVMS)
        {
            foreach (var machine in machineList)
            {
                // Each machine is isolated: an exception is logged and skipped, which leaves no
                // entry for that machine, and ProgressUp still runs so the loop's share of
                // progress is always added.
                try
                {
                    if (isVMS)
                    {
                        GetHostStatus(machine);
                    }
                    else
                    {
                        GetVMStatus(machine);
                    }
                }
                catch
                {
                    XenOperation.Debug.Log(string.Format("GetStatus failed:{0}", machine.Name));
                }
                ProgressUp();
            }
        }

        /// <summary>
        /// VMの状態取得
        /// </summary>
        /// <param name="machine">対象マシン</param>
        private void GetVMStatus(Machine machine)
        {
            XenOperation.Debug.Log("start.");

            MachineStatus status = new MachineStatus();
            // AllowShutdown starts true for every VM; only the host paths turn it off.
            status.AllowShutdown = true;
            status.Master = false;      // VMはリソースプールのマスタにはなれない

            // 参照取得
            XenRef<VM> vmRef = GetReference<VM>(machine);
            VM vm = XenApiWrapper.GetRecord<VM>(Session, vmRef, CancelLock);
            // A null record ends the method without AddMachineStatus, so this VM gets no entry in
            // MachineStatus.
            if (vm == null)
            {
                XenOperation.Trace.Log("end. vm=null");
                return;
            }

            // The hosting VMS is looked up in the CMDB rather than from Xen. If it is missing, the
            // VM is also left out of the result.
            Machine vmsMachine = DaoUtility.GetVMServer(machine);
            if (vmsMachine == null)
            {
                XenOperation.Trace.Log("end. vms=null in CMDB");
                return;
            }
            // Reuses the host status stored earlier in this run, or computes and caches it once.
            // Its PowerStatus gates the usage figures below.
            MachineStatus vmsStatus = FindVMSStatus(vmsMachine);
            // 既にVMのパワーステータスを求める際にGetVMSStatus済みだが、パフォーマンス向上の目的で重複キャッシュを使用

            XenOperation.Trace.Log(string.Format("VMS Name:{0}, PowerStatus:{1}", vmsMachine.Name, vmsStatus.PowerStatus));

            //稼動情報からVM取得
            VM_metrics vmMetrics = XenApiWrapper.GetRecord<VM_metrics>(Session, vm.metrics, CancelLock);

            // OS状態及びパワーステータス取得
            if ((scope & MachineStatusScope.Hardware) == MachineStatusScope.Hardware)
            {
                // Guest metrics are read only for the Hardware scope. Without that flag this
                // method leaves PowerStatus and OperatingSystemStatus unset.
                VM_guest_metrics vmGuestMetrics = XenApiWrapper.GetRecord<VM_guest_metrics>(Session, vm.guest_metrics, CancelLock);
                // XenApiではPowerStatusの取得はOSの動作状態に左右されないため、
                // VM.power_stateを使用する
                status.PowerStatus = ConvertPowerStatus(vm.power_state);
                // XenApiではGuestMetricsが、キャッシュから削除されずに残っていた場合Pingを
                // 取る事での死活確認できない。
                // そこで今回VMS死活用で取得している状態を参考にVMの状態を判定する実装を行う。
                // まものところ、VMS上で対象VMのVM_guest_metricsが削除されない場合がある。
                // なぜ削除されないかは不明で、再度VM_guest_metricsを取得するのは難しい。
                // そのため、以下で取得するOS状態は正しく取得出来ない場合がある。
                status.OperatingSystemStatus = DecideOperatingSystemStatus(vm.power_state, vmGuestMetrics);
                XenOperation.Trace.Log(string.Format("MachineName:{0}, PowerStatus:{1}, OSStatus:{2}", machine.Name, status.PowerStatus, status.OperatingSystemStatus));
            }

            if ((scope & MachineStatusScope.Software) == MachineStatusScope.Software)
            {
                // 稼動情報から、CPUコア数、動作情報取得
                // vm_matricsは参照が削除されている場合がある
                if ((vmMetrics != null) && (vm.power_state == vm_power_state.Running) && (vmsStatus.PowerStatus == PowerStatus.On))
                {
                    // CpuCount is the vCPU count from the metrics record. The per-vCPU utilisation
                    // values are summed to give the usage figure.
                    status.CpuCount = (int)vmMetrics.VCPUs_number;
                    double cpuUsageSum = 0;
                    foreach (var item in vmMetrics.VCPUs_utilisation.Values)
                    {
						double value = (double)item;
						cpuUsageSum += value;
					}
                    // A zero sum means the metrics carried no utilisation, so each vCPU is queried
                    // as data source cpu0 to cpuN-1. Any failure resets the sum to 0, and CpuUsage
                    // then becomes 0.
                    if (cpuUsageSum == 0)
                    {
                        try
                        {
                            XenOperation.Trace.Log(string.Format("[{0}] Call query_data_source.", vm.name_label));
                            // XenServer 6.0.2以下対応 : query_data_sourceによる性能取得
                            for (int index = 0; index < status.CpuCount; index++)
                            {
                                cpuUsageSum += VM.query_data_source(Session, (string)vmRef, string.Format("cpu{0}", index));
                            }
                        }
                        catch (Exception e)
                        {
                            XenOperation.Trace.Log(string.Format("[{0}] could not get CPU Usage", vm.name_label));
                            cpuUsageSum = 0;
                        }
                    }
                    // A CpuCount of 0 skips the average and leaves CpuUsage unset, which also
                    // avoids dividing by zero.
                    if (status.CpuCount > 0)
                    {
                        // Average per vCPU, scaled by 100 and rounded half up by adding 0.5 before
                        // truncation. Two vCPUs at 0.5 and 0.25 give 0.75*100/2 = 37.5, plus 0.5 =
                        // 38.
                        status.CpuUsage = (int)(cpuUsageSum * 100 / status.CpuCount + 0.5);
                        XenOperation.Trace.Log(string.Format("[{0}] total:{1}%", vm.name_label, status.CpuUsage));
                    }
                    try
                    {
                        // The memory data source is converted from bytes to whole MB. A NaN result
                        // is forced into the catch so that the static maximum is used instead.
                        double memoryUsage = VM.query_data_source(Session, (string)vmRef, "memory");
                        if (double.IsNaN(memoryUsage)) { throw new Exception(); }
                        // Example: 2147483648 bytes / 1048576 = 2048 MB; the cast drops any
                        // fraction.
                        memoryUsage /= (1024 * 1024);
                        status.MemoryUsage = (int)memoryUsage;
                        XenOperation.Trace.Log(string.Format("[{0}] set MemoryUsage query_data_source:{1} MB", vm.name_label, status.MemoryUsage));
                    }
                    catch (Exception e)
                    {
                        // The fallback reports the configured static maximum, not measured use,
                        // converted the same way.
                        long memoryUsage = vm.memory_static_max;
                        memoryUsage /= (1024 * 1024);
                        status.MemoryUsage = (int)memoryUsage;
                        XenOperation.Trace.Log(string.Format("[{0}] set MemoryUsage memory_static_max:{1} MB", vm.name_label, status.MemoryUsage));
                    }

                    // Negative results collapse to -1, the same marker used when the VM or its
                    // host is not running.
                    if (status.MemoryUsage < 0)
                    {
                        status.MemoryUsage = -1;
                    }
                }
                else
                {
                    // 要求仕様に記載があるため
                    XenOperation.Trace.Log(string.Format("[{0}] is PowerStatus.Off", vm.name_label));
                    // Covers a missing metrics record, a VM not in Running, or a host not On.
                    // CpuCount and CpuUsage are not set on this path.
                    status.MemoryUsage = -1;
                }
            }
            // An identifier already present keeps its earlier status.
            AddMachineStatus(machine.Identifier, status);
            XenOperation.Trace.Log("end.");
        }

        /// <summary>
        /// VMSの状態取得
        /// </summary>
        /// <param name="machine">対象マシン</param>
        private void GetHostStatus(Machine machine)
        {
            XenOperation.Debug.Log("start.");

            XenRef<Host> hostRef = GetReference<Host>(machine);
            // Power, OS, master and the initial AllowShutdown come from GetVMSStatus. This method
            // adds the usage figures and the pool-master check.
            MachineStatus status = GetVMSStatus(machine, hostRef);

            // 稼動状態から取得
            Host vms = XenApiWrapper.GetRecord<Host>(Session, hostRef, CancelLock);

            if ((scope & MachineStatusScope.Software) == MachineStatusScope.Software)
            {
                // CPU数、CPU使用率、メモリ使用量取得
                if ((vms != null) && (status.PowerStatus == PowerStatus.On))
                {
                    // 物理CPUのコンシューマ(実体としては物理CPU数)を取得
                    List<Host_cpu> consumers = new List<Host_cpu>();
                    // CpuCount is the number of physical CPU references. With a null list it stays
                    // unset and no CPU records are read.
                    if (vms.host_CPUs != null)
                    {
                        status.CpuCount = vms.host_CPUs.Count;
                        foreach (XenRef<Host_cpu> cpuRef in vms.host_CPUs)
                        {
                            consumers.Add(XenApiWrapper.GetRecord<Host_cpu>(Session, cpuRef, CancelLock));
                        }
                    }

                    // The per-CPU utilisation values are summed and later averaged with the same
                    // rounding as for VMs.
                    double cpuUsageSum = 0;
                    foreach (var item in consumers)
                    {
						cpuUsageSum += item.utilisation;
					}
                    // Cleared only by a failed fallback query; once cleared it blocks the memory
                    // queries as well.
                    bool canGetCpuUsage = true;
                    // A zero sum triggers the per-CPU data source fallback, cpu0 up to CpuCount-1.
                    if (cpuUsageSum == 0)
                    {
                        try
                        {
                            XenOperation.Trace.Log(string.Format("[{0}] Call query_data_source.", vms.name_label));
                            // XenServer 6.0.2以下対応 : query_data_sourceによる性能取得
                            for (int index = 0; index < status.CpuCount; index++)
                            {
                                cpuUsageSum += Host.query_data_source(Session, (string)hostRef, string.Format("cpu{0}", index));
                            }
                        }
                        catch (Exception e)
                        {
                            canGetCpuUsage = false;
                            XenOperation.Trace.Log(string.Format("[{0}] could not get CPU Usage", vms.name_label));
                            cpuUsageSum = 0;
                        }
                    }
                    if (status.CpuCount > 0)
                    {
                        status.CpuUsage = (int)(cpuUsageSum * 100 / status.CpuCount + 0.5);
                        XenOperation.Trace.Log(string.Format("[{0}] total:{1}%", vms.name_label, status.CpuUsage));
                    }

                    if (canGetCpuUsage)
                    {
                        try
                        {
                            long memoryTotalByte = Host_metrics.get_memory_total(Session, (string)vms.metrics);
                            long memoryFreeByte = Host.compute_free_memory(Session, (string)hostRef);
                            // Used memory is total minus free, clamped to 0 when free exceeds
                            // total. For example, 8589934592 total and 2147483648 free give
                            // 6442450944 bytes, / 1048576 = 6144 MB.
                            long memoryByte = ((memoryTotalByte < memoryFreeByte) ? 0 : (memoryTotalByte - memoryFreeByte));
                            memoryByte /= (1024 * 1024);
                            // XenServer 6.0.2はメモリ多量搭載で、COMException発生あり取得出来ないケースあり。
                            status.MemoryUsage = (int)memoryByte;
                            XenOperation.Trace.Log(string.Format("[{0}] SetMemoryUsage:{1} MB  get_memory_total:{2} Bytes  compute_free_memory:{3} Bytes",vms.name_label, status.MemoryUsage, memoryTotalByte, memoryFreeByte));
                            // A negative value after the cast to int is reported as -1.
                            status.MemoryUsage = (status.MemoryUsage < 0) ? -1 : status.MemoryUsage;
                        }
                        catch (Exception e)
                        {
                            XenOperation.Trace.Log(string.Format("[{0}] could not get MemoryUsage", vms.name_label));
                            // Any error from either memory query leaves MemoryUsage at -1.
                            status.MemoryUsage = -1;
                        }
                    }
                    else
                    {
                        XenOperation.Trace.Log(string.Format("[{0}] Memory Usage is not acquired, because CPU Usage cannot be taken.", vms.name_label));
                        status.MemoryUsage = -1;
                    }
                }
                else
                {
                    XenOperation.Trace.Log(string.Format("[{0}] is PowerStatus.Off", (vms != null) ? vms.name_label : machine.Name));
                    // A host that is Off or has no record reports 0 MB, unlike VMs, which report
                    // -1. The CPU fields are left unset.
                    status.MemoryUsage = 0;
                }
            }
            // allow_shutdown取得
            List<XenRef<Pool>> pools = XenApiWrapper.GetAll<Pool>(Session, CancelLock);
            // Checked only when exactly one pool is returned, and regardless of scope. The pool
            // master's opaque reference is compared with this host's. A match can only turn
            // AllowShutdown off, on top of the CMDB master flag already applied in GetVMSStatus.
            if ((pools != null)&&(pools.Count==1))
            {
                Pool pool = XenApiWrapper.GetRecord<Pool>(Session, pools[0], CancelLock);
                if (pool.master.ServerOpaqueRef == hostRef.ServerOpaqueRef)
                {
                    // マスタならシャットダウンが許されない
                    status.AllowShutdown = false;
                }
            }

            // 設定
            AddMachineStatus(machine.Identifier, status);
            XenOperation.Trace.Log("end.");
        }

        /// <summary>
        /// 接続不能なマスタの設定
        /// </summary>
        /// <param name="machineList">対象リスト</param>
        /// <param name="isVMS">VMSかどうか</param>
        private void SetStatusInaccessibleMaster(List<Machine> machineList, bool isVMS)
        {
            foreach (var machine in machineList)
            {
                try
                {
                    // Baseline for an unreachable manager: everything is Off, with no CPU data and
                    // memory at -1. VMs stay shutdown-allowed, while hosts are blocked.
                    MachineStatus status = new MachineStatus();
                    status.CpuCount = 0;
                    status.CpuUsage = 0;
                    status.MemoryUsage = -1;
                    status.PowerStatus = PowerStatus.Off;
                    status.OperatingSystemStatus = OperatingSystemStatus.Off;
                    status.Master = false;
                    status.AllowShutdown = (isVMS) ? false : true;     // VMSのみApplyShutdownを無効にする

                    // VMS固有の処理
                    if (isVMS)
                    {
                        // マスタならば死活確認はせず、マスタの設定
                        bool isMaster = DaoUtility.IsMaster(machine);
                        // A host flagged as master in the CMDB is marked Master and left Off with
                        // no probe. Other hosts are probed through the Manager that GetManager
                        // returns for that machine, and are reported On only if it answers.
                        if (isMaster)
                        {
                            status.Master = true;
                        }
                        else
                        {
                            Manager manager = GetManager(machine);
                            if (XenApiUtilities.IsAlive(manager, CancelLock))
                            {
                                status.PowerStatus = PowerStatus.On;
                                status.OperatingSystemStatus = OperatingSystemStatus.On;
                            }
                        }
                    }
                    AddMachineStatus(machine.Identifier, status);
                }
                catch
                {
                    XenOperation.Debug.Log(string.Format("SetMachienStatus failed:{0}", machine.Name));
                }
                ProgressUp();
            }
        }

        /// <summary>
        /// VMSの状態を取得する
        /// </summary>
        /// <param name="vmsMachine">VMSマシン</param>
        /// <param name="hostRef">VMSのホスト参照</param>
        /// <returns>VMSの状態</returns>
        private MachineStatus GetVMSStatus(Machine vmsMachine, XenRef<Host> hostRef)
        {
            // VMSの状態取得
            MachineStatus status = new MachineStatus();
            // Master status comes from the CMDB. A master never gets AllowShutdown and skips the
            // liveness probe.
            bool isMaster = DaoUtility.IsMaster(vmsMachine);
            status.AllowShutdown = !isMaster;   // マスタならシャットダウンが許されない
            status.Master = isMaster;
            status.OperatingSystemStatus = GetOperatingSystemStatus(hostRef);
            // OS状態がOn→OSのPingが通らない場合はハング判定と処理
            // マスタ状態→パワーステータスは必ずOn
            if (status.OperatingSystemStatus == OperatingSystemStatus.On && !isMaster)
            {
                // A non-master host whose OS status is On is probed through its own manager. If it
                // does not answer, it is downgraded to Off, which then also makes PowerStatus Off.
                Manager manager = GetManager(vmsMachine);
                if (!XenApiUtilities.IsAlive(manager, CancelLock))
                {
                    status.OperatingSystemStatus = OperatingSystemStatus.Off;
                }
            }
            // 正常かどうかで電源状態が決定するので再取得の必要は無し
            status.PowerStatus = (status.OperatingSystemStatus == OperatingSystemStatus.On) ? PowerStatus.On : PowerStatus.Off;
            return status;
        }

        /// <summary>
        /// 100パーセント 割る 台数
        /// </summary>
        private void ProgressUp()
        {
            // Integer share per machine: with 3 machines each call adds 100/3 = 33, so a full run
            // ends at 99. It is called only from loops over subsets of machines, so Count is at
            // least 1 here.
            ProgressPercentage += (100 / machines.Count);
        }

        /// <summary>
        /// 取得状態の設定
        /// </summary>
        /// <param name="machineId">設定先マシンID</param>
        /// <param name="status">設定状態</param>
        private void AddMachineStatus(Guid machineId, MachineStatus status)
        {
            // First status wins; a later one for the same identifier is dropped without notice.
            if (!machineStatus.ContainsKey(machineId))
            {
                machineStatus.Add(machineId, status);
            }
        }

        /// <summary>
        /// VMSの状態取得の設定
        /// </summary>
        /// <param name="machineId">設定先VMSマシンID</param>
        /// <param name="status">設定状態</param>
        private void AddVMServerStatus(Guid machineId, MachineStatus status)
        {
            // Holds host statuses computed on behalf of VMs, with the same first-wins rule. It is
            // not returned to callers.
            if (!VMServerStatus.ContainsKey(machineId))
            {
                VMServerStatus.Add(machineId, status);
            }
        }

        /// <summary>
        /// VMSの状態取得
        /// </summary>
        /// <param name="vmsMachine">VMSマシン</param>
        /// <returns>VMS状態</returns>
        private MachineStatus FindVMSStatus(Machine vmsMachine)
        {
            MachineStatus vmsStatus;
            // Lookup order: hosts processed in this run, then hosts already computed for an
            // earlier VM, then a fresh GetVMSStatus. This way a host's liveness probe is not
            // repeated for every VM on it.
            if (machineStatus.TryGetValue(vmsMachine.Identifier, out vmsStatus))
            {
                return vmsStatus;
            }
            if (VMServerStatus.TryGetValue(vmsMachine.Identifier, out vmsStatus))
            {
                return vmsStatus;
            }
            // The host reference is resolved from the CMDB machine, since no Xen host record is at
            // hand on this path.
            vmsStatus = GetVMSStatus(vmsMachine, GetReference<Host>(vmsMachine));
            AddVMServerStatus(vmsMachine.Identifier, vmsStatus);
            return vmsStatus;
        }
    }
}

/*
 * Collects power/OS and performance status for KVM virtual machine servers (hosts) and their VMs.
 * WorkerImpl first reads the scope flags and overcommit ratio through CheckParams, then groups the
 * machines by host name through CreateList. For each host it opens a connection, builds status
 * entries for the host and its VMs, and records the connections and libvirt domains in connList
 * and domList. When performance is requested, it sleeps and then makes a second pass over the
 * connected hosts to fill CPU count, CPU usage and memory usage. A connection failure gives that
 * host and its VMs dummy stopped statuses. The finally block frees the recorded domains and closes
 * the recorded connections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Collections;
using System.Diagnostics;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
    public class GetMachineStatus : KvmPerformanceOperation, IGetMachineStatus
    {
        /// <summary>
        /// Granite Modules共通のkey文字列
        /// メモリ・オーバーコミット率
        /// </summary>
        private const string KEY_MEMORY_OVERCOMMIT_RATIO = "MemoryOverCommitRatio";
        /// <summary>
        /// メモリ・オーバーコミット率のデフォルト値
        /// </summary>
        private const double defaultMemoryOverCommitRatio = 1.0;

        /// <summary>
        /// Stays 1.0 unless CheckParams reads a nonzero registry value. It is only exposed through
        /// MemoryOverCommitRatio.
        /// </summary>
        private double memoryOverCommitRatio = defaultMemoryOverCommitRatio;
        private ICollection<Machine> machines;
        /// <summary>
        /// Result map keyed by machine Identifier. When a key is written twice, the later status
        /// replaces the earlier one.
        /// </summary>
        private Dictionary<Guid, MachineStatus> machineStatus;
        private MachineStatusScope scope;
        private bool isPowerRequested;
        private bool isPerformanceRequested;
        /// <summary>
        /// Keyed by host name. Connections opened in the first pass are reused in the performance
        /// pass and closed in the finally block of WorkerImpl.
        /// </summary>
        private Dictionary<string, KvmConnection> connList = new Dictionary<string, KvmConnection>();
        /// <summary>
        /// Domains found by CreateVirtualMachineStatus, keyed by VM identifier.
        /// UpdateVirtualMachineStatus reads them back, and the finally block of WorkerImpl frees
        /// them.
        /// </summary>
        private Dictionary<Guid, LibvirtDomain> domList = new Dictionary<Guid, LibvirtDomain>();

        public ICollection<Machine> Machines { get { return machines; } }
        public Dictionary<Guid, MachineStatus> MachineStatus { get { return machineStatus; } }
        /// <summary>
        /// メモリ・オーバーコミット率を取得する
        /// </summary>
        public double MemoryOverCommitRatio
        {
            get{ return memoryOverCommitRatio; }
        }

        /// <summary>
        /// スコープを取得する。
        /// </summary>
        public MachineStatusScope Scope
        {
            // システムプロビジョニングからの制御値が全部(Power+Performance)であったとしても、スコープでどちらを要求しているかコントロールする。
            get { return scope; }
        }

        /// <summary>
        /// Only stores its arguments; the registry and the scope flags are evaluated when
        /// WorkerImpl runs.
        /// </summary>
        public GetMachineStatus(Manager manager, MachineStatusScope scope, ICollection<Machine> machines)
            : base(manager)
        {
            this.machines = machines;
            this.scope = scope;
            this.machineStatus = new Dictionary<Guid, MachineStatus>();
        }

        protected override void WorkerImpl()
        {
            // Must run first, because it sets isPowerRequested and isPerformanceRequested, which
            // every status builder below reads.
            CheckParams();
            var ml = CreateList();
            try
            {
                // 仮想マシンサーバごとに処理
                foreach (var ms in ml)
                {
                    // VM Server情報取得
                    var host = DaoUtility.GetHostManagerByName(ms.Key);

                    try
                    {
                        // VM Server接続
                        Connection = ConnectionManager.Instance.GetConnection(host);
                        // Loads the node data on the connection before any status is built from
                        // it.
                        Connection.UpdateNode(
                            RequiredNodeInfo.Name
                            | RequiredNodeInfo.Uuid
                            | RequiredNodeInfo.NodeInfo
                            | RequiredNodeInfo.Version
                            | RequiredNodeInfo.Stats);
                        // Registered before any status work, so the finally block closes the
                        // connection even if a later step throws. CreateList gives each host name
                        // once, so this Add sees each key only once.
                        connList.Add(host.HostName, Connection);

                        // VM Server情報取得
                        if (machines.Any(x => x.Identifier.Equals(host.InstalledMachineId)))
                        {
                            machineStatus[host.InstalledMachineId] = CreateHostMachineStatus(host);
                        }

                        // VM情報取得
                        ms.Value.ForEach(x => { machineStatus[x.Identifier] = CreateVirtualMachineStatus(x); });

                        // Cleared without closing, because the connection stays open in connList
                        // for the performance pass.
                        Connection = null;
                    }
                    catch (LibvirtConnectionException e)
                    {
                        // フォールバック処理
                        Debug.Log("Failed to connect to {0}. {1}", host.HostName, e.Message);

                        if (Connection != null)
                        {
                            Connection.Close();
                            Connection = null;
                        }

                        // VM Server情報
                        if (machines.Any(x => x.Identifier.Equals(host.InstalledMachineId)))
                        {
                            // The host fallback passes false, so its performance default memory is
                            // 0; VMs pass true and get -1.
                            machineStatus[host.InstalledMachineId] = CreateDummyMachineStatus(false);
                        }

                        // VM情報
                        ms.Value.ForEach(x => { machineStatus[x.Identifier] = CreateDummyMachineStatus(true); });
                    }
                }

                // The second pass runs only for performance scope, and Sleep separates it from the
                // first pass.
                if (isPerformanceRequested)
                {
                    Sleep();

                    // 仮想マシンサーバごとに処理
                    foreach (var ms in ml)
                    {
                        // VM Server情報取得
                        var host = DaoUtility.GetHostManagerByName(ms.Key);
                        // Hosts whose connection failed in the first pass are skipped and keep
                        // their dummy statuses.
                        if (connList.ContainsKey(host.HostName))
                        {
                            // A failure on one host is logged and the loop moves on to the next
                            // host, which leaves the first host's performance defaults in place.
                            try
                            {
                                // VM Server接続
                                Connection = connList[host.HostName];
                                Connection.UpdateNode(RequiredNodeInfo.MachineStatus);

                                // VM Server情報
                                if (machineStatus.ContainsKey(host.InstalledMachineId))
                                {
                                    TraceAll.Log("VM Server:{0}", host.HostName);
                                    UpdateHostMachineStatus(machineStatus[host.InstalledMachineId]);
                                }

                                // VM情報
                                ms.Value.ForEach(x => { UpdateVirtualMachineStatus(x, machineStatus[x.Identifier]); });
                            }
                            catch (LibvirtConnectionException e)
                            {
                                Debug.Log("Failed to connect to {0}. {1}", host.HostName, e.Message);
                            }
                            catch (Exception e)
                            {
                                Debug.Log("Failed to obtain perf. {0} {1}", host.HostName, e.Message);
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs on both success and failure, releasing whatever the loops recorded.
                Connection = null;

                // 例外が発生した場合、始末しきれないオブジェクトが存在する可能性がある
                // ここで念のためきれいにしておく
                foreach (var d in domList.Values)
                {
                    if (d != null)
                    {
                        d.Free();
                    }
                }
                foreach (var c in connList.Values)
                {
                    if (c != null)
                    {
                        c.Close();
                    }
                }
            }
        }

        /// <summary>
        /// パラメータチェック
        /// </summary>
        private void CheckParams()
        {
            // A result of 0 is treated as unset and keeps 1.0; a value of 1.5, for example, makes
            // the ratio 1.5.
            double ratio = GetRegistryDouble(KEY_MEMORY_OVERCOMMIT_RATIO);
            if (ratio != 0)
            {
                Debug.Log("MemoryOvercommitRatio: {0}", ratio);
                memoryOverCommitRatio = ratio;
            }

            TraceAll.Log("Scope:{0}", this.scope);

            // 電源状態(及びOS状態)が必要かどうか
            if ((scope & MachineStatusScope.Power) == MachineStatusScope.Power)
            {
                isPowerRequested = true;
            }

            // パフォーマンス情報が必要かどうか
            if ((scope & MachineStatusScope.Performance) == MachineStatusScope.Performance)
            {
                isPerformanceRequested = true;
            }
        }

        /// <summary>
        /// VM Serverに属するVMのリストを作成
        /// </summary>
        private Dictionary<string, List<Machine>> CreateList()
        {
            Dictionary<string, List<Machine>> ml = new Dictionary<string, List<Machine>>();

            // VM Serverを列挙(提供VM Serverのみ稼動状態情報取得する)
            foreach (var h in machines.Where(x => IsVMServer(x)).Select(y => DaoUtility.GetHostManagerByHost(y)))
            {
                if (!ml.ContainsKey(h.HostName))
                {
                    ml.Add(h.HostName, new List<Machine>());
                }
            }

            // VM Server上のVMを列挙
            foreach (var vm in machines.Where(x => IsVM(x)))
            {
                // A VM's host gets a key even when the host machine itself was not requested, so
                // that host is still connected.
                var h = DaoUtility.GetHostManagerByVM(vm);
                if (!ml.ContainsKey(h.HostName))
                {
                    ml.Add(h.HostName, new List<Machine>());
                }
                // A VM identifier that appears more than once is listed only once under its host.
                if (!ml[h.HostName].Any(x => x.Identifier.Equals(vm.Identifier)))
                {
                    ml[h.HostName].Add(vm);
                }
            }

            return ml;
        }

        /// <summary>
        /// VM情報作成
        /// </summary>
        /// <returns>VM情報</returns>
        private MachineStatus CreateVirtualMachineStatus(Machine machine)
        {
            LibvirtDomain dom = null;

            try
            {
                // VM取得
                RequiredDomainInfo flags = RequiredDomainInfo.DomainInfo;
                if (isPowerRequested)
                {
                    flags |= RequiredDomainInfo.OperatingSystem;
                }
                if (isPerformanceRequested)
                {
                    flags |= RequiredDomainInfo.Vcpus;
                }
                dom = SearchVM(machine, flags);
                // Recorded so the finally block of WorkerImpl frees the domain; on success it is
                // not freed here.
                this.domList.Add(machine.Identifier, dom);
            }
            catch (Exception e)
            {
                Warning.Log("Failed to obtain vm information. {0}", e);
                if (dom != null)
                {
                    dom.Free();
                }
                // A VM that cannot be found or loaded is reported as a dummy Off/Stopped VM, and
                // the rest of the operation continues.
                return CreateDummyMachineStatus(true);
            }

            MachineStatus ms = new MachineStatus();

            if (isPowerRequested)
            {
                ms.PowerStatus = dom.PowerStatus;
                ms.OperatingSystemStatus = dom.OperatingSystemStatus;
                ms.AllowShutdown = true;
                ms.Master = true;
            }
            // Performance defaults are later overwritten by UpdateVirtualMachineStatus for VMs
            // whose host connected.
            SetPerfDefault(ms, true);

            if (isPowerRequested)
            {
                TraceAll.Log("VM:{0}", machine.Name);
            }

            return ms;
        }

        /// <summary>
        /// VM情報を更新
        /// </summary>
        /// <param name="machine">マシン情報</param>
        private void UpdateVirtualMachineStatus(Machine machine, MachineStatus ms)
        {
            TraceAll.Log("VM:{0}", machine.Name);

            LibvirtDomain dom;
            // VMs whose lookup failed have no domain in domList and keep their defaults.
            if (!domList.TryGetValue(machine.Identifier, out dom))
            {
                return;
            }

            try
            {
                // A failed refresh is only logged, and the CPU count below then uses data loaded
                // earlier.
                dom.Update(RequiredDomainInfo.Vcpus);
            }
            catch (Exception e)
            {
                Debug.Log("Failed to updated. {0}", e.Message);
            }

            ms.CpuCount = dom.CpuNum;
            // Usage is filled only for powered-on VMs; for any other VM, MemoryUsage keeps the -1
            // set by SetPerfDefault.
            if (dom.PowerStatus == PowerStatus.On)
            {
                // The cast applies before the division: a Memory of 2097152 gives 2048.
                ms.MemoryUsage = (int)dom.Memory / 1024;

                float percent = dom.GetCpuUsage();
                // A NaN result becomes 0; any other value is truncated, so 37.9 becomes 37.
                ms.CpuUsage = (float.IsNaN(percent)) ?
                    0 : (int)percent;
            }

            return;
        }

        /// <summary>
        /// VM Server情報作成
        /// </summary>
        /// <param name="HostManager">VM Serverの管理情報</param>
        /// <returns>VM Server情報</returns>
        private MachineStatus CreateHostMachineStatus(Manager HostManager)
        {
            MachineStatus ms = new MachineStatus();

            // The host is reported On in every scope, while OS status and the shutdown/master
            // flags are set only under power scope.
            ms.PowerStatus = PowerStatus.On;
            if (isPowerRequested)
            {
                ms.OperatingSystemStatus = OperatingSystemStatus.Running;
                ms.AllowShutdown = true;
                ms.Master = true;
            }
            SetPerfDefault(ms, false);

            if (isPowerRequested)
            {
                TraceAll.Log("VM Server:{0}", HostManager.HostName);
            }

            return ms;
        }

        /// <summary>
        /// VM Server情報を更新
        /// </summary>
        private void UpdateHostMachineStatus(MachineStatus ms)
        {
            // Reads the node of the current Connection, so WorkerImpl must assign the host's
            // connection before calling this method.
            ms.CpuCount = (int)Connection.Node.CpuNum;
            ulong v;
            // Only the returned percentage is used; the out value is ignored.
            float percent = Connection.Node.GetMemoryUsage(out v);
            ms.MemoryUsage = (float.IsNaN(percent)) ?
                0 : (int)percent;

            percent = Connection.Node.GetCpuUsage();
            ms.CpuUsage = (float.IsNaN(percent)) ?
                0 : (int)percent;
        }

        /// <summary>
        /// ダミー情報作成
        /// </summary>
        /// <param name="isVM">VM情報の場合、true</param>
        /// <returns>ダミー情報</returns>
        private MachineStatus CreateDummyMachineStatus(bool isVM)
        {
            MachineStatus ms = new MachineStatus();

            // Under performance-only scope, the dummy holds just the performance defaults.
            if (isPowerRequested)
            {
                ms.PowerStatus = PowerStatus.Off;
                ms.OperatingSystemStatus = OperatingSystemStatus.Stopped;
                ms.AllowShutdown = true;
                ms.Master = true;
            }
            SetPerfDefault(ms, isVM);

            return ms;
        }

        /// <summary>
        /// 性能情報デフォルト設定
        /// </summary>
        /// <param name="ms">設定対象の稼動状態情報</param>
        /// <param name="isVM">VM情報の場合、true</param>
        private void SetPerfDefault(MachineStatus ms, bool isVM)
        {
            // These defaults are written only under performance scope; VMs get MemoryUsage -1 and
            // hosts get 0.
            if (isPerformanceRequested)
            {
                ms.CpuCount = 0;
                ms.CpuUsage = 0;
                if (isVM)
                {
                    ms.MemoryUsage = -1;
                }
                else
                {
                    ms.MemoryUsage = 0;
                }
            }
        }

        /// <summary>
        /// Because of ConditionalAttribute, calls to this method are omitted from builds where
        /// DEBUG is not defined.
        /// </summary>
        [Conditional("DEBUG")]
        private void DebugOutputPower(MachineStatus ms)
        {
            TraceAll.Log("PowerStatus {0}", ms.PowerStatus);
            TraceAll.Log("OperatingSystemStatus {0}", ms.OperatingSystemStatus);
            TraceAll.Log("AllowShutdown {0}", ms.AllowShutdown);
            TraceAll.Log("Master {0}", ms.Master);
            TraceAll.Log("----------");
        }

        [Conditional("DEBUG")]
        private void DebugOutputPerf(MachineStatus ms)
        {
            TraceAll.Log("CpuCount {0}", ms.CpuCount);
            TraceAll.Log("CpuUsage {0}", ms.CpuUsage);
            TraceAll.Log("MemoryUsage {0}", ms.MemoryUsage);
            TraceAll.Log("----------");
        }
    }
}

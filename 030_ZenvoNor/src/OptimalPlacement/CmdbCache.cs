/*
 * Keeps per-run lookups of placement data, such as a machine's running group, a host's datacenter,
 * a group's hosts and a group's target CPU range, in dictionaries keyed by identifier. These
 * dictionaries are filled through the base GetValue, with a delegate that queries the database in
 * its own MyTransaction. It also turns engine registry settings into host overhead figures.
 * SetupHostEstimation uses these to fill a HostMachinePerformance's estimates, which
 * CalculateCpuScore and CalculateMemoryScore then read. Fetching a VmsGroup's or datacenter's
 * hosts also pre-fills the reverse machine-to-group or host-to-datacenter map.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    public class CmdbCache : CmdbCacheBase
    {
        /// <summary>
        /// ホストマシンのパフォーマンスを評価する際に、VMが消費するメモリ量をどのように算出するか
        /// 0:ホストマシンに割り当てられたメモリ量を基準にする。
        /// 1:VMに割り当てられたメモリ量、VMのテンプレートのメモリ量、ハードウェア割当量を参考にして独自計算する。
        /// </summary>
        int hostMemoryUsageMode = -1;
        /// <summary>
        /// Registry key read once, while the field still holds its -1 sentinel; when the key is
        /// absent, hostUsageMode (0) is used.
        /// </summary>
        private const string keyHostMemoryUsageMode = "HostMemoryUsageMode";

        private int HostMemoryUsageMode
        {
            get
            {
                if (hostMemoryUsageMode < 0)
                {
                    hostMemoryUsageMode = EngineRegistry.GetValue<int>(keyHostMemoryUsageMode, hostUsageMode);
                    Trace1.Log("hostMemoryUsageMode={0}", hostMemoryUsageMode);
                }
                return hostMemoryUsageMode;
            }
        }

        private const int hostUsageMode = 0;
        private const int vmSizeMode = 1;

        /// <summary>
        /// True only for mode 1; any other stored value behaves like mode 0 in SetupHostEstimation.
        /// </summary>
        public bool UseVMSizeAsHostMemoryUsage
        {
            get { return HostMemoryUsageMode == vmSizeMode; }
        }

        /// <summary>
        /// ホストマシンのパフォーマンスを評価する際に、使用済みの物理CPU性能の中で、Hyper-Vが消費するであろう物理CPU性能を占める割合
        /// </summary>
        double hostSystemCpuRatio = -1;
        private const string keyHostSystemCpuRatio = "HostSystemCpuRatio";
        /// <summary>
        /// Loaded lazily through the -1 sentinel; falls back to 0.05 when the stored value is
        /// missing, unparsable or outside 0 to 1.
        /// </summary>
        public double HostSystemCpuRatio
        {
            get
            {
                if (hostSystemCpuRatio < 0)
                {
                    hostSystemCpuRatio = GetRatioValueFromRegistry(keyHostSystemCpuRatio, 0.05, "0.05");
                    Trace1.Log("hostSystemCpuRatio={0}", hostSystemCpuRatio);
                }
                return hostSystemCpuRatio;
            }
        }

        /// <summary>
        /// ホストマシンのパフォーマンスを評価する際に、全メモリ容量の中で、Hyper-Vが消費するであろうメモリ容量を占める割合
        /// </summary>
        double hostSystemMemoryRatio = -1;
        private const string keyHostSystemMemoryRatio = "HostSystemMemoryRatio";
        /// <summary>
        /// Same lazy load as HostSystemCpuRatio, with 0.1 as the fallback.
        /// </summary>
        public double HostSystemMemoryRatio
        {
            get
            {
                if (hostSystemMemoryRatio < 0)
                {
                    hostSystemMemoryRatio = GetRatioValueFromRegistry(keyHostSystemMemoryRatio, 0.1, "0.1");
                    Trace1.Log("hostSystemMemoryRatio={0}", hostSystemMemoryRatio);
                }
                return hostSystemMemoryRatio;
            }
        }

        /// <summary>
        /// The value is read as a string and parsed here, so a malformed entry is caught and
        /// replaced by defaultValue instead of failing. For example, "1.5" and "-0.2" both yield
        /// defaultValue, while "0" and "1" are accepted.
        /// </summary>
        private double GetRatioValueFromRegistry(string key, double defaultValue, string defaultValueString)
        {
            try
            {
                double value = double.Parse(EngineRegistry.GetValue<string>(key, defaultValueString));
                return (value >= 0 && value <= 1) ? value : defaultValue; // 1以下、0以上から外れている場合は無効値
            }
            catch
            {
                return defaultValue;
            }
        }

        Dictionary<Guid, ServerGroup> machineToGroup = new Dictionary<Guid, ServerGroup>();
        Dictionary<Guid, PhysicalGroup> hostToDatacenter = new Dictionary<Guid, PhysicalGroup>();
        Dictionary<Guid, Machine[]> vmsGroupToHosts = new Dictionary<Guid, Machine[]>();
        Dictionary<Guid, Machine[]> datacenterToHosts = new Dictionary<Guid, Machine[]>();
        Dictionary<Guid, TargetCpuRange> vmsGroupToCpuRange = new Dictionary<Guid, TargetCpuRange>();

        /// <summary>
        /// Always sets EstimatedCost and both cost outputs from HostReservation. When costOnly is
        /// true, the CPU and memory estimates on host are left untouched.
        /// </summary>
        public void SetupHostEstimation(HostMachinePerformance host, bool costOnly, out int costActiveOrMaintenance, out int costActiveOrRunning)
        {
            int cost, resCpu, resMemory, resMemoryUsage;
            HostReservation.Instance.GetTotalCostAndResources(host.Manager, costOnly,
                out cost, out costActiveOrMaintenance, out costActiveOrRunning,
                out resCpu, out resMemory, out resMemoryUsage);
            host.EstimatedCost = cost;

            if (costOnly)
            {
                return;
            }

            host.SetCpuMHz();
            host.EstimatedUsage += HostReservation.Instance.GetReservedCpu(host.Manager);
            // In mode 1 the current memory usage is replaced, not added to: it becomes host system
            // memory plus the reserved usage. In mode 0 the reserved memory is added to the
            // existing estimate.
            host.EstimatedMemoryUsage = UseVMSizeAsHostMemoryUsage
                ? GetHostSystemMemory(host) + resMemoryUsage
                : host.EstimatedMemoryUsage + HostReservation.Instance.GetReservedMemory(host.Manager);
            host.EstimatedReservedCpuMHz = GetHostSystemCpu(host) + resCpu;
            host.EstimatedReservedMemorySize = GetHostSystemMemory(host) + resMemory;
        }

        /// <summary>
        /// For callers that need only the estimates; the two cost outputs are discarded.
        /// </summary>
        public void SetupHostEstimation(HostMachinePerformance host, bool costOnly)
        {
            int dummy1, dummy2;
            SetupHostEstimation(host, costOnly, out dummy1, out dummy2);
        }

        /// <summary>
        /// Rounded up. For example, 10000 MHz × 0.05 gives 500.
        /// </summary>
        private int GetHostSystemCpu(HostMachinePerformance host)
        {
            return (int)Math.Ceiling(host.TotalCpuMHz * HostSystemCpuRatio);
        }

        /// <summary>
        /// Rounded up. For example, 8192 × 0.1 = 819.2 gives 820.
        /// </summary>
        private int GetHostSystemMemory(HostMachinePerformance host)
        {
            return (int)Math.Ceiling(host.MemorySize * HostSystemMemoryRatio);
        }

        /// <summary>
        /// Scores a host's CPU headroom between 0 and maxScore. A reservation shortage is
        /// subtracted directly from maxScore (100 − 30 = 70; a shortage of 150 gives 0). Otherwise
        /// the usage after getCpuIncrement is compared with the range of the host's running group,
        /// scaled by CpuCount.
        /// </summary>
        public long CalculateCpuScore(HostMachinePerformance host, long cpuReservShortage, Func<TargetCpuRange, int> getCpuIncrement, long maxScore)
        {
            if (cpuReservShortage > 0)
            {
                return maxScore <= cpuReservShortage ? 0 : maxScore - cpuReservShortage;
            }

            TargetCpuRange range = GetTargetCpuRange(host);
            long hypotheticalUsage = ((long)host.EstimatedUsage) + getCpuIncrement(range);
            if (hypotheticalUsage < range.Middle * host.CpuCount)
            {
                // 目標値よりも低ければ最大点をつける
                return maxScore;
            }
            else
            {
                // 目標値を超えている場合
                // 差を最大点から引いて、差がスコアより大きければ、0点、
                // そうでなければ、点数をつける
                long value = ((range.Max * host.CpuCount) - hypotheticalUsage) + ((maxScore - 1) / 2);
                if (value <= maxScore)
                {
                    return value <= 0 ? 0 : value;
                }
                else
                {
                    // 最大点を超えた場合は、最大点
                    return maxScore;
                }
            }
        }

        /// <summary>
        /// A reservation shortage is subtracted from maxScore, as in CalculateCpuScore. A negative
        /// OverCommitRatio or MemorySize scores 0.
        /// </summary>
        public long CalculateMemoryScore(HostMachinePerformance host, long memoryReservShortage, Func<int> getMemoryIncrement, long maxScore)
        {
            if (memoryReservShortage > 0)
            {
                return maxScore <= memoryReservShortage ? 0 : maxScore - memoryReservShortage;
            }

            if (host.OverCommitRatio < 0 || host.MemorySize < 0)
            {
                return 0;
            }

            // Usage beyond the overcommit allowance. For example, 6000 + 2000 − (int)(8000 × 1.0)
            // = 0 gives maxScore. With a ratio of 0.5 the result is 4000, which scores 0 when
            // maxScore is 1000 and 1000 when maxScore is 5000.
            long overCommitUsage = (long)host.EstimatedMemoryUsage +
                getMemoryIncrement() - (int)(host.MemorySize * host.OverCommitRatio);

            if (overCommitUsage <= 0)
            {
                // オーバーコミット分が空いていたら満点を返す
                return maxScore;
            }
            else
            {
                // オーバーコミット分を超えて消費しても問題のない容量と合致していれば0点
                return maxScore <= overCommitUsage ? 0: maxScore - overCommitUsage;
            }
        }

        /// <summary>
        /// A null machine returns null without touching the map.
        /// </summary>
        protected ServerGroup GetRunningGroup(Machine machine)
        {
            if (machine == null)
            {
                return null;
            }

            return GetValue(machineToGroup, machine.Identifier, () => RetrieveRunningGroup(machine));
        }

        private ServerGroup RetrieveRunningGroup(Machine machine)
        {
            using (MyTransaction txn = MyTransaction.Begin())
            {
                ServerGroup gp = txn.GetRunningGroup(machine);
                if (gp == null)
                {
                    return null;
                }
                Trace1.Log("{0} : {1}({2})", machine.Name, gp.Name, gp.Type);
                return gp;
            }
        }

        /// <summary>
        /// Existing entries are kept, so the first group registered for a machine stays as its
        /// answer.
        /// </summary>
        private void RegisterRunningGroup(ServerGroup group, ICollection<Machine> machines)
        {
            foreach (var machine in machines)
            {
                if (!machineToGroup.ContainsKey(machine.Identifier))
                {
                    machineToGroup[machine.Identifier] = group;
                    Trace1.Log("{0} : {1}({2})", machine.Name, group.Name, group.Type);
                }
            }
        }

        public PhysicalGroup GetDatacenter(Machine host)
        {
            if (host == null)
            {
                return null;
            }

            return GetValue(hostToDatacenter, host.Identifier, () => RetrieveDatacenter(host));
        }

        private PhysicalGroup RetrieveDatacenter(Machine host)
        {
            using (MyTransaction txn = MyTransaction.Begin())
            {
                PhysicalGroup dc = txn.GetPhysicalGroupWithVMServer(host);
                if (dc == null)
                {
                    return null;
                }
                Trace1.Log("{0} : datacenter={1}", host.Name, dc.Name);
                return dc;
            }
        }

        /// <summary>
        /// As in RegisterRunningGroup, the first datacenter recorded for a host is kept.
        /// </summary>
        private void RegisterDatacenter(PhysicalGroup datacenter, ICollection<Machine> hosts)
        {
            foreach(var host in hosts)
            {
                if (!hostToDatacenter.ContainsKey(host.Identifier))
                {
                    hostToDatacenter[host.Identifier] = datacenter;
                    Trace1.Log("{0} : datacenter={1}", host.Name, datacenter.Name);
                }
            }
        }

        public Machine[] GetHosts(ServerGroup vmsGroup)
        {
            if (vmsGroup == null)
            {
                return null;
            }

            return GetValue(vmsGroupToHosts, vmsGroup.Identifier, () => RetrieveHosts(vmsGroup));
        }

        /// <summary>
        /// Only a VmsGroup-type group is recorded as its hosts' running group. Other group types
        /// just return their machines.
        /// </summary>
        private Machine[] RetrieveHosts(ServerGroup vmsGroup)
        {
            using (MyTransaction txn = MyTransaction.Begin())
            {
                var hosts = txn.GetMachines(vmsGroup);
                if (vmsGroup.Type == ServerGroupType.VmsGroup)
                {
                    RegisterRunningGroup(vmsGroup, hosts);
                }
                return hosts;
            }
        }

        /// <summary>
        /// Matches by Identifier. A null group or a group with no hosts gives false.
        /// </summary>
        public bool Contains(ServerGroup vmsGroup, Machine vmServer)
        {
            var hosts = GetHosts(vmsGroup);
            if (hosts == null || hosts.Length <= 0)
            {
                return false;
            }

            foreach(var item in hosts)
            {
                if (item.Identifier == vmServer.Identifier)
                {
                    return true;
                }
            }
            return false;
        }

        public Machine[] GetHosts(PhysicalGroup datacenter)
        {
            if (datacenter == null)
            {
                return null;
            }

            return GetValue(datacenterToHosts, datacenter.Identifier, () => RetrieveHosts(datacenter));
        }

        /// <summary>
        /// Every fetched host is recorded against this datacenter.
        /// </summary>
        private Machine[] RetrieveHosts(PhysicalGroup datacenter)
        {
            using (MyTransaction txn = MyTransaction.Begin())
            {
                var hosts = txn.GetMachines(datacenter);
                RegisterDatacenter(datacenter, hosts);
                return hosts;
            }
        }

        /// <summary>
        /// A null group, for example a host that has no running group, gets TargetCpuRange.Default.
        /// Otherwise the range is built from the group and kept under its identifier.
        /// </summary>
        public TargetCpuRange GetTargetCpuRange(ServerGroup vmsGroup)
        {
            if (vmsGroup == null)
            {
                return TargetCpuRange.Default;
            }

            return GetValue(vmsGroupToCpuRange, vmsGroup.Identifier, () => new TargetCpuRange(vmsGroup));
        }

        public TargetCpuRange GetTargetCpuRange(HostMachinePerformance host)
        {
            return GetTargetCpuRange(GetRunningGroup((Machine)host));
        }

        public TargetCpuRange GetTargetCpuRange(Machine host)
        {
            return GetTargetCpuRange(GetRunningGroup(host));
        }
    }
}

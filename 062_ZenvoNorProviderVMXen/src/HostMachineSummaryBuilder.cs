/*
 * Builds the machine summary for a Xen physical host. The constructor caches the host record, its
 * metrics and one CPU record from the factory. The overrides read those cached records to fill in
 * IP addresses, basic info, physical CPU, memory and storage. GetQuickStatsImpl also makes live
 * XenAPI calls at the time it runs: one per-CPU data-source query per CPU, plus a free-memory
 * query. GetVirtualCpuImpl returns null because a host has no virtual CPU figure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Diagnostics;

using ZenvoNor.Provider;
using ZenvoNor.Model;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    class HostMachineSummaryBuilder : MachineSummaryBuilder
    {
        /// <summary>
        /// The host record whose name_label, other_config, host_CPUs and opaque_ref supply the
        /// name, boot time, CPU count and data-source queries.
        /// </summary>
        private XenAPI.Host host;
        /// <summary>
        /// The metrics record may be null; GetMemoryImpl and GetQuickStatsImpl check for that
        /// before reading memory_total or live.
        /// </summary>
        private XenAPI.Host_metrics host_metrics;

        // ホストは物理CPU情報を取得する
        private XenAPI.Host_cpu host_cpu;

        public HostMachineSummaryBuilder(Session session, XenApiFactory factory, Machine machine,
                                         MachineSummaryScope scope, XenAPI.Host host)
            : base(session, factory, machine, scope)
        {
            this.host = host;

            this.host_metrics = Factory.HostMetrics.GetApi(host);
            // Only one CPU record is kept, so its speed and family stand for every CPU in
            // host_CPUs; when it is null, GetPhysicalCpuImpl and GetQuickStatsImpl return null.
            this.host_cpu = Factory.HostCpu.GetOnlyOneApiByHost(host);
        }

        protected override IPAddress[] GetIPAddressesImpl()
        {
            // Addresses are kept in two lists so that the final array lists every entry of the
            // ipv4 list before those of the ipv6 list.
            List<IPAddress> ipv4 = new List<IPAddress>();
            List<IPAddress> ipv6 = new List<IPAddress>();

            // PIF : Physical Interface
            List<XenAPI.PIF> pifs = Factory.PIF.GetApiList(host);
            foreach (XenAPI.PIF pif in pifs)
            {
                if (pif == null)
                {
                    continue;
                }

                IPAddress address;
                // Interfaces whose IP field is empty or not a parsable address are skipped rather
                // than failing the whole list.
                if (IPAddress.TryParse(pif.IP, out address) == false)
                {
                    continue;
                }
                SetIpAddress(address, ipv4, ipv6);
            }
            ipv4.AddRange(ipv6);

            return ipv4.ToArray();
        }

        protected override MachineBasic GetMachineBasicImpl()
        {
            MachineBasic info = new MachineBasic();
            info.PowerStatus = Mapper.GetPowerStatus(host_metrics);
            info.OperatingSystemStatus = Mapper.GetOperatingSystemStatus(host_metrics);
            info.Name = host.name_label;

            // boot_time は other_config から取得する
            info.BootTime = DateTime.MinValue;
            // BootTime stays DateTime.MinValue when the key is absent or its value does not parse.
            if (host.other_config.ContainsKey(Converter.HOST_OTHER_CONFIG_KEY_BOOT_TIME))
            {
                string timeString = host.other_config[Converter.HOST_OTHER_CONFIG_KEY_BOOT_TIME];
                // "1294792292."のような末尾が"."になっている場合は無視する
                timeString = timeString.TrimEnd(new char[] { '.' });

                Int64 sec = 0;
                // Only trailing dots are trimmed, so "1294792292." becomes 1294792292 seconds
                // after the Unix epoch in UTC, while "1294792292.5" still fails TryParse and
                // leaves MinValue.
                if (Int64.TryParse(timeString, out sec))
                {
                    DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    info.BootTime = time.AddSeconds(sec);
                }
            }

            // GetUpTime is given info only after BootTime has been set, so this call must stay
            // after the boot-time block.
            info.Uptime = GetUpTime(info);

            return info;
        }

        protected override PhysicalProcessor GetPhysicalCpuImpl()
        {
            // A missing CPU record gives no processor object at all rather than one with partial
            // values.
            if (host_cpu == null)
            {
                return (null);
            }

            // The thread count and the logical-processor count are both the number of host_CPUs
            // entries, and MaxClockSpeed is the single cached CPU's speed.
            return new PhysicalProcessor()
            {
                NumThreads = host.host_CPUs.Count,
                NumLogicalProcessors = host.host_CPUs.Count,
                MaxClockSpeed = (int)host_cpu.speed,
                Family = host_cpu.family.ToString(),
                CurrentClockSpeed = 0,   // ゲスト OS で確認する項目のため、ここは 0 とする
                NumSockets = 0,       // ゲスト OS で確認する項目のため、ここは 0 とする
                NumCores = 0,          // ゲスト OS で確認する項目のため、ここは 0 とする
            };
        }

        protected override HardwareResource GetMemoryImpl()
        {
            HardwareResource info = new HardwareResource();
            if (host_metrics != null)
            {
                // memory_total is in bytes and integer division yields MB, e.g. 17179869184 / 1024
                // / 1024 = 16384.
                info.VirtualQuantity = (int)(host_metrics.memory_total / 1024 / 1024);
            }
            // A host has no separate limit, so Limit mirrors the total.
            info.Limit = info.VirtualQuantity;
            return info;

        }

        protected override Model.Storage[] GetStoragesImpl()
        {
            List<Model.Storage> infoList = new List<Model.Storage>();
            // Each SR from GetApiListOnlyDisk becomes one Storage entry; size and utilisation in
            // bytes become whole MB, with any fraction dropped by integer division.
            List<XenAPI.SR> srs = Factory.SR.GetApiListOnlyDisk(host);
            foreach (XenAPI.SR sr in srs)
            {
                if (sr == null)
                {
                    continue;
                }

                Model.Storage info = new Model.Storage();
                info.Name = sr.name_label;

                info.DiskType = DiskType.SR;
                info.Size = (int)(sr.physical_size / 1024 / 1024);
                info.Usage = (int)(sr.physical_utilisation / 1024 / 1024);
                infoList.Add(info);
            }

            return infoList.ToArray();
        }

        protected override QuickStats GetQuickStatsImpl()
        {
            QuickStats info = null;

            // No stats are produced for a host without metrics or one whose metrics report it is
            // not live.
            if ((host_metrics == null) || (host_metrics.live == false))
            {
                return (info);
            }

            if (host_cpu == null)
            {
                return (info);
            }

            info = new QuickStats();
            info.GetTime = DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Utc);

            // CPU
            // host.cpu_avg では不正確な値が帰ってくるときがあるため、独自に計算する
            info.CpuUsage = FormatReturnValue(GetHostCpuUsage(host));
            // CpuUsage is the percentage averaged over all host CPUs, from GetHostCpuUsage.
            info.CpuUsageTarget = CpuUsageTarget.Host;

            // プロビジョニングでは Mhz 単位でホストの CPU 使用量の制限値を参照しているため
            // cpu_host_%（割合%）ではなく、利用Mhz（cpu_host）を格納する

            // System.CPU.BusyMHz
            info.CpuUsageMHz = (host.host_CPUs.Count * host_cpu.speed) * info.CpuUsage / 100;

            // Memory
            double memoryTotal = host_metrics.memory_total;
            // Free memory is fetched from the server at call time, unlike memory_total, which
            // comes from the cached metrics record.
            double memoryFree = Host.compute_free_memory(base.Session, host.opaque_ref);
            // Usage is clamped to 0 when reported free memory is not below the total.
            double memoryUsage = memoryTotal > memoryFree ? memoryTotal - memoryFree : 0;

            // System.Memory.PhysicalUsagePercent
            info.MemoryUsage = (memoryTotal != 0) ? FormatReturnValue(memoryUsage * 100 / memoryTotal) : float.NaN;

            // System.Memory.PhysicalUsageMegabytes
            info.MemoryUsageMB = (float)(memoryUsage / 1024 / 1024);

            return info;
        }

        protected override HardwareResource GetVirtualCpuImpl()
        {
            return null;
        }

        /// <summary>
        /// Queries one named host data source and returns NaN when XenAPI raises a Failure, which
        /// is logged, or when IsValidQueryDataValue rejects the value.
        /// </summary>
        private double HostQueryDataSource(XenAPI.Host host, string dataSource)
        {
            double ret = 0;
            try
            {
                ret = Host.query_data_source(Session, host.opaque_ref, dataSource);
            }
            catch (Failure fail)
            {
                string errorMsg = XenApiUtilities.CreateErrorMessage(fail);
                Logger.Error.Log(string.Format("Failure has occurred. -> Host:[{0}] data-source:{1} massage:{2}", host.name_label, dataSource, errorMsg));
                return (double.NaN);
            }

            if (IsValidQueryDataValue(ret) == false)
            {
                return (double.NaN);
            }

            return (ret);
        }

        /// <summary>
        /// Sums the cpu0 through cpuN-1 data sources and scales the sum to an average percentage.
        /// For example, two CPUs reading 0.2 and 0.6 sum to 0.8, giving 0.8 * 100 / 2 = 40. Any
        /// invalid reading or Failure makes the whole result NaN. With no host_CPUs, 0 / 0 in
        /// double arithmetic also gives NaN.
        /// </summary>
        private double GetHostCpuUsage(XenAPI.Host host)
        {
            double cpuUsage = 0;
            try
            {
                for (int i = 0; i < host.host_CPUs.Count; i++)
                {
                    double onecpu = Host.query_data_source(Session, host.opaque_ref, string.Format("cpu{0}", i));
                    if (IsValidQueryDataValue(onecpu) == false)
                    {
                        return (double.NaN);
                    }
                    cpuUsage += onecpu;
                }
            }
            catch (Failure)
            {
                Logger.Debug.Log(string.Format("[{0}] could not get CPU Usage", host.name_label));
                return (double.NaN);
            }

            if (IsValidQueryDataValue(cpuUsage) == false)
            {
                return (double.NaN);
            }
            return (cpuUsage * 100) / host.host_CPUs.Count;
        }
    }
}

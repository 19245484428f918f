/*
 * Builds the machine summary for a Xen virtual machine. The constructor caches the VM's guest
 * metrics and metrics. IP addresses come from the guest metrics' network map, basic info from the
 * power state and start_time, and memory and vCPU figures from Converter parts. Storage is found
 * by walking each disk VBD to its VDI and SR. GetQuickStatsImpl queries per-vCPU and memory data
 * sources of a running VM, combined with the resident host's CPU speed and total memory.
 * GetPhysicalCpuImpl deliberately returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using XenAPI;

using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.Xen
{
    class VirtualMachineSummaryBuilder : MachineSummaryBuilder
    {
        private XenAPI.VM target;
        private XenAPI.VM_metrics vm_metrics;
        /// <summary>
        /// Null when the guest is not running; every reader checks for that before use.
        /// </summary>
        private XenAPI.VM_guest_metrics vm_guest_metrics;

        public VirtualMachineSummaryBuilder(Session session, XenApiFactory factory, Machine machine,
                                            MachineSummaryScope scope, XenAPI.VM target)
            : base(session, factory, machine, scope)
        {
            this.target = target;
            vm_guest_metrics = Factory.VMGuestMetrics.GetApi(target);
            vm_metrics = Factory.VMMetrics.GetApi(target);
        }

        protected override IPAddress[] GetIPAddressesImpl()
        {
            List<IPAddress> ipv4 = new List<IPAddress>();
            List<IPAddress> ipv6 = new List<IPAddress>();

            // ゲストOSが起動していない場合は、VMのメトリックスが取得できない
            if (vm_guest_metrics == null ||
                vm_guest_metrics.networks == null ||
                vm_guest_metrics.networks.Count == 0)
            {
                return (ipv4.ToArray());
            }

            // 使用しているネットワーク数分ループする
            foreach (string key in vm_guest_metrics.networks.Keys)
            {
                // Entries with an empty address, or one that does not parse, are skipped
                // individually.
                if (string.IsNullOrEmpty(vm_guest_metrics.networks[key]))
                {
                    continue;
                }

                IPAddress vmIp;
                if (IPAddress.TryParse(vm_guest_metrics.networks[key], out vmIp) == false)
                {
                    continue;
                }

                SetIpAddress(vmIp, ipv4, ipv6);

            } // end of foreach

            // The combined array lists every entry of the ipv4 list before those of the ipv6 list.
            ipv4.AddRange(ipv6);

            return (ipv4.ToArray());
        }

        protected override MachineBasic GetMachineBasicImpl()
        {
            MachineBasic info = new MachineBasic();
            info.Name = target.name_label;
            info.PowerStatus = Mapper.GetPowerStatus(target.power_state);
            info.OperatingSystemStatus = Mapper.GetOperatingSystemStatus(target, vm_guest_metrics);
            info.BootTime = DateTime.MinValue;
            if (vm_metrics != null)
            {
                // start_time is relabelled as UTC without conversion; without metrics, BootTime
                // stays DateTime.MinValue.
                info.BootTime = DateTime.SpecifyKind(vm_metrics.start_time, DateTimeKind.Utc);
            }
            info.Uptime = GetUpTime(info);
            return info;
        }

        protected override HardwareResource GetMemoryImpl()
        {
            HardwareResource info = new HardwareResource();
            Parts parts = Converter.ToPartsMemory(target);
            info.VirtualQuantity = parts.Quantity;
            // The VM's memory limit is taken to equal its configured quantity.
            info.Limit = info.VirtualQuantity;
            return info;
        }

        protected override HardwareResource GetVirtualCpuImpl()
        {
            HardwareResource info = new HardwareResource();
            Parts parts = Converter.ToPartsCpu(target);
            info.VirtualQuantity = parts.Quantity;
            // int.Parse throws if ShareValue is null or not an integer, so a bad share value fails
            // the whole call.
            info.Weight = int.Parse(parts.ShareValue);
            return info;
        }

        protected override QuickStats GetQuickStatsImpl()
        {
            QuickStats info = null;

            // Power Off の場合は情報を取得しない
            if (target.power_state != XenAPI.vm_power_state.Running)
            {
                return (info);
            }

            // The host is looked up from resident_on; without it there is no CPU speed or host
            // memory, so no stats are returned.
            XenAPI.Host host = Factory.Host.GetApi(target.resident_on);
            if (host == null)
            {
                return (info);
            }

            XenAPI.Host_cpu host_cpu = Factory.HostCpu.GetOnlyOneApiByHost(host);
            if (host_cpu == null)
            {
                // Unlike a missing host, a missing host CPU record is treated as an error and
                // thrown as OperationException.
                throw new OperationException(string.Format(Resources.XEN_LOG_API_NOT_FOUND, "host_cpu"));
            }

            // XenServer 5.6 の場合、ゲストメトリクスに情報を取得できる。
            // XenAPI 1.1 を使用している場合にそこから情報を取得してしまい
            // VM の整合性が失われるため VM を再取得して取得していいかどうか
            // チェックする。XenSever 6.0以降の場合は、必要ない。（Updateも使用しない）
            if (Factory.Host.IsAboveHostVersion(host, (new Version("5.6.0"))) == false)
            {
                // The re-fetched record replaces the target field, so every later call on this
                // builder uses it; a VM with no allowed operations yields no stats.
                XenAPI.VM vm = Factory.VM.GetApi(target.uuid);
                if (vm == null)
                {
                    Logger.Error.Log(string.Format(Resources.XEN_LOG_NOT_FOUND_VM, Machine.Name));
                    return (info);
                }
                target = vm;

                if (target.allowed_operations.Count == 0)
                {
                    return (info);
                }
            }

            info = new QuickStats();
            info.GetTime = DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Utc);

            // CPU
            // QueryRRD で取得した情報より統計情報を作成するため、
            // (cpu0 + cpu1 + ・・・ + cpu[VCPU数-1]) / VCPU数 で取得する。
            info.CpuUsageTarget = CpuUsageTarget.VM;
            info.CpuUsage = FormatReturnValue(GetVMCpuUsage(target));
            // MHz is the single host CPU's speed scaled by the percentage, e.g. 2400 * 50 / 100 =
            // 1200.
            info.CpuUsageMHz = (host_cpu.speed) * info.CpuUsage / 100;

            // Memory
            double memoryFree = VMQueryDataSource(target, "memory");
            // KB が単位のためバイトに変換する
            double memoryInternalFree = VMQueryDataSource(target, "memory_internal_free") * 1024;

            // Usage is NaN unless the "memory" reading exceeds the converted internal free value;
            // NaN from either query also fails the comparison and gives NaN.
            double memoryUsage = memoryFree > memoryInternalFree ? memoryFree - memoryInternalFree : double.NaN;

            long hostMemoryTotal = Host_metrics.get_memory_total(base.Session, host.metrics);

            // System.Memory.PhysicalUsagePercent
            info.MemoryUsage = (memoryFree != 0) ? FormatReturnValue((memoryUsage / memoryFree) * 100) : float.NaN;

            // System.Memory.PhysicalUsageMegabytes
            // メガバイト単位
            info.MemoryUsageMB = (float)(memoryUsage / 1024 / 1024);

            // System.Memory.HostPhysicalUsagePercent
            info.HostMemoryUsage = (hostMemoryTotal != 0) ? FormatReturnValue((memoryFree / hostMemoryTotal) * 100) : float.NaN;

            // System.Memory.HostPhysicalUsageMegabytes
            info.HostMemoryUsageMB = (float)(memoryFree / 1024 / 1024);
            return info;
        }

        /// <summary>
        /// Averages the cpu0 through cpu[n-1] data sources over the VCPUs_number from the cached
        /// metrics. For example, 4 vCPUs reading 0.1, 0.3, 0.5 and 0.1 sum to 1.0, giving 25. It
        /// returns 0, not NaN, when metrics are missing. It returns NaN on any invalid reading or
        /// Failure, and when the vCPU count is 0 (0 / 0).
        /// </summary>
        private double GetVMCpuUsage(XenAPI.VM vm)
        {
            if (vm_metrics == null)
            {
                return 0;
            }

            int vcpus = (int)vm_metrics.VCPUs_number;

            double cpuUsage = 0;
            try
            {
                for (int i = 0; i < vcpus; i++)
                {
                    double onecpu = XenAPI.VM.query_data_source(Session, vm.opaque_ref, string.Format("cpu{0}", i));
                    if (IsValidQueryDataValue(onecpu) == false)
                    {
                        return (double.NaN);
                    }
                    cpuUsage += onecpu;
                }
            }
            catch (XenAPI.Failure)
            {
                Logger.TraceAll.Log(string.Format("[{0}] could not get CPU Usage", vm.name_label));
                return (double.NaN);
            }

            if (IsValidQueryDataValue(cpuUsage) == false)
            {
                return (double.NaN);
            }
            return (cpuUsage * 100) / vcpus;

        }

        /// <summary>
        /// Queries one named VM data source and returns NaN when a Failure is raised, which is
        /// logged, or when the value fails IsValidQueryDataValue.
        /// </summary>
        private double VMQueryDataSource(XenAPI.VM vm, string dataSource)
        {
            double ret = 0;
            try
            {
                ret = XenAPI.VM.query_data_source(Session, vm.opaque_ref, dataSource);
            }
            catch (XenAPI.Failure fail)
            {
                string errorMsg = XenApiUtilities.CreateErrorMessage(fail);
                Logger.Error.Log(string.Format("Failure has occurred. -> VM:[{0}] data-source:{1} massage:{2}", vm.name_label, dataSource, errorMsg));
                return (double.NaN);
            }

            if (IsValidQueryDataValue(ret) == false)
            {
                return (double.NaN);
            }

            return (ret);
        }

        protected override Model.Storage[] GetStoragesImpl()
        {
            List<Model.Storage> infoList = new List<Model.Storage>();
            // Each disk VBD is followed to its VDI and then its SR; if any link is missing, that
            // disk is skipped rather than reported partially.
            List<XenAPI.VBD> vbds = Factory.VBD.GetApiListOnlyDisk(target);

            foreach (XenAPI.VBD vbd in vbds)
            {
                if (vbd == null)
                {
                    continue;
                }

                XenAPI.VDI vdi = Factory.VDI.GetApi(vbd);
                if (vdi == null)
                {
                    continue;
                }

                XenAPI.SR sr = Factory.SR.GetApi(vdi.SR);
                if (sr == null)
                {
                    continue;
                }

                Model.Storage info = new Model.Storage();
                // The SR name in brackets plus the VDI uuid keeps the names distinct when several
                // disks share an SR.
                info.Name = string.Format("[{0}] {1}", sr.name_label, vdi.uuid);
                info.Size = (int)(vdi.virtual_size / 1024 / 1024);
                // physical_utilisation is divided as an integer before the float cast, so usage is
                // whole MB.
                info.Usage = (float)(vdi.physical_utilisation / 1024 / 1024);
                info.Location = sr.name_label;
                // VHDの情報を取得してしまうとロードが高くなるため、XAPIで取得できる情報のみを使用する
                info.DiskType = Mapper.GetDiskType(vdi, vbd, sr, vbds.Count, Factory.VDI);
                infoList.Add(info);
            }

            return (infoList.ToArray());
        }

        protected override PhysicalProcessor GetPhysicalCpuImpl()
        {
            // 仮想マシンで物理CPU情報を取得しようとすると、取得する情報が仮想CPU情報となる可能性が高く
            // 間違っている情報を表示する可能性があるのでなしとする。
            return (null);
        }
    }
}

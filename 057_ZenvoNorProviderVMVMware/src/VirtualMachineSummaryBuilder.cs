/*
 * Builds the summary of a virtual machine from a VirtualMachine object and, for quick stats, its
 * HostSystem. ScanVirtualMachines, ScanHostSystems and ScanSnapshots share objects through a
 * ManagedObjectPack and must run before the getters; GetQuickStatsImpl in particular uses the host
 * that ScanHostSystems sets. Each Get*Impl method checks its scope flag and then maps guest NICs,
 * state, memory and CPU allocation, quick stats and VMDK disk partitions onto model types. Delta
 * disks are merged into one entry per volume.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenvoNor;
using ZenvoNor.Model;
using System.Security.Cryptography;
using System.Net.Sockets;
using VimApi;
using System.Net;

namespace ZenvoNor.Provider.VM.VMware{
    internal class VirtualMachineSummaryBuilder : MachineSummaryBuilder{

        private VirtualMachine vm;
        /// <summary>
        /// Set only by ScanHostSystems, and only when standard quick stats are in scope.
        /// GetQuickStatsImpl dereferences it for a powered-on VM.
        /// </summary>
        private HostSystem host;

        internal override ManagedEntity Self{
            get { return vm; }
        }

        internal VirtualMachineSummaryBuilder(ZenvoNor.Model.Machine targetMachine, MachineSummaryScopeUtils scope, VirtualMachine vm)
            : base(targetMachine, scope){
            this.vm = vm;
        }

        /// <summary>
        /// Each guest NIC may list several addresses. Strings that do not parse are skipped, and
        /// entries that SetIPAddress puts in linkLocalAddress are appended last.
        /// </summary>
        protected override IPAddress[] GetIPAddressesImpl(){
            if (Scope.IsIPAddress == false){
                return null;
            }

            VimApi.GuestNicInfo[] guestNicInfos = vm.NicInfo;
            if (guestNicInfos == null || guestNicInfos.Length == 0){
                return null;
            }
            List<IPAddress> ipAddresses      = new List<IPAddress>();
            List<IPAddress> linkLocalAddress = new List<IPAddress>();
            foreach (VimApi.GuestNicInfo guestNicInfo in guestNicInfos){
                if (guestNicInfo.ipAddress == null || guestNicInfo.ipAddress.Length == 0){
                    continue;
                }
                foreach (string ip in guestNicInfo.ipAddress){
                    IPAddress ipObj = null;
                    if (IPAddress.TryParse(ip, out ipObj)){
                        SetIPAddress(ipObj, ipAddresses, linkLocalAddress);
                    }
                }
            }
            ipAddresses.AddRange(linkLocalAddress);
            return ipAddresses.ToArray();
        }

        protected override MachineBasic GetMachineBasicImpl(){
            if (Scope.IsMachineBasic == false){
                return null;
            }

            MachineBasic machineBasic         = new MachineBasic();
                             machineBasic.BootTime                    = vm.BootTime.ToUniversalTime();
                             machineBasic.Name                        = vm.Name;
                             // The FQDN comes from the guest host name. OS status combines power
                             // state, guest state and tools status, while power status uses the
                             // power state alone.
                             machineBasic.FullyQualifiedDomainName    = vm.HostName;
                             machineBasic.OperatingSystemStatus       = VMwareVirtualMachine.ConvertOSS(vm.PowerState, vm.GuestState, vm.ToolsStatus);
                             machineBasic.PowerStatus                 = VMwareVirtualMachine.ConvertPS(vm.PowerState);
                             machineBasic.Uptime                      = GetUpTime(machineBasic);
            return machineBasic;
        }

        protected override HardwareResource GetMemoryImpl(){
            if (Scope.IsMachineResource == false){
                return null;
            }

            VMwareMemory vmwareMemory = VMwareMemory.Convert(vm);
            HardwareResource memory   = new HardwareResource();
                             memory.Limit              = vmwareMemory.Model.Limit;
                             memory.Reservation        = vmwareMemory.Model.Reservation;
                             memory.VirtualQuantity    = vmwareMemory.Model.Quantity;
                             // ShareValue is parsed with int.Parse, which throws if it is not an
                             // integer string.
                             memory.Weight             = int.Parse(vmwareMemory.Model.ShareValue);
            return memory;
        }

        protected override PhysicalProcessor GetPhysicalCpuImpl(){
            return null;
        }

        protected override QuickStats GetQuickStatsImpl(){
            if (Scope.IsQuickStatsStandard == false){
                return null;
            }
			VimApi.VirtualMachineQuickStats vir_quick_stats = vm.QuickStats;

            QuickStats quickStats = new QuickStats();
                       quickStats.GetTime = DateTime.UtcNow;
            // A VM that is not powered on, or one without quick stats, gets a result that carries
            // only GetTime.
            if (vm.PowerState != VimApi.VirtualMachinePowerState.poweredOn){
                return quickStats;
            }
            if (vir_quick_stats == null){
                return quickStats;
            }

                       // ゲスト向けリソースの CPU 使用率の取得 ( % )
                       if (!vm.Conn.ValidateManagerVersion40Under(vm.Conn.ServiceContent.about)) {
                           quickStats.CpuUsage = Round100(vir_quick_stats.overallCpuDemand * 100 / (host.HardwareSummary.cpuMhz * vm.CPU));
                           quickStats.CpuUsageMHz = (float)vir_quick_stats.overallCpuDemand;
                           quickStats.CpuUsageTarget = CpuUsageTarget.HostCpuDemand;
                       }else{
                           quickStats.CpuUsage = Round100(vir_quick_stats.overallCpuUsage * 100 / (host.HardwareSummary.cpuMhz * vm.CPU));
                           quickStats.CpuUsageMHz = (float)vir_quick_stats.overallCpuUsage;
                           quickStats.CpuUsageTarget = CpuUsageTarget.HostCpuRequest;
                       }

                       // ホスト向けリソースの CPU 使用率の取得 ( % )
                       quickStats.HostCpuUsage = Round100(ConvertFloat(vir_quick_stats.overallCpuUsage * 100) / (host.HardwareSummary.cpuMhz * host.HardwareSummary.numCpuCores));
                       quickStats.HostCpuUsageMHz = ConvertFloat(vir_quick_stats.overallCpuUsage);

                       // ホスト向けリソースのメモリ使用率の取得 ( % )
                       quickStats.HostMemoryUsage = Round100(ConvertFloat(vir_quick_stats.hostMemoryUsage * 100) / (ConvertFloat(host.HardwareSummary.memorySize) / (1024 * 1024)));
                       quickStats.HostMemoryUsageMB = ConvertFloat(vir_quick_stats.hostMemoryUsage);

                       // ゲスト向けリソースのメモリ使用率の取得 ( % )
                       quickStats.MemoryUsage = Round100(ConvertFloat(vir_quick_stats.guestMemoryUsage * 100) / vm.Memory);
                       quickStats.MemoryUsageMB = ConvertFloat(vir_quick_stats.guestMemoryUsage);

                       if (Scope.IsQuickStatsAdvanced == false){
                           return quickStats;
                       }

                       PerformanceInformationPoint[] performanceInfo = null;
                       // As on the host, only the first sample point of each query is used, and an
                       // empty result leaves the rate unset.
                       performanceInfo = vm.GetPerformaceInformation(PerformanceManagerUtils.DiskUsageSpec);
                       if (performanceInfo != null && performanceInfo.Length > 0){
                           quickStats.DiskTransferRate = ConvertFloat(performanceInfo[0].Value);
                       }

                       performanceInfo = vm.GetPerformaceInformation(PerformanceManagerUtils.NetUsageSpec);
                       if (performanceInfo != null && performanceInfo.Length > 0){
                           quickStats.NetworkTransferRate = ConvertFloat(performanceInfo[0].Value);
                       }
                       return quickStats;
        }

        protected override ZenvoNor.Model.Storage[] GetStoragesImpl(){
            if (Scope.IsStorage == false){
                return null;
            }

            // The chain runs from HBAs to disk controllers to volumes. Volumes are grouped into
            // VMDK partitions by volume number, then collapsed so that each base disk appears by
            // name and all delta partitions of a volume become a single ".delta" entry.
            VMwareHba[] hba = VMwareHba.Convert(vm, null);
            if (hba.Length == 0){
                return null;
            }
            List<ZenvoNor.Model.Storage> list = new List<ZenvoNor.Model.Storage>();
            foreach(VMwareHba h in hba){
                VMwareDiskController diskController = h.DiskController as VMwareDiskController;
                // Controllers that are not VMwareDiskController, or that have no volumes,
                // contribute nothing.
                if (diskController == null || diskController.DiskVolumeCollection == null || diskController.DiskVolumeCollection.Count == 0){
                    continue;
                }
                List<DiskVolumeStructure> volumeCol  = new List<DiskVolumeStructure>(diskController.DiskVolumeCollection);
                Dictionary<string, Dictionary<bool, List<DiskPartition>>> partitionDic = GetPatitionDictByVolumeNumber(volumeCol);
                Dictionary<string, DiskPartition> partitionDic2 = GetPartitionByType(partitionDic);
                foreach (KeyValuePair<string, DiskPartition> p in partitionDic2){
                    ZenvoNor.Model.Storage storage = new ZenvoNor.Model.Storage();
                    storage.DiskType    |= p.Value.Type;
                    storage.Location     = GetVmdkLocation(p.Value.Name);
                    storage.Name         = p.Value.Name;
                    storage.Size         = p.Value.Size;
                    storage.Usage        = (float)p.Value.Usage;
                    list.Add(storage);
                }
            }
            return list.ToArray();
        }

        protected override HardwareResource GetVirtualCpuImpl(){
            if (Scope.IsMachineResource == false){
                return null;
            }

            // Only the first converted CPU element is used, and its ShareValue is parsed with
            // int.Parse.
            VMwareCpu vmwareCpu = VMwareCpu.Convert(vm)[0];
            HardwareResource cpu = new HardwareResource();
                             cpu.Limit              = vmwareCpu.Model.Limit;
                             cpu.Reservation        = vmwareCpu.Model.Reservation;
                             cpu.VirtualQuantity    = vmwareCpu.Model.Quantity;
                             cpu.Weight             = int.Parse(vmwareCpu.Model.ShareValue);
            return cpu;
        }


        /// <summary>
        /// Deduplicates VMs across builders: an existing pack instance for the same reference
        /// replaces this one; otherwise this VM is registered.
        /// </summary>
        internal override void ScanVirtualMachines(ManagedObjectPack pack){
            if (vm.Self == null){
                return;
            }
            if (pack.Contains(vm.Self)){
                vm = (VirtualMachine)pack.Get(vm.Self);
                return;
            }
            pack.Add(vm);
        }

        /// <summary>
        /// The host is needed only for quick stats. Reusing the pack's instance lets VMs on the
        /// same host share one HostSystem object; otherwise a new one is created on the VM's
        /// connection and added.
        /// </summary>
        internal override void ScanHostSystems(ManagedObjectPack pack){
            if (Scope.IsQuickStatsStandard == false){
                return;
            }
            if (vm.Host == null){
                return;
            }
            if (pack.Contains(vm.Host)){
                host = (HostSystem)pack.Get(vm.Host);
                return;
            }
            host = new HostSystem(vm.Conn, vm.Host);
            pack.Add(host);
        }

        internal override void ScanDatastores(ManagedObjectPack pack){
        }

        /// <summary>
        /// Not an override. It is skipped unless storage is in scope, matching
        /// GetSnapshotPropertiesParam.
        /// </summary>
        internal void ScanSnapshots(ManagedObjectPack pack){
            if (Scope.IsStorage == false){
                return;
            }
            vm.SetVirtualMachineSnapshot(pack);
        }

        #region private method

        /// <summary>
        /// Only VMDK volumes whose partition has a non-empty name are kept. The outer key is the
        /// volume number as a string, and the inner key tells whether the partition's Type includes
        /// the Delta flag. For example, volume 0 with a base disk and two deltas gives
        /// dic["0"][false] = [base] and dic["0"][true] = [d1, d2].
        /// </summary>
        private Dictionary<string, Dictionary<bool, List<DiskPartition>>> GetPatitionDictByVolumeNumber(List<DiskVolumeStructure> volumeCol){
            Dictionary<string, Dictionary<bool, List<DiskPartition>>> dic = new Dictionary<string, Dictionary<bool, List<DiskPartition>>>();
            if (volumeCol == null || volumeCol.Count == 0){
                return dic;
            }
            foreach (DiskVolumeStructure volume in volumeCol){
                if (volume.Model.Type == DiskVolumeType.VMDK){
                    DiskPartitionStructure partition = volume.DiskPartition;
                    if (partition != null && partition.Model != null && string.IsNullOrEmpty(partition.Model.Name) == false){
                        string key  = volume.Model.Number.ToString();
                        bool delta  = (partition.Model.Type & DiskType.Delta) == DiskType.Delta ? true : false;
                        // The three branches make sure that both the inner dictionary and the list
                        // exist before the partition is added.
                        if (dic.ContainsKey(key) && dic[key].ContainsKey(delta)){
                            dic[key][delta].Add(partition.Model);
                        }else if (dic.ContainsKey(key)){
                            dic[key][delta] = new List<DiskPartition>();
                            dic[key][delta].Add(partition.Model);
                        }else{
                            dic[key] = new Dictionary<bool, List<DiskPartition>>();
                            dic[key][delta] = new List<DiskPartition>();
                            dic[key][delta].Add(partition.Model);
                        }
                    }
                }
            }
            return dic;
        }

        /// <summary>
        /// Returns partitions keyed by name. Base partitions are stored as they are, and a later
        /// one with the same name overwrites an earlier one. All delta partitions of one volume
        /// merge into one entry: Type flags are ORed, Usage is summed and Size is -1.
        /// </summary>
        private Dictionary<string, DiskPartition> GetPartitionByType(Dictionary<string, Dictionary<bool, List<DiskPartition>>> dict){
            Dictionary<string, DiskPartition> vmdkPartDict = new Dictionary<string, DiskPartition>();
            if (dict == null || dict.Count == 0){
                return vmdkPartDict;
            }
            foreach (KeyValuePair<string, Dictionary<bool, List<DiskPartition>>> volume in dict){
                DiskPartition original = null;
                // Only the first non-delta partition supplies the base name for the delta entry.
                if (volume.Value.ContainsKey(false)){
                    original = volume.Value[false][0];
                }
                DiskPartition delta = new DiskPartition();
                              delta.Size = -1;
                              // For example, base "[ds1] vm/vm.vmdk" with deltas of usage 100 and
                              // 50 yields "[ds1] vm/vm.vmdk.delta" with their usage added
                              // together. Without a base partition, the placeholder name is used.
                              delta.Name = (original == null ? "[Unknown] Unknown/Unknown.vmdk" : original.Name) + ".delta";
                bool existsDelta = false;
                foreach(KeyValuePair<bool, List<DiskPartition>> hashed in volume.Value){
                    if (hashed.Key == true){
                        foreach (DiskPartition p in hashed.Value){
                            delta.Type  |= p.Type;
                            delta.Usage += p.Usage;
                        }
                        existsDelta  = true;
                    }else{
                        foreach (DiskPartition p in hashed.Value){
                            vmdkPartDict[p.Name]    = p;
                        }
                    }
                }
                // The merged delta entry is added only when the volume actually had delta
                // partitions.
                if (existsDelta){
                    vmdkPartDict[delta.Name]    = delta;
                }
            }
            return vmdkPartDict;
        }

        #endregion
    }
}

/*
 * Builds the summary of a physical host for a machine from a HostSystem object. Each Get*Impl
 * method first checks the scope flags, then maps host properties onto model types: IP addresses,
 * basic state, memory, physical CPU, quick stats and datastore storage. The Scan* methods must run
 * before the getters. ScanHostSystems swaps in the host instance already shared in a
 * ManagedObjectPack, and ScanDatastores fills datastoreList, which GetStoragesImpl later reads.
 * Sizes arrive in bytes and are converted to MB by dividing by 1024 × 1024.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor;
using ZenvoNor.Model;
using System.Net;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware{
    internal class HostSystemSummaryBuilder : MachineSummaryBuilder{

        /// <summary>
        /// Starts empty. ScanDatastores appends to it, and GetStoragesImpl reads it; until a scan
        /// has added entries, GetStoragesImpl returns null.
        /// </summary>
        private List<Datastore> datastoreList;
        /// <summary>
        /// ScanHostSystems may replace this with the instance already held in the pack, so later
        /// getters read that shared object.
        /// </summary>
        private HostSystem host;

        internal override ManagedEntity Self{
            get { return host; }
        }

        internal HostSystemSummaryBuilder(ZenvoNor.Model.Machine targetMachine, MachineSummaryScopeUtils scope, HostSystem host)
            : base(targetMachine, scope){
            this.host = host;// ホスト情報
            datastoreList = new List<Datastore>();// データストアリスト
        }

        /// <summary>
        /// Addresses come from both consoleVnic and vnic, console NICs first. A NIC is skipped if
        /// it has no spec, no ip or an empty address, or if its address string does not parse.
        /// </summary>
        protected override IPAddress[] GetIPAddressesImpl(){
            if (Scope.IsIPAddress == false){
                return null;
            }

            VimApi.HostNetworkInfo networkInfo = host.NetworkInfo;
            if (networkInfo == null){
                return null;
            }
            List<IPAddress> ipAddresses      = new List<IPAddress>();
            List<IPAddress> linkLocalAddress = new List<IPAddress>();
            if (networkInfo.consoleVnic != null && networkInfo.consoleVnic.Length != 0){
                foreach (VimApi.HostVirtualNic vnic in networkInfo.consoleVnic){
                    if (vnic.spec != null && vnic.spec.ip != null && !string.IsNullOrEmpty(vnic.spec.ip.ipAddress)){
                        IPAddress ip = null;
                        if (IPAddress.TryParse(vnic.spec.ip.ipAddress, out ip)){
                            SetIPAddress(ip, ipAddresses, linkLocalAddress);
                        }
                    }
                }
            }
            if (networkInfo.vnic != null && networkInfo.vnic.Length != 0){
                foreach (VimApi.HostVirtualNic vnic in networkInfo.vnic){
                    if (vnic.spec != null && vnic.spec.ip != null && !string.IsNullOrEmpty(vnic.spec.ip.ipAddress)){
                        IPAddress ip = null;
                        if (IPAddress.TryParse(vnic.spec.ip.ipAddress, out ip)){
                            SetIPAddress(ip, ipAddresses, linkLocalAddress);
                        }
                    }
                }
            }
            // Whatever SetIPAddress placed in linkLocalAddress is appended after the other
            // addresses, so those entries always come last in the result.
            ipAddresses.AddRange(linkLocalAddress);
            return ipAddresses.ToArray();
        }

        protected override MachineBasic GetMachineBasicImpl(){
            if (Scope.IsMachineBasic == false){
                return null;
            }

            MachineBasic machineBasic         = new MachineBasic();
                         // The name and state come from the properties that
                         // GetHostSystemPropertiesParam requests under MachineBasic. Power and OS
                         // status are both derived from the pair of connection state and power
                         // state.
                         machineBasic.BootTime                    = host.BootTime.ToUniversalTime();  //HostSystem.BootTime              : ホスト起動日時
                         machineBasic.Name                        = host.Name;                        //ManagedEntityUtils.Name           : ホスト名
                         machineBasic.OperatingSystemStatus       = VMwareHostMachine.ConvertOSS(host.ConnectionState, host.PowerState);  //HostSystem.ConnectionState : ホスト状態, HostSystem.PowerState : ホスト状態
                         machineBasic.PowerStatus                 = VMwareHostMachine.ConvertPS(host.ConnectionState, host.PowerState);   //HostSystem.ConnectionState : ホスト状態, HostSystem.PowerState : ホスト状態
                         // Must stay after BootTime, because GetUpTime receives this same
                         // machineBasic object.
                         machineBasic.Uptime                      = GetUpTime(machineBasic);                                              //machineBasic.BootTime
            return machineBasic;
        }

        protected override HardwareResource GetMemoryImpl(){
            if (Scope.IsMachineResource == false){
                return null;
            }

            VimApi.HostHardwareSummary hostHardware = host.HardwareSummary;
            if (hostHardware == null){
                return null;
            }
            // Limit, Reservation and Weight are fixed at 0 for a host; only the quantity is
            // reported.
            HardwareResource memory  = new HardwareResource();
                             memory.Limit            = 0;
                             memory.Reservation      = 0;                                                    //SupportedOperation.Change Support No
                             // memorySize is in bytes. For example, 17179869184 / 1048576 = 16384
                             // MB.
                             memory.VirtualQuantity  = ConvertInt(hostHardware.memorySize / (1024 * 1024));  //HostHardwareSummary.memorySize  : ホストのメモリ量
                             memory.Weight           = 0;                                                    //SupportedOperation.Change Support No
            return memory;
        }

        protected override PhysicalProcessor GetPhysicalCpuImpl(){
            if (Scope.IsMachineResource == false){
                return null;
            }

            VimApi.HostHardwareSummary physicalCpu = host.HardwareSummary;
            VimApi.HostListSummaryQuickStats quickStats = host.QuickStats;
            // Both summaries are required; if either is missing, no processor object is returned
            // at all.
            if (physicalCpu == null || quickStats == null){
                return null;
            }
            PhysicalProcessor pp   = new PhysicalProcessor();
                              // The current speed is taken from the host's overall CPU usage, not
                              // from a clock reading.
                              pp.CurrentClockSpeed          = quickStats.overallCpuUsage;     //HostListSummaryQuickStats.overallCpuUsage    : ホストが使用しているCPUリソースの量
                              pp.Family                     = physicalCpu.cpuModel;           //HostHardwareSummary.cpuModel     : CPU型番
                              pp.MaxClockSpeed              = physicalCpu.cpuMhz;             //HostHardwareSummary.cpuMhz       : ホストの１コアあたりのCPUバリュー
                              pp.NumCores                   = (int)physicalCpu.numCpuCores;   //HostHardwareSummary.numCpuCores  : ホストが持つCPUのコア数
                              pp.NumLogicalProcessors       = (int)physicalCpu.numCpuCores;   //HostHardwareSummary.numCpuCores  : ホストが持つCPUのコア数
                              pp.NumSockets                 = (int)physicalCpu.numCpuPkgs;    //HostHardwareSummary.numCpuPkgs   : ホストが持つCPUのソケット数
                              pp.NumThreads                 = (int)physicalCpu.numCpuThreads; //HostHardwareSummary.numCpuThreads: ホストが持つCPUのスレッド数
            return pp;
        }

        protected override QuickStats GetQuickStatsImpl(){
            if (Scope.IsQuickStatsStandard == false){
                return null;
            }

            VimApi.HostHardwareSummary hostHardware = host.HardwareSummary;
            VimApi.HostListSummaryQuickStats host_quick_stats = host.QuickStats;
            QuickStats quickStats  = new QuickStats();
                       // GetTime is set before the null check, so even an otherwise empty result
                       // still carries a timestamp.
                       quickStats.GetTime = DateTime.UtcNow; //quickStats取得時刻
            if (hostHardware == null || host_quick_stats == null){
                return quickStats;
            }
                       // Usage is measured against the total capacity, which is cpuMhz × cores.
                       // For example, with 4000 MHz used, 2000 MHz per core and 8 cores: 400000 /
                       // 16000 = 25, which is then passed through Round100.
                       quickStats.CpuUsage          =  Round100(ConvertFloat(host_quick_stats.overallCpuUsage*100) / (hostHardware.cpuMhz * hostHardware.numCpuCores)); //ホスト向けリソースのCPU使用率
                       quickStats.CpuUsageMHz       = ConvertFloat(host_quick_stats.overallCpuUsage);          //ホスト向けリソースのCPU使用量
                       quickStats.CpuUsageTarget    = CpuUsageTarget.Host;                                     //CPU使用率の取得対象リソース
                       // overallMemoryUsage is in MB, while memorySize is in bytes and is
                       // converted to MB first. For example, 8192 × 100 / (17179869184 / 1048576)
                       // = 819200 / 16384 = 50.
                       quickStats.MemoryUsage       = Round100(ConvertFloat(host_quick_stats.overallMemoryUsage*100) / (ConvertFloat(hostHardware.memorySize) / (1024 * 1024))); //ホスト向けリソースのメモリ使用率
                       quickStats.MemoryUsageMB     = ConvertFloat(host_quick_stats.overallMemoryUsage);       //ホスト向けリソースのメモリ使用量
            // IsQuickStatsAdvanced also reads a registry switch, so the performance-manager
            // queries below can be disabled even when the scope asks for them.
            if (Scope.IsQuickStatsAdvanced == false){
                return quickStats;
            }

            PerformanceInformationPoint[] performanceInfo = null;
                           performanceInfo = host.GetPerformaceInformation(PerformanceManagerUtils.DiskUsageSpec); //ホスト向けリソースのディスク転送レート取得
            // Only the first returned sample point is used. A null or empty result leaves the rate
            // at its default.
            if (performanceInfo != null && performanceInfo.Length != 0){
                       quickStats.DiskTransferRate = ConvertFloat(performanceInfo[0].Value);
            }
                           performanceInfo = host.GetPerformaceInformation(PerformanceManagerUtils.NetUsageSpec);//ホスト向けリソースのネットワーク転送レート取得
            if (performanceInfo != null && performanceInfo.Length != 0){
                       quickStats.NetworkTransferRate = ConvertFloat(performanceInfo[0].Value);
            }
            return quickStats;
        }

        protected override ZenvoNor.Model.Storage[] GetStoragesImpl(){
            if (Scope.IsStorage == false){
                return null;
            }
            // An empty list means ScanDatastores has not run, the scope excluded storage, or the
            // host reported no datastores.
            if (datastoreList == null || datastoreList.Count == 0){
                return null;
            }
            List<ZenvoNor.Model.Storage> list = new List<ZenvoNor.Model.Storage>();
            foreach (Datastore datastore in datastoreList){
                ZenvoNor.Model.Storage storage  = new ZenvoNor.Model.Storage();
                        // Every datastore is reported as VMFS, whatever its actual content.
                        storage.DiskType        = DiskType.VMFS;                                           // vSphere管理対象はデータストアの場合、VMFS。データストアの内容によらずVMFS
                        // Summary must have been fetched; GetDatastorePropertiesParam(true)
                        // requests it when storage is in scope.
                        storage.Location        = datastore.Summary.url;                                  // マニュアル「IP Utility for VMware」を参照した結果です。
                        storage.Name            = datastore.Summary.name;                                 // 論理ドライブ名となるMount Point。
                        // capacity is in bytes. For example, 1099511627776 / 1048576 = 1048576 MB.
                        storage.Size            = ConvertInt(datastore.Summary.capacity / (1024 * 1024)); // データストアに対するファイルシステムが認識している容量。
                        // Usage is the used space (capacity − freeSpace) in MB. For example, 100
                        // GiB capacity with 40 GiB free gives 60 GiB, or 61440.
                        storage.Usage           = (float)((datastore.Summary.capacity - datastore.Summary.freeSpace) / (1024 * 1024));
                list.Add(storage);
            }
            return list.ToArray();
        }

        /// <summary>
        /// A host has no virtual CPU allocation, so this always returns null.
        /// </summary>
        protected override HardwareResource GetVirtualCpuImpl(){
            return null;
        }

        /// <summary>
        /// A host builder contributes no virtual machines to the pack.
        /// </summary>
        internal override void ScanVirtualMachines(ManagedObjectPack pack){
        }

        /// <summary>
        /// Deduplicates hosts across builders: if the pack already holds this reference, that
        /// instance is adopted; otherwise this host is registered for others to reuse.
        /// </summary>
        internal override void ScanHostSystems(ManagedObjectPack pack){
            if (host.Self == null){
                return;
            }
            if (pack.Contains(host.Self)){
                host = (HostSystem)pack.Get(host.Self);
                return;
            }
            pack.Add(host);
        }

        /// <summary>
        /// For each datastore reference on the host, the datastore is taken from the pack or
        /// created on the host's connection and added to it. This lets builders share one Datastore
        /// object per reference.
        /// </summary>
        internal override void ScanDatastores(ManagedObjectPack pack){
            if (Scope.IsStorage == false){
                return;
            }
            VimApi.ManagedObjectReference[] datastoreArray = host.Datastores;
            if (datastoreArray == null || datastoreArray.Length == 0){
                return;
            }
            foreach (VimApi.ManagedObjectReference datastoreMor in datastoreArray){
                if (pack.Contains(datastoreMor)){
                    Datastore datastore  = (Datastore)pack.Get(datastoreMor);
                    datastoreList.Add(datastore);
                }else{
                    Datastore newDatastore  = new Datastore(host.Conn, datastoreMor);
                    pack.Add(newDatastore);
                    datastoreList.Add(newDatastore);
                }
            }
        }
    }
}

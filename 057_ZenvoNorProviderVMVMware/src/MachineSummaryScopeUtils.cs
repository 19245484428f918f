/*
 * Wraps a MachineSummaryScope flag value and answers which categories of machine information are
 * wanted. The Is* properties test single flags, and the summary builders consult them before
 * reading anything. The Get*PropertiesParam methods turn the same flags into property-name lists
 * for virtual machines, hosts, datastores and snapshots, so what is requested lines up with what
 * the builders later read. IsQuickStatsAdvanced additionally checks a registry switch on every
 * access.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor.Provider.VM.VMware{
    internal class MachineSummaryScopeUtils{

        /// <summary>
        /// Holds a combination of bit flags; each Is* property below tests one of them.
        /// </summary>
        private MachineSummaryScope scope;
        internal MachineSummaryScope Scope{
            get { return scope; }
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="scope">情報の取得範囲</param>
        internal MachineSummaryScopeUtils(MachineSummaryScope scope){
            this.scope = scope;
        }

        /// <summary>
        /// 取得範囲を判定。
        /// </summary>
        internal bool IsNone{
            // True only when no flag at all is set, because this is an exact comparison rather
            // than a bit test.
            get { return scope == MachineSummaryScope.None; }
        }

        /// <summary>
        /// 取得範囲を判定。
        /// </summary>
        internal bool IsMachineBasic{
            // Bit test: with a scope of MachineBasic | Storage, this is true while
            // IsMachineResource is false. A flag made of several bits counts only if all of them
            // are set.
            get { return (scope & MachineSummaryScope.MachineBasic) == MachineSummaryScope.MachineBasic; }
        }

        /// <summary>
        /// 取得範囲を判定。
        /// </summary>
        internal bool IsMachineResource{
            get { return (scope & MachineSummaryScope.MachineResource) == MachineSummaryScope.MachineResource; }
        }

        /// <summary>
        /// 取得範囲を判定。
        /// </summary>
        internal bool IsIPAddress{
            get { return (scope & MachineSummaryScope.IPAddress) == MachineSummaryScope.IPAddress; }
        }

        /// <summary>
        /// 取得範囲を判定。
        /// </summary>
        internal bool IsStorage{
            get { return (scope & MachineSummaryScope.Storage) == MachineSummaryScope.Storage; }
        }

        /// <summary>
        /// 取得範囲を判定。
        /// </summary>
        internal bool IsQuickStatsStandard{
            get { return (scope & MachineSummaryScope.QuickStatsStandard) == MachineSummaryScope.QuickStatsStandard; }
        }

        /// <summary>
        /// 取得範囲を判定。
        /// </summary>
        internal bool IsQuickStatsAdvanced {
            get {
                // Read on every access, with 0 passed as the fallback. Any nonzero value turns
                // advanced quick stats off regardless of the scope.
                int ret = RegistryUtility.TryGetDword("DisableQueryPerf", 0);
                if ( ret != 0 ) {
                    return false;
                } else {
                    return (scope & MachineSummaryScope.QuickStatsAdvanced) == MachineSummaryScope.QuickStatsAdvanced;
                }
            }
        }

        /// <summary>
        /// VirtualMachineの情報取得用プロパティ名配列を生成
        /// </summary>
        internal string[] GetVirtualMachinePropertiesParam(){
            // The block order fixes the order of the list. The Contains checks stop a property
            // from being added twice when several flags need it; for example, MachineResource |
            // QuickStatsStandard yields PROP_CPU and PROP_Memory once each.
            List<string> list = new List<string>();
            if (IsMachineBasic){
                if (list.Contains(VirtualMachine.PROP_BootTime) == false){
                    list.Add(VirtualMachine.PROP_BootTime);
                }
                if (list.Contains(ManagedEntity.PROP_Name) == false){
                    list.Add(ManagedEntity.PROP_Name);
                }
                if (list.Contains(VirtualMachine.PROP_HostName) == false){
                    list.Add(VirtualMachine.PROP_HostName);
                }
                if (list.Contains(VirtualMachine.PROP_PowerState) == false){
                    list.Add(VirtualMachine.PROP_PowerState);
                }
                if (list.Contains(VirtualMachine.PROP_GuestState) == false){
                    list.Add(VirtualMachine.PROP_GuestState);
                }
                if (list.Contains(VirtualMachine.PROP_ToolsStatus) == false){
                    list.Add(VirtualMachine.PROP_ToolsStatus);
                }
            }
            if (IsMachineResource){
                if (list.Contains(VirtualMachine.PROP_CPU) == false){
                    list.Add(VirtualMachine.PROP_CPU);
                }
                if (list.Contains(VirtualMachine.PROP_CpuAllocation) == false){
                    list.Add(VirtualMachine.PROP_CpuAllocation);
                }
                if (list.Contains(VirtualMachine.PROP_Memory) == false){
                    list.Add(VirtualMachine.PROP_Memory);
                }
                if (list.Contains(VirtualMachine.PROP_MemoryAllocation) == false){
                    list.Add(VirtualMachine.PROP_MemoryAllocation);
                }
            }
            if (IsIPAddress){
                if (list.Contains(VirtualMachine.PROP_NicInfo) == false){
                    list.Add(VirtualMachine.PROP_NicInfo);
                }
            }
            if (IsStorage){
                if (list.Contains(VirtualMachine.PROP_Device) == false){
                    list.Add(VirtualMachine.PROP_Device);
                }
                if (list.Contains(VirtualMachine.PROP_Snapshot) == false){
                    list.Add(VirtualMachine.PROP_Snapshot);
                }
            }
            // These match what VirtualMachineSummaryBuilder.GetQuickStatsImpl reads: CPU count,
            // configured memory, power state and quick stats, plus the host reference that its
            // ScanHostSystems resolves.
            if (IsQuickStatsStandard){
                if (list.Contains(VirtualMachine.PROP_CPU) == false){
                    list.Add(VirtualMachine.PROP_CPU);                 // クイック統計情報の取得に必要
                }
                if (list.Contains(VirtualMachine.PROP_Memory) == false){
                    list.Add(VirtualMachine.PROP_Memory);              // クイック統計情報の取得に必要
                }
                if (list.Contains(VirtualMachine.PROP_PowerState) == false){
                    list.Add(VirtualMachine.PROP_PowerState);          // クイック統計情報の取得の条件
                }
                if (list.Contains(VirtualMachine.PROP_QuickStats) == false){
                    list.Add(VirtualMachine.PROP_QuickStats);          // クイック統計情報の取得対象
                }
                if (list.Contains(VirtualMachine.PROP_Host) == false){
                    list.Add(VirtualMachine.PROP_Host);                // クイック統計情報の取得に必要
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// HostSystemの情報取得用プロパティ名配列を生成
        /// </summary>
        /// <param name="forVm">VMの情報取得か</param>
        internal string[] GetHostSystemPropertiesParam(bool forVm){
            List<string> list = new List<string>();
            // When building for a VM, HardwareSummary is placed first. The Contains checks below
            // keep it from appearing a second time.
            if (forVm) {
                if (IsQuickStatsStandard){
                    if (list.Contains(HostSystem.PROP_HardwareSummary) == false){
                        list.Add(HostSystem.PROP_HardwareSummary);         // クイック統計情報の取得に必要
                    }
                }
            }
            if (IsMachineBasic){
                if (list.Contains(HostSystem.PROP_BootTime) == false){
                    list.Add(HostSystem.PROP_BootTime);
                }
                if (list.Contains(ManagedEntity.PROP_Name) == false){
                    list.Add(ManagedEntity.PROP_Name);
                }
                if (list.Contains(HostSystem.PROP_ConnectionState) == false){
                    list.Add(HostSystem.PROP_ConnectionState);
                }
                if (list.Contains(HostSystem.PROP_PowerState) == false){
                    list.Add(HostSystem.PROP_PowerState);
                }
            }
            // HardwareSummary and QuickStats feed both GetMemoryImpl and GetPhysicalCpuImpl on the
            // host builder.
            if (IsMachineResource){
                if (list.Contains(HostSystem.PROP_HardwareSummary) == false){
                    list.Add(HostSystem.PROP_HardwareSummary);
                }
                if (list.Contains(HostSystem.PROP_QuickStats) == false){
                    list.Add(HostSystem.PROP_QuickStats);
                }
            }
            if (IsIPAddress){
                if (list.Contains(HostSystem.PROP_NetworkInfo) == false){
                    list.Add(HostSystem.PROP_NetworkInfo);
                }
            }
            // The datastore references that HostSystemSummaryBuilder.ScanDatastores walks.
            if (IsStorage){
                if (list.Contains(HostSystem.PROP_Datastores) == false){
                    list.Add(HostSystem.PROP_Datastores);
                }
            }
            // Host quick stats divide by cpuMhz, cores and memorySize from HardwareSummary, so
            // both properties are needed even when MachineResource is off.
            if (IsQuickStatsStandard){
                if (list.Contains(HostSystem.PROP_HardwareSummary) == false){
                    list.Add(HostSystem.PROP_HardwareSummary);         // クイック統計情報の取得に必要
                }
                if (list.Contains(HostSystem.PROP_QuickStats) == false){
                    list.Add(HostSystem.PROP_QuickStats);              // クイック統計情報の取得に必要
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Datastoreの情報取得用プロパティ名配列を生成
        /// </summary>
        /// <param name="forHost">ホストの情報取得か</param>
        internal string[] GetDatastorePropertiesParam(bool forHost) {
            List<string> list = new List<string>();
            // Without forHost, or with storage out of scope, an empty array is returned.
            if (forHost){
                if (IsStorage){
                    if (list.Contains(Datastore.PROP_DatastoreInfo) == false){
                        list.Add(Datastore.PROP_DatastoreInfo);
                    }
                    if (list.Contains(Datastore.PROP_Summary) == false){
                        list.Add(Datastore.PROP_Summary);
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// VirtualMachineSnapshotの情報取得用プロパティ名配列を生成
        /// </summary>
        internal string[] GetSnapshotPropertiesParam(){
            List<string> list = new List<string>();
            // Snapshot configuration is requested only when storage is in scope, matching
            // ScanSnapshots, which does nothing otherwise.
            if (IsStorage){
                if (list.Contains(VirtualMachineSnapshot.PROP_Config) == false){
                    list.Add(VirtualMachineSnapshot.PROP_Config);
                }
            }
            return list.ToArray();
        }
    }
}

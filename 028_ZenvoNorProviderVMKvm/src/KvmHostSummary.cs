/*
 * Builds a machine summary for a KVM host from libvirt data. The constructor turns the requested
 * MachineSummaryScope flags into a RequiredNodeInfo mask. Set opens a connection for the host's
 * manager, fetches those node details, and then lets the base class run the Set* overrides, which
 * read the cached node and connection. Update refreshes only machine status on an existing
 * connection, and Free closes it. If Set fails, the connection is freed and empty data is set, so
 * the connection stays null afterwards.
 */
namespace ZenvoNor.Provider.VM.Kvm
{
    using Logger = ZenvoNor.Provider.VM.Kvm.Libvirt.Logger;

    using System;
    using System.Collections.Generic;
    using System.Net;
    using ZenvoNor;
    using ZenvoNor.Model;
    using ZenvoNor.Provider;
    using ZenvoNor.Provider.VM.Kvm.Libvirt;

    internal class KvmHostSummary : KvmMachineSummary
    {
        private Manager hostManager;
        private LibvirtNode node;

        /// <summary>
        /// Null before Set, after Free, and after a failed Set.
        /// </summary>
        private KvmConnection connection;

        // 何の情報が必要であるかを格納する
        private RequiredNodeInfo r;

        internal KvmConnection Conn
        {
            get { return this.connection; }
        }

        /// <summary>
        /// Each test requires every bit of the scope flag. For example, Basic | Storage yields Base
        /// | Disk. QuickStatsStandard and Processors overlap on Name, Uuid and Version, so
        /// combining them only adds Stats and NodeInfo.
        /// </summary>
        internal KvmHostSummary(Machine machine, MachineSummaryScope summaryScope)
            : base(machine, summaryScope)
        {
            this.hostManager = DaoUtility.GetHostManagerByHost(machine);

            // 呼び出し元で要求されたスコープに必要な機能を登録
            if ((summaryScope & MachineSummaryScope.Basic) == MachineSummaryScope.Basic)
            {
                this.r |= RequiredNodeInfo.Base;
            }

            if ((summaryScope & MachineSummaryScope.QuickStatsStandard) == MachineSummaryScope.QuickStatsStandard)
            {
                this.r |= (RequiredNodeInfo.Name | RequiredNodeInfo.Uuid
                    | RequiredNodeInfo.Version | RequiredNodeInfo.Stats);
            }

            if ((summaryScope & MachineSummaryScope.Processors) == MachineSummaryScope.Processors)
            {
                this.r |= (RequiredNodeInfo.Name | RequiredNodeInfo.Uuid
                    | RequiredNodeInfo.NodeInfo | RequiredNodeInfo.Version);
            }

            if ((summaryScope & MachineSummaryScope.Storage) == MachineSummaryScope.Storage)
            {
                this.r |= RequiredNodeInfo.Disk;
            }
        }

        internal override void Set()
        {
            try
            {
                this.connection = ConnectionManager.Instance.GetConnection(this.hostManager);
                // Must run before base.Set so that node already holds the requested data when the
                // Set* overrides read it.
                this.connection.UpdateNode(this.r);
                this.node = this.connection.Node;
                base.Set();
            }
            catch (Exception e)
            {
                // Any failure, including one from GetConnection, is logged at debug level and
                // swallowed; the summary gets empty data instead of an exception.
                Logger.Debug.Log("Failed. Exception: {0}", e.Message);
                this.Free();
                this.SetEmptyData();
            }
        }

        internal override void Update()
        {
            try
            {
                // With no connection, the node refresh is skipped but base.Update still runs; any
                // exception here is logged and swallowed.
                if (this.connection != null)
                {
                    this.connection.UpdateNode(RequiredNodeInfo.MachineStatus);
                }

                base.Update();
            }
            catch (Exception e)
            {
                Logger.Debug.Log("Failed to update. {0}", e.Message);
            }
        }

        internal override void Free()
        {
            if (this.connection != null)
            {
                this.connection.Close();
                this.connection = null;
            }
        }

        /// <summary>
        /// Only the name comes from the CMDB machine; power and OS states are fixed to On, and boot
        /// time and uptime are set to MinValue.
        /// </summary>
        protected override void SetMachineBasic()
        {
            MachineBasic basic = new MachineBasic();
            basic.Name = this.machine.Name;
            basic.FullyQualifiedDomainName = null;
            basic.PowerStatus = PowerStatus.On;
            basic.OperatingSystemStatus = OperatingSystemStatus.On;
            basic.BootTime = DateTime.MinValue;
            basic.Uptime = TimeSpan.MinValue;
            ms.MachineBasic = basic;
        }

        protected override void SetQuickStatsStandard()
        {
            QuickStats stats = new QuickStats();
            stats.GetTime = DateTime.UtcNow;
            stats.CpuUsageTarget = CpuUsageTarget.Host;
            // The Host* usage fields are always NaN in a host summary, whether or not a connection
            // exists.
            stats.HostCpuUsage = Single.NaN;
            stats.HostCpuUsageMHz = Single.NaN;
            stats.HostMemoryUsage = Single.NaN;
            stats.HostMemoryUsageMB = Single.NaN;

            if (this.connection != null)
            {
                stats.CpuUsage = this.node.GetCpuUsage();
                // Example: 25 percent usage, frequency 2400 and 8 CPUs give 25 * 2400 * 8 / 100 =
                // 4800.
                stats.CpuUsageMHz = stats.CpuUsage * (float)this.node.CpuFrequency * (float)this.node.CpuNum / 100.0f;
                ulong memoryUsage;
                stats.MemoryUsage = this.node.GetMemoryUsage(out memoryUsage);
                // The division by 1024 is integer division done before conversion to float, so
                // 8388608 becomes 8192 and 1500 becomes 1; a zero reading maps to NaN.
                stats.MemoryUsageMB = (memoryUsage == 0) ? Single.NaN : memoryUsage / 1024;
            }
            else
            {
                stats.CpuUsage = Single.NaN;
                stats.CpuUsageMHz = Single.NaN;
                stats.MemoryUsage = Single.NaN;
                stats.MemoryUsageMB = Single.NaN;
            }

            ms.QuickStats = stats;
        }

        protected override void SetQuickStatsAdvanced()
        {
            // Works whether or not SetQuickStatsStandard ran first; if it did not, it creates
            // stats that carry only a timestamp.
            if (ms.QuickStats == null)
            {
                ms.QuickStats = new QuickStats();
                ms.QuickStats.GetTime = DateTime.UtcNow;
            }
            ms.QuickStats.DiskTransferRate = Single.NaN;
            ms.QuickStats.NetworkTransferRate = Single.NaN;
        }

        protected override void SetMemory()
        {
            HardwareResource mem = new HardwareResource();
            // Example: a node memory of 16777216 becomes 16384.
            mem.VirtualQuantity = (int)this.node.Memory / 1024;
            mem.Weight = 0;
            mem.Limit = 0;
            mem.Reservation = 0;
            ms.Memory = mem;
        }

        protected override void SetProcessors()
        {
            PhysicalProcessor proc = new PhysicalProcessor();
            proc.NumLogicalProcessors = (int)this.node.CpuNum;
            proc.NumSockets = (int)this.node.CpuSockets;
            proc.NumCores = (int)this.node.CpuCores;
            proc.NumThreads = (int)this.node.CpuThreads;

            // 最大スロット周波数が取得出来たらそれを優先して設定
            int max = (int)(this.connection.GetCpuRatedFrequencyMax() * 1024);
            proc.MaxClockSpeed = (max == 0) ? (int)this.node.CpuFrequency : max;

            proc.CurrentClockSpeed = (int)this.node.CpuFrequency;
            proc.Family = this.node.CpuModel;
            ms.PhysicalCpu = proc;
        }

        protected override void SetStorage()
        {
            List<Storage> stList = new List<Storage>();
            foreach (LibvirtStoragePool p in this.connection.GetPoolList())
            {
                stList.Add(this.SetStorageProperties(p));
            }
            ms.Storages = stList.ToArray();
        }

        private Storage SetStorageProperties(LibvirtStoragePool p)
        {
            Storage st = new Storage();
            st.Name = p.Name;
            st.DiskType = DiskType.Virtual;
            // Capacity and allocation are each divided by 1024 twice, so 107374182400 becomes
            // 102400. Usage holds the same scaled allocation as a float, not a percentage.
            st.Size = (int)(p.Capacity / 1024 / 1024);
            st.Usage = (float)(int)(p.Allocation / 1024 / 1024);
            st.Location = p.Path;
            return st;
        }

        protected override void SetIPAddresses()
        {
            // When the manager has no address, IPAddresses is left as it was.
            if (this.hostManager.IpAddress != null)
            {
                ms.IPAddresses = new IPAddress[] { this.hostManager.IpAddress };
            }
        }
    }
}

using System;
using System.Collections.Generic;
using Caltetix.SystemMonitor.Performance;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ReportDocument
{
    /// <summary>
    /// A machine of the report with what the report shows of it: its spec from its parts in the
    /// CMDB, its group, definition, tags, storages and, for a virtual machine server, its virtual
    /// machines and datacenter. Values that the CMDB does not hold stay at -1 (or 0 for the
    /// counts and sizes that the report shows only when positive).
    /// </summary>
    internal class MachineData : ISysmonTargetData
    {
        private MachineData(Model.Machine machine)
        {
            Machine = machine;
            CpuReservationMHz = -1;
            CpuLimitMHz = -1;
            MemoryReservationMB = -1;
            MemoryLimitMB = -1;
            NicCount = -1;
            DiskSizeGB = -1;
            DiskCount = -1;
        }

        public Model.Machine Machine { get; private set; }

        public bool IsVMServer
        {
            get { return (Machine.Type & MachineType.VMServer) == MachineType.VMServer; }
        }

        public bool IsVM
        {
            get { return !IsVMServer && (Machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine; }
        }

        public Model.MachineSummary Summary { get; set; }
        public Model.ServerDefinition ServerDefinition { get; private set; }
        public string RunningGroupPath { get; private set; }
        public List<string> Tags { get; private set; }
        public List<StorageData> Storages { get; private set; }
        public List<MachineData> VMs { get; private set; }
        public MachineData VMServer { get; set; }
        public DatacenterData Datacenter { get; private set; }

        public string CpuProduct { get; private set; }
        public int CpuClockMHz { get; private set; }
        public int CpuCount { get; private set; }
        public int CpuResourceMHz { get; private set; }
        public string CpuShare { get; private set; }
        public int CpuReservationMHz { get; private set; }
        public int CpuLimitMHz { get; private set; }
        public int CpuSocketCount { get; private set; }
        public int CpuCoreCount { get; private set; }
        public int LogicalCpuCount { get; private set; }
        public int MemorySizeMB { get; private set; }
        public string MemoryShare { get; private set; }
        public int MemoryReservationMB { get; private set; }
        public int MemoryLimitMB { get; private set; }
        public int NicCount { get; private set; }
        public double DiskSizeGB { get; private set; }
        public int DiskCount { get; private set; }

        #region ISysmonTargetData

        public string Name
        {
            get { return Machine.Name; }
        }

        public string SysmonTargetPath { get; private set; }

        public List<PerformanceDataSeries> Performance { get; set; }

        #endregion

        /// <summary>
        /// Makes the data of a machine. Without a session only the machine's kind is known (no
        /// CMDB read).
        /// </summary>
        public static MachineData New(Model.Machine machine, Transaction session)
        {
            if (machine == null)
            {
                throw new ArgumentNullException("machine");
            }
            var md = new MachineData(machine);
            if (session != null)
            {
                md.Retrieve(session);
            }
            return md;
        }

        private void Retrieve(Transaction session)
        {
            ServerDefinition = session.GetDao<Dao.ServerDefinition>().Read(Machine);

            Model.ServerGroup running = session.GetDao<Dao.ServerGroup>().GetRunning(Machine);
            if (running != null)
            {
                RunningGroupPath = session.GetDao<Dao.ServerGroup>().GetFullPath(running);
                // The performance monitor knows a machine by its running group's path and host name.
                if (ServerDefinition != null && !string.IsNullOrEmpty(ServerDefinition.HostName))
                {
                    SysmonTargetPath = RunningGroupPath.TrimEnd('\\') + "\\" + ServerDefinition.HostName;
                }
            }

            Tags = new List<string>();
            foreach (var tag in session.GetDao<Dao.Tag>().Enumerate(Machine.Identifier))
            {
                Tags.Add(tag.Keyword);
            }

            RetrieveParts(session);
            if (IsVM)
            {
                RetrieveDisks(session);
            }
        }

        private void RetrieveParts(Transaction session)
        {
            int cpuCount = 0;
            int nicCount = 0;
            bool cpuSeen = false;
            bool memorySeen = false;
            foreach (var p in session.GetDao<Dao.Parts>().Enumerate(Machine))
            {
                if (p.Type == PartsType.Processor)
                {
                    cpuCount += p.Quantity > 0 ? p.Quantity : 1;
                    CpuResourceMHz += p.Spec * (p.Quantity > 0 ? p.Quantity : 1);
                    if (p.Spec > CpuClockMHz)
                    {
                        CpuClockMHz = p.Spec;
                    }
                    if (!cpuSeen)
                    {
                        cpuSeen = true;
                        CpuProduct = p.Product;
                        CpuShare = p.ShareValue;
                        CpuReservationMHz = p.Reservation;
                        CpuLimitMHz = p.Limit;
                    }
                }
                else if (p.Type == PartsType.Memory)
                {
                    if (p.Spec > 0)
                    {
                        MemorySizeMB += p.Spec;
                    }
                    if (!memorySeen)
                    {
                        memorySeen = true;
                        MemoryShare = p.ShareValue;
                        MemoryReservationMB = p.Reservation;
                        MemoryLimitMB = p.Limit;
                    }
                }
                else if (p.Type == PartsType.Nic)
                {
                    nicCount++;
                }
            }
            CpuCount = cpuCount;
            NicCount = nicCount;

            foreach (var pg in session.GetDao<Dao.PartsGroup>().Enumerate(Machine, PartsGroupType.Cpu))
            {
                CpuSocketCount += pg.CpuSockets;
                CpuCoreCount += pg.CpuCores;
                LogicalCpuCount += pg.LogicalCpus;
            }
        }

        // A virtual machine's disks are the storage profiles of its machine profile (sizes in MB).
        private void RetrieveDisks(Transaction session)
        {
            var mp = session.GetDao<Dao.MachineProfile>().GetMachineProfile(Machine);
            if (mp == null || mp.StorageProfiles == null)
            {
                return;
            }
            long mb = 0;
            foreach (var sp in mp.StorageProfiles)
            {
                if (sp.Size > 0)
                {
                    mb += sp.Size;
                }
            }
            DiskCount = mp.StorageProfiles.Count;
            DiskSizeGB = mb / 1024.0;
        }

        /// <summary>
        /// Reads the server a virtual machine runs on (the installed machine of its first
        /// manager that has one) and that server's datacenter.
        /// </summary>
        public void RetrieveHost(Transaction session)
        {
            var host = session.GetDao<Dao.Machine>().GetVMServer(Machine);
            if (host != null)
            {
                VMServer = New(host, null);
                foreach (var pg in session.GetDao<Dao.PhysicalGroup>().Enumerate(host, PhysicalGroupType.Virtual))
                {
                    Datacenter = DatacenterData.New(pg, session);
                    break;
                }
            }
        }

        /// <summary>
        /// Reads what a virtual machine server holds: its datastores and disks (shared through
        /// <paramref name="storages"/>, keyed by partition), its virtual machines and its
        /// datacenter.
        /// </summary>
        public void RetrieveVMServer(Transaction session, Dictionary<Guid, StorageData> storages)
        {
            Storages = new List<StorageData>();
            var settings = new Dictionary<Guid, Model.DatastoreSetting>();
            if (ServerDefinition != null)
            {
                foreach (var setting in session.GetDao<Dao.DatastoreSetting>().Enumerate(ServerDefinition))
                {
                    if (setting.DiskPartition != null)
                    {
                        settings[setting.DiskPartition.Identifier] = setting;
                    }
                }
            }
            foreach (var dp in session.GetDao<Dao.DiskPartition>().Enumerate(Machine))
            {
                StorageData sd;
                if (!storages.TryGetValue(dp.Identifier, out sd))
                {
                    Model.DatastoreSetting setting;
                    settings.TryGetValue(dp.Identifier, out setting);
                    sd = StorageData.New(dp, setting, session);
                    storages[dp.Identifier] = sd;
                }
                Storages.Add(sd);
            }

            foreach (var pg in session.GetDao<Dao.PhysicalGroup>().Enumerate(Machine, PhysicalGroupType.Virtual))
            {
                Datacenter = DatacenterData.New(pg, session);
                break;
            }

            VMs = new List<MachineData>();
            var hostManager = session.GetDao<Dao.Manager>().Find(Machine);
            if (hostManager != null)
            {
                foreach (var vm in session.GetDao<Dao.Machine>().Enumerate(hostManager))
                {
                    var vmd = New(vm, session);
                    vmd.VMServer = this;
                    vmd.Datacenter = Datacenter;
                    VMs.Add(vmd);
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ReportDocument
{
    /// <summary>
    /// What a report is made from: the period, and the target's machines (virtual machine
    /// servers, virtual machines, physical machines), groups, storages (LUNs, by disk volume),
    /// resource pools and the public machine profiles, read from the CMDB.
    /// </summary>
    internal class ReportSourceData
    {
        // Partitions already read, shared by the servers that see the same datastore.
        private readonly Dictionary<Guid, StorageData> partitions = new Dictionary<Guid, StorageData>();

        private ReportSourceData()
        {
            VMServers = new List<MachineData>();
            VMs = new List<MachineData>();
            PMs = new List<MachineData>();
            Machines = new Dictionary<Guid, MachineData>();
            Groups = new Dictionary<Guid, Model.ServerGroup>();
            Storages = new Dictionary<Guid, StorageData>();
        }

        public ReportType Type { get; private set; }
        public DateTime CreateTime { get; private set; }
        public DateTime StartTime { get; private set; }
        public TimeSpan Period { get; private set; }
        public TimeSpan Interval { get; private set; }

        public DateTime EndTime
        {
            get { return StartTime + Period; }
        }

        public string TargetGroupPath { get; private set; }
        public string TargetMachinePath { get; private set; }

        public List<MachineData> VMServers { get; private set; }
        public List<MachineData> VMs { get; private set; }
        public List<MachineData> PMs { get; private set; }
        public Dictionary<Guid, MachineData> Machines { get; private set; }
        public Dictionary<Guid, Model.ServerGroup> Groups { get; private set; }
        public Dictionary<Guid, StorageData> Storages { get; private set; }
        public List<ResourcePoolData> ResourcePools { get; private set; }
        public List<Model.MachineProfile> PublicMachineProfiles { get; private set; }

        public static ReportSourceData New(ReportType type, DateTime createTime, DateTime startTime, TimeSpan period, TimeSpan interval)
        {
            return new ReportSourceData
            {
                Type = type,
                CreateTime = createTime,
                StartTime = startTime,
                Period = period,
                Interval = interval,
            };
        }

        /// <summary>
        /// Reads the machines running in the group and in the groups below it.
        /// </summary>
        public void RetrieveData(Model.ServerGroup group)
        {
            using (var session = Cmdb.Default.GetTransaction())
            {
                var groupDao = session.GetDao<Dao.ServerGroup>();
                TargetGroupPath = groupDao.GetFullPath(group);
                AddGroup(group, groupDao);

                var machineDao = session.GetDao<Dao.Machine>();
                foreach (var g in new List<Model.ServerGroup>(Groups.Values))
                {
                    foreach (var machine in machineDao.EnumerateRunning(g))
                    {
                        AddMachine(machine, session);
                    }
                }

                if (Type == ReportType.VMServerGroup)
                {
                    ResourcePools = new List<ResourcePoolData>();
                    var rpc = session.GetDao<Dao.ResourcePoolCompound>().GetResourceCapacity(group);
                    if (rpc != null)
                    {
                        ResourcePools.Add(ResourcePoolData.New(rpc, null, session));
                    }
                    PublicMachineProfiles = new List<Model.MachineProfile>(session.GetDao<Dao.MachineProfile>().EnumeratePublicResource());
                }
            }
        }

        /// <summary>
        /// Reads the machine and, for a virtual machine server, what it holds.
        /// </summary>
        public void RetrieveData(Model.Machine machine)
        {
            using (var session = Cmdb.Default.GetTransaction())
            {
                var md = AddMachine(machine, session);
                TargetMachinePath = string.IsNullOrEmpty(md.RunningGroupPath) ? machine.Name : md.RunningGroupPath.TrimEnd('\\') + "\\" + machine.Name;
            }
        }

        private void AddGroup(Model.ServerGroup group, Dao.ServerGroup groupDao)
        {
            if (Groups.ContainsKey(group.Identifier))
            {
                return;
            }
            Groups[group.Identifier] = group;
            foreach (var child in groupDao.Enumerate(group))
            {
                AddGroup(child, groupDao);
            }
        }

        private MachineData AddMachine(Model.Machine machine, Transaction session)
        {
            MachineData md;
            if (Machines.TryGetValue(machine.Identifier, out md))
            {
                return md;
            }
            md = MachineData.New(machine, session);
            Machines[machine.Identifier] = md;
            if (md.IsVMServer)
            {
                VMServers.Add(md);
                md.RetrieveVMServer(session, partitions);
                foreach (var sd in md.Storages)
                {
                    if (sd.DiskVolume != null && !Storages.ContainsKey(sd.DiskVolume.Identifier))
                    {
                        Storages[sd.DiskVolume.Identifier] = sd;
                    }
                }
                // The virtual machines of a server belong to its report; one already listed
                // (running in a group of the report) keeps its entry.
                foreach (var vmd in md.VMs)
                {
                    if (!Machines.ContainsKey(vmd.Machine.Identifier))
                    {
                        Machines[vmd.Machine.Identifier] = vmd;
                        VMs.Add(vmd);
                    }
                }
            }
            else if (md.IsVM)
            {
                md.RetrieveHost(session);
                VMs.Add(md);
            }
            else
            {
                PMs.Add(md);
            }
            return md;
        }
    }
}

/*
 * Prepares creation of a new machine. The VM profile's disk profiles are gathered, with a dummy
 * system disk added when none exists, and an optional destination datastore is validated. Hosts
 * are then split into qualified ones and excluded ones, each excluded host with a reason. Search
 * estimates the qualified hosts and calls the subclass's SearchAndReserveDestination while holding
 * the StorageReservation lock, then calls Output. Initialize must run first, since it fills
 * QualifiedHosts, and InitHostEstimation passes two costs per host to the subclass's SetScore.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.OptimalPlacement.TaltanorDev
{
    // ZenvoNor.Resource of the one library would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;
    abstract class Strategy_CreateMachine : Strategy_Create<IEngine_CreateMachine>
    {
        MachineProfile vmProfile;
        DiskPartition destinationStorage;
        StoragePerformance specifiedStorage;

        public Strategy_CreateMachine()
        {
            this.MachinePerfScope = MachinePerfScope.Host;
        }


        public override MachineProfile VMProfile
        {
            get
            {
                return vmProfile;
            }
            // Each assignment adds the profile's storage profiles and, if the disk set still has
            // no system disk, a dummy one, so even a null profile ends up with a system disk.
            set
            {
                vmProfile = value;

                if (vmProfile != null) AddVirtualDiskProfiles(vmProfile.StorageProfiles);

                if (VirtualDiskProfiles.HasSystemDisk == false) ComplementSystemDiskProfile();
            }
        }

        /// <summary>
        /// Builds a placeholder OS disk so that placement always has a system disk to place. Its
        /// size comes from the engine registry and defaults to 10 * 1024 = 10240. A negative stored
        /// value falls back to that default, while zero is kept. Location and condition are left
        /// null.
        /// </summary>
        private void ComplementSystemDiskProfile()
        {
            string itemName = "CreateVM_SystemDiskDummySize";
            int defaultValue = 10 * 1024;
            int size = EngineRegistry.GetValue(itemName, defaultValue);
            if (size < 0) size = defaultValue;

            StorageProfile profile = new StorageProfile();
            profile.Identifier = Guid.NewGuid();
            profile.Type = StorageType.Primary;
            profile.DiskType = DiskType.OSDisk;
            profile.Size = size;
            profile.Location = null;
            profile.Condition = null;

            AddDummyProfile(profile);

            EngineLogger.Trace1.Log("added dummy system profile (type={0},size={1})", profile.Type, profile.Size);
        }

        public DiskPartition DestinationStorage
        {
            get
            {
                return destinationStorage;
            }
            set
            {
                destinationStorage = value;
            }
        }

        List<HostMachinePerformance> qualifiedHosts = new List<HostMachinePerformance>();
        protected List<HostMachinePerformance> QualifiedHosts
        {
            get
            {
                return qualifiedHosts;
            }
        }

        public void AddCandidates(List<Machine> hosts, ResourcePoolSummary resourcePool)
        {
            foreach (Machine host in hosts)
            {
                AddCandidate(host, resourcePool);
            }
        }

        Dictionary<HostMachinePerformance, string> excludedHosts = new Dictionary<HostMachinePerformance, string>();
        public Dictionary<HostMachinePerformance, string> ExcludedHosts
        {
            get
            {
                return excludedHosts;
            }
        }

        /// <summary>
        /// A given destination datastore must resolve to known storage that is available for VMs,
        /// otherwise creation fails with a message naming the VM and the datastore. The resolved
        /// storage is set on the disk profiles before the host loop runs.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            if (destinationStorage != null)
            {
                specifiedStorage = GetStorage(destinationStorage);
                if (specifiedStorage == null) throw new FailOperationException(string.Format(Resource.CreateVM_CannotCreate_SpecifiedDatastoreNotFound, Engine.VMName, destinationStorage.Name));
                else if (specifiedStorage.VmAvailable == false) throw new FailOperationException(string.Format(Resource.CreateVM_CannotCreate_SpecifiedDatastoreNotAvailable, Engine.VMName, specifiedStorage.Name));

                VirtualDiskProfiles.SetSpecifiedStorage(specifiedStorage);
            }

            // Hosts that fail IsQualified are left out of QualifiedHosts, and their reasons stay
            // in ExcludedHosts.
            foreach (HostMachinePerformance host in hostPerfs.Values)
            {
                if (IsQualified(host)) qualifiedHosts.Add(host);
            }

            if (HostResourceUsage) Trace1.Log("cpu=?|{0},memory={1}|{2}", this.VMCpuReservation, this.VMMemorySize, this.VMMemoryReservation);
        }

        /// <summary>
        /// Inactive hosts are rejected first. After that, every disk profile needs at least one
        /// candidate storage on the host, and the first profile without one decides the recorded
        /// reason. Writing through the indexer replaces any earlier reason for the same host.
        /// Overrides call this first and then add their own checks.
        /// </summary>
        protected virtual bool IsQualified(HostMachinePerformance host)
        {
            if (host.IsNotActive)
            {
                Trace1.Log("{0} : not active", host.Name);
                excludedHosts[host] = string.Format(Resource.CreateVM_Detail_HostNotActive, host.Name);
                return false;
            }

            foreach (VirtualDiskProfile vp in VirtualDiskProfiles.All)
            {
                if (Cmdb.GetCandidateStorages(host, vp).Count <= 0)
                {
                    Trace1.Log("{0} : no candidate storages", host.Name);
                    excludedHosts[host] = DetailNoCandidateDatastores(host, vp);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Picks the most specific reason. When a datastore was specified, a host that lacks it, or
        /// lacks permission for it, is reported as such. Otherwise the generic message lists the
        /// profile's candidate storages.
        /// </summary>
        private string DetailNoCandidateDatastores(HostMachinePerformance host, VirtualDiskProfile vp)
        {
            if (specifiedStorage != null)
            {
                if (host.HasStorage(specifiedStorage) == false) return string.Format(Resource.CreateVM_Detail_NotFoundDatastoreSpecified, host.Name, specifiedStorage.Name);
                else if (Cmdb.IsPermitted(specifiedStorage, host) == false) return string.Format(Resource.CreateVM_Detail_NotPermittedDatastoreSpecified, host.Name, specifiedStorage.Name);
            }

            return string.Format(Resource.Create_Detail_NotFoundCandidateStorages, host.Name, vp.CandidateStorageString);
        }

        public override void Search()
        {
            Trace1.Log("called");

            // With no qualified hosts, estimation and reservation are skipped, but Output still
            // runs, so results are produced on both paths.
            if (QualifiedHosts.Count <= 0)
            {
                Trace1.Log("no qualified hosts");

                Output();

                return;
            }

            // Estimation and reservation are serialized with any other code that locks
            // StorageReservation.Instance. The ref flag makes the finally block release the lock
            // only if it was actually taken.
            bool ticketObtained = false;
            Monitor.Enter(StorageReservation.Instance, ref ticketObtained);
            try
            {
                InitForEstimation(QualifiedHosts);

                SearchAndReserveDestination();
            }
            finally
            {
                if (ticketObtained) Monitor.Exit(StorageReservation.Instance);
            }

            Output();
        }

        protected override void InitHostEstimation(HostMachinePerformance host)
        {
            int cost1, cost2;

            // The second argument is true when HostResourceUsage is off. The two costs returned
            // through the out parameters go straight to SetScore, whose weighting each subclass
            // defines.
            Cmdb.SetupHostEstimation(host, HostResourceUsage == false, out cost1, out cost2);

            Trace1.Log("{0} : cost={1}|{2}|{3}/{4},cpu={5}|{6}/{7},memory={8}|{9}/{10}", host.Name, host.EstimatedCost, cost1, cost2, host.Capacity, host.EstimatedUsage, host.EstimatedReservedCpuMHz, host.TotalCpuMHz, host.EstimatedMemoryUsage, host.EstimatedReservedMemorySize, host.MemorySize);

            SetScore(host, cost1, cost2);
        }

        protected abstract void SetScore(HostMachinePerformance host, int costActiveOrMaintenance, int costActiveOrRunning);

        protected abstract void SearchAndReserveDestination();

        /// <summary>
        /// Collects the distinct managers of all hosts, compared by Identifier, in first-seen
        /// order, skipping hosts that have no manager. Example: hosts with managers A, A and null
        /// give a list holding only A.
        /// </summary>
        public ICollection<Manager> GetAllManagers()
        {
            List<Manager> list = new List<Manager>();
            HashSet<Guid> hash = new HashSet<Guid>();
            foreach (HostMachinePerformance host in hostPerfs.Values)
            {
                Manager manager = Cmdb.GetManager((Machine)host);
                if (manager != null)
                {
                    if (hash.Contains(manager.Identifier) == false)
                    {
                        list.Add(manager);
                        hash.Add(manager.Identifier);
                    }
                }
            }

            return list;
        }
    }
}

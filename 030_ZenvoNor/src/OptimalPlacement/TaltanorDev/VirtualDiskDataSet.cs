/*
 * Holds per-disk placement data: each disk profile with its chosen storage, cost and size, plus
 * the best storage found for that disk on each host. VirtualDiskDataSet keeps the disks in
 * insertion order and tracks the system disk. VirtualDiskData caches best storages keyed by host
 * machine id.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.OptimalPlacement.TaltanorDev
{
    class VirtualDiskDataSet
    {
        List<VirtualDiskData> vdiskDataSet = new List<VirtualDiskData>();

        private VirtualDiskData systemDisk;

        public List<VirtualDiskData> All
        {
            get
            {
                return vdiskDataSet;
            }
        }

        public VirtualDiskData SystemDisk
        {
            get
            {
                return systemDisk;
            }
        }

        public void Add(VirtualDiskProfile profile, StoragePerformance storage, int cost, int size)
        {
            VirtualDiskData vdisk = new VirtualDiskData(profile, storage, cost, size);

            // When several system-disk profiles are added, the last becomes SystemDisk. When none
            // is added, it stays null.
            if (profile.IsSystemDisk) systemDisk = vdisk;

            vdiskDataSet.Add(vdisk);
        }
    }

    class VirtualDiskData
    {
        private VirtualDiskProfile profile;
        private StoragePerformance storage;
        private int cost;
        private int size;

        /// <summary>
        /// Keyed by MachineId, so different performance objects for the same machine share one
        /// entry.
        /// </summary>
        private Dictionary<Guid, StoragePerformance> bestStorages = new Dictionary<Guid, StoragePerformance>();

        public VirtualDiskProfile Profile
        {
            get
            {
                return profile;
            }
        }

        /// <summary>
        /// This property and the next ones read through to the profile, so they throw when the
        /// profile is null.
        /// </summary>
        public int Code
        {
            get
            {
                return profile.Code;
            }
        }

        public StorageType Type
        {
            get
            {
                return profile.Type;
            }
        }

        public bool IsSystemDisk
        {
            get
            {
                return profile.IsSystemDisk;
            }
        }


        public HashSet<string> RequiredTags
        {
            get
            {
                return profile.RequiredTags;
            }
        }

        public StoragePerformance Storage
        {
            get
            {
                return storage;
            }
        }

        public int Cost
        {
            get
            {
                return cost;
            }
        }

        public int Size
        {
            get
            {
                return size;
            }
        }

        public VirtualDiskData(VirtualDiskProfile profile, StoragePerformance storage, int cost, int size)
        {
            this.profile = profile;
            this.storage = storage;
            this.cost = cost;
            this.size = size;
        }

        public StoragePerformance GetBestStorage(HostMachinePerformance host)
        {
            // Returns null when no best storage has been recorded for this host.
            if (bestStorages.ContainsKey(host.MachineId) == false) return null;

            return bestStorages[host.MachineId];
        }

        /// <summary>
        /// Overwrites any earlier entry for the host. The storage must not be null, because its
        /// Name is logged.
        /// </summary>
        public void SetBestStorage(HostMachinePerformance host, StoragePerformance storage)
        {
            bestStorages[host.MachineId] = storage;
            EngineLogger.Trace1.Log("{0} : {1}({2}) : best={3}", host.Name, profile.Type, profile.Code, storage.Name);
        }
    }
}

/*
 * Converts a CMDB machine profile into the v20110902 response: the CPU and memory allocations
 * become profiles whose share is the weight mapped to an enum and lower-cased, and the system and
 * extended disks become disk profiles that carry their datastore tags from IDatastoreLogic. The
 * response is assembled through virtual create and set methods, so a later version can subclass
 * this logic, swap in its own response types and add fields in SetMachineProfile. A null input
 * yields a null result at each level.
 */
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Models.Base;
using SELVEVIK = ZenvoNor.WebConnector.Models.Common.v20110902;
using System.Collections.Generic;
using NSCr = ZenvoNor.WebConnector.Models.Responses.v20110902;

namespace ZenvoNor.WebConnector.Logics.Impl.v20110902
{
    // CMDB モデル (ZenvoNor.Model.MachineProfile) を出力用のモデルに変換する。

    public class MachineProfileLogic : LogicBase, ILogic
    {
        /// <summary>
        /// Each part is converted independently, so a missing CPU, memory or storage list leaves
        /// only that slot null.
        /// </summary>
        public SELVEVIK.MachineProfileBase CreateMachineProfileFromCmdbModel(MachineProfile machineProfile)
        {
            if (machineProfile == null)
            {
                return null;
            }

            var cpu = this.CreateCpuProfileFromCmdbModel(machineProfile.CpuProfile);
            var memory = this.CreateMemoryProfileFromCmdbModel(machineProfile.MemoryProfile);
            var disks = this.CreateDiskProfilesFromCmdbModel(machineProfile.StorageProfiles);

            return this.ConvertMachineProfile(
                cpu, memory, disks,
                machineProfile);
        }

        private SELVEVIK.CpuProfile CreateCpuProfileFromCmdbModel(ResourceAllocationBase cpuProfile)
        {
            if (cpuProfile == null)
            {
                return null;
            }

            // The weight is mapped to a CpuShare value; a custom weight is only logged at Info
            // level and is still output as its lower-case name.
            var cpuShare = cpuProfile.Weight.ToEnum<CpuShare>();
            if (cpuShare == CpuShare.Custom)
            {
                this.Logger.Info("Found custom CPU share: {0}", cpuProfile.Weight);
            }

            return new SELVEVIK.CpuProfile {
                Count = cpuProfile.VirtualQuantity,
                Limit = cpuProfile.Limit,
                Share = cpuShare.ToLowerString(),
                Reservation = cpuProfile.Reservation
            };
        }

        private SELVEVIK.MemoryProfile CreateMemoryProfileFromCmdbModel(ResourceAllocationBase memoryProfile)
        {
            if (memoryProfile == null)
            {
                return null;
            }

            // Same mapping as the CPU share, using MemoryShare.
            var memoryShare = memoryProfile.Weight.ToEnum<MemoryShare>();
            if (memoryShare == MemoryShare.Custom)
            {
                this.Logger.Info("Found custom Memory share: {0}", memoryProfile.Weight);
            }

            return new SELVEVIK.MemoryProfile {
                Size = memoryProfile.VirtualQuantity,
                Limit = memoryProfile.Limit,
                Share = memoryShare.ToLowerString(),
                Reservation = memoryProfile.Reservation
            };
        }

        /// <summary>
        /// Returns null when IsEmpty reports no profiles; when every profile is skipped, the empty
        /// list becomes null later in ConvertDiskProfiles.
        /// </summary>
        private IEnumerable<SELVEVIK.DiskProfile> CreateDiskProfilesFromCmdbModel(IList<StorageProfile> storageProfiles)
        {
            if (storageProfiles.IsEmpty())
            {
                return null;
            }

            var datastoreLogic = this.LogicFactory.Get<IDatastoreLogic>();

            var disks = new List<SELVEVIK.DiskProfile>();
            foreach (var sp in storageProfiles)
            {
                // Only system and extended disks are output; every other storage type is traced
                // and left out.
                if (sp.Type != StorageType.SystemDisk && sp.Type != StorageType.ExtendedDisk)
                {
                    this.Logger.Trace("Unsupported storage profile: type={0}, slot={1}", sp.Type, sp.GetDeviceSlot());
                    continue;
                }

                // GetDatastoreTags never returns null, so DatastoreTags is always set, empty when
                // no volume tags are found; each disk does its own lookup.
                disks.Add(this.ConvertDiskProfile(sp, datastoreLogic.GetDatastoreTags(sp)));                
            }
            return disks;
        }

        protected SELVEVIK.MachineProfileBase ConvertMachineProfile(
            SELVEVIK.CpuProfile cpu,
            SELVEVIK.MemoryProfile memory,
            IEnumerable<SELVEVIK.DiskProfile> disks,
            MachineProfile machineProfile)
        {
            // SetMachineProfile runs last, so a subclass hook sees CPU, memory and disks already
            // filled in.
            var dest = this.CreateMachineProfile();
            dest.CPU = cpu;
            dest.Memory = memory;
            this.SetDiskProfiles(dest, disks);
            this.SetMachineProfile(dest, machineProfile);
            return dest;
        }

        protected virtual void SetDiskProfiles(SELVEVIK.MachineProfileBase r, IEnumerable<SELVEVIK.DiskProfile> disks)
        {
            // The cast assumes CreateMachineProfile returned an SELVEVIK.MachineProfile; an override
            // that changes one must change the other.
            var r2 = (SELVEVIK.MachineProfile)r;
            r2.Disks = this.ConvertDiskProfiles(disks);
        }

        protected SELVEVIK.DiskProfiles ConvertDiskProfiles(IEnumerable<SELVEVIK.DiskProfile> disks)
        {
            // No disks gives null rather than an empty collection.
            if (disks.IsEmpty())
            {
                return null;
            }

            return disks.ToCollection<SELVEVIK.DiskProfiles, SELVEVIK.DiskProfile>();
        }

        protected virtual SELVEVIK.DiskProfile ConvertDiskProfile(StorageProfile diskProfile, StringCollection tags)
        {
            var dest = this.CreateDiskProfile();
            dest.DeviceSlot = diskProfile.GetDeviceSlot();
            dest.Type = diskProfile.Type.ToLowerString();
            dest.DiskType = diskProfile.DiskType.ToJsonString();
            dest.DatastoreTags = tags;
            dest.Size = diskProfile.Size;

            return dest;
        }

        /// <summary>
        /// Extension point for later versions; the base version adds nothing.
        /// </summary>
        protected virtual void SetMachineProfile(SELVEVIK.MachineProfileBase r, MachineProfile machineProfile)
        {
            // Do nothing
        }

        protected virtual SELVEVIK.MachineProfileBase CreateMachineProfile()
        {
            return new SELVEVIK.MachineProfile();
        }

        protected virtual SELVEVIK.DiskProfile CreateDiskProfile()
        {
            return new SELVEVIK.DiskProfile();
        }
    }
}

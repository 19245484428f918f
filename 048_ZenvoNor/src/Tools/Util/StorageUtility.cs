/*
 * Storage lookups that query Context.Instance.Proxy and filter the results by name, number,
 * identifier or type flag. The single-item finders return the last match and set the ref duplicate
 * counter to the number of matches, so a count above one means several items fit. The enumerators
 * remove duplicates by identifier or name and keep the first item seen. Names are compared without
 * regard to case, except volume names, where isIgnore decides.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;

namespace ZenvoNor.Tools.Util
{
    using Machine = ZenvoNor.Model.Machine;

    class StorageUtility
    {
        /// <summary>
        /// 指定した Disk Array が管理しているディスク ボリュームの一覧を列挙します。
        /// </summary>
        public static IEnumerable<DiskVolume> EnumerateDiskVolumeByDiskArrayId(Guid diskArrayId)
        {
            // Keying by Identifier means a volume reported as both Managed and Discovered appears
            // once, and the Managed copy is kept because it is added first.
            Dictionary<Guid, DiskVolume> all_volumes = new Dictionary<Guid, DiskVolume>();

            // An empty id returns an empty collection without calling the proxy.
            if (diskArrayId == Guid.Empty) return all_volumes.Values;

            // (1) Managed
            foreach (DiskVolume volume in Context.Instance.Proxy.EnumerateDiskVolumeByDiskArrayIdAndManaged(diskArrayId, ManagedStatus.Managed))
            {
                if (!all_volumes.ContainsKey(volume.Identifier))
                {
                    all_volumes.Add(volume.Identifier, volume);
                }
            }

            // (2) Discovered
            foreach (DiskVolume volume in Context.Instance.Proxy.EnumerateDiskVolumeByDiskArrayIdAndManaged(diskArrayId, ManagedStatus.Discovered))
            {
                if (!all_volumes.ContainsKey(volume.Identifier))
                {
                    all_volumes.Add(volume.Identifier, volume);
                }
            }
            return all_volumes.Values;
        }

        public static DiskArray GetDiskArrayByName(string diskArrayName, string serialNum, ref int duplicate)
        {
            DiskArray ret = null;

            // An empty name returns null and leaves duplicate unchanged, because the counter is
            // reset only after this check.
            if (string.IsNullOrEmpty(diskArrayName)) return ret;

            duplicate = 0;
            DiskArray[] diskarrays = Context.Instance.Proxy.EnumerateDiskArray().ToArray();
            foreach (DiskArray diskArray in diskarrays)
            {
                if (diskArray.Name.ToLower() != diskArrayName.ToLower()) continue;
                // The serial filter applies only when serialNum is given. For example, two arrays
                // named "A" and no serial give duplicate 2 and return the later array.
                if (!string.IsNullOrEmpty(serialNum) && serialNum.ToLower() != diskArray.SerialNumber.ToLower())
                    continue;
                ret = diskArray;
                duplicate++;
            }
            return ret;
        }

        public static StoragePool GetStoragePool(DiskArray diskArray, string poolId, ref int duplicate)
        {
            StoragePool ret = null;

            // An empty poolId returns null and leaves duplicate untouched; otherwise diskArray
            // must be non-null, because its Identifier is read.
            if (string.IsNullOrEmpty(poolId)) return ret;

            duplicate = 0;
            foreach (StoragePool pool in Context.Instance.Proxy.EnumerateStoragePoolForResourceByDiskArrayId(diskArray.Identifier))
            {
                if (pool.PoolId.ToLower() != poolId.ToLower()) continue;
                ret = pool;
                duplicate++;
            }
            return ret;
        }

        public static Guid[] EnumerateStoragePoolIdByName(List<string> nameList)
        {
            List<Guid> idList = new List<Guid>();

            if (nameList == null || nameList.Count == 0) return idList.ToArray();

            foreach (StoragePool pool in Context.Instance.Proxy.EnumerateStoragePoolResource())
            {
                // Skips pools already collected, so each identifier appears at most once in the
                // result.
                if (idList.Contains(pool.Identifier)) continue;
                if (nameList.Exists(
                    delegate(string keyword)
                    {
                        return string.Equals(keyword, pool.Name, StringComparison.CurrentCultureIgnoreCase);
                    }))
                {
                    idList.Add(pool.Identifier);
                }
            }
            return idList.ToArray();
        }
        public static DiskVolume GetDiskVolume(DiskArray diskArray, int? diskVolumeNumber, string diskVolumeName, bool isIgnore, ref int duplicate)
        {
            DiskVolume ret = null;

            // Returns null unless a number or a name is given, and duplicate is not reset in that
            // case.
            if (diskVolumeNumber == null && String.IsNullOrEmpty(diskVolumeName)) return ret;

            duplicate = 0;
            foreach (DiskVolume diskVolume in Context.Instance.Proxy.EnumerateDiskVolumeByDiskArray(diskArray))
            {
                if (diskVolumeNumber != null)
                {
                    if (diskVolume.Number != diskVolumeNumber)
                        continue;
                }
                // If both a number and a name are given, both must match; if only a number is
                // given, any name passes. isIgnore is string.Compare's ignoreCase argument.
                if (string.IsNullOrEmpty(diskVolumeName) || 0 == string.Compare(diskVolume.Name, diskVolumeName, isIgnore))
                {
                    ret = diskVolume;
                    duplicate++;
                }
            }
            return ret;
        }

        /// <summary>
        /// 指定した VMServer が管理している データストア の一覧を列挙する。
        /// </summary>
        public static Dictionary<string, DiskPartition> EnumerateDataStoreByVMServerId(Guid vmsMachineId)
        {
            Dictionary<string, DiskPartition> disks = new Dictionary<string, DiskPartition>();
            // Unlike the other enumerators, an empty id returns null rather than an empty
            // dictionary.
            if (vmsMachineId == Guid.Empty) return null;

            foreach (DiskPartition partition in Context.Instance.Proxy.EnumerateDiskPartitionByMachineId(vmsMachineId))
            {
                // Type is a bit set: a partition is kept only if the DataStore bit is set and it
                // has a name, and the first partition with a given name wins.
                if ((partition.Type & DiskType.DataStore) != DiskType.DataStore) continue;
                if (string.IsNullOrEmpty(partition.Name)) continue;
                if (disks.ContainsKey(partition.Name)) continue;
                disks.Add(partition.Name, partition);
            }
            return disks;
        }
        public static bool IsRdmUsingDisk(Machine vmsMachine, DiskVolume diskVolume)
        {
            // A null or non-VMServer machine, or a volume without a UniqueId, returns false before
            // the proxy is queried; diskVolume itself must be non-null.
            if (vmsMachine == null || (vmsMachine.Type & MachineType.VMServer) != MachineType.VMServer) return false;

            if (string.IsNullOrEmpty(diskVolume.UniqueId)) return false;

            bool ret = false;
            foreach (LunSetting lunSetting in Context.Instance.Proxy.EnumerateAvailableRdmLunSetting(vmsMachine.Identifier))
            {
                if (string.IsNullOrEmpty(lunSetting.UniqueId)) continue;
                // The result is true if any available LUN setting has the volume's UniqueId
                // (case-insensitive) and the Rdm flag. The loop keeps running after a match, but
                // the result stays true.
                if (lunSetting.UniqueId.ToLower() != diskVolume.UniqueId.ToLower()) continue;
                if ((lunSetting.DiskType & DiskType.Rdm) != DiskType.Rdm) continue;
                ret = true;
            }
            return ret;
        }

    }
}

/*
 * Serves disk array, storage pool and disk volume queries. Arrays come from the client, and the
 * pools of each array are summed into array-level sizes; pools and managed volumes are converted
 * into v20130406 responses, or v20141225 ones with tags. Lookups by name throw HTTP not-found
 * exceptions, and null client results are treated as empty. A volume's response instance comes
 * from a version logic taken from LogicFactory. Converting each volume makes one extra client call
 * to decide whether it is in use.
 */
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using DiskArray = ZenvoNor.WebConnector.Models.Responses.v20130406.DiskArray;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Cache;
using ZenvoNor.WebConnector.Logics.Impl.v20130406;
using LogicV20141225 = ZenvoNor.WebConnector.Logics.Impl.v20141225;
using ZenvoNor.WebConnector.Models.Responses.v20130406;
using NSCrV20141225 = ZenvoNor.WebConnector.Models.Responses.v20141225;
using DiskVolume = ZenvoNor.WebConnector.Models.Responses.v20130406.DiskVolume;
using StoragePool = ZenvoNor.WebConnector.Models.Responses.v20130406.StoragePool;

namespace ZenvoNor.WebConnector.Logics
{
    public partial class StorageLogic : LogicBase, IStorageLogic
    {
        /// <summary>
        /// Running totals of the four pool size fields, filled by SumStorageSize.
        /// </summary>
        internal class StorageSize
        {
            public long Size;
            public long Usage;
            public long PhysicalSize;
            public long ConsumedSize;

        }

        public DiskArrays EnumerateDiskArray()
        {
            var r = new DiskArrays();
            // Arrays are sorted by name, and the client is asked for pools once per array.
            foreach (var array in (Client.EnumerateDiskArray() ?? new DiskArrayCollection()).OrderBy(e => e.Name))
            {
                var size = this.SumStorageSize(this.EnumerateStoragePoolModels(array));
                r.Add(new DiskArray
                {
                    Name = array.Name,
                    SerialNumber = array.SerialNumber,
                    Type = array.Type,
                    LimitSize = size.Size,
                    AllocatedSize = size.Usage,
                    PhysicalCapacity = size.PhysicalSize,
                    ConsumedSize = size.ConsumedSize,
                });
            }
            return r;
        }

        public StoragePools EnumerateStoragePool(string diskArrayName, string serialNumber)
        {
            // Throws when no array matches; the pools are sorted by name.
            var array = this.GetDiskArray(diskArrayName, serialNumber);
            var r = new StoragePools();
            r.AddRange(this.EnumerateStoragePoolModels(array).OrderBy(e => e.Name).Select(e => this.ConvertStoragePool(e)));
            return r;
        }

        public StoragePool GetStoragePool(string diskArrayName, string serialNumber, string storagePool)
        {
            var array = this.GetDiskArray(diskArrayName, serialNumber);
            // The first pool with an exact name match, or a not-found exception.
            var pool = this.EnumerateStoragePoolModels(array).FirstOrDefault(e => e.Name == storagePool);
            if (pool == null)
            {
                throw new HttpStoragePoolNotFoundException(diskArrayName, serialNumber, storagePool);
            }
            return this.ConvertStoragePool(pool);
        }

        /// <summary>
        /// The disk array of that name and (when given) serial number.
        /// </summary>
        public Model.DiskArray GetDiskArray(string diskArrayName, string serialNumber)
        {
            // A blank serial matches any serial, so with two arrays named "A" and no serial given,
            // the first one the client returns is used.
            var array = (Client.EnumerateDiskArray() ?? new DiskArrayCollection()).FirstOrDefault(e =>
                e.Name == diskArrayName && (serialNumber.IsBlank() || e.SerialNumber == serialNumber));
            if (array == null)
            {
                throw new HttpDiskArrayNotFoundException(diskArrayName, serialNumber);
            }
            return array;
        }

        internal IEnumerable<Model.StoragePool> EnumerateStoragePoolModels(Model.DiskArray array)
        {
            return Client.EnumerateStoragePoolForResourceByDiskArrayId(array.Identifier) ?? new Model.StoragePool[0];
        }

        /// <summary>
        /// Adds each field across the pools, e.g. sizes 100 and 50 give Size 150; no pools give all
        /// zeros.
        /// </summary>
        internal StorageSize SumStorageSize(IEnumerable<Model.StoragePool> pools)
        {
            var r = new StorageSize();
            foreach (var pool in pools)
            {
                r.Size += pool.Size;
                r.Usage += pool.Usage;
                r.PhysicalSize += pool.PhysicalSize;
                r.ConsumedSize += pool.ConsumedSize;
            }
            return r;
        }

        internal StoragePool ConvertStoragePool(Model.StoragePool pool)
        {
            return new StoragePool
            {
                Name = pool.Name,
                PoolType = pool.Type.ToString(),
                DiskType = pool.DiskStandardType,
                RAID = pool.RaidType,
                LimitSize = pool.Size,
                AllocatedSize = pool.Usage,
                PhysicalCapacity = pool.PhysicalSize,
                ConsumedSize = pool.ConsumedSize,
                DiskVolumeCount = pool.DiskVolumeCount,
                Tags = pool.Tag.ToTagCollection(),
            };
        }

        /// <summary>
        /// The managed disk volumes of the array, by number, each converted by the version's logic
        /// (with their tags for v20141225).
        /// </summary>
        internal T EnumerateDiskVolumeInternal<T, E>(string diskArrayName, string serialNumber, DiskVolumeLogic logic, bool withTags)
            where T : List<E>, new()
            where E : DiskVolume
        {
            var array = this.GetDiskArray(diskArrayName, serialNumber);
            // Only managed volumes are listed, ordered by Number; the cast to E throws if the
            // logic creates a different type.
            return (Client.EnumerateDiskVolumeDetailByDiskArrayId(array.Identifier, ManagedStatus.Managed) ?? new DiskVolumeDetail[0])
                .OrderBy(e => e.Number)
                .Select(e => (E)this.ConvertDiskVolume(e, logic, withTags))
                .ToCollection<T, E>();
        }

        internal E GetDiskVolumeInternal<E>(string diskArrayName, string serialNumber, string diskVolume, DiskVolumeLogic logic, bool withTags)
            where E : DiskVolume
        {
            var array = this.GetDiskArray(diskArrayName, serialNumber);
            // The first managed volume with an exact name match, or a not-found exception.
            var volume = (Client.EnumerateDiskVolumeDetailByDiskArrayId(array.Identifier, ManagedStatus.Managed) ?? new DiskVolumeDetail[0])
                .FirstOrDefault(e => e.Name == diskVolume);
            if (volume == null)
            {
                throw new HttpDiskVolumeNotFoundException(diskArrayName, serialNumber, diskVolume, null);
            }
            return (E)this.ConvertDiskVolume(volume, logic, withTags);
        }

        internal DiskVolume ConvertDiskVolume(DiskVolumeDetail volume, DiskVolumeLogic logic, bool withTags)
        {
            // The version logic creates the instance, so its runtime type decides whether the tag
            // step below can apply.
            var r = logic.CreateDiskVolume();
            r.Name = volume.Name;
            r.Number = volume.Number;
            r.UniqueId = volume.UniqueId;
            r.StoragePool = volume.StoragePoolName;
            r.Shared = volume.SharedFlag;
            // A volume is used while some host has it assigned.
            r.Used = (Client.EnumerateHostByDiskVolumeId(volume.Identifier) ?? new ServerDefinitionCollection()).Count > 0;
            r.Size = volume.Size;
            // Tags are copied only when asked for and the instance is the v20141225 type; the
            // v20130406 path passes false and gets the base type.
            var tagged = r as NSCrV20141225.DiskVolume;
            if (withTags && tagged != null)
            {
                tagged.Tags = volume.Tag.ToTagCollection();
            }
            return r;
        }

        public DiskVolumes EnumerateDiskVolume(string diskArrayName, string serialNumber)
        {
            // The v20130406 shape, without tags.
            var logic = this.LogicFactory.Get<DiskVolumeLogic>();
            return this.EnumerateDiskVolumeInternal<DiskVolumes, DiskVolume>(diskArrayName, serialNumber, logic, false);
        }

        public NSCrV20141225.DiskVolumes EnumerateDiskVolume2(string diskArrayName, string serialNumber)
        {
            // The v20141225 logic creates tag-capable volumes, and true turns the tag copy on.
            var logic = this.LogicFactory.Get<LogicV20141225.DiskVolumeLogic>();
            return this.EnumerateDiskVolumeInternal<NSCrV20141225.DiskVolumes, NSCrV20141225.DiskVolume>(diskArrayName, serialNumber, logic, true);
        }

        public NSCrV20141225.DiskVolume GetDiskVolume2(string diskArrayName, string serialNumber, string diskVolume)
        {
            // Single-volume counterpart of EnumerateDiskVolume2, with tags.
            var logic = this.LogicFactory.Get<LogicV20141225.DiskVolumeLogic>();
            return this.GetDiskVolumeInternal<NSCrV20141225.DiskVolume>(diskArrayName, serialNumber, diskVolume, logic, true);
        }
    }
}

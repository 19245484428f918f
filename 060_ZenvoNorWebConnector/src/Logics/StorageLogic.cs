using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Cache;
using ZenvoNor.WebConnector.Logics.Impl.v20130406;
using LogicV20141225 = ZenvoNor.WebConnector.Logics.Impl.v20141225;
using ZenvoNor.WebConnector.Models.Responses.v20130406;
using NSCrV20141225 = ZenvoNor.WebConnector.Models.Responses.v20141225;

namespace ZenvoNor.WebConnector.Logics
{
    public partial class StorageLogic : LogicBase, IStorageLogic
    {
        /// <summary>
        /// Holds size figures as 64-bit values so large byte or megabyte totals do not overflow.
        /// </summary>
        internal class StorageSize
        {
            public long Size;
            public long Usage;
            public long PhysicalSize;
            public long ConsumedSize;

        }

        public DiskVolumes EnumerateDiskVolume(string diskArrayName, string serialNumber)
        {
            var logic = this.LogicFactory.Get<DiskVolumeLogic>();
            // The final flag is false for the older response version and true for v20141225; both
            // versions share the same internal enumeration.
            return this.EnumerateDiskVolumeInternal<DiskVolumes, DiskVolume>(diskArrayName, serialNumber, logic, false);
        }

        public NSCrV20141225.DiskVolumes EnumerateDiskVolume2(string diskArrayName, string serialNumber)
        {
            var logic = this.LogicFactory.Get<LogicV20141225.DiskVolumeLogic>();
            return this.EnumerateDiskVolumeInternal<NSCrV20141225.DiskVolumes, NSCrV20141225.DiskVolume>(diskArrayName, serialNumber, logic, true);
        }

        public NSCrV20141225.DiskVolume GetDiskVolume2(string diskArrayName, string serialNumber, string diskVolume)
        {
            var logic = this.LogicFactory.Get<LogicV20141225.DiskVolumeLogic>();
            return this.GetDiskVolumeInternal<NSCrV20141225.DiskVolume>(diskArrayName, serialNumber, diskVolume, logic, true);
        }
    }
}

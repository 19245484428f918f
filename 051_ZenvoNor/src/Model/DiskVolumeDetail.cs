/*
 * Extends DiskVolume with disk array and storage pool names and a profile source, plus a
 * collection type for such details.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    public class DiskVolumeDetail : DiskVolume
    {
        public DiskVolumeDetail()
        {
        }

        public DiskVolumeDetail(DiskVolume diskVolume, ProfileSource source)
        {
            // The base DiskVolume constructor has already run, setting HardwareStatus to Ready and
            // calling ResetDiff, before Copy takes the values from the given volume.
            this.Copy<DiskVolume>(diskVolume);
            Source = source;
        }

        [DataMember]
        public String DiskArrayName { get; set; }
        [DataMember]
        public String StoragePoolName { get; set; }
        [DataMember]
        public ProfileSource Source { get; set; }
    }

    [CollectionDataContract]
    public class DiskVolumeDetailCollection : ModelCollection<DiskVolumeDetail>
    {
        public DiskVolumeDetailCollection()
            : base()
        {
        }
    }
}

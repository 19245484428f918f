using System;
using System.Collections.Generic;
using Caltetix.SystemMonitor.Performance;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ReportDocument
{
    /// <summary>
    /// A storage of the report: a disk partition of a virtual machine server (datastore or raw
    /// device) with the LUN, array and pool behind it. The status that the server reports is set
    /// later (<see cref="StorageStatus"/>).
    /// </summary>
    internal class StorageData : ISysmonTargetData
    {
        public Model.DiskPartition DiskPartition { get; private set; }
        public Model.DiskVolume DiskVolume { get; private set; }
        public Model.DiskArray DiskArray { get; private set; }
        public Model.StoragePool StoragePool { get; private set; }
        public Model.DatastoreSetting DatastoreSetting { get; private set; }
        public Model.Storage StorageStatus { get; set; }
        public List<string> Tags { get; private set; }

        public bool IsDatastore
        {
            get { return DiskPartition != null && (DiskPartition.Type & DiskType.Datastore) == DiskType.Datastore; }
        }

        public bool IsRdm
        {
            get { return DiskPartition != null && (DiskPartition.Type & DiskType.Rdm) == DiskType.Rdm; }
        }

        /// <summary>A datastore that virtual machines may be created on.</summary>
        public bool IsCandidateDatastore
        {
            get { return IsDatastore && DatastoreSetting != null && DatastoreSetting.CandidateFlag; }
        }

        #region ISysmonTargetData

        public string Name
        {
            get { return DiskVolume != null ? DiskVolume.Name : DiskPartition.Name; }
        }

        public string SysmonTargetPath { get; private set; }

        public List<PerformanceDataSeries> Performance { get; set; }

        #endregion

        public static StorageData New(Model.DiskPartition partition, Model.DatastoreSetting setting, Transaction session)
        {
            var sd = new StorageData { DiskPartition = partition, DatastoreSetting = setting, Tags = new List<string>() };
            if (partition.DiskVolumeId != Guid.Empty)
            {
                sd.DiskVolume = session.GetDao<Dao.DiskVolume>().Read(partition.DiskVolumeId);
            }
            if (sd.DiskVolume != null)
            {
                sd.DiskArray = session.GetDao<Dao.DiskArray>().Read(sd.DiskVolume);
                sd.StoragePool = session.GetDao<Dao.StoragePool>().ReadByDiskVolumeId(sd.DiskVolume.Identifier);
                if (!string.IsNullOrEmpty(sd.DiskVolume.Tag))
                {
                    sd.Tags.AddRange(sd.DiskVolume.Tag.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                }
                // The performance monitor knows a LUN by its array's name and unique id.
                if (sd.DiskArray != null)
                {
                    sd.SysmonTargetPath = sd.DiskArray.Name + "\\" + sd.DiskVolume.UniqueId;
                }
            }
            foreach (var tag in session.GetDao<Dao.Tag>().Enumerate(partition.Identifier))
            {
                if (!sd.Tags.Contains(tag.Keyword))
                {
                    sd.Tags.Add(tag.Keyword);
                }
            }
            return sd;
        }
    }
}

/*
 * Produces HBA parts for hosts and VMs, where each HBA carries a disk controller that holds the
 * volume. For a host scope it emits one HBA per ordinary volume, then one per raw device mapping
 * volume, then one per physical HBA, in that order. Cluster shared volumes come from a separate
 * overload. A VM disk with no matching controller gets an HBA of its own.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class HyperVHba : PartsStructure
    {
        private HyperVHba(Parts model)
            : base(model)
        { }
        internal static List<HyperVHba> Convert(HyperVScope scope)
        {
            List<HyperVHba> hbaList = new List<HyperVHba>();

            HyperVHba hba;
            foreach (VolumeInfo volInfo in scope.VolumeList)
            {
                hba = new HyperVHba(Converter.ToPartsHba(volInfo));
                hba.DiskController = HyperVDiskController.Convert(scope, volInfo);
                hbaList.Add(hba);
            }
            foreach (VolumeInfo volInfo in scope.RawDeviceMappingVolumeList)
            {
                hba = new HyperVHba(Converter.ToPartsHba(volInfo));
                hba.DiskController = HyperVDiskController.Convert(scope, volInfo);
                hbaList.Add(hba);
            }
            HyperVHba hostHba;
            // Physical HBAs get no DiskController, unlike the volume-based entries above.
            foreach (HBAInfo info in scope.HBAList)
            {
                hostHba = new HyperVHba(Converter.ToPartsHba(info));
                hbaList.Add(hostHba);
            }
            return hbaList;
        }
        internal static List<HyperVHba> Convert(HyperVScope scope, HyperVCluster cluster)
        {
            List<HyperVHba> hbaList = new List<HyperVHba>();
            foreach (VolumeInfo volInfo in cluster.GetCSVInfoList())
            {
                // A foreach variable cannot be passed by ref, so a copy is made.
                // UpdateISODatastore may change the copy, and the copy is used for the HBA and
                // controller, while the SCSI id in the log is still read from the original.
                VolumeInfo volInfoCopy = volInfo;
                scope.UpdateISODatastore(ref volInfoCopy);
                // Joins port, bus, target id and logical unit with hyphens; for example, 2, 0, 1
                // and 3 give "2-0-1-3". The result is used only in the debug log.
                string scsiid = string.Format("{0}-{1}-{2}-{3}", volInfo.SCSIPort, volInfo.SCSIBus,
                    volInfo.SCSITargetId, volInfo.SCSILogicalUnit);

                Logger.Debug.Log("CSVInfo: [Path {0}] [ScsiId {1}] [UniqueId {2}] [TotalSize {3}] [Freespace {4}]",
                    volInfoCopy.Name, scsiid, volInfoCopy.UniqueId,
                    volInfoCopy.TotalSize, volInfoCopy.Freespace);

                HyperVHba hba = new HyperVHba(Converter.ToPartsHba(volInfoCopy));
                hba.DiskController = HyperVDiskController.Convert(scope, volInfoCopy);
                hbaList.Add(hba);
            }
            return hbaList;
        }
        internal static HyperVHba Convert(VMDisk disk)
        {
            return new HyperVHba(Converter.ToPartsHba(disk)) { DiskController = HyperVDiskController.Convert(disk) };
        }
    }
}

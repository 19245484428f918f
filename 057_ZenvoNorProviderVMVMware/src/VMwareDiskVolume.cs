/*
 * Builds disk volume models for a VM's virtual disks and CD-ROM drives, and also for host SCSI
 * LUNs and datastores. For VM devices, Convert dispatches by device type, builds the volume
 * through a private constructor, and then attaches the image from VMwareDiskImage.Convert as
 * DiskPartition. The volume number packs controller type, bus and unit into one integer. Weight,
 * limit and reservation come from the disk's storage I/O allocation. CreateStorageProfile reads
 * the partition and that partition's own parent datastore, so it gives output only after
 * DiskPartition has been attached.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    public class VMwareDiskVolume : DiskVolumeStructure
    {
        #region private Constructor
        private VMwareDiskVolume(VirtualMachine vm, VimApi.VirtualController ctrl, VimApi.VirtualDisk vdisk)
        {
            Model.Name = vdisk.deviceInfo.label;
            Model.Type = DiskVolumeType.Physical;
            Model.SharedFlag = false;
            // capacityInKB divided by 1024 gives MB, so 2097152 KB becomes 2048.
            Model.Size = (int)(vdisk.capacityInKB / 1024);
            Model.Usage = 0;
            Model.Number = this.ConvertNumber(ctrl, vdisk);
            Model.DiskArrayId = Guid.Empty;
            Model.ManagedStatus = ManagedStatus.Unknown;

            Lun = vdisk.unitNumber;
            // 1000 is the default weight, the same value the normal share level maps to;
            // ConvertMetrics below replaces it when the disk has an allocation.
            Weight = 1000;
            this.ConvertMetrics(this, vdisk);
        }
        private VMwareDiskVolume(VirtualMachine vm, VimApi.VirtualController ctrl, VimApi.VirtualCdrom vCdrom)
        {
            Model.Name = vCdrom.deviceInfo.label;
            Model.Type = DiskVolumeType.Physical_CDDrive;
            Model.SharedFlag = false;
            // CD drives get no size and no I/O metrics; Weight, Limit and Reservation keep their
            // base defaults.
            Model.Size = 0;
            Model.Usage = 0;
            Model.Number = this.ConvertNumber(ctrl, vCdrom);
            Model.DiskArrayId = Guid.Empty;
            Model.ManagedStatus = ManagedStatus.Unknown;

            Lun = vCdrom.unitNumber;
        }
        private VMwareDiskVolume(HostSystem host, VimApi.ScsiLun lun)
        {
            Model.Name = lun.canonicalName;
            Model.Type = DiskVolumeType.LogicalUnit;
            string value = null;
            // A canonical name is read only when the manager version check is false. A blank
            // result becomes null, and any other result is lowercased.
            if (!host.Conn.ValidateManagerVersion40Under(host.Product))
            {
                value = ScsiLunObject.GetCanonicalName(lun, null);
            }
            Model.UniqueId = string.IsNullOrWhiteSpace(value) ? null : value.ToLower();
            Model.SharedFlag = false;
            Model.Size = 0;
            Model.Usage = 0;
            Model.Number = 0;
            Model.DiskArrayId = Guid.Empty;
            Model.ManagedStatus = ManagedStatus.Unknown;
        }
        /// <summary>
        /// Only the datastore name is taken from the info; all numeric fields stay zero.
        /// </summary>
        private VMwareDiskVolume(HostSystem host, VimApi.DatastoreInfo dsInfo)
        {
            Model.Name = dsInfo.name;
            Model.Type = DiskVolumeType.LogicalUnit;
            Model.SharedFlag = false;
            Model.Size = 0;
            Model.Usage = 0;
            Model.Number = 0;
            Model.DiskArrayId = Guid.Empty;
            Model.ManagedStatus = ManagedStatus.Unknown;
        }
        #endregion

        #region internal method
        /// <summary>
        /// Gives null when there is no partition, or when the partition is flagged NoManage and has
        /// a negative size. NoManage partitions become Local profiles, and all others become
        /// Shared. Size and name come from the partition, while number and device name come from
        /// this volume.
        /// </summary>
        internal StorageProfile CreateStorageProfile()
        {
            var partition = this.DiskPartition;
            if (partition == null)
            {
                return null;
            }

            bool noManageDisk = (partition.Model.Type & DiskType.NoManage) == DiskType.NoManage;
            // 見積書記載のディスク位置情報が存在しない場合はStorageProfileを生成しない                        
            if (noManageDisk && partition.Model.Size < 0)
            {
                return null;
            }

            var sp = new StorageProfile();
            sp.Type = noManageDisk ? StorageType.Local : StorageType.Shared;
            sp.DiskType = partition.Model.Type;
            sp.ResourceType = ResourceType.DISK_VOLUME;
            sp.Number = Model.Number;
            sp.DeviceName = Model.Name;
            sp.Name = partition.Model.Name;
            sp.Size = partition.Model.Size;
            sp.Weight = this.Weight;
            sp.Limit = this.Limit;
            sp.Reservation = this.Reservation;

            // A location is set only when the partition's own parent is a datastore, as for VMDK
            // and ISO images. In that case it is the datastore name.
            if ((partition.DiskPartition != null) &&
                (partition.DiskPartition is VMwareDatastore))
            {
                var vVmds = partition.DiskPartition as VMwareDatastore;
                sp.Location = vVmds.Model.Name;
            }

            return sp;
        }
        #endregion

        #region private method

        /// <summary>
        /// An exception while reading the allocation is logged and ignored; any values already
        /// assigned before the failure are kept.
        /// </summary>
        private void ConvertMetrics(VMwareDiskVolume volume, VimApi.VirtualDisk disk)
        {
            try
            {
                if (disk.storageIOAllocation.IsNotNull())
                {
                    volume.Weight = VMwareDiskVolume.ConvertShare(disk.storageIOAllocation.shares);

                    volume.Limit = (int)disk.storageIOAllocation.limit;
                    // A limit of -1 is stored as 0.
                    if (-1 == volume.Limit)
                    {
                        volume.Limit = 0;
                    }

                    volume.Reservation = disk.storageIOAllocation.reservation;
                }
            }
            catch (Exception ex)
            {
                Logger.Information.Error(ex.Message);
                return;
            }
        }

        /// <summary>
        /// Maps a share level to a weight: custom gives the raw shares value, high gives 2000,
        /// normal gives 1000 and low gives 500. A null info or an unrecognised level gives 1000.
        /// </summary>
        internal static int ConvertShare(VimApi.SharesInfo info)
        {
            if (info == null)
            {
                Logger.Information.Trace1("info is null.");
                return 1000;
            }
            if (Object.Equals(info.level, VimApi.SharesLevel.custom))
            {
                return info.shares;                
            }
            else if (Object.Equals(info.level, VimApi.SharesLevel.high))
            {
                return 2000;
            }
            else if (Object.Equals(info.level, VimApi.SharesLevel.normal))
            {
                return 1000;
            }
            else if (Object.Equals(info.level, VimApi.SharesLevel.low))
            {
                return 500;
            }

            Logger.Information.Trace1("level is unknown.");
            return 1000;
        }

        /// <summary>
        /// Encodes the number as vtype*100000 + bus*1000 + unit*10 + 1. For example, vtype 2, bus 1
        /// and unit 3 give 201031. Bus and unit are clamped to 99 so their fields cannot overlap. A
        /// null controller or device gives 0.
        /// </summary>
        private int ConvertNumber(VimApi.VirtualController ctrl, VimApi.VirtualDevice vdevice)
        {
            if (ctrl == null || vdevice == null)
            {
                return 0;
            }

            int vtype = ctrl.GetVolumeTypeNumber();
            int bus = ctrl.busNumber;
            int unitnum = vdevice.unitNumber;

            if (bus < 0 || bus > 99)
            {
                Logger.Information.Trace5("invalid bus number : " + bus);
                bus = 99;
            }

            if (unitnum < 0 || unitnum > 99)
            {
                Logger.Information.Trace5("invalid unit number : " + unitnum);
                unitnum = 99;
            }

            return vtype * 100000 + bus * 1000 + unitnum * 10 + 1;
        }
        #endregion

        #region public static Method

        internal static VMwareDiskVolume Convert(VirtualMachineStorageCollectData storageData,
                                                 VirtualDeviceTreeNode node)
        {
            if (storageData == null)
            {
                return null;
            }

            var vDisk = node.Device as VimApi.VirtualDisk;
            if (vDisk != null)
            {
                return ConvertToDisk(storageData, node, vDisk);
            }

            var vCdrom = node.Device as VimApi.VirtualCdrom;
            if (vCdrom != null)
            {
                return ConvertToCdrom(storageData, node, vCdrom);
            }

            return null;
        }
        private static VMwareDiskVolume ConvertToDisk(VirtualMachineStorageCollectData storageData,
                                                      VirtualDeviceTreeNode node,
                                                      VimApi.VirtualDisk vDisk)
        {
            // ファイル名が指定されていない場合はデータ移転不可
            if (string.IsNullOrEmpty(node.FileName))
            {
                return null;
            }

            Logger.Information.Trace5("called : " + vDisk.deviceInfo.label);

            var volume = new VMwareDiskVolume(storageData.TargetVm,
                                              node.CtrlDevice.Device as VimApi.VirtualController,
                                              vDisk);

            // The attached partition may be null, for example for an unsupported device or missing
            // storage data.
            volume.DiskPartition = VMwareDiskImage.Convert(storageData, node);
            var vmdkImage = volume.DiskPartition as VMwareVmdkDiskImage;
            if (vmdkImage.IsNotNull())
            {
                // A unique ID is set only for VMDK images. Their BackingObjectId is filled only
                // for VVOL or vSAN disks, and the result is lowercased unless it is null.
                var value = ScsiLunObject.GetCanonicalName(vmdkImage.BackingObjectId, vmdkImage.BackingObjectId);
                volume.Model.UniqueId = value.IsNull() ? value : value.ToLower();
            }

            return volume;
        }
        private static VMwareDiskVolume ConvertToCdrom(VirtualMachineStorageCollectData storageData,
                                                       VirtualDeviceTreeNode node,
                                                       VimApi.VirtualCdrom vCdrom)
        {
            // CD-ROMs on snapshot-using or dummy nodes are skipped.
            if (node.UsedSnapshot || node.IsDummy)
            {
                return null;
            }

            Logger.Information.Trace5("called : " + vCdrom.deviceInfo.label);

            var volume = new VMwareDiskVolume(storageData.TargetVm,
                                              node.CtrlDevice.Device as VimApi.VirtualController,
                                              vCdrom);
            
            volume.DiskPartition = VMwareDiskImage.Convert(storageData, node);

            return volume;
        }
        /// <summary>
        /// Thin wrapper that logs the canonical name and builds a LUN-type volume.
        /// </summary>
        internal static VMwareDiskVolume Convert(HostSystem host, VimApi.ScsiLun lun)
        {
            Logger.Information.Trace5("called : " + lun.canonicalName);

            var volume = new VMwareDiskVolume(host, lun);

            return volume;
        }
        /// <summary>
        /// Thin wrapper that logs the datastore name and builds a LUN-type volume for it.
        /// </summary>
        internal static VMwareDiskVolume Convert(HostSystem host, VimApi.DatastoreInfo dsInfo)
        {
            Logger.Information.Trace5("called : " + dsInfo.name);

            var volume = new VMwareDiskVolume(host, dsInfo);

            return volume;
        }
        #endregion
    }
}

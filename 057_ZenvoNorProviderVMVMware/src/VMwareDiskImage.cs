/*
 * Converts one virtual device of a VM into a disk image model. Virtual disks become RDM or VMDK
 * images depending on their backing, and CD-ROMs become ISO images. Each image gets a
 * DiskPartition parent: a host SCSI LUN for RDM disks, or a datastore for VMDK and ISO images.
 * Datastore references are resolved against the VM's datastore objects and then converted through
 * VMwareDatastore.Convert, so parents are the shared cached instances. LUNs are looked up by UUID,
 * first in the host's collected LUN table and then in its raw SCSI LUN list.
 */
using System;
using System.Text;
using ZenvoNor.Model;
namespace ZenvoNor.Provider.VM.VMware
{
    public class VMwareDiskImage : DiskPartitionStructure
    {
        #region protected field
        /// <summary>
        /// Set by the subclass Convert methods from the node's managed datastore reference; null
        /// when the node has none.
        /// </summary>
        protected VimApi.ManagedObjectReference datastore;
        #endregion

        #region public property
        /// <summary>
        /// 当該ディスクが格納されているデータストアを示します。
        /// </summary>
        public VimApi.ManagedObjectReference Datastore
        {
            get { return datastore; }
        }
        #endregion

        #region public static method
        /// <summary>
        /// Returns null for missing storage data or for a device that is neither a virtual disk nor
        /// a CD-ROM.
        /// </summary>
        internal static VMwareDiskImage Convert(VirtualMachineStorageCollectData storageData,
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
                return ConvertToIso(storageData, node, vCdrom);
            }

            return null;
        }
        private static VMwareDiskImage ConvertToDisk(VirtualMachineStorageCollectData storageData,
                                                     VirtualDeviceTreeNode node,
                                                     VimApi.VirtualDisk vDisk)
        {
            // Type and file size are computed once before branching; the file size is passed to
            // both the RDM and the VMDK converters.
            var diskType = node.GetDiskType(storageData.TargetVm);
            var fileSize = node.GetFileSizeMB(storageData.VmFileUtil);

            Logger.Information.Trace5("called : " + node.FileName);
            Logger.Information.Trace5("type : " + diskType);
            VMwareDiskImage diskImage = null;
            if (node.IsBacking<VimApi.VirtualDiskRawDiskMappingVer1BackingInfo>())
            {
                diskImage = VMwareRdmDiskImage.Convert(node, diskType, fileSize);
                // Dummy disks skip the LUN lookup, so their DiskPartition is left unset.
                if ((diskType & DiskType.Dummy) != DiskType.Dummy)
                {
                    diskImage.DiskPartition = ConvertScsiLun(storageData.TargetVm, (diskImage as VMwareRdmDiskImage).LunUuid);
                    if (diskImage.DiskPartition.IsNotNull())
                    {
                        // When the mapped LUN is found, the image size is replaced by the LUN's
                        // capacity.
                        diskImage.Model.Size = diskImage.DiskPartition.Model.Size;
                    }
                }
            }
            else if (node.IsBacking<VimApi.VirtualDiskFlatVer2BackingInfo>())
            {
                var datastoreRef = node.GetManagedDatastore();
                var ds = ConvertDatastore(storageData.TargetVm, datastoreRef);
                // Type bits derived from the datastore are ORed in; ds is null when the reference
                // does not match any of the VM's datastores.
                diskType |= VirtualDiskObject.GetDiskType(ds);

                diskImage = VMwareVmdkDiskImage.Convert(node, diskType, fileSize);
                diskImage.DiskPartition = ConvertDatastoreDiskPartition(storageData.TargetVm, diskImage.Datastore);
            }
            else
            {
                // Backings other than raw disk mapping version 1 and flat version 2 end the
                // conversion with an exception.
                throw new OperationException("unsupported backing");
            }

            return diskImage;
        }
        private static VMwareDiskImage ConvertToIso(VirtualMachineStorageCollectData storageData,
                                                    VirtualDeviceTreeNode node,
                                                    VimApi.VirtualCdrom vCdrom)
        {
            Logger.Information.Trace5("called : " + node.FileName);

            // ファイル名が指定されていない場合はメディア選択されていない
            if (string.IsNullOrEmpty(node.FileName))
            {
                return null;
            }

            var image = VMwareIsoImage.Convert(node);
            image.DiskPartition = ConvertDatastoreDiskPartition(storageData.TargetVm, image.Datastore);

            return image;
        }

        /// <summary>
        /// Linear search by managed object reference; gives null when the reference is null, the VM
        /// has no datastore list, or nothing matches.
        /// </summary>
        private static Datastore ConvertDatastore(VirtualMachine vm,
                                                  VimApi.ManagedObjectReference dsRef)
        {
            if (dsRef == null)
            {
                return null;
            }

            if (vm.DatastoreObjects == null)
            {
                return null;
            }

            foreach (var ds in vm.DatastoreObjects)
            {
                if (ds.MorEquals(dsRef))
                {
                    return ds;
                }
            }
            return null;
        }
        private static VMwareDatastore ConvertDatastoreDiskPartition(VirtualMachine vm,
                                                                     VimApi.ManagedObjectReference dsRef)
        {
            var ds = ConvertDatastore(vm, dsRef);
            if (ds.IsNull())
            {
                return null;
            }

            return VMwareDatastore.Convert(ds);
        }

        /// <summary>
        /// Gives null when the UUID is empty, the host has no SCSI LUNs, the host is missing or the
        /// manager version check is true, or no LUN matches.
        /// </summary>
        private static VMwareLun ConvertScsiLun(VirtualMachine vm, string uuid)
        {
            if (string.IsNullOrEmpty(uuid))
            {
                return null;
            }

            if (!ScsiLunObject.HasScsiLun(vm.HostSystemObject))
            {
                return null;
            }
            if (vm.HostSystemObject == null || vm.Conn.ValidateManagerVersion40Under(vm.HostSystemObject.Product))
            {
                return null;
            }

            // A LUN already collected for the host is reused; LogicalDisk is ORed into that shared
            // object, so every later user of it sees the flag too.
            if (vm.HostSystemObject.CollectedScsiLunObject != null &&
                vm.HostSystemObject.CollectedScsiLunObject.ContainsKey(uuid))
            {
                var collectedLun = vm.HostSystemObject.CollectedScsiLunObject[uuid];
                collectedLun.Model.Type |= DiskType.LogicalDisk;
                return collectedLun;
            }

            // Fallback scan of the host's SCSI LUNs, compared case-insensitively, which builds a
            // new LUN model with RDM marked available.
            foreach (var lun in vm.HostSystemObject.Storage.scsiLun)
            {
                if (string.Compare(lun.uuid, uuid, true) == 0)
                {
                    // 見積書には論理艇と記載されるので強制的に上書き
                    var ret = VMwareLun.Convert(lun, true);
                    ret.Model.Type |= DiskType.LogicalDisk;

                    return ret;
                }
            }

            return null;
        }

        #endregion

        #region public Constructor

        public VMwareDiskImage() : base() { }

        #endregion
    }
}

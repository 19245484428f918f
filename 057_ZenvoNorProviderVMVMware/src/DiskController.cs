/*
 * Builds disk controller objects, each holding the disk volumes reached through one controller,
 * from two sources: a virtual machine's device tree and a host's bus adapters and datastores. The
 * four subclasses differ only in the controller kind their constructors record. Their Convert
 * methods create the controller on first use through a ref parameter, then hand each attached
 * device node to the shared recursive base Convert. For hosts, one controller is built per bus
 * adapter from its SCSI LUNs, matching each LUN to a VMFS datastore extent and removing matched
 * LUNs from the host's CollectedScsiLunObject map; another controller is built for a single
 * datastore. The per-controller DiskVolumeDict is the state that keeps a raw disk file from being
 * added twice when several device nodes lead to it.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// VMwareのDiskControllerクラスです。
    /// </summary>
    public class VMwareDiskController : DiskControllerStructure
    {
        /// <summary>
        /// Raw disk volumes already added to this controller, keyed by the device file name; base
        /// Convert checks it before adding a volume and fills it only for RawDisk volumes.
        /// </summary>
        private Dictionary<string, VMwareDiskVolume> diskVolumeDict = null;
        /// <summary>
        /// DiskVolumeのDictionary
        /// </summary>
        public Dictionary<string, VMwareDiskVolume> DiskVolumeDict
        {
            get { return this.diskVolumeDict; }
        }

        #region private
        /// <summary>
        /// Initializes a new instance of the <see cref="VMwareDiskController" /> class.
        /// Provides a constructor for inherited classes.
        /// </summary>
        protected VMwareDiskController()
        {
            // Every subclass constructor runs this one first, so each such controller starts with
            // Number 0, placeholder host name and addresses, an empty disk array id and an empty
            // dictionary; the subclass then sets Name, BusNumber and Type. CreateHba in VMwareHba
            // relies on Number staying 0 to find a controller again.
            this.Model.Number = 0;
            this.Model.HostName = "vmware disk controller host name";
            this.Model.Address1 = "vmware disk controller address1";
            this.Model.Address2 = "vmware disk controller address2";
            this.Model.DiskArrayId = System.Guid.Empty;

            this.diskVolumeDict = new Dictionary<string, VMwareDiskVolume>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VMwareDiskController" /> class.
        /// </summary>
        /// <param name="name"></param>
        private VMwareDiskController(string name)
        {
            // The name is the given one plus a suffix, e.g. "vmhba1" becomes "vmhba1 disk
            // controller". Type is not set here, so controllers built through this constructor
            // keep the model's own default type.
            this.Model.Name = name + " disk controller";
            this.Model.Number = 0;
            this.Model.HostName = "vmware disk controller host name";
            this.Model.Address1 = "vmware disk controller address1";
            this.Model.Address2 = "vmware disk controller address2";
            this.Model.DiskArrayId = System.Guid.Empty;

            this.diskVolumeDict = new Dictionary<string, VMwareDiskVolume>();
        }
        #endregion

        #region convert
        /// <summary>
        /// デバイスツリーノードからディスクボリューム情報に変換して追加
        /// </summary>
        /// <param name="self"></param>
        /// <param name="storageData"></param>
        /// <param name="device"></param>
        internal static void Convert(
            VMwareDiskController self,
            VirtualMachineStorageCollectData storageData,
            VirtualDeviceTreeNode device)
        {
            // A null node ends the walk, both for a null entry among the controller's connected
            // devices and at the top of a ParentDevice chain.
            if (device == null)
            {
                return;
            }
            // A file name already recorded stops this node and its whole parent chain, so a raw
            // disk reached from two nodes is added once; nodes with an empty file name are never
            // filtered here.
            if (!string.IsNullOrEmpty(device.FileName)
                && self.DiskVolumeDict.ContainsKey(device.FileName))
            {
                return;
            }
            // VMwareDiskVolume.Convert may return null for a node it does not turn into a volume;
            // that also ends the walk without following the parent.
            VMwareDiskVolume volume = VMwareDiskVolume.Convert(storageData, device);
            if (volume == null)
            {
                return;
            }
            // The volume is added before its parent is visited, so a chain of node, parent and
            // grandparent lands in the collection in that order.
            self.DiskVolumeCollection.Add(volume);
            // Only RawDisk volumes are recorded, so a later node with the same file name is
            // skipped only when the first one was a raw disk.
            if (volume.Model.Type == DiskVolumeType.RawDisk)
            {
                self.DiskVolumeDict.Add(device.FileName, volume);
            }

            // Continues with the node's ParentDevice, repeating the same checks until one of them
            // stops the walk.
            Convert(self, storageData, device.ParentDevice);
        }

        /// <summary>
        /// HostHostBusAdapterオブジェクトからディスクコントローラ情報に変換
        /// </summary>
        /// <param name="host"></param>
        /// <param name="hba"></param>
        /// <returns></returns>
        internal static VMwareDiskController Convert(HostSystem host, HostHostBusAdapter hba)
        {
            // Trace text is the adapter device followed by a colon and the runtime type name of
            // the adapter object.
            string str = hba.device + ":";
            string typename = hba.GetType().Name;
            Logger.Information.Trace5("called : " + host.Name + " " + str + " " + typename);


            VMwareDiskController storage = new VMwareDiskController(hba.device);

            // One volume per SCSI LUN that the host reports for this adapter.
            foreach (ScsiLun lun in host.GetScsiLunByBusAdapter(hba))
            {
                VMwareDiskVolume volume = VMwareDiskVolume.Convert(host, lun);
                // Looks for a VMFS datastore having an extent on this LUN, matched by the LUN's
                // canonical name; null when none is found.
                VMwareDatastore ds = ConvertDatastore(host, lun.canonicalName);
                if (ds.IsNotNull())
                {
                    volume.DiskPartition = ds;
                    // A LUN backed by a datastore is taken out of the host's
                    // CollectedScsiLunObject map, so later lookups in that shared map no longer
                    // find it; the order in which adapters are converted therefore matters.
                    if (host.CollectedScsiLunObject.ContainsKey(lun.uuid))
                    {
                        host.CollectedScsiLunObject.Remove(lun.uuid);
                    }
                }
                else if (host.CollectedScsiLunObject.ContainsKey(lun.uuid) && !host.Conn.ValidateManagerVersion40Under(host.Product))
                {
                    // Without a datastore, the stored object for this LUN's uuid becomes the
                    // partition, but only when ValidateManagerVersion40Under returns false for the
                    // host's product; otherwise the volume gets no partition.
                    volume.DiskPartition = host.CollectedScsiLunObject[lun.uuid];
                }
                // Every LUN yields a volume, whether or not a partition was found.
                storage.DiskVolumeCollection.Add(volume);
            }
            return storage;
        }

        /// <summary>
        /// VMwareDatastore を作成して返します。
        /// </summary>
        /// <param name="host"></param>
        /// <param name="extentName"></param>
        /// <returns></returns>
        private static VMwareDatastore ConvertDatastore(HostSystem host, string extentName)
        {
            // Datastores are scanned in the host's order and the first VMFS one with a matching
            // extent wins; other kinds are skipped because only VMFS info lists extents here.
            foreach (Datastore ds in host.DatastoreObjects)
            {
                if (ds.DatastoreInfo is VmfsDatastoreInfo)
                {
                    VmfsDatastoreInfo info = (VmfsDatastoreInfo)ds.DatastoreInfo;
                    foreach (HostScsiDiskPartition part in info.vmfs.extent)
                    {
                        // Matching is exact string equality between the extent's disk name and the
                        // canonical name passed in.
                        if (part.diskName == extentName)
                        {
                            VMwareDatastore storage = VMwareDatastore.Convert(ds);
                            return storage;
                        }
                    }
                }
            }
            // Null tells the caller to try the host's CollectedScsiLunObject map instead.
            return null;
        }

        /// <summary>
        /// Datastoreオブジェクトからディスクコントローラ情報に変換
        /// </summary>
        /// <param name="host"></param>
        /// <param name="dsInfo"></param>
        /// <param name="ds"></param>
        /// <returns></returns>
        internal static VMwareDiskController Convert(HostSystem host, DatastoreInfo dsInfo, Datastore ds)
        {
            Logger.Information.Trace5("called : " + host.Name + " " + dsInfo.name);

            // Builds a controller for one datastore, named after it, holding exactly one volume
            // whose partition is the datastore when VMwareDatastore.Convert returns one.
            VMwareDiskController storage = new VMwareDiskController(dsInfo.name);

            VMwareDiskVolume volume = VMwareDiskVolume.Convert(host, dsInfo);
            VMwareDatastore dkPart = VMwareDatastore.Convert(ds);
            // Without a partition the volume is still added, leaving DiskPartition unset.
            if (dkPart.IsNotNull())
            {
                volume.DiskPartition = dkPart;
            }
            storage.DiskVolumeCollection.Add(volume);
            return storage;
        }
        #endregion

    }

    /// <summary>
    /// VMwareのPciDiskControllerクラスです。
    /// </summary>
    public class VMwarePciDiskController : VMwareDiskController
    {
        #region private
        /// <summary>
        /// Initializes a new instance of the <see cref="VMwarePciDiskController"/> class.
        /// </summary>
        /// <param name="ctrl">VirtualPCIController.</param>
        private VMwarePciDiskController(VimApi.VirtualPCIController ctrl)
        {
            // The protected base constructor has already run; the label, bus number and PCI type
            // set here are what CreateHba later compares to reuse this controller.
            this.Model.Name = ctrl.deviceInfo.label;
            this.Model.BusNumber = ctrl.busNumber;
            this.Model.Type = ControllerType.PCI;
        }
        #endregion

        #region convert
        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="self"></param>
        /// <param name="storageData"></param>
        /// <param name="ctrl"></param>
        /// <returns></returns>
        internal static VMwarePciDiskController Convert(
            ref VMwarePciDiskController self,
            VirtualMachineStorageCollectData storageData,
            VirtualDeviceTreeNode ctrl)
        {
            Logger.Information.Trace5("called : " + storageData.TargetVm.Name);

            // On the first call the caller's variable is null and a controller is created from the
            // node's device; because self is passed by ref, the caller's variable holds it
            // afterwards too. A later call with an existing controller only adds volumes, keeping
            // its name and bus.
            if (self == null)
            {
                self = new VMwarePciDiskController(ctrl.Device as VirtualPCIController);
            }
            // Each connected device starts its own walk up its ParentDevice chain; the shared
            // DiskVolumeDict keeps raw disks from being duplicated across these walks.
            foreach (VirtualDeviceTreeNode device in ctrl.ConnectedDevice)
            {
                VMwareDiskController.Convert(self, storageData, device);
            }
            return self;
        }
        #endregion
    }

    /// <summary>
    /// VMwareのIdeDiskControllerクラスです。
    /// </summary>
    public class VMwareIdeDiskController : VMwareDiskController
    {
        #region private
        /// <summary>
        /// Initializes a new instance of the <see cref="VMwareIdeDiskController" /> class.
        /// </summary>
        /// <param name="ctrl">VirtualIDEController.</param>
        private VMwareIdeDiskController(VimApi.VirtualIDEController ctrl)
        {
            // Same pattern as the PCI controller, with Ide as the type that CreateHba matches on.
            this.Model.Name = ctrl.deviceInfo.label;
            this.Model.BusNumber = ctrl.busNumber;
            this.Model.Type = ControllerType.Ide;
        }
        #endregion

        #region convert
        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="self"></param>
        /// <param name="storageData"></param>
        /// <param name="ctrl"></param>
        /// <returns></returns>
        internal static VMwareIdeDiskController Convert(
            ref VMwareIdeDiskController self,
            VirtualMachineStorageCollectData storageData,
            VirtualDeviceTreeNode ctrl)
        {
            Logger.Information.Trace5("called : " + storageData.TargetVm.Name);

            // Creates the IDE controller only when the caller has none yet, and hands it back
            // through the ref variable.
            if (self == null)
            {
                self = new VMwareIdeDiskController(ctrl.Device as VirtualIDEController);
            }
            // Every device attached to the IDE node is walked into this one controller.
            foreach (VirtualDeviceTreeNode device in ctrl.ConnectedDevice)
            {
                VMwareDiskController.Convert(self, storageData, device);
            }
            return self;
        }
        #endregion
    }

    /// <summary>
    /// VMwareのScsiDiskControllerクラスです。
    /// </summary>
    public class VMwareScsiDiskController : VMwareDiskController
    {
        #region private
        /// <summary>
        /// Initializes a new instance of the <see cref="VMwareScsiDiskController" /> class.
        /// </summary>
        /// <param name="ctrl">VirtualSCSIController.</param>
        private VMwareScsiDiskController(VimApi.VirtualSCSIController ctrl)
        {
            // SCSI type and bus number set here decide which HBA later SCSI nodes on the same bus
            // are merged into.
            this.Model.Name = ctrl.deviceInfo.label;
            this.Model.BusNumber = ctrl.busNumber;
            this.Model.Type = ControllerType.Scsi;
        }
        #endregion

        #region convert
        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="self"></param>
        /// <param name="storageData"></param>
        /// <param name="ctrl"></param>
        /// <returns></returns>
        internal static VMwareScsiDiskController Convert(
            ref VMwareScsiDiskController self,
            VirtualMachineStorageCollectData storageData,
            VirtualDeviceTreeNode ctrl)
        {
            Logger.Information.Trace5("called : " + storageData.TargetVm.Name);

            // Creates the SCSI controller only on the first call for this HBA; later calls append
            // to it.
            if (self == null)
            {
                self = new VMwareScsiDiskController(ctrl.Device as VirtualSCSIController);
            }
            foreach (VirtualDeviceTreeNode device in ctrl.ConnectedDevice)
            {
                VMwareDiskController.Convert(self, storageData, device);
            }
            return self;
        }
        #endregion
    }

    /// <summary>
    /// VMwareのSataDiskControllerクラスです。
    /// </summary>
    public class VMwareSataDiskController : VMwareDiskController
    {
        #region private
        /// <summary>
        /// Initializes a new instance of the <see cref="VMwareSataDiskController" /> class.
        /// </summary>
        /// <param name="ctrl">VirtualSATAController.</param>
        private VMwareSataDiskController(VimApi.VirtualSATAController ctrl)
        {
            // Sata is the type recorded, so SATA controllers never merge with SCSI or IDE ones on
            // the same bus number.
            this.Model.Name = ctrl.deviceInfo.label;
            this.Model.BusNumber = ctrl.busNumber;
            this.Model.Type = ControllerType.Sata;
        }
        #endregion

        #region convert
        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="self"></param>
        /// <param name="storageData"></param>
        /// <param name="ctrl"></param>
        /// <returns></returns>
        internal static VMwareSataDiskController Convert(
            ref VMwareSataDiskController self,
            VirtualMachineStorageCollectData storageData,
            VirtualDeviceTreeNode ctrl)
        {
            VMwareLogger.Trace5.Log("called : " + storageData.TargetVm.Name);

            if (self == null)
            {
                // Creates the SATA controller only when the ref variable is still null.
                self = new VMwareSataDiskController(ctrl.Device as VirtualSATAController);
            }
            foreach (VirtualDeviceTreeNode device in ctrl.ConnectedDevice)
            {
                // Each attached device is walked into this controller, as for the other kinds.
                VMwareDiskController.Convert(self, storageData, device);
            }
            return self;
        }
        #endregion
    }
}

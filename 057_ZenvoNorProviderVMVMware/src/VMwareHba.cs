/*
 * Turns a virtual machine's or host's storage layout into HBA parts, each owning a disk
 * controller, and turns those into storage profiles. For a virtual machine, controller nodes of
 * each device tree are grouped into HBAs by controller type and bus number, so a controller met
 * again in another tree fills the same HBA. For a host, one HBA is made per bus adapter, then each
 * named datastore not yet seen as a VMFS partition on those adapters gets an HBA of its own.
 * CreateStorageProfile reads the controller and volumes that conversion left in DiskController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VimApi;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// VMwareのHBAクラスです。
    /// </summary>
    public class VMwareHba : PartsStructure
    {
        #region public
        /// <summary>
        /// Gives one profile per VMware disk volume of this HBA's controller, stamped with the
        /// controller's type and bus number and with the volume's Lun as position; an HBA without a
        /// controller or volume collection yields an empty array, not null.
        /// </summary>
        internal StorageProfile[] CreateStorageProfile()
        {
            List<StorageProfile> list = new List<StorageProfile>();

            if (this.DiskController == null)
            {
                return list.ToArray();
            }
            if (this.DiskController.DiskVolumeCollection == null)
            {
                return list.ToArray();
            }

            foreach (DiskVolumeStructure tmp in this.DiskController.DiskVolumeCollection)
            {
                // Volumes of other structure types are skipped silently.
                VMwareDiskVolume tmpVol = tmp as VMwareDiskVolume;
                if (tmpVol != null)
                {
                    StorageProfile s = tmpVol.CreateStorageProfile();
                    if (s.IsNotNull())
                    {
                        // e.g. a volume with Lun 2 on SCSI bus 0 gives ControllerType Scsi,
                        // BusNumber 0 and Position 2.
                        s.ControllerType = this.DiskController.Model.Type;
                        s.BusNumber = this.DiskController.Model.BusNumber;
                        s.Position = tmpVol.Lun;
                        if (s != null)
                        {
                            list.Add(s);
                        }
                    }
                }
            }
            return list.ToArray();
        }
        #endregion

        #region private
        /// <summary>
        /// Generic HBA for a virtual machine; this constructor assigns no DiskController, so a new
        /// entry from CreateHba reaches the subclass Convert methods without a controller of the
        /// matching class.
        /// </summary>
        private VMwareHba(VirtualMachine vm)
        {
            this.Model.Uuid = Guid.Empty;
            this.Model.Name = "hba";
            this.Model.Product = "VMware Virtual HBA";
            this.Model.Version = string.Empty;
            this.Model.HardwareStatus = HardwareStatus.Unknown;
            this.Model.ManagedStatus = ManagedStatus.Managed;
            this.Model.Type = PartsType.Hba;
            this.Model.Spec = 0;
            this.Model.Location = null;
            this.Model.Address = null;
        }

        /// <summary>
        /// Name and product come from the adapter; both address fields are filled from the
        /// adapter's world wide names through HostHostBusAdapterObject, the port name as Address
        /// and the node name as ExpandedAddress.
        /// </summary>
        private VMwareHba(HostSystem host, HostHostBusAdapter hba)
        {
            this.Model.Uuid = Guid.Empty;
            this.Model.Name = hba.device;
            this.Model.Product = hba.model;
            this.Model.Version = string.Empty;
            this.Model.HardwareStatus = HardwareStatus.Unknown;
            this.Model.ManagedStatus = ManagedStatus.Managed;
            this.Model.Type = PartsType.Hba;
            this.Model.Spec = 0;
            this.Model.Location = null;
            this.Model.Address = HostHostBusAdapterObject.FormateWorldWideName(HostHostBusAdapterObject.GetPortWorldWideName(hba));
            this.Model.ExpandedAddress = HostHostBusAdapterObject.FormateWorldWideName(HostHostBusAdapterObject.GetNodeWorldWideName(hba));
        }

        /// <summary>
        /// HBA for a datastore that no adapter accounts for; it carries the datastore name and no
        /// product or addresses.
        /// </summary>
        private VMwareHba(HostSystem host, DatastoreInfo ds)
        {
            this.Model.Uuid = Guid.Empty;
            this.Model.Name = ds.name;
            this.Model.Product = null;
            this.Model.Version = string.Empty;
            this.Model.HardwareStatus = HardwareStatus.Unknown;
            this.Model.ManagedStatus = ManagedStatus.Managed;
            this.Model.Type = PartsType.Hba;
            this.Model.Spec = 0;
            this.Model.Location = null;
            this.Model.Address = null;
            this.Model.ExpandedAddress = null;
        }
        #endregion

        #region convert
        /// <summary>
        /// VirtualMachineオブジェクトから
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="browserUtils"></param>
        internal static VMwareHba[] Convert(VirtualMachine vm, HostDatastoreBrowserUtils browserUtils)
        {
            // The collected storage data is built once and shared across all device trees, so
            // every controller of every tree is converted against the same data.
            Logger.Information.Trace5("called : " + vm.Name);

            List<VMwareHba> hbaList = new List<VMwareHba>();
            // Any exception ends the conversion and is only logged; HBAs added to the list before
            // it are still returned, so the result can be partial.
            try
            {
                VirtualMachineStorageCollectData storageData
                    = new VirtualMachineStorageCollectData(vm, browserUtils);

                foreach (VirtualDeviceTree deviceTree in storageData.VirtualDeviceTrees)
                {
                    Convert(hbaList, deviceTree, storageData);
                }
            }
            catch (Exception ex)
            {
                Logger.Information.Error(ex.Message);
            }

            return hbaList.ToArray();
        }

        /// <summary>
        /// VirtualDeviceのPCIコントローラからコントローラ情報を取得。
        /// </summary>
        /// <param name="result"></param>
        /// <param name="deviceTree"></param>
        /// <param name="storageData"></param>
        private static void Convert(
            List<VMwareHba> result,
            VirtualDeviceTree deviceTree,
            VirtualMachineStorageCollectData storageData)
        {
            // The four controller kinds are handled in turn, PCI, IDE, SCSI and SATA, each
            // enumerated across the whole tree.
            foreach (VirtualDeviceTreeNode pciCtrlNode
                in deviceTree.EnumerateVirtualDeviceTreeNodeByType<VirtualPCIController>())
            {
                // Finds the HBA already made for a PCI controller on this bus number, or adds a
                // new one to result.
                VMwareHba newHba = CreateHba(storageData.TargetVm
                    , result
                    , (pciCtrlNode.Device as VirtualPCIController).busNumber
                    , ControllerType.PCI);
                // For a new HBA, or one whose controller is of another class, the cast gives null
                // and Convert creates the PCI controller; the returned controller is stored back
                // so the HBA owns it.
                VMwarePciDiskController newHbaController = newHba.DiskController as VMwarePciDiskController;
                newHba.DiskController = VMwarePciDiskController.Convert(
                    ref newHbaController
                    , storageData
                    , pciCtrlNode);
            }
            foreach (VirtualDeviceTreeNode ideCtrlNode
                in deviceTree.EnumerateVirtualDeviceTreeNodeByType<VirtualIDEController>())
            {
                VMwareHba newHba = CreateHba(storageData.TargetVm
                    , result
                    , (ideCtrlNode.Device as VirtualIDEController).busNumber
                    , ControllerType.Ide);
                // As for PCI, a matching IDE controller is reused, otherwise Convert creates one
                // through the ref variable.
                VMwareIdeDiskController newHbaController = newHba.DiskController as VMwareIdeDiskController;
                newHba.DiskController = VMwareIdeDiskController.Convert(
                    ref newHbaController
                    , storageData
                    , ideCtrlNode);
            }
            foreach (VirtualDeviceTreeNode scsiCtrlNode
                in deviceTree.EnumerateVirtualDeviceTreeNodeByType<VirtualSCSIController>())
            {
                VMwareHba newHba = CreateHba(storageData.TargetVm
                    , result
                    , (scsiCtrlNode.Device as VirtualSCSIController).busNumber
                    , ControllerType.Scsi);
                // e.g. a SCSI controller on bus 0 in a second device tree finds the HBA made from
                // the first tree, and its disks are appended to the same controller.
                VMwareScsiDiskController newHbaController = newHba.DiskController as VMwareScsiDiskController;
                newHba.DiskController = VMwareScsiDiskController.Convert(
                    ref newHbaController
                    , storageData
                    , scsiCtrlNode);
            }
            foreach (VirtualDeviceTreeNode sataCtrlNode
                in deviceTree.EnumerateVirtualDeviceTreeNodeByType<VirtualSATAController>())
            {
                VMwareHba newHba = CreateHba(storageData.TargetVm
                    , result
                    , (sataCtrlNode.Device as VirtualSATAController).busNumber
                    , ControllerType.Sata);
                // SATA controllers follow the same reuse-or-create step as the other kinds.
                VMwareSataDiskController newHbaController = newHba.DiskController as VMwareSataDiskController;
                newHba.DiskController = VMwareSataDiskController.Convert(
                    ref newHbaController
                    , storageData
                    , sataCtrlNode);
            }
        }

        /// <summary>
        /// HostSystemオブジェクトから
        /// </summary>
        /// <param name="host"></param>
        /// <returns></returns>
        internal static VMwareHba[] Convert(HostSystem host)
        {
            Logger.Information.Trace5("called : " + host.Name);

            // A host missing its storage object, adapter list or LUN list gets no HBAs at all.
            if (!HasValidStorageInfo(host))
            {
                return new VMwareHba[0]; // empty array
            }

            List<VMwareHba> hbaList = new List<VMwareHba>();
            foreach (HostHostBusAdapter hba in host.Storage.hostBusAdapter)
            {
                // Each adapter becomes one HBA, whose controller collects the adapter's LUNs as
                // volumes.
                VMwareHba structure = new VMwareHba(host, hba);
                structure.DiskController = VMwareDiskController.Convert(host, hba);
                hbaList.Add(structure);
            }

            // With no datastores there is nothing to add beyond the adapter HBAs.
            if (host.DatastoreObjects == null || host.DatastoreObjects.Length <= 0)
            {
                return hbaList.ToArray();
            }

            // Must run after all adapters are converted, because it reads the partitions they
            // attached.
            List<string> collectedDatastoreNames = GetCollectedDatastoreNames(hbaList);

            foreach (Datastore ds in host.DatastoreObjects)
            {
                string name = ds.DatastoreInfo.name;
                // A datastore whose name already appears as a VMFS partition on some adapter is
                // skipped; one whose name does not, for example one with no extent on these
                // adapters, gets its own HBA and controller. Unnamed datastores are skipped.
                if (!string.IsNullOrEmpty(name)
                    && !collectedDatastoreNames.Contains(name))
                {
                    VMwareHba dsHba = new VMwareHba(host, ds.DatastoreInfo);
                    dsHba.DiskController = VMwareDiskController.Convert(host, ds.DatastoreInfo, ds);
                    hbaList.Add(dsHba);
                }
            }

            return hbaList.ToArray();
        }

        /// <summary>
        /// HostSystemが Storage情報をもつ場合は true を返します
        /// </summary>
        /// <param name="host"></param>
        /// <returns></returns>
        private static bool HasValidStorageInfo(HostSystem host)
        {
            // The result is true only when the storage object, its adapter list and its LUN list
            // are all non-null.
            if (host.Storage == null)
            {
                return false;
            }
            if (host.Storage.hostBusAdapter == null)
            {
                return false;
            }
            if (host.Storage.scsiLun == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 既に回収されているストレージを示しているストレージ名一覧を取得する。
        /// </summary>
        /// <param name="hbaStructures"></param>
        /// <returns></returns>
        private static List<string> GetCollectedDatastoreNames(List<VMwareHba> hbaStructures)
        {
            // Collects names of VMFS partitions already attached to volumes, skipping HBAs without
            // controllers or volumes and partitions without a model or name; duplicates stay in
            // the list, which only serves Contains checks.
            List<string> names = new List<string>();
            foreach (VMwareHba hbaStructure in hbaStructures)
            {
                if (hbaStructure.DiskController == null)
                {
                    continue;
                }
                if (hbaStructure.DiskController.DiskVolumeCollection == null)
                {
                    continue;
                }
                if (hbaStructure.DiskController.DiskVolumeCollection.Count <= 0)
                {
                    continue;
                }
                foreach (DiskVolumeStructure dvStructure in hbaStructure.DiskController.DiskVolumeCollection)
                {
                    DiskPartitionStructure dpStructure = dvStructure.DiskPartition;
                    if (dpStructure == null)
                    {
                        continue;
                    }
                    if (dpStructure.Model == null)
                    {
                        continue;
                    }
                    if (dpStructure.Model.FileSystem != FileSystemType.VMFS)
                    {
                        continue;
                    }
                    if (string.IsNullOrEmpty(dpStructure.Model.Name))
                    {
                        continue;
                    }
                    names.Add(dpStructure.Model.Name);
                }
            }
            return names;
        }
        #endregion

        #region helper
        /// <summary>
        /// Create
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="list"></param>
        /// <param name="busNumber"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        internal static VMwareHba CreateHba(VirtualMachine vm, List<VMwareHba> list, int busNumber, ControllerType type)
        {
            // An HBA matches when its controller has a known type equal to type, the same bus
            // number, and Number 0, which each subclass controller keeps from the base
            // constructor; the first match in list order wins.
            foreach (VMwareHba tmp in list)
            {
                if (tmp.DiskController != null
                    && tmp.DiskController.Model != null)
                {
                    DiskController c = tmp.DiskController.Model;
                    if (c.Type != ControllerType.Unknown
                        && c.BusNumber == busNumber
                        && c.Number == 0
                        && c.Type == type)
                    {
                        return tmp;
                    }
                }
            }
            // Otherwise a new empty HBA is appended to the caller's list, so it is part of the
            // result even before a controller is assigned.
            VMwareHba h = new VMwareHba(vm);
            list.Add(h);
            return h;
        }
        #endregion
    }
}

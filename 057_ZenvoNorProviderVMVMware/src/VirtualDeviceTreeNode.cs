/*
 * Wraps one VirtualDevice as a node in a device tree. A node can link to a controller node
 * (CtrlDevice), to a parent node in a delta-disk chain (ParentDevice), and to any number of
 * connected nodes. Most other members read from the device's backing: file name, parent file name,
 * backing object id and datastore. The disk-type, capacity and file-size helpers combine
 * VirtualDiskObject lookups with whether the node is a child or a dummy.
 */
using System.Collections.Generic;
using VimApi;
using ZenvoNor.Provider.VM.VMware;
using ZenvoNor;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class VirtualDeviceTreeNode
    {
        private bool usedSnapshot;
        private bool isDummy;
        private VirtualDevice vDevice;
        private VirtualDeviceTreeNode ctrlDevice;
        private VirtualDeviceTreeNode parentDevice;
        /// <summary>
        /// Starts empty and is only appended to, so registering the same node twice lists it twice.
        /// </summary>
        private List<VirtualDeviceTreeNode> connectedDevice = new List<VirtualDeviceTreeNode>();

        internal bool UsedSnapshot
        {
            get { return this.usedSnapshot; }
        }

        internal bool IsDummy
        {
            get { return this.isDummy; }
        }

        internal VirtualDevice Device
        {
            get { return this.vDevice; }
        }

        internal VirtualDeviceTreeNode CtrlDevice
        {
            get { return this.ctrlDevice; }
            set { this.ctrlDevice = value; }
        }

        internal VirtualDeviceTreeNode[] ConnectedDevice
        {
            // ToArray builds a new array, so changing the returned array leaves the node's list
            // unchanged.
            get { return this.connectedDevice.ToArray(); }
        }

        internal VirtualDeviceTreeNode ParentDevice
        {
            get { return this.parentDevice; }
            set { this.parentDevice = value; }
        }

        internal int Key
        {
            get { return this.Device.key; }
        }

        // 親コントローラのキー(CtrlDeviceが未設定の場合はデバイスのcontrollerKey)
        internal int CtrlDeviceKey
        {
            get
            {
                // Uses the linked controller node's Key when one is set, and otherwise the raw
                // controllerKey stored on the device.
                return (null == this.CtrlDevice)
                     ? this.Device.controllerKey : this.CtrlDevice.Key;
            }
        }

        // データストアパス
        internal string FileName
        {
            get
            {
                // Any backing that is not file-based gives null here, and so does a missing
                // backing.
                var backing = this.Device.backing as VirtualDeviceFileBackingInfo;
                return (null != backing) ? backing.fileName : null;
            }
        }

        // DeltaDiskで親となるデバイスのデータストアパス
        internal string ParentFileName
        {
            get
            {
                var backing = VirtualDiskObject.GetParentDeviceFileBacking(this.Device as VirtualDisk);
                return (null != backing) ? backing.fileName : null;
            }
        }

        // DeltaDiskで子であるかどうか
        internal bool IsChild
        {
            // True as soon as any ParentDevice is assigned. GetDiskType and GetDiskCapacityMB
            // change their results when this is true.
            get { return null != this.ParentDevice; }
        }

        internal string BackingObjectId
        {
            get
            {
                var backing = this.Device.backing as VirtualDeviceFileBackingInfo;
                return (backing.IsNotNull()) ? backing.backingObjectId : null;
            }
        }

        internal VirtualDeviceTreeNode(VirtualDevice vDevice, bool usedSnapshot)
            : this(vDevice, usedSnapshot, false)
        { }

        internal VirtualDeviceTreeNode(VirtualDevice vDevice, bool usedSnapshot, bool isDummy)
        {
            this.vDevice = vDevice;
            this.usedSnapshot = usedSnapshot;
            this.isDummy = isDummy;
        }

        internal void RegisterConnectedDevice(VirtualDeviceTreeNode device)
        {
            this.connectedDevice.Add(device);
        }

        internal DiskType GetDiskType(VirtualMachine vm)
        {
            var vDisk = Device as VirtualDisk;
            if (vDisk == null) { return DiskType.Unknown; }

            // ORs three classifications together. For a child node the third term is always
            // DiskType.Child instead of the dummy-based lookup. A device that is not a VirtualDisk
            // returns Unknown before any lookup runs.
            return (VirtualDiskObject.GetDiskType(vDisk) | VirtualDiskObject.GetDiskType(vDisk, vm, UsedSnapshot))
                 | (IsChild ? DiskType.Child : VirtualDiskObject.GetDiskType(vDisk, IsDummy));
        }

        internal long GetDiskCapacityMB()
        {
            var vDisk = Device as VirtualDisk;
            // Returns -1 for non-disks and for children. Integer division truncates: 20971520 KB
            // gives 20480 MB, and 1536 KB gives 1 MB.
            if (vDisk == null || IsChild) { return -1; }

            return vDisk.capacityInKB / 1024;
        }

        internal long GetFileSizeMB(VmFileUtil vmFileUtil)
        {
            long dskSizeMB = vmFileUtil.GetVmDiskFileSize(this.FileName);
            // A size of -1 from vmFileUtil falls back to the configured capacity, which can itself
            // be -1. Otherwise the value is divided by 1024*1024, so 10737418240 gives 10240.
            return (dskSizeMB != -1) ? dskSizeMB / (1024 * 1024) : this.GetDiskCapacityMB();
        }

        internal VimApi.ManagedObjectReference GetManagedDatastore()
        {
            // Returns null when the backing is not file-based, so the cast on the next line never
            // yields null here.
            if (!IsBacking<VirtualDeviceFileBackingInfo>()) { return null; }
            return (this.Device.backing as VirtualDeviceFileBackingInfo).datastore;
        }

        internal bool IsBacking<T>() where T : VirtualDeviceBackingInfo
        {
            // Also true when the backing is a subclass of T.
            return (this.Device.backing is T);
        }
    }
}

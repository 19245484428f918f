/*
 * Creates a virtual machine whose disks come from the first root snapshot of a master VM, reusing
 * the create-from-VM scenario and changing only some of its steps. CheckSourceVMState loads that
 * snapshot's configuration into masterSnapshotConfig. GetVirtualMachineConfig later uses it to
 * swap disk devices in the new VM's config spec, so the state check must run first. After creation
 * a snapshot is taken on the new VM, and a cancelled run unregisters the new VM and deletes its
 * files.
 */
using System;

using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    public class LinkedOperation : CreateFromVMScenario
    {
        /// <summary>
        /// Stored by CheckSourceVMState. ChangeToMasterDisk reads its hardware device list.
        /// </summary>
        private VimApi.VirtualMachineConfigInfo masterSnapshotConfig;

        public LinkedOperation(Manager manager, Machine VM, Scenario Template, Machine SourceVM
            , MachineProfile machineProfile, CustomProfile customProfile
            , Manager VMServerManager, Machine VMServerMachine
            , DiskPartition datastore
            , int timeout)
            : base(manager, VM, Template, SourceVM, machineProfile, customProfile, VMServerManager, VMServerMachine, datastore, timeout)
        {
        }

        protected override void ValidateArguments()
        {
            base.ValidateArguments();

            // Both a network profile and a datastore are required on top of the base checks. If
            // either is missing, the operation stops before any work is done.
            if (this.NetworkProfileModel == null)
            {
                throw new OperationException(Resource.VNetDefNoSpecified);
            }

            if (this.Datastore == null)
            {
                throw new OperationException(Resource.DatastoreNotSpecified);
            }

            VMwareOperation.Trace.Log("ok : ");
        }

        protected override bool CheckConnection()
        {
            // For a LeftVMHost manager, the connection check reports false without consulting the
            // base class.
            if (base.Manager.Type == ManagerType.LeftVMHost)
            {
                return false;
            }
            return base.CheckConnection();
        }

        /// <summary>
        /// The VM path and parent datacenter are read before Unregister. The files are then deleted
        /// through the destination connection's file manager, and a task that does not end in
        /// success is passed to HandleFault.
        /// </summary>
        protected override void DeleteVMByCancel()
        {
            this.createdVM.RefreshConfigFile();
            string[] pathName = this.createdVM.GetVmPathName();

            Datacenter parent = Datacenter.GetParentDatacenter(this.createdVM);
            if (parent == null)
            {
                throw new OperationException(
                    string.Format(Resource.NotFoundDCManagedVM, this.vm.Name)
                    );
            }

            this.createdVM.Unregister();

            FileManagerUtils fileManager = new FileManagerUtils(new FileManager(this.dstConn, this.dstConn.ServiceContent.fileManager));
            Task t = fileManager.DeleteFile(pathName[0], pathName[1], parent);
            Task fv = this.WaitForTask(t);
            if (fv.State != VimApi.TaskInfoState.success)
            {
                base.HandleFault(fv);
            }
        }

        /// <summary>
        /// Three failures are told apart: no snapshot at all, a missing root snapshot reference,
        /// and a snapshot whose config cannot be read. A config with no hardware devices gets a
        /// message naming the master VM. Only the first root snapshot is used.
        /// </summary>
        protected override void CheckSourceVMState()
        {
            if (!this.masterVM.IsSnapshoted)
            {
                throw new OperationException("Not Take Snapshot.");
            }
            if (this.masterVM.Snapshot.rootSnapshotList.Length == 0
                || this.masterVM.Snapshot.rootSnapshotList[0].snapshot == null)
            {
                throw new OperationException("Internal Error : Snapshot.");
            }
            VirtualMachineSnapshot snapshot = new VirtualMachineSnapshot(this.masterVM.Conn, this.masterVM.Snapshot.rootSnapshotList[0].snapshot);
            snapshot.RefreshAll();
            if (snapshot.Config == null)
            {
                throw new OperationException("Internal Error : Snapshot.Config.");
            }
            this.masterSnapshotConfig = snapshot.Config;
            if (this.masterSnapshotConfig.hardware == null ||
                this.masterSnapshotConfig.hardware.device == null ||
                0 == this.masterSnapshotConfig.hardware.device.Length
                )
            {
                throw new OperationException(string.Format(Resource.SnapshotHasNoDisk, this.masterVM.Name));
            }
        }


        protected override void GetVirtualMachineConfig()
        {
            base.GetVirtualMachineConfig();
            // The disk swap runs after the base class builds confSpec, because it edits
            // confSpec.deviceChange in place.
            this.ChangeToMasterDisk();
        }


        protected override void PostVirtualMachineCreated()
        {
            string msg = string.Format(Resource.StartSnaphotVM, vm.Name);
            base.NotifyMessage(msg);
            VMwareOperation.Trace.Log(msg);

            // The snapshot named Base is waited for before the base post-creation steps run.
            this.task = this.createdVM.CreateSnapshot("Base",
                "Do Not Touch", true, true);
            this.WaitFor(this.task);

            base.PostVirtualMachineCreated();
        }


        /// <summary>
        /// Each device change whose device matches a snapshot disk under VirtualMachine.IsEqualsKey
        /// has its device replaced by that snapshot disk. Unmatched entries stay as they were.
        /// </summary>
        private void ChangeToMasterDisk()
        {
            VimApi.VirtualDeviceConfigSpec[] list = this.confSpec.deviceChange;
            VimApi.VirtualDevice[] masterDevice = this.GetReferenceDevice(this.masterSnapshotConfig.hardware.device);
            // When the snapshot has no disks, the spec is left unchanged.
            if (masterDevice == null || masterDevice.Length == 0)
            {
                return;
            }
            Array.ForEach(list, delegate(VimApi.VirtualDeviceConfigSpec spec)
            {
                VimApi.VirtualDevice device = Array.Find<VimApi.VirtualDevice>(masterDevice, VirtualMachine.IsEqualsKey<VimApi.VirtualDevice>(spec.device));
                if (device != null)
                {
                    spec.device = device;
                }

            });

        }


        /// <summary>
        /// Keeps only VirtualDisk devices, including subclasses, so controllers or NICs never
        /// replace entries in the spec.
        /// </summary>
        private VimApi.VirtualDevice[] GetReferenceDevice(VimApi.VirtualDevice[] devices)
        {
            return Array.FindAll<VimApi.VirtualDevice>(devices, delegate(VimApi.VirtualDevice device)
            {
                if (device is VimApi.VirtualDisk)
                {
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// VMs created by this operation are recorded as Staying, with subtype LinkedCreatedVm.
        /// </summary>
        protected override ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.Staying; }
        }

        protected override MachineSubType MachineMachineSubType
        {
            get { return MachineSubType.LinkedCreatedVm; }
        }
    }
}

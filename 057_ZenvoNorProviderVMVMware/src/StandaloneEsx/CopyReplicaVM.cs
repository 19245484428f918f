/*
 * Creates a replica VM from a source that the database marks as a replica, using the
 * FileCopyOperation flow. The disk source is the source VM's first snapshot, or its current config
 * when it has none. CheckSourceVMState captures that configuration in masterSnapshotConfig, which
 * later supplies both the master config and the devices to copy. Copies are thin unless
 * DisableThinProvisionReplica is nonzero, and they are serialized per source VM identifier. When a
 * VM with the target name already exists, the duplicate-name checks reuse it: they re-register it,
 * ensure it has the replica snapshot, write the CMDB and return true.
 */
using System;
using ZenvoNor.Provider.VM.VMware;
using ZenvoNor.Model;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    /// <summary>
    /// コピーレプリカの作成
    /// </summary>
    public class CopyReplicaVM : FileCopyOperation, ICopyVM
    {
        /// <summary>
        /// Null until CheckSourceVMState runs; GetMasterConfigInfo returns it and GetCopySrcDevices
        /// reads from it.
        /// </summary>
        private VirtualMachineConfigInfo masterSnapshotConfig;

        public bool IsReplica
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// No template, machine profile or custom profile is passed; the timeout uses the CopyVM
        /// setting with 3600 as the default.
        /// </summary>
        public CopyReplicaVM(Manager manager, Machine vm, Machine masterVM, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
            : base(manager, vm, null, masterVM, null, null, vmServerManager, vmServerMachine, datastore, VMwareOperation.GetTimeout("CopyVM", 3600))
        {
        }

        protected override void ValidateArguments()
        {
            base.ValidateArguments();
            // The source must be a replica according to the database, and a datastore is required
            // because FindDatastore looks it up by name.
            if (!DbUtil.IsReplicaVirtualMachine(SourceVM))
            {
                throw new OperationException(String.Format(Resource.VMCannotCopyReplica, SourceVM.Name));
            }
            if (Datastore == null)
            {
                throw new OperationException(Resource.DatastoreNotSpecified);
            }
            VMwareOperation.Trace.Log("ok : ");
        }

        /// <summary>
        /// When the base check throws DuplicateNameException, the existing VM is reused only if the
        /// first VMS manager of DuplicateNameMachine has the same Identifier as this Manager. If
        /// there is no VMS manager, or it differs, a DuplicateNameException is thrown.
        /// </summary>
        protected override bool CheckDuplicateVmName()
        {
            CheckSameBaseNameReplica(SourceVM);
            try
            {
                return base.CheckDuplicateVmName();
            }
            catch (DuplicateNameException)
            {
                string message = string.Format(Resource.FoundVmReused, this.VM.Name);
                VMwareOperation.Trace.Log(message);
                base.NotifyMessage(message);
            }
            catch (Exception)
            {
                throw;
            }

            string errmsg = string.Format(Resource.DuplicateVMName, this.VM.Name);
            System.Collections.Generic.List<Manager> vmsManagerList = DbUtil.GetManagers(DuplicateNameMachine, ManagerType.Vms);
            if (vmsManagerList == null || vmsManagerList.Count == 0)
            {
                throw new DuplicateNameException(errmsg);
            }
            if (Manager.Identifier != vmsManagerList[0].Identifier)
            {
                throw new DuplicateNameException(errmsg);
            }
            // The VM server manager and machine are replaced by those hosting the existing VM
            // before it is re-registered.
            vmServerManager = DbUtil.GetVmsManager(DuplicateNameMachine);
            vmServerMachine = DbUtil.ReadMachine(VMServerManager.InstalledMachineId);

            Connection vconn;
            // A VMware-type manager is reached directly; otherwise the VM server manager's
            // connection is used.
            if (Object.Equals(Manager.Type, ManagerType.VMware))
            {
                vconn = GetConnection(Manager);
            }
            else
            {
                vconn = GetConnection(VMServerManager);
            }
            //既存の複製元のレプリカネームをDBに再登録する
            RegisterDuplicateNameVm(vconn, VMServerManager, VMServerMachine, false, Datastore, true);

            //Createされたレプリカにスナップショットを作成する
            createVirtualMachineCreated(vconn);
            WriteCMDBWithLock();

            return true;
        }

        /// <summary>
        /// Same reuse path as CheckDuplicateVmName but without the manager comparison; for
        /// non-VMware managers it reuses the destination connection dstConn.
        /// </summary>
        protected override bool CheckDuplicateVmNameByVC(Machine target)
        {
            try
            {
                return base.CheckDuplicateVmNameByVC(target);
            }
            catch (DuplicateNameException)
            {
                string message = string.Format(Resource.FoundVmReused, this.VM.Name);
                VMwareOperation.Trace.Log(message);
                base.NotifyMessage(message);
            }
            catch (Exception)
            {
                throw;
            }
            Connection vconn;
            if (Object.Equals(Manager.Type, ManagerType.VMware))
            {
                vconn = GetConnection(Manager);
            }
            else
            {
                vconn = dstConn;
            }
            //既存の複製元のレプリカネームをDBに再登録する
            RegisterDuplicateNameVm(vconn, VMServerManager, VMServerMachine, false, Datastore, true);

            //Createされたレプリカにスナップショットを作成する
            createVirtualMachineCreated(vconn);
            WriteCMDBWithLock();
            return true;
        }

        protected override void CheckSourceVMState()
        {
            base.CheckSourceVMState();

            // Without a snapshot, the VM's current config is the copy source.
            if (!masterVM.IsSnapshoted)
            {
                masterSnapshotConfig = masterVM.GetVirtualMachineConfigInfo();
                return;
            }

            VirtualMachineSnapshotObject[] snapObjects =
                VirtualMachineSnapshotObject.CreateSnapshotObject(srcConn, masterVM.Snapshot);
            if (snapObjects == null || snapObjects.Length == 0)
            {
                masterSnapshotConfig = masterVM.GetVirtualMachineConfigInfo();
                return;
            }
            // Only the first returned snapshot object is used. It must have been taken with the VM
            // powered off, and its refreshed config must exist and list at least one device;
            // otherwise the operation stops.
            VirtualMachineSnapshotObject snapObj = snapObjects[0];
            if (snapObj.PowerState != VirtualMachinePowerState.poweredOff)
            {
                throw new OperationException(String.Format(Resource.SnapshotPowerStatusOff, snapObj.Name));
            }
            VirtualMachineSnapshot snap = snapObj.Snapshot;
            snap.RefreshAll();
            if (snap.Config == null)
            {
                throw new OperationException("Internal Error : Snapshot.Config.");
            }
            masterSnapshotConfig = snap.Config;
            if (masterSnapshotConfig.hardware == null ||
                masterSnapshotConfig.hardware.device == null ||
                masterSnapshotConfig.hardware.device.Length == 0)
            {
                throw new OperationException(String.Format(Resource.SnapshotHasNoDisk, masterVM.Name));
            }
        }

        protected override VirtualMachineConfigInfo GetMasterConfigInfo()
        {
            return masterSnapshotConfig;
        }

        /// <summary>
        /// Looks up the requested datastore by name on the destination host; a missing datastore is
        /// an error.
        /// </summary>
        protected override void FindDatastore(ComputeResource dstCR)
        {
            ds = ZenvoNor.Provider.VM.VMware.Datastore.FindByName(dstCR, dstHost, datastore.Name);
            if (ds == null)
            {
                throw new OperationException(String.Format(Resource.DatastoreNotFound, datastore.Name));
            }
        }

        /// <summary>
        /// Copies from the same source VM share one named semaphore, so DiskCloneMaxParallel limits
        /// them per source.
        /// </summary>
        protected override string GetLockString()
        {
            return sourceVM.Identifier.ToString();
        }

        protected override VimApi.VirtualDevice[] GetCopySrcDevices()
        {
            return masterSnapshotConfig.hardware.device;
        }

        /// <summary>
        /// eagerZeroed is ignored; the result depends only on the DisableThinProvisionReplica
        /// setting.
        /// </summary>
        protected override VirtualDiskType GetCopyDiskType(bool eagerZeroed)
        {
            if (RegistryUtility.TryGetDword("DisableThinProvisionReplica", 0) != 0)
            {
                //ThinProvision最適化をOFFにして、従来と同じdiskTypeを使用する
                return VirtualDiskType.unknown;
            }

            //レプリカを作成する時は、どのような場合でもthinでcopyする
            return VirtualDiskType.thin;
        }

        /// <summary>
        /// The replica snapshot is taken only after the base copy and reconfigure succeed; if they
        /// throw, no snapshot is made.
        /// </summary>
        protected override void PostVirtualMachineCreated()
        {
            base.PostVirtualMachineCreated();
            createVirtualMachineCreated(dstConn);
        }

        /// <summary>
        /// Returns early when CheckReplicaSnapshot returns true; otherwise it takes a snapshot
        /// named REPLICA_SNAPSHOT_NAME on createdVM and waits for that task.
        /// </summary>
        private void createVirtualMachineCreated(Connection conn)
        {
            if (CheckReplicaSnapshot(conn, true))
            {
                return;
            }

            string message = string.Format(Resource.StartSnaphotVM, vm.Name);
            base.NotifyMessage(message);
            VMwareOperation.Trace.Log(message);

            task = createdVM.CreateSnapshot(REPLICA_SNAPSHOT_NAME, REPLICA_SNAPSHOT_DESCRIPTION, true, true);
            WaitFor(task);   
        }
        
        /// <summary>
        /// Replicas are recorded with Maintenance as the managed status and Replica as the subtype.
        /// </summary>
        protected override ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.Maintenance; }
        }

        protected override MachineSubType MachineMachineSubType
        {
            get { return MachineSubType.Replica; }
        }
    }
}

/*
 * Copies a Hyper-V VM from a source machine onto a datastore, in a normal mode or a replica mode
 * chosen at construction. In replica mode, the duplicate-name checks look for an existing VM on
 * the same datastore with the same base name, meaning the text up to and including the last dash.
 * A match found this way is reused rather than treated as a failure. The VM name switches to the
 * found VM, which is re-registered, given its frozen replica snapshot by PostCreateVMDeal and
 * collected into the DB under a lock on its scope. In normal mode any name clash is rethrown.
 * PreCheck requires the source, or in replica mode its single root snapshot, to be powered off,
 * and CreateVHD either copies or converts the disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.HyperV
{
    internal class CopyVM : CopyVMBase, ICopyVM
    {
        #region ICopyVM Members

        /// <summary>
        /// Set only by the constructor; it selects replica behaviour in every override below and
        /// the subtype written for the new machine.
        /// </summary>
        private bool isReplica = false;

        public bool IsReplica
        {
            get { return isReplica; }
        }
        #endregion

        #region constructor

        /// <summary>
        /// Passes a null snapshot to the base, so replica copies work from the source's root
        /// snapshot found in PreCheck rather than a named one.
        /// </summary>
        public CopyVM(
            Model.Manager manager,
            Model.Machine vm, 
            Model.Machine masterVM,
            Model.Manager vmServerManager,
            Machine vmServerMachine,
            DiskPartition datastore,
            bool isReplica)
            : base(manager, vm, masterVM, null, vmServerManager, vmServerMachine, datastore)
        {
            this.isReplica = isReplica;            
            // A replica copy is only allowed from a source that is itself a replica VM; otherwise
            // CanDoOperation is cleared instead of an exception being thrown.
            if (isReplica 
                && !IsReplicaVirtualMachine(SourceVM))
            {
                this.CanDoOperation = false;
            }
        }
        #endregion

        #region User's interface Implementation

        #endregion

        /// <summary>
        /// クローン時にVM重複チェックでは、ReplicaVM作成時には、新名称と一致するReplicaVM存在チェックを行う。<br />
        /// 1.Server内VM名一致チェック。<br />
        /// 2.Datastore上のVM名チェック。<br />
        /// </summary>
        /// <param name="TargetScope"></param>
        /// <param name="NewName"></param>
        internal override bool CheckDuplicateVmNameWithLock(HyperVScope TargetScope, String NewName)
        {
            // Returns false when no clash is found and true when an existing VM is adopted for
            // reuse; reuse only follows a DuplicateNameException in replica mode, and any other
            // exception propagates.
            HyperVScope sparseScope;

            Machine vmMachine = null;
            try
            {
                // The base overload throws DuplicateNameException on an exact name clash; because
                // vmMachine is passed by out, any value it assigned before throwing stays visible
                // to the reuse path after the catch.
                CheckDuplicateVmNameWithLock(TargetScope, NewName, out vmMachine);
                if (isReplica)
                {
                    // Gets VM base name
                    // normally
                    // VM Name:Master VM- --- -, VM base name:Master VM-
                    int lastDash = NewName.LastIndexOf('-');
                    // Example: NewName "Master VM-3" gives base "Master VM-". A name with no dash
                    // gives LastIndexOf -1 and an empty base, which no stored name can match,
                    // since stored names are only cut when a dash sits after their first
                    // character.
                    string vmBaseName = NewName.Substring(0, lastDash + 1);

                    // Scans every machine the manager knows; only VMs whose Location equals this
                    // datastore's name (ordinal, case-sensitive) count as a match.
                    List<Machine> machineList = DaoUtility.GetMachines(this.Manager);
                    // search base name
                    foreach (Machine machine in machineList)
                    {
                        if (IsVM(machine))
                        {
                            int lastDash1 = machine.Name.LastIndexOf('-');
                            if (lastDash1 > 0)
                            {
                                string machineVMBaseName = machine.Name.Substring(0, lastDash1 + 1);
                                if (string.Equals(machineVMBaseName, vmBaseName) && string.Equals(machine.Location, this.Datastore.Name))
                                {
                                    // Records the match for the host lookup after the catch and
                                    // adopts its name, so with "Master VM-7" stored the thrown
                                    // exception becomes reuse of "Master VM-7" rather than
                                    // creation of "Master VM-3".
                                    vmMachine = machine;
                                    // Refresh New VM Name
                                    this.VM.Name = machine.Name;
                                    String msg = string.Format(Resources.MSG_DUPLICATE_VM_NAME, vmBaseName);
                                    throw new DuplicateNameException(msg);
                                }
                            }
                        }
                    }
                }
                return false;
            }
            catch (DuplicateNameException)
            {
                // Outside replica mode a clash is an error; in replica mode it is only logged and
                // notified before control falls through to the reuse steps.
                if (!isReplica)
                {
                    throw;
                }
                string message = string.Format(Resources.MSG_FOUND_VM_REUSE, NewName);
                HyperVOperation.Trace.Log(message);
                NotifyMessage(message);
            }
            catch (System.Exception)
            { 
                throw;
            }
            
            // DB and memory cache refresh
            Manager manager = DaoUtility.GetHostManagerByVM(vmMachine);
            // The reused VM may live on another host, so the scope comes from that VM's host
            // manager rather than from TargetScope.
            HyperVScope scope = GetScope(manager);
            RegisterDuplicateNameVm(scope, false, true);
            // Runs after re-registration so the reused VM is also checked for, or given, its
            // frozen replica snapshot before the DB collect.
            this.PostCreateVMDeal();
            // CreateVMDBCollect is serialised on the found VM's scope object, so it cannot overlap
            // other work locking that scope.
            lock (sparseScope = scope)
            {
                CreateVMDBCollect();
            }
            return true;
        } 


        /// <summary>
        /// Check VM dulpicate in HyperV server
        /// </summary>
        /// <param name="NewName"></param>
        /// <returns></returns>
        internal override bool CheckDuplicateVMNameInActual(String NewName)
        {
            // Same reuse scheme as CheckDuplicateVmNameWithLock, but it matches against live host
            // VM lists rather than stored machine records.
            HyperVScope sparseScope;
            // Throws exception when VM's name is being the same as new operating VM's name on target machine.
            // If VM's name is being the same on another machine, only shows message on Web UI.
            HyperVScope scope = null;
            try
            {
                // scope is passed by out, so after a clash in the base overload it holds what that
                // call assigned; a scan match below overwrites it with the scope of the host where
                // the VM was found.
                CheckDuplicateVMNameInActual(NewName, out scope);
                if (isReplica)
                {
                    // Gets VM base name
                    // normally
                    // VM Name:Master VM- --- -, VM base name:Master VM-
                    int lastDash = NewName.LastIndexOf('-');
                    string vmBaseName = NewName.Substring(0, lastDash + 1);


                    // Every host manager is queried for its VMs with disk details, which the
                    // datastore test below needs.
                    List<Manager> managerList = DaoUtility.GetHostManagers(this.Manager);
                    foreach (Manager hostManager in managerList)
                    {
                        HyperVScope sparseScopeItem = null;
                        Dictionary<Guid, HyperVVM> vmListOnHost = null;
                        // A host whose VM list cannot be read is logged and skipped, so one
                        // unreachable host does not fail the whole check.
                        try
                        {
                            sparseScopeItem = GetScope(hostManager);
                            vmListOnHost = sparseScopeItem.GetVMList(RequiredVMInfo.Disk);
                        }
                        catch (System.Exception ex)
                        {
                            HyperVOperation.Debug.Log("Get Server({0})'s VM list error:{1}", hostManager.HostName, ex.Message);
                            continue;
                        }
                        
                        foreach (HyperVVM vm in vmListOnHost.Values)
                        {
                            int lastDash1 = vm.ElementName.LastIndexOf('-');
                            if (lastDash1 > 0)
                            {
                                string machineVMBaseName = vm.ElementName.Substring(0, lastDash1 + 1);
                                if (string.Equals(machineVMBaseName, vmBaseName))
                                {
                                    foreach (VMDisk vmDisk in vm.VMDiskList)
                                    {
                                        // A base-name match only counts if one of its system disks
                                        // sits on this datastore, compared ignoring case; the
                                        // datastores of other disk types are not looked at.
                                        if (vmDisk.info.Type == DiskType.SystemDisk
                                            && string.Equals(vmDisk.info.DataStore, this.Datastore.Name, StringComparison.OrdinalIgnoreCase))
                                        {
                                            scope = sparseScopeItem;
                                            // Refresh New VM Name
                                            this.VM.Name = vm.ElementName;
                                            String msg = string.Format(Resources.MSG_DUPLICATE_VM_NAME, vmBaseName);
                                            throw new DuplicateNameException(msg);
                                        }
                                    }                                     
                                }
                            }
                        }
                    }
                }
                return false;
            }
            catch (DuplicateNameException)
            {
                if (!isReplica)
                {
                    throw;
                }
                // Uses VM.Name, which after a scan match already holds the found VM's name rather
                // than NewName.
                string message = string.Format(Resources.MSG_FOUND_VM_REUSE, this.VM.Name);
                HyperVOperation.Trace.Log(message);
                NotifyMessage(message);
            }
            catch (System.Exception)
            {
                throw;
            }
            
            
            // DBをリフレッシュする。メモリキャシュも一緒にリフレッシュしておく。
            RegisterDuplicateNameVm(scope, false, true);
            // The order matches the stored-machine check: the VM is re-registered, then given its
            // replica snapshot, then collected into the DB under its scope lock.
            this.PostCreateVMDeal();
            lock (sparseScope = scope)
            {
                CreateVMDBCollect();
            }
            
            return true;
        }

        /// <param name="vm">VM</param>
        internal override void PreCheck(HyperVVM vm)
        {
            // When snapshots exist, replica mode checks the root snapshot instead of the VM, so a
            // running VM with one powered-off root snapshot passes, and that snapshot is kept in
            // snapshotObject for the copy.
            if (isReplica)
            {
                // Check lowest snapshot must be powered off
                if (!vm.HasSnapshots())
                {
                    if (vm.GetPowerStatus() != PowerStatus.Off)
                    {
                        // snapshot is nothing, check power status
                        throw new OperationException(string.Format(Resources.MSG_VM_NOT_OFF, vm.ElementName));
                    }
                }
                else
                {
                    // snapshot is not nothing, check snapshot power status
                    using (ManagementObjectCollection snapshotShts = vm.GetAllRootSnapshot())
                    {
                        if (snapshotShts == null)
                        {
                            throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_SNAPSHOT, "Root Snapshot"));
                        }
                        
                        // Only a single root snapshot is accepted; an empty collection passes the
                        // loop without setting snapshotObject.
                        if (snapshotShts.Count > 1)
                        {
                            throw new OperationException(Resources.MSG_MULTI_ROOT_SNAPSHOT_WAS_FOUND);
                        }
                        
                        foreach (ManagementObject snapshotMo in snapshotShts)
                        {
                            if (!IsSnapshotPowerOFF(vm, snapshotMo))
                            {
                                // disallow create ReplicaVM, for root snapshot which is power on
                                throw new OperationException(string.Format(Resources.MSG_SNAPSHOT_NOT_OFF, snapshotMo["ElementName"]));
                            }
                            this.snapshotObject = snapshotMo;                            
                        }
                    }
                }
            }
            else
            {
                // Normal copies require the VM itself to be off, whatever snapshots it has.
                if (vm.GetPowerStatus() != PowerStatus.Off)
                {
                    throw new OperationException(string.Format(Resources.MSG_VM_NOT_OFF, vm.ElementName));
                }
            }
        }
        /// <summary>
        /// After ReplicaVM created, create "Frozen_Replica" snapshot for VM.
        /// </summary>
        internal override void PostCreateVMDeal()
        {            
            // Normal copies get no snapshot handling.
            if (!isReplica)
            {
                return;
            }
            
            // if has no snapshot, create "Frozen_Replica" snapshot
            if (!tvm.HasSnapshots())
            {
                // A target without any snapshot receives the frozen replica snapshot through
                // CreateSnapshot.
                this.CreateSnapshot(tvm);
            }
            else
            {
                using (ManagementObjectCollection snapshotShts = tvm.GetAllRootSnapshot())
                {
                    if (snapshotShts == null)
                    {
                        throw new OperationException(string.Format(Resources.MSG_NOT_HAS_SNAPSHOT, "Root Snapshot"));
                    }

                    if (snapshotShts.Count > 1)
                    {
                        throw new OperationException(Resources.MSG_MULTI_ROOT_SNAPSHOT_WAS_FOUND);
                    }

                    foreach (ManagementObject snapshotMo in snapshotShts)
                    {
                        // Each enumerated ManagementObject is disposed after its name check.
                        using (snapshotMo)
                        {
                            // A root snapshot with another name only raises a warning; nothing is
                            // created or renamed, so a reused VM keeps its own snapshot tree.
                            if (!string.Equals((string)snapshotMo["ElementName"], REPLICA_SNAPSHOT_NAME))
                            {
                                NotifyMessage(EventHistoryLevel.Warning,
                                                string.Format(Resources.MSG_NOT_FOUND_SNAPSHOT, REPLICA_SNAPSHOT_NAME));
                                continue;
                            }
                            HyperVOperation.Debug.Log(":Frozen_Replica snapshot exists.");
                        }
                    }
                }
            }
        }

        internal override void CreateVHD(ref string NewVHDPath, string OriginalPath)
        {
            // When GetVHDPath returns the given path unchanged and the extensions match ignoring
            // case (.vhdx to .vhdx), the file is copied as is; .vhd to .vhdx, or a source that
            // resolves to another path, is converted into a new dynamic VHD.
            string originalImagePath = GetVHDPath(OriginalPath);
            // CheckVHDPath may rewrite NewVHDPath through ref, so the extension comparison below
            // uses the final target path.
            this.TargetScope.CheckVHDPath(ref NewVHDPath);
            if ((originalImagePath == OriginalPath
                && Path.GetExtension(OriginalPath).Equals(Path.GetExtension(NewVHDPath), StringComparison.OrdinalIgnoreCase)))
            {                
                CopyFile(this.TargetScope, NewVHDPath, OriginalPath);
                return;
            }
            ConverVirtualHardDisk(this.TargetScope, OriginalPath, NewVHDPath, VHDType.Dynamic);        
        }

        protected override ZenvoNor.ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.Managed; }
        }

        protected override MachineSubType MachineMachineSubType
        {
            get
            {
                // Replica copies are written with IS_REPLICA_COPY, ordinary copies with Normal.
                if (isReplica)
                {
                    return MachineSubType.IS_REPLICA_COPY;
                }
                return MachineSubType.Normal;
            }
        }              

        /// <summary>
        /// Creates HyperV VM's snapshot
        /// </summary>
        /// <param name="tvm"></param>
        private void CreateSnapshot(HyperVVM tvm)
        {
            // Creates the snapshot under its default naming, then renames it through
            // ModifySnapshot; each call waits for its job before the next step.
            ManagementPath snapshotPath = null;

            // The replica snapshot takes the frozen replica name and description on either path
            // below.
            Snapshot snapshot = new Snapshot();
            snapshot.Name = REPLICA_SNAPSHOT_NAME;
            snapshot.Description = REPLICA_SNAPSHOT_DESCRIPTION;
            // The out argument writes the job field, which ModifySnapshot overwrites further down.
            uint returnValue = tvm.CreateSnapshot(out snapshotPath, out job);
            WaitForJobCompleted(returnValue);
            HyperVOperation.Trace.Log("Create snapshot for virtual machine.");
            // When the create call returns no path, the VM's current snapshot is taken as the one
            // just created; if that is missing too, the rename cannot happen and an error is
            // thrown.
            if (snapshotPath == null)
            {
                using (ManagementObject newSnapshot = tvm.GetCurrentSnapshot())
                {
                    if (newSnapshot == null)
                    {
                        throw new OperationException(Resources.MSG_CREATE_SNAPSHOT_ERROR);
                    }
                    snapshotPath = newSnapshot.Path;
                }
            }
            returnValue = tvm.ModifySnapshot(snapshotPath, snapshot, out job);
            WaitForJobCompleted(returnValue);
        }
    }
}

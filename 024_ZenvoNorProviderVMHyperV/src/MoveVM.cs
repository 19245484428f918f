/*
 * Moves a Hyper-V virtual machine to another host, another datastore, or both. WorkerImpl drives
 * the whole flow: it validates the source VM, resolves the target scope, reads the VM's data-root
 * paths, classifies where the configuration and disk files sit, picks a MigrationType, and builds
 * the destination folder from the datastore name. Each step fills fields that later steps read
 * (hvvm, the data roots, the StoreStatus values, lock1/lock2, type), so the steps must run in that
 * order. The migration runs under per-host semaphores taken in host-name order, and the CMDB
 * refresh afterwards runs under monitor locks on the same two scopes.
 */
namespace ZenvoNor.Provider.VM.HyperV {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Management;
    using System.Threading;
    using System.Text.RegularExpressions;
    using ZenvoNor.Provider;
    using ZenvoNor.Model;
    using SysMgntManagerType = ZenvoNor.ManagerType;

    /// <summary>
    /// Storage Migration
    /// </summary>
    internal class MoveVM : HyperVPowerOperation, IMoveVM {
        /// <summary>
        /// SMBDatastore is an alias of None (0), so a status field that is never assigned compares
        /// equal to SMBDatastore. Both is its own value 2, not VMSDatastore combined with another
        /// bit.
        /// </summary>
        private enum StoreStatus {
            None = 0,
            SMBDatastore = None,
            VMSDatastore = 0x01,
            Both = 0x02,
        }

        /// <summary>
        /// Configuration key that HyperVOperation.GetTimeout looks up; defaultTimeout is used when
        /// the key yields nothing.
        /// </summary>
        private static readonly string KEY_TIMEOUT = "MoveVMTimeout";
        /// <summary>
        /// The value is in seconds; the constructor multiplies it by 1000, so the default hands
        /// 1,800,000 ms to the base operation.
        /// </summary>
        private static readonly int defaultTimeout = 1800; //30 minites

        Manager vmServerManager;
        Machine vmServerMachine;
        DiskPartition datastore;
        bool withShutdown;
        bool onlySystemDisk;

        HyperVVM hvvm;
        HyperVScope lock1, lock2;
        string ConfigurationDataRoot;
        string SnapshotDataRoot;
        string SwapFileDataRoot;
        /// <summary>
        /// The three status fields are set in GetMigrationInfo and read by GetMigrationType.
        /// SystemDiskFileStatus is assigned only when a disk of type SystemDisk exists; otherwise
        /// it keeps the default, SMBDatastore.
        /// </summary>
        StoreStatus ConfigurationFileStatus;
        StoreStatus ExtendedDiskFileStatus;
        StoreStatus SystemDiskFileStatus;
        bool isVHDInTargetDatastore; //VM Disk is in Target Datastore
        bool isDataRootInTargetDatastore; //DataRoot is in target Datastore
        bool isSameVMServer; //targetScope is the same with Scope?
        /// <summary>
        /// Chosen in WorkerImpl and read later by MigrationVM, StorageMigration and UpdateCMDB.
        /// </summary>
        MigrationType type;

        public Machine VM {
            get { return Machine; }
        }

        public Manager VMServerManager {
            get { return vmServerManager; }
        }

        public Machine VMServerMachine {
            get { return vmServerMachine; }
        }

        public DiskPartition Datastore {
            get { return datastore; }
        }

        public bool WithShutdown {
            get { return withShutdown; }
        }
        
        public bool OnlySystemDisk {
            get { return onlySystemDisk; }
        }

        /// <summary>
        /// datastore may be null here; WorkerImpl then either stops or replaces it with an
        /// automatically chosen partition.
        /// </summary>
        public MoveVM(Manager manager, Machine vm, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore, bool withShutdown, bool onlySystemDisk)
            : base(manager, vm, HyperVOperation.GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000) {
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
            this.datastore = datastore;
            this.withShutdown = withShutdown;
            this.onlySystemDisk = onlySystemDisk;
        }

        /// <summary>
        /// CheckTarget returns false on every path that does not throw, so execution always
        /// continues past the check that follows it.
        /// </summary>
        protected override void WorkerImpl() {
            // Check source VM.
            CheckDiffVM();

            // Check target vm
            if (CheckTarget()) {
                // The Target is source vm server.
                return;
            }

            //Get VM DataRoot Path
            GetVMDataRoot();

            //Get Migration VM Info
            GetMigrationInfo();

            // Nothing moves when the VM stays on the same host, every disk already lives on the
            // target datastore, and all three data roots lie under it. With a null datastore the
            // data-root flag is false, so this exit is never taken.
            if (isSameVMServer && isVHDInTargetDatastore && isDataRootInTargetDatastore) {
                Debug.Log("{0} is already on {1}", hvvm.ElementName, TargetScope.Hostname);
                return;
            }

            //Sort
            SortScope();

            //Get Migration Type
            type = GetMigrationType();

            string newlocation = String.Empty;
            //Get DataStore Name
            if (datastore == null) {
                // Only a VirtualSystemAndStorage move chooses a datastore automatically.
                // Storage-only and VirtualSystem moves with no datastore just log and return.
                if (type != MigrationType.VirtualSystemAndStorage) {
                    Debug.Log("The destination datastore specified is null, migration is not executed.");
                    return;
                } else {
                    //Get Optimum DataStore       
                    datastore = GetOptimumDiskPartition();

                    if (datastore == null) {
                        Debug.Log("The destination datastore specified is null, migration is not executed.");
                        return;
                    } else {
                        // Free space is Size minus Usage, in the same MB unit that
                        // GetOptimumDiskPartition compares against.
                        Debug.Log("The destination datastore is automatically assigned. Datastore Name:\"{0}\" Free Space:{1}MB .",
                            datastore.Name, datastore.Size - datastore.Usage);
                    }
                }
            }
            // A local datastore name looks like "[label] D:\Store\", and group 2 captures the
            // drive path with its trailing backslash. For example, "[local] D:\Store\" with
            // DefaultDirectory "Machines\" and ElementName "web01" gives
            // "D:\Store\Machines\web01\".
            string localPathPattern = @"^\[(.*)] (\w:.*\\)$";
            Match m = Regex.Match(datastore.Name, localPathPattern);

            if (m.Success) {
                //Local Datastore
                newlocation = String.Format(@"{0}{1}{2}\", m.Groups[2].Value, datastore.DefaultDirectory, hvvm.ElementName); //Not Shared
            } else {
                // Matches a UNC share root with exactly two segments and a trailing backslash.
                // Group 0 is the whole name, so "\\fs1\vms\" becomes "\\fs1\vms\Machines\web01\".
                // A name that matches neither pattern aborts the move.
                string sharedPathPattern = @"^\\\\([^\\]+)\\([^\\]+)\\$";
                m = Regex.Match(datastore.Name, sharedPathPattern);
                if (m.Success) {
                    //Not Local Datastore
                    newlocation = String.Format(@"{0}{1}{2}\", m.Groups[0].Value, datastore.DefaultDirectory, hvvm.ElementName); //Shared
                } else {
                    throw new OperationException(String.Format(Resources.MSG_INVALID_DATASTORE_NAME, datastore.Name));
                }
            }
            Debug.Log("Virtual machine's new location :{0}.", newlocation);

            //Virtual Machine Shutdown
            if (WithShutdown && (hvvm.GetPowerStatus() == ZenvoNor.PowerStatus.PowerOn)) {
                TakeOfflineStopVM(hvvm);
                Debug.Log("Virtual machine has been shutdown.");
                Thread.Sleep(1000);
            }

            //Migration VM
            MigrationVM(newlocation);
        }

        /// <summary>
        /// Get Migration Type
        /// </summary>
        /// <returns>ResourceType</returns>
        private MigrationType GetMigrationType() {
            // Decision order: a move on the same host is always Storage. A cross-host move with
            // every file already on the target datastore is VirtualSystem, but at least one file
            // group must sit on SMB or the call throws. All other cross-host moves are
            // VirtualSystemAndStorage.
            MigrationType migrationType;
            if (isSameVMServer) {
                migrationType = MigrationType.Storage;
                return migrationType;
            }
            if (isVHDInTargetDatastore && isDataRootInTargetDatastore) {
                // ExtendedDiskFileStatus defaults to SMBDatastore when the VM has no extended
                // disks, so such a VM passes whenever that status is consulted.
                if (ConfigurationFileStatus != StoreStatus.SMBDatastore && SystemDiskFileStatus != StoreStatus.SMBDatastore && ExtendedDiskFileStatus != StoreStatus.SMBDatastore) {
                    throw new OperationException(Resources.MSG_MIGRATION_ERROR_FILE_NOT_IN_SMB);
                }
                return MigrationType.VirtualSystem;
            }
            if (onlySystemDisk) {
                // With onlySystemDisk set, the extended disks must be only on SMB or absent. A
                // status of VMSDatastore or Both throws.
                if (ExtendedDiskFileStatus == StoreStatus.SMBDatastore) {
                    return MigrationType.VirtualSystemAndStorage;
                }
                throw new OperationException(Resources.MSG_MIGRATION_ERROR_EXTENDED_DISK_NOT_IN_SMB);
            }
            return MigrationType.VirtualSystemAndStorage;
        }

        private void MigrationVM(string newlocation) {
            ulong NewLimit;
            ulong NewReservation;
            // Processor limit and reservation for the target host are computed before the move.
            // UpdateCMDB applies them afterwards if they differ from the VM's current values.
            TargetScope.GetNewProcessorSettingInfo(hvvm, out NewLimit, out NewReservation);


            Debug.Log("Moving virtual machine {0} from {1} to {2}", VM.Name, Scope.Hostname, TargetScope.Hostname);
            // VirtualSystem moves only the running VM. Storage and VirtualSystemAndStorage both go
            // through StorageMigration with the computed folder.
            if (type == MigrationType.VirtualSystem) {
                //Only Virtual System
                VirtualSystemMigrate();
            } else {
                //Storage Migration
                StorageMigration(newlocation);
            }
            Debug.Log("Migration completed.");

            Thread.Sleep(1000);

            //Refresh CMDB
            UpdateCMDB(NewLimit, NewReservation);
        }

        /// <summary>
        /// Virtual System Migration
        /// </summary>
        private void VirtualSystemMigrate() {
            // Set a lock VMServer & SMBServer.
            SemaphoreSlim LiveMigrationSemaphore1 = this.lock1.LiveMigrationSemaphore;
            // Both semaphores are taken in the lock1 then lock2 order fixed by SortScope. Two
            // concurrent moves between the same pair of hosts therefore wait in the same order and
            // cannot hold one lock each. This path runs only when the hosts differ, so the two
            // scopes are distinct.
            SemaphoreSlim LiveMigrationSemaphore2 = this.lock2.LiveMigrationSemaphore;
            HyperVUtility.WaitForSemaphore(LiveMigrationSemaphore1, lock1);
            try {
                HyperVUtility.WaitForSemaphore(LiveMigrationSemaphore2, lock2);
                try {
                    // The call starts an asynchronous job in the job field; WaitForJobCompleted
                    // checks errorCode and waits for that job.
                    uint errorCode = this.Scope.VirtualSystemMigrate(this.TargetScope, hvvm.Name, out job);
                    this.WaitForJobCompleted(errorCode);
                } finally {
                    // Nested finally blocks release the semaphores in reverse order of
                    // acquisition, even when the job fails.
                    LiveMigrationSemaphore2.Release();
                }
            } finally {
                LiveMigrationSemaphore1.Release();
            }
        }

        /// <summary>
        /// Storage Migration
        /// </summary>
        /// <param name="newlocation">New Location</param>
        private void StorageMigration(string newlocation) {
            if (type == MigrationType.VirtualSystemAndStorage) {
                //Virtual And Storage Migration
                VirtualSystemAndStorage(newlocation);
            } else {
                //Only Storage Migration
                Storage(newlocation);
            }
        }

        /// <summary>
        /// All four semaphores are needed: storage and live for the first host, then storage and
        /// live for the second, always following the sorted lock order. Each one is released in its
        /// own finally block, innermost first.
        /// </summary>
        private void VirtualSystemAndStorage(string newlocation) {
            // Set a lock VMServer & SMBServer.
            SemaphoreSlim StorageMigrationSemaphore1 = this.lock1.StorageMigrationSemaphore;
            SemaphoreSlim LiveMigrationSemaphore1 = this.lock1.LiveMigrationSemaphore;
            SemaphoreSlim StorageMigrationSemaphore2 = this.lock2.StorageMigrationSemaphore;
            SemaphoreSlim LiveMigrationSemaphore2 = this.lock2.LiveMigrationSemaphore;
            HyperVUtility.WaitForSemaphore(StorageMigrationSemaphore1, lock1);
            try {
                HyperVUtility.WaitForSemaphore(LiveMigrationSemaphore1, lock1);
                try {
                    HyperVUtility.WaitForSemaphore(StorageMigrationSemaphore2, lock2);
                    try {
                        HyperVUtility.WaitForSemaphore(LiveMigrationSemaphore2, lock2);
                        try {
                            uint errorCode = this.Scope.StorageMigration(this.TargetScope, hvvm, type, newlocation, onlySystemDisk, NotifyMessage, out job);
                            this.WaitForJobCompleted(errorCode);
                        } finally {
                            LiveMigrationSemaphore2.Release();
                        }
                    } finally {
                        StorageMigrationSemaphore2.Release();
                    }
                } finally {
                    LiveMigrationSemaphore1.Release();
                }
            } finally {
                StorageMigrationSemaphore1.Release();
            }
        }

        private void Storage(string newlocation) {
            // Set a lock VMServer & SMBServer.
            SemaphoreSlim StorageMigrationSemaphore1 = this.lock1.StorageMigrationSemaphore;
            SemaphoreSlim StorageMigrationSemaphore2 = this.lock2.StorageMigrationSemaphore;
            HyperVUtility.WaitForSemaphore(StorageMigrationSemaphore1, lock1);
            try {
                // When both scopes are the same host, lock1 and lock2 hold the same semaphore. The
                // second wait is skipped so it is not taken twice, and the release below uses the
                // same test so acquisitions and releases stay balanced.
                if (!lock1.Uuid.Equals(lock2.Uuid)) {
                    HyperVUtility.WaitForSemaphore(StorageMigrationSemaphore2, lock2);
                }
                try {
                    uint errorCode = this.Scope.StorageMigration(this.TargetScope, hvvm, type, newlocation, onlySystemDisk, NotifyMessage, out job);
                    this.WaitForJobCompleted(errorCode);
                } finally {
                    if (!lock1.Uuid.Equals(lock2.Uuid)) {
                        StorageMigrationSemaphore2.Release();
                    }
                }
            } finally {
                StorageMigrationSemaphore1.Release();
            }
        }

        /// <summary>
        /// Check Targetl VM Status
        /// </summary>
        /// <returns>Source VM Server flag</returns>
        private bool CheckTarget() {
            // Connection failures become InvalidVMException naming the VM's host.
            // ManagementException is passed to ManagementErrorException. OperationException is
            // rewrapped with the "Storage Migration" label and the VM name.
            try {
                hvvm = SearchVM(RequiredVMInfo.Migration);
            } catch (ConnectionException) {
                throw new InvalidVMException(string.Format(Resources.MSG_CONNECTION_ERROR_SERVER, DaoUtility.GetHostManagerByVM(VM).HostName));
            } catch (ManagementException me) {
                ManagementErrorException(string.Format(Resources.MSG_CONNECTION_ERROR_SERVER, DaoUtility.GetHostManagerByVM(VM).HostName), me);
            } catch (OperationException oe) {
                throw new OperationException(string.Format(Resources.MSG_FORMAT_MESSAGE, oe.Message, "Storage Migration", Machine.Name), oe);
            }
            //Target Scope
            TargetScope = GetScope(VMServerManager);
            // The target host must resolve to a scope and be powered on, and both hosts must
            // report IsLaterWS2012.
            if (TargetScope == null || (TargetScope.GetPowerStatus() != ZenvoNor.PowerStatus.PowerOn)) {
                throw new OperationException(String.Format(Resources.MSG_CONNECTION_ERROR_SERVER, (VMServerMachine.Name)));
            }
            if (!Scope.IsLaterWS2012 || !TargetScope.IsLaterWS2012) {
                throw new OperationException(Resources.MSG_MIGRATION_INVALID_WINDOWS_VERSION);
            }
            bool isVMMigration = true;
            // isVMMigration is false for a move within one host. The value tells
            // IsSupportMigrationNoCluster which kind of move to check support for.
            if (TargetScope.Uuid.Equals(Scope.Uuid)) {
                isVMMigration = false;
                Debug.Log("Moved in the same server.");
            } else {
                Debug.Log("Moved in unsame vm server.");
            }
            if (!Scope.IsSupportMigrationNoCluster(isVMMigration) || !TargetScope.IsSupportMigrationNoCluster(isVMMigration)) {
                throw new OperationException(Resources.MSG_MIGRATION_NOT_SUPPORT);
            }
            
            //Check Hardware version VS VM
            if (hvvm.ProcessorVirtualQuantity > TargetScope.ProcessorData.QuantityMax) {
                throw new NotSupportedException(String.Format(Resources.MSG_MOVE_VM_NOT_SUPPORTED,
                    hvvm.ProcessorVirtualQuantity,
                    TargetScope.ProcessorData.QuantityMax));
            }
            return false;
        }

        /// <summary>
        /// Get Migration VM Info
        /// </summary>
        private void GetMigrationInfo() {
            // Hosts are compared by Uuid, not by host name.
            if (TargetScope.Uuid.Equals(Scope.Uuid)) {
                isSameVMServer = true;
            } else {
                isSameVMServer = false;
            }
            if (datastore == null) {
                isDataRootInTargetDatastore = false;
            } else {
                // All three data roots must start with the datastore's real path, compared
                // case-insensitively, to count as already on the target.
                string reallypath = Converter.GetReallyPath(datastore.Name);
                if (ConfigurationDataRoot.StartsWith(reallypath, StringComparison.OrdinalIgnoreCase)
                    && SnapshotDataRoot.StartsWith(reallypath, StringComparison.OrdinalIgnoreCase)
                    && SwapFileDataRoot.StartsWith(reallypath, StringComparison.OrdinalIgnoreCase)) {
                    isDataRootInTargetDatastore = true;
                } else {
                    isDataRootInTargetDatastore = false;
                }
            }
            // Configuration files count as SMB only if all three roots are UNC paths; a single
            // local root makes the status VMSDatastore.
            if (ConfigurationDataRoot.StartsWith(@"\\") && SnapshotDataRoot.StartsWith(@"\\") && SwapFileDataRoot.StartsWith(@"\\")) {
                ConfigurationFileStatus = StoreStatus.SMBDatastore;
            } else {
                ConfigurationFileStatus = StoreStatus.VMSDatastore;
            }
            //Disk
            isVHDInTargetDatastore = true;
            bool extendedDiskExsitInSMB = false;
            bool extendedDiskExsitInVMFSWork2 = false;
            // Any raw-device-mapped disk aborts the move. Any disk on another datastore clears
            // isVHDInTargetDatastore, and a null datastore clears it for every disk. A VM with no
            // disks keeps the flag true.
            foreach (var disk in hvvm.VMDiskList) {
                if (disk.info.VolumeInfo.isRawDeviceMapping) {
                    throw new OperationException(Resources.MSG_MIGRATION_INVALID_VM_HAS_RDM);
                }
                if (datastore != null) {
                    if (!disk.info.DataStore.Equals(datastore.Name, StringComparison.OrdinalIgnoreCase)) {
                        isVHDInTargetDatastore = false;
                    }
                } else {
                    isVHDInTargetDatastore = false;
                }
                // With several system disks, the last one in VMDiskList decides
                // SystemDiskFileStatus.
                if (disk.info.Type == DiskType.SystemDisk) {
                    if (disk.info.DataStore.StartsWith(@"\\")) {
                        SystemDiskFileStatus = StoreStatus.SMBDatastore;
                    } else {
                        SystemDiskFileStatus = StoreStatus.VMSDatastore;
                    }
                } else {
                    if (disk.info.DataStore.StartsWith(@"\\")) {
                        extendedDiskExsitInSMB = true;
                    } else {
                        extendedDiskExsitInVMFSWork2 = true;
                    }
                }
            }
            // Extended disks on both kinds of storage give Both, only SMB gives SMBDatastore, and
            // only local gives VMSDatastore. No extended disks at all also gives SMBDatastore.
            if (extendedDiskExsitInSMB && extendedDiskExsitInVMFSWork2) {
                ExtendedDiskFileStatus = StoreStatus.Both;
            } else if (extendedDiskExsitInSMB && !extendedDiskExsitInVMFSWork2) {
                ExtendedDiskFileStatus = StoreStatus.SMBDatastore;
            } else if (extendedDiskExsitInVMFSWork2 && !extendedDiskExsitInSMB) {
                ExtendedDiskFileStatus = StoreStatus.VMSDatastore;
            } else {
                ExtendedDiskFileStatus = StoreStatus.SMBDatastore;
            }
        }

        /// <summary>
        /// Get vm's DataRoot Path.
        /// </summary>
        private void GetVMDataRoot() {
            // Fills the three data-root fields through out parameters. It must run before
            // GetMigrationInfo, which calls StartsWith on them.
            Scope.GetVirtualMachienDataRoot(hvvm.Name, out ConfigurationDataRoot, out SnapshotDataRoot, out SwapFileDataRoot);
        }

        /// <summary>
        /// Update CMDB info.
        /// </summary>
        void UpdateCMDB(ulong NewLimit, ulong NewReservation) {
            //Exclusive launch start
            PreLock();
            // Monitor locks are taken on the same sorted scope pair as the migration semaphores.
            // PreLock and PostLock bracket the acquisition.
            lock (lock1) {
                lock (lock2) {
                    PostLock();
                    //Exclusive launch end

                    //Except Storage Migration only.
                    if (type != MigrationType.Storage) {
                        // A storage-only move keeps the VM on its host, so the CMDB host
                        // assignment changes only for cross-host moves.
                        CmdbUtility.MoveVM(VM, VMServerManager, VMServerManager.Type);
                    }
                    //VM Resource Update
                    hvvm.Update(TargetScope);
                    hvvm.SetDatastore(true);            
                    hvvm.UpdateClusterConfig();

                    //Resource Setting.
                    if (NewLimit != hvvm.ProcessorLimit || NewReservation != hvvm.ProcessorReservation) {
                        using (ManagementObject source = hvvm.GetProcessorSettingData()) {
                            source["Limit"] = NewLimit;
                            source["Reservation"] = NewReservation;

                            uint returnValue = 0;
                            returnValue = hvvm.ModifyResources(new string[] { source.GetText(TextFormat.CimDtd20) }, TargetScope, out job);
                            WaitForJobCompleted(returnValue);
                        }
                        hvvm.Update(RequiredVMInfo.CPU);
                    }

                    //Get New the latest machine info
                    Machine new_machine = DaoUtility.FindById<Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>(VM.Identifier);
                    HyperVVMMachine newMachine = HyperVVMMachine.Convert(hvvm);
                    CmdbUtility.UpdateVM(new_machine, newMachine, SysMgntManagerType.VMServer, NotifyMessage);
                    //Except Storage Migration only.
                    if (type != MigrationType.Storage) {
                        //Update target vm cluster dictionary
                        TargetScope.RegisterVM(hvvm);
                        Scope.UnregisterVM(hvvm.Uuid);
                    }
                }
            }
        }

        /// <summary>
        /// Order the scopes to lock by host name.
        /// </summary>
        void SortScope() {
            // Orders the two scopes by host name so that every move locks the lower name first.
            // For example, with source "hv-b" and target "hv-a", the compare is positive and lock1
            // becomes the target. Equal names keep Scope first.
            lock1 = Scope;
            lock2 = TargetScope;
            if (string.Compare(Scope.Hostname, TargetScope.Hostname) > 0) {
                lock1 = TargetScope;
                lock2 = Scope;
            }
        }

        private DiskPartition GetOptimumDiskPartition() {
            // Total disk size in bytes is divided down to whole MB, for example 42,949,672,960
            // bytes becomes 40,960 MB. Convert.ToInt32 throws if the result exceeds int.MaxValue.
            int newRecordSizeMB = Convert.ToInt32(hvvm.GetTotleDiskSize() / 1024UL / 1024UL);//[MB]
            Dictionary<int, DiskPartition> diskPartitions = DaoUtility.GetMaxFreeSpaceDatastores(vmServerManager);
            
            // Priorities 0, 1 and 2 are tried in order. The first partition whose free space is
            // strictly greater than the VM's size wins; missing or null entries are skipped.
            for (int priority = 0; priority <= 2; priority++) {
                if (diskPartitions.ContainsKey(priority)) {
                    if (diskPartitions[priority] != null && (diskPartitions[priority].Size - diskPartitions[priority].Usage > newRecordSizeMB)) {
                        return diskPartitions[priority];
                    }
                }
            }
            return null;//Free space is insufficient.
        }

        /// <summary>
        /// CheckVM runs first. A VM carrying the DiffVMFlag or ReplicaVMFlag fails with the replica
        /// message, and a differencing child fails with the diff message.
        /// </summary>
        private void CheckDiffVM() {
            CheckVM();
            if ((Machine.MachineSubType & MachineSubType.DiffVMFlag) == MachineSubType.DiffVMFlag
                || (Machine.MachineSubType & MachineSubType.ReplicaVMFlag) == MachineSubType.ReplicaVMFlag) {
                throw new OperationException(string.Format(Resources.MSG_OPERATION_NOT_SUPPORTED_ON_REPLICA_VM, Machine.Name));
            }
            if ((Machine.MachineSubType & MachineSubType.DiffVMChildFlag) == MachineSubType.DiffVMChildFlag) {
                throw new OperationException(string.Format(Resources.MSG_OPERATION_NOT_SUPPORTED_ON_DIFF_VM, Machine.Name));
            }
        }
    }
}

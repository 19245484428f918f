/*
 * Detaches storage volumes from a physical machine as described by its MachineProfile, and can
 * first detach matching datastore volumes through the manager that handles the machine. Lock reads
 * the Machine and MachineProfile parameters and registers every storage target for locking. When
 * the computer system profile carries the detach key, Lock also collects the machine's matching
 * disk volumes into diskVolumes and locks them. Invoke checks the parameters again and rejects
 * virtual machines and file-storage arrays. It then builds the detach operations from diskVolumes
 * and the storage configuration operations from the profile, runs the detach operations, releases
 * the volume locks, and runs the configuration operations in order. Detach operations can only be
 * built from volumes that Lock has already collected.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using static ZenvoNor.ActionSequence.ASLockManager;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Provider = ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    [Accessible]
    public class DisonnectDiskVolumeToMachine : PartBase
    {
        #region private member variable

        private const string MACHINE = "Machine";
        private const string MACHINEPROFILE = "MachineProfile";
        /// <summary>
        /// Only the presence of this key in the computer system profile's extended parameters
        /// matters. Its value is never read; Invoke removes the key once the detach operations have
        /// been built.
        /// </summary>
        private const string EXTENDKEY_DETACH = "IsDetach";

        /// <summary>
        /// Set in both Lock and Invoke. The machine-side volume lookup and CreateDetachOperation
        /// both read it, so it must be set before they run.
        /// </summary>
        private Machine machine = null;
        /// <summary>
        /// Volumes chosen for detaching and locked by LockDiskVolume, with no two sharing a unique
        /// ID. CreateDetachOperation and UnlockDiskVolume consume them. It is created once per
        /// instance and is never cleared.
        /// </summary>
        private DiskVolumeCollection diskVolumes;

        #endregion

        #region ctor

        /// <summary>
        /// Construct a part that disconnects storage volumes from a machine
        /// </summary>
        public DisonnectDiskVolumeToMachine()
        {
            PartsDescription = Resource.DisconnectDiskVolumeToMachine_PartsDescription;
            // The two parameter descriptions below match the two typed keys in ParamKeyList.
            PartsParamsDescription.Add(MACHINE, new ParamsDescription((Resource.DisconnectDiskVolumeToMachine_ParamDescription_Machine)));
            PartsParamsDescription.Add(MACHINEPROFILE, new ParamsDescription((Resource.DisconnectDiskVolumeToMachine_ParamDescription_MachineProfile)));

            // set required params
            ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINEPROFILE, typeof(MachineProfile)));

            // set common resource
            LockTarget.AddLockTargetKey(MACHINE, LockAction.Disconnect);
            // set operation code
            EventStart = 3148;
            // Each phase of the part reports a fixed event code: start, end, cancel and error.
            EventEnd = 3149;
            EventCancel = 3150;
            EventError = 3151;

            diskVolumes = new DiskVolumeCollection();
        }

        #endregion

        public override void Lock()
        {
            // Kept in the field rather than a local because GetVMwareDiskVolume enumerates disks
            // of this machine during LockDiskVolume.
            machine = (this.PartsParams[MACHINE] as Machine);
            if (machine == null) { base.ThrowArgumentNullException(MACHINE); }

            MachineProfile machineProfile = (PartsParams[MACHINEPROFILE] as MachineProfile);
            if (machineProfile == null) { base.ThrowArgumentNullException(MACHINEPROFILE); }

            // Detach mode depends only on whether the key exists. A profile without the key still
            // locks its storage targets below; it only skips the volume locking.
            bool detachCondition = machineProfile.ComputerSystemProfile.ExtendedParameters.ContainsKey(EXTENDKEY_DETACH);
            if (detachCondition == false)
            {
                Logger(DLevel.DEBUG3, "Not execute detach disk volume.");
            }

            foreach (StorageProfile storageProfile in machineProfile.StorageProfiles)
            {
                // Every storage target is locked for Use, whether or not detach mode is on.
                base.LockTarget.AddLockTargetId(storageProfile.TargetGuid, LockAction.Use);
                // The DiskArrayName extended parameter is used only for the log line. When it is
                // absent, the target GUID string is logged instead.
                string diskArrayName = storageProfile.ExtendedParameters.ContainsKey("DiskArrayName") ? storageProfile.ExtendedParameters["DiskArrayName"] : storageProfile.TargetGuid.ToString();
                base.Logger(DLevel.INFO, "AddLockTargetResource(Array:{0}/Volume:{1}/HBA:{2}/IP:{3})", diskArrayName, storageProfile.Name, storageProfile.Address, storageProfile.RemoteHostName);

                if (detachCondition)
                {
                    // A volume that cannot be resolved is logged and skipped inside
                    // LockDiskVolume, so one bad profile does not stop locking of the rest.
                    LockDiskVolume(storageProfile);
                }
            }

            // Runs after this method has registered every storage and volume target.
            base.Lock();
        }

        public override void Invoke()
        {
            #region パラメータのチェック
            // Machineのチェック
            machine = (this.PartsParams[MACHINE] as Machine);
            // Invoke reads the parameters again instead of trusting the values cached by Lock, and
            // it overwrites the machine field.
            if (machine == null) { base.ThrowArgumentNullException(MACHINE); }

            // MachineProfileのチェック
            MachineProfile machineProfile = (this.PartsParams[MACHINEPROFILE] as MachineProfile);
            if (machineProfile == null) { base.ThrowArgumentNullException(MACHINEPROFILE); }
            #endregion

            #region VMの場合、自動未対応
            // A flag test: any machine whose Type includes the VirtualMachine bit is rejected,
            // even if it has other bits set.
            if ((machine.Type & MachineType.VirtualMachine) > 0)
            {
                base.ThrowNotSupportedException(Resource.DisconnectDiskVolumeToMachine_NotSupport);
            }
            #endregion

            // Only a second reference to the same object. The TargetID write and the removal of
            // the detach key below therefore change the profile held in PartsParams.
            MachineProfile machineProf = machineProfile;

            // VMOperationのためにTargetIdをComputerSystemProfileのExtendedParametersに
            machineProf.ComputerSystemProfile.ExtendedParameters["TargetID"] = machine.Identifier.ToString();

            DiskArray diskArray;
            ManagerCollection managers;

            // This loop only validates and logs. A missing disk array, an array with no manager,
            // or a first manager of type SmiFileStg aborts the whole part before any operation is
            // created.
            foreach (StorageProfile profile in machineProf.StorageProfiles)
            {
                #region どういう要求かの出力

                diskArray = DataAccess.DiskArray.Read(profile.TargetGuid);

                if (diskArray == null)
                {
                    base.ThrowFailOperationException("DiskArray");
                }

                // Only the first enumerated manager is checked for its type below.
                managers = DataAccess.Manager.Enumerate(diskArray);
                if (managers.Count <= 0)
                {
                    base.ThrowFailOperationException(Resource.Part_ManagerInfo);
                }

                // クラウドディスクアレイの場合は、VMwareへのVMのデータストアの切り離しは行わない。（オートメーション向け）
                if (managers[0].Type == ManagerType.SmiFileStg)
                {
                    base.ThrowNotSupportedException(Resource.DisconnectDiskVolumeToMachine_NotSupport);
                }

                base.Logger(DLevel.DEBUG3, "StorageProfile(TargetGuid:{0}/DiskType:{1}/IndexId:{2}/Name:{3}/Address:{4}/Request:{5})",
                                            profile.TargetGuid.ToString(),
                                            profile.DiskType.ToString(),
                                            profile.IndexId.ToString(),
                                            profile.Name,
                                            profile.Address,
                                            profile.Request.ToString());

                #endregion

            }

            // detachOperations stays null when the detach key is absent. ExecuteDetachOperation
            // treats null as nothing to run.
            Provider.IOperation[] detachOperations = null;
            Provider.IOperation[] operations = null;
            try
            {
                if (machineProf.ComputerSystemProfile.ExtendedParameters.ContainsKey(EXTENDKEY_DETACH))
                {
                    detachOperations = CreateDetachOperation();
                    // The key is removed after the detach operations have been built, so
                    // ConfigureStorage receives the profile without it.
                    machineProf.ComputerSystemProfile.ExtendedParameters.Remove(EXTENDKEY_DETACH);
                }

                operations = Provider.OperationFactory.ConfigureStorage(machineProf);
            }
            catch (Exception ex)
            {
                // Logs the exception type and message, then rethrows with the original stack
                // trace.
                base.Logger(DLevel.ERROR, ex.GetType().Name);
                base.Logger(DLevel.ERROR, ex.Message);
                throw;
            }

            // A profile that produces no configuration operation is reported as not supported.
            // Nothing has been invoked yet at this point.
            if (operations == null || operations.Length == 0)
            {
                base.ThrowNotSupportedException(Resource.DisconnectDiskVolumeToMachine_NotSupport);
            }

            try
            {
                // One ProviderOperation runs both the detach operations and the configuration
                // operations.
                ProviderOperation providerOperation = new ProviderOperation(this);

                ExecuteDetachOperation(detachOperations, providerOperation);
                // Reached only after ExecuteDetachOperation returns. Only a CancelException
                // escapes that method, and it skips this unlock.
                UnlockDiskVolume();

                foreach (Provider.IOperation operation in operations)
                {
                    // Runs in array order; the first operation that throws stops the rest and goes
                    // to the catch below.
                    providerOperation.InvokeOperation(operation);
                }
            }
            catch (Exception ex)
            {
                base.Logger(DLevel.ERROR, ex.GetType().Name);
                base.Logger(DLevel.ERROR, ex.Message);
                throw;
            }
        }

        #region private method

        /// <summary>
        /// Resolves a storage profile to a disk on this machine. It reads the array volume by
        /// target GUID and name, requires a non-empty unique ID, then finds the machine disk with
        /// the same unique ID. Each failed step logs a warning and returns without locking
        /// anything.
        /// </summary>
        private void LockDiskVolume(StorageProfile storageProfile)
        {
            DiskVolume volume = GetStorageDiskVolume(storageProfile);
            if (volume == null)
            {
                base.Logger(DLevel.WARN, "Not found disk volume.");
                return;
            }
            if (string.IsNullOrEmpty(volume.UniqueId))
            {
                base.Logger(DLevel.WARN, "Disk unique ID empty. Volume:{0}", volume.Name);
                return;
            }
            DiskVolume detachTarget = GetVMwareDiskVolume(volume.UniqueId);
            if (detachTarget == null)
            {
                base.Logger(DLevel.WARN, "Detach target not found. Volume:{0}, Unique ID:{1}", volume.Name, volume.UniqueId);
                return;
            }
            foreach (DiskVolume disk in diskVolumes)
            {
                // string.Equals here is an ordinal, case-sensitive comparison, while the
                // machine-side lookup ignores case.
                if (disk.UniqueId.Equals(detachTarget.UniqueId))
                {
                    return;
                }
            }
            // Only volumes that pass every check and are not duplicates are locked here, with
            // LockAction.NotUse.
            base.LockTarget.AddLockTargetId(detachTarget.Identifier, LockAction.NotUse, false);
            base.Logger(DLevel.INFO, "AddLockTargetResource(Volume:{0}, Unique ID:{1})", detachTarget.Name, detachTarget.UniqueId);
            // Adding to diskVolumes is what later makes this volume a detach target.
            diskVolumes.Add(detachTarget);
        }

        /// <summary>
        /// Releases each collected volume by its identifier. The collection itself is kept, so a
        /// second call unlocks the same volumes again.
        /// </summary>
        private void UnlockDiskVolume()
        {
            foreach (DiskVolume volume in diskVolumes)
            {
                base.LockTarget.UnlockResource(volume.Identifier);
                base.Logger(DLevel.INFO, "UnlockTargetResource(Volume:{0}, Unique ID:{1})", volume.Name, volume.UniqueId);
            }
        }

        /// <summary>
        /// Each lookup opens its own transaction, which the using block disposes when it returns.
        /// </summary>
        private DiskVolume GetStorageDiskVolume(StorageProfile storageProfile)
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.DiskVolume dao = transaction.GetDao<Dao.DiskVolume>();
                return dao.ReadByName(storageProfile.TargetGuid, storageProfile.Name, false);
            }
        }

        /// <summary>
        /// Returns the first disk of the machine field that has a non-empty DiskControllerId and
        /// the given unique ID, or null if none matches. The unique ID comparison ignores case
        /// under the current culture, so "ABC" matches "abc".
        /// </summary>
        private DiskVolume GetVMwareDiskVolume(string uniqueId)
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.DiskVolume dao = transaction.GetDao<Dao.DiskVolume>();
                List<DiskVolume> list = new List<DiskVolume>(dao.Enumerate(machine));
                return list.Find(delegate(DiskVolume disk) { return (disk.DiskControllerId != Guid.Empty && uniqueId.Equals(disk.UniqueId, StringComparison.CurrentCultureIgnoreCase)); });
            }
        }

        /// <summary>
        /// Has three outcomes. It returns null when no manager is found for the machine, so nothing
        /// is detached. It returns an empty array after posting a status message when no volumes
        /// were collected. Otherwise it returns one operation per volume, leaving out volumes for
        /// which the factory returns null.
        /// </summary>
        private Provider.IOperation[] CreateDetachOperation()
        {
            List<Provider.IOperation> operations = new List<Provider.IOperation>();

            Manager vmwareEsxServer = DataAccess.Manager.Find(machine);
            if (vmwareEsxServer == null)
            {
                base.Logger(DLevel.DEBUG2, "Machine({0}) not managed VMware ESX", machine.Name);
                return null;
            }

            if (diskVolumes.Count == 0)
            {
                // Reported at Normal level with the current progress. Invoke still goes on to the
                // storage configuration.
                StatusDescriptionWithLevel(this, new MessageEventArgs(Resource.DisconnectDiskVolumeToMachine_NotFoundDetachTarget, EventHistoryLevel.Normal, this.Progress));
                return operations.ToArray();
            }

            Provider.IOperation operation;
            foreach (DiskVolume volume in diskVolumes)
            {
                operation = Provider.OperationFactory.DetachDatastore(vmwareEsxServer, volume);
                if (operation != null)
                {
                    operations.Add(operation);
                }
            }

            return operations.ToArray();
        }

        /// <summary>
        /// Runs each detach operation in turn. Only a CancelException stops the sequence. Any other
        /// failure is logged at DEBUG1 and swallowed, so the remaining detaches, the unlock and the
        /// storage configuration still run.
        /// </summary>
        private void ExecuteDetachOperation(Provider.IOperation[] detachOperations, ProviderOperation providerOperation)
        {
            if (detachOperations == null)
            {
                return;
            }

            foreach (Provider.IOperation operation in detachOperations)
            {
                try
                {
                    providerOperation.InvokeOperation(operation);
                }
                catch (CancelException)
                {
                    throw;
                }
                catch (System.Exception ex)
                {
                    base.Logger(DLevel.DEBUG1, ex.GetType().Name);
                    base.Logger(DLevel.DEBUG1, ex.Message);
                }
            }
        }

        #endregion

    }
}

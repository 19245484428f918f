/*
 * For every storage profile of a machine profile, detaches a NetApp volume from the machine's NFS
 * controllers: it removes the volume's NFS export entry on the storage, then disconnects the
 * volume in the CMDB and deletes any controller left without volumes. All work runs under the
 * provider-wide operation lock and inside one CMDB transaction committed after the last profile.
 * Profiles with no name, no matching NetApp array, no matching volume or no connected controller
 * are logged and skipped rather than failing the operation.
 */
namespace ZenvoNor.Provider.NetApp
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Resources = ZenvoNor.Provider.Resources;
    using Dlevel = ZenvoNor.DLevel;
    using global::NetApp.Manage;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.Model;
    using MachineProfile = ZenvoNor.Model.MachineProfile;
    using Manager = ZenvoNor.Model.Manager;
    using DiskArray = ZenvoNor.Model.DiskArray;
    using DiskController = ZenvoNor.Model.DiskController;
    using DiskVolume = ZenvoNor.Model.DiskVolume;
    using Machine = ZenvoNor.Model.Machine;
    using Parts = ZenvoNor.Model.Parts;
    using StorageProfile = ZenvoNor.Model.StorageProfile;
    using DiskArrayDao = ZenvoNor.ConfigurationManagement.Dao.DiskArray;
    using DiskControllerDao = ZenvoNor.ConfigurationManagement.Dao.DiskController;
    using DiskVolumeDao = ZenvoNor.ConfigurationManagement.Dao.DiskVolume;
    using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
    using PartsDao = ZenvoNor.ConfigurationManagement.Dao.Parts;

    /// <summary>
    /// Removal action of the storage.
    /// </summary>
    public class RemoveStorage : NetAppOperationBase, IRemoveStorage
    {
        #region [Property]
        
        /// <summary>
        /// Set once by the constructor; Worker walks its StorageProfiles and reads the target
        /// machine's ID from its ComputerSystemProfile.
        /// </summary>
        private MachineProfile machineProfile;
        /// <summary>
        /// It is a MachineProfile to delete it.
        /// </summary>
        public MachineProfile MachineProfile
        {
            get { return machineProfile; }
        }
        #endregion

        /// <summary>Constructor
        /// A default constructor. Call <see cref="NetAppOperationBase"/>with initialization.
        /// </summary>
        /// <param name="manager">Operation management callback</param>
        /// <param name="machineProfile">It is a MachineProfile to delete it.</param>
        public RemoveStorage(Manager manager, MachineProfile machineProfile)
            : base(manager, false)
        {
            // Stored without a null check; a null profile makes Worker fail on first use, and that
            // failure goes through the outer catch to ParseException.
            this.machineProfile = machineProfile;
        }

        /// <summary>
        /// Operation entity.
        /// </summary>
        protected override void Worker()
        {
            try
            {
                NetAppProviderLog.DebugLog(this.Name, Dlevel.Trace, String.Format(Resources.TraceRemoveStorage, Resources.Start));

                // Locking NetAppProvider.OpeLockObj serializes this worker with any other code
                // locking the same object, and the lock is held for the whole transaction,
                // including the calls to the storage.
                lock (NetAppProvider.OpeLockObj)
                {
                    NetAppProviderLog.DebugLog(this.Name, Dlevel.Trace, string.Format(">>>> Get the lock, and began '{0}'.", Name));
                    // One transaction covers every profile, so the CMDB changes of all profiles
                    // are committed together at the end; if an exception escapes before Commit,
                    // none of them is committed by this code.
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        DiskArrayDao diskArrayDao = transaction.GetDao<DiskArrayDao>();
                        DiskControllerDao diskControllerDao = transaction.GetDao<DiskControllerDao>();
                        DiskVolumeDao diskVolumeDao = transaction.GetDao<DiskVolumeDao>();

                        // It repeats with the quantity of the registered StorageProfile.
                        foreach (StorageProfile storageProfile in machineProfile.StorageProfiles)
                        {
                            // When Profile-Name have not been specified, it does not perform processing.
                            if (string.IsNullOrEmpty(storageProfile.Name))
                            {
                                NetAppProviderLog.DebugLog(this.Name, Dlevel.Trace, Resources.ErrorNameNotSpecified);
                                continue;
                            }

                            // The DiskArray is acquired.
                            DiskArray diskArray = diskArrayDao.Read(storageProfile.TargetGuid);
                            // Only arrays whose Type equals Resources.NetAppStorage are handled; a
                            // missing array or one of another type skips this profile.
                            if (null == diskArray || Resources.NetAppStorage != diskArray.Type)
                            {
                                NetAppProviderLog.DebugLog(this.Name, Dlevel.Trace, Resources.ErrorNotExistDiskArray);
                                continue;
                            }
                            // The DiskVolume is acquired.
                            List<DiskVolume> diskVolumeCollection = new List<DiskVolume>(diskVolumeDao.Enumerate(diskArray));
                            // Takes the first volume on the array whose name equals the profile
                            // name exactly, case-sensitively; null when none matches.
                            DiskVolume diskVolume = diskVolumeCollection.Find(delegate(DiskVolume vol) { return vol.Name == storageProfile.Name; });
                            if (null == diskVolume)
                            {
                                NetAppProviderLog.DebugLog(this.Name, Dlevel.Trace, string.Format(Resources.ErrorNotExistDiskVolume, storageProfile.Name));
                                continue;
                            }

                            //--------------------------------------------------
                            // The volume from the Machine is deleted.
                            //--------------------------------------------------
                            Machine machine = transaction.GetDao<MachineDao>().Read(new Guid(machineProfile.ComputerSystemProfile.ExtendedParameters["TargetID"]));

                            // Acquire the DiskController that the DiskVolume attaches.
                            List<DiskController> controllerCollection = new List<DiskController>(diskControllerDao.Enumerate(diskVolume));
                            // Holds the subset of the volume's controllers chosen below; only
                            // these are detached.
                            List<DiskController> diskControllerCollection = new List<DiskController>();

                            // When FQDN is not specified, the NFS server is confirmed and match.
                            if (string.IsNullOrEmpty(storageProfile.RemoteHostName))
                            {
                                // The NFS server is acquired.
                                List<DiskController> nfsServerCollection = new List<DiskController>(diskControllerDao.Enumerate(machine, PartsType.NfsServer));
                                foreach (DiskController ctlr in nfsServerCollection)
                                {
                                    // Keeps controllers attached to the volume that are also NFS
                                    // servers of the machine, matched by Identifier. Example: a
                                    // volume on controllers A, B, C and machine NFS servers B, D
                                    // give the list {B}.
                                    DiskController disk = controllerCollection.Find(delegate(DiskController nfs) { return nfs.Identifier == ctlr.Identifier; });
                                    if (null != disk)
                                    {
                                        diskControllerCollection.Add(disk);
                                    }
                                }
                            }
                            else
                            {
                                // With a host name given, only the first controller attached to
                                // the volume whose Name matches it, ignoring case under the
                                // current culture, is detached, whatever machine it belongs to.
                                DiskController disk = controllerCollection.Find(delegate(DiskController nfs) { return nfs.Name.Equals(storageProfile.RemoteHostName, StringComparison.CurrentCultureIgnoreCase); });
                                if (null != disk)
                                {
                                    diskControllerCollection.Add(disk);
                                }
                            }

                            // When the volume has not connected, processing of this profile is skipped.
                            if (diskControllerCollection.Count == 0)
                            {
                                // No matching controller means the volume is already detached from
                                // this machine, so this profile needs no change.
                                NetAppProviderLog.DebugLog(this.Name, Dlevel.Trace, String.Format(Resources.TraceAlreadyDisconnectedDiskVolume, diskVolume.Name, machine.Name));
                                continue;
                            }

                            PartsDao partsDao = transaction.GetDao<PartsDao>();
                            foreach (DiskController diskController in diskControllerCollection)
                            {
                                try
                                {
                                    // It is deleted from Export list by using the interface class (necessary when NAS place was specified in the Profile of NotBind and RemoveStorage)
                                    Nfs.RemoveEntry(NetAppUtility.DiskArrayToONTAP(diskArray), diskVolume.Name, diskController.Name);
                                }
                                catch (Exception ex)
                                {
                                    // A failed export removal is handed to ParseException and this
                                    // controller is skipped, leaving its CMDB connection in place;
                                    // other controllers and profiles still run.
                                    ParseException(Name, ex);
                                    continue;
                                }
                             

                                // Mounted
                                bool remain = false;
                                // The CMDB disconnect comes only after the export entry was
                                // removed on the storage; that storage change is not undone if the
                                // transaction is later not committed.
                                diskVolumeDao.Disconnect(diskController, new DiskVolumeCollection { diskVolume });
                                NetAppProviderLog.DebugLog(this.Name, Dlevel.Trace, String.Format(Resources.TraceDisconnectedDiskVolume, diskVolume.Name, diskController.Name));

                                // The loop only tests whether the controller still has any volume:
                                // the first one sets remain and stops.
                                foreach (DiskVolume remainingDiskVolume in diskVolumeDao.Enumerate(diskController))
                                {
                                    remain = true;
                                    break;
                                }

                                // A controller still serving another volume is kept; only one left
                                // empty is removed together with its part links.
                                if (!remain)
                                {
                                    // The parts are disconnected before the DiskController is deleted.
                                    List<Parts> partsList = new List<Parts>(partsDao.Enumerate(diskController));
                                    partsDao.Disconnect(diskController, partsList);

                                    diskControllerDao.Delete(diskController);
                                }
                            }
                        }
                        // Reached only after all profiles are processed without an escaping
                        // exception.
                        transaction.Commit();
                    }
                }
                NetAppProviderLog.DebugLog(this.Name, Dlevel.Trace, String.Format(Resources.TraceRemoveStorage, Resources.End));
            }
            catch (ThreadAbortException tae)
            {
                // When thread control cancels the thread:
                NetAppProviderLog.DebugLog(this.Name, Dlevel.Trace, String.Format(Resources.TraceOperationCanceled, Name));
                // A thread abort is logged and reported through OperationCompleted(true) instead
                // of ParseException; on .NET Framework the runtime re-raises ThreadAbortException
                // when this block ends unless the abort is reset.
                OperationCompleted(true);
            }
            catch (Exception ex)
            {
                // Any other failure, including a failed CMDB read or a malformed TargetID, leaves
                // the lock and transaction through their lock and using blocks and is rethrown as
                // the exception ParseException returns.
                throw ParseException(Name, ex);
            }
        }
    }

}

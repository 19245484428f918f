/*
 * Removes a machine profile's HBA access to its Symmetrix disk volumes with symmask and
 * disconnects those volumes in the database. CreateHbaInfo returns each HBA with its volumes and
 * the disk arrays involved. The volumes are grouped by array and by the controller port the HBA
 * reaches. One forced remove command is then issued per port entry, and the matching database
 * links are disconnected. Every array of the manager is refreshed, with a 10 second pause before
 * each refresh, and the transaction is committed only after all commands succeed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.Symmetrix
{
    /// <summary>
    /// Main operation of RemoveStorage
    /// 
    /// <list>
    /// <item>Remove the access of the HBA of MachineProfile to the disk volumes.</item>
    /// </list>
    /// </summary>
    public class RemoveStorage : SymmetrixProviderBase, IRemoveStorage
    {
        /// <summary>
        /// The profile whose HBAs lose access; it is passed to CreateHbaInfo together with the
        /// manager.
        /// </summary>
        private MachineProfile machineProfile;

        public MachineProfile MachineProfile { get { return machineProfile; } }

        public RemoveStorage(Manager manager, MachineProfile machineProfile)
            : base(manager, false)
        {
            this.machineProfile = machineProfile;
        }

        /// <summary>
        /// It is a main operation of RemoveStorage
        /// 
        /// <list>
        /// <item>CreateHbaInfo() : Get the HBA and the disk volumes of the machine profile.</item>
        /// <item>Execute symmask's remove command for each port, and disconnect the disk volumes in DB.</item>
        /// <item>Execute symmask's refresh command for each disk array.</item>
        /// </list>
        /// </summary>
        protected override void Worker()
        {
            try
            {
                // Maps each disk array of the manager to the port entries whose volumes will be
                // removed from it.
                Dictionary<DiskArray, List<storageInfo>> diskArray_hashTable = new Dictionary<DiskArray, List<storageInfo>>();
                SymmetrixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceRemoveStorage, Resources.Start));
                String cmdParam = null;

                try
                {
                    using (Transaction t = Cmdb.Default.GetTransaction())
                    {
                        var storageDao = t.GetDao<Dao.DiskArray>();
                        var controllerDao = t.GetDao<Dao.DiskController>();
                        var volumeDao = t.GetDao<Dao.DiskVolume>();

                        List<DiskArray> hbaDiskArrays = new List<DiskArray>();
                        // Returns HBA parts mapped to their disk volumes, and fills hbaDiskArrays
                        // through the ref argument with the arrays those HBAs touch.
                        Dictionary<Parts, List<DiskVolume>> hba_hashTable = CreateHbaInfo(base.Manager, machineProfile, ref hbaDiskArrays, t);

                        // HBAs or volumes that are pending deletion are reported as events before
                        // any command runs.
                        if (HBAIsDeletePendingList.Count != 0)
                        {
                            NotifyMessage(EventHistoryLevel.ALL, string.Format(Resources.TraceDeletePending, Resources.HBA, CreateHBADeletePendingMsg()), new object[0]);
                        }
                        if (DiskVolumeIsDeletePendingList.Count != 0)
                        {
                            NotifyMessage(EventHistoryLevel.ALL, string.Format(Resources.TraceDeletePending, Resources.DiskVolume, CreateDiskVolumeDeletePendingMsg()), new object[0]);
                        }

                        // Every array of the manager gets an entry, even one with no HBA volumes,
                        // so the lookups below find a key and the final refresh covers all arrays.
                        foreach (DiskArray da in storageDao.Enumerate(base.Manager))
                        {
                            diskArray_hashTable.Add(da, new List<storageInfo>());
                        }

                        //----------------------------------------------
                        //Sort the disk volumes of each HBA by the port and the disk array
                        //----------------------------------------------
                        foreach (Parts parts in hba_hashTable.Keys)
                        {
                            // Walks every controller linked to this HBA, keeping only those whose
                            // owning array is of the Symmetrix type.
                            foreach (DiskController controller in controllerDao.Enumerate(parts))
                            {
                                DiskArray owner = storageDao.Read(controller);
                                if (owner != null && owner.Type == Resources.Symmetrix)
                                {
                                    foreach (DiskArray da in diskArray_hashTable.Keys)
                                    {
                                        // Arrays are matched by ElementId, not by object identity,
                                        // because the owner is read separately from the table
                                        // keys.
                                        if (da.ElementId.Equals(owner.ElementId))
                                        {
                                            List<DiskVolume> volumeList = new List<DiskVolume>();
                                            foreach (DiskVolume volume in hba_hashTable[parts])
                                            {
                                                // Keeps only the HBA volumes that belong to this
                                                // array, so one remove command never names volumes
                                                // of another array.
                                                if (da.ElementId.Equals(storageDao.Read(volume).ElementId))
                                                {
                                                    volumeList.Add(volume);
                                                }
                                            }

                                            // A controller with no matching volumes is only
                                            // logged; no entry is added, so every stored entry has
                                            // at least one volume.
                                            if (volumeList.Count == 0)
                                            {
                                                SymmetrixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceNotConnectWithDiskController, controller.Name));
                                            }
                                            else
                                            {
                                                storageInfo info = new storageInfo();
                                                info.diskController = controller;
                                                info.parts = parts;
                                                info.diskVolumeList = new List<DiskVolume>(volumeList);
                                                diskArray_hashTable[da].Add(info);
                                                // Once the owner array has been found and the entry
                                                // added, the scan over the other arrays stops.
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        //----------------------------------------------
                        //Remove the access of the HBA to the disk volumes
                        //----------------------------------------------
                        foreach (DiskArray hbaDiskArray in hbaDiskArrays)
                        {
                            // Finds the table key that corresponds to the HBA's array; an array
                            // that is not in the table is skipped.
                            DiskArray diskArray = GetDiskArrayInfo(hbaDiskArray, new List<DiskArray>(diskArray_hashTable.Keys));
                            if (diskArray != null)
                            {
                                List<storageInfo> infoList = new List<storageInfo>(diskArray_hashTable[diskArray]);
                                // An array with no port entries needs no remove command, so it is
                                // only logged.
                                if (infoList.Count == 0)
                                {
                                    SymmetrixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceNotConnectWithDiskArray, diskArray.Name));
                                }
                                else
                                {
                                    foreach (storageInfo info in infoList)
                                    {
                                        String devs = null;
                                        foreach (DiskVolume volume in info.diskVolumeList)
                                        {
                                            devs = devs + volume.Name + ",";
                                        }
                                        // Drops the trailing comma; for volumes 0A1 and 0A2 the
                                        // loop builds "0A1,0A2," and this leaves "0A1,0A2". The
                                        // list is never empty here, because entries are only
                                        // stored when they have volumes.
                                        devs = devs.Remove(devs.Length - 1);
                                        // The HBA address is used as the -wwn value with its
                                        // separators removed.
                                        String wwn = ToNoSeparator(info.parts.Address);

                                        // The director name and port number come from the
                                        // controller's STO_DIRNAME and STO_PORTNUM extended
                                        // parameters; -force is appended to the remove command.
                                        cmdParam = "-sid " + diskArray.Number + " -wwn " + wwn + " remove devs " + devs + " -dir " + info.diskController.ExtendedParameters["STO_DIRNAME"] + " -p " + info.diskController.ExtendedParameters["STO_PORTNUM"] + " -force";
                                        ExecuteCmd("symmask.exe", cmdParam);
                                        // A successful command marks the manager connection as
                                        // COMPLETE.
                                        ManagerStateUpdate(base.Manager, ConnectionStatus.COMPLETE);

                                        foreach (DiskVolume volume in info.diskVolumeList)
                                        {
                                            // A volume is disconnected from the controller only
                                            // while the database still links them; an already
                                            // detached volume is only logged.
                                            if (IsDiskVolumeRelation(volume, info.diskController, t))
                                            {
                                                DiskVolumeCollection volumes = new DiskVolumeCollection();
                                                volumes.Add(volume);
                                                volumeDao.Disconnect(info.diskController, volumes);
                                                SymmetrixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceDisconnectedDiskVolume, volume.Name, info.diskController.Name));
                                            }
                                            else
                                            {
                                                SymmetrixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceAlreadyDisconnectedDiskVolume, volume.Name, info.diskController.Name));
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        //----------------------------------------------
                        //Refresh the access control of each disk array
                        //----------------------------------------------
                        foreach (DiskArray da in diskArray_hashTable.Keys)
                        {
                            // Waits 10 seconds (10000 ms) before each array's refresh, so the
                            // total time grows with the number of arrays the manager owns.
                            Thread.Sleep(10000);
                            cmdParam = "-sid " + da.Number + " refresh -noprompt";
                            ExecuteCmd("symmask.exe", cmdParam);
                        }

                        // The database disconnects are committed only after every remove and
                        // refresh command has succeeded; a failure leaves them uncommitted even
                        // though earlier symmask changes have already been applied to the array.
                        t.Commit();
                    }
                }
                catch (SymcliErrorException e)
                {
                    string errorString = null;

                    // ErrId 19 or 1 is reported by number and ErrId 0 by its message, and both
                    // mark the manager FAILED; other ids leave the manager state as it is.
                    if (e.ErrId == 19 || e.ErrId == 1)
                    {
                        ManagerStateUpdate(base.Manager, ConnectionStatus.FAILED);
                        errorString = String.Format(Resources.ErrorID, e.ErrId);
                    }
                    else if (e.ErrId == 0)
                    {
                        ManagerStateUpdate(base.Manager, ConnectionStatus.FAILED);
                        errorString = e.Message;
                    }

                    SymmetrixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorSymcliOperationFailed, errorString));
                    NotifyMessage(EventHistoryLevel.ALL, String.Format(Resources.ErrorSymcliOperationFailed, errorString), new object[0]);
                    throw new OperationException(String.Format(Resources.ErrorSymcliOperationFailed, errorString));
                }
                catch (SymcliRetryOverException)
                {
                    SymmetrixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorSymcliOperationFailed, Resources.ErrorStorageCollectIsRetryOver));
                    NotifyMessage(EventHistoryLevel.ALL, String.Format(Resources.ErrorSymcliOperationFailed, Resources.ErrorStorageCollectIsRetryOver), new object[0]);
                    throw new OperationException(String.Format(Resources.ErrorSymcliOperationFailed, Resources.ErrorStorageCollectIsRetryOver));
                }

                SymmetrixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceRemoveStorage, Resources.End));
            }
            catch (Exception ee)
            {
                // Every failure, including the OperationExceptions above, is rethrown after
                // ParseException converts it using this operation's name.
                throw ParseException(Name, ee);
            }
        }

        /// <summary>
        /// The port of a disk array and the disk volumes to remove from the HBA.
        /// </summary>
        private struct storageInfo
        {
            public DiskController diskController;
            public Parts parts;
            public List<DiskVolume> diskVolumeList;
        }
    }
}

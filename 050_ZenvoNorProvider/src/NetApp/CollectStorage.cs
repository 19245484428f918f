/*
 * Synchronises the configuration database with what each storage array reports about itself: the
 * array's identity and status, its storage pools, its volumes and partitions, its controllers, and
 * the links from controllers to machine NICs. Worker takes the shared operation lock and reads the
 * OntapStorage manager in one transaction. In a second transaction it loops over the target
 * arrays, either all arrays of that manager or the single array given to the constructor. For each
 * array it logs in through NetAppUtility.DiskArrayToONTAP and reconciles each kind of object in a
 * fixed order. Every array's changes are committed together at the end, and warning messages for
 * the hardware are then raised if the registry switch allows it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.NetApp
{
    using Storage = ZenvoNor.Model;

    /// <summary>
    /// Collect installed storage information. 
    /// </summary>
    public class CollectStorage : NetAppOperationBase, ICollectStorage
    {
        /// <summary>
        /// Chooses the scope of Worker: null means every disk array of the manager is collected,
        /// and a value means only that array object is collected, exactly as it was passed in. The
        /// same choice later decides which warning message is built.
        /// </summary>
        private ZenvoNor.Model.DiskArray targetDiskArray;
        /// <summary>
        /// CollectStorage All Make.
        /// </summary>
        public CollectStorage()
            : base(null, true)
        {
            // The parameterless constructor leaves the target unset, so a run collects every array
            // the manager owns.
            this.targetDiskArray = null;
        }

        /// <summary>
        /// Target diskarray collection constructor.
        /// </summary>
        /// <param name="da">Target diskarray.</param>
        public CollectStorage(ZenvoNor.Model.DiskArray da)
            : base(null, false)
        {
            // The array object is kept by reference and is not re-read from the database before it
            // is collected.
            this.targetDiskArray = da;
        }

        /// <summary>
        /// Processing
        /// </summary>
        protected override void Worker()
        {
            // ThreadAbortException and all other exceptions from the whole run are handled by the
            // two catch blocks at the end of this method.
            try
            {
                NetAppProviderLog.DebugLog(Name, 
                    DLevel.INFO, 
                    string.Format(Resources.TraceCollectStorage, Resources.Start));

                // All database work and the warning step run while holding
                // NetAppProvider.OpeLockObj, so this run cannot overlap other code that locks the
                // same object.
                lock (NetAppProvider.OpeLockObj)
                {
                    NetAppProviderLog.DebugLog(Name,
                        DLevel.INFO,
                        string.Format(">>>> Get the lock, and began '{0}'.", Name));

                    // The loop leaves the last manager enumerated in manager. It stays null when
                    // no OntapStorage manager is registered.
                    Storage.Manager manager = null;
                    // This first transaction only reads and is never committed. The collection
                    // itself runs in a separate transaction opened further down.
                    using (Transaction trans = Cmdb.Default.GetTransaction())
                    {
                        //Get the manager.
                        foreach (Storage.Manager m in trans.GetDao<Dao.Manager>().Enumerate(ManagerType.OntapStorage))
                        {
                            manager = m;
                        }
                    }
                    //End processing when management server not logged in.
                    if (manager == null)
                    {
                        // The end trace is written here because the return skips the end trace at
                        // the bottom of the try block.
                        NetAppProviderLog.DebugLog(Name,
                            DLevel.INFO,
                            string.Format(Resources.TraceCollectStorage, Resources.End));
                        return;
                    }

                    // Everything done inside this using block is committed once at the end, so the
                    // changes for all arrays are saved together.
                    using (Transaction trans = Cmdb.Default.GetTransaction())
                    {
                        //Get the required DAO.
                        var disks = trans.GetDao<Dao.DiskArray>();
                        var controllers = trans.GetDao<Dao.DiskController>();
                        var volumes = trans.GetDao<Dao.DiskVolume>();
                        var namespaces = trans.GetDao<Dao.DiskPartition>();
                        var pools = trans.GetDao<Dao.StoragePool>();
                        var tag = trans.GetDao<Dao.Tag>();

                        //Get the DiskArray that are targeted by collection information.
                        List<Storage.DiskArray> collectionTargets = new List<DiskArray>();
                        // With no target, the arrays are read from the database for the manager.
                        // Otherwise only the constructor's array is added.
                        if (targetDiskArray == null)
                        {                        
                            collectionTargets.AddRange(disks.Enumerate(manager));
                        }
                        else
                        {
                            collectionTargets.Add(targetDiskArray);
                        }

                        //Collects information that has been stored in DiskArray for each acquired DiskArray.
                        foreach (DiskArray diskArray in collectionTargets)
                        {
                            // An exception thrown anywhere in one array's processing lands in the
                            // catch at the end of this loop. That catch decides whether to move on
                            // to the next array or to abort the whole run.
                            try
                            {
                                //API login, information acquisition.
                                ONTAP onTap = NetAppUtility.DiskArrayToONTAP(diskArray);

                                // Failing to get the IP and host lists does not stop the array's
                                // collection. The catch logs a warning, passes the exception to
                                // ParseException without using its result, and processing
                                // continues.
                                try
                                {
                                    // IPアドレスリストとホスト名のリストをディクショナリ型で取得
                                    Dictionary<string, string> ipandhost = NetAppUtility.CreateIPandHostList(onTap);
                                    // The dictionary indexer throws KeyNotFoundException if either
                                    // key is missing. The catch below handles that, and
                                    // ExtendedParameters then keeps whatever it already held.
                                    diskArray.ExtendedParameters["NasServerIpAddress"] = ipandhost["NasServerIpAddress"];
                                    diskArray.ExtendedParameters["NasServerHostName"] = ipandhost["NasServerHostName"];
                                }
                                catch (Exception ex)
                                {
                                    NetAppProviderLog.DebugLog(Name, DLevel.WARN,
                                        "CreateIPandHostList failed.");
                                    ParseException(Name, ex);
                                }

                                //Initialize.
                                diskArray.Manufacturer = 789.ToString();

                                //disk information and CMDB check stored in array.
                                string serialNumber = "";
                                // If the serial number cannot be read, the array is marked
                                // Failure, saved, and skipped. None of its pools, volumes or
                                // controllers are touched in that case.
                                try
                                {
                                    //StorageSystem型に変換しSerialNumberを習得。
                                    StorageSystem onTapConv = new StorageSystem(onTap);
                                    serialNumber = onTapConv.SerialNumber;
                                }
                                catch (Exception ex)
                                {
                                    // Status Failure is saved through disks.Update before continue
                                    // moves on to the next array.
                                    diskArray.OperationalStatus = HardwareStatus.Failure;
                                    disks.Update(diskArray);
                                    continue;
                                }
                                // The comparison is ordinal and case-sensitive. For example, a
                                // stored serial "ab1" against a reported "AB1" counts as a
                                // mismatch, so the array is marked Critical and the rest of its
                                // collection is skipped.
                                if (diskArray.SerialNumber != serialNumber)
                                {
                                    //When it is not consistent, it fails.
                                    diskArray.OperationalStatus = HardwareStatus.Critical;
                                    disks.Update(diskArray);
                                    NetAppProviderLog.DebugLog(Name,
                                                            DLevel.INFO,
                                                            string.Format(Resources.ErrorInvalidDiskArray,
                                                                            diskArray.IpAddress.ToString(),
                                                                            serialNumber));
                                    continue;
                                }
                                // Normal is set only after the serial number matches, so Failure
                                // and Critical stay until a later run confirms the array again.
                                diskArray.OperationalStatus = HardwareStatus.Normal;
                                disks.Update(diskArray);
                                NetAppProviderLog.DebugLog(Name,
                                    DLevel.DEBUG,
                                    string.Format("//// Array of collection target. [Name:{0}, SerialNumber:{1}, ManagedStatus:{2}]",
                                    diskArray.Name, diskArray.SerialNumber, diskArray.ManagedStatus));

                                // aggregates stays null if reading fails. Every later step that
                                // uses it is then skipped, so a failed read neither deletes pools
                                // nor clears a volume's pool link.
                                List<Aggregate> aggregates = null;
                                try
                                {
                                    //Aggregate information acquisition.
                                    aggregates = Aggregate.Enumerate(onTap);
                                }
                                catch (Exception e)
                                {
                                    NetAppProviderLog.DebugLog(Name,
                                        DLevel.INFO,
                                        string.Format("StoragePool read failed [{0}].", diskArray.Name), e);
                                }

                                //Collect storage pool into occupation by disk array.
                                List<StoragePool> pList = new List<StoragePool>(pools.AppendTagToModelList(pools.Enumerate(diskArray)));
                                Dictionary<string, ZenvoNor.Model.StoragePool> pDict = new Dictionary<string,StoragePool>();
                                if (aggregates != null)
                                {
                                    foreach (Aggregate agg in aggregates)
                                    {
                                        // Pools are matched to aggregates by PoolId against Uuid,
                                        // ignoring case. sPool is null when no stored pool
                                        // matches, and what UpdateAggregate returns is what the
                                        // volumes get mapped to.
                                        StoragePool sPool = pList.Find(pool => pool.PoolId.Equals(agg.Uuid, StringComparison.CurrentCultureIgnoreCase));
                                        sPool = NetAppUtility.UpdateAggregate(pools, sPool, agg, diskArray.Identifier);
                                        // Dictionary.Add throws ArgumentException if the same
                                        // volume name shows up under two aggregates. That
                                        // exception goes to the per-array catch and ends this
                                        // array's collection.
                                        foreach (string volume in agg.ContainVolumeNames)
                                        {
                                            //Add a mapping of the volume name and aggregate.
                                            pDict.Add(volume, sPool);
                                        }
                                    }

                                    //Aggregate obsolete.
                                    foreach (StoragePool sPool in pList)
                                    {
                                        // A stored pool with no aggregate of the same Uuid is
                                        // deleted. This runs only after a successful aggregate
                                        // read, so a read failure never empties the pool list.
                                        Aggregate agg = aggregates.Find(pool => pool.Uuid.Equals(sPool.PoolId, StringComparison.CurrentCultureIgnoreCase));
                                        if (agg == null)
                                        {
                                            pools.Delete(sPool);
                                            NetAppProviderLog.DebugLog(Name,
                                                DLevel.INFO,
                                                string.Format("StoragePool which does not exist in diskarray is deleted[{0}].", sPool.Name));
                                        }
                                    }

                                    // pList is rebuilt from the database so that it matches the
                                    // state after the creates, updates and deletes above.
                                    pList = new List<StoragePool>(pools.AppendTagToModelList(pools.Enumerate(diskArray)));
                                }

                                //Volume information collection.
                                List<ModelVolume> vols = VolumeReader.Enumerate<ModelVolume>(onTap);
                                List<Storage.DiskVolume> dVols = new List<DiskVolume>(volumes.Enumerate(diskArray));
                                // Records each newly created volume together with its pool's tag
                                // string. The tags are spread further only after controllers are
                                // reconciled.
                                Dictionary<DiskVolume, string> sTags = new Dictionary<DiskVolume, string>();
                                foreach (ModelVolume volume in vols)
                                {
                                    // Reported volumes with no name or no Uuid are neither added
                                    // nor updated.
                                    if (!string.IsNullOrEmpty(volume.Name) && !string.IsNullOrEmpty(volume.Uuid) )
                                    {
                                        // A stored volume matches if either the name is equal
                                        // (ordinal) or the UniqueId is equal (ignoring case). This
                                        // is how a renamed volume or a volume with a changed Uuid
                                        // is still recognised as the same record.
                                        DiskVolume dVol = dVols.Find(vol => vol.Name == volume.Name || vol.UniqueId.Equals(volume.Uuid, StringComparison.CurrentCultureIgnoreCase));
                                        if (dVol == null)
                                        {
                                            //When it does not exist, additional storage volume.
                                            DiskVolume vol = volume.ToModel();
                                            vol.DiskArrayId = diskArray.ElementId;
                                            vol.ManagedStatus = ManagedStatus.Managed;
                                            vol.ManagedSubStatus = ManagedSubStatus.Managed;
                                            vol.Type = DiskVolumeType.Volume;
                                            vol.SharedFlag = true;
                                            String poolTag = "";
                                            // pDict is filled only when aggregates were read, so a
                                            // new volume gets a pool id and tag only in that case.
                                            if( aggregates != null && pDict.ContainsKey(vol.Name) )
                                            {
                                                vol.StoragePoolId = pDict[vol.Name].Identifier;
                                                poolTag = pDict[vol.Name].Tag;
                                            }
                                            // The volume is created before its tags and its
                                            // partition, because both of those use vol.ElementId.
                                            volumes.Create(vol);

                                            // The pool's tag keywords are copied onto the new
                                            // volume as DiskVolume tags.
                                            if (!string.IsNullOrEmpty(poolTag))
                                            {
                                                //Add the tag.
                                                IEnumerable<Tag> tags = Tag.CreateFromKeywords(poolTag, vol.ElementId, ElementType.DiskVolume);
                                                foreach (Tag tg in tags)
                                                {
                                                    tag.Create(tg);
                                                }
                                            }

                                            // Each new volume gets one DiskPartition. The
                                            // controller step later fills in its MountPoint and
                                            // DeviceFilePath.
                                            DiskPartition dp = new DiskPartition();
                                            dp.DiskVolumeId = vol.ElementId;

                                            namespaces.Create(dp);
                                            sTags[vol] = poolTag;

                                            NetAppProviderLog.DebugLog(Name,
                                                DLevel.INFO,
                                                string.Format("DiskVolume which does not exist in CMDB is added[{0}].", vol.Name));
                                        }
                                        else
                                        {
                                            // This runs when the match was made by Uuid and the
                                            // name differs. The log records the old and new names
                                            // before the overwrite below.
                                            if (dVol.Name != volume.Name )
                                            {
                                                NetAppProviderLog.DebugLog(Name,
                                                    DLevel.INFO,
                                                    string.Format("name of the same Uuid[{0}] DiskVolume changed[{1}]->[{2}].",
                                                                    dVol.UniqueId, dVol.Name, volume.Name));
                                            }
                                            // This is an ordinal comparison, while the Find above
                                            // ignores case. So a Uuid that differs only in letter
                                            // case is logged as changed and then overwritten.
                                            if (!dVol.UniqueId.Equals(volume.Uuid))
                                            {
                                                NetAppProviderLog.DebugLog(Name,
                                                    DLevel.INFO,
                                                    string.Format("Uuid of the same name[{0}] DiskVolume changed[{1}]->[{2}].",
                                                                    dVol.Name, dVol.UniqueId, volume.Uuid));
                                            }
                                            // The stored record takes the reported name, Uuid,
                                            // size and usage, so the array's values always win.
                                            dVol.Name = volume.Name;
                                            dVol.UniqueId = volume.Uuid;
                                            // volume size 
                                            dVol.Size = volume.Size;
                                            // volume usage data.
                                            dVol.Usage = volume.Usage;
                                            // Clears the Error bit set by the missing-volume pass
                                            // below, because the volume has been reported again.
                                            // For example, with Managed plus Error, XOR with Error
                                            // leaves Managed. The bit test in front makes sure XOR
                                            // only ever clears the bit.
                                            if( (dVol.ManagedSubStatus & ManagedSubStatus.Error) == ManagedSubStatus.Error )
                                            {
                                                dVol.ManagedSubStatus = dVol.ManagedSubStatus ^ ManagedSubStatus.Error;
                                                NetAppProviderLog.DebugLog(Name,
                                                    DLevel.INFO,
                                                    string.Format(Resources.TraceChangeManagedDiskVolume, dVol.Name));
                                            }

                                            // The pool link is changed only when aggregates were
                                            // read. A volume that is not in any aggregate's list
                                            // has its StoragePoolId reset to Guid.Empty.
                                            if( aggregates != null )
                                            {
                                                if( pDict.ContainsKey(dVol.Name) )
                                                {
                                                    dVol.StoragePoolId = pDict[dVol.Name].Identifier;
                                                }
                                                else
                                                {
                                                    dVol.StoragePoolId = Guid.Empty;
                                                    NetAppProviderLog.DebugLog(Name,
                                                        DLevel.INFO,
                                                        string.Format("Parent storagepool is not found [{0}].", dVol.Name));
                                                }
                                            }
                                            
                                            volumes.Update(dVol);
                                        }
                                    }
                                }

                                //Read the volume of information again.
                                dVols = new List<DiskVolume>(volumes.Enumerate(diskArray));
                                foreach (DiskVolume volume in dVols)
                                {
                                    // A stored volume counts as present if any reported volume
                                    // matches it by name or by Uuid. The reported list here
                                    // includes the entries skipped above for having an empty name
                                    // or Uuid.
                                    ModelVolume modelVol = vols.Find(vol => volume.Name == vol.Name || volume.UniqueId.Equals(vol.Uuid, StringComparison.CurrentCultureIgnoreCase));
                                    if (modelVol == null)
                                    {
                                        // A missing volume marked Unmanaged is kept and flagged
                                        // with the Error bit through OR. Any other missing volume
                                        // is deleted.
                                        if (volume.ManagedStatus == ManagedStatus.Unmanaged)
                                        {
                                            volume.ManagedSubStatus = volume.ManagedSubStatus | ManagedSubStatus.Error;
                                            volumes.Update(volume);
                                        }
                                        else
                                        {
                                            //When the volume does not exist, it deletes.
                                            volumes.Delete(volume);
                                            NetAppProviderLog.DebugLog(Name,
                                                DLevel.INFO,
                                                string.Format("DiskVolume which does not exist in diskarray is deleted[{0}].", volume.Name));
                                        }
                                    }
                                }

                                //It uses it for the connection of the controller and the volume.
                                Dictionary<string, DiskVolume> dvNames = new Dictionary<string, DiskVolume>();

                                // Maps the array's current volume names to their records for
                                // controller linking. A duplicate name makes Add throw, which goes
                                // to the per-array catch.
                                foreach (DiskVolume vol in volumes.Enumerate(diskArray))
                                {
                                    dvNames.Add(vol.Name, vol);
                                }

                                //Controller information collection.
                                List<Nfs> nfsList = Nfs.Enumerate(onTap);
                                // dcList is taken before any controller is created. The removal
                                // pass below therefore checks only controllers that were already
                                // stored.
                                List<Storage.DiskController> dcList = new List<DiskController>(controllers.Enumerate(diskArray));
                                foreach (Nfs controller in nfsList)
                                {
                                    DiskController dc = dcList.Find(nfs => nfs.Name.Equals(controller.Name, StringComparison.CurrentCultureIgnoreCase));
                                    if (dc == null)
                                    {
                                        //When it does not exist, additional controller.
                                        DiskController nDc = controller.ToModel();
                                        nDc.DiskArrayId = diskArray.ElementId;

                                        controllers.Create(nDc);
                                        NetAppProviderLog.DebugLog(Name,
                                            DLevel.INFO,
                                            string.Format("Controller which does not exist in CMDB is added[{0}].", controller.Name));

                                        foreach (string exportVolName in controller.ExportPathVolume.Keys)
                                        {
                                            if (dvNames.ContainsKey(exportVolName))
                                            {
                                                //Connect the controller and the volume.
                                                volumes.Connect(nDc, dvNames[exportVolName], -1);
                                                NetAppProviderLog.DebugLog(Name,
                                                    DLevel.INFO,
                                                    string.Format("Controller and Volume are connected[{0}-{1}].", nDc.Name, dvNames[exportVolName].Name));
                                            }
                                        }

                                    }
                                    else
                                    {
                                        // For an existing controller, conVols holds the volumes it
                                        // is already linked to. Only exported volumes that are not
                                        // yet linked are connected.
                                        List<DiskVolume> conVols = new List<DiskVolume>(volumes.Enumerate(dc));
                                        foreach (string exportVolName in controller.ExportPathVolume.Keys)
                                        {
                                            DiskVolume conVol = conVols.Find(vol => vol.Name == exportVolName);
                                            if (conVol == null && dvNames.ContainsKey(exportVolName))
                                            {
                                                //The discovery of the not connected volume, it connects.
                                                volumes.Connect(dc, dvNames[exportVolName], -1);
                                                NetAppProviderLog.DebugLog(Name,
                                                    DLevel.INFO,
                                                    string.Format("Controller and Volume are connected[{0}-{1}].", dc.Name, dvNames[exportVolName].Name));
                                            }
                                        }

                                        //Search connection of the no longer volume, it disconnects.
                                        foreach (DiskVolume vol in volumes.Enumerate(dc))
                                        {
                                            if (!controller.ExportPathVolume.ContainsKey(vol.Name))
                                            {
                                                volumes.Disconnect(dc, new DiskVolumeCollection { vol });
                                                NetAppProviderLog.DebugLog(Name,
                                                    DLevel.INFO,
                                                    string.Format("The relation of Controller and Volume is disconnected[{0}-{1}].", dc.Name, vol.Name));
                                            }
                                        }
                                    }

                                    // For each exported volume in the database, only the first
                                    // partition returned gets the export's PathName and
                                    // ActualPathName, because of the break. If several controllers
                                    // export the same volume, the controller processed last wins.
                                    foreach (string exportVolName in controller.ExportPathVolume.Keys)
                                    {
                                        //Update the partition of all the partitions.
                                        if (dvNames.ContainsKey(exportVolName))
                                        {
                                            foreach (DiskPartition np in namespaces.Enumerate(dvNames[exportVolName]))
                                            {
                                                np.MountPoint = controller.ExportPathVolume[exportVolName].PathName;
                                                np.DeviceFilePath = controller.ExportPathVolume[exportVolName].ActualPathName;
                                                namespaces.Update(np);
                                                break;
                                            }
                                        }
                                    }
                                }

                                //Controller obsolete.
                                foreach (DiskController controller in dcList)
                                {
                                    // A stored controller with no Nfs entry of the same name
                                    // (ignoring case) is deleted.
                                    Nfs existingNfs = nfsList.Find(nfs => nfs.Name.Equals(controller.Name, StringComparison.CurrentCultureIgnoreCase));
                                    if (existingNfs == null)
                                    {
                                        controllers.Delete(controller);
                                        NetAppProviderLog.DebugLog(Name,
                                            DLevel.INFO,
                                            string.Format("Controller which does not exist in diskarray is deleted[{0}].", controller.Name));
                                    }
                                }

                                //Scatter the adding change (tag editing) into the volume other than LUN.
                                foreach (KeyValuePair<DiskVolume, string> tagV in sTags)
                                {
                                    StorageUtility.SpreadTagToVmsLun(trans, tagV.Value, tagV.Key);
                                }

                                //catch the information of the NIC.

                                //server info
                                //  └ ip Address
                                //              └ Nic
                                //                   └ machine info

                                //DAO get
                                Dao.ServerDefinition serverDefinition = trans.GetDao<Dao.ServerDefinition>();
                                Dao.IpAddressDefinition ipAddress = trans.GetDao<Dao.IpAddressDefinition>();
                                Dao.LogicalDiskRelation logicalDiskInSan = trans.GetDao<Dao.LogicalDiskRelation>();
                                
                                Dao.Machine machine = trans.GetDao<Dao.Machine>();
                                Dao.Parts parts = trans.GetDao<Dao.Parts>();
                                
                                Dao.DiskControllerRelation diskControllerOwner = trans.GetDao<Dao.DiskControllerRelation>();


                                // DiskArrayに設定されているコントローラを順番に見ていく
                                foreach (DiskController conMod in controllers.Enumerate(diskArray))
                                {
                                    IPAddress ipParse;
                                    Boolean isFound = false;

                                    // DiskArrayに登録されているAIXマシンのIPアドレスからマシン情報を探す
                                    if (System.Net.IPAddress.TryParse(conMod.Name, out ipParse))
                                    {
                                        // IPアドレスリストを見ていき、見つけたらマシンを紐付け
                                        foreach (ServerDefinition serverMod in serverDefinition.EnumerateRunning())
                                        {
                                            foreach (IpAddressDefinition ipList in ipAddress.Enumerate(serverMod))
                                            {
                                                // The address is matched by exact string equality,
                                                // so it depends on how IPAddress.ToString formats
                                                // the address. From here on isFound is true even if
                                                // the machine or NIC turns out to be missing, so the
                                                // disconnect step at the end is skipped.
                                                if (ipList.IpAddress.ToString() == conMod.Name)
                                                {
                                                    isFound = true;
                                                    //IPリストからマシンを発見。CMDBに登録されているPartsを探し、見つけたら紐付け。
                                                    Storage.Machine machineMod = machine.Read(serverMod);
                                                    if (machineMod != null)
                                                    {
                                                        Storage.Parts partsMod = null;
                                                        // The NIC whose Location string equals the address
                                                        // definition's NicNumber is taken. Parts with a null
                                                        // or empty Location are skipped.
                                                        foreach (Storage.Parts prtList in parts.Enumerate(machineMod, PartsType.Nic))
                                                        {
                                                            if ((prtList.Location != null) && (prtList.Location != ""))
                                                            {
                                                                if (prtList.Location == ipList.NicNumber.ToString())
                                                                {
                                                                    partsMod = prtList;
                                                                    break;
                                                                }
                                                            }
                                                        }

                                                        if (partsMod != null)
                                                        {
                                                            // 発見したマシンがDiskControllerの所有者リストに存在しなければコネクト
                                                            bool isExist = false;
                                                            // The controller counts as already connected if the
                                                            // machine's NIC-linked controllers include one with
                                                            // the same name (ignoring case) and the same
                                                            // DiskArrayId.
                                                            foreach (Storage.DiskController ownerList in controllers.Enumerate(machineMod, PartsType.Nic))
                                                            {
                                                                if (ownerList.Name.Equals(conMod.Name, StringComparison.CurrentCultureIgnoreCase) &&
                                                                    (ownerList.DiskArrayId == conMod.DiskArrayId))
                                                                {
                                                                    isExist = true;
                                                                    break;
                                                                }
                                                            }

                                                            // 存在しなければコネクト
                                                            if (!isExist)
                                                            {
                                                                parts.Connect(conMod, (new PartsCollection { partsMod }));
                                                                NetAppProviderLog.DebugLog(Name,
                                                                    DLevel.INFO,
                                                                    string.Format(
                                        "The machine and Controller corresponding to ServerDefinition under operation are connected[{0}-{1}-{2}].",
                                                                        machineMod.Name, partsMod.Address, conMod.Name));
                                                            }

                                                            // Each break in this block ends the address loop.
                                                            // The isFound check below then ends the server loop,
                                                            // so at most one address match is acted on per
                                                            // controller.
                                                            break;
                                                        }
                                                        NetAppProviderLog.DebugLog(Name,
                                                            DLevel.DEBUG,
                                                            string.Format(
                                                            "NIC with Location which should set up IP specified as ServerDefinition did not exist[{0}].",
                                                                conMod.Name));
                                                        break;
                                                    }
                                                    NetAppProviderLog.DebugLog(Name,
                                                        DLevel.DEBUG,
                                                                string.Format(
                                        "The machine connected with ServerDefinition under operation did not exist[{0}]. ",
                                                                conMod.Name));
                                                    break;
                                                }
                                            }
                                            if (isFound)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Every machine returned for the host name is processed,
                                        // and each one sets isFound. Nothing is disconnected for a
                                        // controller that resolves this way.
                                        foreach (Machine machineWithHostName in machine.FindByHostName(conMod.Name))
                                        {
                                            isFound = true;
                                            //HostNameからマシンを発見。CMDBに登録されているPartsを探し、見つけたら紐付け。
                                            bool exists = false;
                                            foreach (DiskController cont in controllers.Enumerate(machineWithHostName, PartsType.Nic))
                                            {
                                                // A link already counts as present only if a
                                                // controller with the same name and DiskArrayId on
                                                // this machine has a part whose Location is "1".
                                                if (cont.Name.Equals(conMod.Name, StringComparison.CurrentCultureIgnoreCase) &&
                                                    (cont.DiskArrayId == conMod.DiskArrayId))
                                                {
                                                    foreach (Storage.Parts prt in parts.Enumerate(cont))
                                                    {
                                                        if ((prt.Location != null) && (prt.Location != ""))
                                                        {
                                                            if (prt.Location == "1")
                                                            {
                                                                exists = true;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    if (exists)
                                                    {
                                                        break;
                                                    }
                                                }
                                            }

                                            // If no such link exists, the controller is connected
                                            // to the machine's first NIC part whose Location is
                                            // "1". If there is no such part, nothing is connected.
                                            if (!exists)
                                            {
                                                foreach (ZenvoNor.Model.Parts partsWithHostName in parts.Enumerate(machineWithHostName, PartsType.Nic))
                                                {
                                                    if ((partsWithHostName.Location != null) && (partsWithHostName.Location != ""))
                                                    {
                                                        if (partsWithHostName.Location == "1")
                                                        {
                                                            parts.Connect(conMod, (new PartsCollection { partsWithHostName }));
                                                            NetAppProviderLog.DebugLog(Name,
                                                                DLevel.INFO,
                                                                string.Format(
                                                    "The machine and Controller corresponding to ServerDefinition under operation are connected[{0}-{1}-{2}].",
                                                                    machineWithHostName.Name, partsWithHostName.Address, conMod.Name));
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // When neither lookup found a server or machine, every part
                                    // linked to the controller is disconnected.
                                    if (!isFound)
                                    {
                                        foreach (Storage.Parts partWithHostName in parts.Enumerate(conMod))
                                        {
                                            parts.Disconnect(conMod, (new PartsCollection { partWithHostName }));
                                            NetAppProviderLog.DebugLog(Name, DLevel.INFO,
                                                string.Format(
                                "Since the operation machine corresponding to Controller does not exist, the relation of Controller and NIC is disconnected[{0}-{1}].",
                                                    conMod.Name, partWithHostName.Address));
                                        }
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                // After ParseException, the array is skipped and the loop
                                // continues only for NotSupportedException, TimeoutException and
                                // OperationException. CmdbOperationException is tested first, so
                                // it is rethrown even if it also matches one of those types.
                                // Anything rethrown leaves the transaction's Commit unreached.
                                Exception e2 = ParseException(Name, e);
                                if (e2 is CmdbOperationException ||
                                    !(e2 is System.NotSupportedException ||
                                      e2 is System.TimeoutException ||
                                      e2 is OperationException))
                                {
                                    throw e2;
                                }
                            }
                        }

                        // Changes from all arrays, including arrays that only had their status
                        // set, are committed here in one call.
                        trans.Commit();
                    }
                    //Register monitoring of the hardware.
                    int warn = StorageUtility.GetNumberFromRegistry("hbacheckincollect", 1);
                    if (warn != 0)
                    {
                        string message = "";
                        // The message covers all OntapStorage arrays for a full collection, or
                        // only the given array otherwise. An empty message produces no
                        // notification.
                        if (targetDiskArray == null)
                        {
                            message = StorageUtility.CreateWarningSettingMessage(ManagerType.OntapStorage);
                        }
                        else
                        {
                            message = StorageUtility.CreateWarningSettingMessage(targetDiskArray);
                        }
                        if (!string.IsNullOrEmpty(message))
                        {
                            //I write the information in the management log.
                            NotifyMessage(EventHistoryLevel.WARNING, Resources.WarningUnabletoAccessControl, message);
                        }
                    }
                }
                NetAppProviderLog.DebugLog(Name,
                    DLevel.INFO,
                    string.Format(Resources.TraceCollectStorage, Resources.End));
            }
            catch (ThreadAbortException e)
            {
                // In .NET Framework the runtime raises ThreadAbortException again at the end of
                // this catch unless the abort is reset. The cancellation is therefore logged and
                // OperationCompleted(true) is reported before that happens.
                NetAppProviderLog.DebugLog(Name,
                    DLevel.INFO,
                    string.Format(Resources.TraceOperationCanceled, Name));
                OperationCompleted(true);
            }
            catch (Exception e)
            {
                // Every other exception, including those rethrown from the per-array catch, is
                // passed through ParseException and its result is thrown to the caller.
                throw ParseException(Name, e);
            }
        }
    }
}

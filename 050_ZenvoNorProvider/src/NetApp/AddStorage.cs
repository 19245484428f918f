/*
 * Grants a machine NFS access to NetApp disk volumes, one storage profile at a time, and records
 * the result in the CMDB. Each profile is checked in turn: it must have a name, its target array
 * must be a NetApp array, the named volume must exist there, and the volume must not be pending
 * deletion. A profile that fails a check is logged and skipped. For the others, an export entry
 * for the profile's remote host is added on the ONTAP system, and the CMDB is updated with the
 * controller, its volume connection, its link to a machine part, and the mount paths. All profiles
 * share one lock and one transaction, which is committed once after the loop.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using DiskArrayDao = ZenvoNor.ConfigurationManagement.Dao.DiskArray;
using DiskControllerDao = ZenvoNor.ConfigurationManagement.Dao.DiskController;
using DiskVolumeDao = ZenvoNor.ConfigurationManagement.Dao.DiskVolume;
using DiskPartitionDao = ZenvoNor.ConfigurationManagement.Dao.DiskPartition;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
using PartsDao = ZenvoNor.ConfigurationManagement.Dao.Parts;

namespace ZenvoNor.Provider.NetApp
{
    public class AddStorage : NetAppOperationBase, IAddStorage
    {
        /// <summary>
        /// Holds the profile given to the constructor; its StorageProfiles drive the loop and its
        /// ComputerSystemProfile gives the machine ID.
        /// </summary>
        private MachineProfile machineProfile;

        public MachineProfile MachineProfile { get { return this.machineProfile; } }

        public AddStorage(ZenvoNor.Model.Manager manager, MachineProfile machineProfile)
            : base(manager, false)
        {
            this.machineProfile = machineProfile;
        }

        protected override void Worker()
        {
            try
            {
                NetAppProviderLog.DebugLog(
                    this.Name,
                    DLevel.Informational,
                    String.Format(Resources.TraceAddStorage, Resources.Start)
                );

                // Holding NetAppProvider.OpeLockObj keeps this work from overlapping with any
                // other code that locks the same object, such as BindDiskVolume.
                lock (NetAppProvider.OpeLockObj)
                {
                    NetAppProviderLog.DebugLog(this.Name, DLevel.Informational, String.Format(">>>> Get the lock, and began '{0}'.", this.Name));
                    // All CMDB reads and writes for every profile go through this one transaction.
                    // Commit runs only after the loop ends, so an exception that reaches the outer
                    // catch skips it.
                    using (Transaction tran = Cmdb.Default.GetTransaction())
                    {
                        DiskArrayDao arrayDao = tran.GetDao<DiskArrayDao>();
                        DiskControllerDao controllerDao = tran.GetDao<DiskControllerDao>();
                        DiskVolumeDao volumeDao = tran.GetDao<DiskVolumeDao>();
                        DiskPartitionDao partitionDao = tran.GetDao<DiskPartitionDao>();

                        // Every check below ends in continue rather than throw. One bad profile
                        // therefore leaves the others processed and the transaction still
                        // committed.
                        foreach (var storageProfile in this.machineProfile.StorageProfiles)
                        {
                            if (String.IsNullOrEmpty(storageProfile.Name))
                            {
                                // ディスクボリューム名が指定されていない場合(処理続行)
                                NetAppProviderLog.DebugLog(
                                    this.Name,
                                    DLevel.Informational,
                                    Resources.ErrorNameNotSpecified
                                );
                                continue;
                            }

                            DiskArray diskArray = arrayDao.Read(storageProfile.TargetGuid);
                            // The array must exist and its Type must equal
                            // Resources.NetAppStorage. Otherwise the profile is skipped.
                            if (diskArray == null || diskArray.Type != Resources.NetAppStorage)
                            {
                                // ディスクアレイが取得できない場合(処理続行)
                                NetAppProviderLog.DebugLog(
                                    this.Name,
                                    DLevel.Informational,
                                    Resources.ErrorNotExistDiskArray
                                );
                                continue;
                            }

                            List<DiskVolume> volumes = new List<DiskVolume>(volumeDao.Enumerate(diskArray));
                            // The name match uses string ==, so it is exact and case-sensitive.
                            // The first matching volume on the array is used.
                            var volume = volumes.Find(vol => vol.Name == storageProfile.Name);
                            if (volume == null)
                            {
                                // ディスクボリュームが取得できない場合(処理続行)
                                NetAppProviderLog.DebugLog(
                                    this.Name,
                                    DLevel.Informational,
                                    String.Format(Resources.ErrorNotExistDiskVolume, storageProfile.Name)
                                );
                                continue;
                            }
                            // The bitwise test picks out the DeletePending flag whatever other
                            // sub-status bits are set. Such volumes are skipped.
                            if ((volume.ManagedSubStatus & ManagedSubStatus.DeletePending) == ManagedSubStatus.DeletePending)
                            {
                                // 削除保留中の場合(処理続行)
                                NetAppProviderLog.DebugLog(
                                    this.Name,
                                    DLevel.Informational,
                                    String.Format(Resources.TraceDeletePendingDiskVolume, volume.Name)
                                );
                                continue;
                            }

                            // These flags are decided before any change is made, then consulted
                            // once the export entry is confirmed. They choose whether to create
                            // the controller, whether to connect the volume, and whether to link
                            // the machine part.
                            bool isCreateController = false;
                            bool isAlreadyConnected = false;
                            bool isAlreadyExistAddEntry = false;

                            MachineDao machineDao = tran.GetDao<MachineDao>();
                            // The machine ID is parsed from the "TargetID" extended parameter. The
                            // Guid constructor throws on text that is not a GUID, and the outer
                            // catch then turns that into a failure of the whole operation, with
                            // nothing committed.
                            Machine machine = machineDao.Read(
                                new Guid(machineProfile.ComputerSystemProfile.ExtendedParameters["TargetID"]));
                            var controllers = new List<DiskController>(controllerDao.Enumerate(diskArray));
                            // Controllers are matched to the remote host name ignoring case, under
                            // the current culture. If no controller on the array matches, a new
                            // one is built in memory.
                            var controller = controllers.Find(nfs => nfs.Name.Equals(
                                    storageProfile.RemoteHostName, StringComparison.CurrentCultureIgnoreCase));
                            if (controller == null)
                            {
                                // ディスクコントローラがCMDBに無い場合(新規ディスクコントローラ生成し、Entry/ボリューム接続)
                                isCreateController = true;
                                // The new controller is only filled in here. It is saved by
                                // controllerDao.Create further down, and only if the export entry
                                // can be read back. When this branch runs, isAlreadyConnected and
                                // isAlreadyExistAddEntry stay false, so the connection and part
                                // link are always attempted.
                                controller = new Model.DiskController();
                                controller.DiskArrayId = diskArray.ElementId;
                                controller.Name = storageProfile.RemoteHostName;
                            }
                            else
                            {
                                // A second lookup among the controllers already tied to this
                                // volume, by the same case-insensitive name, tells whether the
                                // volume connection exists already.
                                var controllers2 = new List<DiskController>(controllerDao.Enumerate(volume));
                                var controller2 = controllers2.Find(nfs => nfs.Name.Equals(
                                        storageProfile.RemoteHostName, StringComparison.CurrentCultureIgnoreCase));
                                if (controller2 != null)
                                {
                                    isAlreadyConnected = true;
                                    NetAppProviderLog.DebugLog(
                                        this.Name,
                                        DLevel.Informational,
                                        String.Format(Resources.TraceAlreadyConnectedDiskVolume, volume.Name, controller.Name)
                                    );
                                }
                                // Looks through the machine's disk-controller parts for one with
                                // the same name and DiskArrayId. A match means the machine is
                                // already linked to this controller, so the part link below is
                                // skipped.
                                foreach (var cont in controllerDao.Enumerate(machine, PartsType.DiskController))
                                {
                                    if (cont.Name.Equals(controller.Name, StringComparison.CurrentCultureIgnoreCase) &&
                                        cont.DiskArrayId == controller.DiskArrayId)
                                    {
                                        isAlreadyExistAddEntry = true;
                                        break;
                                    }
                                }
                            }

                            ONTAP onTAP = NetAppUtility.DiskArrayToONTAP(diskArray);
                            try
                            {
                                // The export entry is added even when the volume is already
                                // connected. Only the CMDB steps after it depend on the flags.
                                Nfs.AddEntry(onTAP, volume.Name, controller.Name);
                            }
                            catch (Exception exc)
                            {
                                // The return value of ParseException is not thrown here. A failure
                                // to add the entry only skips this profile.
                                ParseException(NetAppUtility.GetMethodName(), exc);
                                // エクスポートポリシーのエントリ追加処理が失敗した場合(処理続行)
                                continue;
                            }

                            // The entry is read back by host name. Its ExportPathVolume also
                            // supplies the partition paths below. A null result means no CMDB
                            // change is made for this profile.
                            Nfs nfs = Nfs.GetByHostName(onTAP, controller.Name);

                            if (nfs != null)
                            {
                                if (isCreateController == true)
                                {
                                    controllerDao.Create(controller);
                                }
                                if (isAlreadyConnected == false)
                                {
                                    // Connects the controller to the volume in the CMDB, passing
                                    // -1 as the third argument.
                                    volumeDao.Connect(controller, volume, -1);
                                    NetAppProviderLog.DebugLog(
                                        this.Name,
                                        DLevel.Informational,
                                        String.Format(Resources.TraceConnectedDiskVolume, volume.Name, controller.Name)
                                    );
                                }
                                // 筐体とエクスポートポリシールールが未接続の場合はエクスポートポリシールールを接続
                                if (isAlreadyExistAddEntry == false)
                                {
                                    PartsDao partsDao = tran.GetDao<PartsDao>();
                                    var nics = new List<Parts>(partsDao.Enumerate(machine, PartsType.DiskController));
                                    // The part is chosen by a non-empty Location equal to the
                                    // profile's Location, taking the first match. If none matches,
                                    // the link is silently left out.
                                    var nic = nics.Find(n => !String.IsNullOrEmpty(n.Location) && n.Location == storageProfile.Location);
                                    if (nic != null)
                                    {
                                        partsDao.Connect(controller, new Parts[] { nic });
                                    }
                                }

                                // Only the first partition of the volume is updated, because of
                                // the break. A volume with no partitions gets no mount path.
                                foreach (DiskPartition partition in partitionDao.Enumerate(volume))
                                {
                                    partition.MountPoint = nfs.ExportPathVolume[volume.Name].PathName;
                                    partition.DeviceFilePath = nfs.ExportPathVolume[volume.Name].ActualPathName;
                                    partitionDao.Update(partition);
                                    break;
                                }
                            }
                            else
                            {
                                // エクスポートポリシーのエントリ追加失敗(処理続行)
                                continue;
                            }
                        }
                        // Commits the CMDB changes for every profile that reached the end of the
                        // loop body.
                        tran.Commit();
                    }
                }
                NetAppProviderLog.DebugLog(
                    this.Name,
                    DLevel.Informational,
                    String.Format(Resources.TraceAddStorage, Resources.End)
                );
            }
            catch (System.Threading.ThreadAbortException)
            {
                NetAppProviderLog.DebugLog(
                    this.Name,
                    DLevel.Informational,
                    String.Format(Resources.TraceOperationCanceled, this.Name)
                );
                // On a thread abort the operation is logged and reported as completed with true,
                // the flag CollectAll passes as Canceled. The transaction is not committed.
                this.OperationCompleted(true);
            }
            catch (Exception e)
            {
                // Any other exception is converted by ParseException and rethrown, so the caller
                // sees a failure.
                throw ParseException(this.Name, e);
            }
        }
    }
}

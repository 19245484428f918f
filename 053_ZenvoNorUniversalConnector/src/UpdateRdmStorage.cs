/*
 * Changes disk partitions on a virtual-machine host, either by setting or clearing their LUN flag
 * and status or by replacing or adding their tags. InvokeImpl first checks its arguments. It then
 * indexes the host's disk volumes and screens the host's partitions down to at most one candidate
 * per volume. From those candidates it picks targets: all of them, those matching a name, or the
 * one matching an id. It locks the targets, applies the change, commits only if something changed,
 * logs an event and returns the changed partitions. The storageInfo dictionary passed in is used
 * directly, so a "size" entry is removed from the caller's own dictionary.
 */
using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
    class UpdateRdmStorage : OperationContract<IEnumerable<DiskPartition>> {
        private const string vmsIdParamKey = "vmsMachineId";
        private DiskType updateDiskType;
        private LunStatus updateLunStatus;
        /// <summary>
        /// Keys read here: "size", "tag", "overwrite", "name" and "id". Any other key stops the
        /// call from taking the select-all branch.
        /// </summary>
        private Dictionary<string, string> updateStorageInfo;

        protected override UserAccountType Authority {
            get {
                return UserAccountType.VmsOperator;
            }
        }

        protected override bool UseEvent {
            get {
                return true;
            }
        }

        /// <summary>
        /// Only the machine id goes into ParameterList. The other arguments are checked later, in
        /// InvokeImpl, not here.
        /// </summary>
        public UpdateRdmStorage(Guid vmsMachineId, DiskType diskType, LunStatus lunStatus,
            Dictionary<string, string> storageInfo) {

            ParameterList[vmsIdParamKey] = vmsMachineId;
            this.updateDiskType = diskType;
            this.updateLunStatus = lunStatus;
            this.updateStorageInfo = storageInfo;
        }

        protected override IEnumerable<DiskPartition> InvokeImpl() {
            // The Type object is shared by every instance, so the lock taken with it lets only one
            // lock-and-update step run at a time in the process.
            Type type = typeof(UniversalConnectorServer);
            Guid vmsMachineId = (Guid)ParameterList[vmsIdParamKey];
            List<DiskPartition> updateDpList = new List<DiskPartition>();
            List<string> updateNameList = new List<string>();

            using (Transaction session = Cmdb.Default.GetTransaction()) {
                Machine machine = session.GetDao<Dao.Machine>().Read(vmsMachineId);
                Dao.DiskPartition dpDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskPartition>();
                Dao.DiskVolume volDao = session.GetDao<Dao.DiskVolume>();
                // The machine has to exist and carry all the ForVirtualMachine flag bits.
                if (machine == null || (machine.Type & MachineType.ForVirtualMachine) != MachineType.ForVirtualMachine) {
                    throw new ArgumentException(string.Format(Culture
                        , Resource.ArgumentExceptionMessageServerNotFound));
                }
                // Only None or Lun is accepted for the disk type, and only Use or NotUse for the
                // LUN status.
                if (updateDiskType != DiskType.None && updateDiskType != DiskType.Lun) {
                    throw new ArgumentException(string.Format(Culture
                        , Resource.ArgumentExceptionMessageSpecifyNotUsed, "DiskType"));
                }
                if (updateLunStatus != LunStatus.Use && updateLunStatus != LunStatus.NotUse) {
                    throw new ArgumentException(string.Format(Culture
                        , Resource.ArgumentExceptionMessageSpecifyNotUsed, "LunStatus"));
                }
                // A "size" key with an empty value is rejected rather than ignored.
                if (updateStorageInfo.ContainsKey("size") && string.IsNullOrEmpty(updateStorageInfo["size"])) {
                    throw new ArgumentException(string.Format(Culture
                        , Resource.ArgumentExceptionMessageSpecifyNotUsed, "size=null"));
                }

                // Volumes with a DiskArrayId are indexed in pId2VolDic. The others go into
                // diskId2VolDic, with their non-empty UniqueId mapped to their Identifier. Two
                // such volumes sharing a UniqueId throw. Name lookups later cross from the first
                // kind of volume to the second through that UniqueId.
                Dictionary<Guid, DiskVolume> pId2VolDic = new Dictionary<Guid, DiskVolume>();
                Dictionary<Guid, DiskVolume> diskId2VolDic = new Dictionary<Guid, DiskVolume>();
                Dictionary<string, Guid> uniqId2DiskIdDic = new Dictionary<string, Guid>();
                foreach (DiskVolume volume in volDao.Enumerate(machine)) {
                    if (volume.DiskArrayId != Guid.Empty) {
                        pId2VolDic.Add(volume.Identifier, volume);
                    }
                    else {
                        diskId2VolDic.Add(volume.Identifier, volume);
                        if(!string.IsNullOrEmpty(volume.UniqueId)){
                            if (uniqId2DiskIdDic.ContainsKey(volume.UniqueId)) {
                                throw new ArgumentException(string.Format(Culture,
                                    Resource.ArgumentExceptionMessageTargetDuplicated, "DiskVolume UniqueId", volume.UniqueId));
                            }
                            uniqId2DiskIdDic.Add(volume.UniqueId, volume.Identifier);
                        }
                    }
                }
                // Keyed by DiskVolumeId, so each volume can have at most one screened partition.
                Dictionary<Guid, DiskPartition> scrrenedDic = new Dictionary<Guid, DiskPartition>();
                List<Guid> lunIds = new List<Guid>();
                bool isLowerLimitCk = false;
                // When "size" is given, only partitions whose available setting for this machine
                // has AllocationUnits equal to the value are kept. If none match, lunIds stays
                // empty and screening keeps nothing. The key is then removed, so it does not count
                // toward the selection rules below.
                if (updateStorageInfo.ContainsKey("size")) {
                    Dao.LunSetting lunSettingDao = session.GetDao<Dao.LunSetting>();
                    foreach (LunSetting setting in lunSettingDao.EnumerateAvailableRdmByMachineId(vmsMachineId)) {
                        if (updateStorageInfo["size"] == setting.AllocationUnits) {
                            lunIds.Add(setting.DiskPartitionId);
                        }
                    }
                    isLowerLimitCk = true;
                    updateStorageInfo.Remove("size");
                }
                // A partition is kept only if it is marked RdmAvailable and its volume is in
                // diskId2VolDic. It must also pass the size filter. It must not be InUse unless a
                // tag is being set. A second kept partition on the same volume throws.
                foreach (DiskPartition dpart in dpDao.Enumerate(machine)) {
                    if (dpart.RdmAvailable) {
                        if (dpart.LunStatus != LunStatus.InUse || updateStorageInfo.ContainsKey("tag")) {
                            if (diskId2VolDic.ContainsKey(dpart.DiskVolumeId)) {
                                if (!isLowerLimitCk || lunIds.Contains(dpart.Identifier)) {
                                    if (scrrenedDic.ContainsKey(dpart.DiskVolumeId)) {
                                        Logger.DebugLogging(DLevel.ERROR, "Duplicated sessting :  Ld=" + dpart.DiskVolumeId.ToString() + " , diskId=" + dpart.Identifier.ToString() );
                                        throw new ArgumentException(string.Format(Culture,
                                            Resource.ArgumentExceptionMessageTargetDuplicated, "DiskVolume", "DiskPartiton"));
                                    }
                                    scrrenedDic.Add(dpart.DiskVolumeId, dpart);
                                }
                            }
                        }
                    }
                }
                List<DiskPartition> tgtDpList = new List<DiskPartition>();
                // Every screened partition is a target when the dictionary is empty, holds only
                // "tag", or holds exactly "tag" and "overwrite". Otherwise "name" or "id" chooses
                // the targets. For example, {"tag", "name"} selects by name, and a dictionary
                // holding only an unknown key selects nothing and returns an empty list.
                if (updateStorageInfo == null || updateStorageInfo.Count == 0 || (updateStorageInfo.ContainsKey("tag") && updateStorageInfo.Count == 1)
                    || (updateStorageInfo.ContainsKey("tag") && updateStorageInfo.ContainsKey("overwrite")) && updateStorageInfo.Count == 2) {
                    foreach(DiskPartition dp in scrrenedDic.Values){
                        tgtDpList.Add(dp);
                    }
                }
                else{
                    if (updateStorageInfo.ContainsKey("name")) {
                        if (string.IsNullOrEmpty(updateStorageInfo["name"])) {
                            throw new ArgumentException(string.Format(Culture,
                                Resource.ArgumentExceptionMessageSpecifyNotFound, "name= null or empty"));
                        }
                        // Names are compared without regard to case, first against array-backed
                        // volumes. The first match must lead through its UniqueId to a host-side
                        // volume whose partition was screened, or the call throws rather than
                        // falling back.
                        foreach (DiskVolume volume in pId2VolDic.Values) {
                            if (!string.IsNullOrEmpty(volume.Name) && volume.Name.ToLower() == updateStorageInfo["name"].ToLower()) {
                                if (string.IsNullOrEmpty(volume.UniqueId)
                                        || !uniqId2DiskIdDic.ContainsKey(volume.UniqueId)
                                        || !scrrenedDic.ContainsKey(uniqId2DiskIdDic[volume.UniqueId])) {
                                    throw new ArgumentException(string.Format(Culture,
                                        Resource.ArgumentExceptionMessageSpecifyNotFoundorInUsed, "name=" + updateStorageInfo["name"]));
                                }
                                tgtDpList.Add((scrrenedDic[uniqId2DiskIdDic[volume.UniqueId]]));
                                break;
                            }
                        }
                        // Falls back to the partitions' own names. This can select several
                        // partitions.
                        if(tgtDpList.Count == 0){
                            foreach (DiskPartition dpart in scrrenedDic.Values) {
                                if (!string.IsNullOrEmpty(dpart.Name) && dpart.Name.ToLower() == updateStorageInfo["name"].ToLower()) {
                                    tgtDpList.Add(dpart);
                                }
                            }
                        }
                        if (tgtDpList.Count == 0) {
                            throw new ArgumentException(string.Format(Culture,
                                Resource.ArgumentExceptionMessageSpecifyNotFoundorInUsed, "name=" + updateStorageInfo["name"]));
                        }
                    }
                    else if (updateStorageInfo.ContainsKey("id")) {
                        if (string.IsNullOrEmpty(updateStorageInfo["id"])) {
                            throw new ArgumentException(string.Format(Culture,
                                Resource.ArgumentExceptionMessageSpecifyNotFound, "id= null or empty"));
                        }
                        // The id is compared, without regard to case, with the UniqueId of
                        // host-side volumes, and only the first match is used.
                        foreach (DiskVolume volume in diskId2VolDic.Values) {
                            if (!string.IsNullOrEmpty(volume.UniqueId) && volume.UniqueId.ToLower() == updateStorageInfo["id"].ToLower()) {
                                if (!scrrenedDic.ContainsKey(volume.Identifier)) {
                                    throw new ArgumentException(string.Format(Culture,
                                        Resource.ArgumentExceptionMessageSpecifyNotFoundorInUsed, "id=" + updateStorageInfo["id"]));
                                }
                                tgtDpList.Add(scrrenedDic[volume.Identifier]);
                                break;
                            }
                        }
                        if (tgtDpList.Count == 0) {
                            throw new ArgumentException(string.Format(Culture,
                                Resource.ArgumentExceptionMessageSpecifyNotFoundorInUsed, "id=" + updateStorageInfo["id"]));
                        }
                    }

                }

                lock (type) {
                    List<Guid> foroLockIds = new List<Guid>();
                    foreach(DiskPartition dpart in tgtDpList){
                        foroLockIds.Add(dpart.Identifier);
                    }
                    // Reserves the target partitions for the length of the update. The finally
                    // block releases them even if an update throws.
                    Model.Reservation[] lockResv = LockResource(foroLockIds.ToArray());
                    try {
                        foreach (DiskPartition dpart in tgtDpList) {
                            // In tag mode, "overwrite" deletes the existing tags first. Without
                            // it, a partition that already has any tag is skipped. With
                            // "overwrite" and an empty tag value, the tags are cleared and the
                            // partition still counts as updated. Tag mode never calls
                            // dpDao.Update.
                            if (updateStorageInfo.ContainsKey("tag")) {
                                Dao.Tag tagDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Tag>();
                                if (updateStorageInfo.ContainsKey("overwrite")) {
                                    tagDao.Delete(dpart.Identifier);
                                }
                                else if (new List<ZenvoNor.Model.Tag>(tagDao.Enumerate(dpart.Identifier)).Count > 0) {
                                    continue;
                                }
                                if (!string.IsNullOrEmpty(updateStorageInfo["tag"])) {
                                    Logger.DebugLogging(DLevel.DEBUG, "Set Tag : Name=" + dpart.Name + ",Tag=" + updateStorageInfo["tag"]);
                                    IEnumerable<ZenvoNor.Model.Tag> tags = ZenvoNor.Model.Tag.CreateFromKeywords(updateStorageInfo["tag"], dpart.Identifier, ElementType.DiskPartition);
                                    foreach (ZenvoNor.Model.Tag tag in tags) {
                                        tagDao.Create(tag);
                                    }
                                }
                                updateDpList.Add(dpart);
                                if (!string.IsNullOrEmpty(dpart.Name)) {
                                    updateNameList.Add(dpart.Name);
                                }
                            }
                            else {
                                // Use mode changes only the status, and only on partitions with
                                // the Lun type bit. Setting Use also requires the current status
                                // to be Available. The disk type argument is ignored here.
                                if (updateLunStatus != LunStatus.NotUse) {
                                    if ((dpart.Type & DiskType.Lun) != DiskType.Lun
                                            || (updateLunStatus == LunStatus.Use && dpart.LunStatus != LunStatus.Available)) {
                                        continue;
                                    }
                                    dpart.LunStatus = updateLunStatus;
                                }
                                else {
                                    // In NotUse mode the disk type argument decides the change.
                                    // Lun adds the Lun bit and sets Use, skipping partitions that
                                    // already have the bit. None removes the bit and sets NotUse,
                                    // skipping partitions without the bit or partitions that are
                                    // InUse.
                                    if ((updateDiskType == DiskType.Lun && (dpart.Type & DiskType.Lun) == DiskType.Lun)
                                        || (updateDiskType == DiskType.None && (dpart.Type & DiskType.Lun) != DiskType.Lun)
                                            || (updateDiskType == DiskType.None && dpart.LunStatus == LunStatus.InUse)) {
                                        continue;
                                    }
                                    if (updateDiskType == DiskType.Lun) {
                                        dpart.Type |= DiskType.Lun;
                                        dpart.LunStatus = LunStatus.Use;
                                    }
                                    else {
                                        dpart.Type &= ~DiskType.Lun;
                                        dpart.LunStatus = LunStatus.NotUse;
                                    }
                                }
                                dpDao.Update(dpart);
                                updateDpList.Add(dpart);
                                if (!string.IsNullOrEmpty(dpart.Name)) {
                                    updateNameList.Add(dpart.Name);
                                }
                            }
                        }
                        // When nothing changed, Commit is not called, so no write is committed.
                        if (updateDpList.Count > 0) {
                            session.Commit();
                        }
                    }
                    finally {
                        UnlockResource(lockResv);
                    }
                }
            }
            // The event is logged after the lock and the transaction are released, and only when
            // at least one partition changed. Partitions without a name are left out of the target
            // list.
            if (updateDpList.Count > 0) {
                this.InformationLog(EventHistoryLevel.Notice, ActionLog.GetMessageWithTarget(EventData.EventHistory, Resource.TargetDiskForRDM, ActionLog.GetTargets(updateNameList), Resource.ActionUpdate));
            }
            return updateDpList;
        }
    }
}

/*
 * Replaces the disk settings of one server group with the list given to the constructor.
 * InvokeImpl runs under a process-wide lock and one CMDB transaction: it reads the group, checks
 * its type, locks the group (and its parent, when one is read), and collects the group's current
 * partition relations keyed by partition id. It then rejects duplicates, updates or creates a
 * relation for each managed entry, and disconnects every partition that was connected before but
 * not matched. Only after that does it commit and write an action log.
 * ComplementHostDiskInformation reloads each entry's volume, array and partition from the store,
 * and two helpers normalise the HBA and NIC strings written into each relation.
 */
namespace ZenvoNor.UniversalConnector
{
    #region using
    using System;
    using System.Collections.Generic;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    #endregion

    /// <summary>
    /// Class UpdateServerGroupDiskSetting.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed.")]
    class UpdateServerGroupDiskSetting : OperationContract<object>
    {
        /// <summary>
        /// Default LUN value.
        /// </summary>
        private const int DefaultLun = -1;

        /// <summary>
        /// Parameter name of ServerGroupId.
        /// </summary>
        private const string ServerGroupId = "ServerGroupId";

        /// <summary>
        /// Specify not-exist or already-deleted server group message key.
        /// </summary>
        private const string ArgumentExceptionMessageSpecifyNotExistOrAlreadyDeleted = "ArgumentExceptionMessageSpecifyNotExistOrAlreadyDeleted";

        /// <summary>
        /// Specify not-found resouce message key.
        /// </summary>
        private const string ArgumentExceptionMessageSpecifyNotFound = "ArgumentExceptionMessageSpecifyNotFound";

        /// <summary>
        /// Already-registered resource message key.
        /// </summary>
        private const string ArgumentExceptionMessageAlreadyRegistered = "ArgumentExceptionMessageAlreadyRegistered";

        /// <summary>
        /// Specify not-used server group message key.
        /// </summary>
        private const string ArgumentExceptionMessageSpecifyNotUsed = "ArgumentExceptionMessageSpecifyNotUsed";

        /// <summary>
        /// Argument incorrect message key.
        /// </summary>
        private const string ArgumentExceptionMessage = "ArgumentExceptionMessage";

        /// <summary>
        /// Lost or delete pending storage system or disk volume message key.
        /// </summary>
        private const string ArgumentExceptionMessageLostOrDeletePending = "ArgumentExceptionMessageLostOrDeletePending";

        /// <summary>
        /// Invalid operation for unshared disk volume message key.
        /// </summary>
        private const string ExecuteExceptionUnsharedDiskVolumeToGroupModel = "ExecuteExceptionUnsharedDiskVolumeToGroupModel";

        /// <summary>
        /// HostStorageInformation array for argument.
        /// </summary>
        private HostDiskInformation[] hostDiskInformations;

        /// <summary>
        /// Execution authority.
        /// </summary>
        protected override UserAccountType Authority
        {
            get
            {
                // Unlike the enumeration operations in this document, which ask for reference
                // authority, this one changes relations and asks for supervisor authority.
                return UserAccountType.SupervisorAuthority;
            }
        }

        /// <summary>
        /// Indicate whether or not to write an Event.
        /// </summary>
        protected override bool UseEvent
        {
            get
            {
                // Returns true so the operation writes an event; InvokeImpl's closing action log
                // reads this.EventData.EventHistory.
                return true;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateServerGroupDiskSetting"/> class.
        /// </summary>
        /// <param name="serverGroupId">id of the server group which will be registered</param>
        /// <param name="hostDiskInformationList">information(s) about disk volume</param>
        public UpdateServerGroupDiskSetting(Guid serverGroupId, HostDiskInformation[] hostDiskInformationList)
        {
            // Only the group id goes into ParameterList; the disk list is kept in a field, so
            // ValidateParameter checks it separately.
            this.ParameterList[UpdateServerGroupDiskSetting.ServerGroupId] = serverGroupId;
            // The array is kept as passed, not copied; ComplementHostDiskInformation later
            // overwrites DiskVolume, DiskArray, DiskPartitionId and Lun on these same objects, so
            // the caller sees those changes.
            this.hostDiskInformations = hostDiskInformationList;
        }

        /// <summary>
        /// This operation is assumed that the server group model is used.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed.")]
        protected override void ValidateParameter()
        {
            // Base checks run first. Only a null list is rejected here; an empty array passes and
            // then matches nothing, so every partition the group has is disconnected.
            base.ValidateParameter();
            if (this.hostDiskInformations == null)
            {
                throw new ArgumentException(string.Format(this.GetLocalizedMessage(UpdateServerGroupDiskSetting.ArgumentExceptionMessage), "hostDiskInformationList"));
            }
        }

        /// <summary>
        /// This operation is assumed that the server group model is used.
        /// </summary>
        /// <returns>No return value is not specified.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed.")]
        protected override object InvokeImpl()
        {
            // Captured inside the transaction so the action log written after the lock is released
            // can still name the group.
            string serverGroupName = string.Empty;
            // Locking the UniversalConnectorServer type object makes every run of this operation,
            // and any other code locking that object, wait for the others in this process.
            lock (typeof(UniversalConnectorServer))
            {
                // Commit is called only at the end of the try block, so any exception thrown
                // before it leaves this transaction without a commit.
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.ServerGroup serverGroupDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                    ZenvoNor.ConfigurationManagement.Dao.LogicalDiskRelation logicalDiskRelationDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.LogicalDiskRelation>();
                    ZenvoNor.ConfigurationManagement.Dao.DiskVolume diskVolumeDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolume>();
                    ZenvoNor.ConfigurationManagement.Dao.DiskArray diskArrayDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskArray>();
                    ZenvoNor.ConfigurationManagement.Dao.DiskPartition diskPartitionDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskPartition>();

                    // The id was stored as a Guid by the constructor, so this unboxing cast
                    // matches it.
                    ServerGroup serverGroup = serverGroupDao.Read((Guid)this.ParameterList[UpdateServerGroupDiskSetting.ServerGroupId]);
                    if (serverGroup == null)
                    {
                        throw new ArgumentException(string.Format(this.GetLocalizedMessage(UpdateServerGroupDiskSetting.ArgumentExceptionMessageSpecifyNotExistOrAlreadyDeleted), "serverGroupId"));
                    }

                    // Only these four group types can carry disk settings. Any other type is
                    // rejected before resources are reserved or relations are touched.
                    // (this version's general group is the ServerGroup of another version, its models (VM, VMServer, Physical)
                    // the groups under it)
                    if (serverGroup.Type != ServerGroupType.ServerGroup && serverGroup.Type != ServerGroupType.General && serverGroup.Type != ServerGroupType.ServerGroupUnderTemplate && serverGroup.Type != ServerGroupType.VirtualMachine && serverGroup.Type != ServerGroupType.ServerGroupUnderVirtualMachine
                        && !ZenvoNor.Utility.IsModel(serverGroup.Type))
                    {
                        // Accepted types are ServerGroup, General, ServerGroupUnderTemplate,
                        // VirtualMachine, ServerGroupUnderVirtualMachine and any type for which
                        // IsModel is true; the message names the rejected group.
                        throw new ArgumentException(string.Format(this.GetLocalizedMessage(UpdateServerGroupDiskSetting.ArgumentExceptionMessageSpecifyNotUsed), serverGroup.Name));
                    }

                    // The following choice maps General to Model, a model type to Resource,
                    // ServerGroup to ServerGroup, and ServerGroupUnderTemplate, VirtualMachine and
                    // ServerGroupUnderVirtualMachine to VMServerGroup.
                    serverGroupName = serverGroup.Name;
                    // Only a plain ServerGroup uses the ServerGroup profile source. Every other
                    // accepted type, including a group under a template, checks duplicates against
                    // the VM profile source.
                    // (a general group's own settings are of the group level, Model, that FindDuplicateHostDiskInformation takes;
                    // a model's of the level below it, Resource, checked in its general group)
                    ProfileSource profileSource = serverGroup.Type == ServerGroupType.General ? ProfileSource.Model : ZenvoNor.Utility.IsModel(serverGroup.Type) ? ProfileSource.Resource
                        : serverGroup.Type == ServerGroupType.ServerGroup ? ProfileSource.ServerGroup : ProfileSource.VMServerGroup;
                    // Stays null for General and ServerGroup groups, and also when the parent id
                    // does not resolve to a stored group.
                    ServerGroup parentServerGroup = null;

                    // If serverGroup is child of template group or VM group, get parent group information.
                    if (serverGroup.Type == ServerGroupType.ServerGroupUnderTemplate || serverGroup.Type == ServerGroupType.ServerGroupUnderVirtualMachine || serverGroup.Type == ServerGroupType.VirtualMachine
                        || ZenvoNor.Utility.IsModel(serverGroup.Type))
                    {
                        // A null result here is not an error: the code falls back to locking and
                        // duplicate-checking the group alone.
                        parentServerGroup = serverGroupDao.Read(serverGroup.ParentGroupId);
                    }

                    // Reservations are released in the finally block below, whether the update
                    // succeeds or throws.
                    Reservation[] reservations;

                    if (parentServerGroup == null)
                    {
                        // With no parent only the group itself is reserved.
                        reservations = this.LockResource(new Guid[] { serverGroup.Identifier });
                    }
                    else
                    {
                        // The parent is listed before the child, so a parent and child group are
                        // both held while the child's relations change.
                        reservations = this.LockResource(new Guid[] { parentServerGroup.Identifier, serverGroup.Identifier });
                    }

                    try
                    {
                        // Holds the relations that exist before this update, keyed by partition
                        // id. Each matched entry is removed as it is handled; whatever is left at
                        // the end is the set to disconnect.
                        Dictionary<Guid, LogicalDiskRelation> existedLogicalDiskRelationDictionary = new Dictionary<Guid, LogicalDiskRelation>();
                        foreach (DiskPartition diskPartition in diskPartitionDao.Enumerate(serverGroup))
                        {
                            // A partition can be enumerated for the group yet have no relation
                            // row; such partitions are left out and therefore never disconnected.
                            LogicalDiskRelation rd = logicalDiskRelationDao.Read(serverGroup.Identifier, diskPartition.Identifier);
                            if (rd != null)
                            {
                                existedLogicalDiskRelationDictionary.Add(rd.DiskPartitionId, rd);
                            }
                        }

                        HostDiskInformation duplicateDiskInformation;

                        // This method will be executed before setting the parent group to the server group.
                        // So there is a case that parentServerGroup is null even if the specified server group is under the template group.
                        duplicateDiskInformation = StorageUtility.FindDuplicateHostDiskInformation(transaction, parentServerGroup != null ? parentServerGroup : serverGroup, profileSource, this.hostDiskInformations);

                        if (duplicateDiskInformation != null)
                        {
                            // One duplicate aborts the whole update before any relation is
                            // written; the message names its volume.
                            throw new ArgumentException(string.Format(this.GetLocalizedMessage(UpdateServerGroupDiskSetting.ArgumentExceptionMessageAlreadyRegistered), duplicateDiskInformation.DiskVolume.Name));
                        }

                        foreach (HostDiskInformation hostDiskInfo in this.hostDiskInformations)
                        {
                            // Fills in and validates the entry from the store first, so the checks
                            // below see the stored volume, not the caller's copy.
                            this.ComplementHostDiskInformation(hostDiskInfo, diskVolumeDao, diskArrayDao, diskPartitionDao);

                            // Entries whose volume is not Managed are skipped without error; if
                            // their partition was already connected it stays in the dictionary and
                            // is disconnected below.
                            if (hostDiskInfo.DiskVolume.ManagedStatus == ManagedStatus.Managed)
                            {
                                if (!hostDiskInfo.DiskVolume.SharedFlag)
                                {
                                    // Throwing here abandons the uncommitted transaction, so
                                    // relations already updated earlier in this loop are never
                                    // committed.
                                    throw new ArgumentException(string.Format(this.GetLocalizedMessage(UpdateServerGroupDiskSetting.ExecuteExceptionUnsharedDiskVolumeToGroupModel), hostDiskInfo.DiskVolume.Name));
                                }

                                if (existedLogicalDiskRelationDictionary.ContainsKey(hostDiskInfo.DiskPartitionId))
                                {
                                    // Fields are assigned only when they differ, but Update below
                                    // is called for every matched relation either way.
                                    if (existedLogicalDiskRelationDictionary[hostDiskInfo.DiskPartitionId].BootDevice != hostDiskInfo.BootDevice)
                                    {
                                        existedLogicalDiskRelationDictionary[hostDiskInfo.DiskPartitionId].BootDevice = hostDiskInfo.BootDevice;
                                    }

                                    // The model does not support DiskIndex automatic setting.
                                    if (existedLogicalDiskRelationDictionary[hostDiskInfo.DiskPartitionId].DiskIndex != hostDiskInfo.DiskIndex)
                                    {
                                        existedLogicalDiskRelationDictionary[hostDiskInfo.DiskPartitionId].DiskIndex = hostDiskInfo.DiskIndex;
                                    }

                                    // Host-attach volumes take their number from HostAddress in
                                    // "nic/port" form; other volumes use the comma list in
                                    // HbaNumber.
                                    if (hostDiskInfo.DiskVolume.Type == DiskVolumeType.HostAttachStorage)
                                    {
                                        string nicNumber = this.ChangeAvailableNICNumber(hostDiskInfo.HostAddress);
                                        if (existedLogicalDiskRelationDictionary[hostDiskInfo.DiskPartitionId].HbaNumber != nicNumber)
                                        {
                                            existedLogicalDiskRelationDictionary[hostDiskInfo.DiskPartitionId].HbaNumber = nicNumber;
                                        }
                                    }
                                    else
                                    {
                                        // The raw input is compared with the stored normalised
                                        // value, so stored "1,2" against input "01,2" differs and
                                        // is rewritten as "1,2" again.
                                        if (existedLogicalDiskRelationDictionary[hostDiskInfo.DiskPartitionId].HbaNumber != hostDiskInfo.HbaNumber)
                                        {
                                            existedLogicalDiskRelationDictionary[hostDiskInfo.DiskPartitionId].HbaNumber = this.ChangeAvailableHBANumber(hostDiskInfo.HbaNumber);
                                        }
                                    }

                                    // Lun is not touched for an existing relation; only boot
                                    // device, disk index and HBA number can change here.
                                    logicalDiskRelationDao.Update(existedLogicalDiskRelationDictionary[hostDiskInfo.DiskPartitionId]);
                                    // Removing the key keeps this partition out of the disconnect
                                    // set built after the loop.
                                    existedLogicalDiskRelationDictionary.Remove(hostDiskInfo.DiskPartitionId);
                                }
                                else
                                {
                                    // A new relation needs the stored partition object for
                                    // Connect, not only its id.
                                    DiskPartition partition = diskPartitionDao.Read(hostDiskInfo.DiskPartitionId);

                                    if (partition == null)
                                    {
                                        throw new ArgumentException(string.Format(this.GetLocalizedMessage(UpdateServerGroupDiskSetting.ArgumentExceptionMessageSpecifyNotFound), "DiskPartition"));
                                    }

                                    // New relations are keyed by the group id and the partition id
                                    // chosen by ComplementHostDiskInformation.
                                    LogicalDiskRelation logicalDiskRelation = new LogicalDiskRelation(serverGroup.Identifier, hostDiskInfo.DiskPartitionId);
                                    logicalDiskRelation.DiskIndex = hostDiskInfo.DiskIndex;
                                    logicalDiskRelation.BootDevice = hostDiskInfo.BootDevice;
                                    // DiskArray was set by ComplementHostDiskInformation, so the
                                    // storage type comes from the stored array.
                                    if (StorageUtility.GetStorageTypeByDiskArry(hostDiskInfo.DiskArray) == ManagerType.MpioManager)
                                    {
                                        // default value for MPIO
                                        logicalDiskRelation.Lun = UpdateServerGroupDiskSetting.DefaultLun;
                                    }
                                    else
                                    {
                                        // ComplementHostDiskInformation has already set
                                        // hostDiskInfo.Lun to DefaultLun, so as written this
                                        // branch also stores -1.
                                        logicalDiskRelation.Lun = hostDiskInfo.Lun;
                                    }

                                    if (hostDiskInfo.DiskVolume.Type == DiskVolumeType.HostAttachStorage)
                                    {
                                        // Example: HostAddress "2" becomes "2/1", since the port
                                        // defaults to 1.
                                        logicalDiskRelation.HbaNumber = this.ChangeAvailableNICNumber(hostDiskInfo.HostAddress);
                                    }
                                    else
                                    {
                                        // Example: "3, 01" becomes "3,1"; a null or empty input
                                        // becomes an empty string.
                                        logicalDiskRelation.HbaNumber = this.ChangeAvailableHBANumber(hostDiskInfo.HbaNumber);
                                    }

                                    // Creates the link between the group and the partition
                                    // together with its relation row.
                                    diskPartitionDao.Connect(serverGroup, partition, logicalDiskRelation);
                                }
                            }
                        }

                        // Built from the ids still left in the dictionary, that is, partitions
                        // connected before this call but not named by any managed entry.
                        DiskPartitionCollection dpc = new DiskPartitionCollection();

                        foreach (Guid id in existedLogicalDiskRelationDictionary.Keys)
                        {
                            // Each partition is read again; ids that no longer resolve are skipped
                            // instead of failing.
                            DiskPartition diskPartition = diskPartitionDao.Read(id);
                            if (diskPartition != null)
                            {
                                dpc.Add(diskPartition);
                            }
                        }

                        if (dpc.Count > 0)
                        {
                            // Disconnect is called only when there is something to remove, so an
                            // unchanged set of partitions costs no call.
                            diskPartitionDao.Disconnect(serverGroup, dpc);
                        }

                        // All updates, new connections and disconnections become visible together
                        // here.
                        transaction.Commit();
                    }
                    finally
                    {
                        // Runs before the transaction is disposed and before the lock is released.
                        this.UnlockResource(reservations);
                    }
                }
            }

            // Reached only when the commit succeeded, since every failure above throws out of the
            // method first.
            this.InformationLog(EventHistoryLevel.Action, ActionLog.GetMessageWithTarget(
                this.EventData.EventHistory,
                Resource.TargetStorageTab,
                serverGroupName,
                Resource.ActionUpdate));

            // The operation has no result; OperationContract<object> gets null.
            return null;
        }

        #region private
        /// <summary>
        /// Checks that the entry names a stored volume whose array exists, and that neither the
        /// array nor the volume carries the full lost or delete-pending flags, then replaces the
        /// entry's volume and array with the stored objects, picks a partition if none was given,
        /// and resets Lun to DefaultLun.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed.")]
        private void ComplementHostDiskInformation(HostDiskInformation hostDiskInfo, ZenvoNor.ConfigurationManagement.Dao.DiskVolume diskVolumeDao, ZenvoNor.ConfigurationManagement.Dao.DiskArray diskArrayDao, ZenvoNor.ConfigurationManagement.Dao.DiskPartition diskPartitionDao)
        {
            if (hostDiskInfo.DiskVolume == null)
            {
                // An entry without any volume fails with the same message as a volume id that is
                // not found.
                throw new ArgumentException(string.Format(this.GetLocalizedMessage(UpdateServerGroupDiskSetting.ArgumentExceptionMessageSpecifyNotFound), "diskVolume"));
            }

            // DiskVolumeInformation requires only DiskVolume at present.
            DiskVolume diskVolume = diskVolumeDao.Read(hostDiskInfo.DiskVolume.Identifier);

            if (diskVolume == null)
            {
                throw new ArgumentException(string.Format(this.GetLocalizedMessage(UpdateServerGroupDiskSetting.ArgumentExceptionMessageSpecifyNotFound), "diskVolume"));
            }

            // The array is looked up from the stored volume, not from anything the caller
            // supplied.
            DiskArray diskArray = diskArrayDao.Read(diskVolume);
            if (diskArray == null)
            {
                throw new ArgumentException(string.Format(this.GetLocalizedMessage(UpdateServerGroupDiskSetting.ArgumentExceptionMessageSpecifyNotFound), "diskArray"));
            }

            // Every bit of LostOrDeletePendingUnderLost must be set to match; a status with only
            // some of those bits passes. The array is checked before the volume, so when both
            // match the message names the array.
            if ((diskArray.ManagedSubStatus & ManagedSubStatus.LostOrDeletePendingUnderLost) == ManagedSubStatus.LostOrDeletePendingUnderLost)
            {
                throw new ArgumentException(string.Format(this.GetLocalizedMessage(UpdateServerGroupDiskSetting.ArgumentExceptionMessageLostOrDeletePending), diskArray.Name));
            }

            if ((diskVolume.ManagedSubStatus & ManagedSubStatus.LostOrDeletePendingUnderLost) == ManagedSubStatus.LostOrDeletePendingUnderLost)
            {
                throw new ArgumentException(string.Format(this.GetLocalizedMessage(UpdateServerGroupDiskSetting.ArgumentExceptionMessageLostOrDeletePending), diskVolume.Name));
            }

            // From here on the entry carries stored objects, so later ManagedStatus, SharedFlag
            // and Type checks read stored values.
            hostDiskInfo.DiskVolume = diskVolume;
            hostDiskInfo.DiskArray = diskArray;

            // Acquisition of DiskPartitionId.
            if (hostDiskInfo.DiskPartitionId == Guid.Empty)
            {
                // Only the first partition returned is used; a volume with no partitions leaves
                // the id as Guid.Empty, and the later Read of that id decides the outcome.
                foreach (DiskPartition dp in diskPartitionDao.Enumerate(hostDiskInfo.DiskVolume))
                {
                    hostDiskInfo.DiskPartitionId = dp.Identifier;
                    break;
                }
            }

            // Any Lun the caller sent is discarded here for every entry.
            hostDiskInfo.Lun = DefaultLun;

            // Logs the entry after it has been filled in, so the logged values are the ones used
            // for the update.
            Logger.HostDiskInformationLogging(hostDiskInfo);
        }

        /// <summary>
        /// Each comma-separated part must parse as an integer from 0 to 9999 and is written back
        /// without padding; for example " 3,007" becomes "3,7", and "1,,2" throws because the empty
        /// part does not parse.
        /// </summary>
        private string ChangeAvailableHBANumber(string hbaNumber)
        {
            if (string.IsNullOrEmpty(hbaNumber))
            {
                return string.Empty;
            }

            List<string> portNumberList = new List<string>();

            foreach (string port in hbaNumber.Split(new char[] { ',' }))
            {
                // The -1 is overwritten by TryParse; it matters only for the range check, which is
                // reached only after a successful parse.
                int parsePort = -1;
                if (!int.TryParse(port, out parsePort))
                {
                    throw new ArgumentException(string.Format(this.GetLocalizedMessage(UpdateServerGroupDiskSetting.ArgumentExceptionMessage), hbaNumber));
                }
                else
                {
                    if (parsePort < 0 || parsePort > 9999)
                    {
                        throw new ArgumentException(string.Format(this.GetLocalizedMessage(UpdateServerGroupDiskSetting.ArgumentExceptionMessage), hbaNumber));
                    }
                }

                portNumberList.Add(parsePort.ToString());
            }

            // The order of the input parts is kept and duplicates are not removed.
            return string.Join(",", portNumberList.ToArray());
        }

        /// <summary>
        /// Parses "nic" or "nic/port", where both numbers must be at least 1 and a missing port
        /// means 1; "2" gives "2/1", "0/1" throws, "2/" throws on the empty port, and a third part
        /// such as in "2/3/4" is ignored, giving "2/3".
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Have appropriate exception processing.")]
        private string ChangeAvailableNICNumber(string nicNumberStr)
        {
            if (string.IsNullOrEmpty(nicNumberStr))
            {
                return string.Empty;
            }

            string[] nicNumbers = nicNumberStr.Split('/');
            int nicNumber;
            // Used as is when the input has no "/" part.
            int portNumber = 1;

            if (!int.TryParse(nicNumbers[0], out nicNumber))
            {
                throw new ArgumentException(string.Format(this.GetLocalizedMessage(UpdateServerGroupDiskSetting.ArgumentExceptionMessage), nicNumberStr));
            }

            if (nicNumber < 1)
            {
                throw new ArgumentException(string.Format(this.GetLocalizedMessage(UpdateServerGroupDiskSetting.ArgumentExceptionMessage), nicNumberStr));
            }

            if (nicNumbers.Length > 1)
            {
                if (!int.TryParse(nicNumbers[1], out portNumber))
                {
                    throw new ArgumentException(string.Format(this.GetLocalizedMessage(UpdateServerGroupDiskSetting.ArgumentExceptionMessage), nicNumberStr));
                }

                if (portNumber < 1)
                {
                    throw new ArgumentException(string.Format(this.GetLocalizedMessage(UpdateServerGroupDiskSetting.ArgumentExceptionMessage), nicNumberStr));
                }
            }

            // Rebuilt from the parsed integers, so leading zeros or spaces in the input, such as
            // in " 02/3", are dropped to give "2/3".
            return string.Format("{0}/{1}", nicNumber, portNumber);
        }
        #endregion
    }
}

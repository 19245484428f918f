/*
 * Connects storage to the machine given under the "Machine" parameter, based on the server
 * definition that is bound to that machine. Invoke reloads the machine and returns early for
 * virtual machines. It reads the server definition, the OS custom profile and the disk volumes
 * from the configuration database. It then builds a MachineProfile holding one StorageProfile per
 * system volume, reached through a NIC, and one per selected HBA for each data volume. After
 * registering each disk array as a lock target and calling Lock, it gets operations from
 * OperationFactory.ConfigureStorage and runs them in order through one ProviderOperation.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// It is the parts which connects the storage defined for the server definition of the computer specified to the input parameter "Machine".
    /// </summary>
    /// <remarks>
    /// <para>
    /// Part Dictionary Input Parameter （PartsParams）
    /// 	The computer which is assigned to "Machine" is specified.
    /// 	"Machine" is the key and is an object of a class corresponding to the computer
    /// Part  Dictionary Output Parameter（PartsResults）
    /// 	Nothing
    /// </para>
    /// </remarks>
    public class ModifyMachineStorage : PartBase
    {
        /// <summary>
        /// Single key shared by the parameter description, the expected-type list, the lock target
        /// and the PartsParams lookup in Invoke, so the caller must store the machine under exactly
        /// this string.
        /// </summary>
        private const string MACHINE = "Machine";

        /// <summary>
        /// Constructor of the ModifyMachineStorage class
        /// </summary>
        public ModifyMachineStorage()
        {
            this.PartsDescription = Resource.ModifyMachineStorage_PartsDescription;

            PartsParamsDescription.Add(MACHINE, new ParamsDescription(Resource.ModifyMachineStorage_ParamDescription_Machine));

            // Declares that the value under MACHINE is expected to be a Machine, matching the
            // as-cast done in Invoke.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));

            // The machine is registered for Update locking here; the disk arrays found in Invoke
            // are added later with Reference locking, and all of them are taken together when
            // Invoke calls Lock.
            this.LockTarget.AddLockTargetKey(MACHINE, ASLockManager.LockAction.Update, true);
        }

        /// <summary>
        /// The storage setting of the local server of the input server definition is performed.
        /// </summary>
        public override void Invoke()
        {
            // The as-cast yields null when the stored value is not a Machine, and the check below
            // turns that into an argument-null failure named "Machine".
            Machine machine = PartsParams[MACHINE] as Machine;
            if (machine == null)
            {
                this.ThrowArgumentNullException(MACHINE);
            }

            // Reload refreshes the machine through the ref argument; a false result stops the part
            // with a not-found failure that carries the machine name.
            if (Reload(ref machine) == false)
            {
                ThrowFailStatusException(Resource.DataRead_InformationNotFound, machine.Name);
            }

            // This is a flag test, so any type value that includes the VirtualMachine bit ends the
            // part without error, even when other bits are set.
            if ((machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine)
            {
                Logger(DLevel.INFO, "Since the machine type is VirtualMachine, a normal end is carried out.");
                return;
            }

            // The server definition bound to the machine supplies the host name, identifiers and
            // group ids that every later lookup depends on, so a missing definition is a hard
            // failure.
            ServerDefinition serverDefinition = DataAccess.ServerDefinition.Read(machine);

            if (serverDefinition == null)
            {
                ThrowFailStatusException(Resource.FailedToGetServerDefinitionFromSpecifiedMachine, machine.Name);
            }
            this.Logger(DLevel.VERBOSE, "ServerDefinition(HostName:{0}/Guid:{1})", serverDefinition.HostName, serverDefinition.Identifier.ToString());

            // “ページファイル/ダンプファイルの退避領域”の割当情報への参照
            CustomProfile hostProfile = null;
            // The transaction lives only for this read; the profile object is used after the
            // transaction has been disposed.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.CustomProfile daoHostprofile = transaction.GetDao<ConfigurationManagement.Dao.CustomProfile>();

                hostProfile = daoHostprofile.GetCustomProfile(serverDefinition);
            }

            // A missing profile or a missing OS setting is reported as a null argument named
            // "HostProfile", because the OS type is needed to choose the disk type.
            if (hostProfile == null || hostProfile.OsCustomSetting == null)
            {
                ThrowArgumentNullException("HostProfile");
            }

            DiskType saveDiskType = DiskType._NONE_;
            // The OS type picks the DiskType passed to CreateStorageProfile for data volumes only.
            // For example, Windows2008 gives BOOT_NOT, Linux gives BOOT, and any unlisted type
            // gives _NONE_. System-volume profiles do not receive a disk type.
            switch (hostProfile.OsCustomSetting.OperatingSystemType)
            {
                case OperatingSystemType.Windows:
                case OperatingSystemType.Linux:
                case OperatingSystemType.VMwareESX:
                    saveDiskType = DiskType.BOOT;
                    break;
                case OperatingSystemType.Windows2008:
                case OperatingSystemType.WindowsHPC2008:
                    saveDiskType = DiskType.BOOT_NOT;
                    break;
                default:
                    saveDiskType = DiskType._NONE_;
                    break;
            }

            // アサイン対象のディスク取得
            List<DiskVolumeDetail> results = new List<DiskVolumeDetail>();
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.DiskVolumeDetail volumeDao
                    = transaction.GetDao<ConfigurationManagement.Dao.DiskVolumeDetail>();

                // AddRange fills the list while the transaction is open, so the volumes can still
                // be iterated twice after it is disposed.
                results.AddRange(volumeDao.EnumerateAll(serverDefinition));
            }

            // With no volumes, the part ends normally before any lock is taken or any operation is
            // built.
            if (results.Count <= 0)
            {
                Logger(DLevel.INFO, "Since DiskVolume about the specified server definition does not exist, a normal end is carried out.");
                return;
            }

            // ディスクが存在しているか確認する
            int normalDisk = 0;
            int systemDisk = 0;
            // Each volume counts as either a system volume or a normal one. For example, one
            // system volume and two data volumes give systemDisk 1 and normalDisk 2, so both the
            // HBA check and the NIC check below apply.
            foreach (DiskVolume volume in results)
            {
                if (volume.Type == DiskVolumeType.SystemVolume)
                {
                    systemDisk++;
                }
                else
                {
                    normalDisk++;
                }
            }

            // ホストへのストレージ接続を行う
            bool isFail = false;
            {
                // 物理 Nic　または　物理 HBA の情報
                List<Model.Parts> hba_parts_list = new List<Model.Parts>();
                // An HBA is kept only if it has a non-empty address and at least one disk
                // controller; its controllers are stored under its identifier for the array match
                // done later. Dictionary.Add throws if two HBAs share an identifier.
                Dictionary<Guid, DiskControllerCollection> hbaDiskDictionary = new Dictionary<Guid, DiskControllerCollection>();
                foreach (Model.Parts parts in DataAccess.Parts.Enumerate(machine, PartsType.HBA))
                {
                    if (string.IsNullOrEmpty(parts.Address) == false)
                    {
                        DiskControllerCollection disks = DataAccess.DiskController.Enumerate(parts);
                        if (disks.Count > 0)
                        {
                            hba_parts_list.Add(parts);
                            hbaDiskDictionary.Add(parts.Identifier, disks);
                        }
                        else
                        {
                            Logger(DLevel.VERBOSE, "The hba does not relation to diskarray. (machine:{0}/wwpn:{1})", machine.Name, parts.Address);
                        }
                    }
                }

                string messageToUser = "";
                // Both checks run before anything is thrown, so both error statuses are published.
                // The exception then carries the last message set, which is the NIC message when
                // both checks fail.
                if (normalDisk != 0 && hba_parts_list.Count <= 0)
                {
                    Logger(DLevel.INFO, "HBA about the specified machine does not exist.");

                    messageToUser = string.Format(Resource.ConnectStorage_Error_CouldNotConnect, machine.Name);
                    StatusDescriptionWithLevel(this, new MessageEventArgs(messageToUser, EventHistoryLevel.Error, this.Progress));
                    isFail = true;
                }

                List<Model.Parts> nicParts = new List<Model.Parts>(DataAccess.Parts.Enumerate(machine, PartsType.NIC));
                if (systemDisk != 0 && nicParts.Count <= 0)
                {
                    Logger(DLevel.INFO, "NIC about the specified machine does not exist.");

                    messageToUser = string.Format(Resource.ConnectStorage_Error_CouldNotConnectByNIC, machine.Name);
                    StatusDescriptionWithLevel(this, new MessageEventArgs(messageToUser, EventHistoryLevel.Error, this.Progress));
                    isFail = true;
                }

                if (isFail)
                {
                    ThrowFailOperationException(messageToUser);
                }

                // IP アドレスへアクセスするので、NIC 情報も取得しておく
                List<IpAddressDefinition> ipItems = new List<IpAddressDefinition>(DataAccess.IPAddressDefinition.Enumerate(serverDefinition));

                // MachineProfile を生成
                MachineProfile profile = new MachineProfile();
                profile.ComputerSystemProfile = new ComputerSystemProfile();
                // The machine identifier is passed to the storage operations as the TargetID
                // extended parameter.
                profile.ComputerSystemProfile.ExtendedParameters["TargetID"] = machine.Identifier.ToString();

                // postif サーバ向けの StorageProfile を登録
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    // This transaction stays open through the volume loop and the strict-mode
                    // check, because both use DAOs from it.
                    ConfigurationManagement.Dao.LogicalDiskRelation logicalDao = transaction.GetDao<ConfigurationManagement.Dao.LogicalDiskRelation>();

                    foreach (DiskVolumeDetail volume in results)
                    {
                        LogicalDiskRelation relation = null;
                        // The relation is looked up under an owner that depends on where the
                        // volume was defined: the server definition itself for User, the running
                        // group for Group, and the owner group for Container.
                        if (volume.Source == ProfileSource.User)
                        {
                            relation = logicalDao.ReadByDiskVolume(serverDefinition.Identifier, volume.Identifier);
                        }
                        else if (volume.Source == ProfileSource.Group)
                        {
                            relation = logicalDao.ReadByDiskVolume(serverDefinition.RunningGroupId, volume.Identifier);
                        }
                        else if (volume.Source == ProfileSource.Container)
                        {
                            relation = logicalDao.ReadByDiskVolume(serverDefinition.OwnerGroupId, volume.Identifier);
                        }

                        if (volume.Type == DiskVolumeType.SystemVolume)
                        {
                            string remoteHost = "";
                            string location = "";

                            // An empty HbaNumber means the boot target is the server's own host
                            // name with location "1". Otherwise, a value such as "2/0" selects the
                            // IP definition with NicNumber 2 and NicIndex 0, giving that IP
                            // address as the remote host and "2" as the location.
                            if (string.IsNullOrEmpty(relation.HbaNumber))
                            {
                                remoteHost = serverDefinition.HostName;
                                location = "1";
                            }
                            else
                            {
                                string[] nicInfo = relation.HbaNumber.Split('/');

                                IpAddressDefinition nicInfoParam = ipItems.Find(delegate(IpAddressDefinition ip)
                                {
                                    return (ip.NicNumber.ToString() == nicInfo[0] && ip.NicIndex.ToString() == nicInfo[1]);
                                });

                                if (nicInfoParam == null)
                                {
                                    Logger(DLevel.WARNING, "Export IP address was not found. (TargetHost:{0}/Volume:{1}/Location:{2}/ArrayId:{3})", serverDefinition.HostName, volume.Name, relation.HbaNumber, volume.DiskArrayId);

                                    messageToUser = string.Format(Resource.ConnectStorage_Error_CouldNotConnectByNIC, machine.Name);
                                    StatusDescriptionWithLevel(this, new MessageEventArgs(messageToUser, EventHistoryLevel.Error, this.Progress));
                                    ThrowFailOperationException(messageToUser);
                                }

                                remoteHost = nicInfoParam.IpAddress.ToString();
                                location = nicInfoParam.NicNumber.ToString();
                            }

                            // The location string must equal the Location of one of the machine's
                            // NIC parts. For example, location "2" needs a NIC whose Location is
                            // "2", otherwise the part fails with the NIC error.
                            Model.Parts partsParam = nicParts.Find(delegate(Model.Parts parts)
                            {
                                return !string.IsNullOrEmpty(parts.Location) && parts.Location == location;
                            });

                            if (partsParam == null)
                            {
                                Logger(DLevel.WARNING,
                                    "NIC was not found. (TargetHost:{0}/Volume:{1}/HostAddress:{2}/Location:{3}/ArrayId:{4})",
                                    serverDefinition.HostName, volume.Name, remoteHost, relation.HbaNumber, volume.DiskArrayId);

                                messageToUser = string.Format(Resource.ConnectStorage_Error_CouldNotConnectByNIC, machine.Name);
                                StatusDescriptionWithLevel(this, new MessageEventArgs(messageToUser, EventHistoryLevel.Error, this.Progress));
                                ThrowFailOperationException(messageToUser);
                            }

                            // A system-volume profile carries the remote host and location instead
                            // of an HBA address, disk type or LUN.
                            StorageProfile storageProfile = new StorageProfile();
                            storageProfile.TargetGuid = volume.DiskArrayId;
                            storageProfile.Name = volume.Name;
                            storageProfile.Location = location;
                            storageProfile.RemoteHostName = remoteHost;
                            storageProfile.Request = ProfileRequest.Set;
                            profile.StorageProfiles.Add(storageProfile);
                            Logger(DLevel.WARNING,
                                "StorageProfile(TargetGuid:{0}/RemoteHostName:{1}/Location:{2}/Name:{3}/Request:{4})",
                                storageProfile.TargetGuid.ToString(), storageProfile.RemoteHostName, storageProfile.Location, storageProfile.Name, storageProfile.Request.ToString());
                        }
                        else
                        {
                            // For data volumes, HbaNumber is a comma-separated list of HBA
                            // locations, so "1,3" selects only the HBAs at locations 1 and 3. Only
                            // an exact empty string selects every HBA, while a null value selects
                            // none.
                            List<string> lunList = new List<string>();
                            if (string.IsNullOrEmpty(relation.HbaNumber) == false)
                            {
                                lunList.AddRange(relation.HbaNumber.Split(','));
                            }

                            bool isExistRequestDisk = false; // 起動ディスク以外をアクセス許可するため
                            foreach (Model.Parts hbaParts in hba_parts_list)
                            {
                                if (hbaParts.Address == null)
                                {
                                    continue;
                                }

                                // A profile is added for every selected HBA, even one that does
                                // not reach the volume's array. The flag only records whether at
                                // least one selected HBA does. For example, if HBAs A and B are
                                // selected and only B reaches the array, two profiles are added
                                // and the flag is true.
                                if (relation.HbaNumber == "" || lunList.Contains(hbaParts.Location))
                                {
                                    // ディスクの中から必要なディスクだけを TargeGuid に指定する
                                    foreach (DiskController disk in hbaDiskDictionary[hbaParts.Identifier])
                                    {
                                        // Matching is by disk array identifier only, and the inner
                                        // loop stops at the first controller that reaches the
                                        // volume's array.
                                        if (disk.DiskArrayId.Equals(volume.DiskArrayId))
                                        {
                                            // 起動ディスクに該当するディスクが見つかれば以下の処理無し
                                            isExistRequestDisk = true;
                                            break;
                                        }
                                    }

                                    // The relation's Lun becomes the profile's IndexId, and the
                                    // volume number and name identify the volume within the array.
                                    StorageProfile param = CreateStorageProfile(volume.DiskArrayId, saveDiskType, relation.Lun, volume.Number, volume.Name, hbaParts.Address, hbaParts.ExpandedAddress, ProfileRequest.Set);
                                    profile.StorageProfiles.Add(param);
                                }
                            }

                            // If no selected HBA is wired to the volume's disk array, access
                            // cannot be granted, so the part reports an error and throws.
                            if (isExistRequestDisk == false)
                            {
                                Logger(DLevel.INFO, "Since the HBA has not been set, access control is not possible. [{0}]", machine.Name);

                                messageToUser = string.Format(Resource.ConnectStorage_Error_CouldNotConnect, machine.Name);
                                StatusDescriptionWithLevel(this, new MessageEventArgs(messageToUser, EventHistoryLevel.Error, this.Progress));
                                ThrowFailOperationException(messageToUser);
                            }
                        }

                        // Every processed volume adds its array as a Reference lock target before
                        // Lock is called; volumes on the same array add the same identifier again.
                        LockTarget.AddLockTargetId(volume.DiskArrayId, ASLockManager.LockAction.Reference, true);
                        Logger(DLevel.VERBOSE, "AddLockTargetResource(Array:{0}/Volume:{1})", volume.DiskArrayId, volume.Name);
                    }

                    // Strict mode only adds warning statuses below; it never removes profiles or
                    // stops the part.
                    bool isStrictMode = Utility.IsStrictMode("Storage");

                    Logger(DLevel.WARNING, "IsStrictMode = {0}", isStrictMode.ToString());

                    // 排他モードが可能な場合
                    if (isStrictMode)
                    {
                        ConfigurationManagement.Dao.Machine daoUser = transaction.GetDao<ConfigurationManagement.Dao.Machine>();
                        ConfigurationManagement.Dao.DiskArray daoDiskArray = transaction.GetDao<ConfigurationManagement.Dao.DiskArray>();
                        ConfigurationManagement.Dao.Manager daoManager = transaction.GetDao<ConfigurationManagement.Dao.Manager>();

                        // The lookup runs against a copy of the profile list; a volume is matched
                        // to a profile by both name and array identifier.
                        List<StorageProfile> copyStorageParamList = new List<StorageProfile>(profile.StorageProfiles);

                        foreach (DiskVolumeDetail volume in results)
                        {
                            if (volume.SharedFlag)
                            {
                                continue;
                            }

                            StorageProfile profileParam = copyStorageParamList.Find(delegate(StorageProfile profilep)
                            {
                                return (volume.Name == profilep.Name && volume.DiskArrayId == profilep.TargetGuid);
                            });

                            if (profileParam == null)
                            {
                                continue;
                            }

                            // 共有設定のない共有ディスクで他サーバが接続されているか
                            DiskArray diskArray = daoDiskArray.Read(volume.DiskArrayId);
                            // Arrays with any RACDISKSET manager are skipped, so no exclusivity
                            // warning is raised for them.
                            if (diskArray != null)
                            {
                                bool isPriveriged = false;
                                foreach (Manager manager in daoManager.Enumerate(diskArray))
                                {
                                    if (manager.Type == ManagerType.RACDISKSET)
                                    {
                                        isPriveriged = true;
                                    }
                                }

                                if (isPriveriged == true)
                                {
                                    continue;
                                }
                            }

                            // A warning is raised when more than one machine uses the unshared
                            // volume, or when exactly one machine does and it is not this one. No
                            // warning is raised when no machine uses it or only this machine does.
                            List<Machine> machines = new List<Machine>(daoUser.Enumerate(volume));

                            if (machines.Count > 1)
                            {
                                messageToUser = string.Format(Resource.UnsharedDiskVolumeOtherMachine, volume.Name);

                                this.StatusDescriptionWithLevel(this, new MessageEventArgs(messageToUser, EventHistoryLevel.Warning, this.Progress));
                            }
                            else if (machines.Count == 1)
                            {
                                if (machines[0].Identifier.Equals(machine.Identifier) == false)
                                {
                                    messageToUser = string.Format(Resource.UnsharedDiskVolumeOtherMachine, volume.Name);

                                    this.StatusDescriptionWithLevel(this, new MessageEventArgs(messageToUser, EventHistoryLevel.Warning, this.Progress));
                                }
                            }
                        }
                    }
                }

                // If no profile was built, the part ends normally before taking locks.
                if (profile.StorageProfiles.Count <= 0)
                {
                    Logger(DLevel.INFO, "Since DiskVolume about the specified server definition does not exist, a normal end is carried out.");
                    return;
                }


                // Lock runs only after the loop above has registered every disk array, so the
                // arrays are locked together with the machine.
                Lock();
                IOperation[] operations = null;
                try
                {
                    // Failures are logged by type name and message, then rethrown with throw so
                    // the original stack trace is kept.
                    operations = OperationFactory.ConfigureStorage(profile);
                }
                catch (Exception ex)
                {
                    Logger(DLevel.ERROR, ex.GetType().Name);
                    Logger(DLevel.ERROR, ex.Message);
                    throw;
                }

                // A null or empty operation array means the profile cannot be applied, which is
                // reported as not supported.
                if (operations == null || operations.Length == 0)
                {
                    ThrowNotSupportedException(Resource.ModifyMachineStorage_PartsDescription);
                }

                try
                {
                    {
                        // One provider runs the operations in array order, and the first exception
                        // skips the remaining ones.
                        ProviderOperation provider = new ProviderOperation(this);
                        foreach (IOperation operation in operations)
                        {
                            provider.InvokeOperation<IOperation>(operation);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger(DLevel.ERROR, ex.GetType().Name);
                    Logger(DLevel.ERROR, ex.Message);
                    throw;
                }

            }
        }

        /// <summary>
        /// Builds one HBA-based StorageProfile from the given values and logs it at MESSAGE level;
        /// it does not set a remote host or location.
        /// </summary>
        private StorageProfile CreateStorageProfile(Guid id, DiskType type, int indexId, int number, string name, string address, string extendedAddress, ProfileRequest request)
        {
            StorageProfile param = new StorageProfile();
            param.TargetGuid = id;
            param.DiskType = type;
            param.IndexId = indexId;
            param.Number = number;
            param.Name = name;
            param.Address = address;
            param.ExtendedAddress = extendedAddress;
            param.Request = request;

            this.Logger(DLevel.MESSAGE, "StorageProfile(TargetGuid:{0}/DiskType:{1}/IndexId:{2}/Name:{3}/Address:{4}/Request:{5})", param.TargetGuid.ToString(), param.DiskType.ToString(), param.IndexId.ToString(), param.Name, param.Address, param.Request.ToString());

            return param;
        }
    }
}

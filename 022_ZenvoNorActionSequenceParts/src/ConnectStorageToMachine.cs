/*
 * Builds a storage-connection request for a physical machine from its configuration records and
 * runs the provider operations that apply it. Invoke reads the machine, its server definition, the
 * custom profile and the disk volumes. It checks that usable HBAs and NICs exist for the boot and
 * data volumes. For each volume it resolves the disk relation and adds storage profiles to one
 * MachineProfile. Data volumes get NIC-based entries, and system disks get one entry per selected
 * HBA. An optional strict mode warns about unshared volumes seen on other machines. If any profile
 * exists, it takes the machine and disk-array locks and runs each operation in order.
 * IsOperatingSysytemsStatusOff queries the OS state, and Invoke uses the answer to set the
 * IsReboot return value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// This class configures storage block devices to a machine.
    /// </summary>
    public class ConnectStorageToMachine : PartBase
    {
        #region private const

        /// <summary>
        /// This parameter is Machine.
        /// </summary>
        private const string MACHINE = "Machine";

        /// <summary>
        /// This parameter is BootOnly.
        /// </summary>
        private const string BOOTONLY = "BootOnly";

        /// <summary>
        /// This parameter is IsReboot.
        /// </summary>
        private const string ISREBOOT = "IsReboot";

        /// <summary>
        /// This parameter is IsDataLunExist.
        /// </summary>
        private const string ISDATALUNEXIST = "IsDataLunExist";

        #endregion

        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ConnectStorageToMachine()
        {
            //Set Description.
            PartsDescription = Resource.ConnectStorageToMachine_PartsDescription;

            //Set parameters.
            ParamKeyList.Add(new KeyValuePair<string, Type>(ConnectStorageToMachine.MACHINE, typeof(Machine)));
            // BootOnly changes two things in Invoke: IsReboot is not set, and volumes whose disk
            // relation is a boot device are only flagged instead of profiled and locked.
            ParamKeyList.Add(new KeyValuePair<string, Type>(ConnectStorageToMachine.BOOTONLY, typeof(bool)));
            // IsReboot is written back through SetReturnValue, and only when BootOnly is false.
            ParamKeyList.Add(new KeyValuePair<string, Type>(ConnectStorageToMachine.ISREBOOT, typeof(bool)));
            // IsDataLunExist is only ever set to true, in BootOnly mode when a boot-device
            // relation is met; Invoke never sets it to false.
            ParamKeyList.Add(new KeyValuePair<string, Type>(ConnectStorageToMachine.ISDATALUNEXIST, typeof(bool)));

            // Registers the Machine parameter as a machine-state lock target; Lock() in Invoke
            // acquires it together with the per-array storage locks added inside the volume loop.
            LockTarget.AddLockTargetKey(ConnectStorageToMachine.MACHINE, ASLockManager.LockAction.ChangeMachineState, true);
        }

        #endregion

        #region public method

        /// <summary>
        /// About this method, please read document of PartsBase class.
        ///     This methods configure storage pass for machine.
        ///     and configure LUN(Logical Unit Number) of storage to machine.
        /// </summary>
        public override void Invoke()
        {
            // Get indication whether boot device is needed or not.
            bool bootOnly = (bool)PartsParams[BOOTONLY];

            // Check machine info.
            Machine machine = PartsParams[MACHINE] as Machine;
            // The null check comes before Reload, which takes the machine by ref and replaces it
            // with its current stored state.
            if (machine == null)
            {
                ThrowArgumentNullException(MACHINE);
            }
            // A false result from Reload means the machine could not be refreshed, and that is
            // reported as an argument error.
            if (Reload<Machine>(ref machine) == false)
            {
                ThrowArgumentException(Resource.Part_MachineInfo);
            }

            // Perform a setting of a return value.
            if (!bootOnly)
            {
                // The OS query result is inverted into IsReboot. Status Operational gives false,
                // so IsReboot is true. Any other reported status gives true, so IsReboot is false.
                // A failed or unsupported query also returns false, so IsReboot is true.
                if (IsOperatingSysytemsStatusOff(machine))
                {
                    SetReturnValue(ConnectStorageToMachine.ISREBOOT, false);
                }
                else
                {
                    SetReturnValue(ConnectStorageToMachine.ISREBOOT, true);
                }
            }

            // In case of VM, regist normally.
            if ((machine.Type & MachineType.VirtualMachine) > 0)    // The target machine is VM.
            {
                // Type is a flag set, so any value with the VirtualMachine bit ends here, after
                // IsReboot is set but before any database read, lock or provider call.
                Logger(DLevel.INFO, "Since the machine type is VirtualMachine, a normal end is carried out.");
                return;
            }

            //Get ServerDefinition
            ServerDefinition definition = ZenvoNor.DataAccess.ServerDefinition.Read(machine);
            // A missing server definition is reported as a null Machine argument, since the
            // definition is looked up from the machine.
            if (definition == null)
            {
                ThrowArgumentNullException(MACHINE);
            }
            Logger(DLevel.TRACE, "ServerDefinition(HostName:{0}/Guid:{1})", definition.HostName, definition.Identifier.ToString());

            //CustomProfile
            CustomProfile customSetting = null;
            // Each lookup before the volume loop opens its own short transaction, which is
            // disposed as soon as the read is done.
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                Dao.CustomProfile dao = trans.GetDao<Dao.CustomProfile>();
                customSetting = dao.GetCustomProfile(definition);
            }
            // Both the profile and its OS settings are required, because the OS type chooses the
            // disk type for system-disk profiles; the error names HostProfile.
            if (customSetting == null || customSetting.OsCustomSetting == null)
            {
                ThrowArgumentNullException("HostProfile");
            }

            //OS type.
            DiskType OSType = 0;
            // Maps the OS type onto the disk type stored in system-disk profiles. For example,
            // VmWareESXi5 gives BootableDisk64bit and WindowsServer2003 gives BootableDisk32bit.
            // Any unlisted OS type leaves the value 0, which data-volume profiles never use.
            switch (customSetting.OsCustomSetting.OperatingSystemType)
            {
                // 32-bit.
                case OperatingSystemType.WindowsServer2008Base:
                case OperatingSystemType.WindowsServer2008:
                case OperatingSystemType.WindowsServer2003:
                    OSType = DiskType.BootableDisk32bit;
                    break;
                // 64-bit.
                case OperatingSystemType.HyperV2008Base:
                case OperatingSystemType.HyperV2008:
                case OperatingSystemType.VmWareESXi4_0:
                case OperatingSystemType.VmWareESXi5:
                    OSType = DiskType.BootableDisk64bit;
                    break;
                // Unknown.
                default:
                    OSType = 0;
                    break;
            }

            //Volume
            List<DiskVolumeDetail> volumes = new List<DiskVolumeDetail>();
            // The volumes are read once into a list, because it is walked three times: counting,
            // profile building and strict-mode checking.
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                Dao.DiskVolumeDetail dao = trans.GetDao<Dao.DiskVolumeDetail>();
                volumes.AddRange(dao.EnumerateAll(definition));
            }
            // With no volumes at all, Invoke ends normally before the HBA and NIC checks, so a
            // machine without them does not fail here.
            if (volumes.Count <= 0)
            {
                Logger(DLevel.INFO, "Since DiskVolume about the specified server definition does not exist, " +
                                    "a normal end is carried out.");
                return;
            }

            // Any volume type other than StorageServer counts as a boot volume. For example, two
            // StorageServer volumes and one other give dataCounter 2 and bootCounter 1.
            int bootCounter = 0;
            int dataCounter = 0;
            foreach (var volume in volumes)
            {
                if (volume.Type == DiskVolumeType.StorageServer)
                {
                    dataCounter++;
                }
                else
                {
                    bootCounter++;
                }
            }

            // isFailure lets both the HBA check and the NIC check post their critical status
            // before a single throw.
            bool isFailure = false;
            List<Model.Parts> hbas = new List<Model.Parts>();
            Dictionary<Guid, DiskControllerCollection> hbaRelation = new Dictionary<Guid, DiskControllerCollection>();
            // An HBA is kept only if its address is not blank and it has at least one disk
            // controller. hbaRelation maps its identifier to those controllers, so system disks
            // can later be matched to their disk array.
            foreach (Model.Parts hba in DataAccess.Parts.Enumerate(machine, PartsType.HBA))
            {
                if (String.IsNullOrWhiteSpace(hba.Address) == false)
                {
                    DiskControllerCollection disks = DataAccess.DiskController.Enumerate(hba);
                    if (disks.Count > 0)
                    {
                        hbas.Add(hba);
                        hbaRelation.Add(hba.Identifier, disks);
                    }
                    else
                    {
                        Logger(DLevel.WARN,
                               "The hba does not relation to diskarray. (machine:{0}/wwpn:{1})",
                               machine.Name,
                               hba.Address);
                    }
                }
            }

            string failureException = "";
            // Missing HBAs are only fatal when at least one boot volume exists; a machine with
            // only data volumes passes this check.
            if (bootCounter != 0 && hbas.Count <= 0)
            {
                Logger(DLevel.INFO, "HBA about the specified machine does not exist.");

                failureException = String.Format(ZenvoNor.ActionSequence.Resource.ConnectStorage_Error_CouldNotConnect,
                                                 machine.Name);
                StatusDescriptionWithLevel(this,
                                           new MessageEventArgs(failureException, EventHistoryLevel.CRITICAL, Progress));
                isFailure = true;
            }

            List<Model.Parts> nics = new List<Model.Parts>(DataAccess.Parts.Enumerate(machine, PartsType.NIC));
            // Data volumes need at least one NIC. If both checks fail, failureException ends up
            // holding the NIC message, which is the one thrown.
            if (dataCounter != 0 && nics.Count <= 0)
            {
                Logger(DLevel.INFO, "NIC about the specified machine does not exist.");

                failureException = String.Format(ZenvoNor.ActionSequence.Resource.ConnectStorage_Error_CouldNotConnectByNIC,
                                                 machine.Name);
                StatusDescriptionWithLevel(this,
                                           new MessageEventArgs(failureException, EventHistoryLevel.CRITICAL, Progress));
                isFailure = true;
            }

            // The throw happens before any profile is built or lock is taken.
            if (isFailure)
            {
                ThrowFailOperationException(failureException);
            }

            // IP address definitions of the server definition, searched later to resolve the
            // "nic/index" form of a data volume's HbaNumber.
            List<IpAddressDefinition> iPAddressDefinitionList = new List<IpAddressDefinition>(DataAccess.IPAddressDefinition.Enumerate(definition));

            // One profile gathers every storage entry for this machine; TargetID carries the
            // machine's identifier as a string.
            MachineProfile machineProfile = new MachineProfile();
            machineProfile.ComputerSystemProfile = new ComputerSystemProfile();
            machineProfile.ComputerSystemProfile.ExtendedParameters["TargetID"] = machine.Identifier.ToString();

            // This transaction spans the volume loop and the strict-mode checks, so every DAO in
            // both uses the same transaction.
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.LogicalDiskRelation dao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.LogicalDiskRelation>();
                foreach (var volume in volumes)
                {
                    ZenvoNor.Model.LogicalDiskRelation diskRelation = null;
                    // Source selects the key under which the relation is stored: the definition's
                    // own identifier, its running group or its owner group.
                    if (volume.Source == ProfileSource.OwnServer)
                    {
                        diskRelation = dao.ReadByDiskVolume(definition.Identifier, volume.Identifier);
                    }
                    else if (volume.Source == ProfileSource.RunningServerDefinition)
                    {
                        diskRelation = dao.ReadByDiskVolume(definition.RunningGroupId, volume.Identifier);
                    }
                    else if (volume.Source == ProfileSource.OwnerServerDefinition)
                    {
                        diskRelation = dao.ReadByDiskVolume(definition.OwnerGroupId, volume.Identifier);
                    }

                    // In BootOnly mode a boot-device relation gets no profile and no array lock.
                    // Only the flag is set, telling the caller that such a LUN exists. Non-boot
                    // relations are handled the same way in both modes.
                    if (bootOnly == true && diskRelation.BootDevice == true)
                    {
                        // I don't create a storage profile to boot on the specified LUN. So I set a flag.
                        SetReturnValue(ConnectStorageToMachine.ISDATALUNEXIST, true);
                    }
                    else
                    {
                        // StorageServer volumes are data LUNs reached over the network. They are
                        // tied to a NIC location and a remote host, not to an HBA.
                        if (volume.Type == DiskVolumeType.StorageServer)          // Data LUN.
                        {
                            String iscsiTarget = "";
                            String location = "";
                            // With no HbaNumber, the host name is the target and the location
                            // defaults to "1". Otherwise HbaNumber is read as
                            // "nicNumber/nicIndex".
                            if (String.IsNullOrEmpty(diskRelation.HbaNumber) == true)
                            {
                                //NIC Redundancy(1or2)
                                iscsiTarget = definition.HostName;
                                location = "1";
                            }
                            else
                            {
                                // Example: HbaNumber "2/1" selects the IP definition with
                                // NicNumber 2 and NicIndex 1. Its address becomes the target and
                                // the location becomes "2".
                                String[] nicInfo = diskRelation.HbaNumber.Split('/');
                                IpAddressDefinition exportIp = iPAddressDefinitionList.Find(delegate(Model.IpAddressDefinition ip)
                                {
                                    return ((ip.NicNumber.ToString() == nicInfo[0]) && (ip.NicIndex.ToString() == nicInfo[1]));
                                }
                                                          );
                                // An unresolved export address posts a critical status and throws,
                                // ending Invoke before any lock or provider call.
                                if (exportIp == null)
                                {
                                    Logger(DLevel.ERROR, "Export IP address was not found. (TargetHost:{0}/Volume:{1}/Location:{2}/ArrayId:{3})",
                                                                        definition.HostName,
                                                                        volume.Name,
                                                                        diskRelation.HbaNumber,
                                                                        volume.DiskArrayId);
                                    failureException = String.Format(ZenvoNor.ActionSequence.Resource.ConnectStorage_Error_CouldNotConnectByNIC,
                                                                      machine.Name);
                                    StatusDescriptionWithLevel(this, new MessageEventArgs(failureException,
                                                                                          EventHistoryLevel.CRITICAL,
                                                                                          Progress));
                                    ThrowFailOperationException(failureException);
                                }
                                iscsiTarget = exportIp.IpAddress.ToString();
                                location = exportIp.NicNumber.ToString();
                            }

                                    
                            // The NIC is matched by an exact Location string equal to location;
                            // NICs with an empty Location never match.
                            ZenvoNor.Model.Parts nic = nics.Find(delegate(ZenvoNor.Model.Parts parts)
                                                                               {
                                                                                   return (String.IsNullOrEmpty(parts.Location) == false) && (parts.Location == location);
                                                                               }
                                                          );
                            // A missing NIC at that location fails the whole call the same way as
                            // a missing export address.
                            if (nic == null)
                            {
                                Logger(DLevel.ERROR,
                                                    "NIC was not found. (TargetHost:{0}/Volume:{1}/HostAddress:{2}/Location:{3}/ArrayId:{4})",
                                                    definition.HostName,
                                                    volume.Name,
                                                    iscsiTarget,
                                                    diskRelation.HbaNumber,
                                                    volume.DiskArrayId);
                                failureException = String.Format(ZenvoNor.ActionSequence.Resource.ConnectStorage_Error_CouldNotConnectByNIC,
                                                                  machine.Name);
                                StatusDescriptionWithLevel(this, new MessageEventArgs(failureException,
                                                                                      EventHistoryLevel.CRITICAL,
                                                                                      Progress));
                                ThrowFailOperationException(failureException);
                            }
                            // A data-LUN profile carries no disk type or LUN index; it names the
                            // array, the volume, the NIC location and the remote host.
                            StorageProfile storage = new StorageProfile();
                            storage.TargetGuid = volume.DiskArrayId;
                            storage.Name = volume.Name;
                            storage.Location = location;
                            storage.RemoteHostName = iscsiTarget;
                            storage.Request = ProfileRequest.Enable;
                            machineProfile.StorageProfiles.Add(storage);
                                    
                            Logger(DLevel.INFO,
                                                "StorageProfile(TargetGuid:{0}/RemoteHostName:{1}/Location:{2}/Name:{3}/Request:{4})",
                                                storage.TargetGuid.ToString(),
                                                storage.RemoteHostName,
                                                storage.Location,
                                                storage.Name,
                                                storage.Request.ToString());
                        }
                        else  // System Disk (Root LUN)
                        {
                            // For a system disk, HbaNumber is a comma-separated list of HBA
                            // locations, for example "1,2". An empty value selects every usable
                            // HBA.
                            List<String> filter = new List<String>();
                            if (diskRelation.HbaNumber != "")
                            {
                                filter.AddRange(diskRelation.HbaNumber.Split(','));
                            }
                            bool accessControl = false;
                            // Every selected HBA gets its own profile, whether or not its
                            // controllers reach this volume's array. accessControl only records
                            // whether at least one of them does.
                            foreach (var item in hbas)
                            {
                                if (item.Address != null)
                                {
                                    if (diskRelation.HbaNumber == "" || filter.Contains(item.Location))
                                    {
                                        // The break leaves only this controller loop, so the
                                        // profile below is still added for this HBA.
                                        foreach (DiskController disk in hbaRelation[item.Identifier])
                                        {
                                            if (disk.DiskArrayId.Equals(volume.DiskArrayId) == true)
                                            {
                                                Logger(DLevel.INFO,
                                                                    "Since HBA was found, access control is executed. [{0}/{1}]",
                                                                    machine.Name,
                                                                    item.Location);
                                                accessControl = true;
                                                break;
                                            }
                                        }
                                        // The system-disk profile adds the OS-derived disk type,
                                        // the LUN index from the relation, the volume number and
                                        // the HBA's addresses.
                                        StorageProfile storage = new StorageProfile();
                                        storage.TargetGuid = volume.DiskArrayId;
                                        storage.DiskType = OSType;
                                        storage.IndexId = diskRelation.Lun;
                                        storage.Number = volume.Number;
                                        storage.Name = volume.Name;
                                        storage.Address = item.Address;
                                        storage.ExtendedAddress = item.ExpandedAddress;
                                        storage.Request = ProfileRequest.Enable;
                                        machineProfile.StorageProfiles.Add(storage);
                                        Logger(DLevel.INFO,
                                                                    "StorageProfile(TargetGuid:{0}/DiskType:{1}/IndexId:{2}/Name:{3}/Address:{4}/Request:{5})",
                                                                    storage.TargetGuid.ToString(),
                                                                    storage.DiskType.ToString(),
                                                                    storage.IndexId.ToString(),
                                                                    storage.Name,
                                                                    storage.Address,
                                                                    storage.Request.ToString());
                                    }
                                }
                            }
                            // If no selected HBA has a controller on the volume's disk array, the
                            // call fails with the HBA connection message.
                            if (!accessControl) 
                            {
                                Logger(DLevel.WARN, "Since the HBA has not been set, access control is not possible. [{0}]", machine.Name);
                                failureException = String.Format(ZenvoNor.ActionSequence.Resource.ConnectStorage_Error_CouldNotConnect,
                                                                 machine.Name);
                                StatusDescriptionWithLevel(this, new MessageEventArgs(failureException,
                                                                                      EventHistoryLevel.CRITICAL,
                                                                                      Progress));
                                ThrowFailOperationException(failureException);
                             }
                        }

                        // Add the lock to the storage
                        LockTarget.AddLockTargetId(
                                        volume.DiskArrayId,
                                        ASLockManager.LockAction.ChangeStorageState,
                                        true);

                        // The array lock registered above is only acquired later by Lock(), and
                        // only if at least one profile was built.
                        Logger(DLevel.TRACE,
                                    "AddLockTargetResource(Array:{0}/Volume:{1})",
                                    volume.DiskArrayId,
                                    volume.Name);
                    }
                }

                //I added the check of a strictmode option.
                bool isStrictMode = Utility.IsStrictMode("Storage");
                // Strict mode for storage only adds warnings; nothing in this block throws or
                // changes the profiles.
                Logger(DLevel.INFO,
                    "IsStrictMode = {0}",
                    isStrictMode.ToString());

                if (isStrictMode)
                {

                    // These DAOs come from the still-open transaction, so the reads see the same
                    // transaction as the relation reads above.
                    Dao.Machine dao_machine = trans.GetDao<Dao.Machine>();
                    Dao.DiskArray dao_diskArray = trans.GetDao<Dao.DiskArray>();
                    Dao.Manager dao_manager = trans.GetDao<Dao.Manager>();
                    // The profiles are copied into a list so they can be searched with Find.
                    List<StorageProfile> storageprofiles = new List<StorageProfile>(machineProfile.StorageProfiles);

                    foreach (DiskVolume volume in volumes)
                    {
                        
                        // Shared volumes are expected on several machines, so only unshared ones
                        // are checked.
                        if (volume.SharedFlag == false)
                        {

                            // A volume is checked only if a profile with the same name and disk
                            // array was built. Volumes skipped in BootOnly mode have no profile
                            // and are not checked.
                            StorageProfile storageprofile = storageprofiles.Find(delegate(StorageProfile profile)
                            {
                                return
                                     (volume.Name == profile.Name) &&    //The same thing as the LUN name
                                     (volume.DiskArrayId == profile.TargetGuid);   //LUN in same disk array
                            }
                            );

                            if (storageprofile != null)
                            {
                                //I acquire a disk array, and I investigate a redundancy setup.
                                Model.DiskArray da = dao_diskArray.Read(volume.DiskArrayId);
                                // If the array record is missing, the redundancy test is skipped
                                // and the machine check below still runs.
                                if (da != null)
                                {
                                    bool isRedundancyArray = false;
                                    // A single Redundancy manager is enough to mark the array as
                                    // redundant, and then the volume is skipped.
                                    foreach (var manager in dao_manager.Enumerate(da))
                                    {
                                        if (manager.Type == ManagerType.Redundancy)
                                        {
                                            isRedundancyArray = true;
                                        }
                                    }
                                    //If a disk array is redundancy, I determine a setup which connects one machine with two disk arrays by one-to-one with a Physical View or the applicant (Service Category).
                                    if (isRedundancyArray)
                                    {
                                        continue;
                                    }
                                }
                                // If it has reached to here, the physical network view set up when a redundancy disk array has  not been set up, when partnering the applicant (Service Category) crosswise and setting it up with a disk array etc. will be conceivable. 
                                // I determine that other machines are connected, when   two or more machines are connected with the LUN which is A disk volume, and is not a SharedLUN in that case after all.

                                List<Machine> machines = new List<Machine>(dao_machine.Enumerate(volume));
                                // More than one machine on an unshared volume gives a warning. So
                                // does exactly one machine that is not this one. Zero machines, or
                                // only this machine, give no message.
                                if (machines.Count > 1 ) { 
                                    failureException = String.Format(ZenvoNor.ActionSequence.Resource.UnsharedDiskVolumeOtherMachine, volume.Name);
                                    StatusDescriptionWithLevel(this, new MessageEventArgs(failureException, ZenvoNor.EventHistoryLevel.WARNING, Progress));
                                }
                                else if(machines.Count == 1)
                                {
                                    Guid MachineGuid = machines[0].Identifier;
                                    if (!MachineGuid.Equals(machine.Identifier)) {
                                        failureException = String.Format(ZenvoNor.ActionSequence.Resource.UnsharedDiskVolumeOtherMachine, volume.Name);
                                        StatusDescriptionWithLevel(this, new MessageEventArgs(failureException, ZenvoNor.EventHistoryLevel.WARNING, Progress));
                                    }
                                }

                            }
                        }
                    }
                }
                
            }
            // No profiles can mean, for example, BootOnly mode with only boot-device volumes. That
            // case ends normally without locking or calling the provider.
            if (machineProfile.StorageProfiles.Count <= 0)
            {
                Logger(DLevel.INFO, "Since DiskVolume about the specified server definition does not exist, " +
                                    "a normal end is carried out.");
                return;
            }
            // Lock acquires the machine lock from the constructor and every array lock added in
            // the volume loop before any provider call.
            Lock();

            // Get operation.
            IOperation[] operations = null;

            try
            {
                // Exceptions from building the operations are logged by type and message, then
                // rethrown unchanged.
                operations = OperationFactory.ConfigureStorage(machineProfile);
            }
            catch (Exception ex)
            {
                Logger(DLevel.ERROR, ex.GetType().Name);
                Logger(DLevel.ERROR, ex.Message);

                throw;
            }

            // An empty or null operation list means no provider supports storage configuration for
            // this profile.
            if ((operations == null) || (operations.Length == 0))
            {
                ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.ConnectStorageToMachine_NotSupport);
            }

            // Execute operation.
            try
            {
                // The operations run one after another through one ProviderOperation. The first
                // exception stops the rest and is logged, then rethrown.
                ProviderOperation po = new ProviderOperation(this);
                foreach (var o in operations)
                {
                    po.InvokeOperation(o);
                }
            }
            catch (Exception ex)
            {
                Logger(DLevel.ERROR, ex.GetType().Name);
                Logger(DLevel.ERROR, ex.Message);

                throw;
            }
        }

        /// <summary>
        /// Acquires the operation state of OS from a machine.
        /// </summary>
        /// <param name="machine">Target machine</param>
        /// <returns>True(off)/False(on)</returns>
        public static bool IsOperatingSysytemsStatusOff(Machine machine)
        {
            // Acquire operation of Operating System Status.
            IGetOperatingSystemStatus[] operations = OperationFactory.GetOperatingSystemStatus(machine);
            // With no status operation available, false is returned, so Invoke treats the OS as
            // running and sets IsReboot to true.
            if ((operations == null) || (operations.Length == 0))
            {
                string msg = string.Format(ZenvoNor.ActionSequence.Resource.Part_NotSupportedException, "GetOperatingSystemStatus", "-");
                ZenvoNor.ActionSequence.PartsLog.Logger(DLevel.DEBUG, msg);
                return false;
            }

            // Execute operation.
            foreach (IGetOperatingSystemStatus ope in operations)
            {
                // The operations are tried in order. The first one that completes with no
                // exception decides the answer, and the rest are not run.
                try
                {
                    ope.Invoke();
                    ope.WaitAsync();

                    // Only status Operational yields false; every other completed status yields
                    // true, meaning the OS counts as off.
                    if ((ope.Completed == true) && (ope.Exception == null))
                    {
                        // The result is false only when the reported status is Operational.
                        return ((ope.OperatingSystemStatus == OperatingSystemStatus.Operational) ? false : true);
                    }

                    // Log
                    if (ope.Exception != null)
                    {
                        ZenvoNor.ActionSequence.PartsLog.Logger(DLevel.DEBUG, ope.Exception.GetType().Name);
                        ZenvoNor.ActionSequence.PartsLog.Logger(DLevel.DEBUG, ope.Exception.Message);
                    }
                }
                catch (Exception e)
                {
                    // An exception from one operation is logged at debug level and swallowed, so
                    // the next operation is still tried.
                    ZenvoNor.ActionSequence.PartsLog.Logger(DLevel.DEBUG, e.GetType().Name);
                    ZenvoNor.ActionSequence.PartsLog.Logger(DLevel.DEBUG, e.Message);
                    if (e.StackTrace != null)
                    {
                        ZenvoNor.ActionSequence.PartsLog.Logger(DLevel.DEBUG, e.StackTrace);
                    }
                }
            }

            // When every operation fails or none completes, the result is false, the same answer
            // as a running OS.
            return false;
        }

        #endregion
    }
}

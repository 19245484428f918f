/*
 * Removes a physical machine's storage connections. It reads the machine's server definition, host
 * OS profile and disk volumes from the configuration database, then finds each volume's LUN
 * relation and turns it into Remove storage profiles: one per NAS volume, keyed by source IP, and
 * one per eligible HBA for any other volume. All profiles go into one MachineProfile, which
 * OperationFactory.ConfigureStorage turns into operations that a single ProviderOperation runs in
 * order. The machine key is write-locked from the constructor, and each volume's disk array is
 * added as a lock target inside the loop, so Lock() is called only after the loop. Virtual
 * machines, and server definitions without volumes, end after a log entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor;
using ZenvoNor.ActionSequence;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    using LogicalServerType = ZenvoNor.MachineType;
    /// <summary>
    /// Define a class used to disconnect the storage to Machine.
    /// </summary>
    public class DisconnectStorageFromMachine : PartBase
    {
        // Machine model
        private const string MACHINE = "Machine";

        /// <summary>
        /// Initialize the instance.
        /// </summary>
        public DisconnectStorageFromMachine()
        {
            // Set the parts descript.
            PartsDescription = Resource.DisconnectStorageFromMachine_PartsDescription;

            // Set the parameter
            ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));

            //set lock target key
            this.LockTarget.AddLockTargetKey(MACHINE, LockAction.Write, true);
        }

        /// <summary>
        /// Entry point of starting this operation.
        /// </summary>
        /// <exception cref="System.ArgumentException">
        /// 1. The type of parameter is different which is described in "Input parameters" section.
        /// 2. A necessary parameter is not input.
        /// </exception>
        /// <exception cref="ZenvoNor.ActionSequence.CancelException">
        /// Cancel request is received from event dispatcher.
        /// </exception>
        public override void Invoke()
        {
            // The parameter is cast with as, so a value of another type becomes null here and is
            // rejected by the throw below.
            var machine = (this.PartsParams[MACHINE]) as Machine;
            if (machine == null)
            {
                this.ThrowArgumentNullException(MACHINE);
            }

            // Type is tested as a bit flag, so any machine whose type includes the VirtualMachine
            // bit returns here, even when other bits are also set.
            if ((machine.Type & LogicalServerType.VirtualMachine) > 0)
            {
                // If specify virtual machine, a normal end shall be made.
                this.Logger(DLevel.INFORMATIONAL, "Since the machine type is VirtualMachine, a normal end is carried out.");
                return;
            }

            // The host profile, disk volumes, IP address definitions and LUN relations below are
            // all looked up through this server definition, so a missing one is reported as a
            // missing Machine argument.
            var serverDef = ZenvoNor.DataAccess.ServerDefinition.Read(machine);
            if (serverDef == null)
            {
                this.ThrowArgumentNullException(MACHINE);
            }
            this.Logger(DLevel.TRACE, "ServerDefinition(HostName:{0}/Guid:{1})", serverDef.HostName, serverDef.Identifier.ToString());

            CustomProfile hostProfile = null;
            // Each read opens its own transaction and disposes it as soon as the result is taken
            // out, so no transaction stays open across the later provider calls.
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                var dao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.CustomProfile>();
                hostProfile = dao.GetCustomProfile(serverDef);
            }

            // The OS setting is required because its OperatingSystemType decides the DiskType put
            // on every non-NAS storage profile.
            if (hostProfile == null || hostProfile.OsCustomSetting == null)
            {
                this.ThrowArgumentNullException("HostProfile");
            }

            DiskType diskType = DiskType.NotSet;

            // Only the OS types listed map to a disk type. For example, OracleSolaris11_3 gives
            // SolarisSlice, RedHatLinux6Dot4 gives MbrPartition, and any other OS leaves NotSet,
            // which is still copied into the profiles. NAS profiles never carry this value.
            switch (hostProfile.OsCustomSetting.OperatingSystemType)
            {
                case OperatingSystemType.OracleSolaris10:
                case OperatingSystemType.OracleSolaris11:
                case OperatingSystemType.OracleSolaris11_3:
                    diskType = DiskType.SolarisSlice;
                    break;
                case OperatingSystemType.Linux:
                case OperatingSystemType.RedHatLinux6Dot4:
                    diskType = DiskType.MbrPartition;
                    break;
                default:
                    diskType = DiskType.NotSet;
                    break;
            }

            List<DiskVolumeDetail> diskVolumes = new List<DiskVolumeDetail>();
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                var dao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolumeDetail>();
                // AddRange copies the enumerated volumes into the list inside the using block, so
                // the loop below can run after the transaction is disposed.
                diskVolumes.AddRange(dao.EnumerateAll(serverDef));
            }

            // If there is not a volume, a normal end shall be made.
            if (diskVolumes.Count <= 0)
            {
                this.Logger(DLevel.INFORMATIONAL, "Since DiskArray about the specified server definition does not exist, a normal end is carried out.");
                return;
            }

            // Volumes are split by type: NAS volumes count as iSCSI and every other type counts as
            // FC. For example, two NAS volumes and one other give iSCSIServerCount 2 and
            // fcServerCount 1. These counts only decide which of the log messages below are
            // written.
            int fcServerCount = 0;
            int iSCSIServerCount = 0;
            foreach (DiskVolume volume in diskVolumes)
            {
                if (volume.Type == DiskVolumeType.Nas)
                {
                    iSCSIServerCount++;
                }
                else
                {
                    fcServerCount++;
                }
            }

            {
                // Obtain all HBA.
                List<ZenvoNor.Model.Parts> hbas = new List<ZenvoNor.Model.Parts>();
                {
                    // Maps each kept HBA's Identifier to its disk controllers, so the volume loop
                    // can look them up without another query. Every HBA in hbas has exactly one
                    // entry here, so the indexer used later always finds its key.
                    Dictionary<Guid, DiskControllerCollection> diskControllerCollections = new Dictionary<Guid, DiskControllerCollection>();
                    foreach (ZenvoNor.Model.Parts hba in ZenvoNor.DataAccess.Parts.Enumerate(machine, PartsType.Hba))
                    {
                        // HBAs without an address are skipped, since the address becomes the
                        // Address of each FC storage profile.
                        if (string.IsNullOrEmpty(hba.Address))
                        {
                            continue;
                        }

                        DiskControllerCollection controllerCollection = ZenvoNor.DataAccess.DiskController.Enumerate(hba);
                        // An HBA is kept only when at least one disk controller is related to it;
                        // the others cannot lead to any disk array.
                        if (controllerCollection.Count > 0)
                        {
                            hbas.Add(hba);
                            diskControllerCollections.Add(hba.Identifier, controllerCollection);
                        }
                        else
                        {
                            this.Logger(DLevel.TRACE, "The hba does not relation to diskarray. (machine:{0}/wwpn:{1})", machine.Name, hba.Address);
                            continue;
                        }
                    }
                    // If HBA does not exist, a normal end shall be made.
                    if (fcServerCount != 0 && hbas.Count <= 0)
                    {
                        // Only a log entry is written here. With no HBAs, FC volumes create no
                        // profiles, and each one is listed in connectErrVolumeList further down.
                        this.Logger(DLevel.INFORMATIONAL, "Since HBA about the specified machine does not exist, a normal end is carried out.");
                    }

                    // Obtain all NIC.
                    List<ZenvoNor.Model.Parts> nics = new List<ZenvoNor.Model.Parts>(ZenvoNor.DataAccess.Parts.Enumerate(machine, PartsType.Nic));
                    // If nic does not exist, a normal end shall be made.
                    if (iSCSIServerCount != 0 && nics.Count <= 0)
                    {
                        // Only a log entry is written here; NAS profiles are built from IP address
                        // definitions, not from this NIC list.
                        this.Logger(DLevel.INFORMATIONAL, "Since NIC about the specified machine does not exist, a normal end is carried out.");
                    }

                    // The IP address definitions of the server definition are read once and then
                    // searched for each NAS volume by NIC number and index.
                    List<IpAddressDefinition> ipAddress = new List<IpAddressDefinition>(ZenvoNor.DataAccess.IPAddressDefinition.Enumerate(serverDef));

                    // Create a raw disk group and storage unit operator.
                    MachineProfile mProfile = new MachineProfile();
                    mProfile.ComputerSystemProfile = new ComputerSystemProfile();
                    // The only field set on the computer system profile is the TargetID extended
                    // parameter, which holds the machine Identifier as a string. The storage
                    // profiles are added to mProfile in the loop below.
                    mProfile.ComputerSystemProfile.ExtendedParameters["TargetID"] = machine.Identifier.ToString();

                    // Collects the names of volumes that could not be matched to a source IP or to
                    // a reachable disk array. They are reported together as one warning after the
                    // loop and do not stop the disconnection of the other volumes.
                    List<string> connectErrVolumeList = new List<string>();
                    using (Transaction trans = Cmdb.Default.GetTransaction())
                    {
                        var dao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.LogicalDiskRelation>();
                        foreach (DiskVolumeDetail volume in diskVolumes)
                        {
                            LogicalDiskRelation logicalDisk = null;
                            // Source decides which ID the LUN relation is stored under: the server
                            // definition itself for AutoPoolTemplate, its running group for
                            // RunningModelGroup and its owner group for OwnerModelGroup. Any other
                            // source leaves logicalDisk null.
                            if (volume.Source == ProfileSource.AutoPoolTemplate)
                            {
                                // Read Lun Node based on volume Id.
                                logicalDisk = dao.ReadByDiskVolume(serverDef.Identifier, volume.Identifier);
                            }
                            else if (volume.Source == ProfileSource.RunningModelGroup)
                            {
                                // Read Lun Node based on volume Id.
                                logicalDisk = dao.ReadByDiskVolume(serverDef.RunningGroupId, volume.Identifier);
                            }
                            else if (volume.Source == ProfileSource.OwnerModelGroup)
                            {
                                // Read Lun Node based on volume Id.
                                logicalDisk = dao.ReadByDiskVolume(serverDef.OwnerGroupId, volume.Identifier);
                            }

                            // A volume with no LUN relation is skipped with a warning. It gets no
                            // profile, is not added to connectErrVolumeList, and its disk array is
                            // not added as a lock target.
                            if (logicalDisk == null)
                            {
                                this.Logger(DLevel.WARNING, "LUN relation was not found. (TargetHost:{0}/Volume:{1}/ArrayId:{2})", serverDef.HostName, volume.Name, volume.DiskArrayId);
                                continue;
                            }

                            if (volume.Type == DiskVolumeType.Nas)
                            {
                                string enableSourceIpAddr = "";
                                string ipAddrLocation = "";
                                // An empty HbaNumber on a NAS volume selects no specific NIC, so
                                // the host name becomes the remote host and the location is fixed
                                // to "1".
                                if (string.IsNullOrEmpty(logicalDisk.HbaNumber))
                                {
                                    // Enable all IP Address.
                                    enableSourceIpAddr = serverDef.HostName;
                                    ipAddrLocation = "1";
                                }
                                else
                                {
                                    // Otherwise HbaNumber holds the NIC as "number/index". For
                                    // example, "2/0" matches the IP definition whose NicNumber is
                                    // 2 and NicIndex is 0, with both compared as strings.
                                    string[] nicInfo = logicalDisk.HbaNumber.Split('/');

                                    var foundIp = ipAddress.Find((ip) => (ip.NicNumber.ToString() == nicInfo[0] && ip.NicIndex.ToString() == nicInfo[1]));

                                    // With no matching IP the volume is listed as an error and
                                    // skipped, so neither a profile nor a lock target is added for
                                    // it.
                                    if (foundIp == null)
                                    {
                                        this.Logger(DLevel.WARNING, "Export IP address was not found. (TargetHost:{0}/Volume:{1}/Location:{2}/ArrayId:{3})", serverDef.HostName, volume.Name, logicalDisk.HbaNumber, volume.DiskArrayId);
                                        connectErrVolumeList.Add(volume.Name);
                                        
                                        continue;
                                    }
                                    // The found IP becomes the profile's RemoteHostName, and its
                                    // NIC number becomes its Location.
                                    enableSourceIpAddr = foundIp.IpAddress.ToString();
                                    ipAddrLocation = foundIp.NicNumber.ToString();
                                }

                                // A NAS profile carries no DiskType, LUN or HBA address; it names
                                // the export by array, volume name, location and remote host.
                                StorageProfile stgProfile = new StorageProfile();

                                stgProfile.TargetGuid = volume.DiskArrayId;
                                stgProfile.Name = volume.Name;
                                stgProfile.Location = ipAddrLocation;
                                stgProfile.RemoteHostName = enableSourceIpAddr;
                                stgProfile.Request = ProfileRequest.Remove;

                                mProfile.StorageProfiles.Add(stgProfile);
                                this.Logger(DLevel.WARNING, "StorageProfile(TargetGuid:{0}/RemoteHostName:{1}/Location:{2}/Name:{3}/Request:{4})",
                                          stgProfile.TargetGuid.ToString(), stgProfile.RemoteHostName, stgProfile.Location, stgProfile.Name, (stgProfile.Request).ToString());
                            }
                            else
                            {
                                List<string> enableIdWwpn = new List<string>();
                                // For other volumes, HbaNumber is a comma-separated list of HBA
                                // locations; for example, "1,2" gives ["1","2"]. An empty string
                                // leaves the list empty, and then every kept HBA is used.
                                if (logicalDisk.HbaNumber != "")
                                {
                                    enableIdWwpn.AddRange(logicalDisk.HbaNumber.Split(','));
                                }

                                bool isExist = false;
                                foreach (ZenvoNor.Model.Parts hba in hbas)
                                {
                                    if (hba.Address == null)
                                    {
                                        continue;
                                    }

                                    if (!string.IsNullOrEmpty(logicalDisk.HbaNumber))
                                    {
                                        // When a list is given, only HBAs whose Location appears
                                        // in it get a profile.
                                        if (!enableIdWwpn.Contains(hba.Location))
                                        {
                                            continue;
                                        }
                                    }

                                    // isExist becomes true once any eligible HBA has a controller
                                    // on the volume's disk array, and then stays true for the rest
                                    // of this volume. The break only leaves this controller loop.
                                    foreach (DiskController diskController in diskControllerCollections[hba.Identifier])
                                    {
                                        if (diskController.DiskArrayId.Equals(volume.DiskArrayId))
                                        {
                                            isExist = true;
                                            break;
                                        }
                                    }

                                    // A profile is added for each eligible HBA whether or not that
                                    // HBA's own controllers reached the array. The LUN from the
                                    // relation becomes IndexId, and the HBA's address and expanded
                                    // address are copied in.
                                    StorageProfile stgProfile = new StorageProfile();

                                    stgProfile.TargetGuid = volume.DiskArrayId;
                                    stgProfile.DiskType = diskType;
                                    stgProfile.IndexId = logicalDisk.Lun;
                                    stgProfile.Number = volume.Number;
                                    stgProfile.Name = volume.Name;
                                    stgProfile.Address = hba.Address;
                                    stgProfile.ExtendedAddress = hba.ExpandedAddress;
                                    stgProfile.Request = ProfileRequest.Remove;

                                    mProfile.StorageProfiles.Add(stgProfile);
                                    this.Logger(DLevel.WARNING, "StorageProfile(TargetGuid:{0}/DiskType:{1}/IndexId:{2}/Name:{3}/Address:{4}/Request:{5})",
                                              stgProfile.TargetGuid.ToString(), (stgProfile.DiskType).ToString(), (stgProfile.IndexId).ToString(), stgProfile.Name, stgProfile.Address, (stgProfile.Request).ToString());
                                }

                                // The volume is reported only when no eligible HBA reached its
                                // array. For example, with no eligible HBAs at all, isExist stays
                                // false and the volume is listed.
                                if (!isExist)
                                {
                                    connectErrVolumeList.Add(volume.Name);
                                }
                            }
                            // Every volume that reaches this point, NAS or not, adds its disk
                            // array as a ChangeState lock target. An array shared by several
                            // volumes is added once per volume.
                            LockTarget.AddLockTargetId(volume.DiskArrayId, LockAction.ChangeState, true);
                            this.Logger(DLevel.TRACE, "AddLockTargetResource(Array:{0}/Volume:{1})", volume.DiskArrayId, volume.Name);
                        }
                    }

                    // All unmatched volumes are joined into one warning, for example "vol1, vol2",
                    // formatted with the machine name and sent with level -1 and the current
                    // progress.
                    if (connectErrVolumeList.Count > 0)
                    {
                        String warningVolume = String.Join(", ", connectErrVolumeList);
                        this.StatusDescriptionWithLevel(this,
                            new ZenvoNor.MessageEventArgs(
                                String.Format(
                                Resource.ConnectStorage_Warning_CouldNotConnect,
                                machine.Name,
                                warningVolume),
                            (EventHistoryLevel)(-1),
                            this.Progress));
                    }
                    // Lock.
                    this.Lock();
                    // Generate the controller that depends on OS and execute an operation.
                    IOperation[] operations = null;
                    // Any exception raised inside this try is caught below, including the
                    // not-supported exception thrown when the factory returns no operations. It is
                    // logged and reported as a status message, and Invoke then returns normally.
                    try
                    {
                        // The factory builds the OS-dependent operations from the combined
                        // MachineProfile. They run one after another through one
                        // ProviderOperation, and an exception from one of them stops the rest.
                        operations = OperationFactory.ConfigureStorage(mProfile);
                        if (operations == null || operations.Length == 0)
                        {
                            this.ThrowNotSupportedException(Resource.DisconnectStorageFromMachine_NotSupport);
                        }
                        var operator1 = new ProviderOperation(this);
                        foreach (IOperation operation in operations)
                        {
                            operator1.InvokeOperation(operation);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.Logger(DLevel.ERROR, ex.GetType().Name);
                        this.Logger(DLevel.ERROR, ex.Message);
                        this.StatusDescriptionWithLevel(this, new ZenvoNor.MessageEventArgs(ex.Message, (EventHistoryLevel)(-1), this.Progress));
                    }
                }
            }
        }
    }
}

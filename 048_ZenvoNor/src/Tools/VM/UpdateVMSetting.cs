/*
 * Turns one update-vmproperty command line into a single MachineProfile change request and sends
 * it through the server proxy. ParseParams runs first and fills the shared fields. It resolves the
 * path to a tree node, then reads each option into the profile field, querying the machine's
 * current configuration where an option edits existing devices. Most errors set
 * ParameterCheckErrorString and return false, while some throw ArgumentException. Invoke then
 * reads the same fields: it merges band-control policies into the network profiles and applies the
 * profile either to the one virtual machine the path names or to every managed virtual machine
 * under a host, datacenter, rack or user-setting group. Helper methods turn the disk, network,
 * optical-drive and custom-property arguments into StorageProfile, NetworkProfile and
 * CustomProperty lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.VM
{
    using CustomProperty = ZenvoNor.Model.CustomProperty;
    using DatastoreFile = ZenvoNor.Model.DatastoreFile;
    using DiskPartition = ZenvoNor.Model.DiskPartition;
    using Machine = ZenvoNor.Model.Machine;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// Command support.
    /// </summary>
    [CommandAttribute("update vmproperty", Help = "COMMANDUpdateVMProperty", Description = "TargetUpdateVMProperty")]
    [CommandAttribute("vmproperty", Alias = "update vmproperty")]
    [CommandConstantsAttribute(MinParamNumber = 2, MaxParamNumber = -1, PollingInterval = 3000,
        Options = new string[] { "-name", "-cost", "-cpu", "-mem", "-disk", "-sysdisk", "-vnet", 
                                    "-extdisk", "-systemdisk", "-opticaldrive", "-bandcontrol", 
                                    "-property" })]
    class UpdateVMSetting : CommandBase
    {
        #region Parameter

        // Parameter key string 
        private const string keyName = "-name";
        private const string keyCost = "-cost";
        private const string keyCpu = "-cpu";
        private const string keyMem = "-mem";

        // -disk and -sysdisk are accepted as alternative spellings of -extdisk and -systemdisk;
        // ParseParams refuses a command that gives both spellings of the same option.
        private const string keyExtDiskOld = "-disk";
        private const string keySystemDiskOld = "-sysdisk";
        private const string keyExtDisk = "-extdisk";
        private const string keySystemDisk = "-systemdisk";
        private const string keyVnet = "-vnet";
        private const string keyOpticaldrive = "-opticaldrive";
        private const string keyBandControl = "-bandcontrol";
        private const string keyProperty = "-property";
        
        // Default resource weight
        private const int defaultShare = 1000;

        // Collects every requested change. ParseParams fills its sub-profiles, and Invoke sends it
        // after adding the band-control merge and the computer name, and after clearing the
        // storage list for multi-machine targets.
        private MachineProfile profile = new MachineProfile();
        // Target path from the single positional argument with '/' turned into '\'; it is reused
        // in error messages and in the debug log.
        private string path;   // Select Path
        // Option key actually in use for extended disks. It starts as -extdisk and switches to
        // -disk when that spelling is given, so GetDiskParameter's key comparisons and error texts
        // follow the spelling the user typed.
        private string keyDisk = keyExtDisk;
        // Same switch for the system disk: -systemdisk by default, -sysdisk when that spelling is
        // given.
        private string keySysDisk = keySystemDisk;

        // Set from -name only when exactly one value follows; Invoke copies it into the
        // computer-system profile only for a virtual-machine target.
        private string computerName = string.Empty;
        // Stays Guid.Empty unless the path resolves to a node flagged as a virtual machine. The
        // disk, -vnet, -bandcontrol and -property checks refuse to run while it is empty.
        private Guid virtualMachineId = Guid.Empty;
        // Set by GetCpuAndMemoryParameter when a count= pair (CPU) or size= pair (memory) parses;
        // ParseParams refuses -cpu without count and -mem without size.
        private bool isCpuCount = false;
        private bool isMemSize = false;
        // True when -opticaldrive is given with no values; GetDevicePath then removes every
        // existing optical drive instead of pairing ISO names with drives.
        private bool isRemoveDrive = false;
        // Server proxy taken from Context in ParseParams and reused by Invoke and every helper, so
        // ParseParams must run before any of them.
        private UniversalConnectorServerClient proxy;
        // Node found for the path. Its Guid and type flags decide in Invoke whether one machine or
        // a group of machines is updated.
        private TreeNodeItem treeNodeItem;
        // Band-control policies built from -bandcontrol; it stays null when the option is absent,
        // which Invoke uses to skip the network merge.
        private Dictionary<string, List<TrafficShapingPolicy>> policies;


        #endregion


        #region CommandBase Method

        /// <summary>
        /// Parameter check method.
        /// </summary>
        /// <param name="args">Argument list</param>
        /// <returns></returns>
        protected override bool ParseParams(string[] args)
        {
            #region Parameter Check functions
            // Exactly one positional argument, the target path, is accepted; anything else fails
            // before the proxy is touched.
            if (CommandParams.Length != 1)
            {
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                    Resource.ParameterNumberError);
                return false;
            }

            proxy = Context.Instance.Proxy;

            // Normalizes separators: 'Folder/Host/vm01' becomes 'Folder\Host\vm01' before the tree
            // search, so both spellings resolve the same way.
            path = CommandParams[0].Replace('/', '\\');

            int length = 0;
            // Searches the virtual view. The count written to length is checked just below, where
            // more than one match is reported as a duplicate path.
            treeNodeItem = Utility.SearchTargetTreeNodeItem(
                ViewType.VirtualView, path, out length, false);

            // A missing or ambiguous node throws instead of returning false, so this error travels
            // as an exception rather than through ParameterCheckErrorString.
            if (treeNodeItem == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                    Resource.NotFound, "Path", path));
            }
            if (length > 1)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                    Resource.DuplicateSpecify, "Path", path));
            }
            // Only virtual-machine nodes set virtualMachineId. Hosts and groups leave it empty,
            // which limits them to cost, cpu, mem, name and optical-drive changes.
            if ((treeNodeItem.MachineType & MachineType.VirtualMachine)
                == MachineType.VirtualMachine)
            {
                virtualMachineId = treeNodeItem.Guid;
            }

            #region -name

            // -name with zero or several values is passed over without an error and leaves
            // computerName empty.
            if (OptionParamTable.ContainsKey(keyName) &&
                OptionParamTable[keyName].Length == 1)
            {
                computerName = OptionParamTable[keyName][0];
            }

            #endregion -name

            #region -cost

            int cost;
            // -cost must be a single integer from 0 to 1000. For example '-cost 1001' or '-cost
            // abc' fails, while '-cost 500' creates the computer-system profile with a Modify
            // request.
            if (OptionParamTable.ContainsKey(keyCost) &&
                OptionParamTable[keyCost].Length == 1)
            {
                if (!int.TryParse(OptionParamTable[keyCost][0], out cost) ||
                    cost < 0 || cost > 1000)
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                        Resource.IllegalValueError, "Cost",
                        OptionParamTable[keyCost][0]);
                    return false;
                }

                profile.ComputerSystemProfile = new ComputerSystemProfile();
                profile.ComputerSystemProfile.Cost = cost;
                profile.ComputerSystemProfile.Request = ProfileRequest.Modify;
            }

            #endregion

            #region -cpu

            // A fresh CPU profile starts with weight 1000, the same value as share=n, so an
            // omitted share still sends a defined weight. GetParameter then overwrites fields pair
            // by pair.
            if (OptionParamTable.ContainsKey(keyCpu) &&
                OptionParamTable[keyCpu].Length > 0)
            {
                profile.CpuProfile = new ResourceAllocationBase();
                profile.CpuProfile.Weight = defaultShare;

                if (!GetParameter(OptionParamTable[keyCpu], keyCpu, profile.CpuProfile))
                {
                    return false;
                }

                // count= is mandatory even when only share, limit or reservation is being changed.
                if (!isCpuCount)
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
               Resource.NotOmissible, "cpu count");
                    return false;
                }
            }

            #endregion

            #region -mem

            // Memory mirrors CPU: the default weight is 1000, and size= must be among the pairs.
            if (OptionParamTable.ContainsKey(keyMem) &&
                OptionParamTable[keyMem].Length > 0)
            {
                profile.MemoryProfile = new ResourceAllocationBase();
                profile.MemoryProfile.Weight = defaultShare;

                if (!GetParameter(OptionParamTable[keyMem], keyMem, profile.MemoryProfile))
                {
                    return false;
                }

                if (!isMemSize)
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                       Resource.NotOmissible, "memory size");
                    return false;
                }
            }

            #endregion

            #region -disk -sysdisk

            // When an old spelling is used, the matching key field is switched so the later
            // lookups find the values; giving both spellings is refused.
            if (OptionParamTable.ContainsKey(keySystemDiskOld))
            {
                if (OptionParamTable.ContainsKey(keySystemDisk))
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                       Resource.NotSpecify, keySystemDiskOld);
                    return false;
                }
                keySysDisk = keySystemDiskOld;
            }
            if (OptionParamTable.ContainsKey(keyExtDiskOld))
            {
                if (OptionParamTable.ContainsKey(keyExtDisk))
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                       Resource.NotSpecify, keyExtDiskOld);
                    return false;
                }
                keyDisk = keyExtDiskOld;
            }

            //  Disk or SystemDisk set parameter check
            if ((OptionParamTable.ContainsKey(keyDisk) || OptionParamTable.ContainsKey(keySysDisk)))
            {
                // Disk options edit one machine's existing storage, so they are refused when the
                // path names a host or group.
                if (virtualMachineId == Guid.Empty)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                             Resource.InvalidValueError, "Parameter", keyDisk + " or " + keySysDisk);
                    return false;
                }
            }

            #endregion

                // Disk parameter check
            List<StorageProfile> results = new List<StorageProfile>();
            StorageProfile[] diskStorageProfileArray;
            NetworkProfile[] networkProfileArray;
            List<string> isoList;
            List<StorageProfile> discStorageProfileList;

            #region -disk
            // GetDiskParameter returns the machine's whole extended-disk list with the requested
            // operations applied, or null after setting the error text.
            if (OptionParamTable.ContainsKey(keyDisk) && OptionParamTable[keyDisk].Length > 0)
            {
                //  Disk disk parameter check
                diskStorageProfileArray = this.GetDiskParameter(keyDisk, OptionParamTable[keyDisk], virtualMachineId);
                if (diskStorageProfileArray == null)
                {
                    return false;
                }
                results.AddRange(diskStorageProfileArray);
            }
            #endregion -disk

            #region -sysdisk

            if (OptionParamTable.ContainsKey(keySysDisk) && OptionParamTable[keySysDisk].Length > 0)
            {
                // -sysdisk

                List<string> paramList = new List<string>();
                // Operation words are refused for the system disk: '-sysdisk size=40,add' fails on
                // 'add'. The comparison is case-insensitive and whole-token, so key=value tokens
                // pass through unchanged.
                foreach (string item in OptionParamTable[keySysDisk])
                {
                    if (item.ToLower() == "add" || item.ToLower() == "delete"
                        || item.ToLower() == "disconnect" || item.ToLower() == "connect")
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.InvalidValueError, "Parameter", keySysDisk + " " + item);
                        return false;
                    }
                    paramList.Add(item);
                }

                // A trailing 'modify' token gives GetDiskParameter the bare operation word it
                // searches for. Since the other words were refused above, modify is the only
                // operation the system disk can receive.
                paramList.Add("modify");

                //  Disk sysdisk parameter check
                diskStorageProfileArray = this.GetDiskParameter(keySysDisk, paramList.ToArray(), virtualMachineId);
                if (diskStorageProfileArray == null)
                {
                    return false;
                }

                //  storageProfile add
                results.AddRange(diskStorageProfileArray);
            }

            #endregion

            #region -vnet

            //  Network network parameter check
            if (OptionParamTable.ContainsKey(keyVnet))
            {
                //  NetworkProfile check
                if (virtualMachineId == Guid.Empty)
                {
                    // Only Machine can be specified with this option.
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                             Resource.InvalidValueError, "Parameter", keyVnet);
                    return false;
                }
                // GetNetworkParameter returns the full adapter list with requests set. Both null
                // and an empty array count as failure here.
                networkProfileArray = this.GetNetworkParameter(OptionParamTable[keyVnet], virtualMachineId);
                if (networkProfileArray == null || networkProfileArray.Length == 0)
                {
                    return false;
                }
                profile.NetworkProfiles.SetItems(networkProfileArray);
            }
            #endregion

            #region -opticaldrive

            //  Disk opticaldrive parameter check
            if (OptionParamTable.ContainsKey(keyOpticaldrive))
            {
                // -opticaldrive without values means remove all optical drives. With values, each
                // one is an ISO file name that must exist on the host.
                if (OptionParamTable[keyOpticaldrive].Length == 0)
                {
                    isRemoveDrive = true;
                }
                isoList = new List<string>();
                // CheckISOFile throws ArgumentException when a name is unknown, so the loop needs
                // no result check and stops at the first bad name.
                foreach (string param in OptionParamTable[keyOpticaldrive])
                {
                    // CheckISOFile
                    this.CheckISOFile(param);
                    isoList.Add(param);
                }
                //  Device-path matching
                discStorageProfileList = this.GetDevicePath(isoList);
                // GetDevicePath pairs the ISO names with the machine's current drives in order and
                // returns Modify, Add or Remove profiles, which join the disk profiles in results.
                results.AddRange(discStorageProfileList);
            }
            #endregion

            // All storage changes are stored in one SetItems call after the extended-disk,
            // system-disk and optical-drive options have added to results; an empty array is
            // stored when none of them was given.
            profile.StorageProfiles.SetItems(results.ToArray());

            #region -band

            if (OptionParamTable.ContainsKey(keyBandControl))
            {
                if (virtualMachineId == Guid.Empty)
                {
                    // Only Machine can be specified with this option.
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                             Resource.InvalidValueError, "Parameter", keyBandControl);
                    return false;
                }
                // Parses the comma-separated band-control values into policies keyed by string. A
                // null or empty result makes ParseParams return false without writing a message of
                // its own here.
                this.policies = Utility.BuildBandControl(keyBandControl, this,
                    OptionParamTable[keyBandControl], ',');
                if (this.policies == null || this.policies.Count == 0)
                {
                    return false;
                }
            }

            #endregion

            #region -property

            if (OptionParamTable.ContainsKey(keyProperty))
            {
                if (virtualMachineId == Guid.Empty)
                {
                    // Only Machine can be specified with this option.
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                             Resource.InvalidValueError, "Parameter", keyProperty);
                    return false;
                }
                // GetPropertyParameter rebuilds the machine's complete custom-property list with
                // the requested edits and stores it in the profile.
                if (!GetPropertyParameter(OptionParamTable[keyProperty]))
                {
                    return false;
                }
            }
            #endregion
            #endregion
            // Reaching this point means every given option parsed; Invoke relies on the fields
            // filled above.
            return true;
        }

        /// <summary>
        /// Command invoking.
        /// </summary>
        /// <returns>Information table description</returns>
        protected override String Invoke()
        {
            // Filled only for host and group targets; a virtual-machine target returns before this
            // collection is read.
            MachineDetailCollection machineDetailCollection = new MachineDetailCollection();

            #region bandcontrol network profile

            // Band control needs adapters to attach its policies to. When -vnet produced none, the
            // machine's current network profiles are fetched, so the merge works on the existing
            // NICs.
            if (virtualMachineId != Guid.Empty && policies != null)
            {
                if (profile.NetworkProfiles == null || profile.NetworkProfiles.Count == 0)
                {
                    profile.NetworkProfiles.SetItems(proxy.GetMachineProfile(ElementType.Machine,
                        virtualMachineId, Guid.Empty).NetworkProfiles);
                }

                // The adapters are merged in place (the model's list has no public setter).
                if (Utility.MergeNeworkProfile(keyBandControl, this,
                    profile.NetworkProfiles, policies) == null)
                {
                    // The merge reports failure by returning null. The message left in
                    // ParameterCheckErrorString is rethrown as an ArgumentException because Invoke
                    // has no boolean error path.
                    throw new ArgumentException(ParameterCheckErrorString);
                }
            }

            #endregion bandcontrol network profile

            // A virtual-machine target gets the profile directly, without the managed-status
            // filter that is applied to group members below.
            if ((treeNodeItem.MachineType & MachineType.VirtualMachine)
                == MachineType.VirtualMachine)
            {
                // -name is applied only here, so for hosts and groups a given name has no effect.
                // If -cost already created the computer-system profile, the name is added to that
                // same profile.
                if (!String.IsNullOrEmpty(computerName))
                {
                    if (profile.ComputerSystemProfile == null)
                    {
                        profile.ComputerSystemProfile  = new ComputerSystemProfile();
                    }
                    profile.ComputerSystemProfile.Name = computerName;
                    profile.ComputerSystemProfile.Request = ProfileRequest.Modify;
                }

                // Logged right before the request, so the log shows the final profile including
                // the merged band control and the name.
                PrintDebugLog();

                return proxy.ChangeMachineConfiguration(
                    new Guid[] { treeNodeItem.Guid }, profile);
            }
            else if ((treeNodeItem.MachineType & MachineType.VMServer)
                == MachineType.VMServer)
            {
                Logger.DebugLogging(string.Format(CultureInfo.CurrentCulture,
                    " * VMServer : {0}, type : {1}",
                treeNodeItem.Name, treeNodeItem.MachineType));

                // A host target collects the machine details the proxy lists for that host; the
                // filter below keeps only managed virtual machines.
                machineDetailCollection = proxy.EnumerateMachineDetailByVMServerMachineId(
                    treeNodeItem.Guid);
            }
            else if (treeNodeItem.PhysicalGroupType == PhysicalGroupType.Datacenter)
            {
                // RackGroup
                Logger.DebugLogging(string.Format(CultureInfo.CurrentCulture,
                " * Datacenter : {0}, type : {1}",
                treeNodeItem.Name, treeNodeItem.PhysicalGroupType));

                // A datacenter is expanded in two steps: list the machines in the group, then list
                // the machines under each of them as a host, appending all results to one
                // collection.
                foreach (MachineDetail machineDetail
                    in proxy.EnumerateMachineDetailByPhysicalGroupId(treeNodeItem.Guid))
                {
                    machineDetailCollection.AddRange(
                        proxy.EnumerateMachineDetailByVMServerMachineId(
                        machineDetail.Machine.Identifier));

                }
            }
            else if (treeNodeItem.PhysicalGroupType == PhysicalGroupType.Rack
                || treeNodeItem.PhysicalGroupType == PhysicalGroupType.UserSetting)
            {
                Logger.DebugLogging(string.Format(CultureInfo.CurrentCulture,
                " * Resource : {0}, type : {1}", treeNodeItem.Name,
                treeNodeItem.PhysicalGroupType));

                //  Rack, UserSetting
                machineDetailCollection = proxy.EnumerateMachineDetailByPhysicalGroupId(
                       treeNodeItem.Guid);
            }
            else
            {
                // Any other node type cannot be updated and is reported as a path that was not
                // found.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                    Resource.NotFound, "Path", path));
            }

            #region get virtual machine id

            List<Guid> virtualMachineIds = new List<Guid>();

            foreach (MachineDetail machineDetail in machineDetailCollection)
            {
                Logger.DebugLogging(string.Format(CultureInfo.CurrentCulture,
                " * Machine : {0}, type : {1}", machineDetail.Machine.Name,
                machineDetail.Machine.Type));

                // Only members flagged as virtual machines and in Managed status are updated. For
                // example, a host listing two managed VMs and one unmanaged VM yields two ids.
                if ((machineDetail.Machine.Type & MachineType.VirtualMachine)
                    == MachineType.VirtualMachine &&
                    machineDetail.Machine.ManagedStatus == ManagedStatus.Managed)
                {
                    virtualMachineIds.Add(machineDetail.Machine.Identifier);
                }
            }
            // A group without any managed virtual machine is an error rather than a silent no-op.
            if (virtualMachineIds.Count == 0)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                    Resource.NotFound, "Machine", path));
            }
            // With several machines the storage changes are dropped. The remaining parts of the
            // profile, such as cost, CPU, memory and properties, are still sent to every machine.
            if (virtualMachineIds.Count > 1)
            {
                profile.StorageProfiles.SetItems(null);
            }
            #endregion get virtual machine id

            PrintDebugLog();

            // One call applies the same profile to all collected machine ids and returns the text
            // the command prints.
            return proxy.ChangeMachineConfiguration(virtualMachineIds.ToArray(), profile);
        }

        #endregion CommandBase Method

        /// <summary>
        /// CheckISOFile
        /// </summary>
        /// <param name="FileName"></param>
        private void CheckISOFile(string FileName)
        {

            // Finds the host of the target machine and lists the ISO datastore files it reports
            // through the agent, filtered by that host's element id.
            MachineDetail machine = Context.Instance.Proxy.GetVMServerMachineByVMMachineId(treeNodeItem.Guid);

            DatastoreFile[] isoList = Context.Instance.Proxy.EnumerateISODatastoreFileWithVmAgent(Guid.Empty, Guid.Empty, Guid.Empty, machine.ElementId);

            bool exists = false;
            //  check specified iso file.
            foreach (DatastoreFile iso in isoList)
            {
                // Names must match exactly, including case. An empty name counts as found as soon
                // as the host has at least one ISO file; with no ISO files at all, every name
                // fails, even an empty one.
                if (iso.Name == FileName || String.IsNullOrEmpty(FileName))
                {
                    exists = true;
                    break;
                }
            }
            if (!exists)
            {
                // File is not found.
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                    Resource.NotFound, "ISOFile", FileName));
            }
        }

        /// <summary>
        /// Match StorageProfile
        /// </summary>
        /// <param name="isoList"></param>
        /// <returns></returns>
        private List<StorageProfile> GetDevicePath(List<string> isoList)
        {
            List<StorageProfile> stagedStorageProfile = new List<StorageProfile>();
            // The current configuration is read fresh, so the pairing uses the drives the machine
            // has now.
            MachineProfile machineProfile = proxy.GetMachineProfile(ElementType.Machine, treeNodeItem.Guid, Guid.Empty);
            List<StorageProfile> opticalProfile = new List<StorageProfile>();

            if (machineProfile.StorageProfiles != null)
            {
                foreach (StorageProfile sp in machineProfile.StorageProfiles)
                {
                    // Only optical drives are kept, in the order the server returns them, and that
                    // order decides which drive receives which ISO.
                    if (sp.Type == StorageType.OpticalDrive) opticalProfile.Add(sp);
                }
            }

            // Remove-all mode leaves isoList empty and emits one Remove per existing drive; a
            // machine without drives yields an empty list.
            if (isRemoveDrive)
            {
                foreach (StorageProfile storageProfile in opticalProfile)
                {
                    stagedStorageProfile.Add(GetRemoveStorageProfile(storageProfile));
                }
                return stagedStorageProfile;
            }
            else
            {
                // With no drives yet, every ISO becomes a new drive.
                if (opticalProfile.Count == 0)
                {
                    foreach (string iso in isoList)
                    {
                        stagedStorageProfile.Add(GetAddStorageProfile(iso));
                    }
                    return stagedStorageProfile;
                }
                else
                {
                    //  Modify
                    int isoIndex = 0;
                    // Drives and ISOs are paired by position. With drives D1, D2 and ISOs a, b, c:
                    // D1 gets a and D2 gets b as Modify requests, then c is added. With drives D1,
                    // D2 and only ISO a: D1 gets a and D2 is removed.
                    foreach (StorageProfile Profile in opticalProfile)
                    {
                        // Stops when the ISOs run out, so any extra drives fall through to the
                        // delete step below.
                        if (isoIndex == isoList.Count) break;
                        stagedStorageProfile.Add(GetModifyStorageProfile(Profile, isoList[isoIndex++]));
                    }
                    // Add
                    if (isoIndex < isoList.Count)
                    {
                        for (int i = isoIndex; i < isoList.Count; i++)
                        {
                            stagedStorageProfile.Add(GetAddStorageProfile(isoList[i]));
                        }
                    }
                    // Delete
                    if (isoList.Count < opticalProfile.Count)
                    {
                        // Drives beyond the ISO count are removed, starting at the first unpaired
                        // drive.
                        for (int i = isoList.Count; i < opticalProfile.Count; i++)
                        {
                            stagedStorageProfile.Add(GetRemoveStorageProfile(opticalProfile[i]));
                        }
                        return stagedStorageProfile;
                    }
                    return stagedStorageProfile;
                }
            }
        }
        #region .
        // Remove request that identifies the drive by controller type, bus number and position
        // copied from the existing drive; no file name is needed.
        private StorageProfile GetRemoveStorageProfile(StorageProfile storageProfile)
        {
            return new StorageProfile()
            {
                Request = ProfileRequest.Remove,
                Type = StorageType.OpticalDrive,
                ResourceType = ResourceType.DvdDrive,
                ControllerType = storageProfile.ControllerType,
                BusNumber = storageProfile.BusNumber,
                Position = storageProfile.Position
            };

        }
        // Add request that carries only the ISO name and no controller, bus or position.
        private StorageProfile GetAddStorageProfile(string iso)
        {
            return new StorageProfile()
            {
                Request = ProfileRequest.Add,
                Type = StorageType.OpticalDrive,
                ResourceType = ResourceType.DvdDrive,
                Name = iso
            };
        }
        // Modify keeps the drive's controller, bus and position and replaces the mounted ISO name.
        private StorageProfile GetModifyStorageProfile(StorageProfile storageProfile ,string iso)
        {
            return new StorageProfile()
            {
                Request = ProfileRequest.Modify,
                Type = StorageType.OpticalDrive,
                ResourceType = ResourceType.DvdDrive,
                ControllerType = storageProfile.ControllerType,
                BusNumber = storageProfile.BusNumber,
                Position = storageProfile.Position,
                Name = iso
            };
        }
        #endregion

        /// <summary>
        /// Get ResourceAllocationBase(Include the check)
        /// </summary>
        /// <param name="param">parameter list</param>
        /// <param name="key"></param>
        /// <param name="property"></param>
        /// <returns>true : 正常終了　false : 引数エラー</returns>
        private bool GetParameter(string[] param, string key, ResourceAllocationBase property)
        {

            // Between one and four key=value pairs are accepted. Duplicates are not detected here,
            // so with 'count=2 count=4' the later pair wins.
            if (param.Length < 1 || param.Length > 4)
            {
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                    Resource.InvalidValueError, "Parameter", key);
                return false;
            }

            foreach (string str in param)
            {
                // Splits on every '='. 'share=h' gives two parts and passes, while 'share',
                // 'share=' or 'a=b=c' is a format error.
                string[] paramArray = str.Split('=');
                if (paramArray.Length != 2 || String.IsNullOrEmpty(paramArray[0]) || String.IsNullOrEmpty(paramArray[1]))
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                        Resource.FormatError, key, str);
                        return false;
                }
                if (!this.GetCpuAndMemoryParameter(paramArray, key, property))
                {
                    return false;
                }
                // The request becomes Modify only after a pair has parsed successfully, so a
                // profile whose pairs all fail is never marked.
                property.Request = ProfileRequest.Modify;

            }
            return true;
        }

        /// <summary>
        /// Get ResourceAllocationBase Value
        /// </summary>
        /// <param name="paramArray">parameter array</param>
        /// <param name="key"></param>
        /// <param name="property"></param>
        /// <returns>true : 正常終了　false : エラー</returns>
        private bool GetCpuAndMemoryParameter(string[] paramArray, string key, ResourceAllocationBase property)
        {
            int result = 0;

            // Repeats the shape check done by GetParameter; failing it returns false without
            // setting a message.
            if (paramArray == null || paramArray.Length != 2 || String.IsNullOrEmpty(paramArray[0]) || String.IsNullOrEmpty(paramArray[1]))
            {
                return false;
            }
            // Only -cpu and -mem are meaningful keys, and the ranges below differ per key.
            if (key != keyCpu && key != keyMem)
            {
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                    Resource.InvalidValueError, key, paramArray[0]);
                return false;
            }

            // The quantity key depends on the option: count for -cpu (1 to 9999) and size for -mem
            // (1 to 99999999). Matching ignores case, so 'Count=2' works. On success the flag that
            // ParseParams checks is set.
            if ((key == keyCpu && paramArray[0].Equals("count", StringComparison.InvariantCultureIgnoreCase)) ||
                (key == keyMem && paramArray[0].Equals("size", StringComparison.InvariantCultureIgnoreCase)))
            {
                if (!int.TryParse(paramArray[1], out result) ||
                    (key == keyCpu && (result < 1 || result > 9999)) ||
                    (key == keyMem && (result < 1 || result > 99999999)))
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                        Resource.IllegalValueError, paramArray[0], paramArray[1]);
                    return false;
                }
                property.VirtualQuantity = result;
                if (key == keyCpu) isCpuCount = true;
                if (key == keyMem) isMemSize = true;
            }
            else if (paramArray[0].Equals("limit", StringComparison.InvariantCultureIgnoreCase))
            {
                // limit accepts 0 to 99999 for CPU and 0 to 99999999 for memory; 0 itself is
                // allowed.
                if (!int.TryParse(paramArray[1], out result) ||
                    (key == keyCpu && (result < 0 || result > 99999)) ||
                    (key == keyMem && (result < 0 || result > 99999999)))
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                        Resource.IllegalValueError, paramArray[0], paramArray[1]);
                    return false;
                }
                property.Limit = result;
            }
            else if (paramArray[0].Equals("share", StringComparison.InvariantCultureIgnoreCase))
            {
                // Memory share accepts only h, n and l among the named levels; he and le are
                // CPU-only.
                if (key == keyMem)
                {
                    if (paramArray[1].ToLower() == "he" || paramArray[1].ToLower() == "le")
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                        Resource.IllegalValueError, key, paramArray[0]);
                        return false;
                    }
                }
                // Named levels map to weights: he 4000, h 2000, n 1000, l 500, le 250. Anything
                // else must be a number, 1 to 99999 for CPU or 0 to 10000 for memory, so '-mem
                // share=0' passes but '-cpu share=0' fails.
                switch (paramArray[1].ToLower())
                {
                    case "he":
                        result = 4000;
                        break;
                    case "h":
                        result = 2000;
                        break;
                    case "n":
                        result = 1000;
                        break;
                    case "l":
                        result = 500;
                        break;
                    case "le":
                        result = 250;
                        break;
                    default:
                        if (!int.TryParse(paramArray[1], out result) ||
                            (key == keyCpu && (result < 1 ||
                            result > 99999)) || (key == keyMem &&
                            (result < 0 || result > 10000)))
                        {
                            ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                                Resource.IllegalValueError, paramArray[0], paramArray[1]);
                            return false;
                        }
                        break;
                }
                property.Weight = result;
            }
            else if (paramArray[0].Equals("reservation", StringComparison.InvariantCultureIgnoreCase))
            {
                // reservation uses the same ranges as limit: up to 99999 for CPU and up to
                // 99999999 for memory, starting at 0.
                if (!int.TryParse(paramArray[1], out result) ||
                    (key == keyCpu && (result < 0 || result > 99999)) ||
                    (key == keyMem && (result < 0 || result > 99999999)))
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                        Resource.IllegalValueError, paramArray[0], paramArray[1]);
                    return false;
                }
                property.Reservation = result;
            }
            else
            {
                // An unknown key such as 'speed=1' is reported with the option name and the key.
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                    Resource.InvalidValueError, key, paramArray[0]);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get Disk Parameter
        /// </summary>
        /// <param name="key"></param>
        /// <param name="parameterArray"></param>
        /// <returns>Disk Parameter</returns>
        private StorageProfile[] GetDiskParameter(string key, string[] parameterArray, Guid vmId)
        {
            // The machine record is needed later for the hypervisor type and sub-type checks on
            // independent mode, size changes and type changes.
            Machine machine = proxy.QueryMachine(vmId);

            if (machine == null)
            {
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                     Resource.NotFound3, path);
                return null;
            }
            if (parameterArray == null || parameterArray.Length <= 0)
            {
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                    Resource.ParameterNumberError);
                return null;
            }

            StorageProfile newStorageProfile = null;
            List<StorageProfile> currentStorageProfileList = new List<StorageProfile>();
            // The working list starts as the machine's current disks of the selected kind: all
            // extended disks for the extended-disk option, and at most the first system disk for
            // the system-disk option. Operations edit or append to this list, and the whole list
            // is returned.
            if (key == keyDisk)
            {
                foreach (StorageProfile profile in proxy.GetMachineProfile(ElementType.Machine, vmId, Guid.Empty).StorageProfiles)
                {
                    if (profile.Type == StorageType.ExtendedDisk)
                    {
                        currentStorageProfileList.Add(profile);
                    }
                }
            }
            else if (key == keySysDisk)
            {
                foreach (StorageProfile profile in proxy.GetMachineProfile(ElementType.Machine, vmId, Guid.Empty).StorageProfiles)
                {
                    if (profile.Type == StorageType.SystemDisk)
                    {
                        currentStorageProfileList.Add(profile);
                        break;
                    }
                }
            }
            // A machine without a system disk cannot take system-disk changes.
            if (key == keySysDisk && currentStorageProfileList.Count == 0)
            {
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                    Resource.NotFound, "Disk", "SystemDisk");
                return null;
            }
            // Each returned entry is treated as one operation group and is split on commas below.
            string[] paramList = Utility.GetJoinedStringArrayByComma(parameterArray, ',');
            // Holds the indexes already touched by this command, including those of added disks,
            // so a second operation on the same disk index is refused.
            List<int> candidateIndexList = new List<int>();
            const string key_size = "size";
            const string key_type = "type";
            const string key_location = "location";
            const string key_independent = "independent";
            const string key_ctrl = "ctrl";
            const string key_position = "position";
            const string key_lun = "lun";
            string option = string.Empty;
            bool isDiskType = false;
            bool isSizeChange = false;
            string[] tmpParameterArray;
            List<string> errParameterList;
            string ctrlItem, positionItem;
            ControllerType controllerType;
            int busNumber, position, index;

            // allocationのoption
            string[] diskOption = new string[] { "share", "limit", "reservation" };

            // For each group: find the operation word, dispatch on it, then store the resulting
            // profile back into the working list.
            foreach (string parameter in paramList)
            {
                option = string.Empty;
                isDiskType = false;
                tmpParameterArray = parameter.Split(',');
                errParameterList = new List<string>();
                errParameterList.AddRange(tmpParameterArray);
                foreach (string item in errParameterList)
                {
                    // The first item with no '=' after its first character is the operation, so
                    // 'size=40,add,type=thin' yields 'add'. An item that starts with '=' also
                    // counts. Without such an item the option stays empty and the group ends in
                    // the type error at the bottom.
                    if (item.IndexOf('=') <= 0)
                    {
                        option = item.ToLower();
                        break;
                    }
                }
                // These operations need an existing disk, so with an empty list they fail before
                // any slot lookup.
                if (option == "delete" || option == "disconnect" || option == "modify")
                {
                    if (currentStorageProfileList.Count == 0)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                            Resource.InvalidValueError, key, option);
                        return null;
                    }
                }
                if (option == "add")
                {
                    // Get Device Path
                    if (!GetStorageProfileByParameter(key, errParameterList, currentStorageProfileList, vmId, out ctrlItem, out positionItem, out controllerType, out busNumber, out position, out index)
                        )
                    {
                        // When slot resolution fails, the ctrl/position combination is diagnosed
                        // in turn: ctrl without position, position without ctrl, AutoDetect
                        // together with position, and otherwise a generic invalid-slot message.
                        if (ctrlItem != null && !ctrlItem.Equals("ctrl=AutoDetect", StringComparison.OrdinalIgnoreCase) && positionItem == null)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                Resource.NotOmissible2, "ctrl", "position");
                            return null;
                        }
                        else if (ctrlItem == null && positionItem != null)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                Resource.NotOmissible2, "position", "ctrl");
                            return null;
                        }
                        else if (ctrlItem != null && ctrlItem.Equals("ctrl=AutoDetect", StringComparison.OrdinalIgnoreCase) && positionItem != null)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                Resource.NotSpecify, "position");
                            return null;
                        }
                        else
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                Resource.InvalidValueError, key, ctrlItem + " , " + positionItem);
                            return null;
                        }
                    }
                    // Giving neither ctrl nor position means automatic placement, where a disk
                    // found at the resolved slot is not a conflict. An explicit slot that a disk
                    // already occupies is refused.
                    bool isAutoMatching = ((ctrlItem != null || positionItem != null) ? false : true);
                    if (index >= 0 && !isAutoMatching)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                            Resource.AlreadyDefined, key, ctrlItem + " , " + positionItem);
                        return null;
                    }

                    #region Add

                    newStorageProfile = new StorageProfile();

                    newStorageProfile.Type = StorageType.ExtendedDisk;
                    // New disks start with the default weight of 1000 unless share= changes it
                    // through SetDiskAllocation.
                    newStorageProfile.Weight = ZenvoNor.Tools.VM.UpdateVMSetting.defaultShare;

                    // Items are read in command order, and several checks look at flags set by
                    // earlier items, so order matters: 'type=rdm-p,size=20' fails on size and
                    // 'size=20,type=rdm-p' fails on type.
                    foreach (string item in errParameterList)
                    {
                        Predicate<LunSetting> matchLunKey = null;
                        string[] keyValue = new string[2];
                        // Splitting on the first '=' keeps any later '=' inside the value, unlike
                        // the two-part split in GetParameter.
                        int pos = item.IndexOf("=");

                        // check of type and size 
                        if (pos > 0)
                        {
                            keyValue[0] = item.Substring(0, pos);
                            keyValue[1] = item.Substring(pos + 1);
                            if (keyValue[0].ToLower() == key_size)
                            {
                                //  Delete Raw
                                if ((newStorageProfile.DiskType & DiskType.Raw_Physical)
                                    == DiskType.Raw_Physical ||
                                    (newStorageProfile.DiskType & DiskType.Raw_Virtual)
                                    == DiskType.Raw_Virtual)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                                Resource.NotSpecify, key + " size");
                                    return null;
                                }

                                int profileSize = 0;
                                // Size must be an integer from 10 to 99999999; for example
                                // 'size=5' fails.
                                if (!int.TryParse(keyValue[1], out profileSize) || profileSize < 10 || profileSize > 99999999)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                        Resource.IllegalValueError, key + " size", keyValue[1]);
                                    return null;
                                }
                                newStorageProfile.Size = profileSize;
                            }
                            else if (keyValue[0].ToLower() == key_type)
                            {
                                // Each type value clears the competing type bits before setting
                                // its own, so the last type= wins. rdm-p and rdm-v are accepted
                                // only for the extended-disk option and also set the Raw flag.
                                if (keyValue[1].ToLower() == "thin")
                                {
                                    newStorageProfile.DiskType &= ~DiskType.Thick;
                                    newStorageProfile.DiskType &= ~DiskType.Raw_Physical;
                                    newStorageProfile.DiskType &= ~DiskType.Raw_Virtual;
                                    newStorageProfile.DiskType |= DiskType.Thin;
                                }
                                else if (keyValue[1].ToLower() == "thick")
                                {
                                    newStorageProfile.DiskType &= ~DiskType.Thin;
                                    newStorageProfile.DiskType &= ~DiskType.Raw_Physical;
                                    newStorageProfile.DiskType &= ~DiskType.Raw_Virtual;
                                    newStorageProfile.DiskType |= DiskType.Thick;
                                }
                                else if ((key == keyDisk) && keyValue[1].ToLower() == "rdm-p")
                                {
                                    //  Delete Independent and Location and Size
                                    if (((newStorageProfile.DiskType & DiskType.Independent_RW)
                                    == DiskType.Independent_RW) || ((newStorageProfile.DiskType & DiskType.Independent_RO)
                                    == DiskType.Independent_RO) || (!String.IsNullOrEmpty(newStorageProfile.Location)) || (newStorageProfile.Size > 0))
                                    {
                                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                                    Resource.NotSpecify,
                                                    item);
                                        return null;
                                    }
                                    // Physical RDM may not follow an independent mode, a location
                                    // or a size; those were checked just above before the flags
                                    // are switched.
                                    newStorageProfile.DiskType &= ~DiskType.Thin;
                                    newStorageProfile.DiskType &= ~DiskType.Thick;
                                    newStorageProfile.DiskType &= ~DiskType.Raw_Virtual;
                                    newStorageProfile.DiskType |= DiskType.Raw | DiskType.Raw_Physical;
                                }
                                else if ((key == keyDisk) && keyValue[1].ToLower() == "rdm-v")
                                {
                                    //  Delete Location and Size
                                    if ((!String.IsNullOrEmpty(newStorageProfile.Location)) || (newStorageProfile.Size > 0))
                                    {
                                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                                    Resource.NotSpecify,
                                                    item);
                                        return null;
                                    }
                                    newStorageProfile.DiskType &= ~DiskType.Thin;
                                    newStorageProfile.DiskType &= ~DiskType.Thick;
                                    newStorageProfile.DiskType &= ~DiskType.Raw_Physical;
                                    newStorageProfile.DiskType |= DiskType.Raw | DiskType.Raw_Virtual;
                                }
                                else
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                        Resource.IllegalValueError, key + " type", keyValue[1]);
                                    return null;
                                }
                                isDiskType = true;
                            }
                            else if (keyValue[0].ToLower() == key_location)
                            {
                                // location= may appear once and may not follow an RDM type.
                                if (!string.IsNullOrEmpty(newStorageProfile.Location))
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                                    Resource.DuplicateSpecify,
                                                    key + " location");
                                    return null;
                                }
                                if ((newStorageProfile.DiskType & DiskType.Raw_Physical)
                                    == DiskType.Raw_Physical ||
                                    (newStorageProfile.DiskType & DiskType.Raw_Virtual)
                                    == DiskType.Raw_Virtual)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                                    Resource.NotSpecify,
                                                    key + " location");
                                    return null;
                                }

                                // Check Virtual name
                                ZenvoNor.Model.DiskPartition tmpPartiton = null;

                                Dictionary<string, ZenvoNor.Model.DiskPartition>
                                    partitions = new Dictionary<string, DiskPartition>();

                                // Datastores are listed through the host that runs the machine.
                                // The value must equal one of their keys exactly, with case;
                                // otherwise the add fails as not found.
                                MachineDetail tmpMachine = proxy.GetVMServerMachineByVMMachineId(vmId);
                                if (tmpMachine == null || tmpMachine.Machine == null)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                            Resource.NotFound3, "location");
                                    return null;
                                }
                                partitions = StorageUtility.EnumerateDataStoreByVMServerId(tmpMachine.Machine.Identifier);
                                /*
                                 * Input name is not free space
                                 */
                                if (partitions == null)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                            Resource.NotFound3, "location");
                                    return null;
                                }
                                if (partitions.Count == 0)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                            Resource.NotFound3, "location");
                                    return null;
                                }
                                foreach (string idx in partitions.Keys)
                                {
                                    if (idx == keyValue[1])
                                    {
                                        tmpPartiton = partitions[idx];
                                    }
                                }
                                if (tmpPartiton == null)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                            Resource.NotFound, " location", keyValue[1]);
                                    return null;
                                }
                                newStorageProfile.Location = keyValue[1];

                            }
                            else if (keyValue[0].ToLower() == key_independent)
                            {
                                // Independent mode is accepted only on VMware machines and not
                                // after type=rdm-p.
                                if ((machine.Type & MachineType.VMware) != MachineType.VMware)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                        Resource.InvalidValueError, key, key_independent);
                                    return null;
                                }
                                //  Delete Independent
                                if ((newStorageProfile.DiskType & DiskType.Raw_Physical)
                                    == DiskType.Raw_Physical)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                            Resource.NotSpecify, key + " independent");
                                    return null;
                                }
                                // persistent sets Independent_RW, nonpersistent sets
                                // Independent_RO and none clears both. Each choice clears the
                                // other bit, so at most one mode remains.
                                if (keyValue[1].ToLower() == "persistent")
                                {
                                    newStorageProfile.DiskType &= ~DiskType.Independent_RO;
                                    newStorageProfile.DiskType |= DiskType.Independent_RW;
                                }
                                else if (keyValue[1].ToLower() == "nonpersistent")
                                {
                                    newStorageProfile.DiskType &= ~DiskType.Independent_RW;
                                    newStorageProfile.DiskType |= DiskType.Independent_RO;
                                }
                                else if (keyValue[1].ToLower() == "none")
                                {
                                    newStorageProfile.DiskType &= ~DiskType.Independent_RW;
                                    newStorageProfile.DiskType &= ~DiskType.Independent_RO;
                                }
                                else
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                        Resource.IllegalValueError, key + " independent", keyValue[1]);
                                    return null;
                                }
                            }
                            else if (keyValue[0].ToLower() == key_ctrl)
                            {
                                // ctrl= and position= only copy the slot already resolved by
                                // GetStorageProfileByParameter; the raw text is not parsed again
                                // here.
                                newStorageProfile.ControllerType = controllerType;
                                newStorageProfile.ControllerId = Guid.Empty;
                                newStorageProfile.BusNumber = busNumber;
                            }
                            else if (keyValue[0].ToLower() == key_position)
                            {
                                newStorageProfile.Position = position;
                            }
                            else if (keyValue[0].ToLower() == key_lun)
                            {
                                // lun= may appear once and only after type=rdm-p or rdm-v. For
                                // example 'lun=L1,type=rdm-v' fails because the raw flag is not
                                // yet set when lun is read.
                                if (!String.IsNullOrEmpty(newStorageProfile.UniqueId))
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                                    Resource.DuplicateSpecify,
                                                    key + " lun");
                                    return null;
                                }
                                //  Raw
                                if ((newStorageProfile.DiskType & DiskType.Raw_Physical) != DiskType.Raw_Physical
                                    && (newStorageProfile.DiskType & DiskType.Raw_Virtual) != DiskType.Raw_Virtual)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                         Resource.NotSpecify, key + " lun");
                                    return null;
                                }
                                MachineDetail tmpMachine = proxy.GetVMServerMachineByVMMachineId(vmId);
                                if (tmpMachine == null || tmpMachine.Machine == null)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                              Resource.NotFound3, "lun");
                                    return null;
                                }

                                // LUN candidates come from the host running the machine, and the
                                // name is matched ignoring case.
                                LunSetting[] lunSettings = proxy.EnumerateLunSetting(tmpMachine.Machine.Identifier);
                                if (lunSettings.Length == 0)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                              Resource.NotFound3, "lun");
                                    return null;
                                }

                                List<LunSetting> lunSettingList = new List<LunSetting>(lunSettings);

                                LunSetting target = (lunSettingList.Find(matchLunKey = (delegate(LunSetting lun)
                                    {return keyValue[1].Equals(lun.Name, StringComparison.OrdinalIgnoreCase);})));

                                if (target == null)
                                {
                                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                                        Resource.NotFound, " lun", keyValue[1]);
                                    return null;
                                }

                                // LUNs that are in use or dirty are refused, as is a LUN whose
                                // name already appears on a disk in the working list.
                                if (target.LunStatus == LunStatus.InUse || target.LunStatus == LunStatus.Dirty)
                                {
                                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                                        Resource.NotUsed, item);
                                    return null;
                                }
                                if (currentStorageProfileList.Exists(delegate(StorageProfile model)
                                    {return target.Name.Equals(model.Name, StringComparison.OrdinalIgnoreCase);}))
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                        Resource.DuplicateSpecify, key, item);
                                    return null;
                                }
                                //  UniqueID
                                newStorageProfile.UniqueId = target.UniqueId;
                                //  DevicePath
                                newStorageProfile.DeviceName = target.DeviceName;
                                //  DiskPartitionID
                                newStorageProfile.DiskPartitionId = target.DiskPartitionId;
                                //  Name
                                newStorageProfile.Name = target.Name;
                            }
                            else
                            {
                                //  Share, Limit, Reservation
                                if (Array.Exists<string>(diskOption, delegate(string k) { return k == keyValue[0].ToLower(); }))
                                {
                                    // share, limit and reservation are handed to SetDiskAllocation
                                    // together with this command object; a false result ends the
                                    // parse. Any other key is invalid for add.
                                    if (!Utility.SetDiskAllocation(this, newStorageProfile, keyValue[0], keyValue[1]))
                                    {
                                        return null;
                                    }
                                }
                                else
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.InvalidValueError, key + " add", keyValue[0]);
                                    return null;
                                }
                            }
                        }
                    }

                    //  Raw
                    bool isExtendedDisk = false;
                    // Thin or thick extended disks, and every system-disk add, count as
                    // file-backed disks that need a size and a location; RDM disks need a lun
                    // instead.
                    if (key == keySysDisk || (key == keyDisk && ((newStorageProfile.DiskType & DiskType.Thick) == DiskType.Thick || (newStorageProfile.DiskType & DiskType.Thin) == DiskType.Thin)))
                    {
                        isExtendedDisk = true;
                    }
                    // Size is required for file-backed disks, so 'add,type=thin' without size
                    // fails here.
                    if (isExtendedDisk && newStorageProfile.Size <= 0)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                Resource.NotOmissible, key + " size");
                        return null;
                    }
                    // type= is mandatory for every add, even when the other items are complete.
                    if (!isDiskType)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                            Resource.NotOmissible, key + " type");
                        return null;
                    }
                    // Without location=, a file-backed disk is placed on the datastore of the
                    // machine's system disk; if that disk has no location, the add fails.
                    if (isExtendedDisk && string.IsNullOrEmpty(newStorageProfile.Location))
                    {
                        string location = "";
                        //  SystemDisk
                        foreach (StorageProfile profile in proxy.GetMachineProfile(ElementType.Machine, vmId, Guid.Empty).StorageProfiles)
                        {
                            if (profile.Type == StorageType.SystemDisk)
                            {
                                location = profile.Location;
                                break;
                            }
                        }
                        if (string.IsNullOrEmpty(location))
                        {
                            ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                                Resource.NotOmissible, "location");
                            return null;
                        }
                        else
                        {
                            // SystemDisk location
                            newStorageProfile.Location = location;
                        }
                    }
                    // RDM disks must name a LUN, which also supplies the UniqueId, device name and
                    // partition id.
                    if (!isExtendedDisk && string.IsNullOrEmpty(newStorageProfile.UniqueId))
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                            Resource.NotOmissible, key + " lun");
                        return null;
                    }
                    newStorageProfile.Request = ProfileRequest.Add;
                    #endregion

                }
                else if (option == "connect")
                {

                    // Get Device Path
                    if (!GetStorageProfileByParameter(key, errParameterList, currentStorageProfileList, vmId, out ctrlItem, out positionItem, out controllerType, out busNumber, out position, out index)
                       )
                    {
                        if (ctrlItem != null && !ctrlItem.Equals("ctrl=AutoDetect", StringComparison.OrdinalIgnoreCase) && positionItem == null)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                Resource.NotOmissible2, "ctrl", "position");
                            return null;
                        }
                        else if (ctrlItem == null && positionItem != null)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                Resource.NotOmissible2, "position", "ctrl");
                            return null;
                        }
                        else if (ctrlItem != null && ctrlItem.Equals("ctrl=AutoDetect", StringComparison.OrdinalIgnoreCase) && positionItem != null)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                Resource.NotSpecify, "position");
                            return null;
                        }
                        else
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                Resource.InvalidValueError, key, ctrlItem + " , " + positionItem);
                            return null;
                        }
                    }
                    // The same slot rules as add apply: an explicit slot that a disk already uses
                    // is refused.
                    bool isAutoMatching = ((ctrlItem != null || positionItem != null) ? false : true);
                    if (index >= 0 && !isAutoMatching)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                            Resource.AlreadyDefined, key, ctrlItem + " , " + positionItem);
                        return null;
                    }
                    newStorageProfile = new StorageProfile();

                    newStorageProfile.Type = StorageType.ExtendedDisk;
                    newStorageProfile.Weight = ZenvoNor.Tools.VM.UpdateVMSetting.defaultShare;
                    // Connect attaches an existing disk file: location= names the datastore and
                    // file= the file, and both are required after the loop.
                    newStorageProfile.Request = ProfileRequest.Connect;

                    foreach (string item in errParameterList)
                    {
                        string[] keyValue = new string[2];
                        int pos = item.IndexOf("=");
                        if (pos > 0)
                        {
                            keyValue[0] = item.Substring(0, pos);
                            keyValue[1] = item.Substring(pos + 1);
                            if (keyValue[0].ToLower() == key_location)
                            {
                                if (!string.IsNullOrEmpty(newStorageProfile.Location))
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                                    Resource.DuplicateSpecify,
                                                    key + " location");
                                    return null;
                                }

                                // Check Virtual name
                                ZenvoNor.Model.DiskPartition tmpPartiton = null;

                                Dictionary<string, ZenvoNor.Model.DiskPartition>
                                    partitions = new Dictionary<string, DiskPartition>();

                                MachineDetail tmpMachine = proxy.GetVMServerMachineByVMMachineId(vmId);
                                if (tmpMachine == null || tmpMachine.Machine == null)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                            Resource.NotFound3, "location");
                                    return null;
                                }
                                partitions = StorageUtility.EnumerateDataStoreByVMServerId(tmpMachine.Machine.Identifier);
                                /*
                                 * Input name is not free space
                                 */
                                if (partitions == null)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                            Resource.NotFound3, "location");
                                    return null;
                                }
                                if (partitions.Count == 0)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                            Resource.NotFound3, "location");
                                    return null;
                                }
                                foreach (string idx in partitions.Keys)
                                {
                                    if (idx == keyValue[1])
                                    {
                                        tmpPartiton = partitions[idx];
                                    }
                                }
                                if (tmpPartiton == null)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                            Resource.NotFound, " location", keyValue[1]);
                                    return null;
                                }
                                newStorageProfile.Location = keyValue[1];
                            }
                            else if (keyValue[0].ToLower() == "file")
                            {
                                // file= is stored as the profile Name without any check; only its
                                // presence is tested after the loop.
                                newStorageProfile.Name = keyValue[1];
                            }
                            else if (keyValue[0].ToLower() == key_ctrl)
                            {
                                newStorageProfile.ControllerType = controllerType;
                                newStorageProfile.ControllerId = Guid.Empty;
                                newStorageProfile.BusNumber = busNumber;
                            }
                            else if (keyValue[0].ToLower() == key_position)
                            {
                                newStorageProfile.Position = position;
                            }
                            else
                            {
                                //  Share Limit Reservation
                                if (Array.Exists<string>(diskOption, delegate(string k)
                                { return k == keyValue[0].ToLower(); }))
                                {
                                    if (!Utility.SetDiskAllocation(this, newStorageProfile, keyValue[0], keyValue[1]))
                                    {
                                        return null;
                                    }
                                }
                                else
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.InvalidValueError, key + " connect", keyValue[0]);
                                    return null;
                                }
                            }
                        }
                    }
                    // FilePathname
                    if (string.IsNullOrEmpty(newStorageProfile.Location))
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                        Resource.NotOmissible, "location");
                        return null;
                    }
                    if (string.IsNullOrEmpty(newStorageProfile.Name))
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                        Resource.NotOmissible, "file");
                        return null;
                    }
                }
                else if (option == "delete")
                {
                    // Delete (Original)

                    // Get Device Path
                    if (!GetStorageProfileByParameter(key, errParameterList, currentStorageProfileList, vmId, out ctrlItem, out positionItem, out controllerType, out busNumber, out position, out index))
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                Resource.InvalidValueError, key, ctrlItem + " , " + positionItem);
                        return null;
                    }
                    // With no slot given, the first disk in the working list is chosen; for the
                    // system disk that is the only entry.
                    if (ctrlItem == null && positionItem == null)
                    {
                        index = 0;
                    }
                    // An explicit slot that matches no disk is reported as not defined.
                    if (index < 0)
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                            Resource.NotDefined, key, ctrlItem + " , " + positionItem);
                        return null;
                    }
                    // Each disk may be touched once per command, so two delete groups naming the
                    // same slot fail on the second.
                    if (candidateIndexList.Contains(index))
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                            Resource.NotSpecifyPart, key);
                        return null;
                    }

                    // The existing profile object from the working list is marked for removal; RDM
                    // disks cannot be deleted this way.
                    newStorageProfile = currentStorageProfileList[index];
                    //  Raw
                    if ((newStorageProfile.DiskType & DiskType.Raw) == DiskType.Raw)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.NotSpecify, key + " " + option);
                        return null;
                    }
                    newStorageProfile.Request = ProfileRequest.Remove;
                }
                else if (option == "disconnect")
                {
                    //  Device-path check
                    if (!GetStorageProfileByParameter(key, errParameterList, currentStorageProfileList, vmId, out ctrlItem, out positionItem, out controllerType, out busNumber, out position, out index))
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                Resource.InvalidValueError, key, ctrlItem + " , " + positionItem);
                        return null;
                    }
                    if (ctrlItem == null && positionItem == null)
                    {
                        index = 0;
                    }
                    if (index < 0)
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                            Resource.NotDefined, key, ctrlItem + " , " + positionItem);
                        return null;
                    }
                    if (candidateIndexList.Contains(index))
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                            Resource.NotSpecifyPart, key);
                        return null;
                    }
                    newStorageProfile = currentStorageProfileList[index];
                    // Disconnect keeps all disk settings and only changes the request, and unlike
                    // delete it does not check for RDM.
                    newStorageProfile.Request = ProfileRequest.Disconnect;
                }
                else if (option == "modify")
                {


                    // Get Device Path
                    if (!GetStorageProfileByParameter(key, errParameterList, currentStorageProfileList, vmId, out ctrlItem, out positionItem, out controllerType, out busNumber, out position, out index)
                        )
                    {
                        // The slot diagnostics mirror add, but only for extended disks; system
                        // disks always reach the generic message below.
                        if (key == keyDisk)
                        {
                            if (ctrlItem != null && !ctrlItem.Equals("ctrl=AutoDetect", StringComparison.OrdinalIgnoreCase) && positionItem == null)
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.NotOmissible2, "ctrl", "position");
                                return null;
                            }
                            else if (ctrlItem == null && positionItem != null)
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.NotOmissible2, "position", "ctrl");
                                return null;
                            }
                            else if (ctrlItem != null && ctrlItem.Equals("ctrl=AutoDetect", StringComparison.OrdinalIgnoreCase) && positionItem != null)
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.NotSpecify, "position");
                                return null;
                            }
                        }
                        // The message lists whichever of ctrl and position were given, joined by '
                        // , ' only when both are present.
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                            Resource.InvalidValueError, key, (!string.IsNullOrEmpty(ctrlItem) ? ctrlItem : "")
                            + (!string.IsNullOrEmpty(positionItem) ? ((!string.IsNullOrEmpty(ctrlItem)) ? " , " + positionItem : positionItem) : ""));
                        return null;
                    }
                    if (ctrlItem == null && positionItem == null)
                    {
                        index = 0;
                    }
                    if (index < 0)
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                            Resource.NotDefined, key, ctrlItem + " , " + positionItem);
                        return null;
                    }
                    if (candidateIndexList.Contains(index))
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                            Resource.NotSpecifyPart, key);
                        return null;
                    }
                    newStorageProfile = currentStorageProfileList[index];

                    // Modify builds a fresh type from the given items only. The disk's current
                    // base type (defaultDiskType) and independent bits (independentType) are kept
                    // apart to fill in whatever was not specified.
                    DiskType newDisktype = DiskType.None; // NewDiskType
                    DiskType defaultDiskType = newStorageProfile.DiskType & ~(DiskType.Independent_RW | DiskType.Independent_RO); // Delete independent
                    bool isIndependent = false;
                    bool isSize = false;
                    DiskType independentType = newStorageProfile.DiskType
                        & (DiskType.Independent_RW | DiskType.Independent_RO);

                    foreach (string item in errParameterList)
                    {
                        string[] keyValue = new string[2];
                        int pos = item.IndexOf("=");

                        if (pos > 0)
                        {
                            keyValue[0] = item.Substring(0, pos);
                            keyValue[1] = item.Substring(pos + 1);

                            if (keyValue[0].ToLower() == key_size)
                            {
                                int profileSize = 0;
                                if (!int.TryParse(keyValue[1], out profileSize) || profileSize < 10 || profileSize > 99999999)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                        Resource.IllegalValueError, key + " size", keyValue[1]);
                                    return null;
                                }
                                // Size may stay the same on any disk, but a different size is
                                // refused for the system disk of a DiffClone machine unless the
                                // machine is Xen.
                                if (newStorageProfile.Size != profileSize && newStorageProfile.Type == StorageType.SystemDisk && (machine.MachineSubType & MachineSubType.DiffClone) == MachineSubType.DiffClone && (machine.Type & MachineType.Xen) != MachineType.Xen)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                                Resource.InvalidValueError, key, "size");
                                    return null;
                                }
                                newStorageProfile.Size = profileSize;
                                isSize = true;
                            }
                            else if (keyValue[0].ToLower() == key_type)
                            {
                                if (keyValue[1].ToLower() == "thin")
                                {
                                    newDisktype &= ~DiskType.Thick;
                                    newDisktype &= ~DiskType.Raw_Physical;
                                    newDisktype &= ~DiskType.Raw_Virtual;
                                    newDisktype |= DiskType.Thin;
                                }
                                else if (keyValue[1].ToLower() == "thick")
                                {
                                    newDisktype &= ~DiskType.Thin;
                                    newDisktype &= ~DiskType.Raw_Physical;
                                    newDisktype &= ~DiskType.Raw_Virtual;
                                    newDisktype |= DiskType.Thick;
                                }
                                else if (key == keyDisk && keyValue[1].ToLower() == "rdm-p")
                                {
                                    newDisktype &= ~DiskType.Thin;
                                    newDisktype &= ~DiskType.Thick;
                                    newDisktype &= ~DiskType.Raw_Virtual;
                                    newDisktype |= DiskType.Raw | DiskType.Raw_Physical;
                                }
                                else if (key == keyDisk && keyValue[1].ToLower() == "rdm-v")
                                {
                                    newDisktype &= ~DiskType.Thin;
                                    newDisktype &= ~DiskType.Thick;
                                    newDisktype &= ~DiskType.Raw_Physical;
                                    newDisktype |= DiskType.Raw | DiskType.Raw_Virtual;
                                }
                                else
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                        Resource.IllegalValueError, key + " type", keyValue[1]);
                                    return null;
                                }

                                isDiskType = true;
                            }
                            else if (keyValue[0].ToLower() == key_independent)
                            {
                                // Independent mode is again VMware-only; here the error names the
                                // machine rather than the option.
                                if ((machine.Type & MachineType.VMware) != MachineType.VMware)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                        Resource.InvalidValueError, machine.Name, key_independent);
                                    return null;
                                }
                                if (keyValue[1].ToLower() == "persistent")
                                {
                                    newDisktype &= ~DiskType.Independent_RO;
                                    newDisktype |= DiskType.Independent_RW;
                                }
                                else if (keyValue[1].ToLower() == "nonpersistent")
                                {
                                    newDisktype &= ~DiskType.Independent_RW;
                                    newDisktype |= DiskType.Independent_RO;
                                }
                                else if (keyValue[1].ToLower() == "none")
                                {
                                    newDisktype &= ~DiskType.Independent_RW;
                                    newDisktype &= ~DiskType.Independent_RO;
                                }
                                else
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                        Resource.IllegalValueError, key + " independent", keyValue[1]);
                                    return null;
                                }
                                isIndependent = true;
                            }
                            else
                            {

                                //  Share Limit Reservation
                                if (Array.Exists<string>(diskOption, delegate(string k)
                                { return k == keyValue[0].ToLower(); }))
                                {
                                    if (!Utility.SetDiskAllocation(this, newStorageProfile, keyValue[0], keyValue[1]))
                                    {
                                        return null;
                                    }
                                }
                                else if (keyValue[0].ToLower() == key_ctrl)
                                {
                                    // In modify, ctrl and position only select the disk and are
                                    // otherwise ignored; the system disk accepts neither.
                                    if (key == keySysDisk)
                                    {
                                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                            Resource.InvalidValueError, "Parameter", keyValue[0]);
                                        return null;
                                    }
                                }
                                else if (keyValue[0].ToLower() == key_position)
                                {
                                    if (key == keySysDisk)
                                    {
                                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                            Resource.InvalidValueError, "Parameter", keyValue[0]);
                                        return null;
                                    }
                                }
                                else
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.InvalidValueError, key + " modify", keyValue[0]);
                                    return null;
                                }
                            }
                        }
                    }
                    // Types are only rewritten when type= or independent= was given, so size and
                    // allocation changes alone leave DiskType untouched.
                    if (isDiskType || isIndependent)
                    {
                        // Unspecified halves come from the current disk. Example: the current type
                        // is Thick|Independent_RW and the user gives type=thin; newDisktype
                        // becomes Thin|Independent_RW, and ChangeDiskType puts those flags in
                        // place of the listed flags of the old value.
                        if (!isDiskType)
                        {
                            newDisktype |= defaultDiskType;
                        }
                        if (!isIndependent)
                        {
                            newDisktype |= independentType;
                        }
                        newStorageProfile.DiskType = ChangeDiskType(newStorageProfile.DiskType, newDisktype);

                        // The base type counts as changed when any current base-type bit is
                        // missing from the result. A change is then refused for DiffClone system
                        // disks, for hypervisors other than VMware or Hyper-V, for Thick to Thin
                        // on VMware, for file disks turned into RDM, and for any RDM disk.
                        if ((defaultDiskType & newStorageProfile.DiskType) != defaultDiskType)
                        {
                            if (newStorageProfile.Type == StorageType.SystemDisk
                                && (machine.MachineSubType & MachineSubType.DiffClone) == MachineSubType.DiffClone)
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                        Resource.NotModified, key + " type");
                                return null;
                            }
                            if ((machine.Type & MachineType.VMware) != MachineType.VMware
                            && (machine.Type & MachineType.HyperV) != MachineType.HyperV)
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                                    Resource.InvalidValueError, machine.Name, "type");
                                return null;
                            }

                            if ((newStorageProfile.DiskType & DiskType.Thin) == DiskType.Thin
                            && (machine.Type & MachineType.VMware) == MachineType.VMware
                            && (defaultDiskType & DiskType.Thick) == DiskType.Thick)
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.NotModified, key + " type");
                                return null;
                            }

                            if ((defaultDiskType & DiskType.Thick) == DiskType.Thick
                                  || (defaultDiskType & DiskType.Thin) == DiskType.Thin)
                            {
                                //  ExtendedDisk Delete RDM
                                if ((newStorageProfile.DiskType & DiskType.Raw_Physical)
                                    == DiskType.Raw_Physical ||
                                    (newStorageProfile.DiskType & DiskType.Raw_Virtual)
                                    == DiskType.Raw_Virtual)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                       Resource.NotModified, key + " type");
                                    return null;
                                }
                            }

                            //  RDM Disk No Thin And Thick
                            if ((defaultDiskType & DiskType.Raw_Physical)
                                == DiskType.Raw_Physical ||
                                (defaultDiskType & DiskType.Raw_Virtual)
                                == DiskType.Raw_Virtual)
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                          Resource.NotModified, key + " type");
                                return null;
                            }
                        }

                        DiskType defaultIndependent = defaultDiskType
                            & (DiskType.Independent_RW | DiskType.Independent_RO);
                        DiskType newIndependent = newStorageProfile.DiskType
                            & (DiskType.Independent_RW | DiskType.Independent_RO);

                        if (defaultIndependent > 0 && defaultIndependent != newIndependent
                            && (machine.Type & MachineType.HyperV) == MachineType.HyperV)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                     Resource.NotModified, key + " independent");
                            return null;
                        }
                        if (defaultIndependent != newIndependent &&
                            (newStorageProfile.DiskType & DiskType.Raw_Physical)
                            == DiskType.Raw_Physical)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                                        Resource.NotSpecify, key + " independent");
                            return null;
                        }
                    }
                    // A size change is refused when the resulting disk is an RDM disk.
                    if (isSize)
                    {
                        if ((newStorageProfile.DiskType & DiskType.Raw_Physical)
                                    == DiskType.Raw_Physical ||
                                    (newStorageProfile.DiskType & DiskType.Raw_Virtual)
                                    == DiskType.Raw_Virtual)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.NotSpecify, key + " size");
                            return null;
                        }
                    }
                    newStorageProfile.Request = ProfileRequest.Modify;
                }
                else
                {
                    // Any other or missing operation word is reported as a type error that names
                    // both option spellings in use.
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.TypeError, keyDisk + " or " + keySysDisk + " Operation Type", option);
                    return null;
                }
                // Add and connect append to the working list and record the new last index. The
                // other operations overwrite their slot and record it, so later groups cannot
                // target the same disk again.
                if (option == "add" || option == "connect")
                {
                    currentStorageProfileList.Add(newStorageProfile);
                    candidateIndexList.Add(currentStorageProfileList.Count - 1);
                }
                else
                {
                    currentStorageProfileList[index] = newStorageProfile;
                    candidateIndexList.Add(index);
                }
            }
            // Returns every disk of the selected kind, including untouched ones, with their
            // request fields as they stand.
            return currentStorageProfileList.ToArray();
        }

        /// <summary>
        /// Get device slot and index of the matching StorageProfile
        /// </summary>
        /// <param name="paramList"></param>
        /// <param name="profileList"></param>
        /// <returns></returns>
        private bool GetStorageProfileByParameter(string key, List<string> paramList, List<StorageProfile> profileList, Guid vmId, out string ctrlItem, out string positionItem, out ControllerType controller, out int busNumber, out int position, out int index)
        {
            // The out values default to no slot and index -1, so callers can read them even after
            // a false return.
            ctrlItem = null;
            positionItem = null;
            index = -1;
            position = 0;
            busNumber = 0;
            controller = ControllerType.Unknown;

            // Only the first ctrl= item and the first position= item are used. Items without '='
            // are skipped, and the key is matched ignoring case.
            ctrlItem = paramList.Find(item =>
            {
                string[] key_value = item.Split(new char[] { '=' });
                if (key_value.Length == 1) return false;
                return key_value[0].Equals("ctrl", StringComparison.OrdinalIgnoreCase);
            });

            positionItem = paramList.Find(item =>
            {
                string[] key_value = item.Split(new char[] { '=' });
                if (key_value.Length == 1) return false;
                return key_value[0].Equals("position", StringComparison.OrdinalIgnoreCase);
            });

            //  Disk Check
            if (key == keyDisk)
            {
                // For extended disks, ctrl and position go together, except ctrl=AutoDetect, which
                // must stand alone. 'ctrl=X' without a position fails, and so does
                // 'ctrl=AutoDetect,position=1'.
                if (ctrlItem != null && !ctrlItem.Equals("ctrl=AutoDetect", StringComparison.OrdinalIgnoreCase) && positionItem == null
                    || ctrlItem == null && positionItem != null
                    || ctrlItem != null && ctrlItem.Equals("ctrl=AutoDetect", StringComparison.OrdinalIgnoreCase) && positionItem != null)
                {
                    return false;
                }
            }
            if (key == keySysDisk)
            {
                // The system disk is addressed implicitly, so any slot item is refused.
                if (ctrlItem != null || positionItem != null)
                {
                    return false;
                }
            }
            string ctrlOption = null;
            string positionOption = null;
            if (ctrlItem != null)
            {
                string[] ctrlArray = ctrlItem.Split(new char[] { '=' });
                // A value containing another '=' splits into more than two parts and fails.
                if (ctrlArray.Length != 2)
                {
                    return false;
                }
                ctrlOption = ctrlArray[1];
            }
            if (positionItem != null)
            {
                string[] positionArray = positionItem.Split(new char[] { '=' });
                if (positionArray.Length != 2)
                {
                    return false;
                }
                positionOption = positionArray[1];
            }
            // The slot text, which may be null, is resolved by the utility into controller type,
            // bus and position for this machine; a failure there ends the lookup.
            if (!Utility.GetDeviceSlotInformation(ctrlOption, positionOption, vmId, out controller, out busNumber, out position))
            {
                return false;
            }
            // Same Device-path
            ControllerType cntrl = controller;
            int busNum = busNumber;
            int posi = position;
            // index is the first working-list disk with the same controller type, bus and
            // position, or -1 when the slot is free. The copies to locals are needed because out
            // parameters cannot be used inside an anonymous method.
            index = profileList.FindIndex(delegate(StorageProfile profile)
            {
                if (profile.ControllerType == cntrl && profile.BusNumber == busNum && profile.Position == posi)
                {
                    return true;
                }
                return false;
            });
            return true;
        }

        /// <summary>
        /// Get Network Parameter
        /// </summary>
        /// <param name="param"></param>
        /// <param name="vmId">Virtual Machine ID</param>
        /// <returns></returns>
        private NetworkProfile[] GetNetworkParameter(string[] param, Guid vmId)
        {
            if (param == null || param.Length <= 0)
            {
                return null;
            }

            // Maps the nic number text to a pair: [0] holds the operation and [1] the network
            // name, both null until given.
            Dictionary<string, string[]> nicOperations = new Dictionary<string, string[]>();
            bool isChanged = false;
            string nicNum = string.Empty;

            #region ignore

            string[] nicOptions = null;
            foreach (string item in param)
            {
                nicOptions = item.Split('=');
                if (nicOptions.Length != 2)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.FormatError, keyVnet, item);
                    return null;
                }
                // Tokens are read in order and the keys are case-sensitive. A nic= token opens a
                // group, and operation= and network= fill the open group once each. For example
                // 'nic=1 operation=modify network=netA nic=2 operation=delete' yields two entries.
                switch (nicOptions[0])
                {
                    case "nic":
                        // A new nic= is refused while the previous group still lacks an operation,
                        // and each nic number may appear only once.
                        if ((nicOperations.Count > 0 && !isChanged)
                            || nicOperations.ContainsKey(nicOptions[1]))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                Resource.FormatError, "Parameter", keyVnet);
                            return null;
                        }
                        nicNum = nicOptions[1];
                        nicOperations[nicNum] = new string[2];
                        nicOperations[nicNum][0] = null;
                        nicOperations[nicNum][1] = null;
                        isChanged = false;
                        break;
                    case "operation":
                        // operation= before any nic= fails, because nicNum is still empty and is
                        // not a key.
                        if (!nicOperations.ContainsKey(nicNum) || nicOperations[nicNum][0] != null)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                Resource.FormatError, "Parameter", keyVnet);
                            return null;
                        }
                        nicOperations[nicNum][0] = nicOptions[1];
                        isChanged = true;
                        break;
                    case "network":
                        if (!nicOperations.ContainsKey(nicNum) || nicOperations[nicNum][1] != null)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                Resource.FormatError, "Parameter", keyVnet);
                            return null;
                        }
                        nicOperations[nicNum][1] = nicOptions[1];
                        break;
                    default:
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                            Resource.InvalidValueError, keyVnet, nicOptions[0]);
                        return null;
                }
            }
            #endregion ignore

            // The last group must have an operation too. Together with the check at each nic=,
            // this ensures every entry has an operation for the switch below.
            if (!isChanged)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.FormatError, "Parameter", keyVnet);
                return null;
            }

            NetworkProfile[] profiles = null;
            if (vmId != Guid.Empty)
            {
                // Existing adapters are copied into the working list, so the changes merge with
                // them by IndexId.
                profiles = new List<NetworkProfile>(proxy.GetMachineProfile(ElementType.Machine, vmId, Guid.Empty).NetworkProfiles).ToArray();
            }

            List<NetworkProfile> results = (profiles != null) ? new List<NetworkProfile>(profiles)
                : new List<NetworkProfile>();

            foreach (KeyValuePair<string, string[]> operations in nicOperations)
            {
                int nicno;
                // Non-numeric nic values are only caught here, after tokenizing.
                if (!int.TryParse(operations.Key, out nicno))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.IllegalValueError, "-vnet nic", operations.Key);
                    return null;
                }
                NetworkProfile networkProfile = results.Find(delegate(NetworkProfile p)
                    { return p.IndexId.Equals(nicno); });
                bool isAlreadyDefined = false;

                if (networkProfile == null)
                {
                    networkProfile = new NetworkProfile();
                    networkProfile.IndexId = nicno;
                }
                else
                {
                    isAlreadyDefined = true;
                }

                switch (operations.Value[0].ToLower())
                {
                    case "modify":
                        // modify with no network= clears the connection and deactivates the
                        // adapter; a nic that is not yet present is created with an Add request.
                        if (string.IsNullOrEmpty(operations.Value[1]))
                        {
                            networkProfile.ConnectedDevice = string.Empty;
                            networkProfile.ActiveState = false;
                            networkProfile.Request = (isAlreadyDefined
                                ? ProfileRequest.Modify : ProfileRequest.Add);
                            break;
                        }
                        // For an existing adapter already on the given network, nothing is changed
                        // and its request is left as it was.
                        if (operations.Value[1] == networkProfile.ConnectedDevice)
                        {
                            break;
                        }

                        string connectedDevice = null;
                        // The network name must match, with case, a VLAN listed for the host
                        // running the machine.
                        MachineDetail machineDetail = proxy.GetVMServerMachineByVMMachineId(vmId);
                        foreach (ZenvoNor.Model.DeviceVlan dvlan
                            in proxy.EnumerateDeviceVlanByVMServerId(machineDetail.Machine.Identifier))
                        {
                            Logger.DebugLogging(string.Format(CultureInfo.CurrentCulture,
                                "Network Name = {0}", dvlan.Name));
                            if (operations.Value[1].Equals(dvlan.Name, StringComparison.CurrentCulture))
                            {
                                connectedDevice = dvlan.Name;
                                break;
                            }
                        }
                        if (connectedDevice == null)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.ValueUnKnown, "-vnet network", operations.Value[1]);
                            return null;
                        }

                        networkProfile.ConnectedDevice = connectedDevice;
                        // Only new adapters get a type; existing ones keep theirs.
                        if (!isAlreadyDefined)
                        {
                            networkProfile.Type = NetworkType.NetworkAdapter;
                        }
                        networkProfile.ActiveState = true;
                        networkProfile.Request = (isAlreadyDefined
                            ? ProfileRequest.Modify : ProfileRequest.Add);
                        break;

                    case "delete":
                        // delete, connect and disconnect need an existing adapter and no network=.
                        if (!isAlreadyDefined)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.InvalidValueError, "-vnet operation", operations.Value[0]);
                            return null;
                        }
                        if (!string.IsNullOrEmpty(operations.Value[1]))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.InvalidValueError, keyVnet, "network");
                            return null;
                        }

                        networkProfile.Request = ProfileRequest.Remove;
                        break;

                    case "connect":
                        if (!isAlreadyDefined)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.InvalidValueError, "-vnet operation", operations.Value[0]);
                            return null;
                        }
                        if (!string.IsNullOrEmpty(operations.Value[1]))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.InvalidValueError, keyVnet, "network");
                            return null;
                        }

                        networkProfile.ActiveState = true;
                        networkProfile.Request = ProfileRequest.Connect;
                        break;

                    case "disconnect":
                        if (!isAlreadyDefined)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.InvalidValueError, "-vnet operation", operations.Value[0]);
                            return null;
                        }
                        if (!string.IsNullOrEmpty(operations.Value[1]))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.InvalidValueError, keyVnet, "network");
                            return null;
                        }

                        networkProfile.ActiveState = false;
                        networkProfile.Request = ProfileRequest.Disconnect;
                        break;

                    default:
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.IllegalValueError, "-vnet operation", operations.Value[0]);
                        return null;
                }

                // New adapters are appended; existing ones were edited through the reference found
                // above.
                if (!isAlreadyDefined)
                {
                    results.Add(networkProfile);
                }
            }

            // sorting
            results.Sort(delegate(NetworkProfile p1, NetworkProfile p2)
            { return p1.IndexId.CompareTo(p2.IndexId); });

            // After an ascending sort, the numbers must run 1, 2, 3 and so on without gaps and
            // must not exceed MaxNICNumber. For example, existing NICs 1 and 2 plus nic=4 fails at
            // 4 because 3 was expected.
            int nic = 1;
            foreach (NetworkProfile p in results)
            {
                if (nic > Utility.MaxNICNumber)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                Resource.IllegalValueError, "-vnet nic", nic);
                    return null;
                }
                if (nic != p.IndexId)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                Resource.IllegalValueError, "-vnet nic", p.IndexId);
                    return null;
                }
                nic++;
            }

            // check
            results.Sort(delegate(NetworkProfile p1, NetworkProfile p2)
            { return p2.IndexId.CompareTo(p1.IndexId); });
            // Checked from the highest number down: once an adapter that is not being removed has
            // been seen, any lower Remove fails. With NICs 1 to 3, deleting 3, or 2 and 3, passes,
            // but deleting only 2 fails.
            ProfileRequest head = ProfileRequest.Remove;
            foreach (NetworkProfile p in results)
            {
                if (head != ProfileRequest.Remove)
                {
                    if (p.Request != ProfileRequest.Remove)
                    {
                        continue;
                    }
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.InvalidValueError, "-vnet operation", "delete");
                    return null;
                }
                head = p.Request;
            }

            return results.ToArray();
        }

        // Writes the target path and each present part of the profile to the debug log.
        private void PrintDebugLog()
        {
            // Failures inside logging are caught and printed to the console, so the configuration
            // request is still sent.
            try
            {
                Logger.DebugLogging(string.Format(" * Resource Path : {0}", path));

                // Each section is logged only when its sub-profile exists; storage entries show
                // the Condition value under the 'datastoretag' label.
                if (profile.ComputerSystemProfile != null)
                {
                    Logger.DebugLogging(string.Format(CultureInfo.CurrentCulture,
                    " * Machine Request : {0}, Name : {1}, Cost : {2}",
                    profile.ComputerSystemProfile.Request.ToString(),
                    profile.ComputerSystemProfile.Name,
                    profile.ComputerSystemProfile.Cost));
                }

                if (profile.CpuProfile != null)
                {
                    Logger.DebugLogging(string.Format(CultureInfo.CurrentCulture,
                                        " * Cpu Request : {0}, Count : {1}, Share : {2}, limit : {3}",
                                        profile.CpuProfile.Request.ToString(),
                                        profile.CpuProfile.VirtualQuantity,
                                        profile.CpuProfile.Weight,
                                        profile.CpuProfile.Limit));
                }

                if (profile.MemoryProfile != null)
                {
                    Logger.DebugLogging(string.Format(CultureInfo.CurrentCulture,
                                        " * Mem Request : {0}, Size : {1}, Share : {2}",
                                        profile.MemoryProfile.Request.ToString(),
                                        profile.MemoryProfile.VirtualQuantity,
                                        profile.MemoryProfile.Weight));
                }

                if (profile.StorageProfiles != null)
                {
                    foreach (StorageProfile storage in profile.StorageProfiles)
                    {
                        Logger.DebugLogging(string.Format(CultureInfo.CurrentCulture,
                                            " * Storage Request : {0}, Size : {1}, DiskType : {2}, " +
                                            "Location : {3}, datastoretag : {4}, Contoller : {5}, BusNumber {6}, Position {7}, " +
                                            "Share : {8}, Reservation : {9}, limit : {10}",
                                            storage.Request.ToString(),
                                            storage.Size.ToString(),
                                            storage.DiskType.ToString(),
                                            storage.Location,
                                            storage.Condition,
                                            storage.ControllerType,
                                            storage.BusNumber,
                                            storage.Position,
                                            storage.Weight,
                                            storage.Reservation,
                                            storage.Limit));
                    }
                }

                if (profile.NetworkProfiles != null && profile.NetworkProfiles.Count > 0)
                {
                    foreach (NetworkProfile network in profile.NetworkProfiles)
                    {
                        Logger.DebugLogging(string.Format(CultureInfo.CurrentCulture,
                                            " * NIC No. : {0} ConnectedDevice : {1}, Request : {2}, " +
                                            "Type : {3}, ActiveState : {4}",
                                            network.IndexId,
                                            network.ConnectedDevice,
                                            network.Request,
                                            network.Type,
                                            network.ActiveState));

                        if (network.TrafficShapingPolicies != null)
                        {
                            foreach (TrafficShapingPolicy policy in network.TrafficShapingPolicies)
                            {
                                Logger.DebugLogging(string.Format(CultureInfo.CurrentCulture,
                                                    "                 BandControl : {0}, Type : {1}, " +
                                                    "Ave : {2}, Peak : {3}, Burst : {4}",
                                                    policy.BandControl,
                                                    policy.Type,
                                                    policy.AverageBandwidth,
                                                    policy.PeakBandwidth,
                                                    policy.BurstSize));
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                System.Console.WriteLine("Debug logging failed. {0}", exp.Message);
            }
        }

        /// <summary>
        /// Change the modification of a disk type.
        /// </summary>
        /// <param name="oldType">Current type</param>
        /// <param name="newType">Modify type</param>
        /// <returns>After type</returns>
        private DiskType ChangeDiskType(DiskType oldType, DiskType newType)
        {
            // These seven flags are the ones a modify can set; any other bits of the old value are
            // kept.
            DiskType[] allTypes = new DiskType[]{
                DiskType.Thin,
                DiskType.Thick,
                DiskType.Raw,
                DiskType.Raw_Physical,
                DiskType.Raw_Virtual,
                DiskType.Independent_RO,
                DiskType.Independent_RW
            };
            // Clears all seven flags from oldType, then copies back those present in newType.
            // Example: old Thick|Independent_RW plus some other flag X, new Thin|Independent_RW,
            // gives the result Thin|Independent_RW|X.
            foreach (DiskType t in allTypes)
            {
                oldType &= ~t;
            }
            foreach (DiskType t in allTypes)
            {
                if ((newType & t) == t)
                {
                    oldType |= t;
                }
            }
            return oldType;
        }

        // Builds the full custom-property list from the machine's current virtualization
        // properties and the -property groups, then stores it in the profile.
        private bool GetPropertyParameter(string[] parameterArray)
        {
            // The machine lookup only confirms that the target exists before its properties are
            // read.
            Machine machine = proxy.QueryMachine(virtualMachineId);

            if (machine == null)
            {
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                     Resource.NotFound3, path);
                return false;
            }
            if (parameterArray == null || parameterArray.Length < 1)
            {
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                    Resource.ParameterNumberError);
                return false;
            }

            List<CustomProperty> customPropertyList = new List<CustomProperty>();

            // Starts from copies of the machine's current virtualization properties, retargeted to
            // MachineProfile, so the whole list ends up in the profile and not only the edits.
            foreach (CustomProperty currentProperty in Context.Instance.Proxy.EnumerateCustomPropertyByType(this.virtualMachineId, CustomPropertyType.Virtualization))
            {
                CustomProperty customProperty = new CustomProperty();
                customProperty.TargetType = ElementType.MachineProfile;
                customProperty.Name = currentProperty.Name;
                customProperty.Value = currentProperty.Value;
                customProperty.Type = currentProperty.Type;
                customPropertyList.Add(customProperty);
            }

            string[] paramList = Utility.GetJoinedStringArrayByComma(parameterArray, ',');
            List<string> nameList = new List<string>();
            string option = string.Empty;
            string[] tmpParameterArray;
            string type = null;
            string name = null;
            string value = null;

            foreach (string parameter in paramList)
            {
                Logger.DebugLogging(String.Format("parameter = {0}", parameter));

                option = string.Empty;
                tmpParameterArray = parameter.Split(',');
                // Each group has two or three items: the operation word plus name= and, for add
                // and modify, value=.
                if (tmpParameterArray.Length != 2 && tmpParameterArray.Length != 3)
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                            Resource.ParameterNumberError);
                    return false;
                }
                foreach (string item in tmpParameterArray)
                {
                    // The operation is the first item without '=' after its first character, and
                    // it is lowercased, so 'ADD' works.
                    if (item.IndexOf('=') <= 0)
                    {
                        option = item.ToLower();
                        break;
                    }
                }
                if (string.IsNullOrEmpty(option))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                Resource.TypeError, keyProperty + " Operation Type", option);
                    return false;
                }
                name = null;
                value = null;
                foreach (string item in tmpParameterArray)
                {
                    int pos = item.IndexOf("=");
                    if (pos > 0)
                    {
                        // Splitting on every '=' means a value containing '=' is refused; an empty
                        // name or value is refused as well.
                        string[] keyValue = item.Split(new char[] { '=' });
                        Logger.DebugLogging(String.Format("item = {0}", keyValue[0].ToLower()));
                        if (keyValue.Length != 2 || string.IsNullOrEmpty(keyValue[0]) || string.IsNullOrEmpty(keyValue[1]))
                        {
                            ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                                    Resource.NotSpecifiedOption, "name/value", keyProperty);
                            return false;
                        }
                        // The keys name and value are matched ignoring case; any other key fails.
                        switch (keyValue[0].ToLower())
                        {
                            case "name":
                                name = keyValue[1];
                                Logger.DebugLogging(String.Format("name = {0}", name));
                                break;
                            case "value":
                                value = keyValue[1];
                                Logger.DebugLogging(String.Format("value = {0}", value));
                                break;
                            default:
                                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                                        Resource.NotSpecifiedOption, "name/value", keyProperty);
                                return false;
                        }
                    }
                }
                if (string.IsNullOrEmpty(name))
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                            Resource.NotSpecifiedOption, "name/value", keyProperty);
                    return false;
                }
                // A name may appear once per command, compared with case, while matching against
                // existing properties below ignores case.
                if (nameList.Count != 0)
                {
                    if (nameList.Contains(name))
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                                Resource.DuplicateSpecify, "name", name);
                        return false;
                    }
                }
                nameList.Add(name);
                switch (option)
                {
                    case "add":
                        if (string.IsNullOrEmpty(value))
                        {
                            ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                                    Resource.NotSpecifiedOption, "name/value", keyProperty);
                            return false;
                        }
                        // add fails when a property with that name already exists, ignoring case.
                        foreach (CustomProperty property in customPropertyList)
                        {
                            if (string.Compare(property.Name, name, true) == 0)
                            {
                                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                                        Resource.AlreadyDefined, "name", name);
                                return false;
                            }
                        }
                        CustomProperty customPropertyAdd = new CustomProperty();
                        customPropertyAdd.TargetType = ElementType.MachineProfile;
                        customPropertyAdd.Name = name;
                        customPropertyAdd.Value = value;
                        customPropertyAdd.Type = CustomPropertyType.Virtualization;
                        customPropertyList.Add(customPropertyAdd);
                        break;
                    case "delete":
                    case "modify":
                        CustomProperty target = null;
                        foreach (CustomProperty property in customPropertyList)
                        {
                            if (string.Compare(property.Name, name, true) == 0)
                            {
                                target = property;
                                break;
                            }
                        }
                        if (target == null)
                        {
                            ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                                    Resource.NotDefined, "name", name);
                            return false;
                        }
                        if (option == "delete")
                        {
                            // delete drops the property from the list that is assigned to the
                            // profile.
                            customPropertyList.Remove(target);
                            break;
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(value))
                            {
                                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                                        Resource.NotSpecifiedOption, "name/value", keyProperty);
                                return false;
                            }

                            // modify changes the copy held in the list; the name keeps its stored
                            // casing.
                            target.Value = value;

                            break;
                        }
                    default:
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                Resource.TypeError, keyProperty + " Operation Type", option);
                        return false;
                }
            }
            // The final list, existing plus added minus deleted, may hold at most 100 properties.
            if(customPropertyList.Count > 100)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CountOverError, keyProperty);
                return false;
            }

            // The property list replaces the profile's Properties as a whole.
            if (this.profile.CustomSettingProfile == null)
            {
                this.profile.CustomSettingProfile = new CustomSettingProfile();
            }
            this.profile.CustomSettingProfile.Properties = customPropertyList.ToArray();

            return true;
        }

    }
}

/*
 * Implements the "vm create" command, which builds a machine profile from command options and asks
 * the server to create an empty virtual machine from it. ParseParams requires the VM server, VM
 * name, cost, cpu, memory and system disk options. It stores the server, name and OS values in the
 * fields below and adds ISO paths and custom name/value properties. Invoke resolves the server
 * identifier and calls the inherited SetOptionData. It checks LUNs, virtual networks, datastores
 * and ISO files against what that server reports, appends one optical drive per ISO and sends the
 * profile with the resolved OS code. A failed check sets ParameterCheckErrorString during parsing
 * or throws ArgumentException during Invoke.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Group;
using ZenvoNor.Tools.Util;
namespace ZenvoNor.Tools.VM
{
    using CustomProperty = ZenvoNor.Model.CustomProperty;
    using DatastoreFile = ZenvoNor.Model.DatastoreFile;
    using DiskPartition = ZenvoNor.Model.DiskPartition;
    using Machine = ZenvoNor.Model.Machine;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// The first attribute maps "create vm" as an alias of "vm create", and the help and
    /// description keys are given on "vm create".
    /// </summary>
    [Command("create vm", Alias = "vm create")]
    [Command("vm create", Help = "COMMANDVMCreate", Description = "TargetVMCreate")]
    [CommandConstants(Options = new string[] { "-vms", "-vmname", "-cost", "-cpu", "-mem", "-vnet", "-systemdisk", "-extdisk",
        "-osname", "-iso", "-bandcontrol", "-property" }, MinParamNumber = 13)]
    class CreateVM : ZenvoNor.Tools.Group.SetProfile
    {
        // Option key for custom properties, used both to look up the option and inside the error
        // messages built in GetPropertyParameter.
        private const string keyProperty = "-property";

        // Checks run in a fixed order and stop at the first failure, which sets
        // ParameterCheckErrorString and returns false; no positional arguments are accepted, so
        // every input arrives as an option.
        protected override bool ParseParams(string[] args)
        {
            if (CommandParams.Length > 0)
            {
                this.ParameterCheckErrorString = string.Format(
                CultureInfo.CurrentCulture, Resource.IllegalFormatError);
                return false;
            }

            if (!OptionParamTable.ContainsKey("-vms"))
            {
                this.ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.NotOmissible, "-vms");
                return false;
            }
            // -vms and -vmname must each carry exactly one value, and the value is stored only
            // after that check passes.
            if (OptionParamTable["-vms"].Length != 1)
            {
                this.ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.FormatError, "Option Parameter", "-vms");
                return false;
            }

            this.vmServerName = OptionParamTable["-vms"][0];

            if (!OptionParamTable.ContainsKey("-vmname"))
            {
                this.ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.NotOmissible, "-vmname");
                return false;
            }
            if (OptionParamTable["-vmname"].Length != 1)
            {
                this.ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.FormatError, "Option Parameter", "-vmname");
                return false;
            }

            this.vmName = OptionParamTable["-vmname"][0];

            // -cost, -cpu, -mem and -systemdisk are checked here only for presence; their values
            // are not inspected in this method, and CheckOptionParams runs after these checks.
            if (!OptionParamTable.ContainsKey("-cost"))
            {
                this.ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.NotOmissible, "-cost");
                return false;
            }

            if (!OptionParamTable.ContainsKey("-cpu"))
            {
                this.ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.NotOmissible, "-cpu");
                return false;
            }
            if (!OptionParamTable.ContainsKey("-mem"))
            {
                this.ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.NotOmissible, "-mem");
                return false;
            }
            if (!OptionParamTable.ContainsKey("-systemdisk"))
            {
                this.ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.NotOmissible, "-systemdisk");
                return false;
            }

            if (!CheckOptionParams())
            {
                return false;
            }

            // isSysLocation is an inherited flag that must be true once CheckOptionParams has run;
            // otherwise the datastore is reported as not omissible.
            if (!this.isSysLocation)
            {
                this.ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.NotOmissible, "datastore");
                return false;
            }

            // -osname is optional and keeps one raw value, which Invoke later resolves either as a
            // number or as a name.
            if (OptionParamTable.ContainsKey("-osname"))
            {
                if (OptionParamTable["-osname"].Length != 1)
                {
                    this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.FormatError, "Option Parameter", "-osname");
                    return false;
                }
                this.osNameOrCode = OptionParamTable["-osname"][0];
            }

            // -iso accepts one or more paths; all are appended in the order given and later
            // checked by CheckISO.
            if (OptionParamTable.ContainsKey("-iso"))
            {
                if (OptionParamTable["-iso"].Length < 1)
                {
                    this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.FormatError, "Option Parameter", "-iso");
                    return false;
                }

                this.devicePathList.AddRange(OptionParamTable["-iso"]);
            }

            // -property values are written straight into profile.CustomSettingProfile, so this
            // step already changes the profile during parsing.
            if (OptionParamTable.ContainsKey(keyProperty))
            {
                if (!this.GetPropertyParameter(OptionParamTable[keyProperty]))
                {
                    return false;
                }
            }

            return true;
        }

        // True only for a zero size on a disk with the Thin or Thick bit: size 0 with Thin gives
        // true, size 0 with neither bit gives false, size 10 with Thick gives false.
        protected override bool IsNotOmmitExtDiskSize(long size, DiskType type)
        {
            return (size == 0 && (type & (DiskType.Thin | DiskType.Thick)) != 0);
        }

        // Raw disks skip the inherited size range check and pass with a null message; every other
        // type defers to the base implementation.
        protected override bool CheckDiskSizeRange(string key, DiskType diskType, int size, out string errorMsg)
        {
            // The skip applies only when every bit of DiskType.Raw is set in diskType.
            if ((diskType & DiskType.Raw) == DiskType.Raw)
            {
                errorMsg = null;
                return true;
            }

            return base.CheckDiskSizeRange(key, diskType, size, out errorMsg);
        }

        // The call order matters: SetOptionData fills the profile first, UpdateOptionData then
        // rewrites LUN disks and validates networks and datastores, CheckISO must pass before
        // SetISOOptionData adds drives, and only then is the profile sent.
        protected override string Invoke()
        {
            Machine vm = new Machine();
            vm.Name = this.vmName;

            int hitCount = 0;
            // Resolves the -vms server name into the identifier used by every later server call in
            // this command.
            Guid vmsId = Util.Utility.GetVMServerIdByVmsName(vmServerName, out hitCount);

            this.SetOptionData();
            this.UpdateOptionData(vmsId);
            this.CheckISO(vmsId);
            this.SetISOOptionData();

            // Without -osname the code stays 0 and is sent as 0.
            int osnameCode = 0;
            if (!String.IsNullOrEmpty(this.osNameOrCode))
            {
                osnameCode = GetOsNameCode(osNameOrCode);
            }
            
            // The server's reply string becomes the command result.
            string result = Context.Instance.Proxy.CreateEmptyVirtualMachine(vm, vmsId, this.profile, osnameCode);

            return result;
        }

        // Throws on the first ISO path that matches no ISO file name the server lists for this VM
        // server; the comparison is exact and case-sensitive, and nothing is checked when no -iso
        // was given.
        private void CheckISO(Guid vmsId)
        {
            // The ISO list is fetched once and reused for every requested path.
            DatastoreFile[] isoArray = Context.Instance.Proxy.EnumerateISODatastoreFile(
                Guid.Empty, Guid.Empty, Guid.Empty, vmsId);

            foreach (string devicePath in this.devicePathList)
            {
                bool isExist = false;
                foreach (DatastoreFile iso in isoArray)
                {
                    if (iso.Name == devicePath)
                    {
                        isExist = true;
                        break;
                    }
                }

                if (!isExist)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "iso", devicePath));
                }
            }
        }

        // Rebuilds the storage list instead of adding to it: existing profiles first, then one
        // optical drive per ISO in the order given, and SetItems replaces the whole collection;
        // one system disk plus two ISO paths gives three entries.
        private void SetISOOptionData()
        {
            List<StorageProfile> newStorageProfileList = new List<StorageProfile>();

            if (this.profile.StorageProfiles.Count > 0)
            {
                newStorageProfileList.AddRange(this.profile.StorageProfiles);
            }

            foreach (string devicePath in this.devicePathList)
            {
                StorageProfile profile = new StorageProfile();

                // Each drive uses the ISO path as both its device path and its name and requests
                // no action.
                profile.Type = StorageType.OpticalDrive;
                profile.DevicePath = devicePath;
                profile.Name = devicePath;
                profile.Request = ProfileRequest.None;
                profile.ResourceType = ResourceType.DvdDrive;

                newStorageProfileList.Add(profile);
            }

            this.profile.StorageProfiles.SetItems(newStorageProfileList.ToArray());
        }

        // A numeric string is taken as the code directly, e.g. "12" gives 12; other text is looked
        // up by name with OperatingSystemType.None.
        private int GetOsNameCode(string OsName)
        {
            int osnameCode = -1;

            if (!Int32.TryParse(OsName, out osnameCode))
            {
                osnameCode = Util.Utility.GetOsNameCode(osNameOrCode, OperatingSystemType.None);
            }

            // -1 marks a failed name lookup, and a parsed "-1" is rejected here too.
            if (osnameCode == -1)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "osname", OsName));
            }

            return osnameCode;
        }

        // Checks and completes the profile against the target server in three passes: raw-device
        // extended disks, then network profiles, then extended-disk locations. Any mismatch throws
        // ArgumentException, leaving earlier changes in place.
        private void UpdateOptionData(Guid vmsId)
        {
            // Only extended disks whose type has a raw virtual or raw physical bit are visited;
            // their Condition holds the LUN name on entry.
            foreach (StorageProfile profile in this.EnumerateExtStorageProfile(this.IsRdmDisk))
            {
                // The LUN list is fetched again for each such disk, and names compare
                // case-insensitively.
                LunSetting[] lunArray = Context.Instance.Proxy.EnumerateLunSetting(vmsId);
                LunSetting lun = lunArray.FirstOrDefault(
                        l => (string.Compare(l.Name, profile.Condition, true) == 0));

                if (lun == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, " lun", profile.Condition));
                }

                // LUNs marked InUse or Dirty are rejected.
                if (lun.LunStatus == LunStatus.InUse || lun.LunStatus == LunStatus.Dirty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotUsed, lun.Name));
                }

                // Once matched, the search condition is cleared, the size is set to 0 and the
                // LUN's identifiers, device, partition and name are copied into the profile.
                profile.Condition = null;
                profile.Size = 0;
                profile.UniqueId = lun.UniqueId;
                profile.DeviceName = lun.DeviceName;
                profile.DiskPartitionId = lun.DiskPartitionId;
                profile.Name = lun.Name;
            }

            if (this.profile.NetworkProfiles != null)
            {
                DeviceVlanCollection deviceVlanCollection = Context.Instance.Proxy.EnumerateDeviceVlanByVMServerId(vmsId);

                foreach (NetworkProfile networkProfile in this.profile.NetworkProfiles)
                {
                    // Each network profile's ConnectedDevice must name a device VLAN on this
                    // server, ignoring case; matched profiles are set to the network adapter type.
                    if (!deviceVlanCollection.Exists(deviceVlan => deviceVlan.Name.Equals(networkProfile.ConnectedDevice, StringComparison.OrdinalIgnoreCase)))
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "vnet", networkProfile.ConnectedDevice));
                    }
                
                    networkProfile.Type = NetworkType.NetworkAdapter;
                }
            }

            if (this.profile.StorageProfiles != null)
            {
                // Only partitions flagged as datastores and having a name are kept, so the name
                // comparison below never meets a null name.
                DiskPartitionCollection diskCollection = new DiskPartitionCollection();

                foreach (DiskPartition disk in Context.Instance.Proxy.EnumerateDiskPartitionByMachineId(vmsId))
                {
                    if ((disk.Type & DiskType.DataStore) != 0 && disk.Name != null)
                    {
                        diskCollection.Add(disk);
                    }
                }

                foreach (StorageProfile storageProfile in this.profile.StorageProfiles)
                {
                    // Here extended disks are picked by the DiskType flag, while the LUN pass
                    // above picks them by StorageType; each such disk's Location must name one of
                    // the kept datastores, ignoring case.
                    if ((storageProfile.DiskType & DiskType.ExtendedDisk) != 0)
                    {
                        if (!diskCollection.Exists(diskPartition => diskPartition.Name.Equals(storageProfile.Location, StringComparison.OrdinalIgnoreCase)))
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "datastore ", storageProfile.Location));
                        }
                    }
                }
            }
        }

        // Returns an empty sequence when there is no profile or storage list; otherwise a lazy
        // filter, so the predicate runs while the caller enumerates.
        private IEnumerable<StorageProfile> EnumerateStorageProfile(Func<StorageProfile, bool> predicate)
        {
            if (this.profile == null || this.profile.StorageProfiles == null)
            {
                return Enumerable.Empty<StorageProfile>();
            }

            return this.profile.StorageProfiles.Where(predicate);
        }

        // Chains the caller's predicate with IsExtDisk, so UpdateOptionData sees only extended
        // disks that also satisfy IsRdmDisk.
        private IEnumerable<StorageProfile> EnumerateExtStorageProfile(Func<StorageProfile, bool> predicate)
        {
            return this.EnumerateStorageProfile(predicate).Where(this.IsExtDisk);
        }
        
        private bool IsExtDisk(StorageProfile profile)
        {
            return (profile.Type == StorageType.ExtendedDisk);
        }

        private bool IsRdmDisk(StorageProfile profile)
        {
            DiskType type = profile.DiskType;

            // True when either the Raw_Virtual or the Raw_Physical bit is present.
            return !((type & (DiskType.Raw_Virtual | DiskType.Raw_Physical)) == 0);
        }

        // Each property must hold exactly two comma-separated items, one name=... and one
        // value=..., in either order; "name=tier,value=gold" yields the pair tier/gold.
        private bool GetPropertyParameter(string[] parameterArray)
        {
            if (parameterArray == null || parameterArray.Length < 1)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // The option values are regrouped by the utility first; each resulting string is then
            // treated as one property.
            string[] propertyArray = Util.Utility.GetJoinedStringArrayByComma(parameterArray, ',');

            Dictionary<string, string> nameValueTable = new Dictionary<string, string>();

            foreach (string property in propertyArray)
            {
                Logger.DebugLogging(string.Format("parameter = {0}", property));

                string[] itemArray = property.Split(',');
                if (itemArray.Length != 2)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                    return false;
                }

                string name = null;
                string value = null;

                foreach (string item in itemArray)
                {
                    // An item with no '=' or with '=' inside its value splits into a part count
                    // other than two and fails, as does an empty key or value.
                    string[] itemPropertyArray = item.Split('=');

                    Logger.DebugLogging(string.Format("item = {0}", itemPropertyArray[0].ToLower()));

                    if (itemPropertyArray.Length != 2 || string.IsNullOrEmpty(itemPropertyArray[0]) || string.IsNullOrEmpty(itemPropertyArray[1]))
                    {
                        this.ParameterCheckErrorString = string.Format(
                            CultureInfo.CurrentCulture, Resource.NotSpecifiedOption, "name/value", keyProperty);

                        return false;
                    }

                    // Keys match case-insensitively, and any key other than name or value fails.
                    switch (itemPropertyArray[0].ToLower())
                    {
                        case "name":
                            name = itemPropertyArray[1];

                            Logger.DebugLogging(string.Format("name = {0}", name));
                            break;

                        case "value":
                            value = itemPropertyArray[1];

                            Logger.DebugLogging(string.Format("value = {0}", value));
                            break;

                        default:
                            this.ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture, Resource.NotSpecifiedOption, "name/value", keyProperty);

                            return false;
                    }
                }

                // Catches two items with the same key, e.g. "name=a,name=b", which leaves value
                // null.
                if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(value))
                {
                    this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.NotSpecifiedOption, "name/value", keyProperty);

                    return false;
                }

                // Names are compared as case-sensitive dictionary keys, so the same name given
                // twice fails while "A" and "a" are both kept.
                if (nameValueTable.Count != 0 && nameValueTable.ContainsKey(name))
                {
                    this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.DuplicateSpecify, "name", name);

                    return false;
                }

                nameValueTable.Add(name, value);
            }

            // More than 100 properties are rejected, checked only after every entry has been
            // parsed.
            if (nameValueTable.Count > 100)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CountOverError, keyProperty);
                return false;
            }

            // The custom setting profile is created on demand, and its Properties array is
            // replaced rather than merged.
            if (this.profile.CustomSettingProfile == null)
            {
                this.profile.CustomSettingProfile = new CustomSettingProfile();
            }

            List<CustomProperty> properties = new List<CustomProperty>();

            foreach (KeyValuePair<string, string> pair in nameValueTable)
            {
                CustomProperty customProperty = new CustomProperty();
                // Every property is targeted at the machine profile element type.
                customProperty.TargetType = ElementType.MachineProfile;
                customProperty.Name = pair.Key;
                customProperty.Value = pair.Value;

                properties.Add(customProperty);
            }

            this.profile.CustomSettingProfile.Properties = properties.ToArray();
            return true;
        }

        #region フィールド変数

        // Values filled by ParseParams and read by Invoke and its helpers.
        private string vmServerName = string.Empty;
        private string vmName = string.Empty;
        private string osNameOrCode = string.Empty;
        private string sysLocation = string.Empty;
        // ISO paths from -iso in the order given, read by CheckISO and SetISOOptionData.
        private List<string> devicePathList = new List<string>();

        #endregion
    }
}

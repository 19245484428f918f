/*
 * Adds one disk volume to the disk settings of a host in a General group, of a General group
 * itself, or of a Physical, VM or VMServer group. ParseParams splits the arguments into the group
 * path, an optional host name, the disk array and volume names, and the -hbanum, -lun, -after,
 * -hostip and -nicno options, and stores them in fields. Invoke must run after it, because it
 * reads only those fields. It resolves each name through the proxy and rejects a volume already
 * registered for the same target. It then builds a new HostDiskInformation entry and writes the
 * target's whole entry list back in one update call.
 */
using System;
using System.Net;
using System.Globalization;
using System.Collections.Generic;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using ZenvoNor.Tools.Util;
using DiskArray = ZenvoNor.Model.DiskArray;
using DiskVolume = ZenvoNor.Model.DiskVolume;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using LogicalDiskRelation = ZenvoNor.Model.LogicalDiskRelation;

namespace ZenvoNor.Tools.Storage
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    ///  Class that implements the addstorage command.
    /// </summary>
    [Command("addstorage", Alias = "add storage")]
    [Command("add storage", Help = "COMMANDAddStorage", Description = "TargetAddStorage")]
    [CommandConstants(MinParamNumber = 3, Options = new string[] { "-hbanum", "-lun", "-after", "-hostip", "-nicno" })]
    internal class AddStorage : CommandBase
    {
        // The first five fields hold objects that Invoke resolves through the proxy; the fields
        // after them hold the parsed arguments.
        private ServerGroup group = null;
        private ServerDefinition host = null;
        private DiskArray diskArray = null;
        private DiskVolume diskVolume = null;
        private ServerDefinitionCollection defList = null;
        private string groupPath = "";
        // After parsing this is an empty string rather than null when no host was given, and an
        // empty name makes the group itself the target.
        private string hostName = null;
        private string diskArrayName = null;
        private string diskVolumeName = null;
        // Empty means no HBA number was given; otherwise it holds a decimal from 0 to 9999 in
        // canonical form.
        private string hbaNumber = "";
        // -1 is the unset value; Invoke also forces -1 for Symmetrix and SmisService arrays and
        // for Volume-type volumes.
        private int lunNumber = -1;
        // Set by -after and copied into the new entry's BootDevice flag.
        private bool connectAfter = false;
        // At most one of hostIp and nicno is set; hostIp needs a host name and nicno needs its
        // absence.
        private string hostIp = "";
        private string nicno = "";

        /// <summary>
        /// Parses the parameter.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <returns>Is normal end.</returns>
        protected override bool ParseParams(string[] args)
        {
            // Set only the required parameters for fields.
            this.group = null;
            this.groupPath = "";
            this.hostName = null;
            this.diskArrayName = null;
            this.diskVolumeName = null;
            this.hbaNumber = "";
            // Slashes become backslashes, so a path typed as a/b is passed to the group query as
            // a\b.
            this.groupPath = args[0].Replace("/", "\\");

            // Three positional entries mean group, array and volume, with the group as the target;
            // four entries put a host name between the group and the array.
            if (this.CommandParams.Length == 3)
            {
                // An empty host name, not null, is what Invoke and the -hostip and -nicno checks
                // test for.
                this.hostName = string.Empty;
                this.diskArrayName = this.CommandParams[1];
                this.diskVolumeName = this.CommandParams[2];
            }
            else if (this.CommandParams.Length == 4)
            {
                this.hostName = this.CommandParams[1];
                this.diskArrayName = this.CommandParams[2];
                this.diskVolumeName = this.CommandParams[3];
            }
            else
            {
                // Any other count fails parsing, and the message is left in
                // ParameterCheckErrorString for the caller.
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // These per-call flags catch a repeated -lun or -after; -hbanum, -hostip and -nicno
            // catch repeats by finding their field already non-empty.
            bool isSetLun = false;
            bool isSetConnectAfter = false;
            this.hostIp = "";
            this.nicno = "";
            this.lunNumber = -1;
            this.connectAfter = false;

            // Analyze parameters.
            for (int i = this.CommandParams.Length; i < args.Length; i++)
            {
                // Options follow the positional entries and match regardless of case, and each
                // option that takes a value advances i past that value.
                switch (args[i].ToLower(CultureInfo.CurrentCulture))
                {
                    case "-hbanum":
                        int hba = 0;

                        if (!string.IsNullOrEmpty(this.hbaNumber))
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Parameter", args[i]);
                            return false;
                        }

                        // Pre-increment moves i onto the option's value; if there is none, args[i
                        // - 1] makes the error name the option itself.
                        if (++i >= args.Length)
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, args[i - 1]);
                            return false;
                        }

                        // Only 0 to 9999 is accepted, and the field is rewritten from the parsed
                        // number, so 0012 is stored as 12.
                        if (!int.TryParse(args[i], out hba) || hba < 0 || hba > 9999)
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, args[i - 1], args[i]);
                            return false;
                        }
                        else
                        {
                            this.hbaNumber = hba.ToString();
                        }

                        break;

                    case "-lun":
                        if (isSetLun)
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Parameter", args[i]);
                            return false;
                        }

                        if (++i >= args.Length)
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, args[i - 1]);
                            return false;
                        }

                        // TryParse writes straight into lunNumber, and any non-negative integer is
                        // accepted: -lun 5 stores 5, while -lun -1 is rejected.
                        if (!int.TryParse(args[i], out this.lunNumber) || this.lunNumber < 0)
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, args[i - 1], args[i]);
                            return false;
                        }

                        isSetLun = true;

                        break;

                    case "-after":
                        if (isSetConnectAfter)
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Parameter", args[i]);
                            return false;
                        }

                        // -after takes no value, so i is not advanced.
                        isSetConnectAfter = true;
                        this.connectAfter = true;

                        break;

                    case "-hostip":
                        // -hostip is accepted only when a host name was given, which lets Invoke
                        // read this.host when it looks up the address.
                        if (string.IsNullOrEmpty(this.hostName))
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-hostip", this.hostIp);
                            return false;
                        }
                        if (!string.IsNullOrEmpty(this.hostIp))
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Parameter", args[i]);
                            return false;
                        }
                        // -hostip and -nicno exclude each other, whichever of them comes first.
                        if (!string.IsNullOrEmpty(this.nicno))
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-hostip", "-nicno");
                            return false;
                        }

                        if (++i >= args.Length)
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, args[i - 1]);
                            return false;
                        }

                        IPAddress ipAddr = null;
                        // Only the address syntax is checked here; Invoke later requires the
                        // address to be defined on the host.
                        if (!IPAddress.TryParse(args[i], out ipAddr))
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, args[i - 1], args[i]);
                            return false;
                        }
                        else
                        {
                            // The raw text is kept rather than the parsed IPAddress, and Invoke
                            // compares it with each defined address's string form, ignoring case.
                            this.hostIp = args[i];
                        }

                        break;

                    case "-nicno":
                        // -nicno is the group-level counterpart of -hostip and is refused when a
                        // host name was given.
                        if (!string.IsNullOrEmpty(this.hostName))
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-nicno", i + 1 < args.Length ? args[i + 1] : string.Empty);
                            return false;
                        }
                        if (!string.IsNullOrEmpty(this.hostIp))
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-hostip", "-nicno");
                            return false;
                        }

                        if (++i >= args.Length)
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, args[i - 1]);
                            return false;
                        }

                        // The value is one integer or two integers split by a slash: 1 and 1/2
                        // pass, 1/2/3 fails with three parts, and 1/ fails because its empty
                        // second part does not parse.
                        string[] nicnoStrArray = args[i].Split('/');
                        if (nicnoStrArray.Length > 2)
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, args[i - 1], args[i]);
                            return false;
                        }

                        int intValue;
                        foreach (string entry in nicnoStrArray)
                        {
                            if (!int.TryParse(entry, out intValue))
                            {
                                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, args[i - 1], args[i]);
                                return false;
                            }
                        }

                        // Stored exactly as typed, and later copied unchanged into the entry's
                        // HostAddress.
                        this.nicno = args[i];

                        break;

                    default:
                        // Any other word ends parsing with an error, including a stray value with
                        // no option before it.
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ValueUnKnown, "Parameter", args[i]);
                        return false;
                }
            }

            // Parameter double check.
            if (string.IsNullOrEmpty(this.diskArrayName))
            {
                // These checks catch array or volume names given as empty strings, which the
                // positional count alone does not exclude.
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotDefined, "DiskArrayName", this.diskArrayName);
                return false;
            }

            if (string.IsNullOrEmpty(this.diskVolumeName))
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotDefined, "DiskVolumeName", this.diskVolumeName);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Exec.
        /// </summary>
        /// <returns>Message.</returns>
        protected override string Invoke()
        {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            // Get server group.
            this.group = proxy.QueryGroupByPath(ViewType.GroupView, this.groupPath);

            // Unknown is only a starting value: every path below either sets Host, Group or Model
            // or throws.
            ProfileSource targetType = ProfileSource.Unknown;

            // Get host, if host name was specified.
            if (!string.IsNullOrEmpty(this.hostName))
            {
                // A host target requires a General group, and the host is looked up among that
                // group's server definitions by name, ignoring case through ToUpper.
                targetType = ProfileSource.Host;

                if (this.group.Type != ServerGroupType.General)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "GroupType", this.group.Type));
                }

                this.defList = proxy.EnumerateServerDefinitionOfGroup(this.group.Identifier);
                this.host = null;
                foreach (ServerDefinition def in this.defList)
                {
                    if (this.hostName.ToUpper(CultureInfo.CurrentCulture) == def.HostName.ToUpper(CultureInfo.CurrentCulture))
                    {
                        this.host = def;
                        break;
                    }
                }

                if (this.host == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotDefined, "HostName", this.hostName));
                }
            }
            else
            {
                // Without a host, a General group is itself the target, while Physical, VM and
                // VMServer groups are treated as models; any other group type is refused.
                if (this.group.Type == ServerGroupType.General)
                {
                    targetType = ProfileSource.Group;
                }
                else if (this.group.Type == ServerGroupType.Physical || this.group.Type == ServerGroupType.VM || this.group.Type == ServerGroupType.VMServer)
                {
                    targetType = ProfileSource.Model;
                }
                else
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "GroupType", this.group.Type));
                }
            }

            // Get disk array.
            this.diskArray = null;
            // Array names match regardless of case, and the first match wins.
            foreach (DiskArray array in proxy.EnumerateDiskArray())
            {
                if (this.diskArrayName.ToUpper(CultureInfo.CurrentCulture) == array.Name.ToUpper(CultureInfo.CurrentCulture))
                {
                    this.diskArray = array;
                    break;
                }
            }

            if (this.diskArray == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotDefined, "DiskArrayName", this.diskArrayName));
            }

            // Get disk volume.
            ManagerType type = ZenvoNor.Tools.Util.Utility.GetStorageTypeByDiskArry(this.diskArray);
            // Volume names match regardless of case, except on NetAppStorage and SmisService
            // arrays, where the case must match exactly.
            StringComparison comparison = StringComparison.CurrentCultureIgnoreCase;
            if (type == ManagerType.NetAppStorage || type == ManagerType.SmisService)
            {
                comparison = StringComparison.CurrentCulture;
            }

            this.diskVolume = null;
            // Only Managed volumes are candidates, so a volume that is only discovered is reported
            // as not defined.
            foreach (DiskVolume volume in proxy.EnumerateDiskVolumeByDiskArrayIdAndManaged(this.diskArray.Identifier, ManagedStatus.Managed))
            {
                if (this.diskVolumeName.Equals(volume.Name, comparison))
                {
                    this.diskVolume = volume;
                    break;
                }
            }

            if (this.diskVolume == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotDefined, "DiskVolumeName", this.diskVolumeName));
            }

            //Check registered disk.
            List<HostDiskInformation> newHostDiskInfo = new List<HostDiskInformation>();
            // The current entries come from either the host's settings or the group's, depending
            // on the target, and the whole list is later written back with the new entry appended.
            if (targetType == ProfileSource.Host)
            {
                newHostDiskInfo.AddRange(proxy.EnumerateHostDiskSetting(this.host.Identifier, Guid.Empty));
            }
            else
            {
                newHostDiskInfo.AddRange(proxy.EnumerateServerGroupDiskSetting(this.group.Identifier));
            }

            // The new entry gets its host address below and its remaining fields only after the
            // duplicate and address checks have passed.
            HostDiskInformation newDisk = new HostDiskInformation(new LogicalDiskRelation(Guid.Empty, Guid.Empty));

            // Sorted by disk index in ascending order.
            newHostDiskInfo.Sort((HostDiskInformation comp1, HostDiskInformation comp2) => { return comp1.DiskIndex - comp2.DiskIndex; });

            // Entries whose ParentType differs from the target are dropped, so they are neither
            // checked for duplicates nor included in the update.
            newHostDiskInfo.RemoveAll((HostDiskInformation hostdisk) => { return hostdisk.ParentType != targetType; });

            for (int i = 0; i < newHostDiskInfo.Count; i++)
            {
                HostDiskInformation disk = newHostDiskInfo[i];

                // Matching by volume identifier rather than by name stops the same volume from
                // being added twice to one target.
                if (disk.DiskVolume.Identifier == this.diskVolume.Identifier)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "DiskVolumeName", this.diskVolumeName));
                }
            }

            // Symmetrix and SmisService arrays get no LUN, overriding any -lun that was given.
            if (type == ManagerType.Symmetrix || type == ManagerType.SmisService)
            {
                this.lunNumber = -1;
            }

            // For a Volume-type volume, the host address comes from -hostip or -nicno, or is empty
            // if neither was given, and LUN and HBA are cleared; other volume types keep LUN and
            // HBA but refuse both address options.
            if (this.diskVolume.Type == DiskVolumeType.Volume)
            {
                if (string.IsNullOrEmpty(this.hostIp) && string.IsNullOrEmpty(this.nicno))
                {
                    newDisk.HostAddress = string.Empty;
                }
                else if (!string.IsNullOrEmpty(this.hostIp))
                {
                    // this.host is non-null here, because ParseParams accepts -hostip only
                    // together with a host name.
                    List<IpAddressDefinition> ipList = new List<IpAddressDefinition>(proxy.EnumerateIPAddressDefinitionByServerDefinitionId(this.host.Identifier));
                    IpAddressDefinition ip = ipList.Find(item => item.IpAddress.ToString().Equals(hostIp, StringComparison.CurrentCultureIgnoreCase));

                    if (ip == null)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotDefined, "-hostip", this.hostIp));
                    }

                    newDisk.HostAddress = this.hostIp;
                }
                else if (!string.IsNullOrEmpty(this.nicno))
                {
                    newDisk.HostAddress = this.nicno;
                }

                this.lunNumber = -1;
                this.hbaNumber = "";
            }
            else
            {
                if (!string.IsNullOrEmpty(this.hostIp))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify, "-hostip"));
                }
                if (!string.IsNullOrEmpty(this.nicno))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify, "-nicno"));
                }
            }

            // Create the registration data.
            newDisk.DiskArray = this.diskArray;
            newDisk.DiskVolume = this.diskVolume;
            // Indexes continue from the number of kept entries: with two existing entries for the
            // target, the new disk gets index 3.
            newDisk.DiskIndex = newHostDiskInfo.Count + 1;
            newDisk.HbaNumber = this.hbaNumber;
            newDisk.Lun = this.lunNumber;
            // The -after flag is recorded as the entry's BootDevice.
            newDisk.BootDevice = this.connectAfter;

            // Add
            newHostDiskInfo.Add(newDisk);

            // The update receives the full list: the existing entries in index order, followed by
            // the new one.
            if (targetType == ProfileSource.Host)
            {
                // Register disk information for the host.
                proxy.UpdateHostDiskSetting(this.host.Identifier, newHostDiskInfo.ToArray());
            }
            else
            {
                // Register disk information for Server Group
                proxy.UpdateServerGroupDiskSetting(this.group.Identifier, newHostDiskInfo.ToArray());
            }

            // End process.
            return null;
        }
    }
}

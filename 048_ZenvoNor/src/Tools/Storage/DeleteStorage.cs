/*
 * Removes one disk volume from, or with -all clears, the disk settings of a host in a General
 * group, of a General group, or of a Physical, VM or VMServer group. ParseParams fills the fields
 * from the group path, an optional host name, the optional array and volume names, and the -all
 * and -i flags; Invoke reads only those fields. Invoke may ask for confirmation first. It then
 * resolves the group, host, array and volume through the proxy, drops the matching entry from the
 * target's current list and writes the rest back, or writes an empty list when -all is set.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.UniversalConnector;
using ZenvoNor.Tools.Util;
using DiskArray = ZenvoNor.Model.DiskArray;
using DiskVolume = ZenvoNor.Model.DiskVolume;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.Tools.Storage
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    ///  Class that implements the deletestorage command.
    /// </summary>
    [Command("deletestorage", Alias = "delete storage")]
    [Command("delete storage", Help = "COMMANDDeleteStorage", Description = "TargetDeleteStorage")]
    [Command("del storage", Alias = "delete storage")]
    [Command("delstorage", Alias = "delete storage")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 5, Options = new string[] { "-all", "-i" })]
    internal class DeleteStorage : CommandBase
    {
        // These objects are resolved by Invoke; the string and flag fields below are set by
        // ParseParams.
        private ServerGroup group = null;
        private ServerDefinition host = null;
        private DiskArray diskArray = null;
        private DiskVolume diskVolume = null;
        private ServerDefinitionCollection defList = null;
        private string groupPath = "";
        private string hostName = null;
        private string diskArrayName = null;
        private string diskVolumeName = null;
        // Set by -i, and makes Invoke prompt before any proxy call.
        private bool confirm = false;
        // Set by -all, and replaces the target's whole entry list with an empty one.
        private bool allDelete = false;

        /// <summary>
        /// Gets the minimum parameter number.
        /// </summary>
        /// <value>The minimum parameter number.</value>
        private int MinParameterNumber
        {
            // Same bound as MinParamNumber on the CommandConstants attribute.
            get { return 2; }
        }

        /// <summary>
        /// Gets the maximum parameter number.
        /// </summary>
        /// <value>The maximum parameter number.</value>
        private int MaxParameterNumber
        {
            // Same bound as MaxParamNumber on the CommandConstants attribute.
            get { return 5; }
        }

        /// <summary>
        /// Parses the parameter.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <returns>Is normal end.</returns>
        protected override bool ParseParams(string[] args)
        {
            // Set only the required parameters for fields.
            this.groupPath = string.Empty;
            this.hostName = null;
            this.diskArrayName = null;
            this.diskVolumeName = null;
            this.confirm = false;
            this.allDelete = false;

            // Slashes become backslashes before Utility.CheckView processes the group path.
            this.groupPath = Utility.CheckView(args[0].Replace("/", "\\"), ViewType.GroupView);

            // One positional entry is the group alone; two add a host name; three give array and
            // volume for the group; four give host, array and volume.
            if (this.CommandParams.Length != 1)
            {
                if (this.CommandParams.Length == 2)
                {
                    this.hostName = this.CommandParams[1];
                }
                else if (this.CommandParams.Length == 3)
                {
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
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                    return false;
                }
            }

            // Analyze parameters.
            for (int i = this.CommandParams.Length; i < args.Length; i++)
            {
                // Option names match regardless of case, and neither option takes a value, so i is
                // never advanced inside the switch.
                switch (args[i].ToLower(CultureInfo.CurrentCulture))
                {
                    case "-all":
                        Utility.CheckFlg(ref this.allDelete, args[i]);
                        break;

                    case "-i":
                        Utility.CheckFlg(ref this.confirm, args[i]);
                        break;

                    default:
                        // Any word other than -all or -i ends parsing with an error.
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", args[i]);
                        return false;
                }
            }

            // Parameter double check.
            if (!this.allDelete)
            {
                // Without -all, both array and volume are required, so the group-only and
                // host-only forms are valid only together with -all.
                if (string.IsNullOrEmpty(this.diskArrayName))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotDefined, "Parameter", "DiskArrayName");
                    return false;
                }

                if (string.IsNullOrEmpty(this.diskVolumeName))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotDefined, "Parameter", "DiskVolumeName");
                    return false;
                }
            }
            else if (this.allDelete)
            {
                // With -all, naming an array or volume is an error, because every entry of the
                // target is removed anyway.
                if (!string.IsNullOrEmpty(this.diskArrayName))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "DiskArrayName", "-all");
                    return false;
                }

                if (!string.IsNullOrEmpty(this.diskVolumeName))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "DiskVolumeName", "-all");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Exec.
        /// </summary>
        /// <returns>Message.</returns>
        protected override string Invoke()
        {
            // Only the answer y, in either case, goes on; anything else prints Resource.Break and
            // returns before the group is even queried.
            if (this.confirm)
            {
                Console.WriteLine(Resource.Confirmation);
                string input = Console.ReadLine();

                if (!input.Equals("y", StringComparison.CurrentCultureIgnoreCase))
                {
                    Console.WriteLine(Resource.Break);
                    return null;
                }

                Console.WriteLine(Resource.Continue);
            }

            ProfileSource targetType = ProfileSource.Unknown;
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            // Get server group.
            try
            {
                this.group = proxy.QueryGroupByPath(ViewType.GroupView, this.groupPath);
            }
            catch (Exception ex)
            {
                // A failed group lookup is reported as not found, with the caught exception's
                // inner exception attached.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "GroupName", this.groupPath), ex.InnerException);
            }

            // Get host, if host name was specified.
            if (!string.IsNullOrEmpty(this.hostName))
            {
                // A host target requires a General group, and the host is found by name, ignoring
                // case.
                targetType = ProfileSource.Host;
                if (this.group.Type != ServerGroupType.General)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.OnlySpecifyError, "GroupPath"));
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
                // Without a host, a General group is the target itself, while Physical, VM and
                // VMServer groups are treated as models; other types are refused.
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
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.OnlySpecifyError, "GroupPath/ModelPath"));
                }
            }

            // Get disk registration information.
            List<HostDiskInformation> currentHost = new List<HostDiskInformation>();

            // Disk Volume Specified.
            if (!this.allDelete)
            {
                this.diskArray = null;
                foreach (DiskArray array in proxy.EnumerateDiskArray())
                {
                    // Array names match regardless of case, and the first match wins.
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
                ManagerType type = Utility.GetStorageTypeByDiskArry(this.diskArray);
                // Volume names ignore case, except on NetAppStorage and SmisService arrays, where
                // the case must match exactly.
                StringComparison comparison = StringComparison.CurrentCultureIgnoreCase;
                if (type == ManagerType.NetAppStorage || type == ManagerType.SmisService)
                {
                    comparison = StringComparison.CurrentCulture;
                }

                this.diskVolume = null;
                // Only Managed volumes are searched, so a volume that is only discovered cannot be
                // named here.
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
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotDefined, "DisiVolumeName", this.diskVolumeName));
                }

                // Get current connected disks.
                if (targetType == ProfileSource.Host)
                {
                    currentHost.AddRange(proxy.EnumerateHostDiskSetting(this.host.Identifier, Guid.Empty));
                }
                else
                {
                    currentHost.AddRange(proxy.EnumerateServerGroupDiskSetting(this.group.Identifier));
                }

                // Sorted by disk index in ascending order.
                currentHost.Sort((HostDiskInformation comp1, HostDiskInformation comp2) => { return comp1.DiskIndex - comp2.DiskIndex; });

                // Only entries of the target's ParentType are kept, and these remaining entries
                // are what is written back.
                currentHost.RemoveAll((HostDiskInformation hostdisk) => { return hostdisk.ParentType != targetType; });

                bool targetExist = false;
                foreach (HostDiskInformation disk in currentHost)
                {
                    // The first entry with the same volume identifier is removed; the break is
                    // required because continuing a foreach over a List after Remove throws
                    // InvalidOperationException.
                    if (disk.DiskVolume.Identifier == this.diskVolume.Identifier)
                    {
                        targetExist = true;
                        currentHost.Remove(disk);
                        break;
                    }
                }

                // A volume that exists but is not registered for this target is reported as not
                // defined.
                if (!targetExist)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotDefined, "DiskVolumeName", this.diskVolumeName));
                }
            }

            // Update registration data.
            if (targetType == ProfileSource.Host)
            {
                // With -all, currentHost is still empty here, so the target's whole disk list is
                // replaced by an empty one.
                proxy.UpdateHostDiskSetting(this.host.Identifier, currentHost.ToArray());
            }
            else
            {
                proxy.UpdateServerGroupDiskSetting(this.group.Identifier, currentHost.ToArray());
            }

            // End process.
            return null;
        }
    }
}

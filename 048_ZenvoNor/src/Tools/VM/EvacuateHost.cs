/*
 * Implements the "evacuate host" command. It parses a source path and an optional destination
 * path, resolves each to a machine id, and then either evacuates a VM server through
 * FailoverVMServer or moves one virtual machine through MoveVirtualMachine. Invoke reads the
 * fields that ParseParams fills, so parsing has to happen first. pathCheck resolves a host name in
 * one of two ways: by scanning every machine when no group path is given, or through the server
 * definitions of a general group.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.Tools;
using ZenvoNor.Tools.Util;
using ZenvoNor;

namespace ZenvoNor.Tools.VM
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using Machine = ZenvoNor.Model.Machine;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    /// <summary>
    /// Every option listed in Options has a matching case in ParseParams; the three move-method
    /// keys are the constants declared below.
    /// </summary>
    [Command(
        "evacuate host",
        Help = "COMMANDEvacuateHost",
        Description = "TargetEvacuateHost"
    )]
    [CommandConstants(
        MinParamNumber = 1,
        MaxParamNumber = 9,
        PollingInterval = 3000,
        Options = new string[] { "-all", "-migration", "-move", "-failover", "-q", "-s", "-onlysystemdisk", "-ignorerule", "-reboot" }
    )]
    [Command("evacuatehost", Alias = "evacuate host")]
    class EvacuateHost : CommandBase
    {

        // These keys are used as switch labels in ParseParams and are passed to
        // GetMoveMethodParameter, so both places compare against the same strings.
        private const string keyMigrationFlag = "-migration";
        private const string keyMoveFlag = "-move";
        private const string keyFailoverFlag = "-failover";

        // Set by pathCheck as a side effect. When both source and destination have group paths, it
        // ends up holding the destination's group.
        private ServerGroup group;
        // Machine ids written by pathCheck; Guid.Empty means no machine was resolved or none was
        // given.
        private Guid sourceData;
        private Guid destinationData;
        private String[] sourceList;
        private String[] destinationList;
        // groupPath is every path segment but the last, joined with backslashes; hostName is the
        // last segment.
        private String groupPath;
        private String hostName;
        private String groupName;
        private String destinationName;
        private String destinationPath;
        private String hostName2;

        private bool allFlg;
        private bool quickMigrationFlg;
        private bool storageMigrationFlg;
        private bool onlySystemDiskFlg;
        private bool ignoreRuleFlg;
        private bool dependentRebootFlg;

        // Keeps the move-method flags in the order they were read; for a virtual machine source,
        // the first one is named in the error.
        private List<string> moveOptions;


        protected override bool ParseParams(string[] args)
        {
            // ------------------------------------------------------------
            // Check and read command-line parameters
            // ------------------------------------------------------------

            groupName = null;
            // All parsed state is reset here, so values left from an earlier parse on the same
            // instance cannot leak into this one.
            destinationName = null;
            groupPath = null;
            destinationPath = null;
            sourceList = null;
            destinationList = null;
            hostName = null;
            hostName2 = null;
            allFlg = false;
            quickMigrationFlg = false;
            storageMigrationFlg = false;
            onlySystemDiskFlg = false;
            ignoreRuleFlg = false;
            dependentRebootFlg = false;
            moveOptions = new List<string>();

            // At most two positional parameters are allowed: the source path first, then an
            // optional destination path.
            if (CommandParams.Length > 2)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // Slashes become backslashes before splitting, and empty segments are dropped.
            // Example: "/grp/sub/host1" splits into ["grp","sub","host1"], giving groupPath
            // "grp\sub" and hostName "host1". A bare "host1" leaves groupPath null.
            groupName = CommandParams[0].Replace("/", "\\");
            sourceList = groupName.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            for (int count = 0; count < sourceList.Length; count++)
            {
                if (sourceList[count] != "")
                {
                    if (count < sourceList.Length - 1)
                    {
                        groupPath = groupPath != null ? groupPath + "\\" + sourceList[count] : sourceList[count];
                    }
                    hostName = sourceList[count];
                }
            }
            // hostName stays null only when the source has no segments, such as "/" alone.
            if (hostName == null)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "HostName", args[0]);
                return false;
            }
            // The destination is split the same way into destinationPath and hostName2. If it has
            // no segments, hostName2 stays null and Invoke treats the command as having no
            // destination.
            if (CommandParams.Length == 2)
            {
                destinationName = CommandParams[1].Replace("/", "\\");
                destinationList = destinationName.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                for (int count = 0; count < destinationList.Length; count++)
                {
                    if (destinationList[count] != "")
                    {
                        if (count < destinationList.Length - 1)
                        {
                            destinationPath = destinationPath != null ? destinationPath + "\\" + destinationList[count] : destinationList[count];
                        }
                        hostName2 = destinationList[count];
                    }
                }
            }

            // Options are plain switches; any option that carries a value is rejected.
            foreach (string keyOption in OptionParamTable.Keys)
            {
                if (OptionParamTable[keyOption].Length > 0)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", keyOption);
                    return false;
                }

                switch (keyOption)
                {
                    case "-all":
                        allFlg = true;
                        break;

                    // These flags are only collected here. GetMoveMethodParameter in Invoke turns
                    // them into the three booleans.
                    case keyMigrationFlag:
                    case keyMoveFlag:
                    case keyFailoverFlag:
                        moveOptions.Add(keyOption);
                        break;

                    case "-q":
                        quickMigrationFlg = true;
                        break;

                    case "-s":
                        storageMigrationFlg = true;
                        break;

                    case "-onlysystemdisk":
                        onlySystemDiskFlg = true;
                        break;

                    case "-ignorerule":
                        ignoreRuleFlg = true;
                        break;

                    case "-reboot":
                        dependentRebootFlg = true;
                        break;

                    default:
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", keyOption);
                        return false;
                }
            }

            return true;
        }


        protected override string Invoke()
        {
            // Both ids are reset before resolving. destinationData keeps Guid.Empty when no
            // destination was given, and that is how the branches below detect it.
            sourceData = Guid.Empty;
            destinationData = Guid.Empty;

            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            // pathCheck throws its own error for most lookup failures; this check covers a false
            // return.
            if (!pathCheck(groupPath, hostName, ref sourceData))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "Parameter", groupName));
            }
            // The destination is resolved only when a destination host name was parsed.
            if (hostName2 != null && !pathCheck(destinationPath, hostName2, ref destinationData))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "Parameter", destinationName));
            }

            if (sourceData == Guid.Empty)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Source", " Machine"));
            }

            // The id may resolve but still have no machine record, so the query result is checked
            // separately.
            Machine source = proxy.QueryMachine(sourceData);
            if (source == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Source", " Machine"));
            }

            // The VM server test comes first, so a machine type with both bits set is handled as a
            // host evacuation.
            if ((source.Type & MachineType.VMServer) != 0)
            {
                // -onlysystemdisk and -ignorerule are only forwarded when a single virtual machine
                // is moved, so they are refused for a host.
                if (onlySystemDiskFlg)
                {
                   throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", "-onlysystemdisk"));
                }
                if (ignoreRuleFlg)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", "-ignorerule"));
                }

                bool isMigration;
                bool isMove;
                bool isFailover;
                VmOperationUtility.GetMoveMethodParameter(moveOptions, keyMigrationFlag, keyMoveFlag, keyFailoverFlag, out isMigration, out isMove, out isFailover);
                                
                // With no destination, Guid.Empty is passed as the target and the destination
                // lookup is skipped.
                if (destinationData == Guid.Empty)
                {
                    // The storage argument is inverted: giving -s passes false, and omitting it
                    // passes true.
                    return proxy.FailoverVMServer(sourceData, destinationData, isMigration, isMove, isFailover, allFlg, quickMigrationFlg, !storageMigrationFlg, dependentRebootFlg);                                        
                }

                Machine destination = proxy.QueryMachine(destinationData);
                if (destination == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Destination", " Machine"));
                }
                // This call has the same arguments as the no-destination case; it runs only after
                // the destination machine has been confirmed.
                return proxy.FailoverVMServer(sourceData, destinationData, isMigration, isMove, isFailover, allFlg, quickMigrationFlg, !storageMigrationFlg, dependentRebootFlg);
            }
            else if ((source.Type & MachineType.VirtualMachine) != 0)
            {
                // -all, the move-method flags and -reboot only apply to host evacuation, so each
                // one is refused for a single virtual machine.
                if (allFlg)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", "-all"));
                }
                if (moveOptions.Count > 0)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", moveOptions[0]));
                }
                if (dependentRebootFlg)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", "-reboot"));
                }

                // Moving a single virtual machine needs an explicit destination.
                if (destinationData == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Destination", " Machine"));
                }

                Machine destination = proxy.QueryMachine(destinationData);
                if (destination == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Destination", " Machine"));
                }
                // The destination must be either a VM server or a virtual machine; any other
                // machine type is rejected.
                if ((destination.Type & MachineType.VMServer) == 0 &&
                    (destination.Type & MachineType.VirtualMachine) == 0)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "DestinationType", ""));
                }

                MachineDetail sourceServer = proxy.GetVMServerMachineByVMMachineId(sourceData);
                if (sourceServer == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Source", " VMServer Machine"));
                }

                // The move is issued from the host that currently runs the machine, so that host
                // is resolved from the machine id first; only one machine id is sent, and
                // -onlysystemdisk and -ignorerule are passed through.
                return proxy.MoveVirtualMachine(sourceServer.Machine.Identifier, destinationData, new Guid[] { sourceData }, Guid.Empty, false, false, true, true, false, false, onlySystemDiskFlg, ignoreRuleFlg);
            }
            else
            {
                // A source that is neither a VM server nor a virtual machine cannot be evacuated.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "SourceType", ""));
            }
        }


        // 指定したグループ配下にハードウェア情報が存在するかどうかを判定する
        private bool pathCheck(String pathName, String hostName, ref Guid data)
        {
            // Resolves hostName to a machine id written into data. It returns true or throws; in
            // the shown code it never returns false.
            bool ret = false;
            ViewType viewType = ViewType.GroupView;
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            Logger.StartMessage();

            // With no group path, every machine is scanned by case-insensitive name. A second
            // match throws, so a name shared by two machines has to be qualified with a group
            // path.
            if (string.IsNullOrEmpty(pathName))
            {
                foreach (MachineDetail detail in proxy.EnumerateMachineDetail())
                {
                    if (detail.Machine.Name.Equals(hostName, StringComparison.CurrentCultureIgnoreCase) == true)
                    {
                        if (ret == true)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "MachineName", hostName));
                        }
                        data = detail.Machine.Identifier;
                        ret = true;
                    }
                }
            }

            // A match found without a path returns at once, and no path with no match is reported
            // as not found. Only a non-empty path gets past this point.
            if (ret == true)
            {
                return ret;
            }
            else if (string.IsNullOrEmpty(pathName))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "MachineName", hostName));
            }

            // The path is looked up in the group view and stored in the group field; only a
            // General group is accepted.
            group = proxy.QueryGroupByPath(viewType, pathName);
            if (group == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Group", pathName));
            }
            else if (group.Type != ServerGroupType.General)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "GroupType", group.Type));
            }

            ServerDefinition definition = null;
            ServerDefinitionCollection defs = proxy.EnumerateServerDefinitionOfGroup(group.Identifier);
            foreach (ServerDefinition def in defs)
            {
                // Names are compared upper-cased and the first matching definition wins. Unlike
                // the path-less scan, duplicates here are not reported.
                if (def.HostName.ToUpper(CultureInfo.CurrentCulture) == hostName.ToUpper(CultureInfo.CurrentCulture))
                {
                    definition = def;
                    break;
                }
            }
            if (definition == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound2, "HostName", hostName, "Group"));
            }
            else
            {
                // The id comes from the definition's MachineId rather than from a machine record,
                // so Invoke checks it with QueryMachine afterwards.
                data = definition.MachineId;
                Logger.CompleteMessage();
                return true;
            }
        }
    }
}

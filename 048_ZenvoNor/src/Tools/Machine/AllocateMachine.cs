/*
 * Assigns a machine to a server group, or, depending on the mode option, registers a master
 * machine, adds unused machines to the group's pool, or imports a virtual machine file and assigns
 * it. ParseParams takes the group path from the first argument and walks the remaining tokens. It
 * sends dash options to checkOption and runs of bare names to GetParameterName, storing everything
 * in instance fields before checking mode-specific combinations. Invoke reads those fields,
 * resolves the group, an optional resource pool, machine IDs and a host ID through the connector
 * proxy, then branches by mode into one final proxy call. Several checks throw ArgumentException
 * instead of returning false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;
using ResourcePoolCompound = ZenvoNor.Model.ResourcePoolCompound;

namespace ZenvoNor.Tools.Machine
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using DiskPartition = ZenvoNor.Model.DiskPartition;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// Registered under several command names that all alias "assign machine"; at least one
    /// parameter, the group path, is required. filePath, fileType and the import helpers used by
    /// the -import branch are inherited from the base class.
    /// </summary>
    [Command("allocate machine", Alias = "assign machine")]
    [Command("assignmachine", Alias = "assign machine")]
    [Command("allocatemachine", Alias = "assign machine")]
    [CommandConstants(MinParamNumber = 1, PollingInterval = 3000)]
    [Command("assign machine", Help = "COMMANDAllocateMachine", Description = "TargetAllocateMachine")]
    class AllocateMachine : ZenvoNor.Tools.VM.ImportVM
    {

        /// <summary>
        /// The single mode chosen by -sharedpool, -addpool, -master or -import; None means plain
        /// assignment from the group's own pool, and checkOption lets only one mode be set per
        /// command.
        /// </summary>
        private enum OptionType { None, Shared, Master, AddPool, Import }

        /// <summary>
        /// Target group path, always taken from args[0] by ParseParams.
        /// </summary>
        private string groupPath;
        private List<string> hostNameList;
        /// <summary>
        /// Value of -host; GetHostIDFromName resolves it to an existing, unused host definition,
        /// and with -import it also becomes the imported VM's name.
        /// </summary>
        private string hostName;
        private List<string> machineNameList;
        /// <summary>
        /// Value of -resource, a resource pool name that Invoke accepts only for VM-type groups.
        /// </summary>
        private string resourceName;
        /// <summary>
        /// Value of -vms; checkIsVMImport makes it, like datastoreName, required with -import and
        /// forbidden without it.
        /// </summary>
        private string vmServerName;
        private string datastoreName;
        /// <summary>
        /// Value of -newhost; when registering a master it replaces the host name derived from the
        /// machine name, and it cannot be combined with -host.
        /// </summary>
        private string newHostName;

        private OptionType optionType;
        protected override bool ParseParams(string[] args)
        {
            // Every field is reset first so each parse starts from defaults and not from values
            // left by an earlier parse.
            optionType = OptionType.None;
            hostName = "";
            groupPath = args[0];
            resourceName = "";
            vmServerName = "";
            datastoreName = "";
            newHostName = string.Empty;
            hostNameList = new List<string>();
            machineNameList = new List<string>();

            // Example: for args grp m1 m2 -addpool, i=1 hands m1 and m2 to GetParameterName, which
            // leaves i at 2, so the loop's increment lands on -addpool at 3.
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i].StartsWith("-"))
                {
                    if (!checkOption(args, ref i))
                    {
                        return false;
                    }
                }
                else if (!GetParameterName(args, ref i, machineNameList))
                {
                    return false;
                }
            }
            //check
            checkIsVMImport();

            // Only -addpool accepts several machine names; every other mode, None included, allows
            // at most one.
            if (optionType != OptionType.AddPool)
            {
                if (machineNameList.Count > 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                    return false;
                }
            }
            // Shared, Master and AddPool need at least one machine name; None and Import may omit
            // it, leaving Invoke with its Guid.Empty placeholder.
            if (optionType != OptionType.None)
            {
                if (optionType != OptionType.Import)
                {
                    if (machineNameList.Count <= 0)
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotDefined, "Parameter", "MachineName");
                        return false;
                    }
                }
            }

            // A master without -host means a new host is created, which CanCreateNewHost allows
            // only for exactly one machine name that is not an IP address when -newhost is absent.
            if (optionType == OptionType.Master && string.IsNullOrEmpty(hostName))
            {
                if (!CanCreateNewHost())
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotDefined, "Parameter", "-host");
                    return false;
                }
            }
            // -addpool takes neither a host nor a resource pool; Invoke's AddPool branch passes
            // only the group and the machine IDs to the proxy.
            if (optionType == OptionType.AddPool && !string.IsNullOrEmpty(hostName))
            {
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-addpool", "-host");
                return false;
            }
            if (optionType == OptionType.AddPool && !string.IsNullOrEmpty(resourceName))
            {
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-addpool", "-resource");
                return false;
            }

            // -host selects an existing host definition while -newhost names a new one, so the two
            // cannot be combined.
            if (!string.IsNullOrEmpty(hostName) && !string.IsNullOrEmpty(newHostName))
            {
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "-host", "-newhost");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The steps run in a fixed order: the group is resolved before its type checks, the
        /// resource pool before the machine search that it narrows, and machine and host IDs before
        /// the final mode-specific proxy call.
        /// </summary>
        protected override string Invoke()
        {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            ServerGroup group = null;
            // Any failure of the path lookup is reported as a not-found group, carrying the caught
            // exception's inner exception, not the caught exception itself.
            try
            {
                group = proxy.GetCategoryOrModelByPath(groupPath);
            }
            catch (System.Exception e)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "GroupName", groupPath), e.InnerException);
            }
            // Category and General groups cannot receive machines; only other group types go on.
            if (group.Type == ServerGroupType.Category || group.Type == ServerGroupType.General)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.TypeError, "GroupName", groupPath));
            }
            if (!string.IsNullOrEmpty(resourceName) && group.Type != ServerGroupType.VM)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotVMModel, groupPath, "-resource"));
            }
            Guid resourcePoolId = Guid.Empty;
            // The assignable pools feed both the -resource name lookup and the per-pool VM search
            // in GetSharedPoolVirtualMachine.
            List<ResourcePoolCompound> resourcePoolList = new List<ResourcePoolCompound>(proxy.EnumerateAssignAvailableResourcePool(group.Identifier));
            if (!string.IsNullOrEmpty(resourceName))
            {
                resourcePoolId = GetResourcePoolIdByGroup(proxy, group, resourcePoolList);
            }

            Guid hostId = Guid.Empty;

            //-addpool option
            if (optionType == OptionType.AddPool)
            {
                // Names are matched only against the group's unused machines, and every matching
                // ID is sent to the pool in one call.
                MachineDetailCollection machineList = proxy.EnumerateUnusedMachineDetail(group.Identifier);
                Guid[] machineIds = GetMachineIDFromName(machineList);
                return proxy.ResourceToGroupPool(group.Identifier, machineIds);
            }

            // Only -master sends confirm as false to AssignResource; the master registration path
            // without -host does not take confirm at all.
            bool confirm = optionType == OptionType.Master ? false : true;
            // Placeholder for commands without a machine name (None or Import), so
            // machineIdList[0] passes Guid.Empty to the proxy.
            Guid[] machineIdList = new Guid[] { Guid.Empty };

            if (machineNameList.Count > 0)
            {
                // Filled only by GetSharedPoolVirtualMachine, mapping each VM found in exactly one
                // resource pool to that pool.
                Dictionary<Guid, Guid> VmAndResourcePoolList = new Dictionary<Guid, Guid>();
                MachineDetailCollection machineList;

                // Plain mode searches the group's own pool; every other mode searches the shared
                // pool, per resource pool for VM groups, and -master also appends the group's own
                // pool.
                if (optionType == OptionType.None)
                {
                    machineList = proxy.EnumeratePoolMachineDetailByServerGroupId(group.Identifier, Guid.Empty);
                }
                else
                {
                    if (group.Type == ServerGroupType.VM)
                    {
                        machineList = GetSharedPoolVirtualMachine(group.Identifier, resourcePoolId, resourcePoolList, proxy, ref VmAndResourcePoolList);
                    }
                    else
                    {
                        machineList = proxy.EnumerateSharedPoolMachineDetail(group.Identifier, Guid.Empty);
                    }
                    if (optionType == OptionType.Master)
                    {
                        // Appending lets a master be chosen from either the shared pool or the
                        // group's own pool.
                        machineList.AddRange(proxy.EnumeratePoolMachineDetailByServerGroupId(group.Identifier, Guid.Empty));
                    }
                }
                machineIdList = GetMachineIDFromName(machineList);
                // Guid.Empty at index 0 means the searched collection was empty, because
                // GetMachineIDFromName returns that sentinel without looking up any name.
                if (machineIdList[0] == Guid.Empty)
                {
                    // Groups whose search mode is GroupAndShared retry against the whole shared
                    // pool; any other search mode reports the first machine name as not found.
                    if (group.PoolServerSearchMode == PoolRange.GroupAndShared)
                    {
                        //search another serverGroup
                        machineList = proxy.EnumerateSharedPoolMachineDetail(group.Identifier, Guid.Empty);
                        machineIdList = GetMachineIDFromName(machineList);
                    }
                    else
                    {
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "MachineName", machineNameList[0]));
                    }
                }
                // When the chosen VM was found in exactly one resource pool, that pool replaces
                // resourcePoolId, so the VM can be assigned without -resource. Example: VM A only
                // in pool P2 sets resourcePoolId to P2; VM A in both P1 and P2 has no map entry,
                // so resourcePoolId keeps its earlier value.
                if (VmAndResourcePoolList.ContainsKey(machineIdList[0]))
                {
                    resourcePoolId = VmAndResourcePoolList[machineIdList[0]];
                }

            }

            if (!string.IsNullOrEmpty(hostName))
            {
                // GetHostIDFromName throws for an unknown or already used host, so a bad -host
                // stops the command before any assignment call.
                hostId = GetHostIDFromName(group);
            }

            if (optionType != OptionType.Import)
            {
                // The host name comes from -newhost, or else from the machine name up to its first
                // dot; for example node1.lab gives node1.
                if (optionType == OptionType.Master && string.IsNullOrEmpty(hostName))
                {
                    RegisterMachineDetail param = new RegisterMachineDetail();
                    param.serverGroupId = group.Identifier;
                    param.machineIdentifier = machineIdList[0];
                    param.resourcePoolId = resourcePoolId;
                    param.hostName = string.IsNullOrEmpty(newHostName) ? machineNameList[0].Split(new char[] { '.' })[0] : newHostName;
                    return proxy.RegisterMasterMachine(param);
                }
                // Every other non-import mode assigns the first machine ID; hostId and
                // resourcePoolId stay Guid.Empty when they were not given or resolved.
                return proxy.AssignResource(group.Identifier, machineIdList[0], hostId, confirm, resourcePoolId, false);
            }

            //virtual machine assign
            ZenvoNor.Model.Machine vmMachine = new ZenvoNor.Model.Machine();

            // The imported VM is named after the -host value, which checkIsVMImport makes
            // mandatory for -import.
            vmMachine.Name = hostName;
            List<Guid> hosts = new List<Guid>();
            // hostId was resolved from hostName above, so the import targets that existing, unused
            // host definition.
            hosts.Add(hostId);

            int vmserverOverlapCount = 0;
            // The overlap count tells how many VM servers carry the -vms name; more than one makes
            // the name ambiguous and is rejected.
            Guid vmServerId = Utility.GetVMServerIdByVmsName(vmServerName, out vmserverOverlapCount);

            if (vmserverOverlapCount > 1)
            {
                throw new System.ArgumentException(
                    string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    Resource.DuplicateSpecify, "-vms", vmServerName));
            }

            //get datastoreId
            Guid diskPartitionId = this.GetDatastoreIdentfier(vmServerId, datastoreName, proxy);

            //get fileExtension
            FileExtensionType fileExtensionType = FileExtensionType.Other;
            // Turns the -filepath value, made absolute in checkOption, into a DirectoryContents
            // value and returns through the out parameter the file extension type that the two
            // checks and the import call use.
            DirectoryContents dc = ChangeFilePathToDirectoryContents(filePath, out fileExtensionType);

            CheckImportableType(group, vmServerId, fileExtensionType);
            CheckImportFileSize(filePath, fileExtensionType);
            return proxy.ImportAndAssignVirtualMachine(
                vmMachine,
                group.Identifier, 
                vmServerId,
                diskPartitionId,
                hosts.ToArray(),
                resourcePoolId,
                dc,
                null,
                fileExtensionType,
                null);
        }

        /// <summary>
        /// Collects shared-pool VMs for a VM group. A given resource pool limits the search to that
        /// pool; with no pool given and no assignable pools the whole shared pool is searched;
        /// otherwise each assignable pool is searched and the results are merged.
        /// </summary>
        private MachineDetailCollection GetSharedPoolVirtualMachine(
            Guid groupId, 
            Guid resourcePoolId, 
            List<ResourcePoolCompound> resourcePoolList, 
            UniversalConnectorServerClient proxy, 
            ref Dictionary<Guid, Guid> vmAndResourcePoolList)
        {
            if (resourcePoolId != Guid.Empty)
            {
                return proxy.EnumerateSharedPoolMachineDetail(groupId, resourcePoolId); 
            }
            else
            {
                if (resourcePoolList.Count == 0)
                {
                    return proxy.EnumerateSharedPoolMachineDetail(groupId, Guid.Empty);
                }
                else
                {
                    MachineDetailCollection vmList = new MachineDetailCollection();
                    // VMs seen in more than one pool; they stay in vmList once, from the first
                    // pool that listed them, but lose their map entry so no single pool is implied
                    // for them.
                    List<Guid> duplicateVm = new List<Guid>();
                    foreach (ResourcePoolCompound resourcePool in resourcePoolList)
                    {
                        MachineDetailCollection vms = proxy.EnumerateSharedPoolMachineDetail(groupId, resourcePool.Identifier);
                        foreach (MachineDetail vm in vms)
                        {
                            if (vmAndResourcePoolList.ContainsKey(vm.Machine.Identifier))
                            {
                                duplicateVm.Add(vm.Machine.Identifier);
                            }
                            else
                            {
                                vmAndResourcePoolList[vm.Machine.Identifier] = resourcePool.Identifier;
                                vmList.Add(vm);
                            }
                        }
                    }
                    // Removal waits until every pool has been read, because removing on the first
                    // repeat would let a third sighting add the entry again; the ContainsKey check
                    // tolerates a VM recorded several times.
                    foreach (Guid vm in duplicateVm)
                    {
                        if (vmAndResourcePoolList.ContainsKey(vm))
                        {
                            vmAndResourcePoolList.Remove(vm);
                        }
                    }
                    return vmList;
                }
            }
        }
        /// <summary>
        /// Logs the requested name and every candidate, then returns the first pool whose name
        /// matches case-insensitively under the current culture; no match throws a not-found error.
        /// </summary>
        private Guid GetResourcePoolIdByGroup(UniversalConnectorServerClient proxy, ServerGroup group, List<ResourcePoolCompound> resourcePoolList)
        {
            Logger.DebugLogging(string.Format("Input ResourcePoolName = [{0}]", resourceName));
            foreach (ResourcePoolCompound rpc in resourcePoolList)
            {
                Logger.DebugLogging(string.Format("ResourcePoolName = [{0}]", rpc.Name));
            }
            foreach (ResourcePoolCompound rpc in resourcePoolList)
            {
                if (rpc.Name.Equals(resourceName, StringComparison.CurrentCultureIgnoreCase))
                {
                    return rpc.Identifier;
                }
            }
            throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "ResourceName", resourceName));
        }

        /// <summary>
        /// Handles the option at args[index]; value options advance index past their value by
        /// reference, so the caller's loop resumes after it. Options are lower-cased with the
        /// current culture before matching, so they are accepted in any letter case.
        /// </summary>
        private bool checkOption(string[] args, ref int index)
        {
            switch (args[index].ToLower(CultureInfo.CurrentCulture))
            {
                case "-sharedpool":
                    // Any mode already set, the same one repeated included, is an error, so at
                    // most one mode option is accepted.
                    if (optionType != OptionType.None)
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, args[index], "-import, -master or -addpool");
                        return false;
                    }
                    optionType = OptionType.Shared;
                    break;
                case "-addpool":
                    if (optionType != OptionType.None)
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, args[index], "-import, -sharedpool or -master");
                        return false;
                    }
                    optionType = OptionType.AddPool;
                    break;
                case "-master":
                    if (optionType != OptionType.None)
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, args[index], "-import, -sharedpool or -addpool");
                        return false;
                    }
                    optionType = OptionType.Master;
                    break;
                case "-import":
                    if (optionType != OptionType.None)
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, args[index], "-master, -sharedpool or -addpool");
                        return false;
                    }
                    optionType = OptionType.Import;
                    break;
                case "-host":
                    // The value must exist and must not start with '-', so dash-led values are
                    // refused; for example -host -master fails here instead of taking -master as
                    // the host name. Repeating a value option overwrites its earlier value.
                    if (++index >= args.Length || args[index].StartsWith("-"))
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-host");
                        return false;
                    }
                    hostName = args[index];
                    break;
                case "-resource":
                    if (++index >= args.Length || args[index].StartsWith("-"))
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-resource");
                        return false;
                    }
                    resourceName = args[index];
                    break;
                case "-type":
                    if (++index >= args.Length || args[index].StartsWith("-"))
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-type");
                        return false;
                    }
                    fileType = args[index];
                    break;
                case "-filepath":
                    if (++index >= args.Length || args[index].StartsWith("-"))
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-filepath");
                        return false;
                    }
                    filePath = args[index];
                    // Relative paths are resolved against the process's current directory at parse
                    // time.
                    filePath = Path.GetFullPath(filePath);
                    break;
                case "-vms":
                    if (++index >= args.Length || args[index].StartsWith("-"))
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-vms");
                        return false;
                    }
                    vmServerName = args[index];
                    break;
                case "-datastore":
                    if (++index >= args.Length || args[index].StartsWith("-"))
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-datastore");
                        return false;
                    }
                    datastoreName = args[index];
                    break;
                case "-newhost":
                    if (++index >= args.Length || args[index].StartsWith("-"))
                    {
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-newhost");
                        return false;
                    }
                    newHostName = args[index];
                    break;
                default:
                    // Any unrecognised dash token fails the parse.
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", args[index]);
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Consumes consecutive non-option tokens into list, rejecting a name already present under
        /// a case-insensitive comparison, even one from an earlier run of names. It stops at the
        /// next dash token or the end and steps index back by one because the caller's for loop
        /// increments it; example: grp m1 -host h from index 1 adds m1, stops at 2 and returns with
        /// index 1. A null list returns false without setting an error string.
        /// </summary>
        private bool GetParameterName(string[] args, ref int index, List<string> list)
        {
            if (null == list)
            {
                return false;
            }
            while (index < args.Length)
            {
                if (args[index].StartsWith("-"))
                {
                    break;
                }
                string target = args[index];
                if (list.Exists(name => name.Equals(target, StringComparison.CurrentCultureIgnoreCase)))
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Parameter", target);
                    return false;
                }
                list.Add(args[index]);
                ++index;
            }
            --index;
            return true;
        }

        private Guid GetHostIDFromName(ServerGroup group)
        {
            if (string.IsNullOrEmpty(hostName))
            {
                return Guid.Empty;
            }
            // Host definitions are read from the group itself only when it is General; for any
            // other type they come from its parent group.
            if (group.Type != ServerGroupType.General)
            {
                group = Context.Instance.Proxy.GetParentGroup(group.Identifier);
            }
            ServerDefinitionCollection hostList = Context.Instance.Proxy.EnumerateServerDefinitionOfGroup(group.Identifier);
            // Host names match case-insensitively under the invariant culture, unlike the
            // current-culture matching used for pool names.
            ServerDefinition host = hostList.Find(s => hostName.Equals(s.HostName, StringComparison.InvariantCultureIgnoreCase));
            if (null == host)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "HostName", hostName));
            }
            // A host whose UsedFlag is set cannot take another machine.
            if (host.UsedFlag)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.AlradyUsedError, "HostName", hostName));
            }
            return host.Identifier;
        }

        private Guid[] GetMachineIDFromName(MachineDetailCollection machineList)
        {
            List<Guid> machineIdList = new List<Guid>();
            // An empty collection yields a single Guid.Empty, the sentinel that Invoke tests at
            // index 0; otherwise there is one ID per name, in the order the names were given.
            if (machineList.Count <= 0)
            {
                return new Guid[] { Guid.Empty };
            }
            foreach (string machineName in machineNameList)
            {
                MachineDetail md = Utility.FindMachineDetail(machineList, machineName);
                machineIdList.Add(md.Machine.Identifier);
            }
            return machineIdList.ToArray();
        }

        /// <summary>
        /// Without -import, any of -type, -filepath, -datastore or -vms is rejected; with -import,
        /// -host, -filepath, -vms and -datastore are all required, while -type stays optional.
        /// </summary>
        private void checkIsVMImport()
        {
            if (optionType != OptionType.Import)
            {
                if (!string.IsNullOrEmpty(fileType))
                {
                    throw new System.ArgumentException(
                        string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        Resource.NotOmissible2, "-type", "-import"));
                }
                if (!string.IsNullOrEmpty(filePath))
                {
                    throw new System.ArgumentException(
                        string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        Resource.NotOmissible2, "-filePath", "-import"));
                }

                if (!string.IsNullOrEmpty(datastoreName))
                {
                    throw new System.ArgumentException(
                        string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        Resource.NotOmissible2, "-datastore", "-import"));
                }
                if (!string.IsNullOrEmpty(vmServerName))
                {
                    throw new System.ArgumentException(
                        string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        Resource.NotOmissible2, "-vms", "-import"));
                }
            }
            else
            {
                if (string.IsNullOrEmpty(hostName))
                {
                    throw new System.ArgumentException(
                        string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        Resource.NotOmissible2, "-import", "-host"));
                }
                if (string.IsNullOrEmpty(filePath))
                {
                    throw new System.ArgumentException(
                        string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        Resource.NotOmissible2, "-import", "-filePath"));
                }
                if (string.IsNullOrEmpty(vmServerName))
                {
                    throw new System.ArgumentException(
                        string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        Resource.NotOmissible2, "-import", "-vms"));
                }
                if (string.IsNullOrEmpty(datastoreName))
                {
                    throw new System.ArgumentException(
                        string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        Resource.NotOmissible2, "-import", "-datastore"));
                }
            }
        }

        /// <summary>
        /// Get diskpartition identifier
        /// </summary>
        /// <param name="vmServerId">vmserver identifier</param>
        /// <param name="datastoreName">datastore name</param>
        private Guid GetDatastoreIdentfier(Guid vmServerId, string datastoreName, UniversalConnectorServerClient proxy)
        {
            DiskPartitionCollection diskPartitions = proxy.EnumerateDiskPartitionByMachineId(vmServerId);

            if (diskPartitions != null)
            {
                foreach (DiskPartition diskpartition in diskPartitions)
                {
                    // Masking Type with DataStore lets partitions that carry other flags besides
                    // DataStore still qualify.
                    if ((diskpartition.Name != null) &&
                        ((diskpartition.Type & DiskType.DataStore) == DiskType.DataStore))
                    {
                        // String == is ordinal, so the datastore name must match exactly,
                        // including case, unlike the host and pool lookups.
                        if (diskpartition.Name == datastoreName)
                        {
                            return diskpartition.Identifier;
                        }
                    }
                }
            }

            // Reached both when the collection is null and when no datastore matches the name.
            throw new ArgumentException(
                string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Datastore", datastoreName));
        }

        /// <summary>
        /// True only for exactly one machine name. A name that parses as an IP address is refused
        /// unless -newhost supplies the host name, since cutting it at the first dot would keep
        /// only its first number.
        /// </summary>
        private bool CanCreateNewHost()
        {
            if (machineNameList == null || machineNameList.Count!=1) { return false; }

            string input = machineNameList[0];

            IPAddress ip;
            if (string.IsNullOrEmpty(newHostName) && IPAddress.TryParse(input, out ip)) { return false; }

            return true;
        }
    }
}

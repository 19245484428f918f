/*
 * Validates the parameters for creating one machine, chooses the hosts it may be placed on, and
 * reads the created machine back after the workflow runs. ValidatePartsParams must run first. It
 * fills the name, definition, profile, resource set and optional target host, storage and pool
 * fields that SetupEngine copies into the engine and that the candidate checks read. Candidate
 * hosts come either per resource pool, from the pool model's server group, or per source host,
 * from its datacenter; when a target host was given, only that host is offered. Host lists,
 * per-host verdicts and missing network names are cached by identifier for the life of the object,
 * so each group and host is evaluated once.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.OptimalPlacement;
using System.Collections.Generic;

namespace ZenvoNor.ActionSequence.Parts
{
    public abstract class OptimizedCreateMachineParts : OptimizedCreateParts
    {
        // field keys
        public const string keyVM = "VM";
        public const string keyVMModelGroup = "ModelGroup";
        public const string keyVMDefinition = "ServerDefinition";
        public const string keyVMServer = "VMServer";
        public const string keyStorage = "Datastore";
        public const string keyResourcePool = "ResourcePool";
        public const string keyInstanceVM = "InstanceVM";

        // field values
        string vmName;
        /// <summary>
        /// Set by ValidatePartsParams. vmResource is built from vmProfile and serves both as the
        /// total resource set and as the increment checked against pools.
        /// </summary>
        ServerDefinition vmDefinition;
        ResourceSet vmResource;
        ServerGroup vmModelGroup;
        MachineProfile vmProfile;
        Machine targetVMServer;
        DiskPartition targetStorage;
        ResourcePoolCompound targetResourcePool;
        
        protected sealed override string CreateType
        {
            get { return Resource.Create_Type_Create; }
        }

        protected sealed override string SearchTarget
        {
            get { return string.Format(Resource.Create_SearchTarget_VM, vmName); }
        }

        protected sealed override string VMName
        {
            get { return vmName; }
        }

        protected sealed override ServerDefinition VMDefinition
        {
            get { return vmDefinition; }
        }

        protected sealed override ResourceSet VMResource
        {
            get { return vmResource; }
        }

        /// <summary>
        /// The increment equals the full resource set, so pool capacity checks and reservations use
        /// the whole profile.
        /// </summary>
        protected sealed override ResourceSet VMResourceIncrement
        {
            get { return vmResource; }
        }

        protected ServerGroup VMModelGroup
        {
            get { return vmModelGroup; }
        }

        protected MachineProfile VMProfile
        {
            get { return vmProfile; }
        }

        protected Machine TargetVMServer
        {
            get { return targetVMServer; }
        }

        protected DiskPartition TargetStorage
        {
            get { return targetStorage; }
        }

        protected ResourcePoolCompound TargetResourcePool
        {
            get { return targetResourcePool; }
        }

        protected CmdbCache_Create Cmdb
        {
            get { return cmdb; }
        }
        CmdbCache_Create cmdb = new CmdbCache_Create();

        protected RestrictionManagerCache RestrictionManagers
        {
            get { return restrictionManagers; }
        }
        RestrictionManagerCache restrictionManagers = new RestrictionManagerCache();

        protected abstract IEngine_CreateMachine Engine { get; }

        /// <summary>
        /// Asks the manager that RestrictionManagerCache returns for this host whether vm may be
        /// created there; IsCandidateHost consults it for every host.
        /// </summary>
        protected bool IsRestrictionOK(ServerDefinition vm, Machine host)
        {
            return restrictionManagers.GetManager(host).CanCreate(vm, host);
        }
        
        protected override void ValidatePartsParams()
        {
            base.ValidatePartsParams();

            // The VM parameter is required, but only its name is used, and only when that name is
            // not blank.
            Machine specifiedVMServer = null;
            if (!TryGetParameter(keyVM, out specifiedVMServer))
            {
                ThrowArgumentException(keyVM);
            }

            if (!TryGetParameter(keyVMModelGroup, out vmModelGroup))
            {
                ThrowArgumentException(keyVMModelGroup);
            }
            Trace.Log("vmModelGroup={0}", vmModelGroup.Name);

            if (!TryGetParameter(keyVMDefinition, out vmDefinition))
            {
                ThrowArgumentException(keyVMDefinition);
            }

            // Host, storage and pool are optional; a null value leaves that part of the placement
            // to the search and is logged as auto.
            Manager specifiedHost = null;
            TryGetParameter(keyVMServer, out specifiedHost);
            TryGetParameter(keyStorage, out targetStorage);
            TryGetParameter(keyResourcePool, out targetResourcePool);
            Trace.Log("targetVMServer={0}, targetStorage={1}, targetResourcePool={2}", specifiedHost == null ? "auto" : specifiedHost.HostName, targetStorage == null ? "auto" : targetStorage.Name, targetResourcePool == null ? "auto" : targetResourcePool.Name);

            // A null, empty or whitespace-only VM name falls back to the definition's host name;
            // for example, a name of a single space gives the definition's host name.
            vmName = IsEmpty(specifiedVMServer.Name) ? vmDefinition.HostName : specifiedVMServer.Name;
            // Profile and installed host are read in one transaction; if a host was specified but
            // the lookup finds nothing, the check below rejects the parameter.
            using (MyTransaction t = MyTransaction.Begin())
            {
                vmProfile = t.GetMachineProfile(vmDefinition, vmModelGroup);
                targetVMServer = specifiedHost == null ? null : t.GetInstalledMachine(specifiedHost);
            }
            // vmProfile may be null here; the trace then prints null, and IsNetworkOK accepts any
            // host in that case.
            vmResource = new ResourceSet(vmProfile);
            Trace.Log("vmProfile={0}, increment={1}", vmProfile == null ? "null" : vmProfile.ProfileName, vmResource);

            // Without a specified host there is nothing more to check; candidates are gathered
            // later per pool or per datacenter.
            if (specifiedHost == null)
            {
                return;
            }
            if (targetVMServer == null)
            {
                ThrowArgumentException(keyVMServer);
            }
            string ng;
            // A specified host must pass the same checks as an automatic candidate, and ng names
            // the last check that failed. This call bypasses the verdict cache and sends no host
            // notification.
            if (!IsCandidateHost(targetVMServer, out ng))
            {
                ThrowFailOperationException(string.Format(Resource.CreateVM_CannotCreate_SpecifiedHostNotCandidate, vmName, targetVMServer.Name, ng));
            }
        }

        bool IsEmpty(string s)
        {
            return s == null || s.Trim() == string.Empty;
        }
        
        protected sealed override void PostExecute(Workflow workflow)
        {
            Trace.Log("called");

            // The engine's resource pool is returned only when the subclass exposes an engine.
            if (Engine != null)
            {
                SetReturnValue(keyResourcePool, Engine.ResourcePool);
            }

            // The first finished activity that reports a created machine supplies InstanceVM, and
            // later ones are ignored. If none reports one, the operation fails even though the
            // workflow ran.
            foreach (Activity act in workflow.FinishedActivities)
            {
                ICreateMachineActivity create = act as ICreateMachineActivity;
                if (create != null)
                {
                    Machine instanceVM = create.CreatedMachine;
                    if (instanceVM != null)
                    {
                        SetReturnValue(keyInstanceVM, instanceVM);
                        NotifyAndLog(EventHistoryLevel.Normal, Resource.CreateVM_Created, instanceVM.Name);
                        return;
                    }
                }
            }

            ThrowFailOperationException(string.Format(Resource.CreateVM_NotCreated, vmName));
        }

        /// <summary>
        /// An explicitly given pool takes precedence over the pools assigned to the model group.
        /// </summary>
        protected sealed override List<ResourcePoolSummary> RetrieveResourcePools()
        {
            return RetrieveResourcePools(targetResourcePool, vmModelGroup);
        }

        /// <summary>
        /// Must run after ValidatePartsParams because it copies the fields that method fills.
        /// SpecifiedDestinationVMServer is true only when a target host resolved.
        /// </summary>
        protected virtual void SetupEngine(IEngine_CreateMachine engine)
        {
            engine.RestrictionManagers = RestrictionManagers;
            engine.Cmdb = Cmdb;

            engine.VMName = VMName;
            engine.VMModelGroup = VMModelGroup;
            engine.VMDefinition = VMDefinition;
            engine.VMProfile = VMProfile;
            engine.VMResource = VMResource;
            engine.DestinationStorage = TargetStorage;
            engine.SpecifiedDestinationVMServer = !(TargetVMServer == null);
        }
        
        /// <summary>
        /// Offers each pool's candidate hosts to the engine, paired with that pool, and skips pools
        /// without candidates after a notice. Returns true if at least one pool contributed hosts,
        /// and false for an empty list.
        /// </summary>
        protected bool AddCandidatesToEngine(List<ResourcePoolSummary> candidateRPs)
        {
            bool succeeded = false;
            foreach (ResourcePoolSummary rp in candidateRPs)
            {
                List<Machine> hosts = GetCandidateHosts(rp);
                if (hosts == null || hosts.Count <= 0)
                {
                    NotifyResourcePoolExcluded(rp, Resource.CreateVM_Detail_NoDestinationCandidates);
                    continue;
                }
                
                Engine.AddCandidates(hosts, rp);
                succeeded = true;
            }
            return succeeded;
        }

        /// <summary>
        /// Offers the candidates from sourceHost's datacenter with no pool attached; returns false
        /// when the datacenter is unknown or yields no candidate.
        /// </summary>
        protected bool AddCandidatesToEngine(Machine sourceHost)
        {
            List<Machine> hosts = GetCandidateHosts(sourceHost);
            if (hosts == null || hosts.Count <= 0)
            {
                return false;
            }

            Engine.AddCandidates(hosts, null);
            return true;
        }

        delegate Machine[] GetHostsDelegate();
        
        /// <summary>
        /// Candidate host lists keyed by server group or datacenter identifier. A null list is
        /// cached too, so a group without hosts is not queried again.
        /// </summary>
        Dictionary<Guid, List<Machine>> candidateHostsCache = new Dictionary<Guid, List<Machine>>();

        /// <summary>
        /// Verdicts of the one-argument IsCandidateHost, keyed by host identifier, so each rejected
        /// host is notified only once.
        /// </summary>
        Dictionary<Guid, bool> candidateResults = new Dictionary<Guid, bool>();

        /// <summary>
        /// The first missing network found for each host, used to fill the network failure message.
        /// </summary>
        Dictionary<Guid, string> ngNetworkNames = new Dictionary<Guid, string>();

        
        /// <summary>
        /// getHosts is called only on a cache miss, so the CMDB is read at most once per
        /// identifier. A null or empty source gives null; otherwise the result is the filtered
        /// list, which may be empty.
        /// </summary>
        List<Machine> GetCandidateHosts(Guid id, GetHostsDelegate getHosts)
        {
            List<Machine> exsisting;
            if (candidateHostsCache.TryGetValue(id, out exsisting))
            {
                return exsisting;
            }

            Machine[] source = getHosts();
            List<Machine> result = source != null && source.Length > 0 ? ExtractCandidateHosts(source) : null;
            
            candidateHostsCache[id] = result;
            return result;
        }
        
        List<Machine> GetCandidateHosts(ResourcePoolSummary rp)
        {
            // A pool whose model has no server group gives no candidates and nothing is cached.
            ServerGroup vmsGroup = cmdb.GetVMServerGroup(rp.Model);
            if (vmsGroup == null)
            {
                return null;
            }
            return GetCandidateHosts(vmsGroup.Identifier,
                delegate
                {
                    // With no target host, every host of the group is filtered. With a target
                    // host, that host is offered only if the group contains it, and otherwise the
                    // group yields null.
                    if (targetVMServer == null)
                    {
                        return cmdb.GetHosts(vmsGroup);
                    }

                    if (!cmdb.Contains(vmsGroup, targetVMServer))
                    {
                        return null;
                    }

                    return new Machine[] { targetVMServer };
                });
        }

        List<Machine> GetCandidateHosts(Machine sourceHost)
        {
            PhysicalGroup datacenter = cmdb.GetDatacenter(sourceHost);
            if (datacenter == null)
            {
                return null;
            }
            return GetCandidateHosts(datacenter.Identifier,
                delegate
                {
                    // Unlike the pool variant, this one offers the target host without checking
                    // whether it belongs to the datacenter.
                    if (targetVMServer == null)
                    {
                        return cmdb.GetHosts(datacenter);
                    }
                    return new Machine[] { targetVMServer };
                });
        }
        
        /// <summary>
        /// Keeps hosts in source order, filtering each one through the cached verdict.
        /// </summary>
        List<Machine> ExtractCandidateHosts(Machine[] hosts)
        {
            List<Machine> candidateHosts = new List<Machine>();
            foreach (Machine host in hosts)
            {
                if (IsCandidateHost(host))
                {
                    candidateHosts.Add(host);
                }
            }
            return candidateHosts;
        }

        bool IsCandidateHost(Machine host)
        {
            // check cache before evaluating
            bool exsisting;
            // A cached verdict is returned without notifying again.
            if (candidateResults.TryGetValue(host.Identifier, out exsisting))
            {
                return exsisting;
            }

            bool result;
            string detail;
            result = IsCandidateHost(host, out detail);
            if (!result)
            {
                // Only failures are notified, once per host, with the reason from the last failed
                // check.
                NotifyAndLog(EventHistoryLevel.Normal, Resource.CreateVM_HostNotCandidate, host.Name, detail);
            }
            candidateResults[host.Identifier] = result;
            return result;
        }

        /// <summary>
        /// Every check runs even after one fails, so the trace shows all results. Each failure
        /// overwrites detail, so detail names the last failing check in this order; for example, a
        /// host that is both unmanaged and not running reports not running.
        /// </summary>
        bool IsCandidateHost(Machine host, out string detail)
        {
            detail = null;
            bool result = true;

            bool managed = IsManaged(host);
            if (!managed)
            {
                result = false;
                detail = string.Format(Resource.CreateVM_Detail_HostNotManaged, host.Name);
            }
            bool maintenance = IsInvalidState(host);
            if (maintenance)
            {
                result = false;
                detail = string.Format(Resource.CreateVM_Detail_HostInMaintenance, host.Name);
            }
            bool locked = IsReserved(host);
            if (locked)
            {
                result = false;
                detail = string.Format(Resource.CreateVM_Detail_HostLocked, host.Name);
            }
            bool fault = IsFaulted(host);
            // A faulted host stays eligible when UseFaultedHost is set.
            if (fault && !UseFaultedHost)
            {
                result = false;
                detail = string.Format(Resource.CreateVM_Detail_HostAtFault, host.Name);
            }
            bool running = IsRunning(host);
            if (!running)
            {
                result = false;
                detail = string.Format(Resource.CreateVM_Detail_HostNotRunning, host.Name);
            }
            // On failure this also records the missing network name, which GetNGNetworkName reads
            // back for the message.
            bool network = IsNetworkOK(host, vmProfile);
            if (!network)
            {
                result = false;
                detail = string.Format(Resource.CreateVM_Detail_HostNetworkNG, host.Name, GetNGNetworkName(host));
            }
            bool restriction = IsRestrictionOK(vmDefinition, host);
            if (!restriction)
            {
                result = false;
                detail = string.Format(Resource.CreateVM_Detail_HostRestrictionNG, host.Name, vmDefinition.HostName);
            }
            bool restrained = RestrainedVmPowerOn(host);
            if (restrained)
            {
                result = false;
                detail = string.Format(Resource.CreateVM_Detail_HostRestrainedVmPowerOn, host.Name);
            }

            Trace.Log("{0} : candidate={1},managed={2},maintenance={3},locked={4},fault={5}(useFault={6}),running={7},network={8},restriction({9})={10},restrained={11}", host.Name, result, managed, maintenance, locked, fault, UseFaultedHost, running, network ? "ok" : "ng", vmDefinition.HostName, restriction ? "ok" : "ng", restrained);

            return result;
        }

        bool IsNetworkOK(Machine host, MachineProfile profile)
        {
            // A missing profile, or a profile without network profiles, imposes no network
            // requirement.
            if (profile == null)
            {
                // backward compatibility
                return true;
            }
            if (profile.NetworkProfiles.Count <= 0)
            {
                return true;
            }

            // A host whose networks cannot be read fails; its message then shows - unless an
            // earlier call recorded a name for that host.
            Dictionary<string, DeviceVlan> networks = cmdb.GetNetworks(host);
            if (networks == null)
            {
                return false;
            }

            // Only adapter-type entries with a connected device are checked. Each device name is
            // converted by GetNetworkNameForSpecialFormat and must be a key of the host's
            // networks; the first missing name is recorded and ends the check.
            foreach (NetworkProfile np in profile.NetworkProfiles)
            {
                if (IsNetworkAdapter(np) && !string.IsNullOrEmpty(np.ConnectedDevice))
                {
                    string name = MyTransaction.GetNetworkNameForSpecialFormat(np.ConnectedDevice);
                    if (!networks.ContainsKey(name))
                    {
                        SetNGNetworkName(host, name);
                        return false;
                    }
                }
            }

            return true;
        }

        bool IsNetworkAdapter(NetworkProfile profile)
        {
            // Type is a flag set, so every NetworkAdapter bit must be present.
            return (profile.Type & NetworkType.NetworkAdapter) == NetworkType.NetworkAdapter;
        }
        
        /// <summary>
        /// Returns - when no missing name was recorded for the host.
        /// </summary>
        string GetNGNetworkName(Machine host)
        {
            string name;
            if (!ngNetworkNames.TryGetValue(host.Identifier, out name))
            {
                return "-";
            }
            return name;
        }

        void SetNGNetworkName(Machine host, string name)
        {
            ngNetworkNames[host.Identifier] = name;
        }

        void NotifyResourcePoolExcluded(ResourcePoolSummary resourcePool, string detail)
        {
            // Per-pool exclusion notices are sent only when more than one pool was retrieved.
            if (!MultipleResourcePools)
            {
                return;
            }
            NotifyAndLog(EventHistoryLevel.Normal, Resource.Create_ResourcePoolNotCandidate, resourcePool.Name, detail);
        }
    }
}

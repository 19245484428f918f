/*
 * Builds the placement workflow that creates a virtual machine, either empty or from templates.
 * Most inputs live on the Strategy object: the engine properties read and write the same-named
 * strategy members, so the engine and strategy share that state. The VM name, model group and a
 * few flags are held on the engine itself. PrepareForSearch turns the requested name into a free
 * name plus an alternative by scanning the VMs of every manager the strategy returns. Each
 * GenerateWorkflow reports exclusion reasons, takes the first candidate host, gets disk storages
 * from the strategy, builds one activity through ActivityMaker with notifications hooked to its
 * start, and schedules it, returning an empty workflow when no host qualifies.
 */
using System.Collections.Generic;
using System;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.OptimalPlacement
{
    // ZenvoNor.Resource of the one library would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;
    /// <summary>
    /// T1 is the strategy type the engine drives, and T2 is the engine interface that strategy type
    /// is parameterised with. Every property below except ResourcePool forwards both get and set to
    /// Strategy, so a value assigned here is exactly what the strategy reads; ResourcePool can only
    /// be read.
    /// </summary>
    internal abstract class Engine_Create<T1, T2> : EngineBase<T1>, IEngine_Create
        where T1 : TaltanorDev.Strategy_Create<T2>, new()
        where T2 : IEngine_Create
    {
        public CmdbCache_Create Cmdb
        {
            get
            {
                return this.Strategy.Cmdb;
            }
            set
            {
                this.Strategy.Cmdb = value;
            }
        }
        public RestrictionManagerCache RestrictionManagers
        {
            get
            {
                return this.Strategy.RestrictionManagers;
            }
            set
            {
                this.Strategy.RestrictionManagers = value;
            }
        }
        public MachineProfile VMProfile
        {
            get
            {
                return this.Strategy.VMProfile;
            }
            set
            {
                this.Strategy.VMProfile = value;
            }
        }

        public ServerDefinition VMDefinition
        {
            get
            {
                return this.Strategy.VMDefinition;
            }
            set
            {
                this.Strategy.VMDefinition = value;
            }
        }

        public ResourceSet VMResource
        {
            get
            {
                return this.Strategy.VMResource;
            }
            set
            {
                this.Strategy.VMResource = value;
            }
        }

        public ResourcePoolCompound ResourcePool
        {
            get
            {
                return this.Strategy.ResourcePool;
            }
        }

        public void UnreserveResources()
        {
            Strategy.UnreserveResources();
        }
        /// <summary>
        /// Picks the entries flagged IsRdm out of storages and returns their partitions and volumes
        /// as two parallel arrays, keeping input order, so index i of both comes from the same
        /// StoragePerformance. Example: [A(IsRdm), B, C(IsRdm)] gives [A.DiskPartition,
        /// C.DiskPartition] and [A.DiskVolume, C.DiskVolume]. With no flagged entries both arrays
        /// are empty rather than null.
        /// </summary>
        protected void ExtractRdmStorages(List<StoragePerformance> storages, out DiskPartition[] rdmStorages, out DiskVolume[] rdmVolumes)
        {
            List<DiskPartition> lstRdmStorages = new List<DiskPartition>();
            List<DiskVolume> lstRdmVolumes = new List<DiskVolume>();

            foreach (StoragePerformance storagePerformance in storages)
            {
                if (!storagePerformance.IsRdm) continue;

                lstRdmStorages.Add(storagePerformance.DiskPartition);
                lstRdmVolumes.Add(storagePerformance.DiskVolume);
            }
            rdmStorages = lstRdmStorages.ToArray();
            rdmVolumes = lstRdmVolumes.ToArray();
        }
    }

    /// <summary>
    /// Adds naming and a destination storage to creation: VMName, VMModelGroup and
    /// SpecifiedDestinationVMServer are plain engine fields, while DestinationStorage forwards to
    /// the strategy like the base properties.
    /// </summary>
    internal abstract class Engine_CreateMachine<T> : Engine_Create<T, IEngine_CreateMachine>, IEngine_CreateMachine where T : TaltanorDev.Strategy_CreateMachine, new()
    {
        private String vmName;
        public String VMName
        {
            get { return vmName; }
            set { vmName = value; }
        }

        private ServerGroup vmModelGroup;
        public ServerGroup VMModelGroup
        {
            get { return vmModelGroup; }
            set { vmModelGroup = value; }
        }

        public DiskPartition DestinationStorage
        {
            get
            {
                return this.Strategy.DestinationStorage;
            }
            set
            {
                this.Strategy.DestinationStorage = value;
            }
        }
        /// <summary>
        /// Defaults to false; Engine_CreateVM.DetailNoQualifiedTemplates reads it to decide whether
        /// host exclusion reasons are reported before template exclusion reasons.
        /// </summary>
        private bool specifiedDestinationVMServer = false;
        public bool SpecifiedDestinationVMServer
        {
            get
            {
                return specifiedDestinationVMServer;
            }
            set
            {
                specifiedDestinationVMServer = value;
            }
        }


        public void AddCandidates(List<Machine> hosts, ResourcePoolSummary resourcePool)
        {
            Strategy.AddCandidates(hosts, resourcePool);
        }

        /// <summary>
        /// Second free name chosen by PrepareForSearch and passed to ActivityMaker beside VMName;
        /// null until PrepareForSearch sets it.
        /// </summary>
        private string alternativeVMName;

        protected string AlternativeVMName
        {
            get { return alternativeVMName; }
        }

        /// <summary>
        /// A null or whitespace-only name becomes "noname" first. Two free names are requested: the
        /// first replaces vmName and the second becomes AlternativeVMName. Example: with existing
        /// VMs web and web_1 and requested name web, the loop tries web, web_1, web_2 and web_3 and
        /// yields web_2 and web_3.
        /// </summary>
        protected override void PrepareForSearch()
        {
            if (IsEmpty(vmName))
            {
                //set "noname"
                vmName = "noname";
            }
            List<string> names = GenerateVMNames(vmName, 2);

            if (names.Count <= 0)
            {
                throw new FailOperationException(string.Format(Resource.CreateVM_NoAvailableNames, vmName));
            }
            vmName = names[0];
            if (names.Count > 1)
            {
                alternativeVMName = names[1];
            }
        }

        /// <summary>
        /// Returns names of the form candidate, candidate_1, candidate_2, and so on, that equal no
        /// existing VM name. Only names starting with candidate are collected, because no other
        /// name can equal a generated one. The loop bound numNames + existingNames.Count gives
        /// enough attempts: at most existingNames.Count attempts can hit a taken name, so numNames
        /// free names are found.
        /// </summary>
        private List<String> GenerateVMNames(String candidate, int numNames)
        {
            List<String> existingNames = new List<string>();

            ICollection<Manager> managerList = Strategy.GetAllManagers();

            // The transaction covers only the VM enumeration and is disposed before any names are
            // generated.
            using (var trans = MyTransaction.Begin())
            {
                foreach (Manager manager in managerList)
                {
                    foreach (Machine vm in trans.EnumerateAllVMs(manager))
                    {
                        if (vm.Name.StartsWith(candidate))
                        {
                            existingNames.Add(vm.Name);
                        }
                    }
                }
            }

            List<String> newNames = new List<string>();

            for (int i = 0; i < numNames + existingNames.Count; i++)
            {
                String str = candidate;
                if (i > 0)
                {
                    str = str + "_" + i;
                }

                // List.Contains compares exactly and case-sensitively, so a VM named web_01 does
                // not block web_1.
                if (!existingNames.Contains(str))
                {
                    newNames.Add(str);
                    if (newNames.Count >= numNames)
                    {
                        break;
                    }
                }
            }
            return newNames;
        }

        /// <summary>
        /// True for null, empty or whitespace-only strings; Trim runs only when s is non-null.
        /// </summary>
        private bool IsEmpty(String s)
        {
            return s == null || s.Trim() == string.Empty;
        }
    }


    /// <summary>
    /// Creation without a template: the constructor gives the strategy a reference back to this
    /// engine, and GenerateWorkflow leaves building the activity to CreateActivity in a subclass.
    /// </summary>
    internal abstract class Engine_CreateVMWithoutTemplate<T> : Engine_CreateMachine<T>
        where T : TaltanorDev.Strategy_CreateVMWithoutTemplate, new()
    {
        public Engine_CreateVMWithoutTemplate()
        {
            Strategy.Engine = this;
        }

        /// <summary>
        /// Excluded hosts are reported first, so their reasons are logged even when a strategy
        /// error then aborts with FailOperationException. An empty candidate list is not an error
        /// here and yields an empty workflow. Only the first candidate is used, so the order of the
        /// strategy's list decides the host.
        /// </summary>
        protected override Workflow GenerateWorkflow()
        {
            NotifyForExcludedHosts();
            if (Strategy.Error != null)
            {
                throw new FailOperationException(string.Format(Resource.Create_Failed, Resource.Create_Type_Create, VMName, Strategy.Error));
            }
            Workflow workflow = new Workflow();

            List<HostMachinePerformance> candidates = Strategy.GetCandidateHosts();

            if (candidates.Count <= 0)
            {
                return workflow;
            }
            HostMachinePerformance host = candidates[0];

            StoragePerformance systemDiskStorage = Strategy.GetBestStorageForSystemDisk(host);
            List<StoragePerformance> storages = Strategy.GetBestStorages(host);

            Activity activity = CreateActivity(host, systemDiskStorage, storages);

            SetNotifyProcess(activity, host);
            workflow.Schedule(activity);

            return workflow;
        }

        /// <summary>
        /// storage is the system-disk choice, which may be null, and storages holds the data-disk
        /// choices for the same host.
        /// </summary>
        protected abstract Activity CreateActivity(HostMachinePerformance host, StoragePerformance storage, List<StoragePerformance> storages);

        /// <summary>
        /// Attaching to OnStart means the creation notice and the datastore warnings are emitted
        /// only when the activity actually starts; host is captured by the closure.
        /// </summary>
        private void SetNotifyProcess(Activity activity, HostMachinePerformance host)
        {
            activity.OnStart += delegate(Activity startedActivity)
            {
                NotifyAndLog(EventHistoryLevel.Info, Resource.CreateVM_Create, VMName, host.Manager.HostName);
                WarningForLimitOverDatastores(host);
            };
        }

        private void NotifyForExcludedHosts()
        {
            foreach (KeyValuePair<HostMachinePerformance, string> hostAndReason in Strategy.ExcludedHosts)
            {
                NotifyAndLog(EventHistoryLevel.Info, Resource.CreateVM_HostNotCandidate, hostAndReason.Key.Name, hostAndReason.Value);
            }
        }

        /// <summary>
        /// Reports the datastores on host that the strategy lists as over capacity or over their
        /// desired maximum usage, giving each one's Capacity or DesiredMax value.
        /// </summary>
        private void WarningForLimitOverDatastores(HostMachinePerformance host)
        {
            foreach (StoragePerformance storage in Strategy.GetCapacityOverDatastores(host))
            {
                NotifyAndLog(EventHistoryLevel.Warning, Resource.Create_Datastore_CapacityOver, storage.Name, storage.Capacity);
            }
            foreach (StoragePerformance storage in Strategy.GetUsageOverDatastores(host))
            {
                NotifyAndLog(EventHistoryLevel.Warning, Resource.Create_Datastore_MaxUsageOver, storage.Name, storage.DesiredMax);
            }
        }
    }

    /// <summary>
    /// Creates an empty VM: OSNameInfo is kept on the engine, ImageFiles forwards to the strategy,
    /// and both go into ActivityMaker.CreateEmptyVM.
    /// </summary>
    internal class Engine_CreateEmptyVM<T> : Engine_CreateVMWithoutTemplate<T>, IEngine_CreateEmptyVM where T : TaltanorDev.Strategy_CreateVMWithoutTemplate, new()
    {
        private OsNameInformation osNameInfo;

        public OsNameInformation OSNameInfo
        {
            get { return osNameInfo; }
            set { osNameInfo = value; }
        }
        public DatastoreFile[] ImageFiles
        {
            get
            {
                return this.Strategy.ImageFiles;
            }
            set
            {
                this.Strategy.ImageFiles = value;
            }
        }
        /// <summary>
        /// Sealed, so subclasses cannot change how the activity is built. IsRdm storages are passed
        /// as separate partition and volume arrays, and a null system-disk storage becomes a null
        /// partition.
        /// </summary>
        protected sealed override Activity CreateActivity(HostMachinePerformance host, StoragePerformance storage, List<StoragePerformance> storages)
        {
            DiskPartition[] rdmStorages;
            DiskVolume[] rdmVolumes;
            ExtractRdmStorages(storages, out rdmStorages, out rdmVolumes);

            return ActivityMaker.CreateEmptyVM(VMName, AlternativeVMName, host.Manager,
                    storage == null ? null : storage.DiskPartition,
                    VMModelGroup, VMDefinition, VMProfile, osNameInfo,
                    ImageFiles, rdmStorages, rdmVolumes);
        }
    }

    /// <summary>
    /// Template-based creation: templates are registered with their images through AddTemplate,
    /// host and storages are chosen for the first qualified template, and the strategy's cost
    /// reservation ticket is released when the creation activity ends.
    /// </summary>
    internal class Engine_CreateVM<T> : Engine_CreateMachine<T>, IEngine_CreateVM where T : TaltanorDev.Strategy_CreateVM, new()
    {
        private bool autoOn;

        public bool AutoOn
        {
            get { return autoOn; }
            set { autoOn = value; }
        }

        public Engine_CreateVM()
        {
            Strategy.Engine = this;
        }

        public void AddTemplate(Scenario template, ScenarioImage image)
        {
            Strategy.AddTemplate(template, image);
        }

        /// <summary>
        /// All host and template exclusions are reported before any check, so the log explains a
        /// failure that follows. When no template qualifies, the method throws with a reason from
        /// DetailNoQualifiedTemplates. When no host is found for the first template, an empty
        /// workflow is returned.
        /// </summary>
        protected override Workflow GenerateWorkflow()
        {
            Workflow workflow = new Workflow();

            NotifyForExcludedHosts();
            NotifyForExcludedTemplates();

            List<Scenario> templateList = Strategy.QualifiedTemplates;

            if (templateList.Count <= 0)
            {
                throw new FailOperationException(string.Format(Resource.Create_Failed, Resource.Create_Type_Create, VMName, DetailNoQualifiedTemplates()));
            }

            // Built in the same order as templateList, so when both are passed as arrays the image
            // at index i belongs to the template at index i.
            List<ScenarioImage> imageList = new List<ScenarioImage>();
            foreach (Scenario template in templateList)
            {
                imageList.Add(Strategy.GetImage(template));
            }

            List<HostMachinePerformance> hosts = Strategy.GetCandidateHosts(templateList[0]);

            if (hosts.Count <= 0)
            {
                return workflow;
            }

            ScheduleCreateVM(workflow, templateList, imageList, hosts[0]);
            return workflow;
        }

        /// <summary>
        /// Storages are chosen for templateList[0] on host. The reservation ticket read from the
        /// strategy is both handed to the activity and released later by SetCleanupProcess.
        /// </summary>
        private void ScheduleCreateVM(Workflow workflow, List<Scenario> templateList, List<ScenarioImage> imageList, HostMachinePerformance host)
        {
            StoragePerformance systemDiskStorage = Strategy.GetBestStorageForSystemDisk(templateList[0], host);
            List<StoragePerformance> storages = Strategy.GetBestStorages(templateList[0], host);

            CostReservationTicket reservedTicket = Strategy.CostReservationTicket;

            DiskPartition[] rdmStorages;
            DiskVolume[] rdmVolumes;
            ExtractRdmStorages(storages, out rdmStorages, out rdmVolumes);

            Activity activity = ActivityMaker.CreateVM(VMName, AlternativeVMName, host.Manager,
                    systemDiskStorage == null ? null : systemDiskStorage.DiskPartition,
                    templateList.ToArray(), imageList.ToArray(),
                    VMModelGroup, VMDefinition, VMProfile,
                    AutoOn, reservedTicket, rdmStorages, rdmVolumes);

            SetNotifyProcess(activity, templateList[0], host);
            SetCleanupProcess(activity, reservedTicket);

            workflow.Schedule(activity);
        }

        private void SetNotifyProcess(Activity activity, Scenario template, HostMachinePerformance host)
        {
            activity.OnStart += delegate(Activity startedActivity)
            {
                NotifyAndLog(EventHistoryLevel.Info, Resource.CreateVM_Create, VMName, host.Manager.HostName);
                WarningForLimitOverDatastores(template, host);
            };
        }

        /// <summary>
        /// The ticket is released in OnEnd, so the reserved cost stays held while the activity
        /// runs.
        /// </summary>
        private void SetCleanupProcess(Activity activity, CostReservationTicket reservedTicket)
        {
            activity.OnEnd += delegate(Activity finishedActivity)
            {
                CostReservation.Instance.Unreserve(reservedTicket);
            };
        }

        /// <summary>
        /// Runs two passes: first the host exclusions that do not depend on a template, then the
        /// per-template exclusions, whose message also names the template.
        /// </summary>
        private void NotifyForExcludedHosts()
        {
            foreach (KeyValuePair<HostMachinePerformance, string> hostAndReason in Strategy.ExcludedHosts)
            {
                NotifyAndLog(EventHistoryLevel.Info, Resource.CreateVM_HostNotCandidate, hostAndReason.Key.Name, hostAndReason.Value);
            }

            foreach (Scenario template in Strategy.Templates)
            {
                foreach (KeyValuePair<HostMachinePerformance, String> hostAndReason in Strategy.GetExcludedHosts(template))
                {
                    NotifyAndLog(EventHistoryLevel.Info, Resource.CreateVM_HostNotCandidateForTemplate, hostAndReason.Key.Name, template.Name, hostAndReason.Value);
                }
            }
        }

        private void NotifyForExcludedTemplates()
        {
            foreach (KeyValuePair<Scenario, string> templateAndReason in Strategy.ExcludedTemplates)
            {
                NotifyAndLog(EventHistoryLevel.Info, Resource.CreateVM_TemplateExcluded, templateAndReason.Key.Name, templateAndReason.Value);
            }
        }

        private void WarningForLimitOverDatastores(Scenario template, HostMachinePerformance host)
        {
            foreach (StoragePerformance storage in Strategy.GetCapacityOverDatastores(template, host))
            {
                NotifyAndLog(EventHistoryLevel.Warning, Resource.Create_Datastore_CapacityOver, storage.Name, storage.Capacity);
            }
            foreach (StoragePerformance storage in Strategy.GetUsageOverDatastores(template, host))
            {
                NotifyAndLog(EventHistoryLevel.Warning, Resource.Create_Datastore_MaxUsageOver, storage.Name, storage.DesiredMax);
            }
        }

        /// <summary>
        /// Returns the first exclusion reason found; each foreach with an immediate return takes
        /// the first value of its collection, or moves on when that collection is empty. With
        /// SpecifiedDestinationVMServer set, host reasons come first: template-independent ones,
        /// then per template in Strategy.Templates order. Otherwise, or when there are none, the
        /// first template exclusion is used, and the generic no-candidates message is returned
        /// last. Example: flag set, ExcludedHosts empty, and template A excludes one host with
        /// reason R, so R is returned.
        /// </summary>
        private string DetailNoQualifiedTemplates()
        {
            if (SpecifiedDestinationVMServer)
            {
                foreach (string reason in Strategy.ExcludedHosts.Values) return reason;
                foreach (Scenario template in Strategy.Templates)
                {
                    foreach (string reason in Strategy.GetExcludedHosts(template).Values) return reason;
                }
            }
            foreach (string reason in Strategy.ExcludedTemplates.Values) return reason;
            return Resource.CreateVM_Detail_NoDestinationCandidates;
        }
    }
}

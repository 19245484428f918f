/*
 * Registers a source VM as a template (a Scenario) in the configuration database after checking
 * that the VM suits it. WorkerImpl rejects a ManagedName that is already used and locates the VM.
 * It then sets the template's target scope and policy from its type flags and verifies the network
 * adapters. Finally it hands everything to CmdbUtility.CreateTemplate, reporting progress at 10,
 * 20 and 30 percent along the way.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Provider.VM.HyperV;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;
using ZenvoNor.Provider;
using System.Management;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class CreateTemplate : HyperVPowerOperation, ICreateTemplate
    {
        #region constructor

        private CustomProfile customProfile;
        private Manager vmServerManager;
        private Machine vmServerMachine;
        private DiskPartition datastore;
        private Scenario template;

        /// <summary>
        /// the source Machine of
        /// template
        /// </summary>
        public Machine SourceVM
        {
            get { return this.Machine; }
        }

        /// <summary>
        /// ExtendDeivce on Template.
        /// </summary>
        public CustomProfile CustomProfile
        {
            get { return customProfile; }
        }

        public Manager VMServerManager
        {
            get { return vmServerManager; }
        }

        public Machine VMServerMachine
        {
            get { return vmServerMachine; }
        }

        public DiskPartition Datastore
        {
            get { return datastore; }
        }

        public Scenario Template
        {
            get { return template; }
        }

        /// <summary>
        /// The timeout is read under this key with defaultTimeout as the fallback and multiplied by
        /// 1000 for the base, so the default passes 300000.
        /// </summary>
        private static readonly string KEY_TIMEOUT = "CreateTemplateTimeout";
        private static readonly int defaultTimeout = 300; //seconds;
        /// <summary>
        /// template construction
        /// </summary>
        /// <param name="template">create master name and master description</param>
        /// <param name="customProfile">custom profile </param>
        /// <param name="sourceVM">master VM  </param>
        public CreateTemplate(
            Manager manager, Scenario template, CustomProfile customProfile, Machine sourceVM, Manager vmServerManager,
            Machine vmServerMachine, DiskPartition datastore)
            : base(manager, sourceVM, HyperVOperation.GetTimeout(KEY_TIMEOUT, CreateTemplate.defaultTimeout) * 1000)
        {
            this.template = template;
            this.customProfile = customProfile;
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
            this.datastore = datastore;
        }

        #endregion


        protected override void WorkerImpl()
        {
            // Must check whether already have same AppLayer name
            List<Scenario> scenarios = DaoUtility.GetScenario(this.Manager);
            foreach (Scenario scenario in scenarios)
            {
                // Names are compared ordinally and case-sensitively, so a name differing only in
                // case passes.
                if (string.Equals(scenario.ManagedName, template.ManagedName))
                {
                    throw new OperationException(String.Format(Resources.MSG_TEMPLATE_NAME_USED, template.ManagedName));
                }
            }
            CheckVM();
            bool hasLegacyNIC = false;
            HyperVVM targetVM = SearchVM(RequiredVMInfo.Template);
            ProgressPercentage = 10;
            // GENERATION_2 takes precedence over ClusterConfig and Apply when several flags are
            // set; a type with none of them keeps its TargetScope and ScenarioPolicy unchanged.
            if ((template.Type & ScenarioType.GENERATION_2) == ScenarioType.GENERATION_2)
            {
                // A generation 1 source under a generation 2 template must provide an emulated
                // (legacy) NIC, which is checked below.
                if (!targetVM.IsGeneration2)
                {
                    HyperVOperation.Debug.Log("Legacy network will be checked in generation 1.");
                    hasLegacyNIC = true;
                }
                template.TargetScope = ZenvoNor.TargetScope.ClusterVolume;
                template.ScenarioPolicy = ScenarioPolicy.Default;
            }
            else  if ((template.Type & ScenarioType.ClusterConfig) == ScenarioType.ClusterConfig ||
                    (template.Type & ScenarioType.Apply) == ScenarioType.Apply)
            {
                HyperVOperation.Debug.Log("Template.TargetScope type is set to 'SharedStorage', when created template by Disk/Diff clone."); 
                template.TargetScope = ZenvoNor.TargetScope.SharedStorage;                
                template.ScenarioPolicy = ScenarioPolicy.Default;
            }
            ProgressPercentage = 20;
            // Unassigned adapters count toward having a NIC, yet any unassigned adapter still
            // fails further down; for example, a generation 1 VM with only a synthetic NIC under a
            // generation 2 template fails on the legacy NIC check.
            bool hasSynNIC = targetVM.SyntheticNICList.Count > 0 || targetVM.IsUnassignedSyntheticNIC;
            bool hasEmuNIC = targetVM.EmulatedNICList.Count > 0 || targetVM.IsUnassignedEmulatedNIC;
            bool hasUnAssNIC = targetVM.IsUnassignedSyntheticNIC || targetVM.IsUnassignedEmulatedNIC;
            HyperVOperation.TraceAll.Log("{0}, {1}, {2}", hasSynNIC, hasEmuNIC, hasUnAssNIC);
            if (!hasSynNIC && !hasEmuNIC)
            {
                throw new OperationException(string.Format(Resources.MSG_VM_HAS_NO_NIC, targetVM.ElementName));
            }
            if (hasLegacyNIC && !hasEmuNIC)
            {
                throw new OperationException(string.Format(Resources.MSG_VM_HAS_NO_LEGACY_NIC, targetVM.ElementName));
            }
            if (hasUnAssNIC)
            {
                throw new OperationException(string.Format(Resources.MSG_MAC_NOT_ASSIGNED, targetVM.ElementName));
            }
            ProgressPercentage = 30;
            // 0. create scenario instance
            // 1. create app layer
            // 2. insert tb
            // 3. insert machine_properties              
            CmdbUtility.CreateTemplate(template, customProfile, Machine, vmServerManager, NotifyMessage);
        }

    }
}

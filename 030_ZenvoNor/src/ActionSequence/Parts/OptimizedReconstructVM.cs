/*
 * Reconfigure part that rebuilds an existing VM. The constructor declares the parameter keys and
 * locks the target VM. ValidatePartsParams reads the target, the request type and the force flag,
 * loads the VM's server definition, running group, profile and resource in one transaction, and
 * hands them to Init. The workflow is either built directly when there are no disks to create, or
 * produced by an engine set up from the same state. PostExecute copies results from finished
 * ReconstructVMActivity instances into return values.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Provider;
using Resource = ZenvoNor.ActionSequence.Resource;

namespace ZenvoNor.ActionSequence.Parts
{
    [AccessibleAttribute]
    public class OptimizedReconstructVM : OptimizedReconfigureParts
    {
        /// <summary>
        /// Templates, ExecutedReconstruct, ExecutedApplyProfile and IsActive are also written as
        /// return values in PostExecute.
        /// </summary>
        public const string keyTargetVM = "TargetVM";
        public const string keyRequestType = "RequestType";
        public const string keyForce = "Force";
        public const string keyTemplates = "Templates";
        public const string keyExecutedReconstruct = "ExecutedReconstruct";
        public const string keyExecutedApplyProfile = "ExecutedApplyProfile";
        public const string keyIsActive = "IsActive";

        public OptimizedReconstructVM()
        {
            PartsDescription = Resource.PartsDescription_ReconstructVM;
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyTargetVM, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyRequestType, typeof(ReconstructRequestType)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyForce, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyTemplates, typeof(Scenario[])));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyExecutedReconstruct, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyIsActive, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyExecutedApplyProfile, typeof(bool)));
            LockTarget.AddLockTargetKey(keyTargetVM, ASLockManager.LockAction.ChangeFirstVersion, true);
        }

        /// <summary>
        /// requestType and force are set in ValidatePartsParams and used by IsReconstruct, the
        /// direct workflow and the engine.
        /// </summary>
        private ReconstructRequestType requestType;
        private bool force;
        private IEngine_ReconstructVM engine;

        protected override bool IsReconstruct
        {
            // Any other request type reports false.
            get { return requestType == ReconstructRequestType.Reconstruct; }
        }

        protected sealed override string CreateType
        {
            get { return Resource.Create_Type_Reconstruct; }
        }

        protected override void ValidatePartsParams()
        {
            base.ValidatePartsParams();
            Machine machine;
            // The target VM, request type and force flag are all required; a missing one goes to
            // ThrowArgumentException.
            if (!TryGetParameter<Machine>(keyTargetVM, out machine))
            {
                ThrowArgumentException(keyTargetVM);
            }
            if (!TryGetValueParameter<ReconstructRequestType>(keyRequestType, out this.requestType))
            {
                ThrowArgumentException(keyRequestType);
            }
            if (!TryGetValueParameter<bool>(keyForce, out this.force))
            {
                ThrowArgumentException(keyForce);
            }
            ServerDefinition vmDefinition;
            ServerGroup vmModelGroup;
            MachineProfile vmProfile;
            ResourceSet vmResource;
            // The definition and running group must exist, or FailOperationException is thrown.
            // The profile and resource are not null-checked here.
            using (var tran = MyTransaction.Begin())
            {
                vmDefinition = tran.GetServerDefinition(machine);
                if (vmDefinition == null)
                {
                    throw new FailOperationException(string.Format("{0} : not found server definition", machine.Name));
                }
                vmModelGroup = tran.GetRunningGroup(machine);
                if (vmModelGroup == null)
                {
                    throw new FailOperationException(string.Format("{0} : not found model group", machine.Name));
                }
                vmProfile = tran.GetMachineProfile(vmDefinition, vmModelGroup);
                vmResource = tran.GetResource(machine);
            }
            Trace.Log("vm={0}, vmDefinition={1}, vmModelGroup={2}",
                machine.Name, vmDefinition.HostName, vmModelGroup.Name);
            Init(machine, vmDefinition, vmProfile, vmResource);
        }

        protected sealed override void PostExecute(Workflow workflow)
        {
            Trace.Log("called");
            // If several ReconstructVMActivity instances finished, the last one's values overwrite
            // the earlier ones. If none finished, no return values are set.
            foreach (var act in workflow.FinishedActivities)
            {
                var cfAct = act as ReconstructVMActivity;
                if (cfAct != null)
                {
                    this.SetReturnValue(keyTemplates, cfAct["targetTemplate"]);
                    this.SetReturnValue(keyExecutedReconstruct, cfAct["IsExecReconstruct"]);
                    this.SetReturnValue(keyExecutedApplyProfile, cfAct["IsExecApplyProfile"]);
                    this.SetReturnValue(keyIsActive, cfAct["IsActive"]);
                }
            }
        }

        protected sealed override List<ResourcePoolSummary> RetrieveResourcePools()
        {
            using (var tran = MyTransaction.Begin())
            {
                return tran.GetResourcePools(TargetVM);
            }
        }

        protected sealed override Workflow GetWorkflowWithoutEngine()
        {
            // Returns null whenever there are disks to create; a direct workflow is built only
            // when there are none.
            if (CreateDisks.Count > 0)
            {
                return null;
            }
            var wf = new Workflow();
            wf.Schedule(ActivityMaker.ReconstructVM(TargetVM, requestType, force, VMProfile, WarningMessages, null, null));
            return wf;
        }

        protected sealed override ZenvoNor.OptimalPlacement.IEngine_Create CreateEngine()
        {
            // The engine is kept in a field and given a new CmdbCache_Create plus all state
            // gathered during validation. Host, resource pools and disks to create are added last.
            this.engine = EngineFactory.ReconstructVM();
            engine.Cmdb = new CmdbCache_Create();
            engine.TargetVM = this.TargetVM;
            engine.SystemDiskLocation = this.SystemDiskLocation;
            engine.RequestType = this.requestType;
            engine.Force = this.force;
            engine.VMDefinition = VMDefinition;
            engine.VMProfile = VMProfile;
            engine.VMResource = VMResource;
            engine.WarningMessages = WarningMessages;
            engine.AddHost(this.Host, this.ResourcePools);
            engine.AddStorageProfilesToCreate(this.CreateDisks);
            return engine;
        }
    }
}

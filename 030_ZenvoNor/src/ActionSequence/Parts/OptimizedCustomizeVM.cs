/*
 * Customizes an existing VM through the placement engine. Validation resolves the target VM. For a
 * machine that is not a VM, it returns before Init, so TargetVM stays null and InvokeImpl does
 * nothing. For a VM, the model group and definition are required. Init receives the group profile
 * and current resources only when the template allows profile-based customization.
 * RetrieveResourcePools narrows the pools to those containing the VM's host, and
 * GetWorkflowWithoutEngine gives a direct workflow when no disks must be created. CreateEngine
 * passes the state from Init to the engine, and PostExecute returns the engine's chosen resource
 * pool.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Provider;
using Resource = ZenvoNor.ActionSequence.Resource;


namespace ZenvoNor.ActionSequence.Parts {
    [Accessible]
    public class OptimizedCustomizeVM : OptimizedReconfigureParts {
        public const string keyTargetVM = "TargetVM";
        public const string keyVMModelGroup = "ModelGroup";
        public const string keyVMDefinition = "ServerDefinition";
        public const string keyResourcePool = "ResourcePool";

        private ServerGroup vmModelGroup;
        private ResourcePoolCompound targetResourcePool;

        private IEngine_CustomizeVM engine;
        /// <summary>
        /// One cache per instance, shared by RetrieveResourcePools and the engine, so both see the
        /// same lookups.
        /// </summary>
        private CmdbCache_Create cmdb = new CmdbCache_Create();

        protected sealed override String CreateType
        {
            get { return Resource.Create_Type_Customize; }
        }

        public OptimizedCustomizeVM() {
            PartsDescription = Resource.PartsDescription_CustomizeVM;
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyTargetVM, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyVMModelGroup, typeof(ServerGroup)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyVMDefinition, typeof(ServerDefinition)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyResourcePool, typeof(ResourcePoolCompound)));
        }

        protected override void ValidatePartsParams() {
            base.ValidatePartsParams();

            Machine targetVM;
            if (!TryGetParameter(keyTargetVM, out targetVM)) {
                ThrowArgumentException(keyTargetVM);
            }
            // Returning here skips Init, which leaves TargetVM null for InvokeImpl to check.
            if (!IsVM(targetVM)) {
                OptimalPlacementParts.Trace.Log("{0} : not vm", targetVM.Name);
                return;
            }
            if (!TryGetParameter(keyVMModelGroup, out vmModelGroup)) {
                ThrowArgumentException(keyVMModelGroup);
            }
            ServerDefinition vmDefinition;
            if (!TryGetParameter(keyVMDefinition, out vmDefinition)) {
                ThrowArgumentException(keyVMDefinition);
            }
            if (UseVMProfile(vmModelGroup, vmDefinition)) {
                // Optional. When it is absent, targetResourcePool stays null, which the trace logs
                // as "auto".
                TryGetParameter(keyResourcePool, out targetResourcePool);
                MachineProfile groupProfile;
                ResourceSet vmResourceCurrent;
                // Both reads happen in one transaction, which is disposed before Init uses the
                // results.
                using(MyTransaction txn = MyTransaction.Begin()) {
                    groupProfile = txn.GetMachineProfile(vmDefinition, vmModelGroup);
                    vmResourceCurrent = txn.GetResource(targetVM);
                }
                OptimalPlacementParts.Trace.Log("vm={0}, vmDefinition={1}, vmModelGroup={2}, targetResourcePool={3}",
                    targetVM.Name, vmDefinition.HostName, vmModelGroup.Name, null == targetResourcePool ? "auto" : targetResourcePool.Name);
                Init(targetVM, vmDefinition, groupProfile, vmResourceCurrent);
            }
            else {
                OptimalPlacementParts.Trace.Log("{0} : not use profile", targetVM.Name);
                // With null profile and resources, Init records only the VM and definition.
                // VMProfile, the resource sets and Host stay null, and CreateDisks stays empty.
                Init(targetVM, vmDefinition, null, null);
            }
        }

        protected override void InvokeImpl() {
            if (null == TargetVM) {
                // Nothing to do.
                return;
            }
            base.InvokeImpl();
        }

        private bool IsVM(Machine machine) {
            return MachineType.VirtualMachine == (machine.Type & MachineType.VirtualMachine);
        }

        /// <summary>
        /// Profile use is refused when no template is found, when the template does not support
        /// customization, or when its type carries the VmToolsQuery flag.
        /// </summary>
        private bool UseVMProfile(ServerGroup model, ServerDefinition vm) {
            Scenario template = VMOperationUtil.GetTemplate(this, model, vm);
            if (null == template) {
                return false;
            }
            if (!VMOperationUtil.IsSupportCustomize(template)) {
                return false;
            }
            if (IsHWProfileClone(template)) {
                return false;
            }
            return true;
        }

        private bool IsHWProfileClone(Scenario template) {
            return ScenarioType.VmToolsQuery == (template.Type & ScenarioType.VmToolsQuery);
        }

        protected sealed override void PostExecute(Workflow workflow) {
            OptimalPlacementParts.Trace.Log("called");
            // The engine field is set only in CreateEngine. If CreateEngine never ran, no return
            // value is set.
            if (null != engine) {
                SetReturnValue(keyResourcePool, engine.ResourcePool);
            }
        }

        /// <summary>
        /// Returns null when no pools are found. Host is set only when Init had disks to create. If
        /// Host is null, all pools are returned. Otherwise only the pools containing Host are kept:
        /// with pools A and B and only B containing the host, the result is [B]. The filtered list
        /// may be empty.
        /// </summary>
        protected sealed override List<ResourcePoolSummary> RetrieveResourcePools() {
            var resourcePools = RetrieveResourcePools(targetResourcePool, vmModelGroup);
            if (null == resourcePools || 0 >= resourcePools.Count) {
                return null;
            }
            if (null == Host) {
                return resourcePools;
            }
            var resourcePoolInSameHost = new List<ResourcePoolSummary>();
            foreach (var resourcePool in resourcePools) {
                if (cmdb.Contains(resourcePool, Host)) {
                    resourcePoolInSameHost.Add(resourcePool);
                }
            }
            return resourcePoolInSameHost;
        }

        protected sealed override Workflow GetWorkflowWithoutEngine() {
            // With disks to create, null is returned, so only a customization with no new disks
            // gets this direct workflow.
            if (0 < CreateDisks.Count) {
                return null;
            }
            var workflow = new Workflow();
            workflow.Schedule(ActivityMaker.CustomizeVM(TargetVM, vmModelGroup, VMDefinition, VMProfile, WarningMessages, null, null));
            return workflow;
        }

        protected sealed override IEngine_Create CreateEngine() {
            engine = EngineFactory.CustomizeVM();
            // Unlike the create parts, no SetupEngine call is made. The engine gets the same cache
            // used by RetrieveResourcePools.
            engine.Cmdb = cmdb;

            // コンストラクタで設定できないパラメータ
            engine.TargetVM = TargetVM; // 配置対象VM
            engine.SystemDiskLocation = SystemDiskLocation; // システムディスク配置場所
            engine.VMModelGroup = vmModelGroup;
            engine.VMDefinition = VMDefinition;
            engine.VMProfile = VMProfile;
            engine.VMResource = VMResource; // 既存のCPU/メモリとディスク要求（増分ではない）
            engine.WarningMessages = WarningMessages; // プロファイルの最大化で発生する警告メッセージ

            // ターゲット
            engine.AddHost(Host, ResourcePools);
            engine.AddStorageProfilesToCreate(CreateDisks);
            return engine;
        }
    }
}

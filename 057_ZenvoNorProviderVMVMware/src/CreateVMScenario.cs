/*
 * Registers a template scenario in the CMDB from a source machine. It connects first, then rejects
 * any version that ValidateManagerVersion25Under flags. For gen-task and diff-clone-task template
 * types, it requires a powered-off source that passes CheckTaltanorLinkedVM, and it may clear the
 * VMwareCustomize parameter. It then stamps the target scope and Managed policy on the template
 * and passes it to CmdbUtility.CreateTemplate.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class CreateVMScenario : EntityOperation, ICreateTemplate
    {
        public ZenvoNor.Model.Scenario Template
        {
            get { return template; }
        }

        public ZenvoNor.Model.CustomProfile CustomProfile
        {
            get { return customProfile; }
        }

        public ZenvoNor.Model.Machine SourceVM
        {
            get { return sourceVM; }
        }

        public ZenvoNor.Model.Manager VMServerManager
        {
            get { return vmServerManager; }
        }

        public ZenvoNor.Model.Machine VMServerMachine
        {
            get { return vmServerMachine; }
        }

        public ZenvoNor.Model.DiskPartition Datastore
        {
            get { return datastore; }
        }

        private ZenvoNor.Model.Scenario template;
        private ZenvoNor.Model.CustomProfile customProfile;
        private ZenvoNor.Model.Machine sourceVM;
        private ZenvoNor.Model.Manager vmServerManager;
        private ZenvoNor.Model.Machine vmServerMachine;
        private ZenvoNor.Model.DiskPartition datastore;
        private ZenvoNor.TargetScope targetScope;

        /// <summary>
        /// Set by GetConntion and used for the version check and the source machine lookup.
        /// </summary>
        private Connection conn;

        public CreateVMScenario(Manager manager, ZenvoNor.Model.Scenario template, ZenvoNor.Model.CustomProfile customProfile,
            ZenvoNor.Model.Machine sourceVM, Manager vmServerManager, Machine vmServerMachine, ZenvoNor.Model.DiskPartition datastore,
            ZenvoNor.TargetScope targetScope) :
                base(manager, VMwareOperation.GetTimeout("CreateVMScenario", 320))
        {
            this.template = template;
            this.customProfile = customProfile;
            this.sourceVM = sourceVM;
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
            this.datastore = datastore;
            this.targetScope = targetScope;

        }

        protected sealed override void WorkerImpl()
        {

            var paramString = sourceVM.Name + " --> " + template.ManagedName;
            VMwareOperation.Trace.Log("called : " + paramString);

            // conn must be filled before the version check below reads its ServiceContent.
            this.GetConntion();
            if(conn.ValidateManagerVersion25Under(conn.ServiceContent.about)) {
                throw new NotSupportedException(string.Format(Resource.NotSuportVersion, conn.ServiceContent.about.version));
            }

            if(template.Type.IsGenTaskTemplate() || template.Type.IsDiffCloneTaskTemplate()) {
                var sourceMachine = FindVirtualMachine(conn, sourceVM);
                // The refresh makes PowerState current before the powered-off check.
                sourceMachine.RefreshAll();

                if(sourceMachine.PowerState != VirtualMachinePowerState.poweredOff) {
                    throw new OperationException(string.Format(Resource.PowerStatusNotOff, sourceMachine.Name));
                }

                CheckTaltanorLinkedVM(sourceVM, sourceMachine);

                // VMwareCustomize is set to null, not removed, when IsVMwareCustomize holds and
                // the manager is VMwareVirtualCenter.
                if(this.IsVMwareCustomize() && base.Manager.Type == ZenvoNor.ManagerType.VMwareVirtualCenter) {
                    this.template.ExtendedParameters["VMwareCustomize"] = null;
                }
            }

            // Scope and policy are set on the template object before the CMDB call, so the stored
            // template carries them.
            template.TargetScope = targetScope;
            template.ScenarioPolicy = ZenvoNor.ScenarioPolicy.Managed;

            CmdbUtility.CreateTemplate(template, customProfile, sourceVM, vmServerManager, NotifyMessage);

            VMwareOperation.Trace.Log("ok : " + paramString);
        }

        private void GetConntion()
        {
            // A VMwareVCService manager connects to whichever manager holds the source VM. Every
            // other type uses this operation's own manager. The status check runs before either
            // connection.
            if(base.Manager.Type == ZenvoNor.ManagerType.VMwareVCService) {
                var srcManager = DbUtil.FindManagerByVirtualMachine(sourceVM);
                CheckManagerConnectionStatus(srcManager);
                this.conn = GetConnection(srcManager);
            } else {
                CheckManagerConnectionStatus();
                this.conn = GetConnection(base.Manager);
            }
        }

        /// <summary>
        /// Gen-task templates always return true. Diff-clone templates return true only when
        /// DiskCloneSetting reads as 0, with 0 also passed as the fallback. All other types return
        /// false.
        /// </summary>
        private bool IsVMwareCustomize()
        {
            if(template.Type.IsGenTaskTemplate()) {
                return true;
            } else if(template.Type.IsDiffCloneTaskTemplate()) {
                return RegistryUtility.TryGetDword("DiskCloneSetting", 0) == 0;
            }

            return false;
        }

    }
}

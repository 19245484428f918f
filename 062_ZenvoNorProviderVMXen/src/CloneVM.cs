/*
 * Sets up cloning a new machine from a template scenario by overriding hooks of
 * XenVMCreateOperation. PreCheck runs the base checks and then refuses a name already used by a
 * VM. GetBaseVmReference resolves the template to the Xen VM that serves as the clone source. The
 * two properties mark the new machine as Deploying with a default subtype.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;
using XenAPI;
using XenProvider = ZenvoNor.Provider.VM.Xen;

namespace ZenvoNor.Provider.VM.Xen
{
    public class CloneVM : XenVMCreateOperation, ICloneVM
    {
        private static readonly string KEY_TIMEOUT = "CloneTimeout";
        
        /// <summary>
        /// The configured CloneTimeout value, default 3600, is multiplied by 1000 before it reaches
        /// the base, so the default gives 3600000.
        /// </summary>
        public CloneVM(
            Manager manager,
            Machine vm,
            Scenario template,
            MachineProfile machineProfile,
            Manager vmServerManager,
            Machine vmServerMachine,
            DiskPartition datastore)
            : base(manager, vm, template, machineProfile, vmServerManager, vmServerMachine, datastore,
            XenOperation.GetTimeout(KEY_TIMEOUT, 3600) * 1000)
        {
        }
        protected override void PreCheck()
        {
            XenOperation.Debug.Log(string.Format(
                "CloneVM -> NewVM:[{0}] UseTemplate:[{1}]", Machine.Name, this.template.Name));
            
            base.PreCheck();
            // base.PreCheck runs first, so its checks fail before this duplicate-name check; the
            // name tested comes from GetNewVMName, which this class does not override.
            if (Factory.VM.HasVmName(GetNewVMName()))
            {
                throw new DuplicateNameException(string.Format(
                    Resources.XEN_LOG_DUPLICATE, "VM name"));
            }
            XenOperation.Trace.Log("end.");
        }

        protected override XenRef<XenAPI.VM> GetBaseVmReference()
        {
            XenRef<XenAPI.VM> vmReference = Factory.VM.GetReference(Template);

            if (vmReference == null)
            {
                throw new InvalidTemplateException(string.Format(
                    Resources.XEN_LOG_API_NOT_FOUND, "Template"));
            }
            return vmReference;
        }

        protected override MachineSubType MachineMachineSubType
        {
            get { return new MachineSubType(); }
        }

        protected override ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.Deploying; }
        }
    }
}

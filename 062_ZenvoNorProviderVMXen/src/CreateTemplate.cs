/*
 * Turns a powered-off source VM into a new template by overriding hooks of XenVMCreateOperation,
 * passing the source VM as the operation's machine and no machine profile. PreCheck rejects a name
 * already used by a scenario in the database or by a Xen template, a source that is not a VM, and
 * a source that is not powered off. Collect then converts the resulting Xen record into a template
 * model and writes it to the CMDB under the template lock. Cancelling deletes that template again
 * once Collect has recorded it.
 */
using System;
using System.Text;
using ZenvoNor.Provider;
using ZenvoNor.Model;
using XenAPI;
using XenProvider = ZenvoNor.Provider.VM.Xen;

namespace ZenvoNor.Provider.VM.Xen
{
    public class CreateTemplate : XenVMCreateOperation, ICreateTemplate
    {
        /// <summary>
        /// This reuses the CloneTimeout setting, so template creation shares the clone timeout; the
        /// default 3600 becomes 3600000 after multiplying by 1000.
        /// </summary>
        private static readonly string KEY_TIMEOUT = "CloneTimeout";

        private Machine sourceVM;

        private Scenario createdTemplate;

        private CustomProfile customProfile;

        public Machine SourceVM
        {
            get { return sourceVM; }
        }

        public CustomProfile CustomProfile { get { return customProfile; } }

        public CreateTemplate(
            Manager manager,
            Scenario template,
            CustomProfile customProfile,
            Machine sourceVM,
            Manager vmServerManager,
            Machine vmServerMachine,
            DiskPartition datastore)
            : base(manager, sourceVM, template, null, vmServerManager, vmServerMachine, datastore, XenOperation.GetTimeout(KEY_TIMEOUT, 3600) * 1000)
        {
            this.sourceVM = sourceVM;
            this.customProfile = customProfile;
        }
        protected override void PreCheck()
        {
            XenOperation.Debug.Log(string.Format(
                "CreateTemplate -> NewTemplate:[{0}] sourceVM:[{1}]",
                this.template.Name, this.sourceVM.Name));

            base.PreCheck();
            if (DaoUtility.HasScenarioName(Manager, GetNewVMName()) ||
                Factory.VM.HasTemplateName(GetNewVMName()))
            {
                throw new OperationException(string.Format(
                    Resources.XEN_TEMPLATE_NAME_ALREADY_USED,
                    GetNewVMName()));
            }
            if (!IsVM(SourceVM))
            {
                throw new NotSupportedException(Resources.XEN_LOG_HOST_IS_NOT_SUPPORT);
            }

            GetPowerStatus powerStatusOperation = new GetPowerStatus(Manager, SourceVM);
            powerStatusOperation.Invoke();

            // Only PowerOff passes; any other status aborts with a message giving Off as the
            // expected state and the actual status beside it.
            if (PowerStatus.PowerOff != powerStatusOperation.PowerStatus)
            {
                throw new OperationException(string.Format(Resources.VM_BAD_POWER_STATE, string.Empty, "Off", powerStatusOperation.PowerStatus.ToString()));
            }
            XenOperation.Trace.Log("end.");
        }

        protected override bool IsTemplateForNewVm()
        {
            return true;
        }
        protected override string GetNewVMName()
        {
            // The new name is the template's ManagedName, so the PreCheck duplicate checks against
            // the database and the Xen templates both test this value.
            return Template.ManagedName;
        }

        protected override XenRef<XenAPI.VM> GetBaseVmReference()
        {
            XenRef<XenAPI.VM> vmReference = Factory.VM.GetReference(SourceVM);

            if (vmReference == null)
            {
                throw new OperationException(string.Format(
                    Resources.XEN_LOG_API_NOT_FOUND, "SourceVM"));
            }
            return vmReference;
        }
        protected override void Collect(XenAPI.VM vmRecord)
        {
            // start is read before waiting on XenMutex.Template, so the time spent waiting for the
            // lock is included in what ExtendTimeout receives.
            DateTime start = DateTime.Now;
            lock (XenMutex.Template)
            {
                // Extend Operation Timeout.
                ExtendTimeout(start);

                XenOperation.Debug.Log("Lock CreateTemplate start");

                TemplateStructure newTemplate = XenTemplate.Convert(Session, vmRecord);
                newTemplate.Model.Description = Template.Description;
                newTemplate.Model.Cost = Template.Cost;
                // this.template is replaced with the converted model and createdTemplate is set
                // before the CMDB write, so createdTemplate is already non-null if that write
                // throws.
                this.template = createdTemplate = newTemplate.Model;

                XenOperation.Debug.Log(string.Format("Create Template on DB. -> NewTemplate:[{0}]", vmRecord.name_label));

                CmdbUtility.CreateTemplate(newTemplate.Model, CustomProfile, VMServerManager,
                    new NotifyMessageDelegate(NotifyMessage));
                XenOperation.Debug.Log("Lock CreateTemplate end");
            }
        }

        protected override void CancelProcessImpl()
        {
            XenOperation.Debug.Log("start.");
            base.CancelProcessImpl();

            // createdTemplate is assigned only in Collect, so nothing is deleted when cancelling
            // before that step.
            if (this.createdTemplate != null)
            {
                IOperation operation = new DeleteTemplate(Manager, Template);
                operation.Invoke();
            }
            XenOperation.Debug.Log("end.");
        }
        protected override ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.Management; }
        }

        protected override MachineSubType MachineMachineSubType
        {
            get { return new MachineSubType(); }
        }
    }
}

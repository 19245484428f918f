/*
 * Turns a registered VM into a VMware template and replaces its CMDB record with a template
 * record. WorkerImpl connects, finds and refreshes the VM, and renames it to the template's
 * managed name when the two differ. It then checks the associated ESX host, marks the VM as a
 * template and rewrites the CMDB, setting progress to 5, 10, 50 and 100 along the way. The CMDB
 * step runs under the machine and template locks. Afterwards Template holds the model built from
 * the converted VM, not the one passed in.
 */
using System;
using System.Text;

using VimApi;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// ConvertToTemplate
    /// </summary>
    public class ConvertToTemplate : EntityOperation, IConvertToTemplate
    {
        /// <summary>
        /// Built once in the constructor as "&lt;VM name&gt; --&gt; &lt;template managed name&gt;"
        /// for the trace lines at the start and end.
        /// </summary>
        private readonly string paramString;

        /// <summary>
        /// テンプレート化を行う VM
        /// </summary>
        public Machine VM { get; private set; }

        /// <summary>
        /// テンプレート化を行う Scenario
        /// </summary>
        public Scenario Template { get; private set; }

        /// <summary>
        /// テンプレート化に使用したカスタマイズプロファイル(ネットワークとホストネームのみを使用)
        /// </summary>
        public CustomProfile CustomProfile { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="vm"></param>
        /// <param name="template"></param>
        /// <param name="customProfile"></param>
        internal ConvertToTemplate(
                Manager manager,
                Machine vm,
                Scenario template,
                CustomProfile customProfile)
            : base(manager, timeout: VMwareOperation.GetTimeout("ConvertToTemplate", 180))
        {
            this.VM = vm;
            this.Template = template;
            this.CustomProfile = customProfile;
            this.paramString = this.VM.Name + " --> " + this.Template.ManagedName;
        }

        /// <summary>
        /// Convert to Template
        /// </summary>
        protected override void WorkerImpl()
        {
            this.Logger.Trace1("called : {0}", this.paramString);

            // Connect to VC
            Connection conn = GetConnection(this.Manager);

            this.ProgressPercentage = 5;

            // Find VM
            VirtualMachine vm = FindVirtualMachine(conn, this.VM);
            vm.RefreshAll();

            // Rename
            if (vm.Name != this.Template.ManagedName)
            {
                // Renaming happens before the ESX check and the conversion, so the template is
                // created under its final name.
                this.RenameTemplate(vm);
            }

            {
                // Returns the VM server manager, which WriteCmdb needs in order to register the
                // template against it.
                Manager vmServerManager = CheckAssociatedEsxState(vm, this.VM);

                this.ProgressPercentage = 10;

                // Convert
                this.MarkAsTemplate(vm);

                this.ProgressPercentage = 50;

                // Write CMDB
                this.WriteCmdb(vm, vmServerManager);

                this.ProgressPercentage = 100;
            }

            this.Logger.Trace1("ok : {0}", this.paramString);
        }

        /// <summary>
        /// rename to Template
        /// </summary>
        /// <param name="vm"></param>
        private void RenameTemplate(VirtualMachine vm)
        {
            VirtualMachineConfigSpec vmConfigSpec = new VirtualMachineConfigSpec();
            // Only name is set in the spec, so the reconfigure changes nothing else. The task is
            // awaited before the refresh so that the cached name reflects the change.
            vmConfigSpec.name = this.Template.ManagedName;
            Task task = vm.Reconfig(vmConfigSpec);
            WaitFor(task);
            vm.RefreshAll(); //after rename
        }

        /// <summary>
        /// Convert to Template
        /// </summary>
        /// <param name="vm"></param>
        private void MarkAsTemplate(VirtualMachine vm)
        {
            // Waits for tasks already running on the VM before calling MarkAsTemplate.
            WaitForTaskCompletion(vm);
            try
            {
                vm.MarkAsTemplate();
            }
            catch (VMwareDotNetTimeoutException /*e*/)
            {
                // A client timeout does not mean the call failed, so the conversion is then
                // awaited separately by WaitForMarkAsTemplate.
                this.WaitForMarkAsTemplate(vm);
            }
            catch (Exception /*e*/)
            {
                throw;
            }
        }

        /// <summary>
        /// Delete VM & Create Template
        /// </summary>
        /// <param name="vm"></param>
        private void WriteCmdb(VirtualMachine vm, Manager vmServerManager)
        {
            // Taken before the locks are acquired, so ExtendTimeout receives the moment waiting
            // began.
            DateTime start = DateTime.Now;

            //- 先にRefreshを行わないと CMDB更新時 に template の MAC address が存在する状態となってしまう
            lock (VMwareMutex.Machine)
            lock (VMwareMutex.Template)
            {
                this.ExtendTimeout(start);

                // delete template
                CmdbUtility.DeleteVM(this.VM, new NotifyMessageDelegate(this.NotifyMessage));

                // Create template
                vm.RefreshAll();
                vm.Scan();
                VMwareTemplate template = VMwareTemplate.Convert(vm);
                // Description, Cost and UniversalIdentifier are copied from the requested Template
                // over whatever the conversion produced.
                template.Model.Description = this.Template.Description;
                template.Model.Cost = this.Template.Cost;
                template.Model.UniversalIdentifier = this.Template.UniversalIdentifier;

                CmdbUtility.CreateTemplate(template.Model, this.CustomProfile, vmServerManager, new NotifyMessageDelegate(this.NotifyMessage));

                // Callers that read Template after the operation see the model that was written to
                // the CMDB.
                this.Template = template.Model;
            }
        }
    }
}

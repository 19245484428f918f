
/*
 * Clones a machine from a template and then applies a guest customization spec to the new VM,
 * building on the generic clone workflow. After the clone task finishes, PostVirtualMachineCreated
 * reapplies machine-profile settings, waits for the pre-boot step, and builds a spec from the
 * custom profile and the network profile. It then runs the customize task and waits for it before
 * calling the base hook. When autoOn is set, PreWriteCMDB powers the VM on and waits for host
 * name, IP address, sysprep and a fixed delay before the record is written. The invalidNics array
 * is shared state: it is filled while the spec is built and reused by the IP wait.
 */
using VimApi;

using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    public abstract class CloneAndCustomize : CloneOperation
    {
        protected Scenario template;
        protected bool autoOn;

        public Scenario Template
        {
            get
            {
                return this.template;
            }
        }

        public bool AutoOn
        {
            get
            {
                return autoOn;
            }
        }

        /// <summary>
        /// Replaced in CreateCustomizationSpec with the NIC indexes the network profile reports as
        /// invalid, and the same array is later passed to WaitForIpAddressConfigured, so spec
        /// building and the IP wait work from one set.
        /// </summary>
        private int[] invalidNics = new int[]{};

        private CustomizationSpecBuilder csMaker;

        public CloneAndCustomize(Manager manager, Machine vm, Scenario template, MachineProfile machineProfile, CustomProfile customProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore, bool autoOn, int timeout)
            : base(manager, vm, machineProfile, customProfile, vmServerManager, vmServerMachine, datastore, timeout)
        {
            this.template = template;
            this.autoOn = autoOn;
            paramString = Template.Name + " --> " + this.VM.Name;

            // Templateにそのままの値の意味
            masterVmName = Template.Name;
            // Built once per operation from the custom profile; ValidateArguments checks its
            // parameters in phase 1, before any clone task is started.
            csMaker = new CustomizationSpecBuilder(this.CustomProfile, "changeSID");
        }

        private CustomizationSpec CreateCustomizationSpec()
        {
            this.invalidNics = this.NetworkProfileModel.GetInvalidNicIndexes();
            return this.csMaker.Output(createdVM, this.invalidNics);
        }

        protected override void ValidateArguments()
        {
            base.ValidateArguments();
            // CreateCustomizationSpec dereferences NetworkProfileModel, so a missing network
            // profile is rejected here, before cloning rather than after.
            if (NetworkProfileModel == null)
            {
                throw new OperationException(Resource.VNetDefNoSpecified);
            }
            this.csMaker.ValidateParameters();
            VMwareOperation.Trace.Log("ok : " );
        }

        protected override void PostVirtualMachineCreated()
        {
            // PreBoot設定を反映させる
            ReconfigVirtualMachineByMachineProfile(ErrorProcessType.Exception);
            this.WaitForPreBootBeforeSysprep(this.createdVM, this.MachineProfile, this.CustomProfile);

            string startMessage = string.Format(Resource.SysprepStartMessage, vm.Name);
            NotifyMessage(startMessage);	// event log WARN
            VMwareOperation.Trace.Log(startMessage);
            var spec = CreateCustomizationSpec();

            // ログ測定用のメッセージ
            if (!csMaker.HasProductKey)
            {
                NotifyMessage(string.Format(Resource.NotSpecifiedProductKey, vm.Name));
            }
            // Customization is started and fully waited for before the base hook runs.
            task = createdVM.Customize(spec);
            WaitFor(task);
            base.PostVirtualMachineCreated();
        }

        protected override void PreWriteCMDB()
        {
            bool customizeSucceeded = false;
            // With autoOn false nothing is powered on or waited for, and the CMDB is written right
            // after customization.
            if (autoOn)
            {
                string sysprepMessage = string.Format(Resource.SysprepWaitMessage, this.VM.Name);
                NotifyMessage(sysprepMessage);	// event log WARN
                VMwareOperation.Trace.Log(sysprepMessage);
                WaitFor(createdVM.PowerOn(), this.ExpectedPowerOn);
                WaitFor(createdVM, ManagedEntityStatus.green, true);
                if(this.CustomProfile != null)
                {
                    this.WaitForHostNameConfigured(createdVM, this.CustomProfile);
                    // customizeSucceeded stays false when CustomProfile is null, and that value is
                    // what the sysprep wait receives.
                    this.WaitForIpAddressConfigured(createdVM, this.CustomProfile, this.invalidNics, out customizeSucceeded);
                }

                this.WaitForSysprepCompletion(createdVM, this.masterVM, customizeSucceeded);
                this.WaitForFixedTime(this.CustomProfile);
            }
        }

        protected override ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.Managed; }
        }

        protected override MachineSubType MachineMachineSubType
        {
            get { return MachineSubType.VMClone; }
        }
    }
}

/*
 * Creates a clone backed by new child disks on the source machine's first snapshot. It then
 * reconfigures the clone from the machine profile, customizes it with csMaker's spec, and
 * optionally powers it on and waits for guest setup. The hooks depend on order: CheckSourceVMState
 * sets refSnapshot, which CreateCloneSpec dereferences. PostVirtualMachineCreated fills
 * invalidNics, which PreWriteCMDB reads when waiting for IP addresses. ValidateArguments requires
 * a network profile, a datastore and valid csMaker parameters.
 */
using System;
using VimApi;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
    public class DifferentialCloneVM : CloneOperation, ILinkedCreateVM
    {
        protected override string OperationName
        {
            get { return "Differential Clone"; }
        }

        public ZenvoNor.Model.Machine SourceVM
        {
            get { return sourceVM; }
        }

        public ZenvoNor.Model.Scenario Template
        {
            get { return template; }
        }

        public ZenvoNor.Model.Duplicate Duplicate
        {
            get { return duplicate; }
        }

        public bool AutoOn
        {
            get { return autoOn; }
        }

        private ZenvoNor.Model.Machine sourceVM;
        private ZenvoNor.Model.Scenario template;
        private ZenvoNor.Model.Duplicate duplicate;
        private bool autoOn;
        private CustomizationSpecBuilder csMaker;

        private VirtualMachineSnapshotObject refSnapshot;
        /// <summary>
        /// Starts as an empty array, not null, and is replaced with the network profile's invalid
        /// NIC indexes when the customization spec is built.
        /// </summary>
        private int[] invalidNics = new int[0];

        public DifferentialCloneVM(Manager manager, Machine VM, Scenario Template, Machine SourceVM,
            MachineProfile machineProfile, CustomProfile customProfile, Manager VMServerManager, Machine VMServerMachine,
            DiskPartition datastore, bool autoOn) :
                base(manager, VM, machineProfile, customProfile, VMServerManager, VMServerMachine, datastore,
                    VMwareOperation.GetTimeout("LinkedCreateVM", 3600))
        {
            // With this option, the clone gets new child disks over the parent's disks instead of
            // full copies.
            DiskMoveOptions = VirtualMachineRelocateDiskMoveOptions.createNewChildDiskBacking;

            this.sourceVM = SourceVM;
            this.template = Template;
            this.autoOn = autoOn;
            this.paramString = SourceVM.Name + " --> " + vm.Name;
            this.masterVmName = SourceVM.Name;
            this.csMaker = new CustomizationSpecBuilder(CustomProfile, "changeSID");
        }

        private VimApi.CustomizationSpec CreateCustomizationSpec()
        {
            // The same array goes to the customization spec and, later, to the IP-address wait, so
            // both skip the same NICs.
            this.invalidNics = NetworkProfileModel.GetInvalidNicIndexes();
            return this.csMaker.Output(createdVM, this.invalidNics);
        }

        protected override void ValidateArguments()
        {
            base.ValidateArguments();
            if(NetworkProfileModel == null) {
                throw new OperationException(Resource.VNetDefNoSpecified);
            }
            if(this.Datastore == null) {
                throw new OperationException(Resource.DatastoreNotSpecified);
            }
            this.csMaker.ValidateParameters();
            VMwareOperation.Trace.Log("ok : ");
        }

        protected override void GetConnection()
        {
            base.GetConnection();
            // Managers flagged by ValidateManagerVersion40Under are refused right after
            // connecting, before any lookup.
            if(conn.ValidateManagerVersion40Under(conn.ServiceContent.about)) {
                throw new NotSupportedException(string.Format(Resource.NotSuportVersion, conn.ServiceContent.about.version));
            }
        }

        protected override VirtualMachine FindMasterVirtualMachine()
        {
            return FindVirtualMachine(conn, sourceVM);
        }

        protected override void CheckSourceVMState()
        {
            // The master must have a snapshot. Only the first element that CreateSnapshotObject
            // returns is used, and a null or empty result is rejected the same way.
            if(!masterVM.IsSnapshoted) {
                throw new OperationException(string.Format(Resource.VmHasNoSnapshot, masterVM.Name));
            }

            var refSnapshotArray = VirtualMachineSnapshotObject.CreateSnapshotObject(conn, masterVM.Snapshot);
            if(refSnapshotArray == null || refSnapshotArray.Length == 0) {
                throw new OperationException(string.Format(Resource.VmHasNoSnapshot, masterVM.Name));
            }
            this.refSnapshot = refSnapshotArray[0];

            // The snapshot must have been taken while powered off.
            if(refSnapshot.PowerState != VirtualMachinePowerState.poweredOff) {
                throw new OperationException(string.Format(Resource.SnapshotPowerStatusOff, refSnapshot.Name));
            }
        }

        protected override void CheckDstHostSystemState()
        {
            base.CheckDstHostSystemState();

            dstHost.RefreshProduct();
            // A host flagged by the version check throws InvalidVMServerException, unlike the
            // manager check, which throws NotSupportedException.
            if(conn.ValidateManagerVersion40Under(dstHost.Product)) {
                throw new InvalidVMServerException(string.Format(Resource.NotSuportVersion, dstHost.Product.version));
            }
        }

        protected override VirtualMachineCloneSpec CreateCloneSpec()
        {
            // refSnapshot is non-null only after CheckSourceVMState has run, so that check must
            // precede this spec.
            return new VirtualMachineCloneSpec() {
                location = CreateRelocateSpec(),
                powerOn = false,
                template = false,
                snapshot = refSnapshot.Snapshot.Self,
            };
        }

        protected override void FindDatastore()
        {
            this.ds = ZenvoNor.Provider.VM.VMware.Datastore.FindByName(this.dstCR, this.dstHost, this.datastore.Name);
            if(this.ds == null) {
                throw new OperationException(string.Format(Resource.DatastoreNotFound, this.datastore.Name));
            }
        }

        protected override void PostVirtualMachineCreated()
        {
            // The order is: reconfigure from the profile, wait for pre-boot, notify, build the
            // spec, then customize and wait. A missing product key only triggers a notice and does
            // not stop customization.
            ReconfigVirtualMachineByMachineProfile(ErrorProcessType.Exception);

            WaitForPreBootBeforeSysprep(createdVM, MachineProfile, CustomProfile);

            var message = string.Format(Resource.SysprepStartMessage, vm.Name);
            base.NotifyMessage(message);
            VMwareOperation.Trace.Log(message);

            var customizationSpec = CreateCustomizationSpec();
            if(!this.csMaker.HasProductKey){
                base.NotifyMessage(string.Format(Resource.NotSpecifiedProductKey, vm.Name));
            }
            task = createdVM.Customize(customizationSpec);
            WaitFor(task);
        }

        protected override void PreWriteCMDB()
        {
            // These steps run only with autoOn. Power-on faults are filtered through
            // ExpectedPowerOn, then the code waits for a green status. Host name and IP waits run
            // only with a CustomProfile. Otherwise ignoreDHCP stays false for the sysprep wait.
            if(autoOn) {
                WaitFor(this.createdVM.PowerOn(), delegate(MethodFault fault) { return ExpectedPowerOn(fault); });
                WaitFor(createdVM, VimApi.ManagedEntityStatus.green, true);

                bool ignoreDHCP = false;
                if(CustomProfile != null) {
                    WaitForHostNameConfigured(createdVM, CustomProfile);

                    WaitForIpAddressConfigured(createdVM, CustomProfile, this.invalidNics, out ignoreDHCP);
                }

                WaitForSysprepCompletion(createdVM, masterVM, ignoreDHCP);

                WaitForFixedTime(CustomProfile);
            }
        }

        protected override ZenvoNor.ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.ManagedOnly; } //, SourceVM's ManagedStatus = ManagedOnly or Managed
        }

        protected override ZenvoNor.MachineSubType MachineMachineSubType
        {
            get { return MachineSubType.DIFF_CLONE_VM; }
        }
    }
}

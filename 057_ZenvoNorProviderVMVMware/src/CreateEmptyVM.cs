/*
 * Creates a new virtual machine that has no source machine. It first builds a minimal
 * configuration on the destination host and then adds one system disk by reconfiguring the machine
 * it created. The base scenario drives the sequence, and this class overrides its hooks: the
 * source side reuses the destination connection, no source machine is looked up, and the disk step
 * runs before the base modification. GuestOsId is set in ValidateArguments and read by
 * GetConfigSpec, so validation must run before the spec is built.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class CreateEmptyVM : CreateFromVMScenario, ICreateEmptyVM
    {
        public ZenvoNor.OsNameInformation OsNameInfo
        {
            get { return osNameInfo; }
        }

        private ZenvoNor.OsNameInformation osNameInfo;
        private string GuestOsId;

        public CreateEmptyVM(Manager manager, Machine vm, MachineProfile machineProfile, ZenvoNor.OsNameInformation osNameInfo, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore) :
                base(manager, vm, null, null, machineProfile, null, vmServerManager, vmServerMachine, datastore, VMwareOperation.GetTimeout("CreateEmptyVM", 300))
        {
            this.osNameInfo = osNameInfo;
        }

        protected override void ValidateArguments()
        {
            base.ValidateArguments();

            // At least one system storage profile is required, because CreateSystemDiskProfile
            // copies the first one later.
            if(SystemStorageProfleModel.GetFirstSystemStorageProfile() == null) {
                throw new OperationException(Resource.NotSpecifiedSystemDiskProfile);
            }

            // GuestOsId stays null when osNameInfo is null. It can also come back empty from the
            // exchange. The check below rejects both cases with a message that names the VM.
            if(osNameInfo != null) {
                GuestOsId = OsNames.ExchangeOsCode(osNameInfo.OsNameCode, "vmware");
            }

            if(string.IsNullOrEmpty(GuestOsId)) {
                throw new OperationException(string.Format(Resource.NotSpecifiedOsInfo, vm.Name));
            }
        }

        protected override void GetSrcManagerConnection()
        {
            // There is no source machine, so the source side is this operation's own manager and
            // the already open destination connection.
            this.srcManager = this.Manager;
            CheckManagerConnectionStatus(srcManager);
            this.srcConn = this.dstConn;
        }

        /// <summary>
        /// Left empty because there is no source machine to find.
        /// </summary>
        protected override void FindSourceVirtualMachine()
        {
        }

        protected override bool CheckConnection()
        {
            //Do nothing(Because srcConn is always dstConn)
            return true;
        }

        /// <summary>
        /// The compute resource and datastore are refreshed first so that ds.Summary.name is
        /// current. The minimal spec then takes the VM name, the datastore name and the host's
        /// recommended config option for GuestOsId.
        /// </summary>
        protected override VimApi.VirtualMachineConfigSpec GetConfigSpec(bool refDisk)
        {
            var computeResource = FindComputeResource(this.dstConn, VMServerMachine);
            computeResource.RefreshAll();
            FindDatastore(computeResource);
            this.ds.RefreshAll();

            var configSpec = new MinimumVirtualMachineConfigBuilderSpec(new VMwareOperation.NotifyMessageMethod(NotifyMessage),
                this.vm.Name, this.ds.Summary.name, this.dstHost.GetRecommendedGuestConfigOption(this.GuestOsId));
            // No models are given, so only the spec parameters shape the result. Both validations
            // use ErrorProcessType.Exception, so a bad model or spec throws instead of producing a
            // spec.
            var vmsConfig = new VirtualMachineConfigSpecBuilder(null);
            vmsConfig.ValidateModelParams(ErrorProcessType.Exception);
            vmsConfig.SetConfigSpec(configSpec);
            vmsConfig.ValidateSpecParams(ErrorProcessType.Exception);
            var retConfigSpec = vmsConfig.CreateVmConfigSpec();
            // The hardware version from the machine profile is applied last, on top of the built
            // spec.
            SetCustomHwVersion(ref retConfigSpec, MachineProfile);
            return retConfigSpec;
        }


        protected override void ModifyVirtualMachine()
        {
            // The system disk is added first, so the base steps run against a machine that already
            // has it.
            CreateSystemDisk();
            base.ModifyVirtualMachine();
        }

        protected override ZenvoNor.ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.ManagedOnly; } //, SourceVM's ManagedStatus = ManagedOnly or Managed
        }

        protected override ZenvoNor.MachineSubType MachineMachineSubType
        {
            get { return MachineSubType.UNKNOWN; }
        }

        /// <summary>
        /// Request is UseOriginal when DbUtil.IsSpecifiedDisk accepts the profile, and Create
        /// otherwise. The controller type follows the recommended disk controller: IDE or SATA
        /// (subclasses included), and SCSI for anything else. For example, a recommended SATA
        /// subclass gives ControllerType.SATA.
        /// </summary>
        private StorageProfile CreateSystemDiskProfile(RecommendedReconfigOption reconfigOption)
        {
            var systemDiskProfile = new StorageProfile();
            systemDiskProfile.Copy(SystemStorageProfleModel.GetFirstSystemStorageProfile());

            if(DbUtil.IsSpecifiedDisk(systemDiskProfile))
                systemDiskProfile.Request = ProfileRequest.UseOriginal;
            else
                systemDiskProfile.Request = ProfileRequest.Create;

            if(reconfigOption.RecommendedDiskController.EqualsOrIsSubclassOf<VirtualIDEController>())
                systemDiskProfile.ControllerType = ControllerType.IDE;
            else if(reconfigOption.RecommendedDiskController.EqualsOrIsSubclassOf<VirtualSATAController>())
                systemDiskProfile.ControllerType = ControllerType.SATA;
            else
                systemDiskProfile.ControllerType = ControllerType.SCSI;

            // Bus 0 and position 0 put the system disk in the first slot of the first controller.
            systemDiskProfile.BusNumber = 0;
            systemDiskProfile.Position = 0;
            return systemDiskProfile;
        }

        private void CreateSystemDisk()
        {
            // This one recommended option decides both the profile's controller type and the disk
            // spec built below, so the two stay consistent.
            RecommendedReconfigOption recommendedReconfigOption = createdVM.GetRecommendedGuestConfigOption(dstHost);

            var systemDiskProfile = CreateSystemDiskProfile(recommendedReconfigOption);
            var diskModel = new StorageDeviceConfigBuilderModel(VM, VMServerMachine, new StorageProfile[] { systemDiskProfile }, NotifyMessage);
            // The host names the new disk file after the disks the machine already has (the file
            // name given is the datastore alone), so the spec takes no disk count.
            var configSpec = new StorageDeviceConfigBuilderSpec(NotifyMessage, dstHost, createdVM, ds, recommendedReconfigOption, false);
            // Whether the disk is eager-zeroed comes from a custom property on the machine
            // profile.
            configSpec.EagerZeroedInCustomProperty = GetCustomVdiskDeviceZeroed(MachineProfile);

            var vmsConfig = new VirtualMachineConfigSpecBuilder(new ConfigSpecBuilderModel[] { diskModel });
            vmsConfig.ValidateModelParams(ErrorProcessType.Exception);
            vmsConfig.SetConfigSpec(configSpec);
            vmsConfig.ValidateSpecParams(ErrorProcessType.Exception);
            var retConfigSpec = vmsConfig.CreateVmConfigSpec();
            if(retConfigSpec == null) {
                throw new OperationException("Internal Error : create system disk.");
            }

            // Custom vSCSI settings from the profile are applied to the finished spec before the
            // reconfigure.
            SetCustomVscsiDevice(ref retConfigSpec, MachineProfile, createdVM, recommendedReconfigOption);

            task = createdVM.Reconfig(retConfigSpec);
            WaitFor(task);
            // The refresh makes createdVM reflect the new disk for the base modification that
            // follows.
            createdVM.RefreshAll();
        }
    }
}

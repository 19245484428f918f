/*
 * Provides two builder specs used to produce vSphere configuration changes.
 * SystemDiskChangeSizeAndDiskModeConfigBuilderSpec takes a storage model, picks its first
 * system-disk profile, locates and checks the VM's disk during validation, and then emits a single
 * edit spec for disk growth, disk mode and storage I/O allocation. State passes through the fields
 * in order: PrepareObjectImpl fills model and systemDiskProfile, ValidateImpl fills rvm, and
 * ConfigureDevice reads all three. MinimumVirtualMachineConfigBuilderSpec needs no models. It
 * fills a new-VM config spec with the recommended guest id and minimum memory, one CPU, a
 * datastore-only file path, optional non-BIOS firmware and an empty floppy.
 */
using System.Collections.Generic;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// システムディスク変更専用のビルダースペック。
    /// </summary>
    internal class SystemDiskChangeSizeAndDiskModeConfigBuilderSpec : DeviceConfigSpecBuilderSpec
    {
        /// <summary>
        /// The only model type this spec accepts; PrepareObjectImpl reads Models[0] as it.
        /// </summary>
        protected override System.Type[] ConfigureModelType
        {
            get { return new System.Type[] { typeof( StorageDeviceConfigBuilderModel ) }; }
        }

        private StorageDeviceConfigBuilderModel model;
        private ZenvoNor.Model.StorageProfile systemDiskProfile;
        private ReconstructBase.ReconstructVirtualMachine rvm;

        internal SystemDiskChangeSizeAndDiskModeConfigBuilderSpec( VMwareOperation.NotifyMessageMethod method, HostSystem targetHost, VirtualMachine targetVM, RecommendedReconfigOption reconfigOption )
            : base( method, targetHost, targetVM, reconfigOption )
        {
        }

        /// <summary>
        /// Each early return leaves systemDiskProfile null, which the later steps treat as nothing
        /// to change.
        /// </summary>
        protected override void PrepareObjectImpl()
        {
            if ( Models == null || Models.Length == 0 ) return;
            this.model = Models[0] as StorageDeviceConfigBuilderModel;
            if ( this.model == null ) return;
            if ( !this.model.SuccessValidate ) return;
            this.systemDiskProfile = this.model.GetFirstSystemStorageProfile();
            if ( this.systemDiskProfile == null ) return;
        }

        protected override void PrintLogObjectImpl()
        {
            if ( this.systemDiskProfile == null ) return;
            VMwareLogger.Trace1.Log( string.Format( "Storage : Name[{0}] DiskType[{1}] Size[{2}] Share[{3}] Reservation[{4}] Limit[{5}]", this.systemDiskProfile.Name, this.systemDiskProfile.DiskType, this.systemDiskProfile.Size, this.systemDiskProfile.Weight, this.systemDiskProfile.Reservation, this.systemDiskProfile.Limit ) );
        }

        /// <summary>
        /// A missing model is an error. A missing profile or any request other than Modify is not,
        /// and skips disk checking.
        /// </summary>
        protected override void ValidateImpl()
        {
            base.ValidateImpl();
            if ( this.model == null ) throw new ZenvoNor.Provider.OperationException( "Model is not specified." );
            if ( this.systemDiskProfile == null ) return;
            if ( !object.Equals( this.systemDiskProfile.Request, ZenvoNor.ProfileRequest.Modify ) ) return;
            // rvm is created only here, and ConfigureDevice reads rvm.Disk, so validation must run
            // before configuration for Modify requests.
            this.rvm = new ReconstructBase.ReconstructVirtualMachine( this.TargetVM, true, false );
            this.rvm.Init();
            this.rvm.Check();
            // A size of zero or less means no resize was requested, so the size rules are not
            // checked.
            if ( this.systemDiskProfile.Size <= 0 ) return;
            string controllerName = VirtualDiskObject.GetDeviceFileName( this.rvm.Disk );
            VirtualDiskObject.ValidateModifySizeRequest( this.TargetVM, this.rvm.Disk, this.ReconfigOption,
                this.systemDiskProfile.Size, string.IsNullOrEmpty( controllerName ) ? string.Empty : controllerName, this.TargetVM.GetCtrlDeviceMap() );
        }

        /// <summary>
        /// Returns false when there is nothing to change, and true after appending exactly one edit
        /// spec.
        /// </summary>
        protected override bool ConfigureDevice( ref List<VimApi.VirtualDeviceConfigSpec> specList )
        {
            if ( !model.SuccessValidate ) return false;
            if ( this.systemDiskProfile == null ) return false;
            if ( object.Equals( this.systemDiskProfile.Request, ZenvoNor.ProfileRequest.Modify ) )
            {
                VimApi.VirtualDisk vd = this.rvm.Disk;
                if ( vd == null ) return false;
                EditVmdkVirtualDiskSpec spec = new EditVmdkVirtualDiskSpec();

                // Size is multiplied by 1024 to compare with capacityInKB. For example, Size 40960
                // gives 41943040 KB, so a disk of 20971520 KB grows. Smaller requests never shrink
                // a disk, and raw-mapping and delta disks are never resized.
                if ( vd.capacityInKB < this.systemDiskProfile.Size * 1024 &&
                    !( vd.backing is VimApi.VirtualDiskRawDiskMappingVer1BackingInfo ) &&
                    !VirtualDiskObject.IsDeltaDisk( vd ) )
                {
                    spec.Size = this.systemDiskProfile.Size * 1024;
                    spec.SizeSpecified = true;
                }

                // Both types are reduced to their independent-disk form before comparison, so the
                // mode is sent only when that form differs.
                ZenvoNor.DiskType inputType = VirtualDiskObject.GetIndependentDiskType( this.systemDiskProfile.DiskType );
                ZenvoNor.DiskType modelType = VirtualDiskObject.GetIndependentDiskType( VirtualDiskObject.GetDiskType( vd ) );
                if ( !object.Equals( inputType, modelType ) )
                {
                    spec.DiskMode = VirtualDiskObject.ConvertToVirtualDiskModeType( inputType );
                    spec.DiskModeSpecified = true;
                }

                VimApi.StorageIOAllocationInfo sioai = vd.storageIOAllocation;
                // Shares, limit and reservation are applied only when the disk already has
                // allocation info and the VM config version is above 7. Modify reports whether
                // anything actually changed.
                if ( ObjectExtension.IsNotNull( sioai ) && this.TargetVM.ConfigVersion > 7 )
                {
                    spec.ResourceSpecified = StorageIoAllocationInfoObject.Modify( sioai, this.systemDiskProfile.Weight, this.systemDiskProfile.Limit, this.systemDiskProfile.Reservation );
                }

                // If none of size, mode or I/O allocation changed, no spec is added.
                if ( !spec.SizeSpecified && !spec.DiskModeSpecified && !spec.ResourceSpecified ) return false;

                VimApi.VirtualDisk modifyDisk = VirtualDiskObject.ModifyDisk( vd, spec );
                VimApi.VirtualDeviceConfigSpec diskSpec = VirtualDiskObject.CreateEditConfigSpec( modifyDisk );

                specList.Add( diskSpec );
                return true;
            }
            else
            {
                // Requests other than Modify are logged and produce no change.
                VMwareLogger.Trace1.Log( "Invalid request type. : " + this.systemDiskProfile.Request );
                return false;
            }
        }
    }

    /// <summary>
    /// 指定した仮想マシン構成で作成可能な設定を生成するためのビルダースペック。<br/>
    /// </summary>
    internal class MinimumVirtualMachineConfigBuilderSpec : ConfigSpecBuilderSpec
    {
        private string vmName;
        private string dsName;

        /// <summary>
        /// Empty, so this spec receives no models.
        /// </summary>
        protected override System.Type[] ConfigureModelType
        {
            get { return new System.Type[] { }; }
        }

        /// <summary>
        /// Passes null host and VM to the base, because no VM exists yet when this spec is used.
        /// </summary>
        internal MinimumVirtualMachineConfigBuilderSpec( VMwareOperation.NotifyMessageMethod method, string vmName, string dsName, RecommendedReconfigOption reconfigOption )
            : base( method, null, null, reconfigOption )
        {
            this.vmName = vmName;
            this.dsName = dsName;
        }

        protected override void PrepareObjectImpl()
        {
        }

        /// <summary>
        /// Logs only when the name, the datastore and the reconfig option are all present.
        /// </summary>
        protected override void PrintLogObjectImpl()
        {
            if ( string.IsNullOrEmpty( this.vmName ) ) return;
            if ( string.IsNullOrEmpty( dsName ) ) return;
            if ( this.ReconfigOption == null ) return;
            VMwareLogger.Trace1.Log( string.Format( "System : Name[{0}] DS[{1}] OS[{2}]", this.vmName, this.dsName, this.ReconfigOption.Id ) );
        }

        protected override void ValidateImpl()
        {
            if ( this.ReconfigOption == null ) throw new ZenvoNor.Provider.OperationException( "ReconfigOption is not specified." );
            if ( string.IsNullOrEmpty( this.vmName ) ) throw new ZenvoNor.Provider.OperationException( "VM name is not specified." );
            if ( string.IsNullOrEmpty( this.dsName ) ) throw new ZenvoNor.Provider.OperationException( "Datastore name is not specified." );
        }

        /// <summary>
        /// Returns true after filling the spec; ValidateImpl has already ensured ReconfigOption,
        /// name and datastore are set.
        /// </summary>
        protected override bool ConfigureImpl( ref VimApi.VirtualMachineConfigSpec spec )
        {
            spec.name = vmName;
            spec.guestId = this.ReconfigOption.Id;
            spec.memoryMB = this.ReconfigOption.SupportedMinMemMB;
            spec.numCPUs = 1;
            spec.files = new VimApi.VirtualMachineFileInfo();
            // Bracketed datastore name only, for example "ds1" becomes "[ds1]", with no folder or
            // file name.
            spec.files.vmPathName = string.Format( "[{0}]", dsName );
            // Firmware is set only when the recommendation is not BIOS, so a BIOS recommendation
            // leaves the field unset.
            if ( !object.Equals( VMwareEnum.ConvertToGuestOsDescriptorFirmwareType( this.ReconfigOption.RecommendedFirmware ), VimApi.GuestOsDescriptorFirmwareType.bios ) )
            {
                spec.firmware = this.ReconfigOption.RecommendedFirmware;
            }

            // Replaces any existing deviceChange with a single add operation for an empty floppy
            // device.
            VimApi.VirtualDeviceConfigSpec floppySpec = new VimApi.VirtualDeviceConfigSpec();
            floppySpec.device = VirtualFloppyObject.Empty( -1 );
            floppySpec.operation = VimApi.VirtualDeviceConfigSpecOperation.add;
            floppySpec.operationSpecified = true;
            spec.deviceChange = new VimApi.VirtualDeviceConfigSpec[] { floppySpec };

            return true;
        }
    }
}

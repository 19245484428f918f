/*
 * Plans the VirtualDeviceConfigSpec entries that add, edit, connect, detach or destroy virtual
 * disks and CD-ROM drives on one VMware virtual machine, driven by the storage profiles of a
 * StorageDeviceConfigBuilderModel. PrepareObjectImpl takes a snapshot of the VM's disks, the host
 * datastores, the controller-to-device map and the supported controllers, and stores it in fields.
 * It also rewrites profile names, locations and requests to match that snapshot. ValidateImpl
 * checks every profile against the snapshot and the power state, and throws OperationException on
 * a conflict. ConfigureDevice then appends specs to the caller's list. While it does so, it
 * updates deviceMap, existedCtrls and newCtrls, so later profiles see the slots and controllers
 * that earlier ones have already claimed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using VimApi;
using StorageProfile = ZenvoNor.Model.StorageProfile;
using VMwareVirtualDisk = VimApi.VirtualDisk;
using VMwarePolicy = ZenvoNor.Provider.VM.VMware;

namespace ZenvoNor.Provider.VM.VMware {
    internal class StorageDeviceConfigBuilderSpec : DeviceConfigSpecBuilderSpec {
        /// <summary>
        /// Default datastore. Its name fills in the Location of Add profiles that have none.
        /// </summary>
        private Datastore datastore;
        /// <summary>
        /// When true, the system storage profile is skipped in both validation and configuration,
        /// and only extended and optical profiles are handled.
        /// </summary>
        private bool withoutSystemDisk;
        private StorageDeviceConfigBuilderModel model;
        /// <summary>
        /// Disks the VM currently uses, without snapshot-only disks, keyed by backing file name.
        /// Every disconnect, remove and modify request must name a key in this map.
        /// </summary>
        private Dictionary<string, VMwareVirtualDisk> virtualDiskOnTargetVM;
        /// <summary>
        /// Every disk including those referenced by snapshots, keyed by file name. A name found
        /// here but not in virtualDiskOnTargetVM is treated as a disk held by a snapshot and
        /// reported with Resource.SnapshotUseDisk.
        /// </summary>
        private Dictionary<string, VMwareVirtualDisk> allVirtualDiskOnTargetVM;
        /// <summary>
        /// Datastores of the target host, refreshed in PrepareObjectImpl. Lookups match
        /// DatastoreInfo.name against profile.Location, ignoring case.
        /// </summary>
        private Datastore[] hostDatastores;
        /// <summary>
        /// Controllers planned in this build that are not yet on the VM.
        /// FindVirtualControllerByProfile searches them after the VM's own controllers, and
        /// AddVirtualController passes them on when a further controller is created.
        /// </summary>
        private List<VirtualController> newCtrls;
        private VirtualController[] supportCtrls;
        /// <summary>
        /// Starts as a copy of supportCtrls and grows with every planned controller. Slot and
        /// CD-ROM lookups therefore include controllers that are still only in the spec list.
        /// </summary>
        private List<VirtualController> existedCtrls;
        /// <summary>
        /// Maps each controller to its devices. Planned disks, CD-ROMs and controllers are added as
        /// they are built, so GetEmptyDeviceSlot does not hand the same unit to two profiles.
        /// </summary>
        private Dictionary<VirtualController, List<VirtualDevice>> deviceMap;
        /// <summary>
        /// Maps the current delta file name to the name the profile originally gave, which is its
        /// parent. ConvertProfileName fills it, and ValidateModifyProvisionRequest reads it to find
        /// the parent partition.
        /// </summary>
        private Dictionary<string, string> childParentDislkNameMap;
        /// <summary>
        /// Disks collected by ModifyVirtualDisk that are thin today while the profile asks for
        /// lazy-zeroed. They only get an edit spec if something else changes too.
        /// </summary>
        private List<VirtualDisk> inflateDisks;
        /// <summary>
        /// Copied into EagerZeroed of each new VMDK spec built by CreateVmdkVirtualDisk.
        /// </summary>
        public bool EagerZeroedInCustomProperty = false;

        /// <summary>
        /// Builds a new array from inflateDisks on each read, so callers cannot change the internal
        /// list through it.
        /// </summary>
        internal VMwareVirtualDisk[] InflateDisks {
            get { return inflateDisks.ToArray(); }
        }

        protected override Type[] ConfigureModelType {
            get { return new Type[] { typeof(StorageDeviceConfigBuilderModel) }; }
        }

        /// <summary>
        /// Lower bound for a nonzero Limit in ValidateModifyResourceRequest. A Limit of 0 is not
        /// checked at all.
        /// </summary>
        private int LimitMinValue {
            get { return 16; }
        }

        private int LimitMaxValue {
            get { return int.MaxValue; }
        }

        /// <summary>
        /// Upper bound for Reservation. Together with the lower bound of 0 it accepts any
        /// non-negative int.
        /// </summary>
        private int ReservationMaxValue {
            get { return int.MaxValue; }
        }

        /// <summary>
        /// Only stores arguments and creates empty collections. The VM and host are read later in
        /// PrepareObjectImpl. In the vSphere API a negative device key marks a device that is being
        /// added, and each new controller, disk and CD-ROM built here takes its key from DeviceKey.
        /// </summary>
        internal StorageDeviceConfigBuilderSpec(VMwareOperation.NotifyMessageMethod method, HostSystem targetHost, VirtualMachine targetVM, Datastore datastore, RecommendedReconfigOption reconfigOption, bool withoutSystemDisk) : base(method, targetHost, targetVM, reconfigOption) {
            this.datastore = datastore;
            this.withoutSystemDisk = withoutSystemDisk;
            this.DeviceKey = -100;
            this.newCtrls = new List<VirtualController>();
            this.childParentDislkNameMap = new Dictionary<string, string>();
            this.inflateDisks = new List<VirtualDisk>();
        }

        /// <summary>
        /// 仮想ディスクの情報を取得します。
        /// </summary>
        protected override void PrepareObjectImpl() {
            // Returning early leaves the model or the disk maps null. ValidateImpl turns that into
            // "Model is not specified." or "Can not get a virtual disk." For example, a model
            // whose SuccessValidate is false keeps model set but virtualDiskOnTargetVM null.
            if (this.Models == null || this.Models.Length == 0) {
                return;
            }

            this.model = this.Models[0] as StorageDeviceConfigBuilderModel;
            if (this.model == null) {
                return;
            }

            if (!this.model.SuccessValidate) {
                return;
            }

            // The VM's name, devices, snapshot, version and config file are refreshed first, so
            // the device lists below reflect the current configuration.
            this.TargetVM.Refresh(ManagedEntity.PROP_Name,
                                  VirtualMachine.PROP_Device,
                                  VirtualMachine.PROP_Snapshot,
                                  VirtualMachine.PROP_Version,
                                  VirtualMachine.PROP_ConfigFile);
            var virtualDevices = this.TargetVM.GetVirtualDevicesWithoutSnapshot<VirtualDisk>();
            virtualDiskOnTargetVM = new Dictionary<string, VMwareVirtualDisk>();
            // Devices without a file backing or with an empty file name are skipped. A duplicate
            // file name keeps the last device seen.
            foreach (var device in virtualDevices) {
                var backing = device.backing as VirtualDeviceFileBackingInfo;
                if (backing != null && !String.IsNullOrEmpty(backing.fileName)) {
                    this.virtualDiskOnTargetVM[backing.fileName] = device;
                }
            }
            // Includes disks held only by snapshots. The difference between this map and the
            // previous one is what validation uses to tell a snapshot-held disk from a missing
            // one.
            var allVirtualDevices = this.TargetVM.GetVirtualDevices<VirtualDisk>();
            allVirtualDiskOnTargetVM = new Dictionary<string, VMwareVirtualDisk>();
            foreach (var device in allVirtualDevices) {
                var backing = device.backing as VirtualDeviceFileBackingInfo;
                if (backing != null && !String.IsNullOrEmpty(backing.fileName)) {
                    this.allVirtualDiskOnTargetVM[backing.fileName] = device;
                }
            }
            // The host storage and then every associated datastore are refreshed, the datastores
            // in one batch through ManagedObjectPack, so DatastoreInfo.name and freeSpace are
            // current for the Add and size checks.
            this.TargetHost.RefreshStorage();
            this.hostDatastores = this.TargetHost.GetAssociatedDatastores();
            var pack = new ManagedObjectPack(this.TargetHost.Conn);
            Array.ForEach(this.hostDatastores, pack.Add);
            pack.RefreshAll();
            // Stays null when no datastore was given or its name is empty. Add profiles without a
            // Location then stay empty and fail validation with Resource.DatastoreNotSpecified.
            String datastoreName = null;
            if (datastore != null) {
                this.datastore.RefreshAll();
                if (!String.IsNullOrEmpty(datastore.DatastoreInfo.name)) {
                    datastoreName = datastore.DatastoreInfo.name;
                }
            }

            this.deviceMap = this.TargetVM.GetCtrlDeviceMap();

            // Runs before the location and request steps, so ChangeProfileRequesst, validation and
            // configuration all see the current delta file name, not the parent name.
            ConvertProfileName(virtualDevices);

            this.supportCtrls = this.TargetVM.GetSupportedDiskController(this.ReconfigOption);
            // A separate list, so controllers that AddVirtualController appends do not change
            // supportCtrls.
            this.existedCtrls = new List<VirtualController>(this.supportCtrls);

            CompleteProfileLocation(datastoreName);
            // Must follow ConvertProfileName, because the database lookup in
            // ChangeProfileRequesstByRemove uses the converted name.
            ChangeProfileRequesst();
        }

        /// <summary>
        /// Applies the name conversion to the first system profile, when there is one, and then to
        /// each extended profile.
        /// </summary>
        private void ConvertProfileName(VirtualDisk[] vDisks) {
            var sp = model.GetFirstSystemStorageProfile();
            if (sp != null) {
                ConvertProfileName(sp, vDisks);
            }

            foreach (var p in model.GetAllExtendedStorageProfiles()) {
                ConvertProfileName(p, vDisks);
            }
        }

        /// <summary>
        /// Replaces a profile name that points at a parent disk with the file name of the disk the
        /// VM uses now. For example, a profile naming "[ds] vm/vm.vmdk", whose one child in vDisks
        /// is "[ds] vm/vm-000001.vmdk", is renamed to the child, and the map records child to
        /// parent. Add and AddBackup profiles, empty names and names already in use are left
        /// unchanged.
        /// </summary>
        private void ConvertProfileName(StorageProfile profile, VirtualDisk[] vDisks) {
            if (Equals(profile.Request, ProfileRequest.Add)) {
                return;
            }
            if (Equals(profile.Request, ProfileRequest.AddBackup)) {
                return;
            }
            if (String.IsNullOrEmpty(profile.Name)) {
                return;
            }
            if (virtualDiskOnTargetVM.ContainsKey(profile.Name)) {
                return;
            }

            string fileName = null;
            var children = VirtualDiskObject.FindChildDiskByParentName(profile.Name, vDisks);
            // More than one child leaves the name unchanged, because the choice is ambiguous.
            if (children.Length > 1) {
                return;
            }
            // With no child, the name can still be a disk known only through snapshots. The
            // current device with the same key is then looked up in vDisks, and its file name is
            // used.
            if (children.Length == 0) {
                if (!allVirtualDiskOnTargetVM.ContainsKey(profile.Name)) {
                    return;
                }
                var t = allVirtualDiskOnTargetVM[profile.Name];
                var delta = VirtualDiskObject.FindByKey(vDisks, t.key);
                if (delta == null) {
                    return;
                }
                fileName = (delta.backing as VirtualDeviceFileBackingInfo).fileName;
            } else {
                fileName = (children[0].backing as VirtualDeviceFileBackingInfo).fileName;
            }
            VMwareLogger.Trace1.Log(String.Format("{0} --> {1}", profile.Name, fileName));
            childParentDislkNameMap[fileName] = profile.Name;
            profile.Name = fileName;
        }

        /// <summary>
        /// Only Add profiles with an empty Location are filled with the default datastore name. A
        /// Location the caller already gave is kept.
        /// </summary>
        private void CompleteProfileLocation(string datastoreName) {
            var sp = model.GetFirstSystemStorageProfile();
            if (sp != null) {
                if (Equals(sp.Request, ProfileRequest.Add) && String.IsNullOrEmpty(sp.Location)) {
                    sp.Location = datastoreName;
                }
            }

            foreach (var profile in model.GetAllExtendedStorageProfiles()) {
                if (!Equals(profile.Request, ProfileRequest.Add)) {
                    continue;
                }

                if (String.Compare(datastoreName, profile.Location, true) != 0 && String.IsNullOrEmpty(profile.Location)) {
                    profile.Location = datastoreName;
                }
            }
        }

        /// <summary>
        /// Checks the system profile and each extended profile whose request is Disconnect.
        /// </summary>
        private void ChangeProfileRequesst() {
            var sp = model.GetFirstSystemStorageProfile();
            if (sp != null) {
                if (Equals(sp.Request, ProfileRequest.Disconnect)) {
                    ChangeProfileRequesstByRemove(sp);
                }
            }

            foreach (var profile in model.GetAllExtendedStorageProfiles()) {
                if (Equals(profile.Request, ProfileRequest.Disconnect)) {
                    ChangeProfileRequesstByRemove(profile);
                    continue;
                }
            }
        }

        /// <summary>
        /// When the database still has storage profiles in related targets that request this disk
        /// name, Disconnect becomes RemoveByBackup. ConfigureExtendedStorageProfile then only
        /// detaches the disk with CreateRemoveConfigSpec instead of also destroying its file, and a
        /// warning is logged.
        /// </summary>
        private void ChangeProfileRequesstByRemove(StorageProfile profile) {
            if (DbUtil.GetStorageProfileByRequestedNameInRelatedTarget(profile.Name).Length != 0) {
                profile.Request = ProfileRequest.RemoveByBackup;
                PrintLog(EventHistoryLevel.SkippedButWarned, Resource.NotDeleteVirtualDisk, profile.Name);
            }
        }

        /// <summary>
        /// Traces the planned state: each current disk with its key and controller, each CD-ROM
        /// with its controller, unit and file, the system profile, and the extended profiles whose
        /// request is Add. Empty names and locations print as "".
        /// </summary>
        protected override void PrintLogObjectImpl() {
            foreach (var virtualDisk in this.virtualDiskOnTargetVM) {
                var text = String.Format("Storage : Name[{0}] Key[{1}] ControllerKey[{2}]", virtualDisk.Key, virtualDisk.Value.key, virtualDisk.Value.controllerKey);
                VMwareLogger.Trace1.Log(text);
            }
            var cdroms = TargetVM.GetVirtualDevicesWithoutSnapshot<VirtualCdrom>();
            foreach (var cdrom in cdroms) {
                var name = VirtualCdromObject.GetDeviceFileName(cdrom);
                VMwareLogger.Trace1.Log(String.Format("CDD     : Key[{0}] Ctrl[{1}] Unit[{2}] File[{3}]",
                    cdrom.key,
                    cdrom.controllerKey,
                    cdrom.unitNumber,
                    name));
            }

            var sp = model.GetFirstSystemStorageProfile();
            if (sp != null) {
                var name = !String.IsNullOrEmpty(sp.Name) ? sp.Name : "";
                var location = !String.IsNullOrEmpty(sp.Location) ? sp.Location : "";
                VMwareLogger.Trace1.Log(String.Format("SystemDisk Request[{0}] Name[{1}] Size[{2}] Type[{3}] Location[{4}]", sp.Request, name, sp.Size, sp.DiskType, location));
            }

            foreach (var profile in model.GetAllExtendedStorageProfiles()) {
                if (!Equals(profile.Request, ProfileRequest.Add)) {
                    continue;
                }
                var name = !String.IsNullOrEmpty(profile.Name) ? profile.Name : "";
                var location = !String.IsNullOrEmpty(profile.Location) ? profile.Location : "";
                VMwareLogger.Trace1.Log(String.Format("ExtendedDisk Request[{0}] Name[{1}] Size[{2}] Type[{3}] Location[{4}]", profile.Request, name, profile.Size, profile.DiskType, location));
            }
        }

        /// <summary>
        /// リソース設定時の事前条件のチェックを行います。
        /// </summary>
        protected override void ValidateImpl() {
            // The base checks run first. A null model or disk map means PrepareObjectImpl returned
            // early, and the build stops here.
            base.ValidateImpl();

            if (model == null) {
                throw new OperationException("Model is not specified.");
            }

            if (virtualDiskOnTargetVM == null) {
                throw new OperationException("Can not get a virtual disk.");
            }

            // The system profile always gets the share, limit and reservation range check,
            // whatever its request. Then the check for its own request runs.
            if (!withoutSystemDisk) {
                var sp = this.model.GetFirstSystemStorageProfile();
                if (sp != null) {
                    ValidateModifyResourceRequest(sp);
                    if (Equals(sp.Request, ProfileRequest.Add)) {
                        ValidateAddRequest(sp);
                    }

                    if (Equals(sp.Request, ProfileRequest.Modify)) {
                        ValidateModifyRequest(sp);
                    }

                    if (Equals(sp.Request, ProfileRequest.AddBackup)) {
                        ValidateConnectRequest(sp);
                    }
                }
            }

            // Each request has its own check. Disconnect and RemoveByBackup share one check,
            // because ChangeProfileRequesst may have turned a Disconnect into RemoveByBackup.
            foreach (var profile in this.model.GetAllExtendedStorageProfiles()) {
                if (Equals(profile.Request, ProfileRequest.Disconnect) || Equals(profile.Request, ProfileRequest.RemoveByBackup)) {
                    ValidateDisconnectAndRemoveReuqest(profile);
                }
                if (Equals(profile.Request, ProfileRequest.Add)) {
                    ValidateModifyResourceRequest(profile);
                    ValidateAddRequest(profile);
                }
                if (Equals(profile.Request, ProfileRequest.Modify)) {
                    ValidateModifyResourceRequest(profile);
                    ValidateModifyRequest(profile);
                }
                if (Equals(profile.Request, ProfileRequest.AddBackup)) {
                    ValidateModifyResourceRequest(profile);
                    ValidateConnectRequest(profile);
                }
            }

            // CD-ROM disconnect and add checks are done by VirtualCdromObject. A CD-ROM Modify
            // while the VM is not powered on throws as soon as the model holds at least one VMware
            // Tools profile.
            foreach (var opticalStorageProfile in this.model.GetAllOpticalStorageProfile()) {
                if (Equals(opticalStorageProfile.Request, ProfileRequest.Disconnect)) {
                    var ctrl = default(VirtualController);
                    var cdrom = FindVirtualCdromByProfile(opticalStorageProfile, out ctrl);
                    VirtualCdromObject.ValidateDisconnectAndRemoveReuqest(cdrom, ctrl, ReconfigOption, this.TargetVM);
                }
                if (Equals(opticalStorageProfile.Request, ProfileRequest.Add)) {
                    VirtualCdromObject.ValidateAddRequest(TargetVM);
                }
                if (Equals(opticalStorageProfile.Request, ProfileRequest.Modify)) {
                    if (this.TargetVM.PowerState != VirtualMachinePowerState.poweredOn) {
                        StorageProfile[] sps = this.model.GetAllVmwareToolsProfile();
                        foreach (var sp in sps) {
                            throw new OperationException(string.Format(Resource.PowerStatusNotOn, TargetVM.Name));
                        }
                    }
                }
            }

        }

        /// <summary>
        /// A name missing from the current disks throws SnapshotUseDisk when a snapshot still holds
        /// it, and VmHasNotDisk otherwise. For a running configuration, a powered-on VM needs hot
        /// remove on the disk's controller, and a suspended VM is rejected.
        /// </summary>
        private void ValidateDisconnectAndRemoveReuqest(StorageProfile profile) {
            if (!virtualDiskOnTargetVM.ContainsKey(profile.Name)) {
                if (this.allVirtualDiskOnTargetVM.ContainsKey(profile.Name)) {
                    throw new OperationException(string.Format(Resource.SnapshotUseDisk, profile.Name));
                }
                throw new OperationException(string.Format(Resource.VmHasNotDisk, TargetVM.Name, profile.Name));
            }
            var vDisk = virtualDiskOnTargetVM[profile.Name];
            if (this.CheckConfigurationForRunning()) {
                if (this.TargetVM.PowerState == VirtualMachinePowerState.poweredOn && !this.EnableHotRemove(vDisk)) {
                    throw new OperationException(String.Format(Resource.PowerOnNotAllowedHddMod, TargetVM.Name));
                }
                if (this.TargetVM.PowerState == VirtualMachinePowerState.suspended) {
                    throw new OperationException(String.Format(Resource.SuspendNotAllowedHddMod, TargetVM.Name));
                }
            }
        }

        /// <summary>
        /// An Add needs a Location that matches a host datastore, ignoring case. A VMDK also needs
        /// free space there, and a raw mapping needs exactly one LUN and a datastore that is not
        /// NAS. When the profile names a controller that already exists, its position must be free
        /// and it must support hot add if the VM is running.
        /// </summary>
        private void ValidateAddRequest(StorageProfile profile) {
            if (this.CheckConfigurationForSuspend()) {
                throw new OperationException(string.Format(Resource.SuspendNotAllowedHddMod, this.TargetVM.Name));
            }
            if (String.IsNullOrEmpty(profile.Location)) {
                throw new OperationException(Resource.DatastoreNotSpecified);
            }
            var ds = Array.Find(this.hostDatastores, target => String.Compare(target.DatastoreInfo.name, profile.Location, true) == 0);
            if (ds == null) {
                throw new OperationException(String.Format(Resource.DatastoreNotFound, profile.Location));
            }
            if (!DbUtil.IsRawPhysicalDiskType(profile) && !DbUtil.IsRawVirtualDiskType(profile)) {
                // Size is in MB and is converted to bytes. The 1024L factors make the product
                // long. For example, Size 20480 needs 21,474,836,480 bytes of freeSpace. The check
                // runs only when the EnableCheckFreeSpace value from RegistryUtility is 1.
                if (RegistryUtility.TryGetDword("EnableCheckFreeSpace", 1) == 1 && ds.DatastoreInfo.freeSpace < profile.Size * 1024L * 1024L) {
                    throw new OperationException(String.Format(Resource.DatastoreNotSpaceWithName, profile.Location));
                }
            }
            else {
                // Called for its exceptions: it throws unless exactly one named LUN is found.
                this.GetTargetLun(profile);
                this.CheckMappingFileLocation(ds);
            }
            if (profile.ControllerType != ControllerType.Virtual) {
                var ctrl = this.FindVirtualControllerByProfile(profile);
                // A named controller that is neither on the VM nor planned is not an error here.
                // AddVirtualController creates it during configuration.
                if (ctrl == null) {
                    return;
                }
                if (VirtualDiskObject.IsUnitNumberUsed(this.TargetVM.GetVirtualDeviceByController(ctrl), profile.Position)) {
                    throw new OperationException(string.Format(Resource.PositionAlreadyUsed, new object[] { this.TargetVM.Name, Enum.GetName(typeof(ControllerType), profile.ControllerType).ToString(), profile.BusNumber, profile.Position }));
                }
                if (this.CheckConfigurationForRunning() && !this.ReconfigOption.SupportedHotAdd<VirtualDiskOption>(ctrl)) {
                    throw new OperationException(String.Format(Resource.PowerOnNotAllowedHddMod, TargetVM.Name));
                }
            }
        }

        /// <summary>
        /// A name missing from both maps is only logged, and the modify is skipped. For a
        /// snapshot-held disk, any failure of the three checks, including NotSupportedException, is
        /// traced and rethrown as SnapshotUseDisk.
        /// </summary>
        private void ValidateModifyRequest(StorageProfile profile) {
            if (!virtualDiskOnTargetVM.ContainsKey(profile.Name)) {
                if (!this.allVirtualDiskOnTargetVM.ContainsKey(profile.Name)) {
                    PrintLog(string.Format(Resource.VmHasNotDisk, TargetVM.Name, profile.Name));
                    return;
                }
                try {
                    var t = this.allVirtualDiskOnTargetVM[profile.Name];
                    this.ValidateModifySizeRequest(profile, t);
                    this.ValidateModifyProvisionRequest(profile, t);
                    this.ValidateModifyModeRequest(profile, t);
                }
                catch (Exception ex) {
                    Logger.Out.Trace1(ex.Message);
                    throw new OperationException(String.Format(Resource.SnapshotUseDisk, profile.Name));
                }
                return;
            }

            // For a current disk the same three checks run, and their exceptions pass through
            // unchanged.
            var vDisk = virtualDiskOnTargetVM[profile.Name];
            this.ValidateModifySizeRequest(profile, vDisk);
            this.ValidateModifyProvisionRequest(profile, vDisk);
            this.ValidateModifyModeRequest(profile, vDisk);
        }

        /// <summary>
        /// A Size of 0 or less means no size change is requested. Only a positive result from
        /// VirtualDiskObject.ValidateModifySizeRequest leads to the suspend check and the datastore
        /// free-space check. That check is skipped when Location matches no host datastore.
        /// </summary>
        private void ValidateModifySizeRequest(StorageProfile profile, VMwareVirtualDisk vDisk) {
            if (profile.Size <= 0) {
                return;
            }
            var size = VirtualDiskObject.ValidateModifySizeRequest(this.TargetVM, vDisk, this.ReconfigOption, profile.Size, profile.Name, this.deviceMap);
            if (size <= 0) {
                return;
            }
            if (this.CheckConfigurationForSuspend()) {
                throw new OperationException(string.Format(Resource.SuspendNotAllowedHddMod, this.TargetVM.Name));
            }
            var ds = Array.Find(this.hostDatastores, target => String.Compare(target.DatastoreInfo.name, profile.Location, true) == 0);
            if (RegistryUtility.TryGetDword("EnableCheckFreeSpace", 1) == 1 && ds != null && (ds.DatastoreInfo.freeSpace < size)) {
                throw new OperationException(String.Format(Resource.DatastoreNotSpaceWithName, profile.Location));
            }
        }

        /// <summary>
        /// Returns at once when the requested provisioning type equals the current one. Otherwise a
        /// delta disk is checked against its parent, and any other disk must be powered off, on a
        /// manager newer than 4.0, not a raw mapping, and not moving from thick to thin.
        /// </summary>
        private void ValidateModifyProvisionRequest(StorageProfile profile, VMwareVirtualDisk vDisk) {
            var provisionType = VirtualDiskObject.GetProvisionDiskType(profile.DiskType);
            var currentType = VirtualDiskObject.GetDiskType(vDisk, false);
            if (Equals(provisionType, currentType)) {
                return;
            }
            // A delta disk can only follow its parent. The parent name recorded by
            // ConvertProfileName must match exactly one partition in the model, and that
            // partition's type must give the same provisioning type. Otherwise the request is
            // rejected.
            if (RegistryUtility.TryGetDword("EnableCheckParentDisk", 1) == 1 && Equals(DiskType.DeltaDisk, currentType)) {
                if (!childParentDislkNameMap.ContainsKey(profile.Name)) {
                    throw new OperationException(String.Format(Resource.NotSpecifiedParentDisk, profile.Name));
                }
                var parents = model.GetDiskPartition(childParentDislkNameMap[profile.Name]);
                if (parents.Length != 1) {
                    throw new OperationException(String.Format(Resource.NotSpecifiedParentDisk, profile.Name));
                }
                var parentType = VirtualDiskObject.GetProvisionDiskType(parents[0].Type);
                if (!Equals(provisionType, parentType)) {
                    throw new OperationException(String.Format(Resource.CanNotProvisionDeltaDisk, profile.Name));
                }
                return;
            }

            if (vDisk.backing is VirtualDiskRawDiskMappingVer1BackingInfo) {
                throw new NotSupportedException(String.Format(Resource.CanNotProvisionRawDisk, profile.Name));
            }
            if (TargetVM.Conn.ValidateManagerVersion40Under(TargetVM.Conn.ServiceContent.about)) {
                throw new NotSupportedException(string.Format(Resource.NotSuportVersion, TargetVM.Conn.ServiceContent.about.version));
            }
            if (CheckConfigurationForPoweredOn()) {
                throw new OperationException(String.Format(Resource.PowerOnNotAllowedHddMod, TargetVM.Name));
            }
            // Only flat version 2 backings carry thinProvisioned. Other backings pass without the
            // thin check.
            var backingInfo = vDisk.backing as VirtualDiskFlatVer2BackingInfo;
            if (backingInfo == null) {
                return;
            }
            // Asking for thin on a disk that is currently thick throws CanNotConvertThinDisk.
            if (!backingInfo.thinProvisioned && (profile.DiskType & DiskType.ThinProvision) == DiskType.ThinProvision) {
                throw new OperationException(String.Format(Resource.CanNotConvertThinDisk, profile.Name));
            }
        }

        /// <summary>
        /// Changing the independent mode needs a VM that is neither powered on nor suspended, has
        /// no snapshot, and is not a delta disk. The same rules are applied to flat and raw-mapping
        /// backings.
        /// </summary>
        private void ValidateModifyModeRequest(StorageProfile profile, VMwareVirtualDisk vDisk) {
            var newMode = VirtualDiskObject.GetIndependentDiskType(profile.DiskType);
            var backingInfo = vDisk.backing as VirtualDiskFlatVer2BackingInfo;
            if (backingInfo != null) {
                var orgMode = VirtualDiskObject.GetDiskType(backingInfo);
                if (!Equals(newMode, orgMode)) {
                    if (this.TargetVM.PowerState == VirtualMachinePowerState.poweredOn) {
                        throw new OperationException(string.Format(Resource.PowerOnNotAllowedHddMod, this.TargetVM.Name));
                    }
                    if (this.TargetVM.PowerState == VirtualMachinePowerState.suspended) {
                        throw new OperationException(string.Format(Resource.SuspendNotAllowedHddMod, this.TargetVM.Name));
                    }
                    if (this.TargetVM.IsSnapshoted) {
                        throw new OperationException(Resource.CanNotChangeDiskModeWithSnapshot);
                    }
                    if (VirtualDiskObject.IsDeltaDisk(vDisk)) {
                        throw new OperationException(String.Format(Resource.CanNotChangeModeDeltaDisk, profile.Name));
                    }
                }
            }

            var rdmBackingInfo = vDisk.backing as VirtualDiskRawDiskMappingVer1BackingInfo;
            if (rdmBackingInfo != null) {
                // For a raw mapping, only the exclusion bits of its type are compared with the
                // requested mode. A physical compatibility mapping cannot change mode at all.
                var orgMode = VirtualDiskObject.GetDiskType(rdmBackingInfo) & (DiskType.ExclusionPhysicalDisk | DiskType.ExclusionVirtualDisk);
                if (!Equals(newMode, orgMode)) {
                    if (Equals(VirtualDiskCompatibilityModeType.physicalMode, VirtualDiskObject.GetDiskCompatibilityMode(rdmBackingInfo))) {
                        throw new OperationException(Resource.CanNotChangeModePhysicalRDM);
                    }
                    if (this.TargetVM.PowerState == VirtualMachinePowerState.poweredOn) {
                        throw new OperationException(string.Format(Resource.PowerOnNotAllowedHddMod, this.TargetVM.Name));
                    }
                    if (this.TargetVM.PowerState == VirtualMachinePowerState.suspended) {
                        throw new OperationException(string.Format(Resource.SuspendNotAllowedHddMod, this.TargetVM.Name));
                    }
                    if (this.TargetVM.IsSnapshoted) {
                        throw new OperationException(Resource.CanNotChangeDiskModeWithSnapshot);
                    }
                    if (VirtualDiskObject.IsDeltaDisk(vDisk)) {
                        throw new OperationException(String.Format(Resource.CanNotChangeModeDeltaDisk, profile.Name));
                    }
                }
            }
        }

        /// <summary>
        /// A Weight of 0 and a Limit of 0 mean "not set" and skip their checks. For example, Weight
        /// 100 fails the 200 to 4000 range, and Limit 10 fails the minimum of 16. Reservation is
        /// always checked, and only a negative value fails.
        /// </summary>
        private void ValidateModifyResourceRequest(StorageProfile profile) {
            var share = profile.Weight;
            if (share != 0) {
                if (200 > share || 4000 < share) {
                    throw new OperationException(string.Format(Resource.DiskShareError, 200, 4000));
                }
            }
            var limit = profile.Limit;
            if (limit != 0) {
                if (this.LimitMinValue > limit || limit > this.LimitMaxValue) {
                    throw new OperationException(string.Format(Resource.DiskLimitError, this.LimitMinValue, this.LimitMaxValue));
                }
            }
            var reservation = profile.Reservation;
            if (0 > reservation || reservation > this.ReservationMaxValue) {
                throw new OperationException(string.Format(Resource.DiskReservationError, 0, this.ReservationMaxValue));
            }
        }

        /// <summary>
        /// Connecting an existing file needs the same controller, position and hot-add checks as
        /// Add, but no datastore or free-space check.
        /// </summary>
        private void ValidateConnectRequest(StorageProfile profile) {
            if (this.CheckConfigurationForSuspend()) {
                throw new OperationException(string.Format(Resource.SuspendNotAllowedHddMod, this.TargetVM.Name));
            }
            if (profile.ControllerType != ControllerType.Virtual) {
                var ctrl = this.FindVirtualControllerByProfile(profile);
                if (ctrl == null) {
                    return;
                }
                if (VirtualDiskObject.IsUnitNumberUsed(this.TargetVM.GetVirtualDeviceByController(ctrl), profile.Position)) {
                    throw new OperationException(string.Format(Resource.PositionAlreadyUsed, new object[] { this.TargetVM.Name, Enum.GetName(typeof(ControllerType), profile.ControllerType).ToString(), profile.BusNumber, profile.Position }));
                }
                if (this.CheckConfigurationForRunning() && !this.ReconfigOption.SupportedHotAdd<VirtualDiskOption>(ctrl)) {
                    throw new OperationException(String.Format(Resource.PowerOnNotAllowedHddMod, TargetVM.Name));
                }
            }
        }

        /// <summary>
        /// Keeps only controllers of the recommended disk controller's family, SCSI or SATA. When
        /// the recommendation is neither, or cannot be created, it returns existedCtrls, the same
        /// list its caller passes in.
        /// </summary>
        private List<VirtualController> FilterExistVirtualContoller(List<VirtualController> existCtrlList) {
            var controller = VirtualControllerObject.CreateInstance(this.ReconfigOption.RecommendedDiskController);
            if (controller != null) {
                if (VirtualControllerObject.IsVirtualSCSIController(controller)) {
                    return existCtrlList.FindAll(VirtualControllerObject.IsVirtualSCSIController);
                }
                if (VirtualControllerObject.IsVirtualSATAController(controller)) {
                    return existCtrlList.FindAll(VirtualControllerObject.IsVirtualSATAController);
                }
            }
            return this.existedCtrls;
        }

        /// <summary>
        /// 仮想ディスクの追加、接続解除に必要なConfigSpecを作成します。
        /// </summary>
        /// <param name="specList">仮想ディスク操作用のConfigSpec配列</param>
        /// <returns>仮想ディスクを操作するConfigSpecが存在する場合はtrue、しない場合はfalseを返します。</returns>
        protected override bool ConfigureDevice(ref List<VirtualDeviceConfigSpec> specList) {
            // Nothing is planned when the model failed its own validation. The result is true as
            // soon as any profile adds a spec.
            if (!model.SuccessValidate) {
                return false;
            }

            var result = false;
            if (!withoutSystemDisk) {
                var profile = this.model.GetFirstSystemStorageProfile();
                if (profile != null) {
                    if (Equals(profile.Request, ProfileRequest.Add)) {
                        if (AddVirtualDisk(profile, ref specList)) {
                            result = true;
                        }
                    }
                    else if (Equals(profile.Request, ProfileRequest.Modify)) {
                        if (ModifyVirtualDisk(profile, ref specList)) {
                            result = true;
                        }
                    }
                    else if (Equals(profile.Request, ProfileRequest.AddBackup)) {
                        if (ConnectVirtualDisk(profile, ref specList)) {
                            result = true;
                        }
                    }
                    else {
                        // A system profile with any other request, including Disconnect, is only
                        // traced.
                        VMwareLogger.Trace1.Log("Invalid request type. : " + profile.Request);
                    }
                }
            }
            // Extended profiles are planned in two groups split by the boolean flag, with the
            // optical profiles in between. Each plan changes deviceMap and the controller lists,
            // so this order decides which free slots each device gets.
            foreach (var p in this.model.GetExtendedStorageProfiles(ControllerType.Virtual, true)) {
                ConfigureExtendedStorageProfile(ref specList, p, ref result);
            }

            foreach (var opticalStorageProfile in model.GetAllOpticalStorageProfile()) {
                ConfigureOpticalDriveStorageProfile(ref specList, opticalStorageProfile, ref result);
            }
            foreach (var p in this.model.GetExtendedStorageProfiles(ControllerType.Virtual, false)) {
                ConfigureExtendedStorageProfile(ref specList, p, ref result);
            }

            return result;
        }

        /// <summary>
        /// Disconnect detaches the disk and destroys its file. RemoveByBackup only detaches it,
        /// after logging each file it uses. A name not among the current disks, or a null spec,
        /// adds nothing.
        /// </summary>
        private void ConfigureExtendedStorageProfile(ref List<VirtualDeviceConfigSpec> specList, StorageProfile profile, ref bool result) {
            if (Equals(profile.Request, ProfileRequest.Disconnect)) {
                if (virtualDiskOnTargetVM == null) {
                    return;
                }
                if (!this.virtualDiskOnTargetVM.ContainsKey(profile.Name)) {
                    return;
                }
                var virtualDisk = this.virtualDiskOnTargetVM[profile.Name];
                var removeAndDestroyConfigSpec = VirtualDiskObject.CreateRemoveAndDestroyConfigSpec(virtualDisk);
                if (removeAndDestroyConfigSpec == null) {
                    return;
                }
                result = true;
                specList.Add(removeAndDestroyConfigSpec);
            }
            else if (Equals(profile.Request, ProfileRequest.RemoveByBackup)) {
                if (virtualDiskOnTargetVM == null) {
                    return;
                }
                if (!this.virtualDiskOnTargetVM.ContainsKey(profile.Name)) {
                    return;
                }
                var virtualDisk = this.virtualDiskOnTargetVM[profile.Name];
                foreach (var fileName in VirtualDiskObject.GetDeviceFileNames(virtualDisk)) {
                    PrintLog(EventHistoryLevel.Debug, Resource.StartDisconnectVirtualDisk, TargetVM.Name, fileName);
                }
                var disconnectConfigSpec = VirtualDiskObject.CreateRemoveConfigSpec(virtualDisk);
                if (disconnectConfigSpec == null) {
                    return;
                }
                result = true;
                specList.Add(disconnectConfigSpec);
            }
            else if (Equals(profile.Request, ProfileRequest.Add)) {
                if (AddVirtualDisk(profile, ref specList)) {
                    result = true;
                }
            }
            else if (Equals(profile.Request, ProfileRequest.Modify)) {
                if (ModifyVirtualDisk(profile, ref specList)) {
                    result = true;
                }
            }
            else if (Equals(profile.Request, ProfileRequest.AddBackup)) {
                if (ConnectVirtualDisk(profile, ref specList)) {
                    result = true;
                }
            }
            else {
                VMwareLogger.Trace1.Log("Invalid request type. : " + profile.Request);
            }
        }

        /// <summary>
        /// A CD-ROM Disconnect removes the drive found by controller type, bus and position. It
        /// returns right after adding the spec, so no other request branch runs.
        /// </summary>
        private void ConfigureOpticalDriveStorageProfile(ref List<VirtualDeviceConfigSpec> specList, StorageProfile profile, ref bool result) {
            if (Equals(profile.Request, ProfileRequest.Disconnect)) {
                var ctrl = default(VirtualController);
                var cdrom = FindVirtualCdromByProfile(profile, out ctrl);
                if (cdrom == null) {
                    return;
                }
                var connectConfigSpec = VirtualCdromObject.CreateRemoveConfigSpec(cdrom);
                if (connectConfigSpec == null) {
                    return;
                }
                result = true;
                specList.Add(connectConfigSpec);
                return;
            }
            if (Equals(profile.Request, ProfileRequest.Add)) {
                if (AddVirtualCdrom(profile, ref specList)) {
                    result = true;
                }
            }
            else if (Equals(profile.Request, ProfileRequest.Modify)) {
                if (ModifyVirtualCdrom(profile, ref specList)) {
                    result = true;
                }
            }
            else {
                VMwareLogger.Trace1.Log("Invalid request type. : " + profile.Request);
            }
        }

        /// <summary>
        /// A VMDK smaller than 1 MB, or any disk without a Location, returns false without a spec.
        /// Validation normally rejects the empty Location before this point.
        /// </summary>
        private bool AddVirtualDisk(StorageProfile profile, ref List<VirtualDeviceConfigSpec> specList) {
            if (!DbUtil.IsRawPhysicalDiskType(profile) && !DbUtil.IsRawVirtualDiskType(profile) && profile.Size < 1) {
                return false;
            }
            if (String.IsNullOrEmpty(profile.Location)) {
                return false;
            }
            // Without the ThinProvision flag, new VMDKs are always created eager-zeroed thick.
            var provisionType = ((profile.DiskType & DiskType.ThinProvision) == DiskType.ThinProvision) ? VMwarePolicy.VirtualDiskType.Thin : VMwarePolicy.VirtualDiskType.EagerZeroedThick;
            var sizeInMB = profile.Size;
            // Only the bracketed datastore name is given as the file name.
            var dsLocation = String.Format("[{0}]", profile.Location);

            var slot = GetVirtualDeviceSlot(profile);
            if (slot == null) {
                // When no slot is free, or the named controller does not exist yet, a controller
                // is planned first, and its spec goes into specList before the disk's spec.
                if (!AddVirtualController(profile, out slot, ref specList, StorageType.DiskDevice)) {
                    return false;
                }
            }
            // Unlike validation, a missing hot-add capability here drops the disk with false
            // instead of throwing. A controller spec already added stays in the list.
            if (this.CheckConfigurationForRunning() && !this.ReconfigOption.SupportedHotAdd<VirtualDiskOption>(slot.Ctrl)) {
                return false;
            }
            var disk = DbUtil.IsRawPhysicalDiskType(profile) || DbUtil.IsRawVirtualDiskType(profile)
                ? CreateRdmVirtualDisk(dsLocation, GetTargetLun(profile), profile.DiskType, slot, profile.Weight, profile.Limit, profile.Reservation)
                : CreateVmdkVirtualDisk(dsLocation, sizeInMB, provisionType, profile.DiskType, slot, profile.Weight, profile.Limit, profile.Reservation);

            // Recording the disk under its controller makes the next GetEmptyDeviceSlot call skip
            // this unit.
            deviceMap[slot.Ctrl].Add(disk);
            var createConfigSpec = VirtualDiskObject.CreateAddAndCreateConfigSpec(disk);
            specList.Add(createConfigSpec);
            return true;
        }

        private bool AddVirtualCdrom(StorageProfile profile, ref List<VirtualDeviceConfigSpec> specList) {
            // Only controllers that support CD-ROM options are candidates. They are sorted by the
            // rank in the table, AHCI before SATA before IDE, so the lowest-ranked type is tried
            // first.
            var controllers = existedCtrls.Where(c => ReconfigOption.SupportedDevices(c).Contains(typeof(VirtualCdromOption))).ToArray();
            var RecommendedControllers = new Dictionary<Type, int> {
                { typeof(VirtualAHCIController), 0 },
                { typeof(VirtualSATAController), 1 },
                { typeof(VirtualIDEController), 2 },
            };
            Array.Sort(controllers, VirtualControllerObject.SortRecommendedDiskController(RecommendedControllers));

            var slot = this.TargetVM.GetEmptyDeviceSlot<VirtualCdromOption>(this.ReconfigOption, controllers, deviceMap);
            if (slot == null) {
                if (!AddVirtualController(profile, out slot, ref specList, StorageType.CdromDevice)) {
                    return false;
                }
            }
            // Unlike disks, a CD-ROM that cannot be hot added throws.
            if (this.CheckConfigurationForRunning() && !this.ReconfigOption.SupportedHotAdd<VirtualCdromOption>(slot.Ctrl)) {
                throw new OperationException(string.Format(Resource.CanNotAddController, TargetVM.Name));
            }

            var cdrom = VirtualCdromObject.CreateNewCdrom(this.DeviceKey, slot, profile.Name);
            deviceMap[slot.Ctrl].Add(cdrom);

            var createConfigSpec = VirtualCdromObject.CreateAddConfigSpec(cdrom);
            specList.Add(createConfigSpec);
            return true;
        }

        /// <summary>
        /// Creates one controller spec, adds it to specList and returns a slot on the new
        /// controller. On success the controller is registered in newCtrls, existedCtrls and
        /// deviceMap. Without the empty deviceMap entry, the caller's deviceMap[slot.Ctrl].Add
        /// would fail.
        /// </summary>
        private bool AddVirtualController(StorageProfile profile, out VirtualDeviceSlot slot, ref List<VirtualDeviceConfigSpec> specList, StorageType requestType) {
            slot = null;
            // The creation spec sees the controllers already planned in this build as well as
            // those on the VM.
            var predictCtrls = new List<VirtualController>(this.newCtrls);
            predictCtrls.AddRange(this.TargetVM.GetVirtualDevicesWithoutSnapshot<VirtualController>());
            var newCtrl = VirtualControllerObject.CreateNewController(GetCreateVirtualControllerSpec(profile, predictCtrls, requestType));
            if (newCtrl == null) {
                PrintLog(String.Format(Resource.CanNotAddController, TargetVM.Name));
                return false;
            }
            var addControllerSpec = VirtualControllerObject.CreateAddConfigSpec(newCtrl);
            specList.Add(addControllerSpec);

            slot = new VirtualDeviceSlot();
            slot.Ctrl = newCtrl;
            // A profile that names its controller keeps its own Position. A new SCSI or SATA
            // controller on bus 0 that takes a disk starts at unit 1. Every other new controller
            // starts at unit 0.
            if (profile.ControllerType != ControllerType.Virtual) {
                slot.UnitNumber = profile.Position;
            }
            else if (VirtualControllerObject.IsVirtualSCSIController(newCtrl) && requestType == StorageType.DiskDevice && newCtrl.busNumber == 0) {
                slot.UnitNumber = 1;
            }
            else if (VirtualControllerObject.IsVirtualSATAController(newCtrl) && requestType == StorageType.DiskDevice && newCtrl.busNumber == 0) {
                slot.UnitNumber = 1;
            }
            else {
                slot.UnitNumber = 0;
            }
            this.newCtrls.Add(slot.Ctrl);
            existedCtrls.Add(slot.Ctrl);
            deviceMap[slot.Ctrl] = new List<VirtualDevice>();

            return true;
        }

        /// <summary>
        /// Maps Ide, Scsi and Serial to IDE, SCSI and SATA controllers with the profile's bus
        /// number, looking on the VM first and then among planned controllers. Any other controller
        /// type returns null.
        /// </summary>
        private VirtualController FindVirtualControllerByProfile(StorageProfile profile) {
            var controller = default(VirtualController);
            if (profile.ControllerType == ControllerType.Ide) {
                controller = this.TargetVM.FindVirtualControllerByBusNumber<VirtualIDEController>(profile.BusNumber);
                if (controller == null) {
                    controller = VirtualControllerObject.FindVirtualControllerByBusNumber<VirtualIDEController>(this.newCtrls.ToArray(), profile.BusNumber);
                }
            }
            else if (profile.ControllerType == ControllerType.Scsi) {
                controller = this.TargetVM.FindVirtualControllerByBusNumber<VirtualSCSIController>(profile.BusNumber);
                if (controller == null) {
                    controller = VirtualControllerObject.FindVirtualControllerByBusNumber<VirtualSCSIController>(this.newCtrls.ToArray(), profile.BusNumber);
                }
            }
            else if (profile.ControllerType == ControllerType.Serial) {
                controller = this.TargetVM.FindVirtualControllerByBusNumber<VirtualSATAController>(profile.BusNumber);
                if (controller == null) {
                    controller = VirtualControllerObject.FindVirtualControllerByBusNumber<VirtualSATAController>(this.newCtrls.ToArray(), profile.BusNumber);
                }
            }
            return controller;
        }

        /// <summary>
        /// A named controller gives a slot at the profile's Position without checking whether it is
        /// occupied, which validation already did. Null means the controller must be created.
        /// </summary>
        private VirtualDeviceSlot GetVirtualDeviceSlot(StorageProfile profile) {
            if (profile.ControllerType != ControllerType.Virtual) {
                var controller = FindVirtualControllerByProfile(profile);
                if (controller == null) {
                    return null;
                }
                return new VirtualDeviceSlot { Ctrl = controller, UnitNumber = profile.Position };
            }
            // For ControllerType.Virtual, the first empty slot is chosen among controllers of the
            // recommended family that support disks.
            return this.TargetVM.GetEmptyDeviceSlot<VirtualDiskOption>(this.ReconfigOption, FilterExistVirtualContoller(existedCtrls).Where(c => ReconfigOption.SupportedDevices(c).Contains(typeof(VirtualDiskOption))).ToArray(), deviceMap);
        }

        /// <summary>
        /// CD-ROMs use the recommended CD-ROM controller. Disks on a VM that is not powered off use
        /// SCSI or SATA, whichever the recommended disk controller is. On a powered-off VM the type
        /// is left to the spec's defaults. A named controller type and bus number override all of
        /// these.
        /// </summary>
        private CreateVirtualControllerSpec GetCreateVirtualControllerSpec(StorageProfile profile, List<VirtualController> predictCtrls, StorageType requestType) {
            var spec = new CreateVirtualControllerSpec();
            spec.Key = this.DeviceKey;
            spec.KeySpecified = true;
            spec.Ctrls = predictCtrls.ToArray();
            spec.Option = this.ReconfigOption;
            if (requestType == StorageType.CdromDevice) {
                spec.RequestType = this.ReconfigOption.RecommendedCdromController;
            }
            else if (this.TargetVM.PowerState != VirtualMachinePowerState.poweredOff) {
                var controller = VirtualControllerObject.CreateInstance(ReconfigOption.RecommendedDiskController);
                if (controller is VirtualSCSIController) {
                    spec.RequestType = typeof(VirtualSCSIController);
                }
                else if (controller is VirtualSATAController) {
                    spec.RequestType = typeof(VirtualSATAController);
                }
            }
            if (profile.ControllerType != ControllerType.Virtual) {
                spec.BusNumber = profile.BusNumber;
                spec.BusNumberSpecified = true;
                spec.RequestType = profile.ControllerType.GetControllerType();
            }
            return spec;
        }

        /// <summary>
        /// Size arrives in MB and is passed in KB. For example, 10240 becomes 10,485,760. A share
        /// of 0 becomes 1000. The resource settings are marked as given only when ConfigVersion is
        /// above 7.
        /// </summary>
        private VMwareVirtualDisk CreateVmdkVirtualDisk(String fileName, long size, VirtualDiskType provisionType, DiskType diskType, VirtualDeviceSlot slot, int share, int limit, int reservation) {
            return VirtualDiskObject.CreateNewDisk(new CreateVmdkVirtualDiskSpec {
                DiskMode = VirtualDiskObject.ConvertToVirtualDiskModeType(VirtualDiskObject.GetIndependentDiskType(diskType)),
                Key = DeviceKey,
                KeySpecified = true,
                FileName = fileName,
                DiskType = provisionType,
                Size = size * 1024,
                Slot = slot,
                ResourceSpecified = TargetVM.ConfigVersion > 7,
                Share = share == 0 ? 1000 : share,
                Limit = limit,
                LimitSpecified = true,
                EagerZeroed = EagerZeroedInCustomProperty,
            });
        }

        /// <summary>
        /// Builds a raw device mapping on the given LUN. Its compatibility mode comes from
        /// diskType.
        /// </summary>
        private VMwareVirtualDisk CreateRdmVirtualDisk(String fileName, ScsiLun lun, DiskType diskType, VirtualDeviceSlot slot, int share, int limit, int reservation) {
            return VirtualDiskObject.CreateNewDisk(new CreateRdmVirtualDiskSpec {
                DiskMode = VirtualDiskObject.ConvertToVirtualDiskModeType(VirtualDiskObject.GetIndependentDiskType(diskType)),
                Key = DeviceKey,
                KeySpecified = true,
                FileName = fileName,
                CompatibilityMode = VirtualDiskObject.ConvertToVirtualDiskCompatibilityModeType(diskType),
                Lun = lun,
                Slot = slot,
                ResourceSpecified = TargetVM.ConfigVersion > 7,
                Share = share == 0 ? 1000 : share,
                Limit = limit,
                LimitSpecified = true
            });
        }

        /// <summary>
        /// Attaches an existing VMDK by file name, without size or provisioning settings.
        /// </summary>
        private VMwareVirtualDisk ConnectVmdkVirtualDisk(String fileName, DiskType diskType, VirtualDeviceSlot slot, int share, int limit, int reservation) {
            return VirtualDiskObject.CreateNewDisk(new CreateVmdkVirtualDiskSpec {
                DiskMode = VirtualDiskObject.ConvertToVirtualDiskModeType(VirtualDiskObject.GetIndependentDiskType(diskType)),
                Key = DeviceKey,
                KeySpecified = true,
                FileName = fileName,
                Slot = slot,
                ResourceSpecified = TargetVM.ConfigVersion > 7,
                Share = share == 0 ? 1000 : share,
                Limit = limit,
                LimitSpecified = true
            });
        }

        /// <summary>
        /// Attaches an existing raw-mapping file by name, with the same resource defaults as the
        /// other builders.
        /// </summary>
        private VMwareVirtualDisk ConnectRdmVirtualDisk(String fileName, DiskType diskType, VirtualDeviceSlot slot, int share, int limit, int reservation) {
            return VirtualDiskObject.CreateNewDisk(new CreateRdmVirtualDiskSpec {
                DiskMode = VirtualDiskObject.ConvertToVirtualDiskModeType(VirtualDiskObject.GetIndependentDiskType(diskType)),
                Key = DeviceKey,
                KeySpecified = true,
                FileName = fileName,
                Slot = slot,
                ResourceSpecified = TargetVM.ConfigVersion > 7,
                Share = share == 0 ? 1000 : share,
                Limit = limit,
                LimitSpecified = true
            });
        }

        /// <summary>
        /// DeviceName is preferred and UniqueId is the fallback. Zero matches throws NotFoundLun,
        /// more than one throws NotSpecifiedLun, and a match without a device name throws
        /// NotSpecifiedLunName.
        /// </summary>
        private ScsiLun GetTargetLun(StorageProfile profile) {
            var iea64 = String.IsNullOrEmpty(profile.DeviceName) ? profile.UniqueId : profile.DeviceName;
            var disk = TargetHost.FindHostScsiDisksByIea64(iea64);
            if (disk.Length == 0) {
                throw new OperationException(String.Format(Resource.NotFoundLun, iea64));
            }
            if (disk.Length != 1) {
                throw new OperationException(String.Format(Resource.NotSpecifiedLun, iea64));
            }
            if (string.IsNullOrEmpty(disk[0].deviceName)) {
                throw new OperationException(String.Format(Resource.NotSpecifiedLunName, iea64));
            }
            return disk[0];
        }

        /// <summary>
        /// The mapping file of a raw mapping cannot be placed on a NAS datastore.
        /// </summary>
        private void CheckMappingFileLocation(Datastore ds) {
            if (ds.DatastoreInfo is NasDatastoreInfo) {
                throw new OperationException(String.Format(Resource.NotSupportedRdmMappingFileOnNas, ds.DatastoreInfo.name, TargetHost.Name, RegistryUtility.RdmMappingDatastoreTagName));
            }
        }

        /// <summary>
        /// Edits the device object taken from virtualDiskOnTargetVM in place, then wraps it in one
        /// edit spec. False means nothing changed or no spec could be built.
        /// </summary>
        private bool ModifyVirtualDisk(StorageProfile profile, ref List<VirtualDeviceConfigSpec> specList) {
            var sizeIsChange = false;
            var fileModeIsChange = false;
            var ioAllocationInfoIsChange = false;
            if (virtualDiskOnTargetVM == null) {
                return false;
            }
            if (!virtualDiskOnTargetVM.ContainsKey(profile.Name)) {
                return false;
            }
            var vDisk = virtualDiskOnTargetVM[profile.Name];

            // Disks only grow, and raw mappings keep their size. For example, a 20,971,520 KB disk
            // with Size 30720 grows to 31,457,280 KB, while Size 10240 leaves it unchanged.
            if (vDisk.capacityInKB < profile.Size * 1024L && !(vDisk.backing is VirtualDiskRawDiskMappingVer1BackingInfo)) {
                vDisk.capacityInKB = profile.Size * 1024L;
                sizeIsChange = true;
            }

            var backingInfoForInflate = vDisk.backing as VirtualDiskFlatVer2BackingInfo;
            // A thin disk asked to become lazy-zeroed is recorded for inflation, on managers newer
            // than 4.0 only. This alone does not set any change flag.
            if (backingInfoForInflate != null && backingInfoForInflate.thinProvisioned && (profile.DiskType & DiskType.Lazyzeroed) == DiskType.Lazyzeroed) {
                if (!this.TargetVM.Conn.ValidateManagerVersion40Under(this.TargetVM.Conn.ServiceContent.about)) {
                    inflateDisks.Add(vDisk);
                }
            }

            var backingInfo = vDisk.backing as VirtualDiskFlatVer2BackingInfo;
            var newMode = VirtualDiskObject.GetIndependentDiskType(profile.DiskType);
            if (backingInfo != null && !Equals(newMode, VirtualDiskObject.GetDiskType(backingInfo))) {
                backingInfo.diskMode = VMwareEnum.ToString(VirtualDiskObject.ConvertToVirtualDiskModeType(newMode));
                vDisk.backing = backingInfo;
                fileModeIsChange = true;
            }

            var rdmBackingInfo = vDisk.backing as VirtualDiskRawDiskMappingVer1BackingInfo;
            if (rdmBackingInfo != null) {
                // Raw mappings compare only their exclusion bits with the requested mode, as
                // ValidateModifyModeRequest does.
                if (!Equals(newMode, (VirtualDiskObject.GetDiskType(rdmBackingInfo) & (DiskType.ExclusionPhysicalDisk | DiskType.ExclusionVirtualDisk)))) {
                    rdmBackingInfo.diskMode = VMwareEnum.ToString(VirtualDiskObject.ConvertToVirtualDiskModeType(newMode));
                    vDisk.backing = rdmBackingInfo;
                    fileModeIsChange = true;
                }
            }

            var ioAllocationInfo = vDisk.storageIOAllocation;
            // The IO allocation is edited only when the device has one and ConfigVersion is above
            // 7. Modify reports whether any of weight, limit or reservation changed.
            if (ObjectExtension.IsNotNull(ioAllocationInfo) && this.TargetVM.ConfigVersion > 7) {
                ioAllocationInfoIsChange = StorageIoAllocationInfoObject.Modify(ioAllocationInfo, profile.Weight, profile.Limit, profile.Reservation);
            }

            if (!sizeIsChange && !fileModeIsChange && !ioAllocationInfoIsChange) {
                return false;
            }
            var editVirtualDiskSpec = VirtualDiskObject.CreateEditConfigSpec(vDisk);
            if (editVirtualDiskSpec == null) {
                return false;
            }
            specList.Add(editVirtualDiskSpec);
            return true;
        }

        /// <summary>
        /// Edits the drive only when the requested file name differs from the current one, compared
        /// case-sensitively.
        /// </summary>
        private bool ModifyVirtualCdrom(StorageProfile profile, ref List<VirtualDeviceConfigSpec> specList) {
            var ctrl = default(VirtualController);
            var cdrom = FindVirtualCdromByProfile(profile, out ctrl);
            if (cdrom == null) {
                return false;
            }
            var cdromDeviceFileName = VirtualCdromObject.GetDeviceFileName(cdrom);
            if (String.Compare(cdromDeviceFileName, profile.Name) == 0) {
                return false;
            }
            cdrom = VirtualCdromObject.ModifyCdrom(cdrom, profile.Name);
            var editVirtualCdromSpec = VirtualCdromObject.CreateEditConfigSpec(cdrom);
            if (editVirtualCdromSpec == null) {
                return false;
            }
            specList.Add(editVirtualCdromSpec);
            return true;
        }

        /// <summary>
        /// Needs a requested file path. Slot and controller handling match AddVirtualDisk, but
        /// there is no hot-add check here.
        /// </summary>
        private bool ConnectVirtualDisk(StorageProfile profile, ref List<VirtualDeviceConfigSpec> specList) {
            if (String.IsNullOrEmpty(profile.GetRequestedFilePath())) {
                return false;
            }
            var slot = GetVirtualDeviceSlot(profile);
            if (slot == null) {
                if (!AddVirtualController(profile, out slot, ref specList, StorageType.DiskDevice)) {
                    return false;
                }
            }

            var connectDisk = DbUtil.IsRawPhysicalDiskType(profile) || DbUtil.IsRawVirtualDiskType(profile)
                ? ConnectRdmVirtualDisk(profile.GetRequestedFilePath(), profile.DiskType, slot, profile.Weight, profile.Limit, profile.Reservation)
                : ConnectVmdkVirtualDisk(profile.GetRequestedFilePath(), profile.DiskType, slot, profile.Weight, profile.Limit, profile.Reservation);
            deviceMap[slot.Ctrl].Add(connectDisk);
            var createConfigSpec = VirtualDiskObject.CreateAddConfigSpec(connectDisk);
            specList.Add(createConfigSpec);

            return true;
        }

        /// <summary>
        /// Finds the controller by type and bus number among existing and planned controllers. The
        /// CD-ROM at the profile's Position is then taken from deviceMap. Null means no such
        /// controller or drive.
        /// </summary>
        private VirtualCdrom FindVirtualCdromByProfile(StorageProfile profile, out VirtualController ctrl) {
            ctrl = VirtualControllerObject.FindVirtualControllerByBusNumber(this.existedCtrls.ToArray(), profile.ControllerType, profile.BusNumber);
            if (ctrl == null || !this.deviceMap.ContainsKey(ctrl)) {
                return null;
            }
            return VirtualDeviceObject.GetVirtualDevice<VirtualCdrom>(this.deviceMap[ctrl].ToArray(), profile.Position);
        }

        /// <summary>
        /// Hot removal depends on the controller that holds the disk, found among existedCtrls.
        /// </summary>
        private bool EnableHotRemove(VMwareVirtualDisk vDisk) {
            var ctrl = VirtualControllerObject.GetControllerByDevice(vDisk, this.existedCtrls.ToArray());
            return this.ReconfigOption.SupportedHotRemove<VirtualDiskOption>(ctrl);
        }
    }
}

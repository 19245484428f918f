/*
 * Rebuilds the system disk of a powered-off target VM. In a diff clone the new disk is a delta
 * over the replica's first root snapshot, or over the target's own delta disk when no replica is
 * given. In a disk clone the new disk is a full copy of the replica's disk. WorkerImpl fixes the
 * order: validate, connect through the subclass, inspect both VMs into Target and Replica,
 * describe and copy any disk, swap disks in one reconfigure, delete the detached disk's file,
 * apply the machine profile, then update the CMDB. copiedDisk and pendingCopiedDisk are shared
 * with CleanUpOperation, so an interrupted copy can be removed.
 */
namespace ZenvoNor.Provider.VM.VMware
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using System.Text;
	using System.Threading.Tasks;

	using VimApi;
	using ZenvoNor;
	using ZenvoNor.Model;
	using ZenvoNor.Provider;
	using Vdisk = ZenvoNor.DiskType;

	/// <summary>
	/// Subclasses supply GetConnection and the two VM lookups. procConn and destroyConn are never
	/// assigned in this class, and WorkerImpl calls GetConnection before any method that reads
	/// them.
	/// </summary>
	public abstract class ReconstructBase : EntityOperation, IReconstructVM
	{
		#region fields

		/// <summary>
		/// Starts as the CMDB model passed in, and WriteCMDBWithLock replaces it with the model
		/// converted from the reconfigured VM.
		/// </summary>
		Machine vm;

		/// <summary>
		/// May be null, but CheckObject rejects null here for disk clones, so only a diff clone can
		/// run without a replica.
		/// </summary>
		Machine replicaVM;

		MachineProfile machineProfile;

		CustomProfile customProfile;

		Scenario template;

		protected Manager vmServerManager;
		protected string ParamString;
		protected Connection procConn;
		protected Connection destroyConn;
		protected Task task;

		/// <summary>
		/// Built in the constructor from models; ReconfigVirtualmachineByMachieProfile later gives
		/// it the specs that turn those models into a config spec.
		/// </summary>
		internal VirtualMachineConfigSpecBuilder builder;
		internal ConfigSpecBuilderModel[] models;

		internal ReconstructVirtualMachine Target;

		internal ReconstructVirtualMachine Replica;

		/// <summary>
		/// The target's previous disk, recorded when the spec removes it, so its file can be
		/// deleted once the reconfigure has detached it.
		/// </summary>
		VirtualDisk usedDeltaDisk;

		/// <summary>
		/// Device description for a disk-clone copy; its backing file name points into the target
		/// VM's folder.
		/// </summary>
		VirtualDisk copiedDisk;
		/// <summary>
		/// True from the moment the copy task finishes until the reconfigure that attaches the copy
		/// completes; CleanUpOperation deletes the copied file only while it is true.
		/// </summary>
		bool pendingCopiedDisk;

		#endregion fields

		#region constractor

		/// <summary>
		/// The timeout is looked up under "ReconstructVM" with 3600 as the fallback. ParamString
		/// reads "replica --&gt; vm", or " --&gt; vm" without a replica, and is used only in trace
		/// lines. Models are built eagerly so Validate can check their parameters before any
		/// connection is made.
		/// </summary>
		public ReconstructBase(Manager manager, Manager vmServerManager,
			Machine vm, Machine replicaVM, MachineProfile machineProfile, CustomProfile customProfile, Scenario template)
			: base(manager, VMwareOperation.GetTimeout ("ReconstructVM", 3600))
		{
			this.vmServerManager = vmServerManager;
			this.vm = vm;
			this.replicaVM = replicaVM;
			this.machineProfile = machineProfile;
			this.customProfile = customProfile;
			this.template = template;
			this.ParamString = " --> " + vm.Name;
			if (this.ReplicaVM != null) {
				this.ParamString = this.ReplicaVM.Name + this.ParamString;
			}

			DEFAULT_PASSWD = DbUtil.GetEnvironmentValiable (PASSWORD_ENV_KEY, ""); // default password

			this.models = this.CreateBuilderModelByMachineProfile (this.vm, null, this.machineProfile, false);
			this.builder = new VirtualMachineConfigSpecBuilder (this.models);
		}

		#endregion constractor

		#region properties

		public Machine VM {
			get {
				return this.vm;
			}
		}

		public Machine ReplicaVM {
			get {
				return this.replicaVM;
			}
		}

		public MachineProfile MachineProfile {
			get {
				return this.machineProfile;
			}
		}

		public CustomProfile CustomProfile {
			get {
				return this.customProfile;
			}
		}

		public Scenario Template {
			get {
				return this.template;
			}
		}

		/// <summary>
		/// DiffClone is tested first, so a template carrying both bits is treated as a diff clone.
		/// The result also selects the path in WorkerImpl's steps and is ORed into the machine
		/// sub-type written to the CMDB.
		/// </summary>
		MachineSubType ComplementDiskType {
			get {
				if ((this.Template.Type & ScenarioType.DiffClone) == ScenarioType.DiffClone) {
					return MachineSubType.CompDelta;
				}
				if ((this.Template.Type & ScenarioType.DiskClone) == ScenarioType.DiskClone) {
					return MachineSubType.CompDisk;
				}
				return MachineSubType.None;
			}
		}

		protected bool IsDiffCloneType {
			get {
				return this.ComplementDiskType == MachineSubType.CompDelta;
			}
		}

		protected bool IsDiskCloneType {
			get {
				return this.ComplementDiskType == MachineSubType.CompDisk;
			}
		}

		#endregion properties

		#region abstract methods

		protected abstract void GetConnection ();

		protected abstract VirtualMachine FindReplicaVirtualMachine ();

		protected abstract VirtualMachine FindTargetVirtualMachine ();

		#endregion abstract methods

		#region methods

		/// <summary>
		/// Rejects Handling and Regulator VMs, templates with neither clone bit, and replicas not
		/// recognised as replicas. Model parameter problems are only warnings, but a missing
		/// network profile model is fatal.
		/// </summary>
		protected virtual void Validate ()
		{
			if ((this.VM.MachineSubType & MachineSubType.Handling) == MachineSubType.Handling
				|| (this.VM.MachineSubType & MachineSubType.Regulator) == MachineSubType.Regulator) {
				throw new NotSupportedException (string.Format (Resource.NotSuportVm, this.VM.Name));
			}

			if ((this.Template.Type & ScenarioType.DiffClone) != ScenarioType.DiffClone
					&& (this.Template.Type & ScenarioType.DiskClone) != ScenarioType.DiskClone) {
				throw new NotSupportedException (string.Format (Resource.NotSuportTemplate, this.Template.Name));
			}

			if (this.ReplicaVM != null && !DbUtil.IsReplicaVirtualMachine (this.ReplicaVM)) {
				throw new OperationException (string.Format (Resource.NotSuportVm, this.ReplicaVM.Name));
			}

			CheckManagerConnectionStatus ();

			this.builder.ValidateModelParams (ErrorProcessType.Warning);

			if (this.NetworkProfileModel == null) {
				throw new OperationException (Resource.VNetDefNoSpecified);
			}
		}

		/// <summary>
		/// The replica is inspected before the target because the target's controller is compared
		/// with the replica's. Without a replica the target must already have a delta disk, since
		/// Target was built in delta mode. With a replica, an existing target disk controller must
		/// be the same class as the replica's; for example an IDE target against a SCSI replica
		/// fails. A null target controller is allowed because GetTargetController chooses or
		/// creates one later.
		/// </summary>
		void CheckObject ()
		{
			if (this.ReplicaVM == null && this.IsDiskCloneType) {
				throw new OperationException (Resource.ReplicaNotSpecified);
			}
			if (this.ReplicaVM != null) {
				this.CheckReplicaVM ();
			}
			this.CheckTargetVM ();
			if (this.ReplicaVM == null) {
				if (this.Target.Disk == null) {
					throw new OperationException (string.Format (Resource.NotSuportVm, this.VM.Name));
				}
			}
			else {
				if (this.Target.Controller != null && this.Target.Controller.GetType () != this.Replica.Controller.GetType ()) {
					throw new OperationException (string.Format (Resource.VmCtrlNotMatch, VM.Name, ReplicaVM.Name));
				}
			}
		}

		/// <summary>
		/// For a diff clone the devices come from the first root snapshot's configuration rather
		/// than from the running VM, so the new delta is based on the snapshot's disk. Replica is
		/// then built without a Vm and is used only for its Disk and Controller. In both modes the
		/// replica must have exactly one disk on its first controllers.
		/// </summary>
		void CheckReplicaVM ()
		{
			var replica = this.FindReplicaVirtualMachine ();
			replica.RefreshAll ();
			if (this.IsDiffCloneType) {
				if (!replica.IsSnapshoted) {
					throw new OperationException (string.Format (Resource.VmHasNoSnapshot, replica.Name));
				}
				if ((replica.Snapshot.rootSnapshotList.Length == 0)
					|| (replica.Snapshot.rootSnapshotList [0].snapshot == null)) {
					throw new OperationException ("Internal Error : Snapshot.");
				}

				var snapshot = new VirtualMachineSnapshot (replica.Conn, replica.Snapshot.rootSnapshotList [0].snapshot);
				snapshot.RefreshAll ();
				if ((snapshot.Config == null)
					|| (snapshot.Config.hardware == null)
					|| (snapshot.Config.hardware.device == null)
					|| (snapshot.Config.hardware.device.Length == 0)) {
					throw new OperationException (string.Format (Resource.SnapshotHasNoDisk, replica.Name));
				}

				this.Replica = new ReconstructVirtualMachine (replica.Name, snapshot.Config.hardware.device, true, false);
			}
			else {
				this.Replica = new ReconstructVirtualMachine (replica, true, false);
			}
			this.Replica.Init ();
			this.Replica.Check ();
		}

		/// <summary>
		/// The target must be powered off. Its snapshots are removed and the VM is fetched again,
		/// so Target sees the consolidated device list. In a diff clone Target looks for a delta
		/// disk instead of any disk.
		/// </summary>
		protected virtual void CheckTargetVM ()
		{
			var target = this.FindTargetVirtualMachine ();
			target.RefreshAll ();
			if (target.PowerState != VimApi.VirtualMachinePowerState.poweredOff) {
				throw new InvalidVMException (string.Format (Resource.VMPowerStatusOff, target.Name));
			}
			if (target.IsSnapshoted) {
				this.task = target.RemoveAllSnapshots ();
				this.WaitFor (this.task);
				target = this.FindTargetVirtualMachine ();
				target.RefreshAll ();
			}
			this.Target = new ReconstructVirtualMachine (target, false, this.IsDiffCloneType);
			this.Target.Init ();
			this.Target.Check ();
		}

		/// <summary>
		/// Only describes the disk; no file exists until CopyVirtualSystemDisk runs. The path is
		/// "[datastore] folder/file" from the target's config path plus a name unused by its
		/// current disks. Shares and storage I/O allocation are cleared here, and
		/// CreateVirtualMachineConfigSpec copies the target's old values onto the disk when the
		/// target had one.
		/// </summary>
		void CreateVirtualSystemDisk ()
		{
			if (!this.IsDiskCloneType) {
				return;
			}
			var file = this.GetVmdkFileName (this.Target.Vm);

			var res = this.Target.Vm.GetVmPathName ();
			var target = string.Format ("[{0}] {1}/{2}",
				res [0],
				res [1],
				file);
			this.copiedDisk = VirtualDiskObject.Copy (this.Replica.Disk);
			this.copiedDisk.shares = null;
			this.copiedDisk.storageIOAllocation = null;
			(this.copiedDisk.backing as VirtualDeviceFileBackingInfo).fileName = target;
		}

		/// <summary>
		/// Runs after the spec is built and before the reconfigure, so the file exists when the
		/// reconfigure attaches it. The adapter type comes from the replica's controller and disk.
		/// The copy goes to the first datacenter that FindAll returns.
		/// </summary>
		void CopyVirtualSystemDisk ()
		{
			if (!this.IsDiskCloneType) {
				return;
			}
			var ctrlType = VirtualDiskManagerUtils.GetAdapterType (this.Replica.Controller, this.Replica.Disk);
			if (ctrlType == VirtualDiskAdapterType.none) {
				throw new OperationException ("Not Found Controller Type.");
			}
			// The zeroing preference from the machine profile only matters when the disk is not
			// thin.
			var zeroedAlw_forVdisk = this.GetCustomVdiskDeviceZeroed (this.MachineProfile);
			// The disk is thin when a system storage profile exists and its disk type has the
			// ThinAllocateMode bit. Otherwise it is eager-zeroed thick when the profile asks for
			// zeroing, and preallocated when it doesn't.
			var diskType = (this.SystemStorageProfleModel != null
					&& this.SystemStorageProfleModel.GetFirstSystemStorageProfile () != null
					&& (this.SystemStorageProfleModel.GetFirstSystemStorageProfile ().DiskType & Vdisk.ThinAllocateMode) == Vdisk.ThinAllocateMode) ?
					VirtualDiskType.thin :
						(zeroedAlw_forVdisk ? VirtualDiskType.eagerZeroedThick : VirtualDiskType.preallocated);
			var srcDisk = this.Replica.Disk.backing as VirtualDeviceFileBackingInfo;
			var dstDisk = this.copiedDisk.backing as VirtualDeviceFileBackingInfo;
			var msg = string.Format (Resource.StartCopyVirtualDisk, srcDisk.fileName, dstDisk.fileName);
			base.NotifyMessage (msg);
			VMwareOperation.Trace.Log (msg);

			var dcs = Datacenter.FindAll (this.destroyConn);
			var manager = new VirtualDiskManagerUtils (
				new VirtualDiskManager (this.destroyConn, this.destroyConn.ServiceContent.virtualDiskManager));
			lock (this.CancelLock) {
				this.WaitFor (manager.CopyFile (srcDisk.fileName, dstDisk.fileName, dcs [0], ctrlType, diskType, false));
				// Set only after the wait returns, so a failed copy never marks the file as
				// pending.
				this.pendingCopiedDisk = true;
			}
		}

		/// <summary>
		/// Collects the file-name part of every disk backing on the VM, then tries "name.vmdk",
		/// "name_1.vmdk" and so on. For a VM "web" that already uses web.vmdk and web_1.vmdk, the
		/// first try clashes, the suffix-1 try clashes, and web_2.vmdk is returned.
		/// </summary>
		private string GetVmdkFileName (VirtualMachine vm)
		{
			var usages = new List<string> ();
			foreach (var disk in vm.GetVirtualDevices<VirtualDisk> ()) {
				var backing = disk.backing as VirtualDeviceFileBackingInfo;
				if ((backing == null) || (string.IsNullOrEmpty (backing.fileName))) continue;
				var fileInfo = SdkUtils.GetVmdkPath (backing.fileName);
				usages.Add (fileInfo [2]);
			}
			var suffix = 1;
			var fileName = vm.Name + ".vmdk";
			while (usages.Contains (fileName)) {
				fileName = vm.Name + "_" + suffix + ".vmdk";
				suffix++;
				if (suffix == int.MaxValue) {
					throw new OperationException ("Over.");
				}
			}
			return fileName;
		}

		/// <summary>
		/// Builds a single device-change spec: remove the target's old disk, add a controller if
		/// needed, then add the new disk. newFileName holds only the datastore part, "[datastore]",
		/// of the target's config path.
		/// </summary>
		VirtualMachineConfigSpec CreateVirtualMachineConfigSpec ()
		{
			var newFileName = string.Format ("[{0}]", this.Target.Vm.GetVmPathName () [0]);
			VMwareOperation.Trace.Log ("Create New Virtual Disk File Name : " + newFileName);
			var specs = new List<VirtualDeviceConfigSpec> ();
			if (this.Target.Disk != null) {
				this.usedDeltaDisk = this.Target.Disk;
				var removeConfig = VirtualDiskObject.CreateRemoveConfigSpec (this.Target.Disk);
				specs.Add (removeConfig);
			}

			VirtualDisk newDisk = null;
			// A replica supplies the parent or source disk. Without one, the new delta is created
			// over the target's own delta disk.
			if (this.Replica != null) {
				var isCreateController = false;
				var controller = this.GetTargetController (out isCreateController);
				if (isCreateController) {
					var controllerAdd = VirtualControllerObject.CreateAddConfigSpec (controller);
					specs.Add (controllerAdd);
				}
				newDisk = this.CreateNewVirtualDisk (controller, this.Replica.Disk, newFileName);
			}
			else {
				newDisk = VirtualDiskObject.CreateNewDeltaDisk (this.Target.Disk, null, newFileName);
			}
			if (newDisk == null) {
				if (this.IsDiskCloneType) {
					throw new OperationException (Resource.CanNotCopyDeltaDisk);
				}
				else {
					throw new OperationException (Resource.CanNotCreateDeltaDisk);
				}
			}
			// The new disk inherits the old disk's shares, I/O allocation and flash cache
			// settings.
			if (this.Target.Disk.IsNotNull ()) {
				newDisk.shares = this.Target.Disk.shares;
				newDisk.storageIOAllocation = this.Target.Disk.storageIOAllocation;
				newDisk.vFlashCacheConfigInfo = this.Target.Disk.vFlashCacheConfigInfo;
			}

			// A diff-clone delta is created by the reconfigure itself, while a disk-clone file was
			// already copied, so it is only attached.
			var addConfig = this.IsDiffCloneType ? VirtualDiskObject.CreateAddAndCreateConfigSpec (newDisk) : VirtualDiskObject.CreateAddConfigSpec (newDisk);
			specs.Add (addConfig);

			var res = new VirtualMachineConfigSpec () {
				deviceChange = specs.ToArray ()
			};
			return res;
		}

		/// <summary>
		/// A new controller can carry the temporary key -100, and the disk refers to it through
		/// controllerKey within the same reconfigure. A null result makes the caller throw.
		/// </summary>
		VirtualDisk CreateNewVirtualDisk (VirtualController ctrl, VirtualDisk master, string fileName)
		{
			if (this.IsDiffCloneType) {
				return VirtualDiskObject.CreateNewDeltaDisk (ctrl, master, fileName);
			}
			else if (this.IsDiskCloneType) {
				this.copiedDisk.controllerKey = ctrl.key;
				this.copiedDisk.controllerKeySpecified = true;
				return this.copiedDisk;
			}
			return null;
		}

		/// <summary>
		/// Reuses the target's existing disk controller. Otherwise it takes the target's first
		/// controller of the replica's kind, checked in IDE, SATA, SCSI order, when unit 0 on it is
		/// free. Otherwise it creates a controller of the replica's controller class on bus 0 with
		/// temporary key -100. For example, a SCSI replica and a target whose first SCSI controller
		/// has unit 0 in use leads to a new SCSI controller.
		/// </summary>
		private VirtualController GetTargetController (out bool creating)
		{
			creating = false;
			if (this.Target.Controller != null) {
				return this.Target.Controller;
			}

			if (VirtualControllerObject.IsVirtualIDEController (this.Replica.Controller)
					&& (this.Target.PrimaryIdeController != null)) {
				var ctrls1 = this.Target.Vm.GetVirtualDeviceByController (this.Target.PrimaryIdeController);
				if (!VirtualDiskObject.IsUnitNumberUsed (ctrls1, 0)) {
					return this.Target.PrimaryIdeController;
				}
			}

			if (VirtualControllerObject.IsVirtualSATAController (this.Replica.Controller)
					&& (this.Target.FirstSataController != null)) {
				var ctrls2 = this.Target.Vm.GetVirtualDeviceByController (this.Target.FirstSataController);
				if (!VirtualDiskObject.IsUnitNumberUsed (ctrls2, 0)) {
					return this.Target.FirstSataController;
				}
			}

			if (VirtualControllerObject.IsVirtualSCSIController (this.Replica.Controller)
					&& (this.Target.FirstScsiController != null)) {
				var ctrls3 = this.Target.Vm.GetVirtualDeviceByController (this.Target.FirstScsiController);
				if (!VirtualDiskObject.IsUnitNumberUsed (ctrls3, 0)) {
					return this.Target.FirstScsiController;
				}
			}

			creating = true;
			var newController = VirtualControllerObject.CreateNewController (
				new CreateVirtualControllerSpec () {
					BusNumber = 0,
					BusNumberSpecified = true,
					Key = -100,
					KeySpecified = true,
					Ctrls = this.Target.Vm.GetVirtualDevicesWithoutSnapshot<VirtualController> (),
					Option = this.Target.Vm.GetRecommendedGuestConfigOption (null),
					RequestType = this.Replica.Controller.GetType ()
				});
			if (newController != null) {
				return newController;
			}
			if (this.IsDiskCloneType) {
				throw new OperationException (string.Format (Resource.VmHasNoSystemDisk, this.Target.Vm.Name));
			}
			else {
				throw new OperationException (string.Format (Resource.VmHasNoDeltaDisk, this.Target.Vm.Name));
			}
		}

		/// <summary>
		/// Only a flat-version-2 backing with a file name is deleted, and only when exactly one
		/// datacenter exists. Failures are logged and reported as messages but not rethrown, so
		/// reconstruction goes on even if the old file stays.
		/// </summary>
		void DeleteUsedDeltaDisk ()
		{
			if (this.usedDeltaDisk == null) {
				return;
			}
			var backing = this.usedDeltaDisk.backing as VirtualDiskFlatVer2BackingInfo;
			if (backing == null) {
				return;
			}
			if (string.IsNullOrEmpty (backing.fileName)) {
				return;
			}
			try {
				lock (this.CancelLock) {
					var manager = new VirtualDiskManagerUtils (
						new VirtualDiskManager (this.destroyConn, this.destroyConn.ServiceContent.virtualDiskManager));
					var dcs = Datacenter.FindAll (this.destroyConn);
					if ((dcs == null) || (dcs.Length != 1)) {
						throw new Exception ("Internal Error.");
					}

					this.WaitFor (manager.DeleteFile (backing.fileName, dcs [0]));
				}
			}
			catch (Exception ex) {
				Logger.Out.Exception (ex);
				base.NotifyMessage (ex.Message);
			}
		}

		/// <summary>
		/// Finds the datastore holding the VM's config by name; Array.Find yields null when no
		/// associated datastore matches, and that null is passed on. A resize and disk-mode spec is
		/// added only when the profile has storage profiles. The custom setters then adjust the
		/// built spec in place. A failed reconfigure is only traced, and disk inflation and dvPort
		/// traffic shaping still follow.
		/// </summary>
		void ReconfigVirtualmachineByMachieProfile ()
		{
			var host = new HostSystem (this.procConn, this.Target.Vm.Host);
			var path = this.Target.Vm.GetVmPathName ();
			var associateds = this.Target.Vm.GetAssociatedDatastores ();
			var datastore = Array.Find (associateds, delegate (Datastore target) {
				target.RefreshAll ();
				return string.Compare (path [0], target.DatastoreInfo.name) == 0;
			});

			var option = this.Target.Vm.GetRecommendedGuestConfigOption (host);
			var specs = new List<ConfigSpecBuilderSpec> (
					            this.CreateBuilderSpecByMachineProfile (this.machineProfile, host, this.Target.Vm, datastore, option, true));
			if ((this.machineProfile != null)
					&& (this.machineProfile.StorageProfiles != null)
					&& (this.machineProfile.StorageProfiles.Count != 0)) {
				specs.Add (new SystemDiskChangeSizeAndDiskModeConfigBuilderSpec (this.NotifyMessage, host, this.Target.Vm, option));
			}
			this.builder.SetConfigSpec (specs.ToArray ());
			this.builder.ValidateSpecParams (ErrorProcessType.Warning);

			var spec = this.builder.CreateVmConfigSpec ();
			this.SetCustomHwFirmware (ref spec, this.machineProfile, this.Target.Vm, option);
			this.SetCustomVcpuCoresPerSocket (ref spec, this.machineProfile, this.Target.Vm, option);
			this.SetCustomVnicDevice (ref spec, this.machineProfile, this.Target.Vm, option, true);
			this.SetCustomVscsiDevice (ref spec, this.machineProfile, this.Target.Vm, option);
			this.InheritOneTimeCustomProperty (this.machineProfile);

			var msg = string.Format (Resource.NicConfigStartMessage, this.VM.Name);
			this.NotifyMessage (msg);
			VMwareOperation.Trace.Log (msg);
			if (spec != null) {
				try {
					Task task = this.Target.Vm.Reconfig (spec);
					this.WaitFor (task);
				}
				catch (Exception ex) {
					VMwareOperation.Trace.Log (ex.Message);
				}
			}
			this.InflateVirtualDisk (this.builder);

			// Traffic shaping is applied only when the network model passed validation.
			var network = this.builder.ModelSpecs.FirstOrDefault(s => s is NetworkDeviceConfigBuilderModel) as NetworkDeviceConfigBuilderModel;
			if (network != null && network.SuccessValidate)
			{
				var mapping = this.CreateTrafficShapingMapping(this.Target.Vm, network);
				this.UpdateDvPortTrafficShaping(procConn, mapping);
			}
		}

		/// <summary>
		/// Hook for subclasses; it runs after the profile reconfigure and before the CMDB write.
		/// </summary>
		protected virtual void PostProcess ()
		{
		}

		/// <summary>
		/// The time is taken before waiting on the machine-wide lock and handed to ExtendTimeout
		/// once inside. The VM is rescanned and converted, marked CompDelta or CompDisk, and
		/// written over the record of the original VM. The field then switches to the new model,
		/// whose identifier is used for the CP list.
		/// </summary>
		void WriteCMDBWithLock ()
		{
			var timeout = DateTime.Now;
			lock (VMwareMutex.Machine) {
				this.ExtendTimeout (timeout);
				this.Target.Vm.RefreshAll ();
				this.Target.Vm.Scan ();
				var vmm = VMwareVirtualMachine.Convert (this.Target.Vm, true);
				vmm.Model.MachineSubType |= this.ComplementDiskType;
				CmdbUtility.UpdateVM (this.VM, vmm,
									  ManagerType.vmServer, this.NotifyMessage);
				this.vm = vmm.Model;

				this.FinalizeCPList (vm.Identifier);
				DbUtil.UpdateVmCPList (vm.Identifier, this.DetectedCPList);
			}
		}

		/// <summary>
		/// Order matters: the copied disk must be described before the spec, because the spec
		/// attaches copiedDisk. The file must be copied before the reconfigure. The old file can
		/// only be deleted after the reconfigure has detached it.
		/// </summary>
		protected override void WorkerImpl ()
		{
			VMwareOperation.Trace.Log ("called : " + this.ParamString);

			this.Validate ();
			this.GetConnection ();
			this.ProgressPercentage = 5;
			this.CheckObject ();
			this.ProgressPercentage = 10;
			this.CreateVirtualSystemDisk ();
			var msg = string.Format (Resource.StartCreateVMConfig, this.VM.Name);
			this.NotifyMessage (msg);
			VMwareOperation.Trace.Log (msg);
			var spec = this.CreateVirtualMachineConfigSpec ();
			this.CopyVirtualSystemDisk ();
			this.ProgressPercentage = 20;
			msg = string.Format (Resource.NicConfigStartMessage, this.VM.Name);
			this.NotifyMessage (msg);
			VMwareOperation.Trace.Log (msg);
			this.task = this.Target.Vm.Reconfig (spec);
			this.WaitFor (this.task);
			this.Target.Vm.RefreshAll ();
			// The copied disk is now attached to the target, so cleanup must no longer delete it.
			this.pendingCopiedDisk = false;
			this.ProgressPercentage = 50;
			this.DeleteUsedDeltaDisk ();
			this.ProgressPercentage = 60;
			this.ReconfigVirtualmachineByMachieProfile ();
			this.ProgressPercentage = 70;
			this.PostProcess ();
			this.ProgressPercentage = 80;
			this.WriteCMDBWithLock ();
			this.ProgressPercentage = 100;

			VMwareOperation.Trace.Log ("ok : " + this.ParamString);
		}

		/// <summary>
		/// Acts only when a copied file exists but its attaching reconfigure was not confirmed.
		/// After the VM's tasks settle, a file that some target disk already uses is kept.
		/// Otherwise the file is deleted from the first datacenter. Errors are only traced.
		/// </summary>
		protected override void CleanUpOperation ()
		{
			if ((this.copiedDisk == null) || (!this.pendingCopiedDisk)) {
				return;
			}
			try {
				this.WaitForTaskCompletion (this.Target.Vm);
				var backing = this.copiedDisk.backing as VirtualDeviceFileBackingInfo;
				var fileName = backing.fileName;
				this.Target.Vm.RefreshAll ();
				foreach (var disk in this.Target.Vm.GetVirtualDevicesWithoutSnapshot<VirtualDisk> ()) {
					var f = (disk.backing as VirtualDeviceFileBackingInfo).fileName;
					if (string.Compare (fileName, f) == 0) {
						return;
					}
				}

				var dcs = Datacenter.FindAll (this.destroyConn);
				var manager = new VirtualDiskManagerUtils (
					new VirtualDiskManager (this.destroyConn, this.destroyConn.ServiceContent.virtualDiskManager));
				lock (this.CancelLock) {
					this.WaitFor (manager.DeleteFile (fileName, dcs [0]));
				}
			}
			catch (Exception ex) {
				VMwareOperation.Trace.Log (ex.Message);
			}
		}

		#endregion methods

		#region nested class

		/// <summary>
		/// Device view of one VM or snapshot, limited to the IDE, SCSI and SATA controllers on bus
		/// 0 and the disk that GetVirtualDevice returns at position 0 of each. With
		/// specifiedDeltaDisk, Controller and Disk consider only delta disks.
		/// </summary>
		internal class ReconstructVirtualMachine
		{
			string name;
			VirtualMachine vm;
			VirtualDevice[] vdevices;

			bool requiredDisk;
			bool specifiedDeltaDisk;

			VirtualIDEController primaryIdeController;
			VirtualSCSIController firstScsiController;
			VirtualSATAController firstSataController;
			VirtualDisk ideDisk;
			VirtualDisk scsiDisk;
			VirtualDisk sataDisk;

			internal VirtualMachine Vm {
				get {
					return this.vm;
				}
			}

			/// <summary>
			/// Keeps the live VM; the device-array constructor leaves Vm null, as for a
			/// snapshot-based replica.
			/// </summary>
			internal ReconstructVirtualMachine (VirtualMachine vm, bool requiredDisk, bool specifiedDeltaDisk)
				: this (vm.Name, vm.Device, requiredDisk, specifiedDeltaDisk)
			{
				this.vm = vm;
			}

			internal ReconstructVirtualMachine (string name, VirtualDevice[] vdevices, bool requiredDisk, bool specifiedDeltaDisk)
			{
				this.name = name;
				this.vdevices = vdevices;
				this.requiredDisk = requiredDisk;
				this.specifiedDeltaDisk = specifiedDeltaDisk;
			}

			internal VirtualIDEController PrimaryIdeController {
				get {
					return this.primaryIdeController;
				}
			}

			internal VirtualSCSIController FirstScsiController {
				get {
					return this.firstScsiController;
				}
			}

			internal VirtualSATAController FirstSataController {
				get {
					return this.firstSataController;
				}
			}

			/// <summary>
			/// Yields the IDE disk only when it is a delta disk; the SCSI and SATA versions below
			/// do the same.
			/// </summary>
			VirtualDisk ideDeltaDisk {
				get {
					if ((this.ideDisk != null)
							&& VirtualDiskObject.IsDeltaDisk (this.ideDisk)) {
						return this.ideDisk;
					}
					return null;
				}
			}

			VirtualDisk scsiDeltaDisk {
				get {
					if ((this.scsiDisk != null)
							&& VirtualDiskObject.IsDeltaDisk (this.scsiDisk)) {
						return this.scsiDisk;
					}
					return null;
				}
			}

			VirtualDisk sataDeltaDisk {
				get {
					if ((this.sataDisk != null)
							&& VirtualDiskObject.IsDeltaDisk (this.sataDisk)) {
						return this.sataDisk;
					}
					return null;
				}
			}

			/// <summary>
			/// Uses the same IDE, SATA, SCSI order as Disk, so both describe one attachment. For
			/// example, a SATA delta plus a SCSI base disk in delta mode yields the SATA
			/// controller.
			/// </summary>
			internal VirtualController Controller {
				get {
					if (this.specifiedDeltaDisk) {
						if (this.ideDeltaDisk != null) {
							return this.primaryIdeController;
						}
						if (this.sataDeltaDisk != null) {
							return this.firstSataController;
						}
						if (this.scsiDeltaDisk != null) {
							return this.firstScsiController;
						}
					}
					else {
						if (this.ideDisk != null) {
							return this.primaryIdeController;
						}
						if (this.sataDisk != null) {
							return this.firstSataController;
						}
						if (this.scsiDisk != null) {
							return this.firstScsiController;
						}
					}
					return null;
				}
			}

			internal VirtualDisk Disk {
				get {
					if (this.specifiedDeltaDisk) {
						if (this.ideDeltaDisk != null) {
							return this.ideDeltaDisk;
						}
						if (this.sataDeltaDisk != null) {
							return this.sataDeltaDisk;
						}
						if (this.scsiDeltaDisk != null) {
							return this.scsiDeltaDisk;
						}
					}
					else {
						if (this.ideDisk != null) {
							return this.ideDisk;
						}
						if (this.sataDisk != null) {
							return this.sataDisk;
						}
						if (this.scsiDisk != null) {
							return this.scsiDisk;
						}
					}
					return null;
				}
			}

			/// <summary>
			/// Must run before Controller, Disk or Check, which read only the fields set here. A
			/// controller or disk that is not found stays null.
			/// </summary>
			internal void Init ()
			{
				this.primaryIdeController = VirtualControllerObject.FindVirtualControllerByBusNumber<VirtualIDEController> (this.vdevices, 0);
				this.firstScsiController = VirtualControllerObject.FindVirtualControllerByBusNumber<VirtualSCSIController> (this.vdevices, 0);
				this.firstSataController = VirtualControllerObject.FindVirtualControllerByBusNumber<VirtualSATAController> (this.vdevices, 0);

				var ideDevices = VirtualDeviceObject.FindByController (this.vdevices, this.primaryIdeController);
				var scsiDevices = VirtualDeviceObject.FindByController (this.vdevices, this.firstScsiController);
				var sataDevices = VirtualDeviceObject.FindByController (this.vdevices, this.firstSataController);
				if ((ideDevices != null) && (ideDevices.Length != 0)) {
					this.ideDisk = VirtualDeviceObject.GetVirtualDevice<VirtualDisk> (ideDevices, 0);
				}

				if ((scsiDevices != null) && (scsiDevices.Length != 0)) {
					this.scsiDisk = VirtualDeviceObject.GetVirtualDevice<VirtualDisk> (scsiDevices, 0);
				}

				if ((sataDevices != null) && (sataDevices.Length != 0)) {
					this.sataDisk = VirtualDeviceObject.GetVirtualDevice<VirtualDisk> (sataDevices, 0);
				}
			}

			/// <summary>
			/// With requiredDisk, at least one disk must exist. Delta mode then needs a delta disk,
			/// and the other mode needs exactly one disk among the three. Independently of
			/// requiredDisk, delta mode rejects more than one delta disk; for example, deltas on
			/// both IDE and SCSI throw VmHasDeltaDisks.
			/// </summary>
			internal void Check ()
			{
				var disks = new VirtualDisk[] {
					this.ideDisk, this.sataDisk, this.scsiDisk
				};
				if (this.requiredDisk) {
					// All three slots null means the VM has no disk on its first controllers.
					if (disks.Count (d => d.IsNull ()) == disks.Length) {
						if (!this.specifiedDeltaDisk) {
							throw new OperationException (string.Format (Resource.VmHasNoSystemDisk, this.name));
						}
						else {
							throw new OperationException (string.Format (Resource.VmHasNoDeltaDisk, this.name));
						}
					}
					if (this.specifiedDeltaDisk) {
						var dd = disks.Where (d => d.IsNotNull ()).FirstOrDefault (d => VirtualDiskObject.IsDeltaDisk (d));
						if (dd.IsNull ()) {
							throw new OperationException (string.Format (Resource.VmHasNoDeltaDisk, this.name));
						}
					}
					else if (disks.Where (d => d.IsNotNull ()).Count () != 1) {
						throw new OperationException (string.Format (Resource.VmHasNoDeltaDisk, this.name));
					}
				}
				if (this.specifiedDeltaDisk) {
					if (disks.Where (d => d.IsNotNull ()).Count (d => VirtualDiskObject.IsDeltaDisk (d)) > 1) {
						throw new OperationException (string.Format (Resource.VmHasDeltaDisks, this.name));
					}
				}
			}
		}

		#endregion nested class
	}
}

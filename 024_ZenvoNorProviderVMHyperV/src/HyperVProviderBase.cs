/*
 * Acts as the shared base for a Hyper-V provider: each factory method checks the target and then
 * either returns a new operation object built from its arguments or returns null when the target
 * is not handled here. The null checks depend on flag tests against Machine.Type, where both
 * VMHostOfVMApplianceModel and HyperV mark a Hyper-V host and both VirtualMachine and HyperV mark
 * a Hyper-V virtual machine. The methods keep no instance state, so each call is independent. Some
 * lookups go through DaoUtility to find the manager that an operation needs.
 */
using System;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Abstract, so only a derived provider is created; the methods marked virtual let that
    /// subclass supply its own manager, collect-all and refresh-all operations.
    /// </summary>
    public abstract class HyperVProviderBase : ProviderBase,
        IAddManagerFactory, IRemoveManagerFactory, IModifyManagerFactory,
        IPowerOnFactory, IPowerOffFactory, IShutdownFactory, ISafeShutdownFactory, IRebootFactory, ISuspendFactory, IStartupFactory, IResetFactory,
        IGetPowerStatusFactory, IGetOperatingSystemStatusFactory, IGetMachineStatusFactory, IGetMachineSummaryFactory,
		ICollectAllFactory, ICollectManagerFactory, IRefreshAllFactory, IRefreshMachineFactory, ICollectOperationFactory,
        IDeleteVMFactory, IForceDeleteVMFactory, IModifyVMFactory,
        ICreateSnapshotFactory, IDeleteAllSnapshotsFactory, IDeleteSnapshotFactory,
        IGetSnapshotsFactory, IModifySnapshotFactory, IRevertVMFactory,
        ICreateTemplateFactory, IDeleteTemplateFactory, IModifyTemplateFactory,
        ICloneEmptyVMFactory, ILinkedCloneVMFactory, IFullCloneVMFactory, IInitialStartupVMFactory,
		ICreateReplicaVMFactory, ICopyVMFactory, IReconstructVMFactory,
		IGetConsoleInfoFactory, IGetConsoleThumbnailImageFactory, IInvestigateMachineFactory,
        IGetDatastoreFilesFactory, IDeleteDatastoreFileFactory,
		IAliveMonitoringMachinesFactory, IConfigureNetworkFactory,
        IGetDatastoreInfoFactory, ICreateDatastoreFactory, IScanDatastoreFactory, IDeleteDatastoreFactory,
		ICreateEmptyVMFactory, IMigrateVMFactory, IMoveVMFactory, IDisableVMServerFactory, IGetVirtualMachineFormatFactory, IImportVMFactory, IExportVMFactory, IRecoverVMServerFactory, IFailoverVMFactory, IDumpRequestFactory,
		IOperationFactory
    {
		// Exposes the collect targets defined on HyperVCollectOperation, so the provider and its
		// collect operation use the same map.
		public CollectTargetMap CollectableInformation
		{
			get
			{
				return HyperVCollectOperation.CollectableInformation;
			}
		}

		// Returns true when the machine is a Hyper-V host, and the power and console factories
		// then return null for it; in that case it also writes a debug log naming the calling
		// factory method.
		protected bool IsHyperVHost(Machine machine)
		{
			MachineType vmHostOfHyperV = MachineType.VMHostOfVMApplianceModel | MachineType.HyperV;
			// Both flags must be set: a machine with HyperV alone, or VMHostOfVMApplianceModel
			// alone, gives false.
			bool notSupported = ((machine.Type & vmHostOfHyperV) == vmHostOfHyperV);
			if (notSupported)
			{
				string method = null;
				// The caller's name is only for the log, so a failure while reading the stack
				// leaves method as null and the check still returns its result.
				try
				{
					// Frame 1 is the method that called IsHyperVHost, for example PowerOn, not
					// this method itself.
					StackFrame stackFrame = new StackFrame(1);
					method = stackFrame.GetMethod().Name;
				}
				catch (System.Threading.ThreadAbortException)
				{
					// A thread abort is rethrown instead of being swallowed by the empty catch
					// below, so an aborting thread does not continue.
					throw;
				}
				catch
				{
				}
				// If the stack lookup failed, method is null and the message is logged with an
				// empty name.
				Logger.Debug.Log("Not supported for VM Server: {0}", method);
			}
			return notSupported;
		}

		// Returns true as soon as one machine carries the HyperV flag; every machine is checked
		// only when none match.
		protected bool ContainsHyperV(Machine[] machines)
		{
			foreach (var machine in machines)
			{
				if ((machine.Type & MachineType.HyperV) == MachineType.HyperV)
				{
					return true;
				}
			}
			// Also reached for an empty array, which therefore gives false.
			Logger.Debug.Log("All machines are not hyper-V manchine");
			return false;
		}

        // IAddManagerFactory, IRemoveManagerFactory, IModifyManagerFactory
        public virtual IAddManager AddManager(Manager manager)
        {
            // Manager operations have no machine-type guard and are built for any manager passed
            // in.
            return new AddManager(manager);
        }
        public virtual IRemoveManager RemoveManager(Manager manager)
        {
            return new RemoveManager(manager);
        }
        public IModifyManager ModifyManager(Manager manager, bool updatePassword)
        {
            // updatePassword is passed through unchanged, so the operation decides whether the
            // stored password is changed.
            return new ModifyManager(manager, updatePassword);
        }

        // IPowerOnFactory
        public IPowerOn PowerOn(Manager manager, Machine machine)
        {
			// Power operations are not built for a Hyper-V host; the same guard is used in
			// Startup, PowerOff, Suspend, Reset, GetPowerStatus and the console factories.
			if (this.IsHyperVHost(machine))
			{
				return null;
			}
            return new PowerOn(manager, machine);
        }
        public IStartup Startup(Manager manager, Machine machine)
        {
			if (this.IsHyperVHost(machine))
			{
				return null;
			}
            return new Startup(manager, machine);
        }

        // IPowerOffFactory
        public IPowerOff PowerOff(Manager manager, Machine machine)
        {
			if (this.IsHyperVHost(machine))
			{
				return null;
			}
            return new PowerOff(manager, machine);
        }

        // IShutdownFactory
        public IShutdown Shutdown(Manager manager, Machine machine)
        {
            // Shutdown and Reboot have no host guard, unlike PowerOff and Reset.
            return new Shutdown(manager, machine);
        }
        public IShutdown SafeShutdown(Manager manager, Machine machine)
        {
            // SafeShutdown reuses the Shutdown class, and the extra true argument is the only
            // difference from Shutdown.
            return new Shutdown(manager, machine, true);
        }

        // ISuspendFactory
        public ISuspend Suspend(Manager manager, Machine machine)
        {
			if (this.IsHyperVHost(machine))
			{
				return null;
			}
            return new Suspend(manager, machine);
        }

        // IRebootFactory
        public IReboot Reboot(Manager manager, Machine machine)
        {
            return new Reboot(manager, machine);
        }

        // IResetFactory
        public IReset Reset(Manager manager, Machine machine)
        {
			if (this.IsHyperVHost(machine))
			{
				return null;
			}
            return new Reset(manager, machine);
        }

        // ICreateSnapshotFactory
        public ICreateSnapshot CreateSnapshot(Manager manager, Machine machine, Snapshot snapshot)
        {
            // Snapshot factories have no type checks and pass their arguments straight into the
            // operation objects.
            return new CreateSnapshot(manager, machine, snapshot);
        }

        // IDeleteAllSnapshotsFactory
        public IDeleteAllSnapshots DeleteAllSnapshots(Manager manager, Machine machine)
        {
            return new DeleteAllSnapshots(manager, machine);
        }

        // IDeleteSnapshotFactory
        public IDeleteSnapshot DeleteSnapshot(Manager manager, Machine machine, Snapshot snapshot)
        {
            return new DeleteSnapshot(manager, machine, snapshot);
        }

        // IGetSnapshotsFactory
        public IGetSnapshots GetSnapshots(Manager manager, Machine machine)
        {
            return new GetSnapshots(manager, machine);
        }

        // IModifySnapshotFactory
        public IModifySnapshot ModifySnapshot(Manager manager, Machine machine, Snapshot snapshot, Snapshot newSnapshot)
        {
            // Both the current snapshot and the snapshot holding the new values go to the
            // operation.
            return new ModifySnapshot(manager, machine, snapshot, newSnapshot);
        }

        // IRevertVMFactory
        public IRevertVM RevertVM(Manager manager, Machine machine, Snapshot snapshot)
        {
            return new RevertVM(manager, machine, snapshot);
        }

        // ICopyVMFactory
        public ICopyVM CopyVM(
            Manager manager, Machine vm, Machine sourceVM,
            Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore,
            bool isReplica)
        {
            // isReplica is passed through, so one CopyVM class serves both plain and replica
            // copies.
            return new CopyVM(
                manager, vm, sourceVM,
                vmServerManager, vmServerMachine, datastore,
                isReplica);
        }

        // ICreateReplicaVMFactory
        public ICreateReplicaVM CreateReplicaVM(
            Manager manager, Machine vm, Machine masterVM, Snapshot snapshot,
            Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
        {
            // The master VM and the snapshot to copy from go to the operation with the target
            // server and datastore.
            return new CreateReplicaVM(
                manager, vm, masterVM, snapshot,
                vmServerManager, vmServerMachine, datastore);
        }

        // IReconstructVMFactory
        public IReconstructVM ReconstructVM(
            Manager manager,
            Machine vm,
            Machine replicaVM,
            CustomProfile customProfile,
            MachineProfile machineProfile,
            Scenario template)
        {
            // The template is a Scenario, passed with the profiles that describe the VM to
            // rebuild.
            return new ReconstructVM(
                manager, vm, replicaVM,
                customProfile, machineProfile, template);
        }

        // ICollectAllFactory, ICollectManagerFactory, IRefreshAllFactory, IRefreshMachineFactory, ICollectOperationFactory
        public virtual ICollectAll CollectAll()
        {
            // Virtual, like RefreshAll, so a derived provider can return its own collect
            // operation.
            return new CollectAll();
        }
        public ICollectManager CollectManager(Manager manager)
        {
            return new CollectManager(manager);
        }
        public virtual IRefreshAll RefreshAll()
        {
            return new RefreshAll();
        }
        public IRefreshMachine RefreshMachine(
            Machine machine, CollectTargetMap collectTargetRequest, bool reserveMachineRequest)
        {
            // reserveMachineRequest is passed through with the collect target map without any
            // change.
            return new RefreshMachine(machine, collectTargetRequest, reserveMachineRequest);
        }

		// IGetPowerStatusFactory
		public IGetPowerStatus GetPowerStatus(Manager manager, Machine machine)
		{
			// A Hyper-V host gets null here, so its power status is not queried through this
			// provider.
			if (this.IsHyperVHost(machine))
			{
				return null;
			}
			return new GetPowerStatus(manager, machine);
		}
        
        // IDeleteVMFactory
        public IDeleteVM DeleteVM(Manager manager, Machine vm, bool deleteVirtualDisk)
        {
            return new DeleteVM(manager, vm, deleteVirtualDisk);
        }

        // IForceDeleteVMFactory
        public IDeleteVM ForceDeleteVM(Manager manager, Machine vm, bool deleteVirtualDisk)
        {
            // ForceDeleteVM reuses DeleteVM with a trailing true; the disk option still comes from
            // the caller.
            return new DeleteVM(manager, vm, deleteVirtualDisk, true);
        }

        // IModifyVMFactory
        public IModifyVM ModifyVM(Manager manager, Machine vm, MachineProfile machineProfile)
        {
            return new ModifyVM(manager, vm, machineProfile);
        }

        // IGetOperatingSystemStatusFactory
        public IGetOperatingSystemStatus GetOperatingSystemStatus(Manager manager, Machine machine)
        {
            return new GetOperatingSystemStatus(manager, machine);
        }

        // IGetMachineStatusFactory
        public IGetMachineStatus GetMachineStatus(Manager manager, MachineStatusScope scope, ICollection<Machine> machines)
        {
            // The machine collection is passed as given, so the operation covers the requested
            // scope over those machines.
            return new GetMachineStatus(manager, scope, machines);
        }

        // IGetMachineSummaryFactory
        public IGetMachineSummary GetMachineSummary(Manager manager, ICollection<Machine> machines, MachineSummaryScope scope)
        {
            return new GetMachineSummary(manager, machines, scope);
        }

        // ICreateTemplateFactory
        public ICreateTemplate CreateTemplate(
            Manager manager, Scenario template, CustomProfile customProfile,
            Machine sourceVM, Manager vmServerManager, Machine vmServerMachine, 
            DiskPartition datastore)
        {
            return new CreateTemplate(
                manager, template, customProfile,
                sourceVM, vmServerManager, vmServerMachine, 
                datastore);
        }

        // IDeleteTemplateFactory
        public IDeleteTemplate DeleteTemplate(Manager manager, Scenario template)
        {
            // Templates are stored as Scenario objects, so deleting one uses the VM scenario
            // delete operation.
            return new DeleteVMScenario(manager, template);
        }

        // IModifyTemplate
        public IModifyTemplate ModifyTemplate(Manager manager, Scenario template)
        {
            // Modifying a template also uses a VM scenario operation with the same Scenario.
            return new ModifyVMScenario(manager, template);
        }

        // ICloneEmptyVMFactory
        public ICloneEmptyVM CloneEmptyVM(
            Manager manager, Machine vm, Scenario template, Machine sourceVM,
            MachineProfile machineProfile,
			Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
        {
            // The empty clone is built from the hardware profile, so HWProfileClone is returned.
            return new HWProfileClone(
                manager, vm, template, sourceVM,
                machineProfile,
				vmServerManager, vmServerMachine, datastore);
        }

        // ILinkedCloneVMFactory
        public ILinkedCloneVM LinkedCloneVM(
            Manager manager, Machine vm, Scenario template, Machine sourceVM,
            MachineProfile machineProfile,
			Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
        {
            // A linked clone maps to DifferentialClone, which is built from the same arguments as
            // the empty clone.
            return new DifferentialClone(
                manager, vm, template, sourceVM,
                machineProfile,
				vmServerManager, vmServerMachine, datastore);
        }

        // IFullCloneVMFactory
        public  IFullCloneVM FullCloneVM(
            Manager manager, Machine vm, Scenario template, Machine sourceVM,
            CustomProfile customProfile,
            MachineProfile machineProfile,
			Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
        {
            // A full clone maps to DiskClone, which also takes the custom profile that the other
            // two clone kinds do not get.
            return new DiskClone(
                manager, vm, template, sourceVM,
                customProfile,
                machineProfile,
				vmServerManager, vmServerMachine, datastore);
        }
		
		// IInitialStartupVMFactory
		public  IInitialStartupVM InitialStartupVM(
			Manager manager, Machine vm, CustomProfile customProfile)
		{
			// The custom profile goes to the first startup of a newly made VM.
			return new InitialStartupVM(
				manager, vm, customProfile);
		}

		// IGetConsoleInfoFactory
		public IGetConsoleInfo GetConsoleInfo(Manager manager, Machine vm)
		{
			// Console information is not built for a Hyper-V host.
			if (this.IsHyperVHost(vm))
			{
				return null;
			}
			return new GetConsoleInfo(manager, vm);
		}
		// IGetConsoleThumbnailImageFactory
		public IGetConsoleThumbnailImage GetConsoleThumbnailImage(
			Manager manager, Machine vm, int width, int height, ImageFormat imageFormat)
		{
			if (this.IsHyperVHost(vm))
			{
				return null;
			}
			// Width, height and image format are passed through for the thumbnail without range
			// checks.
			return new GetConsoleThumbnailImage(manager, vm, width, height, imageFormat);
		}

		// IGetDatastoreFilesFactory
		public IGetDatastoreFiles GetDatastoreFiles(Manager manager, Manager vmServer, DiskPartition datastore, string folderPath)
		{
			// The datastore and folder path are passed through unchanged, together with the VM
			// server manager.
			return new GetDatastoreFiles(manager, vmServer, datastore, folderPath);
		}
		// IDeleteDatastoreFileFactory
		public IDeleteDatastoreFile DeleteDatastoreFile(Manager manager, Manager vmServer, DiskPartition datastore, string folderPath, DatastoreFile file)
		{
			return new DeleteDatastoreFile(manager, vmServer, datastore, folderPath, file);
		}

		// IAliveMonitoringMachinesFactory
		public IAliveMonitoringMachines AliveMonitoringMachines(Machine[] machines, AliveMonitoringTargetType targetType)
		{
			// The targetType flags must include VMServer; for example a request for virtual
			// machines only returns null.
			if ((targetType & AliveMonitoringTargetType.VMServer) != AliveMonitoringTargetType.VMServer)
			{
				return null;
			}
			// Monitoring is also skipped when no machine in the array carries the HyperV flag.
			if (!ContainsHyperV(machines))
			{
				return null;
			}
			return new AliveMonitoringMachines(machines, targetType);
		}

		// IInvestigateMachineFactory
		public IInvestigateMachine InvestigateMachine(Manager manager, Machine machine, InvestigateTargetType targetType, params object[] investigateParam)
		{
			// Hyper-V virtual machines are not investigated here; only other machine types reach
			// the VM server investigation.
			if ((machine.Type & (MachineType.VirtualMachine | MachineType.HyperV)) == (MachineType.VirtualMachine | MachineType.HyperV))
			{
				return null;
			}
			// When OperatingSystem, Hardware and Software are all missing, the first clause is
			// true as well, so in effect this returns null unless at least one of those three is
			// set; for example Manager alone gives null and Manager|Hardware continues.
			if (
				(targetType & (InvestigateTargetType.OperatingSystem | InvestigateTargetType.Manager | InvestigateTargetType.Hardware | InvestigateTargetType.Software)) != (
					InvestigateTargetType.OperatingSystem | InvestigateTargetType.Manager | InvestigateTargetType.Hardware | InvestigateTargetType.Software)
				&& (targetType & InvestigateTargetType.OperatingSystem) != InvestigateTargetType.OperatingSystem
				&& (targetType & InvestigateTargetType.Hardware) != InvestigateTargetType.Hardware
				&& (targetType & InvestigateTargetType.Software) != InvestigateTargetType.Software)
			{
				return null;
			}
			// The investigation always treats the machine as a VM server, and investigateParam is
			// not passed on.
			return new InvestigateVMServer(manager, machine, targetType);
		}

		// IConfigureNetworkFactory
		public IConfigureNetwork ConfigureNetwork(Manager manager, Machine machine, NetworkDevice networkDevice, PhysicalGroup datacenter, IList<NetworkProfile> networkProfiles)
		{
			// A null network device is accepted; a device of any type other than Hardware gives
			// null.
			if (networkDevice != null && networkDevice.Type != NetworkDeviceType.Hardware)
			{
				return null;
			}
			Manager hostManager = null;
			// For a Hyper-V host the host manager is looked up from the machine itself.
			if ((machine != null) && (machine.Type & (MachineType.VMHostOfVMApplianceModel | MachineType.HyperV)) == (MachineType.VMHostOfVMApplianceModel | MachineType.HyperV))
			{
				hostManager = DaoUtility.GetHostManagerByHost(machine);
			}
			// The datacenter is used as a fallback only when the machine gave no host manager.
			if ((hostManager == null) && (datacenter != null))
			{
				List<Manager> hostManagers = DaoUtility.GetHostManagers(datacenter);
				// The datacenter fallback is used only when it has exactly one host manager; zero
				// or several leave hostManager null, because the right one cannot be chosen.
				if (hostManagers.Count == 1)
				{
					hostManager = hostManagers[0];
				}
			}
			// With no host manager there is nothing to build the operation with, so the factory
			// returns null.
			if (hostManager == null)
			{
				// VMServerのManagerが見つからない場合
				//ネットワークデバイスおよびパーティションの情報を更新できない。
				//ただし、物理マシンの場合はネットワークデバイス及びパーティションの情報が更新できないので
				//マネージャが存在しない場合もOKとする。
				return null;
			}
			// Checked after the lookup, so a datacenter match still gives null when no machine is
			// given.
			if (machine == null)
			{
				return null;
			}
			return new ConfigureNetwork(manager, hostManager, machine, networkDevice, datacenter, networkProfiles);
		}

		// IScanDatastoreFactory
		public IScanDatastore ScanDatastore(Manager manager, Manager vmServerManager, Machine vmServerMachine)
		{
			// Datastore and VM placement factories return null when the server machine is a
			// Hyper-V VM rather than a host.
			if ((vmServerMachine.Type & (MachineType.VirtualMachine | MachineType.HyperV)) == (MachineType.VirtualMachine | MachineType.HyperV))
			{
				return null;
			}
			// Scanning and GetDatastoreInfo share ScanDatastore; true here and false in
			// GetDatastoreInfo is the only difference.
			return new ScanDatastore(manager, vmServerManager, vmServerMachine, true);
		}

		// IGetDatastoreInfoFactory
		public IGetDatastoreInfo GetDatastoreInfo(Manager manager, Manager vmServerManager, Machine vmServerMachine)
		{
			if ((vmServerMachine.Type & (MachineType.VirtualMachine | MachineType.HyperV)) == (MachineType.VirtualMachine | MachineType.HyperV))
			{
				return null;
			}
			return new ScanDatastore(manager, vmServerManager, vmServerMachine, false);
		}

		// ICreateDatastoreFactory
		public ICreateDatastore CreateDatastore(Manager manager, Manager vmServerManager, Machine vmServerMachine, StorageProfile datastoreInfo, CustomProperty[] properties)
		{
			// Only datastoreInfo goes to the operation, together with the managers and the server
			// machine.
			if ((vmServerMachine.Type & (MachineType.VirtualMachine | MachineType.HyperV)) == (MachineType.VirtualMachine | MachineType.HyperV))
			{
				return null;
			}
			return new CreateDatastore(manager, vmServerManager, vmServerMachine, datastoreInfo);
		}

		// IDeleteDatastoreFactory
		public IDeleteDatastore DeleteDatastore(Manager manager, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			if ((vmServerMachine.Type & (MachineType.VirtualMachine | MachineType.HyperV)) == (MachineType.VirtualMachine | MachineType.HyperV))
			{
				return null;
			}
			return new DeleteDatastore(manager, vmServerManager, vmServerMachine, datastore);
		}

		// IMoveVMFactory
		public IMoveVM MoveVM(Manager manager, Machine vm, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore, bool withShutdown, bool onlySystemDisk)
		{
			// Returns null when the destination server is a Hyper-V VM; withShutdown and
			// onlySystemDisk are passed through.
			if ((vmServerMachine.Type & (MachineType.VirtualMachine | MachineType.HyperV)) == (MachineType.VirtualMachine | MachineType.HyperV))
			{
				return null;
			}
			return new MoveVM(manager, vm, vmServerManager, vmServerMachine, datastore, withShutdown, onlySystemDisk);
		}

		// IMigrateVMFactory
		public IMigrateVM MigrateVM(Manager manager, Machine vm, Manager vmServerManager, Machine vmServerMachine, bool withSuspend)
		{
			// withSuspend is passed through for a destination server that is not a Hyper-V VM.
			if ((vmServerMachine.Type & (MachineType.VirtualMachine | MachineType.HyperV)) == (MachineType.VirtualMachine | MachineType.HyperV))
			{
				return null;
			}
			return new MigrateVM(manager, vm, vmServerManager, vmServerMachine, withSuspend);
		}

		// ICreateEmptyVMFactory
		public ICreateEmptyVM CreateEmptyVM(Manager manager, Machine vm, MachineProfile machineProfile, OsNameInformation osNameInfo, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			if ((vmServerMachine.Type & (MachineType.VirtualMachine | MachineType.HyperV)) == (MachineType.VirtualMachine | MachineType.HyperV))
			{
				return null;
			}
			return new CreateEmptyVM(manager, vm, machineProfile, osNameInfo, vmServerManager, vmServerMachine, datastore);
		}

		// IDisableVMServerFactory
		public IDisableVMServer DisableVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine)
		{
			if ((vmServerMachine.Type & (MachineType.VirtualMachine | MachineType.HyperV)) == (MachineType.VirtualMachine | MachineType.HyperV))
			{
				return null;
			}
			return new DisableVMServer(manager, vmServerManager, vmServerMachine);
		}

		// IRecoverVMServerFactory
		public IRecoverVMServer RecoverVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine)
		{
			// Recovery has no server type check, unlike DisableVMServer.
			return new RecoverVMServer(manager, vmServerManager, vmServerMachine);
		}

		// IGetVirtualMachineFormatFactory
		public IGetVirtualMachineFormat GetVirtualMachineFormat(Manager manager, Machine machine)
		{
			// No type check here, so the operation is built for any machine.
			return new GetVirtualMachineFormat(manager, machine);
		}

		// IImportVMFactory
		public IImportVM ImportVM(Manager manager, Machine vm, DirectoryContents contents, MachineProfile machineProfile, CustomProfile customProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			// Returns null when the destination server is a Hyper-V VM, like the other
			// datastore-placing factories.
			if ((vmServerMachine.Type & (MachineType.VirtualMachine | MachineType.HyperV)) == (MachineType.VirtualMachine | MachineType.HyperV))
			{
				return null;
			}
			return new ImportVM(manager, vm, contents, machineProfile, customProfile, vmServerManager, vmServerMachine, datastore);
		}

		// IExportVMFactory
		public IExportVM ExportVM(Manager manager, Machine vm, VirtualMachineFormat format, DirectoryContents contents, Snapshot snapshot)
		{
			// Export has no server to check, so the format, contents and snapshot go straight to
			// the operation.
			return new ExportVM(manager, vm, format, contents, snapshot);
		}

		// IFailoverVMFactory
		public IFailoverVM FailoverVM(Manager manager, Machine vm, Manager vmServerManager, Machine vmServerMachine)
		{
			// Failover builds the operation with no check on the target server.
			return new FailoverVM(manager, vm, vmServerManager, vmServerMachine);
		}

		// IDumpRequestFactory
		public IDumpRequest DumpRequest(Manager manager, Machine machine)
		{
			// The dump request is built for any machine passed in.
			return new DumpRequest(manager, machine);
		}

		// Returns a protocol query only for a Hyper-V VM with the HyperV_SSNChange connection type
		// and exactly one manager of the given type.
		public IGetProtocols GetProtocols(Machine machine, ConnectType connectType, ManagerType managerType)
		{
			if (!IsHyperVMachine(machine))
			{
				return null;
			}
			if (connectType != ConnectType.HyperV_SSNChange)
			{
				return null;
			}
			// The manager is found by managerType, so the manager that applies to the machine is
			// looked up here.
			List<Manager> managers = DaoUtility.GetManagersByType(machine, managerType);
			// No manager or more than one gives null, because the operation needs one manager.
			if (managers.Count != 1)
			{
				return null;
			}
			return new GetProtocols(managers[0], machine, connectType);
		}

		// The manager argument is not used; as in GetProtocols, the manager comes from a lookup by
		// managerType.
		public ICheckProtocol CheckProtocol(Manager manager, Machine machine, MachineAccount account, Protocol protocol, ManagerType managerType)
		{
			if (!IsHyperVMachine(machine))
			{
				return null;
			}
			// A null account gives null, so account.Type is read only when an account is present.
			if (account == null || account.Type != ConnectType.HyperV_SSNChange)
			{
				return null;
			}
			// Only an SSH protocol is checked; a null protocol or any other AccountProtocol gives
			// null.
			if (protocol == null || protocol.AccountProtocol != AccountProtocolType.SSH)
			{
				return null;
			}
			List<Manager> managers = DaoUtility.GetManagersByType(machine, managerType);
			if (managers.Count != 1)
			{
				return null;
			}
			return new CheckProtocol(managers[0], machine, account, protocol);
		}

		// True only when both VirtualMachine and HyperV are set; a Hyper-V host without the
		// VirtualMachine flag gives false.
		protected bool IsHyperVMachine(Machine machine)
		{
			//SP上では、HyperVにはVM用のプロトコルが紐付けられている。
			//ポリシー業務で利用しているプロトコルデータと同じものを使用するため、VMフラグを条件とする。
			MachineType isHyperV = MachineType.VirtualMachine | MachineType.HyperV;
			return ((machine.Type & isHyperV) == isHyperV);
		}

    }
}

using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;
using System.Threading;
using System.Diagnostics;

using System.Drawing.Imaging;

using ZenvoNor;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
	using Logger = ZenvoNor.Provider.VM.Kvm.Libvirt.Logger;

	/// <summary>
	/// KVM provider module.
	/// </summary>
	[Module("KvmProvider", RequiredLicenses = OptionLicenses.KvmProvider)]
	public class KvmProvider :
		ProviderBase,
		// Access to Manager operation
		ICollectAllFactory,
		ICollectManagerFactory,
		ICollectGroupFactory,
		IRefreshAllFactory,
		IRefreshMachineFactory,
		ICollectOperationFactory,
		IAddManagerFactory,
		IRemoveManagerFactory,
		IAddVMServerFactory,
		IRemoveVMServerFactory,
		IMoveVMServerFactory,

		// Access to Datacenter operation
		ICreateDatacenterFactory,
		IDeleteDatacenterFactory,
		IModifyDatacenterFactory,

		// Access to Machine operation
		IGetOperatingSystemStatusFactory,
		IGetPowerStatusFactory,
		IGetMachineStatusFactory,
		IGetMachineSummaryFactory,
		IShutdownFactory,
		ISafeShutdownFactory,
		IStartupFactory,
		ISuspendFactory,
		IPowerOffFactory,
		IPowerOnFactory,
		IResetFactory,
		IDumpRequestFactory,

		// Access to VM operation
		IModifyVMFactory,
		IMigrateVMFactory,
		IFailoverVMFactory,
		ICreateTemplateFactory,
		IDeleteTemplateFactory,
		IModifyTemplateFactory,
		ICreateReplicaVMFactory,
		ICopyVMFactory,
		IReconstructVMFactory,
		ICreateEmptyVMFactory,
		IFullCloneVMFactory,
		ILinkedCloneVMFactory,
		IInitialStartupVMFactory,
		IDeleteVMFactory,
		IForceDeleteVMFactory,
		IGetConsoleInfoFactory,
		IGetConsoleThumbnailImageFactory,
		// Access to snapshot operation
		IGetSnapshotsFactory,
		ICreateSnapshotFactory,
		// Access to MonitoringModule operation
		IAliveMonitoringMachinesFactory,
		// Access to Network Setting
		IConfigureNetworkFactory,
		// Access to Datastore Setting.
		IGetDatastoreInfoFactory,
		ICreateDatastoreFactory,
		IDeleteDatastoreFactory,
		IGetDatastoreFilesFactory,
		IDeleteDatastoreFileFactory,
		// Access to investigate machine
		IInvestigateMachineFactory,
		// Access to vmserver failover
		IDisableVMServerFactory,
		IRecoverVMServerFactory,
		// Access to operation object
		IOperationFactory
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public KvmProvider()
			: base()
		{
			// Runs on every provider instantiation, so each new instance writes the assembly
			// version once to the log at Info level.
			Assembly asm = Assembly.GetExecutingAssembly();
			// This is a separate Logger instance with the same level as the static Logger.Info, so
			// its output is indistinguishable from Logger.Info output.
			Logger logger = new Logger(DLevel.Info);
			logger.Log("Assembly Version: {0}", asm.GetName().Version);
		}

		/// <summary>
		/// If this program is a debug build, display the create date of this assembly.
		/// </summary>
		/// <param name="Info">logger</param>
		/// <param name="asm">assembly</param>
		[Conditional("DEBUG")]
		private void CreatedDate(Logger Info, Assembly asm)
		{
			// Reads the last write time of the assembly file on disk, so the logged value reflects
			// the file, not the build process.
			FileInfo fi = new FileInfo(asm.Location);
			Info.Log(fi.LastWriteTime.ToString());
		}

		/// <summary>
		/// Check responsible manager.
		/// </summary>
		/// <param name="manager">Manager</param>
		/// <returns>True, if responsible.</returns>
		public override bool IsResponsible(Manager manager)
		{
			// Only managers whose Type is Kvm are routed to this provider; every factory method
			// below can assume this.
			return manager.Type == ManagerType.Kvm;
		}

		/// <summary>
		/// Check machine is KVM VMServer.
		/// </summary>
		/// <param name="machine">Machine</param>
		/// <returns>True, if machine is KVM VMServer.</returns>
		protected bool IsKvmHost(Machine machine)
		{
			// OK, if entity is KVM VMServer.
			if ((machine.Type & KvmOperation.KvmVMServerType) == KvmOperation.KvmVMServerType)
			{
				// The caller lookup is diagnostic only, so any failure is swallowed and the method
				// still returns true.
				try
				{
					// Frame 1 is the method that called IsKvmHost, for example GetPowerStatus or
					// Startup.
					StackFrame stackFrame = new StackFrame(1);
					string methodName = stackFrame.GetMethod().Name;
					// Debug.Print is conditional on DEBUG, but the StackFrame above is still built
					// in every build.
					Debug.Print("called from {0} to {1}", methodName, machine.Name);
				}
				catch (ThreadAbortException)
				{
					// ThreadAbortException is rethrown explicitly so the catch-all below does not
					// appear to absorb an abort; the runtime would re-raise it at the end of the
					// handler anyway.
					throw;
				}
				catch
				{
					// Ignore error.
				}
				// Reached even when the caller lookup failed, so logging problems never change the
				// host/guest decision.
				return true;
			}
			else
			{
				// NG, method can not be used
				return false;
			}
		}

		// Registry value name read by IsFailoverEnabled; renaming it silently falls back to the
		// default.
		private const string KEY_ENABLE_FAILOVER = "EnableFailover";
		// Failover stays enabled when the registry value is absent or unreadable as a bool, as far
		// as GetRegistryBool applies its default.
		private bool defaultEnableFailover = true;
		/// <summary>
		/// If KVM VMServer is enabled to failover, returns true.
		/// </summary>
		/// <returns>TRUE(If enable to failover)</returns>
		protected bool IsFailoverEnabled()
		{
			// Read on every call rather than cached, so a registry change takes effect for the
			// next FailoverVM, DisableVMServer or RecoverVMServer request without restart.
			return KvmOperation.GetRegistryBool(KEY_ENABLE_FAILOVER, this.defaultEnableFailover);
		}
		/// <summary>
		/// Get information that can be collected by the provider.
		/// </summary>
		/// <remarks>
		/// This result must be an OR combination of CollectTargetItems.
		/// Even CollectTargetItems, value not included in this property will not call Collect.
		/// CollectTargetItems, unspecified values <see cref="CollectTargetItems.None"/>.
		/// If not implemented, returns <see cref="CollectTargetItems.All"/>.
		/// </remarks>
		public CollectTargetMap CollectableInformation
		{
			get
			{
				// Delegates to KvmCollectOperation so the set of collectable items is defined in
				// one place; collect calls for items outside it are never made.
				return KvmCollectOperation.CollectableInformation;
			}
		}

		/// <summary>
		/// Create ICollectAll object.
		/// </summary>
		/// <returns>object of operation</returns>
		public virtual ICollectAll CollectAll()
		{
			return new CollectAll();
		}

		/// <summary>
		/// Create CollectManager object.
		/// </summary>
		/// <param name="manager">Manager</param>
		/// <returns>object of operation</returns>
		public ICollectManager CollectManager(Manager manager)
		{
			return new CollectManager(manager);
		}

		/// <summary>
		/// Create ICollectGroup object.
		/// </summary>
		/// <param name="manager">Manager</param>
		/// <param name="physicalGroup">PhysicalGroup</param>
		/// <returns>object of operation</returns>
		public ICollectGroup CollectGroup(Manager manager, PhysicalGroup physicalGroup)
		{
			return new CollectGroup(manager, physicalGroup);
		}

		/// <summary>
		/// Create IRefreshAll object.
		/// </summary>
		/// <returns>object of operation</returns>
		public virtual IRefreshAll RefreshAll()
		{
			return new RefreshAll();
		}

		/// <summary>
		/// Create IRefreshMachine object.
		/// </summary>
		/// <param name="machine">Machine</param>
		/// <param name="collectTargetRequest">Collect target</param>
		/// <param name="reserveMachineRequest">Reserve machine flg</param>
		/// <returns>object of operation</returns>
		public IRefreshMachine RefreshMachine(Machine machine, CollectTargetMap collectTargetRequest, bool reserveMachineRequest)
		{
			return new RefreshMachine(machine, collectTargetRequest, reserveMachineRequest);
		}

		/// <summary>
		/// Create add manager operation.
		/// </summary>
		/// <param name="manager">registered manager object</param>
		/// <returns>returns object of operation</returns>
		public virtual IAddManager AddManager(Manager manager)
		{
			return new AddManager(manager);
		}

		/// <summary>
		/// Create remove manager operation.
		/// </summary>
		/// <param name="manager">unregistered manager object</param>
		/// <returns>returns object of operation</returns>
		public virtual IRemoveManager RemoveManager(Manager manager)
		{
			return new RemoveManager(manager);
		}

		/// <summary>
		/// Create AddVMServer Operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="vmServerManager">VMServer manager.</param>
		/// <param name="vmServerMachine">VMServer machine.</param>
		/// <param name="datacenter">Datacenter</param>
		/// <returns>AddVMServer Operation</returns>
		public IAddVMServer AddVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter)
		{
			return new AddVMServer(manager, vmServerManager, vmServerMachine, datacenter);
		}

		/// <summary>
		/// Create RemoveVMServer Operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="vmServerManager">VMServer manager.</param>
		/// <param name="vmServerMachine">VMServer machine.</param>
		/// <returns>RemoveVMServer Operation</returns>
		public IRemoveVMServer RemoveVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine)
		{
			return new RemoveVMServer(manager, vmServerManager, vmServerMachine);
		}

		/// <summary>
		/// Create IMoveVMServer Operation.
		/// </summary>
		/// <param name="manager">Management server.</param>
		/// <param name="vmServerManager">VMServer manager.</param>
		/// <param name="vmServerMachine">VMServer machine.</param>
		/// <param name="datacenter">Datacenter</param>
		/// <returns>IMoveVMServer Operation</returns>
		public IMoveVMServer MoveVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter)
		{
			return new MoveVMServer(manager, vmServerManager, vmServerMachine, datacenter);
		}

		/// <summary>
		/// Create CreateDatacenter Operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="datacenter">Datacenter</param>
		/// <returns>CreateDatacenter Operation</returns>
		public ICreateDatacenter CreateDatacenter(Manager manager, PhysicalGroup datacenter)
		{
			return new CreateDatacenter(manager, datacenter);
		}

		/// <summary>
		/// Create DeleteDatacenter Operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="datacenter">Datacenter</param>
		/// <returns>DeleteDatacenter Operation</returns>
		public IDeleteDatacenter DeleteDatacenter(Manager manager, PhysicalGroup datacenter)
		{
			return new DeleteDatacenter(manager, datacenter);
		}

		/// <summary>
		/// Create Modify Datacenter Operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="datacenter">Datacenter</param>
		/// <returns>ModifyDatacenter Operation</returns>
		public IModifyDatacenter ModifyDatacenter(Manager manager, PhysicalGroup datacenter)
		{
			return new ModifyDatacenter(manager, datacenter);
		}

		/// <summary>
		/// Create GetOperatingSystemStatus Operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="machine">Target machine</param>
		/// <returns>GetOperatingSystemStatus Operation</returns>
		public IGetOperatingSystemStatus GetOperatingSystemStatus(Manager manager, Machine machine)
		{
			return new GetOperatingSystemStatus(manager, machine);
		}

		/// <summary>
		/// Create GetPowerStatus Operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="machine">Target machine</param>
		/// <returns>GetPowerStatus Operation</returns>
		public IGetPowerStatus GetPowerStatus(Manager manager, Machine machine)
		{
			// Returning null tells the platform this provider offers no power-status operation for
			// a KVM VMServer host; only guests get one.
			if (IsKvmHost(machine)) return null;

			return new GetPowerStatus(manager, machine);
		}

		/// <summary>
		/// Create GetMachineStatus Operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="scope">Range of information to get</param>
		/// <param name="machines">Machines</param>
		/// <returns>GetMachinesStatus Operation</returns>
		public IGetMachineStatus GetMachineStatus(Manager manager, MachineStatusScope scope, ICollection<Machine> machines)
		{
			return new GetMachineStatus(manager, scope, machines);
		}

		/// <summary>
		/// Create GetMachineSummary operation.
		/// </summary>
		/// <param name="manager">Manager</param>
		/// <param name="machines">Machines</param>
		/// <param name="scope">Machine summary scope</param>
		/// <returns>GetMachineSummary operation</returns>
		public IGetMachineSummary GetMachineSummary(Manager manager, ICollection<Machine> machines, MachineSummaryScope scope)
		{
			return new GetMachineSummary(manager, machines, scope);
		}

		/// <summary>
		/// Create Shutdown Operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="machine">Target machine</param>
		/// <returns>Shutdown Operation</returns>
		public IShutdown Shutdown(Manager manager, Machine machine)
		{
			// Unlike the power operations, Shutdown has no host check, so it is also created for a
			// KVM VMServer.
			return new Shutdown(manager, machine);
		}

		/// <summary>
		/// Create SafeShutdown Operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="machine">Target machine</param>
		/// <returns>SafeShutdown Operation</returns>
		public IShutdown SafeShutdown(Manager manager, Machine machine)
		{
			// Same class as Shutdown; the third argument true selects the safe variant, and it
			// also has no host check.
			return new Shutdown(manager, machine, true);
		}

		/// <summary>
		/// Create Startup Operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="machine">Target machine</param>
		/// <returns>Startup Operation</returns>
		public IStartup Startup(Manager manager, Machine machine)
		{
			// Hosts are excluded; startup is only offered for guests.
			if (IsKvmHost(machine)) return null;

			return new Startup(manager, machine);
		}

		/// <summary>
		/// Create Suspend Operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="machine">Target machine</param>
		/// <returns>Suspend Operation</returns>
		public ISuspend Suspend(Manager manager, Machine machine)
		{
			// Hosts are excluded; suspend is only offered for guests.
			if (IsKvmHost(machine)) return null;

			return new Suspend(manager, machine);
		}

		/// <summary>
		/// Create PowerOff Operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="machine">Target machine</param>
		/// <returns>PowerOff Operation</returns>
		public IPowerOff PowerOff(Manager manager, Machine machine)
		{
			// Hosts are excluded; power off is only offered for guests.
			if (IsKvmHost(machine)) return null;

			return new PowerOff(manager, machine);
		}

		/// <summary>
		/// Create PowerOn Operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="machine">Target machine</param>
		/// <returns>IPowerOn Operation</returns>
		public IPowerOn PowerOn(Manager manager, Machine machine)
		{
			// Hosts are excluded; power on is only offered for guests.
			if (IsKvmHost(machine)) return null;

			return new PowerOn(manager, machine);
		}

		/// <summary>
		/// Create Reset Operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="machine">Target machine</param>
		/// <returns>Reset Operation</returns>
		public IReset Reset(Manager manager, Machine machine)
		{
			// Hosts are excluded; reset is only offered for guests.
			if (IsKvmHost(machine)) return null;

			return new Reset(manager, machine);
		}

		/// <summary>
		/// Create DumpRequest Operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="machine">Target machine</param>
		/// <returns>DumpRequest Operation</returns>
		public IDumpRequest DumpRequest(Manager manager, Machine machine)
		{
			// Hosts are excluded; dump requests are only offered for guests.
			if (IsKvmHost(machine)) return null;

			return new DumpRequest(manager, machine);
		}

		/// <summary>
		/// Create ModifyVM Operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="vm">Virtual machine</param>
		/// <param name="machineProfile">Machine profile</param>
		/// <returns>ModifyVM Operation</returns>
		public IModifyVM ModifyVM(Manager manager, Machine vm, MachineProfile machineProfile)
		{
			return new ModifyVM(manager, vm, machineProfile);
		}

		/// <summary>
		/// Create IMigrateVM.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="vm">Virtual machine</param>
		/// <param name="vmServerManager">VMServer manager</param>
		/// <param name="vmServerMachine">VMServer</param>
		/// <param name="withSuspend">Suspend is required.</param>
		/// <returns>IMigrateVM instance.</returns>
		public IMigrateVM MigrateVM(Manager manager, Machine vm, Manager vmServerManager, Machine vmServerMachine, bool withSuspend)
		{
			return new MigrateVM(manager, vm, vmServerManager, vmServerMachine, withSuspend);
		}

		/// <summary>
		/// Create IFailoverVM.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="vm">Virtual machine</param>
		/// <param name="vmServerManager">VMServer manager</param>
		/// <param name="vmServerMachine">VMServer</param>
		/// <returns>IFailoverVM instance.</returns>
		public IFailoverVM FailoverVM(Manager manager, Machine vm, Manager vmServerManager, Machine vmServerMachine)
		{
			// With failover disabled in the registry, null signals that VM failover is unsupported
			// rather than failing later.
			if (this.IsFailoverEnabled() == false) return null;
			return new FailoverVM(manager, vm, vmServerManager, vmServerMachine);
		}

		/// <summary>
		/// Create CreateTemplate operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="template">Scenario/template</param>
		/// <param name="customProfile">Custom setting information</param>
		/// <param name="sourceVM">Source VM</param>
		/// <param name="vmServerManager">VMServer manager</param>
		/// <param name="vmServerMachine">VMServer</param>
		/// <param name="datastore">Partition</param>
		/// <returns>CreateTemplate operation</returns>
		public ICreateTemplate CreateTemplate(Manager manager, Scenario template, CustomProfile customProfile, Machine sourceVM, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			// No check is made here on sourceVM or the host; the operation receives all arguments
			// as given.
			return new CreateTemplate(manager, template, customProfile, sourceVM, vmServerManager, vmServerMachine, datastore);
		}

		/// <summary>
		/// Create CreateReplicaVM operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="vm">Virtual machine</param>
		/// <param name="masterVM">Master VM</param>
		/// <param name="snapshot">Snapshot of replica</param>
		/// <param name="vmServerManager">VMServer Manager</param>
		/// <param name="vmServerMachine">VMServer Machine</param>
		/// <param name="datastore">Partition</param>
		/// <returns>Replica VM creation operation</returns>
		public ICreateReplicaVM CreateReplicaVM(Manager manager, Machine vm, Machine masterVM,
			Snapshot snapshot, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			return new CreateReplicaVM(manager, vm, masterVM, snapshot, vmServerManager, vmServerMachine, datastore);
		}

		/// <summary>
		/// Create CopyVM operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="vm">Virtual machine</param>
		/// <param name="sourceVM">Source VM</param>
		/// <param name="vmServerManager">VMServer manager</param>
		/// <param name="vmServerMachine">VMServer</param>
		/// <param name="datastore">Partition</param>
		/// <param name="isReplica">Is replica</param>
		/// <returns>CopyVM operation</returns>
		public ICopyVM CopyVM(Manager manager, Machine vm, Machine sourceVM,
			Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore, bool isReplica)
		{
			return new CopyVM(manager, vm, sourceVM, vmServerManager, vmServerMachine, datastore, isReplica);
		}

		/// <summary>
		/// Create ReconstructVM operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="vm">Target Virtual machine</param>
		/// <param name="replicaVM">VM which created for replica.</param>
		/// <param name="customProfile">Custom setting information</param>
		/// <param name="machineProfile">Machine profile</param>
		/// <param name="template">Scenario/template</param>
		/// <returns>ReconstructVM operation</returns>
		public IReconstructVM ReconstructVM(Manager manager, Machine vm, Machine replicaVM,
			CustomProfile customProfile, MachineProfile machineProfile, Scenario template)
		{
			return new ReconstructVM(manager, vm, replicaVM, customProfile, machineProfile, template);
		}

		/// <summary>
		/// Create CreateEmptyVM operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="vm">Virtual machine</param>
		/// <param name="machineProfile">Machine setting information</param>
		/// <param name="osNameInfo">OS Name Information</param>
		/// <param name="vmServerManager">VMServer manager</param>
		/// <param name="vmServerMachine">VMServer</param>
		/// <param name="datastore">Partition</param>
		/// <returns>CreateEmptyVM operation</returns>
		public ICreateEmptyVM CreateEmptyVM(Manager manager, Machine vm, MachineProfile machineProfile, OsNameInformation osNameInfo, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			return new CreateEmptyVM(manager, vm, machineProfile, osNameInfo, vmServerManager, vmServerMachine, datastore);
		}

		/// <summary>
		/// Create FullCloneVM operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="vm">Virtual machine</param>
		/// <param name="template">Scenario/template</param>
		/// <param name="sourceVM">Source VM</param>
		/// <param name="customProfile">Custom setting information</param>
		/// <param name="machineProfile">Machine setting information</param>
		/// <param name="vmServerManager">VMServer manager</param>
		/// <param name="vmServerMachine">VMServer</param>
		/// <param name="datastore">Partition</param>
		/// <returns>FullCloneVM operation</returns>
		public IFullCloneVM FullCloneVM(Manager manager, Machine vm, Scenario template, Machine sourceVM,
			CustomProfile customProfile, MachineProfile machineProfile,
			Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			// A full clone is implemented by DiskClone; customProfile is passed on, unlike the
			// linked clone.
			return new DiskClone(manager, vm, template, sourceVM, customProfile, machineProfile, vmServerManager, vmServerMachine, datastore);
		}

		/// <summary>
		/// Create LinkedCloneVM operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="vm">Virtual machine</param>
		/// <param name="template">Scenario/template</param>
		/// <param name="sourceVM">Source VM</param>
		/// <param name="machineProfile">Machine setting information</param>
		/// <param name="vmServerManager">VMServer manager</param>
		/// <param name="vmServerMachine">VMServer</param>
		/// <param name="datastore">Partition</param>
		/// <returns>LinkedCloneVM operation</returns>
		public ILinkedCloneVM LinkedCloneVM(Manager manager, Machine vm, Scenario template, Machine sourceVM, MachineProfile machineProfile,
			Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			// A linked clone is implemented by DifferentialClone, which takes no customProfile.
			return new DifferentialClone(manager, vm, template, sourceVM, machineProfile, vmServerManager, vmServerMachine, datastore);
		}

		/// <summary>
		/// Create InitialStartupVM operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="vm">Virtual machine</param>
		/// <param name="customProfile">Custom setting information</param>
		/// <returns>InitialStartupVM operation</returns>
		public IInitialStartupVM InitialStartupVM(Manager manager, Machine vm, CustomProfile customProfile)
		{
			return new InitialStartupVM(manager, vm, customProfile);
		}

		/// <summary>
		/// Create DeleteVM operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="vm">Virtual machine</param>
		/// <param name="deleteVirtualDisk">If true, virtual disk will be deleted.</param>
		/// <returns>DeleteVM operation</returns>
		public IDeleteVM DeleteVM(Manager manager, Machine vm, bool deleteVirtualDisk)
		{
			// The fourth argument false marks a normal delete; ForceDeleteVM uses the same class
			// with true.
			return new DeleteVM(manager, vm, deleteVirtualDisk, false);
		}
		/// <summary>
		/// Create ForceDeleteVM operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="vm">Virtual machine</param>
		/// <param name="deleteVirtualDisk">If true, virtual disk will be deleted.</param>
		/// <returns>ForceDelete operation</returns>
		public IDeleteVM ForceDeleteVM(Manager manager, Machine vm, bool deleteVirtualDisk)
		{
			// Same class as DeleteVM; true selects forced deletion, and deleteVirtualDisk is
			// passed unchanged.
			return new DeleteVM(manager, vm, deleteVirtualDisk, true);
		}

		/// <summary>
		/// Create GetConsoleInfo operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="machine">Virtual machine</param>
		/// <returns>GetConsoleInfo operation</returns>
		public IGetConsoleInfo GetConsoleInfo(Manager manager, Machine machine)
		{
			// Hosts are excluded; console information is only offered for guests.
			if (IsKvmHost(machine)) return null;

			return new GetConsoleInfo(manager, machine);
		}

		/// <summary>
		/// Create GetConsoleThumbnailImage operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="machine">Virtual machine</param>
		/// <param name="width">Width</param>
		/// <param name="height">Height</param>
		/// <param name="imageFormat">ImageFormat enumeration value</param>
		/// <returns>GetConsoleThumbnail operation</returns>
		public IGetConsoleThumbnailImage GetConsoleThumbnailImage(Manager manager, Machine machine, int width, int height, ImageFormat imageFormat)
		{
			// Hosts are excluded; width, height and format are passed on without validation.
			if (IsKvmHost(machine)) return null;

			return new GetConsoleThumbnailImage(manager, machine, width, height, imageFormat);
		}

		/// <summary>
		/// Create DeleteTemplate operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="template">Scenario/template</param>
		/// <returns>DeleteTemplate operation</returns>
		public IDeleteTemplate DeleteTemplate(Manager manager, Scenario template)
		{
			// Templates are deleted through the VM scenario operation, since a template is
			// modelled as a Scenario.
			return new DeleteVMScenario(manager, template);
		}

		/// <summary>
		/// Create ModifyTemplate operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="template">Scenario/template</param>
		/// <returns>ModifyTemplate operation</returns>
		public IModifyTemplate ModifyTemplate(Manager manager, Scenario template)
		{
			// Templates are modified through the VM scenario operation, since a template is
			// modelled as a Scenario.
			return new ModifyVMScenario(manager, template);
		}

		/// <summary>
		/// Create GetSnapshots operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="machine">Virtual machine</param>
		/// <returns>GetSnapshots operation</returns>
		public IGetSnapshots GetSnapshots(Manager manager, Machine machine)
		{
			return new GetSnapshots(manager, machine);
		}

		/// <summary>
		/// Create CreateSnapshot operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="machine">Virtual machine</param>
		/// <param name="snapshot">Snapshot</param>
		/// <returns>CreateSnapshot operation</returns>
		public ICreateSnapshot CreateSnapshot(Manager manager, Machine machine, Snapshot snapshot)
		{
			return new CreateSnapshot(manager, machine, snapshot);
		}

		/// <summary>
		/// Create IAliveMonitoringMachines object.
		/// </summary>
		/// <param name="machines">Machines</param>
		/// <param name="targetType">Target type enumeration value</param>
		/// <returns>IAliveMonitoringMachines object</returns>
		public IAliveMonitoringMachines AliveMonitoringMachines(Machine[] machines, AliveMonitoringTargetType targetType)
		{
			// Only requests whose targetType includes the VMServer flag are served; other flags
			// may be set alongside it.
			if ((targetType & AliveMonitoringTargetType.VMServer) != AliveMonitoringTargetType.VMServer) return null;

			List<Machine> list = new List<Machine>();
			// A null machines array throws here; null entries in the array throw on m.Type.
			foreach (Machine m in machines)
			{
				// Same all-bits test as IsKvmHost, so only KVM VMServer hosts are monitored and
				// guests are dropped.
				if ((m.Type & KvmOperation.KvmVMServerType) == KvmOperation.KvmVMServerType)
				{
					list.Add(m);
				}
			}
			// Null rather than an operation with an empty list when no KVM host is among the
			// machines.
			if (list.Count == 0) return null;

			// targetType is passed unchanged, including any flags besides VMServer.
			return new AliveMonitoringMachines(list.ToArray(), targetType);
		}

		/// <summary>
		/// Create IConfigureNetwork object.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="machine">Virtual machine</param>
		/// <param name="networkDevice">Data related to Network Device</param>
		/// <param name="datacenter">Datacenter</param>
		/// <param name="networkProfiles">Net work profiles</param>
		/// <returns>IConfigureNetwork object</returns>
		public IConfigureNetwork ConfigureNetwork(Manager manager, Machine machine, NetworkDevice networkDevice, PhysicalGroup datacenter, IList<NetworkProfile> networkProfiles)
		{
			// Only physical network devices on a KVM VMServer are handled
			if (networkDevice != null && networkDevice.Type != NetworkDeviceType.Physical) return null;
			// A null networkDevice passes the check above, but a null or non-host machine ends
			// here.
			if (machine == null || !(this.IsKvmHost(machine))) return null;

			// The VMServer manager is looked up from the host machine; without one there is
			// nothing to configure, so null is returned.
			Manager vmServerManager = DaoUtility.GetHostManagerByHost(machine);
			if (vmServerManager == null) return null;

			return new ConfigureNetwork(manager, vmServerManager, machine, networkDevice, datacenter, networkProfiles);
		}

		/// <summary>
		/// Create IGetDatastoreInfo object.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="vmServerManager">Manager model object which managed by KVM, and VMServer capabilities.</param>
		/// <param name="vmServerMachine">Machine model object which assiciate with <paramref name="vmServerManager"/>.</param>
		/// <returns>IGetDatastoreInfo object</returns>
		public IGetDatastoreInfo GetDatastoreInfo(Manager manager, Manager vmServerManager, Machine vmServerMachine)
		{
			// The false flag and the operation name string distinguish this use of
			// GetDatastoreInfo from other callers of the same class.
			return new GetDatastoreInfo(manager, vmServerManager, vmServerMachine, false, "GetDatastoreInfos");
		}

		/// <summary>
		/// Create ICreateDatastore object.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="vmServerManager">Manager model object which managed by KVM, and VMServer capabilities.</param>
		/// <param name="vmServerMachine">Machine model object which assiciate with <paramref name="vmServerManager"/>.</param>
		/// <param name="datastoreInfo">Datastore to register.</param>
		/// <param name="properties">A CustomProperty array that holds the data to be set.</param>
		/// <returns>ICreateDatastore object</returns>
		public ICreateDatastore CreateDatastore(Manager manager, Manager vmServerManager, Machine vmServerMachine, StorageProfile datastoreInfo, CustomProperty[] properties)
		{
			return new CreateDatastore(manager, vmServerManager, vmServerMachine, datastoreInfo);
		}

		/// <summary>
		/// Create IDeleteDatastore object.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="vmServerManager">Manager model object which managed by KVM, and VMServer capabilities.</param>
		/// <param name="vmServerMachine">Machine model object which assiciate with <paramref name="vmServerManager"/>.</param>
		/// <param name="datastore">Datastore to Unegister.</param>
		/// <returns>IDeleteDatastore object</returns>
		public IDeleteDatastore DeleteDatastore(Manager manager, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			return new DeleteDatastore(manager, vmServerManager, vmServerMachine, datastore);
		}

		/// <summary>
		/// Create IGetDatastoreFiles object.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="vmServer">Manager model object which managed by KVM, and VMServer capabilities.</param>
		/// <param name="datastore">Target datastore for get file list.</param>
		/// <param name="folderPath">Folder name which relative from datastore root.</param>
		/// <returns>IGetDatastoreFiles object</returns>
		public IGetDatastoreFiles GetDatastoreFiles(Manager manager, Manager vmServer, DiskPartition datastore, string folderPath)
		{
			// folderPath is relative to the datastore root and is passed on without checks.
			return new GetDatastoreFiles(manager, vmServer, datastore, folderPath);
		}

		/// <summary>
		/// Create IDeleteDatastoreFile object.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="vmServer">Manager model object which managed by KVM, and VMServer capabilities.</param>
		/// <param name="datastore">Target datastore for get file list.</param>
		/// <param name="folderPath">Folder name which relative from datastore root.</param>
		/// <param name="file">Target file.</param>
		/// <returns>IDeleteDatastoreFile object</returns>
		public IDeleteDatastoreFile DeleteDatastoreFile(Manager manager, Manager vmServer, DiskPartition datastore, string folderPath, DatastoreFile file)
		{
			// folderPath is relative to the datastore root; the file and path are passed on
			// without checks.
			return new DeleteDatastoreFile(manager, vmServer, datastore, folderPath, file);
		}

		/// <summary>
		/// Create IInvestigateMachine object.
		/// </summary>
		/// <param name="manager">Manager instance of this provider</param>
		/// <param name="machine">Machine driven by this provider</param>
		/// <param name="targetType">Investigate target enumeration value.</param>
		/// <param name="investigateParam">Parameters for investigate</param>
		/// <returns>IInvestigateMachine implementation</returns>
		public IInvestigateMachine InvestigateMachine(Manager manager, Machine machine, InvestigateTargetType targetType, params object[] investigateParam)
		{
			// Logged before any check, so every request is traced, including ones that return
			// null.
			Logger.TraceAll.Log("target type:{0}", targetType);
			// Only KVM VMServer hosts are investigated; guests get null.
			if (!IsKvmHost(machine)) return null;
			// At least one of the three power-desired flags must be set, for example
			// PowerDesiredToReset alone qualifies; any other combination returns null.
			if ((targetType & (InvestigateTargetType.PowerDesiredToReset | InvestigateTargetType.PowerDesiredToPowerOff | InvestigateTargetType.PowerDesiredToPowerOn)) == InvestigateTargetType.None) return null;

			return new InvestigateVMServer(manager, machine, targetType);
		}

		/// <summary>
		/// Create DisableVMServer operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="vmServerManager">VMServer manager</param>
		/// <param name="vmServerMachine">VMServer</param>
		/// <returns>DisableVMServer operation</returns>
		public IDisableVMServer DisableVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine)
		{
			// Disabling a VMServer belongs to failover, so it is unavailable when failover is
			// turned off in the registry.
			if (this.IsFailoverEnabled() == false) return null;
			return new DisableVMServer(manager, vmServerManager, vmServerMachine);
		}

		/// <summary>
		/// Create RecoverVMServer operation.
		/// </summary>
		/// <param name="manager">Management server</param>
		/// <param name="vmServerManager">VMServer manager</param>
		/// <param name="vmServerMachine">VMServer</param>
		/// <returns>RecoverVMServer operation</returns>
		public IRecoverVMServer RecoverVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine)
		{
			// Recovery is also tied to the failover setting, so with failover off a disabled
			// server cannot be recovered through this provider.
			if (this.IsFailoverEnabled() == false) return null;
			return new RecoverVMServer(manager, vmServerManager, vmServerMachine);
		}
	}
}

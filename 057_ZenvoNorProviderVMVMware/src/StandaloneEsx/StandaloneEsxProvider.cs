/*
 * Acts as the plug-in provider for stand-alone ESX hosts: the host framework calls IsResponsible
 * to check that a manager is of StandaloneEsx type, then calls one of the factory methods to get
 * an operation object. Each factory method returns null when the request does not apply to the
 * given machine, datastore or scenario. Most machine-level methods first resolve the virtual
 * machine's host manager through GetVMServerManager, which reads the configuration database inside
 * its own transaction. Host-level methods usually pass the caller's managers straight through. A
 * few methods choose between two implementations by reading registry values on every call, so
 * changing those values takes effect without reloading. Unload closes every connection before the
 * base class unloads.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.VMware;
using ZenvoNor.Provider.VM.VMware.StandaloneEsx;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
	/// <summary>
	/// Registered as a module that needs the VM option license. A null return from any factory
	/// method below means this provider does not handle that request.
	/// </summary>
	[Module("StandaloneEsxProvider", RequiredLicenses = OptionLicenses.VM)]
	public class StandaloneEsxProvider : ProviderBase
	,	IAddManagerFactory
	,	IRemoveManagerFactory
	,	IModifyManagerFactory
	,	ICollectAllFactory
	,	IRefreshAllFactory
	,	ICollectManagerFactory
	,	ICollectGroupFactory
	,	IRefreshMachineFactory
	,	ICollectOperationFactory
	,	IPowerOnFactory
	,	IPowerOffFactory
	,	IResetFactory
	,	IStartupFactory
	,	IShutdownFactory
	,	ISafeShutdownFactory
	,	IRebootFactory
	,	ISuspendFactory
	,	IGetPowerStatusFactory
	,	IGetOperatingSystemStatusFactory
	,	IGetMachineStatusFactory
	,	IGetMachineSummaryFactory
	,	IAddVMServerFactory
	,	IRemoveVMServerFactory
	,	IMoveVMServerFactory
	,	ICreateDatacenterFactory
	,	IDeleteDatacenterFactory
	,	IModifyDatacenterFactory
	,	IGetConsoleInfoFactory
	,	IDeleteVMFactory
	,	IForceDeleteVMFactory
	,	IModifyVMFactory
	,	ICreateTemplateFactory
	,	IDeleteTemplateFactory
	,	IModifyTemplateFactory
	,	ICloneEmptyVMFactory
	,	ILinkedCloneVMFactory
	,	IFullCloneVMFactory
	,	IInitialStartupVMFactory
	,	IMigrateVMFactory
	,	IMoveVMFactory
	,	IFailoverVMFactory
	,	IDisableVMServerFactory
	,	IRecoverVMServerFactory
	,	IQuickStartupFactory
	,	IQuickRebootFactory
	,	IRebootRequestFactory
	,	IResetRequestFactory
	,	IInvestigateMachineFactory
	,	IRevertVMFactory
	,	ICreateSnapshotFactory
	,	IDeleteSnapshotFactory
	,	IGetSnapshotsFactory
	,	IDeleteAllSnapshotsFactory
	,	IModifySnapshotFactory
	,	IReconstructVMFactory
	,	ICopyVMFactory
	,	ICreateReplicaVMFactory
	,	IGetConsoleThumbnailImageFactory
	,	IGetDatastoreFilesFactory
	,	IDeleteDatastoreFileFactory
	,	IWaitForHostAgentFactory
	,	IConfigureNetworkFactory
	,	IGetDatastoreInfoFactory
	,	ICreateDatastoreFactory
	,	IDeleteDatastoreFactory
	,	IScanDatastoreFactory
	,	ICreateEmptyVMFactory
	,	IInitializeVMServerFactory
	,	IGetVirtualMachineFormatFactory
	,	IImportVMFactory
	,	IExportVMFactory
	,	IMountDatastoreFactory
	,	IUnmountDatastoreFactory
	,	IDumpRequestFactory
	,	IRunScenarioFactory
	,	IGetProtocolsFactory
	,	ICheckProtocolFactory
	,	IOperationFactory
	{
		// Combines four bit flags (0x01|0x02|0x20|0x40, numerically 0x63) into the set of data
		// this provider can collect. RefreshMachine hands this set to both collector classes
		// together with the caller's requested targets.
		public CollectTargetMap CollectableInformation { get { return (CollectTargetMap)(0x01 | 0x02 | 0x20 | 0x40); } }

		// Only managers whose type is StandaloneEsx are claimed. Managers of any other type are
		// left to other providers.
		public override bool IsResponsible(Manager manager)
		{
			return manager.Type == ManagerType.StandaloneEsx;
		}

		public override bool Load()
		{
			VMwareLogger.Trace1.Log("called");
			return base.Load();
		}

		// Drops all open connections before the base unload runs. The result of the base unload is
		// returned unchanged.
		public override bool Unload()
		{
			VMwareLogger.Trace1.Log("called");
			Connection.DisconnectAll();
			return base.Unload();
		}

		public IAddManager AddManager(Manager manager)
		{
			return new AddManager(manager);
		}

		public IRemoveManager RemoveManager(Manager manager)
		{
			return new RemoveManager(manager);
		}

		public IModifyManager ModifyManager(Manager manager, bool updatePassword)
		{
			return new ModifyManager(manager, updatePassword);
		}

		// The same collector class serves both full collection and refresh. The constructor flag
		// is false here and true in RefreshAll.
		public ICollectAll CollectAll()
		{
			return new CollectAll(false);
		}

		public IRefreshAll RefreshAll()
		{
			return new CollectAll(true);
		}

		public ICollectManager CollectManager(Manager manager)
		{
			return new CollectManager(manager);
		}

		public ICollectGroup CollectGroup(Manager manager, PhysicalGroup group)
		{
			return new CollectGroup(manager, group);
		}

		// Resolves the host manager first, so a machine with no linked manager gives null. The
		// virtual-machine test runs before the VM-server test, so a machine that passes both tests
		// is collected as a virtual machine. A machine that passes neither gets null.
		public IRefreshMachine RefreshMachine(Machine machine, CollectTargetMap collectTargetRequest, bool reserveMachineRequest)
		{
			Manager manager = GetVMServerManager(machine);
			if (manager == null)
				return null;

			if (DbUtil.IsVMwareVirtualMachine(machine))
				return new CollectVirtualMachine(manager, machine, collectTargetRequest, reserveMachineRequest, CollectableInformation);
			if (DbUtil.IsVMwareVMServer(machine))
				return new CollectHostMachine(manager, machine, collectTargetRequest, reserveMachineRequest, CollectableInformation);
			return null;
		}

		// Checks the machine type before the database lookup, so a non-VM machine is rejected
		// without opening a transaction. Reset, Startup, QuickStartup, QuickReboot, RebootRequest
		// and ResetRequest follow the same order.
		public IPowerOn PowerOn(Manager manager, Machine machine)
		{
			if (!DbUtil.IsVMwareVirtualMachine(machine))
				return null;

			Manager vmserverManager = GetVMServerManager(machine);
			if (vmserverManager == null)
				return null;

			return new PowerOn(vmserverManager, machine);
		}

		public IPowerOff PowerOff(Manager manager, Machine machine)
		{
			if (!DbUtil.IsVMwareVirtualMachine(machine))
				return null;

			Manager vmserverManager = GetVMServerManager(machine);
			if (vmserverManager == null)
				return null;

			return new PowerOff(vmserverManager, machine);
		}

		// The false argument marks a direct reset. ResetRequest builds the same class with true.
		public IReset Reset(Manager manager, Machine machine)
		{
			if (!DbUtil.IsVMwareVirtualMachine(machine))
				return null;

			Manager vmserverManager = GetVMServerManager(machine);
			if (vmserverManager == null)
				return null;

			return new Reset(vmserverManager, machine, false);
		}

		public IStartup Startup(Manager manager, Machine machine)
		{
			if (!DbUtil.IsVMwareVirtualMachine(machine))
				return null;

			Manager vmserverManager = GetVMServerManager(machine);
			if (vmserverManager == null)
				return null;

			return new Startup(vmserverManager, machine);
		}

		// Unlike PowerOn, this method has no machine-type test. Any machine with a resolvable
		// manager gets a Shutdown operation; Reboot behaves the same way.
		public IShutdown Shutdown(Manager manager, Machine machine)
		{
			Manager vmserverManager = GetVMServerManager(machine);
			if (vmserverManager == null)
				return null;

			return new Shutdown(vmserverManager, machine);
		}

		public IReboot Reboot(Manager manager, Machine machine)
		{
			Manager vmserverManager = GetVMServerManager(machine);
			if (vmserverManager == null)
				return null;

			return new Reboot(vmserverManager, machine);
		}

		// The test is inverted compared with PowerOn: only VM servers are refused. A machine that
		// is neither a VM server nor a VMware virtual machine still reaches the manager lookup.
		public ISuspend Suspend(Manager manager, Machine machine)
		{
			if (DbUtil.IsVMwareVMServer(machine))
				return null;

			Manager vmserverManager = GetVMServerManager(machine);
			if (vmserverManager == null)
				return null;

			return new Suspend(vmserverManager, machine);
		}

		// The manager lookup happens only inside the virtual-machine branch, so other machines
		// never open a transaction.
		public IGetPowerStatus GetPowerStatus(Manager manager, Machine machine)
		{
			if (DbUtil.IsVMwareVirtualMachine(machine))
			{
				Manager vmserverManager = GetVMServerManager(machine);
				if (vmserverManager == null)
					return null;

				return new GetPowerStatus(vmserverManager, machine);
			}
			else
			{
				return null;
			}
		}

		public IGetOperatingSystemStatus GetOperatingSystemStatus(Manager manager, Machine machine)
		{
			Manager vmserverManager = GetVMServerManager(machine);
			if (vmserverManager == null)
				return null;

			return new GetOperatingSystemStatus(vmserverManager, machine);
		}

		// Host and datacenter operations take the managers from the caller and do no database
		// lookup here.
		public IAddVMServer AddVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter)
		{
			return new AddVMServer(manager, vmServerManager, vmServerMachine, datacenter);
		}

		public IRemoveVMServer RemoveVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine)
		{
			return new RemoveVMServer(manager, vmServerManager, vmServerMachine);
		}

		public ICreateDatacenter CreateDatacenter(Manager manager, PhysicalGroup datacenter)
		{
			return new CreateDatacenter(manager, datacenter);
		}

		public IDeleteDatacenter DeleteDatacenter(Manager manager, PhysicalGroup datacenter)
		{
			return new DeleteDatacenter(manager, datacenter);
		}

		public IModifyDatacenter ModifyDatacenter(Manager manager, PhysicalGroup datacenter)
		{
			return new ModifyDatacenter(manager, datacenter);
		}

		public IGetConsoleInfo GetConsoleInfo(Manager manager, Machine machine)
		{
			Manager vmserverManager = GetVMServerManager(machine);
			if (vmserverManager == null)
				return null;

			if (DbUtil.IsVMwareVirtualMachine(machine))
				return new GetConsoleInfo(vmserverManager, machine);
			return null;
		}

		public IMoveVMServer MoveVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter)
		{
			return new MoveVMServer(manager, vmServerManager, vmServerMachine, datacenter);
		}

		// Reads the registry value "u2Experimental" on each call. A non-zero value selects
		// ExperimentalDeleteVM; zero selects DeleteVM. If the VM has no host manager the result is
		// null, which differs from ForceDeleteVM.
		public IDeleteVM DeleteVM(Manager manager, Machine vm, bool deleteVirtualDisk)
		{
			Manager vmserverManager = GetVMServerManager(vm);
			if (vmserverManager == null)
				return null;
			else
			{
				int val = RegistryUtility.TryGetDword("u2Experimental");
				if (val != 0)
					return new ExperimentalDeleteVM(vmserverManager, vm, deleteVirtualDisk);
				else
					return new DeleteVM(vmserverManager, vm, deleteVirtualDisk);
			}
		}

		public IModifyVM ModifyVM(Manager manager, Machine vm, MachineProfile machineProfile)
		{
			Manager vmserverManager = GetVMServerManager(vm);
			if (vmserverManager == null)
				return null;
			return new ModifyVM(vmserverManager, vm, machineProfile);
		}

		// Tries a direct Find for the machine first. If that returns null, it walks every manager
		// linked to the machine and takes the first one of type VirtualMachine, in enumeration
		// order. It returns null when neither search finds a manager. Any exception is rethrown
		// wrapped in CmdbOperationException, and the using block disposes the transaction on both
		// paths.
		private Manager GetVMServerManager(Machine machine)
		{
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					ConfigurationManagement.Dao.Manager dao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();
					Manager ret = dao.Find(machine);
					if (ret == null)
					{
						foreach (Manager r in dao.Enumerate(machine))
						{
							if (r.Type != ManagerType.VirtualMachine)
								continue;
							ret = r;
							break;
						}
					}
					return ret;
				}
				catch (Exception exception)
				{
					throw new CmdbOperationException(exception);
				}
			}
		}

		// The mask test needs every bit of VMScenario to be set in the template type. A template
		// that has only some of those bits gets null. DeleteTemplate and ModifyTemplate apply the
		// same test.
		public ICreateTemplate CreateTemplate(Manager manager, Scenario template, CustomProfile customProfile, Machine sourceVM, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			if ((template.Type & ScenarioType.VMScenario) != ScenarioType.VMScenario)
				return null;
			return new CreateVMScenario(manager, template, customProfile, sourceVM, vmServerManager, vmServerMachine, datastore, TargetScope.Template);
		}

		public IDeleteTemplate DeleteTemplate(Manager manager, Scenario template)
		{
			if ((template.Type & ScenarioType.VMScenario) != ScenarioType.VMScenario)
				return null;
			return new DeleteVMScenario(manager, template);
		}

		public IModifyTemplate ModifyTemplate(Manager manager, Scenario template)
		{
			if ((template.Type & ScenarioType.VMScenario) != ScenarioType.VMScenario)
				return null;
			return new ModifyVMScenario(manager, template);
		}

		// No manager lookup or type test happens here. The caller's host manager, machine and
		// datastore go straight to the operation.
		public ICloneEmptyVM CloneEmptyVM(Manager manager, Machine vm, Scenario template, Machine sourceVM, MachineProfile machineProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			return new CloneEmptyVM(manager, vm, template, sourceVM, machineProfile, vmServerManager, vmServerMachine, datastore);
		}

		public IGetMachineStatus GetMachineStatus(Manager manager, MachineStatusScope scope, ICollection<Machine> machines)
		{
			return new GetMachineStatus(manager, scope, machines);
		}

		// The registry test is the opposite of DeleteVM's: a value of zero gives
		// DifferentialCloneVM and a non-zero value gives LinkedCloneVM.
		public ILinkedCloneVM LinkedCloneVM(Manager manager, Machine vm, Scenario template, Machine sourceVM, MachineProfile machineProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			int val = RegistryUtility.TryGetDword("u2Experimental");
			if (val == 0)
				return new DifferentialCloneVM(manager, vm, template, sourceVM, machineProfile, vmServerManager, vmServerMachine, datastore);
			else
				return new LinkedCloneVM(manager, vm, template, sourceVM, machineProfile, vmServerManager, vmServerMachine, datastore);
		}

		public IFullCloneVM FullCloneVM(Manager manager, Machine vm, Scenario template, Machine sourceVM, CustomProfile customProfile, MachineProfile machineProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			return new FullCloneVM(manager, vm, template, sourceVM, machineProfile, vmServerManager, vmServerMachine, datastore);
		}

		// The operation is built with the VM's resolved host manager, not with the manager passed
		// in.
		public IInitialStartupVM InitialStartupVM(Manager manager, Machine vm, CustomProfile customProfile)
		{
			Manager vmserverManager = GetVMServerManager(vm);
			if (vmserverManager == null)
				return null;
			return new InitialStartupVM(vmserverManager, vm, customProfile);
		}

		// Reuses the Shutdown class with a third argument of true. Plain Shutdown builds the same
		// class without that argument.
		public IShutdown SafeShutdown(Manager manager, Machine machine)
		{
			Manager vmserverManager = GetVMServerManager(machine);
			if (vmserverManager == null)
				return null;

			return new Shutdown(vmserverManager, machine, true);
		}

		// Migration and move take the target host and datastore from the caller. The VM's current
		// host is not looked up here.
		public IMigrateVM MigrateVM(Manager manager, Machine vm, Manager vmServerManager, Machine vmServerMachine, bool withSuspend)
		{
			return new MigrateVM(manager, vm, vmServerManager, vmServerMachine, withSuspend);
		}

		public IMoveVM MoveVM(Manager manager, Machine vm, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore, bool withShutdown, bool onlySystemDisk)
		{
			return new MoveVM(manager, vm, vmServerManager, vmServerMachine, datastore, withShutdown, onlySystemDisk);
		}

		// The VM's current host manager is looked up only to check its connection status. The
		// failover itself is built from the caller's target server arguments.
		public IFailoverVM FailoverVM(Manager manager, Machine vm, Manager vmServerManager, Machine vmServerMachine)
		{
			Manager vmserverManager = GetVMServerManager(vm);
			if (vmserverManager == null)
				return null;

			// Failover is not returned when the current host connection reports BadUserName; any
			// other connection status gives a failover.
			if (vmserverManager.ConnectionStatus == ConnectionStatus.BadUserName)
				return null;

			return new FailoverVM(manager, vm, vmServerManager, vmServerMachine);
		}

		public IDisableVMServer DisableVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine)
		{
			return new DisableVMServer(manager, vmServerManager, vmServerMachine);
		}

		public IRecoverVMServer RecoverVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine)
		{
			return new RecoverVMServer(manager, vmServerManager, vmServerMachine);
		}

		// Shares the Startup class with Startup and differs only by passing true.
		public IStartup QuickStartup(Manager manager, Machine machine)
		{
			if (!DbUtil.IsVMwareVirtualMachine(machine))
				return null;

			Manager vmserverManager = GetVMServerManager(machine);
			if (vmserverManager == null)
				return null;

			return new Startup(vmserverManager, machine, true);
		}

		// QuickReboot and RebootRequest build the same class. The flag is false here and true for
		// a reboot request.
		public IReboot QuickReboot(Manager manager, Machine machine)
		{
			if (!DbUtil.IsVMwareVirtualMachine(machine))
				return null;

			Manager vmserverManager = GetVMServerManager(machine);
			if (vmserverManager == null)
				return null;

			return new QuickReboot(vmserverManager, machine, false);
		}

		public IRebootRequest RebootRequest(Manager manager, Machine machine)
		{
			if (!DbUtil.IsVMwareVirtualMachine(machine))
				return null;

			Manager vmserverManager = GetVMServerManager(machine);
			if (vmserverManager == null)
				return null;

			return new QuickReboot(vmserverManager, machine, true);
		}

		public IResetRequest ResetRequest(Manager manager, Machine machine)
		{
			if (!DbUtil.IsVMwareVirtualMachine(machine))
				return null;

			Manager vmserverManager = GetVMServerManager(machine);
			if (vmserverManager == null)
				return null;

			return new Reset(vmserverManager, machine, true);
		}

		// Returns null unless targetType contains all four flags, or at least one of MgmtLAN,
		// ServiceLAN or BackupLAN. For example, Datastore alone is refused, while
		// MgmtLAN|Datastore passes. Only VM servers with a resolved manager then get an
		// investigation; every other machine gets null.
		public IInvestigateMachine InvestigateMachine(Manager manager, Machine machine, InvestigateTargetType targetType, params object[] investigateParam)
		{
			if ((targetType & (InvestigateTargetType.MgmtLAN | InvestigateTargetType.ServiceLAN | InvestigateTargetType.BackupLAN | InvestigateTargetType.Datastore)) != (InvestigateTargetType.MgmtLAN | InvestigateTargetType.ServiceLAN | InvestigateTargetType.BackupLAN | InvestigateTargetType.Datastore)
			 && (targetType & InvestigateTargetType.MgmtLAN) != InvestigateTargetType.MgmtLAN
			 && (targetType & InvestigateTargetType.ServiceLAN) != InvestigateTargetType.ServiceLAN
			 && (targetType & InvestigateTargetType.BackupLAN) != InvestigateTargetType.BackupLAN)
				return null;

			if (DbUtil.IsVMwareVMServer(machine))
			{
				Manager vmserverManager = GetVMServerManager(machine);
				if (vmserverManager == null)
					return null;
				return new InvestigateVMServer(manager, vmserverManager, machine, targetType);
			}

			return null;
		}

		// Snapshot operations look up the manager before the type test, so a non-VM machine still
		// costs one transaction before it is refused. CreateSnapshot, DeleteSnapshot,
		// GetSnapshots, DeleteAllSnapshots and ModifySnapshot use the same order.
		public IRevertVM RevertVM(Manager manager, Machine vm, Snapshot snapshot)
		{
			Manager vmserverManager = GetVMServerManager(vm);
			if (vmserverManager == null)
				return null;

			if (DbUtil.IsVMwareVirtualMachine(vm))
				return new RevertVM(vmserverManager, vm, snapshot);
			return null;
		}

		public ICreateSnapshot CreateSnapshot(Manager manager, Machine vm, Snapshot snapshot)
		{
			Manager vmserverManager = GetVMServerManager(vm);
			if (vmserverManager == null)
				return null;

			if (DbUtil.IsVMwareVirtualMachine(vm))
				return new CreateSnapshot(vmserverManager, vm, snapshot);
			return null;
		}

		public IDeleteSnapshot DeleteSnapshot(Manager manager, Machine vm, Snapshot snapshot)
		{
			Manager vmserverManager = GetVMServerManager(vm);
			if (vmserverManager == null)
				return null;

			if (DbUtil.IsVMwareVirtualMachine(vm))
				return new DeleteSnapshot(vmserverManager, vm, snapshot);
			return null;
		}

		public IGetSnapshots GetSnapshots(Manager manager, Machine vm)
		{
			Manager vmserverManager = GetVMServerManager(vm);
			if (vmserverManager == null)
				return null;

			if (DbUtil.IsVMwareVirtualMachine(vm))
				return new GetSnapshots(vmserverManager, vm);
			return null;
		}

		// Only a VMware virtual machine with a resolved host manager is reconstructed; every other
		// case gives null.
		public IReconstructVM ReconstructVM(Manager manager, Machine vm, Machine replicaVM, CustomProfile customProfile, MachineProfile machineProfile, Scenario template)
		{
			Manager vmserverManager = GetVMServerManager(vm);
			if (vmserverManager == null)
				return null;

			if (DbUtil.IsVMwareVirtualMachine(vm))
				return new ReconstructVM(vmserverManager, vmserverManager, vm, replicaVM, machineProfile, template);
			return null;
		}

		public ICreateReplicaVM CreateReplicaVM(Manager manager, Machine vm, Machine masterVM, Snapshot snapshot, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			return new CreateReplicaVM(manager, vm, masterVM, snapshot, vmServerManager, vmServerMachine, datastore);
		}

		// The isReplica flag alone picks the replica copy class. Both classes take the same
		// arguments.
		public ICopyVM CopyVM(Manager manager, Machine vm, Machine sourceVM, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore, bool isReplica)
		{
			if (isReplica)
				return new CopyReplicaVM(manager, vm, sourceVM, vmServerManager, vmServerMachine, datastore);
			
			return new CopyVM(manager, vm, sourceVM, vmServerManager, vmServerMachine, datastore);
		}

		public IDeleteAllSnapshots DeleteAllSnapshots(Manager manager, Machine vm)
		{
			Manager vmserverManager = GetVMServerManager(vm);
			if (vmserverManager == null)
				return null;

			if (DbUtil.IsVMwareVirtualMachine(vm))
				return new DeleteAllSnapshots(vmserverManager, vm);
			return null;
		}

		public IModifySnapshot ModifySnapshot(Manager manager, Machine vm, Snapshot snapshot, Snapshot newSnapshot)
		{
			Manager vmserverManager = GetVMServerManager(vm);
			if (vmserverManager == null)
				return null;

			if (DbUtil.IsVMwareVirtualMachine(vm))
				return new ModifySnapshot(vmserverManager, vm, snapshot, newSnapshot);
			return null;
		}

		// Only VMware virtual machines are handled. If no host manager can be found,
		// DeleteNoRelationVM is built with the caller's manager instead of returning null.
		// Otherwise the same "u2Experimental" switch as DeleteVM applies, with an extra true
		// argument that marks a forced delete.
		public IDeleteVM ForceDeleteVM(Manager manager, Machine vm, bool deleteVirtualDisk)
		{
			if (DbUtil.IsVMwareVirtualMachine(vm))
			{
				Manager vmserverManager = GetVMServerManager(vm);
				if (vmserverManager == null)
					return new DeleteNoRelationVM(manager, vm);
				else
				{
					int val = RegistryUtility.TryGetDword("u2Experimental");
					if (val != 0)
						return new ExperimentalDeleteVM(vmserverManager, vm, deleteVirtualDisk, true);
					else
						return new DeleteVM(vmserverManager, vm, deleteVirtualDisk, true);
				}
			}
			else
			{
				return null;
			}
		}

		// Both the caller's manager and the VM's host manager are passed to the thumbnail
		// operation.
		public IGetConsoleThumbnailImage GetConsoleThumbnailImage(Manager manager, Machine machine, Int32 width, Int32 height, ImageFormat imageFormat)
		{
			Manager vmserverManager = GetVMServerManager(machine);
			if (vmserverManager == null)
				return null;

			if (DbUtil.IsVMwareVirtualMachine(machine))
				return new GetConsoleThumbnailImage(manager, vmserverManager, machine, width, height, imageFormat);
			
			return null;
		}

		public IGetDatastoreFiles GetDatastoreFiles(Manager manager, Manager vmServer, DiskPartition datastore, String folderPath)
		{
			return new GetDatastoreFiles(manager, vmServer, datastore, folderPath);
		}

		// Routing depends on the file name. "disk.vmdk" goes to DeleteVirtualDiskFile.
		// "disk.VMDK", an empty name or a null file all go to DeleteDatastoreFile, because
		// EndsWith without a comparison argument is case-sensitive.
		public IDeleteDatastoreFile DeleteDatastoreFile(Manager manager, Manager vmServer, DiskPartition datastore, String folderPath, DatastoreFile file)
		{
			if (file == null || String.IsNullOrEmpty(file.Name) || !file.Name.EndsWith(".vmdk"))
				return new DeleteDatastoreFile(manager, vmServer, datastore, folderPath, file);

			return new DeleteVirtualDiskFile(manager, vmServer, datastore, folderPath, file);
		}

		// An empty or null machine collection returns null, so no summary operation is created for
		// nothing.
		public IGetMachineSummary GetMachineSummary(Manager manager, ICollection<Machine> machines, MachineSummaryScope scope)
		{
			if (machines == null || machines.Count == 0)
				return null;

			return new GetMachineSummary(manager, machines, scope);
		}

		public IWaitForHostAgent WaitForHostAgent(Manager manager, Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter)
		{
			return new WaitForHostAgent(manager, vmServerManager, vmServerMachine, datacenter);
		}

		// Virtual network adapters are refused at once. When a machine is given it must be a VM
		// server, and its manager comes from DbUtil. Only when that gives nothing does the network
		// device supply a manager, and only if exactly one is linked to it. A null machine is
		// refused at the end even if the device found a manager.
		public IConfigureNetwork ConfigureNetwork(Manager manager, Machine machine, NetworkDevice networkDevice, PhysicalGroup datacenter, IList<NetworkProfile> networkProfiles)
		{
			if (networkDevice != null && networkDevice.Type == NetworkDeviceType.VMNetworkAdapter)
			{
				return null;
			}

			Manager vmServerManager = null;
			if (machine != null)
			{
				if (!DbUtil.IsVMwareVMServer(machine))
					return null;

				vmServerManager = DbUtil.GetVmsManager(machine);
			}
			
			if (vmServerManager == null && networkDevice != null)
			{
				List<Manager> managers = DbUtil.GetVmsManager(networkDevice);
				if (managers.Count == 1)
				{
					vmServerManager = managers[0];
				}
			}

			if (vmServerManager == null)
			{
				return null;
			}

			if (machine == null)
			{
				return null;
			}

			return new ConfigureNetwork(manager, vmServerManager, machine, networkDevice, datacenter, networkProfiles);
		}

		// Info retrieval and scanning use the same class: false with "GetDatastoreInfos" here,
		// true with "ScanDatastore" in ScanDatastore. The host manager is passed as both of the
		// first two arguments.
		public IGetDatastoreInfo GetDatastoreInfo(Manager manager, Manager vmServerManager, Machine vmServerMachine)
		{
			return new GetDatastoreInfo(vmServerManager, vmServerManager, vmServerMachine, false, "GetDatastoreInfos");
		}

		// NFS storage profiles become NAS datastores, and every other file system type becomes a
		// VMFS datastore.
		public ICreateDatastore CreateDatastore(Manager manager, Manager vmServerManager, Machine vmServerMachine, StorageProfile datastoreInfo, CustomProperty[] properties)
		{
			if (DbUtil.IsNfsFileSystemType(datastoreInfo))
				return new CreateNasDatastore(vmServerManager, vmServerManager, vmServerMachine, datastoreInfo, properties);
			else
				return new CreateVmfsDatastore(vmServerManager, vmServerManager, vmServerMachine, datastoreInfo, properties);
		}

		public IDeleteDatastore DeleteDatastore(Manager manager, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			return new DeleteDatastore(vmServerManager, vmServerManager, vmServerMachine, datastore);
		}

		public IScanDatastore ScanDatastore(Manager manager, Manager vmServerManager, Machine vmServerMachine)
		{
			return new GetDatastoreInfo(vmServerManager, vmServerManager, vmServerMachine, true, "ScanDatastore");
		}

		// A missing machine profile returns null before any operation is built.
		public ICreateEmptyVM CreateEmptyVM(Manager manager, Machine vm, MachineProfile machineProfile, OsNameInformation osNameInfo, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			if (machineProfile == null)
				return null;

			return new CreateEmptyVM(manager, vm, machineProfile, osNameInfo, vmServerManager, vmServerMachine, datastore);
		}

		public IInitializeVMServer InitializeVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine, ServerDefinition serverDefinition, CustomProfile customProfile)
		{
			return new InitializeVMServer(manager, vmServerManager, vmServerMachine, serverDefinition, customProfile);
		}

		public IGetVirtualMachineFormat GetVirtualMachineFormat(Manager manager, Machine machine)
		{
			return new GetVirtualMachineFormat(manager, machine);
		}

		public IImportVM ImportVM(Manager manager, Machine vm, DirectoryContents contents, MachineProfile machineProfile, CustomProfile customProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			return new ImportVM(manager, vm, contents, machineProfile, customProfile, vmServerManager, vmServerMachine, datastore);
		}

		// The host manager comes from DbUtil.GetVmsManager rather than GetVMServerManager. It is
		// passed both first and last.
		public IExportVM ExportVM(Manager manager, Machine vm, VirtualMachineFormat format, DirectoryContents contents, Snapshot snapshot)
		{
			Manager vmsManager = DbUtil.GetVmsManager(vm);
			return new ExportVM(vmsManager, vm, format, contents, snapshot, vmsManager);
		}

		// Only VMware virtual machines get a dump request. The host manager comes from
		// DbUtil.GetVmsManager.
		public IDumpRequest DumpRequest(Manager manager, Machine machine)
		{
			if (!DbUtil.IsVMwareVirtualMachine(machine))
				return null;

			Manager vmServerManager = DbUtil.GetVmsManager(machine);
			return new DumpRequest(manager, vmServerManager, machine);
		}

		public IMountDatastore MountDatastore(Manager manager, Manager vmServerManager, Machine vmServerMachine, StorageProfile datastoreInfo)
		{
			return new MountDatastore(vmServerManager, vmServerManager, vmServerMachine, datastoreInfo);
		}

		// Only NFS datastores can be unmounted; any other file system gives null.
		public IUnmountDatastore UnmountDatastore(Manager manager, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
		{
			if (datastore.FileSystem != FileSystemType.Nfs)
				return null;

			return new UnmountDatastore(vmServerManager, vmServerManager, vmServerMachine, datastore);
		}

		// The checks run in order: VMware VM, deploy-file scenario, then permission. If the
		// scenario has no stored permission, the default one is used. A registry value of zero
		// then blocks only the matching type: for example, an Execute permission with
		// "EnableExecuteFile" set to 0 gives null, while Deploy permissions are still allowed.
		public IRunScenario RunScenario(Manager manager, Machine machine, Scenario scenario, CustomProfile customProfile, ServerGroup serverGroup)
		{
			if (!DbUtil.IsVMwareVirtualMachine(machine))
				return null;

			if (!DbUtil.IsDeployFile(scenario))
				return null;

			DeployFilePermission permission = DbUtil.GetDeployFilePermission(scenario);
			if (permission.IsNull())
			{
				Logger.Out.Trace1("Not Found Permission {0}.", scenario.Name);
				permission = VMware.RunScenario.GetDefaultDeployFilePermission();
			}

			if (permission.OperationType == DeployFileType.Execute
				&& RegistryUtility.TryGetDword("EnableExecuteFile", 1) == 0)
				return null;

			if (permission.OperationType == DeployFileType.Deploy
			 && RegistryUtility.TryGetDword("EnableDeployFile", 1) == 0)
				return null;

			ServerDefinition serverDefinition = DbUtil.GetServerDefinition(machine);
			Manager vmServerManager = DbUtil.GetVmsManager(machine);
			return new RunScenario(vmServerManager, machine, scenario, permission, customProfile, serverGroup, serverDefinition);
		}

		// Only self-entered connections are served. The machine must have exactly one
		// StandaloneEsx manager and exactly one VirtualMachine manager, and the VirtualMachine one
		// goes to GetProtocols. For example, two ESX managers give null.
		public IGetProtocols GetProtocols(Machine machine, ConnectType connectType)
		{
			if (!DbUtil.IsVMwareVirtualMachine(machine))
				return null;

			if (connectType != ConnectType.SelfEntered)
				return null;

			List<Manager> managers = DbUtil.GetManagers(machine, ManagerType.StandaloneEsx);
			if (managers.Count != 1)
				return null;

			managers = DbUtil.GetManagers(machine, ManagerType.VirtualMachine);
			if (managers.Count != 1)
				return null;

			return new GetProtocols(managers[0], machine, connectType);
		}

		// Uses the same single-manager checks as GetProtocols. In addition, the account must be
		// self-entered and the protocol must be of the API type, and a null account or protocol is
		// refused.
		public ICheckProtocol CheckProtocol(Manager manager, Machine machine, MachineAccount account, Protocol protocol)
		{
			if (!DbUtil.IsVMwareVirtualMachine(machine))
				return null;

			if (account == null || account.Type != ConnectType.SelfEntered)
				return null;

			if (protocol == null || protocol.AccountProtocol != AccountProtocolType.Api)
				return null;

			List<Manager> managers = DbUtil.GetManagers(machine, ManagerType.StandaloneEsx);
			if (managers.Count != 1)
				return null;

			managers = DbUtil.GetManagers(machine, ManagerType.VirtualMachine);
			if (managers.Count != 1)
				return null;

			return new CheckProtocol(managers[0], machine, account, protocol);
		}
	}
}

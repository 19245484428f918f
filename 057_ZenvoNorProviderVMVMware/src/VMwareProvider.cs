/*
 * Hands each requested VMware operation to the object that carries it out, or returns null to
 * decline it. Each factory method checks the target before building anything: whether DbUtil
 * classes the machine as a VMware virtual machine or as a VM server, how many VMServer managers
 * are recorded for it, bits in a template's Type, and registry DWORDs. A new operation object is
 * built on every call and shares no state with earlier ones. Registry values are read again on
 * each call, so a changed value applies to the next request. Load and Unload bracket the
 * provider's lifetime, around the base class's own Load and Unload.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using ZenvoNor;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.VMware;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// Provider module gated by the Vmware license option. Almost every method is a factory whose
    /// result is a fresh operation object, with null meaning this provider does not handle the
    /// request. Some classes serve several factories and are set apart only by constructor flags,
    /// for example CollectAll, Shutdown, Reset and QuickReboot.
    /// </summary>
    [Module("VMwareProvider", RequiredLicenses = OptionLicenses.Vmware)]
    public class VMwareProvider
        : ProviderBase,
          IAddManagerFactory,
          IModifyManagerFactory,
          IRemoveManagerFactory,
          IStartupFactory,
          IPowerOnFactory,
          IPowerOffFactory,
          IResetFactory,
          IShutdownFactory,
          IRebootFactory,
          ISuspendFactory,
          ISafeShutdownFactory,
          ICreateVMFactory,
          ICloneVMFactory,
          IModifyVMFactory,
          IDeleteVMFactory,
          IForceDeleteVMFactory,
          IMigrateVMFactory,
          IMoveVMFactory,
          ICreateTemplateFactory,
          IDeleteTemplateFactory,
          IModifyTemplateFactory,
          ICollectAllFactory,
          ICollectManagerFactory,
          ICollectGroupFactory,
          IRefreshAllFactory,
          IRefreshMachineFactory,
          ICollectOperationFactory,
          IGetPowerStatusFactory,
          IGetOperatingSystemStatusFactory,
          IGetMachineStatusFactory,
          IGetMachineSummaryFactory,
          IAddVMServerFactory,
          IRemoveVMServerFactory,
          ICreateDatacenterFactory,
          IDeleteDatacenterFactory,
          IModifyDatacenterFactory,
          IFailoverVMFactory,
          IConnectVMServerFactory,
          IDisconnectVMServerFactory,
          ISysprepVMFactory,
          IInitializeVMServerFactory,
          IGetConsoleInfoFactory,
          ICloneEmptyVMFactory,
          ILinkedCreateVMFactory,
          ILinkedCloneVMFactory,
          IFullCloneVMFactory,
          IInitialStartupVMFactory,
          IDisableVMServerFactory,
          IQuickStartupFactory,
          IQuickRebootFactory,
          IRebootRequestFactory,
          IResetRequestFactory,
          IInvestigateMachineFactory,
          ICreateReplicaVMFactory,
          ICopyVMFactory,
          IRevertVMFactory,
          ICreateSnapshotFactory,
          IDeleteSnapshotFactory,
          IGetSnapshotsFactory,
          IDeleteAllSnapshotsFactory,
          IModifySnapshotFactory,
          IReconstructVMFactory,
          IGetConsoleThumbnailImageFactory,
          IGetDatastoreFilesFactory,
          IDeleteDatastoreFileFactory,
          ICollectSwitchFactory,
          IWaitForHostAgentFactory,
          IConfigureNetworkFactory,
          IGetDatastoreInfoFactory,
          ICreateDatastoreFactory,
          IDeleteDatastoreFactory,
          IScanDatastoreFactory,
          IDetachDatastoreFactory,
          ICreateEmptyVMFactory,
          IGetVirtualMachineFormatFactory,
          IImportVMFactory,
          IExportVMFactory,
          IMountDatastoreFactory,
          IUnmountDatastoreFactory,
          IDumpRequestFactory,
          IRunScenarioFactory,
          IGetProtocolsFactory,
          ICheckProtocolFactory,
          IConvertToTemplateFactory,
          IWaitForJobCompleteFactory,
          ISetMaintenanceStatusFactory,
          IOperationFactory
    {
        // Bitwise union of the machine information this provider can gather. RefreshMachine passes
        // it to CollectVirtualMachine and CollectHostMachine alongside the caller's own
        // collectTargetRequest.
        public CollectTargetMap CollectableInformation
        {
            get
            {
                return (CollectTargetMap.MachineOsInformation
                        | CollectTargetMap.MachineHardwareInformation
                        | CollectTargetMap.MachinePower
                        | CollectTargetMap.MachineIdentifier
                        | CollectTargetMap.MachineReference
                        | CollectTargetMap.MachineGroupInformation
                        | CollectTargetMap.MachineDatastoreInformation
                        | CollectTargetMap.MachineAffinity);
            }
        }

        // Claims a manager only when its Type is ManagerType.VMServer, and returns false for every
        // other manager type.
        public override bool IsResponsible(Manager manager)
        {
            return manager.Type == ManagerType.VMServer;
        }

        // ScsiLunObject.Load runs before the base class loads. The value returned is whatever
        // base.Load returns.
        public override bool Load()
        {
            VMwareLogger.Trace1.Log("called");
            ScsiLunObject.Load();
            return base.Load();
        }

        // Every connection is dropped through Connection.DisconnectAll before base.Unload runs.
        public override bool Unload()
        {
            VMwareLogger.Trace1.Log("called");
            Connection.DisconnectAll();
            return base.Unload();
        }

        #region IAddManagerFactory ƒƒ“ƒo

        public IAddManager AddManager(Manager manager)
        {
            return new AddManager(manager);
        }
        
        #endregion

        #region IModifyManagerFactory ƒƒ“ƒo

        // The updatePassword flag is passed through to ModifyManager unchanged.
        public IModifyManager ModifyManager(Manager manager, bool updatePassword)
        {
            return new ModifyManager(manager, updatePassword);
        }
        
        #endregion

        #region IRemoveManagerFactory ƒƒ“ƒo

        public IRemoveManager RemoveManager(Manager manager)
        {
            return new RemoveManager(manager);
        }
        
        #endregion

        #region ICollectAllFactory ƒƒ“ƒo

        // One CollectAll class serves three factories, and its two flags select the mode. Here
        // (false, false) is a plain collect of everything, RefreshAll uses (true, false) and
        // CollectSwitch uses (false, true).
        public ICollectAll CollectAll()
        {
            return new CollectAll(false, false);
        }
        
        #endregion

        #region IRefreshAllFactory ƒƒ“ƒo

        // The first flag set to true is the only difference from CollectAll().
        public IRefreshAll RefreshAll()
        {
            return new CollectAll(true, false);
        }
        
        #endregion

        #region ICollectSwitchFactory ƒƒ“ƒo

        // The second flag set to true is the only difference from CollectAll().
        public ICollectSwitch CollectSwitch()
        {
            return new CollectAll(false, true);
        }
        
        #endregion

        #region ICollectManagerFactory ƒƒ“ƒo

        public ICollectManager CollectManager(Manager manager)
        {
            return new CollectManager( manager );
        }
        
        #endregion

        #region ICollectGroupFactory ƒƒ“ƒo

        public ICollectGroup CollectGroup( Manager manager, PhysicalGroup pg )
        {
            return new CollectGroup( manager, pg );
        }
        
        #endregion

        #region ICollectMachineFactory ƒƒ“ƒo

        // Only the first of the machine's VMServer managers is used, and a machine with none
        // yields null. The virtual machine test runs before the VM server test. A VMware VM gets
        // CollectVirtualMachine, a VMware host gets CollectHostMachine, and any other machine gets
        // null.
        public IRefreshMachine RefreshMachine( Machine machine, CollectTargetMap collectTargetRequest, bool reserveMachineRequest )
        {
            List<Manager> managers = DbUtil.GetManagers( machine, ManagerType.VMServer );
            if ( managers.Count == 0 ) return null;
            if ( DbUtil.IsVMwareVirtualMachine( machine ) )
            {
                return new CollectVirtualMachine( managers[0], machine, collectTargetRequest, reserveMachineRequest, CollectableInformation );
            }
            if (DbUtil.IsVMwareVMServer(machine))
                return new CollectHostMachine(managers[0], machine, collectTargetRequest, reserveMachineRequest, CollectableInformation);
            return null;
        }

        #endregion

        #region IStartupFactory ƒƒ“ƒo

        // Machines that DbUtil does not class as VMware virtual machines are declined. The same
        // guard appears on most power and snapshot factories.
        public IStartup Startup( Manager manager, Machine machine )
        {
            if ( !DbUtil.IsVMwareVirtualMachine( machine ) ) return null;
            return new Startup( manager, machine );
        }
        
        #endregion

        #region IPowerOnFactory ƒƒ“ƒo

        public IPowerOn PowerOn( Manager manager, Machine machine )
        {
            if ( !DbUtil.IsVMwareVirtualMachine( machine ) ) return null;
            return new PowerOn( manager, machine );
        }
        
        #endregion

        #region IPowerOffFactory ƒƒ“ƒo

        public IPowerOff PowerOff(Manager manager, Machine machine)
        {
            if ( !DbUtil.IsVMwareVirtualMachine( machine ) ) return null;
            return new PowerOff( manager, machine );
        }
        
        #endregion

        #region IResetFactory ƒƒ“ƒo

        // The false flag gives a direct reset. ResetRequest builds the same Reset class with true.
        public IReset Reset( Manager manager, Machine machine )
        {
            if ( !DbUtil.IsVMwareVirtualMachine( machine ) ) return null;
            return new Reset( manager, machine, false );
        }

        #endregion

        #region IShutdownFactory ƒƒ“ƒo

        // No machine type check is made here, unlike Startup and PowerOn. SafeShutdown builds this
        // same class with an extra true argument.
        public IShutdown Shutdown( Manager manager, Machine machine )
        {
            return new Shutdown( manager, machine );
        }

        #endregion

        #region IRebootFactory ƒƒ“ƒo
        
        public IReboot Reboot(Manager manager, Machine machine)
        {
            return new Reboot(manager, machine);
        }
                
        #endregion

        #region ISuspendFactory ƒƒ“ƒo

        // Only machines DbUtil classes as VMware VM servers are refused. Any other machine goes on
        // to Suspend, since no virtual machine check is made.
        public ISuspend Suspend(Manager manager, Machine machine)
        {
            if (DbUtil.IsVMwareVMServer(machine))
                return null;

            return new Suspend(manager, machine);
        }

        #endregion

        #region ICreateVMFactory ƒƒ“ƒo

        public ICreateVM CreateVM( Manager manager, Machine vm, Scenario template, CustomProfile customProfile, MachineProfile machineProfile,
                                   Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore, bool autoOn )
        {
            // The constructor takes machineProfile before customProfile, the reverse of this
            // method's parameter order, so keep the arguments in this order if either signature
            // changes.
            return new CreateVM( manager, vm, template, machineProfile, customProfile, vmServerManager, vmServerMachine, datastore, autoOn );
        }

        #endregion

        #region ICloneVMFactory ƒƒ“ƒo

        public ICloneVM CloneVM( Manager manager, Machine vm, Scenario template, MachineProfile machineProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore )
        {
            return new CloneVM( manager, vm, template, machineProfile, vmServerManager, vmServerMachine, datastore );
        }

        #endregion

        #region IModifyVMFactory ƒƒ“ƒo

        public IModifyVM ModifyVM( Manager manager, Machine vm, MachineProfile machineProfile )
        {
            return new ModifyVM( manager, vm, machineProfile );
        }

        #endregion

        #region IDeleteVMFactory ƒƒ“ƒo

        // The "u2Experimental" DWORD defaults to 0 when absent. Any nonzero value selects
        // ExperimentalDeleteVM, and 0 selects DeleteVM. ForceDeleteVM uses the same switch.
        public IDeleteVM DeleteVM( Manager manager, Machine vm, bool deleteVirtualDisk )
        {
            if ( RegistryUtility.TryGetDword( "u2Experimental", 0 ) != 0 )
            {
                return new ExperimentalDeleteVM( manager, vm, deleteVirtualDisk );
            }
            return new DeleteVM( manager, vm, deleteVirtualDisk );
        }

        #endregion

        #region IMigrateVMFactory ƒƒ“ƒo

        public IMigrateVM MigrateVM( Manager manager, Machine vm, Manager vmServerManager, Machine vmServerMachine, bool withSuspend )
        {
            return new MigrateVM( manager, vm, vmServerManager, vmServerMachine, withSuspend );
        }
        
        #endregion
        
        #region ICreateTemplateFactory ƒƒ“ƒo
        
        // The choice rests on template.Type bits. Without the VirtualMachine bit, the plain
        // CreateTemplate is built and UsableDiskCloning is ignored. With the VirtualMachine bit, a
        // CreateVMScenario is built whose scope defaults to VirtualDisk. The scope becomes
        // VirtualDiskForUsable only when UsableDiskCloning is also set and "DiskCloneSetting" is
        // nonzero. For example, both bits with DiskCloneSetting absent (read as 0) give
        // VirtualDisk, and both bits with DiskCloneSetting 1 give VirtualDiskForUsable.
        public ICreateTemplate CreateTemplate( Manager manager, Scenario template, CustomProfile customProfile, Machine sourceVM, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore )
        {
            if ( ( template.Type & ScenarioType.VirtualMachine ) == ScenarioType.VirtualMachine )
            {
                var targetScope = TargetScope.VirtualDisk;
                if ( ( template.Type & ScenarioType.UsableDiskCloning ) == ScenarioType.UsableDiskCloning &&
                     RegistryUtility.TryGetDword( "DiskCloneSetting", 0 ) != 0 )
                {
                    targetScope = TargetScope.VirtualDiskForUsable;
                }
                return new CreateVMScenario( manager, template, customProfile, sourceVM, vmServerManager, vmServerMachine, datastore, targetScope );
            }
            
            return new CreateTemplate( manager, template, customProfile, sourceVM, vmServerManager, vmServerMachine, datastore );
        }
        
        #endregion
        
        #region IGetPowerStatusFactory ƒƒ“ƒo
        
        public IGetPowerStatus GetPowerStatus( Manager manager, Machine machine )
        {
            return DbUtil.IsVMwareVirtualMachine( machine ) ? new GetPowerStatus( manager, machine ) : null;
        }
        
        #endregion
        
        #region IGetOperatingSystemStatusFactory ƒƒ“ƒo
        
        // No machine type guard is applied here, unlike GetPowerStatus.
        public IGetOperatingSystemStatus GetOperatingSystemStatus( Manager manager, Machine machine )
        {
            return new GetOperatingSystemStatus( manager, machine );
        }
        
        #endregion

        #region IGetMachineStatusFactory ƒƒ“ƒo

        // The machine collection and scope are passed as given, with no null or empty check,
        // unlike GetMachineSummary.
        public IGetMachineStatus GetMachineStatus( Manager manager, MachineStatusScope scope, ICollection<Machine> machines )
        {
            return new GetMachineStatus( manager, scope, machines );
        }

        #endregion

        #region IAddVMServerFactory ƒƒ“ƒo

        // The VM server's manager and machine are handed over together with the target datacenter
        // group.
        public IAddVMServer AddVMServer( Manager manager, Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter )
        {
            return new AddVMServer( manager, vmServerManager, vmServerMachine, datacenter );
        }

        #endregion

        #region IRemoveVMServerFactory ƒƒ“ƒo

        public IRemoveVMServer RemoveVMServer( Manager manager, Manager vmServerManager, Machine vmServerMachine )
        {
            return new RemoveVMServer( manager, vmServerManager, vmServerMachine );
        }

        #endregion

        #region IMoveVMServerFactory ƒƒ“ƒo

        public IMoveVMServer MoveVMServer( Manager manager, Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter )
        {
            return new MoveVMServer( manager, vmServerManager, vmServerMachine, datacenter );
        }

        #endregion

        #region ICreateDatacenterFactory ƒƒ“ƒo

        public ICreateDatacenter CreateDatacenter( Manager manager, PhysicalGroup datacenter )
        {
            return new CreateDatacenter( manager, datacenter );
        }

        #endregion

        #region IDeleteDatacenterFactory ƒƒ“ƒo

        public IDeleteDatacenter DeleteDatacenter( Manager manager, PhysicalGroup datacenter )
        {
            return new DeleteDatacenter( manager, datacenter );
        }

        #endregion

        #region IModifyDatacenterFactory ƒƒ“ƒo

        public IModifyDatacenter ModifyDatacenter( Manager manager, PhysicalGroup datacenter )
        {
            return new ModifyDatacenter( manager, datacenter );
        }

        #endregion

        #region IFailoverVMFactory ƒƒ“ƒo
        
        public IFailoverVM FailoverVM( Manager manager, Machine vm, Manager vmServerManager, Machine vmServerMachine )
        {
            return new FailoverVM( manager, vm, vmServerManager, vmServerMachine );
        }
        
        #endregion

        #region IConnectVMServerFactory ƒƒ“ƒo

        public IConnectVMServer ConnectVMServer( Manager manager, Manager vmServerManager, Machine vmServerMachine )
        {
            return new ConnectVMServer( manager, vmServerManager, vmServerMachine );
        }
        
        #endregion

        #region IDisconnectVMServerFactory ƒƒ“ƒo

        public IDisconnectVMServer DisconnectVMServer( Manager manager, Manager vmServerManager, Machine vmServerMachine )
        {
            return new DisconnectVMServer( manager, vmServerManager, vmServerMachine );
        }
        
        #endregion

        #region ISysprepVMFactory ƒƒ“ƒo
        
        public ISysprepVM SysprepVM( Manager manager, Machine vm, CustomProfile customProfile, MachineProfile machineProfile )
        {
            return new SysprepVM( manager, vm, customProfile, machineProfile );
        }
        
        #endregion
        
        #region IDeleteTemplateFactory ƒƒ“ƒo
        
        // The test on template.Type matches CreateTemplate's. Templates with the VirtualMachine
        // bit are handled as VM scenarios, and all others as plain templates.
        public IDeleteTemplate DeleteTemplate( Manager manager, Scenario template )
        {
            if ( ( template.Type & ScenarioType.VirtualMachine ) == ScenarioType.VirtualMachine )
            {
                return new DeleteVMScenario( manager, template );
            }
            
            return new DeleteTemplate( manager, template );
        }
        
        #endregion
        
        #region IModifyTemplateFactory ƒƒ“ƒo
        
        // The split on the VirtualMachine bit is the same as in CreateTemplate and DeleteTemplate.
        public IModifyTemplate ModifyTemplate( Manager manager, Scenario template )
        {
            if ( ( template.Type & ScenarioType.VirtualMachine ) == ScenarioType.VirtualMachine )
            {
                return new ModifyVMScenario( manager, template );
            }
            return new ModifyTemplate( manager, template );
        }
        
        #endregion

        #region IMoveVMFactory ƒƒ“ƒo

        // The VM must have exactly one recorded VMServer manager, so zero or several yield null.
        // If that manager's Identifier differs from the requested manager's, the move crosses
        // managers. In that case MoveVMAcrossVc is built with the VM's current manager first and
        // the requested manager as a further argument. A cross-manager move with onlySystemDisk
        // set is declined. Example: current manager A and requested manager B with onlySystemDisk
        // false give MoveVMAcrossVc, while the same call with onlySystemDisk true gives null.
        public IMoveVM MoveVM( Manager manager, Machine vm, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore, bool withShutdown, bool onlySystemDisk )
        {
            List<Manager> managers = DbUtil.GetManagers(vm, ManagerType.VMServer);
            if (managers.Count != 1)
            {
                return null;
            }
            if ( manager.Identifier != managers[0].Identifier )
            {
                if ( onlySystemDisk ) return null;
                return new MoveVMAcrossVc(managers[0], vm, manager, vmServerManager, vmServerMachine, datastore, withShutdown );
            }
            return new MoveVM( manager, vm, vmServerManager, vmServerMachine, datastore, withShutdown, onlySystemDisk );
        }
        
        #endregion

        #region IInitializeVMServerFactory ƒƒ“ƒo

        public IInitializeVMServer InitializeVMServer( Manager manager, Manager vmServerManager, Machine vmServerMachine, ServerDefinition serverDefinition, CustomProfile customProfile )
        {
            return new InitializeVMServer( manager, vmServerManager, vmServerMachine, serverDefinition, customProfile );
        }
        
        #endregion
        
        #region IGetConsoleInfoFactory ƒƒ“ƒo

        public IGetConsoleInfo GetConsoleInfo( Manager manager, Machine machine )
        {
            return DbUtil.IsVMwareVirtualMachine( machine ) ? new GetConsoleInfo(manager, machine) : null;
        }
        
        #endregion
        
        #region ICloneEmptyVMFactory ƒƒ“ƒo
        
        public ICloneEmptyVM CloneEmptyVM( Manager manager, Machine vm, Scenario template, Machine sourceVM, MachineProfile machineProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore )
        {
            return new CloneEmptyVM( manager, vm, template, sourceVM, machineProfile, vmServerManager, vmServerMachine, datastore );
        }
        
        #endregion
        
        #region ILinkedCreateVMFactory ƒƒ“ƒo
        
        // The registry switch works the other way round from DeleteVM. When "u2Experimental" is 0
        // or absent, a DifferentialCloneVM is built, and any nonzero value selects LinkedCreateVM.
        public ILinkedCreateVM LinkedCreateVM( Manager manager, Machine vm, Scenario template, Machine sourceVM, CustomProfile customProfile, MachineProfile machineProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore, bool autoOn )
        {
            if ( RegistryUtility.TryGetDword( "u2Experimental", 0 ) == 0 )
                return new DifferentialCloneVM( manager, vm, template, sourceVM, machineProfile, customProfile, vmServerManager, vmServerMachine, datastore, autoOn );
            return new LinkedCreateVM( manager, vm, template, sourceVM, machineProfile, customProfile, vmServerManager, vmServerMachine, datastore, autoOn );
        }
        
        #endregion
        
        #region ILinkedCloneVMFactory ƒƒ“ƒo
        
        // Linked cloning is offered only when "u2Experimental" is nonzero. Otherwise the request
        // is declined with null.
        public ILinkedCloneVM LinkedCloneVM( Manager manager, Machine vm, Scenario template, Machine sourceVM, MachineProfile machineProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore )
        {
            if ( RegistryUtility.TryGetDword( "u2Experimental", 0 ) == 0 )
                return null;
            return new LinkedCloneVM( manager, vm, template, sourceVM, machineProfile, vmServerManager, vmServerMachine, datastore );
        }
        
        #endregion
        
        #region IFullCloneVMFactory ƒƒ“ƒo
        
        // Only the presence of the "VMwareCustomize" key in the template's ExtendedParameters
        // matters, not its value. With the key, DiskCloneVM is built and receives customProfile.
        // Without it, FullCloneVM is built and customProfile is not passed on.
        public IFullCloneVM FullCloneVM( Manager manager, Machine vm, Scenario template, Machine sourceVM, CustomProfile customProfile, MachineProfile machineProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore )
        {
            if (template.ExtendedParameters.ContainsKey("VMwareCustomize"))
                return new DiskCloneVM(manager, vm, template, sourceVM, machineProfile, customProfile, vmServerManager, vmServerMachine, datastore);
            return new FullCloneVM( manager, vm, template, sourceVM, machineProfile, vmServerManager, vmServerMachine, datastore );
        }
        
        #endregion
        
        #region IInitialStartupVMFactory ƒƒ“ƒo
        
        public IInitialStartupVM InitialStartupVM( Manager manager, Machine vm, CustomProfile customProfile )
        {
            return new InitialStartupVM( manager, vm, customProfile );
        }
        
        #endregion
        
        #region ISafeShutdionFactory ƒƒ“ƒo

        // Same Shutdown class as the Shutdown factory, with the extra true argument. The result is
        // typed as IShutdown.
        public IShutdown SafeShutdown( Manager manager, Machine machine )
        {
            return new Shutdown( manager, machine, true );
        }

        #endregion
        
        #region IDisableVMServerFactory ƒƒ“ƒo

        public IDisableVMServer DisableVMServer( Manager manager, Manager vmServerManager, Machine vmServerMachine )
        {
            return new DisableVMServer( manager, vmServerManager, vmServerMachine );
        }

        #endregion
        
        #region IQuickStartupFactory ƒƒ“ƒo

        // Reuses Startup with a true flag, behind the same virtual machine guard as Startup.
        public IStartup QuickStartup( Manager manager, Machine machine )
        {
            return DbUtil.IsVMwareVirtualMachine( machine ) ? new Startup( manager, machine, true ) : null;
        }

        #endregion
        
        #region IQuickRebootFactory ƒƒ“ƒo

        // QuickReboot and RebootRequest share the QuickReboot class. The flag is false here and
        // true for RebootRequest.
        public IReboot QuickReboot( Manager manager, Machine machine )
        {
            return DbUtil.IsVMwareVirtualMachine( machine ) ? new QuickReboot( manager, machine, false ) : null;
        }

        #endregion
        
        #region IRebootRequestFactory ƒƒ“ƒo

        public IRebootRequest RebootRequest( Manager manager, Machine machine )
        {
            return DbUtil.IsVMwareVirtualMachine( machine ) ? new QuickReboot( manager, machine, true ) : null;
        }

        #endregion
        
        #region IResetRequestFactory ƒƒ“ƒo

        public IResetRequest ResetRequest( Manager manager, Machine machine )
        {
            return DbUtil.IsVMwareVirtualMachine( machine ) ? new Reset( manager, machine, true ) : null;
        }

        #endregion
        
        #region IInvestigateMachineFactory ƒƒ“ƒo
        // The request goes ahead only if targetType has at least one of the four host flags:
        // HostBootFailed, HostBootHang, HostShutdownFailed or HostShutdownHang. Other bits may be
        // set alongside. For example, HostBootHang combined with any other flag passes, while a
        // value with none of the four returns null at once. After that, only VMware VM servers
        // with a VMs manager are investigated.
        public IInvestigateMachine InvestigateMachine( Manager manager, Machine machine, InvestigateTargetType targetType, params object[] investigateParam )
        {
            if ( ( targetType & InvestigateTargetType.HostBootFailed ) != InvestigateTargetType.HostBootFailed &&
                 ( targetType & InvestigateTargetType.HostBootHang ) != InvestigateTargetType.HostBootHang &&
                 ( targetType & InvestigateTargetType.HostShutdownFailed ) != InvestigateTargetType.HostShutdownFailed &&
                 ( targetType & InvestigateTargetType.HostShutdownHang ) != InvestigateTargetType.HostShutdownHang )
            {
                return null;
            }
            if ( DbUtil.IsVMwareVMServer( machine ) )
            {
                Manager vmsManager = DbUtil.GetVmsManager( machine );
                if ( vmsManager == null ) return null;
                return new InvestigateVMServer( manager, vmsManager, machine, targetType );
            }
            return null;
        }
        #endregion
        
        #region ICreateReplicaVMFactory ƒƒ“ƒo
        
        public ICreateReplicaVM CreateReplicaVM( Manager manager, Machine vm, Machine masterVM, Snapshot snapshot, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore )
        {
            return new CreateReplicaVM( manager, vm, masterVM, snapshot, vmServerManager, vmServerMachine, datastore );
        }
        
        #endregion
        
        #region ICopyVMFactory ƒƒ“ƒo
        
        // The isReplica flag alone decides between CopyReplicaVM and CopyVM. Both receive the same
        // arguments.
        public ICopyVM CopyVM( Manager manager, Machine vm, Machine sourceVM, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore, bool isReplica )
        {
            if ( isReplica )
                return new CopyReplicaVM( manager, vm, sourceVM, vmServerManager, vmServerMachine, datastore );
            return new CopyVM( manager, vm, sourceVM, vmServerManager, vmServerMachine, datastore );
        }
        
        #endregion
        
        #region IRevertVMFactory ƒƒ“ƒo
        
        // All snapshot factories share this guard: a machine that DbUtil does not class as a
        // VMware virtual machine gets null.
        public IRevertVM RevertVM( Manager manager, Machine vm, Snapshot snapshot )
        {
            return DbUtil.IsVMwareVirtualMachine( vm ) ? new RevertVM( manager, vm, snapshot ) : null;
        }
        
        #endregion
        
        #region ICreateSnapshotFactory ƒƒ“ƒo
        
        public ICreateSnapshot CreateSnapshot( Manager manager, Machine vm, Snapshot snapshot )
        {
            return DbUtil.IsVMwareVirtualMachine( vm ) ? new CreateSnapshot( manager, vm, snapshot ) : null;
        }
        
        #endregion
        
        #region IDeleteSnapshotFactory ƒƒ“ƒo
        
        public IDeleteSnapshot DeleteSnapshot( Manager manager, Machine vm, Snapshot snapshot )
        {
            return DbUtil.IsVMwareVirtualMachine( vm ) ? new DeleteSnapshot( manager, vm, snapshot ) : null;
        }
        
        #endregion
        
        #region IGetSnapshotsFactory ƒƒ“ƒo
        
        public IGetSnapshots GetSnapshots( Manager manager, Machine vm )
        {
            return DbUtil.IsVMwareVirtualMachine( vm ) ? new GetSnapshots( manager, vm ) : null;
        }
        
        #endregion
        
        #region IReconstructVMFactory ƒƒ“ƒo
        
        // The VMs manager is looked up first, and a missing one declines the request before the
        // virtual machine check runs. Both the caller's manager and this looked-up manager go to
        // ReconstructVM.
        public IReconstructVM ReconstructVM( Manager manager, Machine vm, Machine replicaVM, CustomProfile customProfile, MachineProfile machineProfile, Scenario template )
        {
            Manager vmsManager = DbUtil.GetVmsManager( vm );
            if ( vmsManager == null ) return null;
            return DbUtil.IsVMwareVirtualMachine( vm ) ? new ReconstructVM( manager, vmsManager, vm, replicaVM, machineProfile, customProfile, template ) : null;
        }
        
        #endregion
        
        #region IDeleteAllSnapshotsFactory ƒƒ“ƒo
        
        public IDeleteAllSnapshots DeleteAllSnapshots( Manager manager, Machine vm )
        {
            return DbUtil.IsVMwareVirtualMachine( vm ) ? new DeleteAllSnapshots( manager, vm ) : null;
        }
        
        #endregion
        
        #region IModifySnapshotFactory ƒƒ“ƒo
        
        public IModifySnapshot ModifySnapshot( Manager manager, Machine vm, Snapshot snapshot, Snapshot newSnapshot )
        {
            return DbUtil.IsVMwareVirtualMachine( vm ) ? new ModifySnapshot( manager, vm, snapshot, newSnapshot ) : null;
        }
        
        #endregion
        
        #region IForceDeleteVMFactory ƒƒ“ƒo
        
        // Unlike DeleteVM, this path first requires a VMware virtual machine. It then uses the
        // same "u2Experimental" switch and adds a true argument to whichever delete class is
        // chosen.
        public IDeleteVM ForceDeleteVM( Manager manager, Machine vm, bool deleteVirtualDisk )
        {
            if ( !DbUtil.IsVMwareVirtualMachine( vm ) ) return null;
            if ( RegistryUtility.TryGetDword( "u2Experimental", 0 ) != 0 )
            {
                return new ExperimentalDeleteVM( manager, vm, deleteVirtualDisk, true );
            }
            return new DeleteVM( manager, vm, deleteVirtualDisk, true );
        }
        
        #endregion
        
        #region IGetConsoleThumbnailImageFactory ƒƒ“ƒo
        
        // A VMs manager is required before the virtual machine check is made. Width, height and
        // image format are passed through unchecked.
        public IGetConsoleThumbnailImage GetConsoleThumbnailImage( Manager manager, Machine machine, int width, int height, ImageFormat imageFormat )
        {
            Manager vmsManager = DbUtil.GetVmsManager(machine);
            if (vmsManager == null)
                return null;

            return DbUtil.IsVMwareVirtualMachine( machine ) ? new GetConsoleThumbnailImage( manager, vmsManager, machine, width, height, imageFormat ) : null;
        }
        
        #endregion
        
        #region IGetDatastoreFilesFactory ƒƒ“ƒo
        
        public IGetDatastoreFiles GetDatastoreFiles( Manager manager, Manager vmServer, DiskPartition datastore, string folderPath )
        {
            return new GetDatastoreFiles( manager, vmServer, datastore, folderPath );
        }
        
        #endregion
        
        #region IDeleteDatastoreFileFactory ƒƒ“ƒo
        
        // Only a non-null file whose Name ends in ".vmdk" goes to DeleteVirtualDiskFile. A null
        // file or an empty or other name goes to DeleteDatastoreFile. For example, "web.vmdk"
        // takes the virtual disk path and "web.vmx" the generic one. String.EndsWith compares
        // case-sensitively, so "WEB.VMDK" takes the generic path.
        public IDeleteDatastoreFile DeleteDatastoreFile( Manager manager, Manager vmServer, DiskPartition datastore,
             string folderPath, DatastoreFile file )
        {
            if ( file == null || String.IsNullOrEmpty( file.Name ) || !file.Name.EndsWith( ".vmdk" ) )
                return new DeleteDatastoreFile( manager, vmServer, datastore, folderPath, file );
            return new DeleteVirtualDiskFile( manager, vmServer, datastore, folderPath, file );
        }
        
        #endregion
        
        #region IGetMachineSummaryFactory ƒƒ“ƒo
        
        // A null or empty machine collection yields null instead of an operation with nothing to
        // summarise.
        public IGetMachineSummary GetMachineSummary( Manager manager, ICollection<Machine> machines, MachineSummaryScope scope )
        {
            if ( machines == null || machines.Count == 0 ) return null;
            return new GetMachineSummary( manager, machines, scope );
        }
        
        #endregion

        #region IWaitForHostAgentFactory ƒƒ“ƒo

        public IWaitForHostAgent WaitForHostAgent( Manager manager, Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter )
        {
            return new WaitForHostAgent( manager, vmServerManager, vmServerMachine, datacenter );
        }
        
        #endregion

        #region IConfigureNetworkFactory ƒƒ“ƒo

        // Two ways of finding the machine are used. When a machine is given, it must be a VMware
        // VM server, and its VMs manager is passed on as returned. When no machine is given but a
        // non-switch network device is, the device must map to exactly one VMs manager, and the
        // machine is read from that manager's InstalledMachineId. A failed read yields null. If
        // the machine is null and the device is null or a switch, the object is built with a null
        // VMs manager and a null machine.
        public IConfigureNetwork ConfigureNetwork( Manager manager, Machine machine, NetworkDevice networkDevice, PhysicalGroup datacenter, IList<NetworkProfile> networkProfiles )
        {
            Manager vmsManager = null;
            if ( machine != null )
            {
                if ( !DbUtil.IsVMwareVMServer( machine ) ) return null;
                vmsManager = DbUtil.GetVmsManager( machine );
            }

            if ( machine == null && networkDevice != null && networkDevice.Type != NetworkDeviceType.Switch )
            {
                List<Manager> managerList = DbUtil.GetVmsManager( networkDevice );
                if ( managerList.Count != 1 ) return null;
                vmsManager = managerList[0];
                machine = DbUtil.ReadMachine( vmsManager.InstalledMachineId );
                if ( machine == null ) return null;
            }
            return  new ConfigureNetwork( manager, vmsManager, machine, networkDevice, datacenter, networkProfiles );
        }
        
        #endregion

        #region IGetDatastoreInfoFactory ƒƒ“ƒo

        public IGetDatastoreInfo GetDatastoreInfo( Manager manager, Manager vmServerManager, Machine vmServerMachine )
        {
            // GetDatastoreInfo also backs ScanDatastore. Here it gets false and the string
            // "GetDatastoreInfos", and ScanDatastore passes true and "ScanDatastore".
            return new GetDatastoreInfo( manager, vmServerManager, vmServerMachine, false, "GetDatastoreInfos" );
        }
        
        #endregion
        
        #region ICreateDatastoreFactory ƒƒ“ƒo
        
        public ICreateDatastore CreateDatastore( Manager manager, Manager vmServerManager, Machine vmServerMachine, StorageProfile datastoreInfo, CustomProperty[] properties )
        {
            // A datastore profile that DbUtil treats as an NFS file system gets
            // CreateNasDatastore. Every other profile gets CreateVmfsDatastore.
            if ( DbUtil.IsNfsFileSystemType( datastoreInfo ) )
                return new CreateNasDatastore( manager, vmServerManager, vmServerMachine, datastoreInfo, properties );
            return new CreateVmfsDatastore( manager, vmServerManager, vmServerMachine, datastoreInfo, properties );
        }
        
        #endregion

        #region IDeleteDatastoreFactory ƒƒ“ƒo
        
        public IDeleteDatastore DeleteDatastore( Manager manager, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore )
        {
            return new DeleteDatastore( manager, vmServerManager, vmServerMachine, datastore );
        }
        
        #endregion
        
        #region IDetachDatastoreFactory ƒƒ“ƒo

        public IDetachDatastore DetachDatastore( Manager manager, Manager vmServerManager, Machine vmServerMachine, DiskVolume disk )
        {
            return new DetachDatastore( manager, vmServerManager, vmServerMachine, disk );
        }

        #endregion

        #region IScanDatastoreFactory ƒƒ“ƒo

        public IScanDatastore ScanDatastore( Manager manager, Manager vmServerManager, Machine vmServerMachine )
        {
            return new GetDatastoreInfo( manager, vmServerManager, vmServerMachine, true, "ScanDatastore" );
        }
        
        #endregion

        #region ICreateEmptyVMFactory
        public ICreateEmptyVM CreateEmptyVM( Manager manager, Machine vm, MachineProfile machineProfile, OsNameInformation osNameInfo,
                                             Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore )
        {
            // A null machine profile declines the request, since the empty VM is built from that
            // profile.
            if ( machineProfile == null ) return null;
            return new CreateEmptyVM( manager, vm, machineProfile, osNameInfo, vmServerManager, vmServerMachine, datastore );
        }
        #endregion
        
        #region IGetVirtualMachineFormat
        
        public IGetVirtualMachineFormat GetVirtualMachineFormat( Manager manager, Machine machine )
        {
            return new GetVirtualMachineFormat(manager, machine);
        }
        
        #endregion
        
        #region IImportVMFactory
        
        public IImportVM ImportVM( Manager manager, Machine vm, DirectoryContents contents, MachineProfile machineProfile, CustomProfile customProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore )
        {
            return new ImportVM( manager, vm, contents, machineProfile, customProfile, vmServerManager, vmServerMachine, datastore );
        }
        
        #endregion
        
        #region IExportVMFactory
        
        public IExportVM ExportVM( Manager manager, Machine vm, VirtualMachineFormat format, DirectoryContents contents, Snapshot snapshot )
        {
            // The VMs manager comes from the VM itself instead of a parameter, and it is passed on
            // as returned.
            Manager vmServerManager = DbUtil.GetVmsManager( vm );
            return new ExportVM( manager, vm, format, contents, snapshot, vmServerManager );
        }
        
        #endregion
        
        #region IMountDatastoreFactory

        public IMountDatastore MountDatastore( Manager manager, Manager vmServerManager, Machine vmServerMachine, StorageProfile datastoreInfo )
        {
            return new MountDatastore( manager, vmServerManager, vmServerMachine, datastoreInfo );
        }
        
        #endregion
        
        #region IUnmountDatastoreFactory

        public IUnmountDatastore UnmountDatastore( Manager manager, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore )
        {
            // Only NFS41 datastores can be unmounted here. Every other file system type yields
            // null.
            if ( datastore.FileSystem != FileSystemType.NFS41 ) return null;
            return new UnmountDatastore( manager, vmServerManager, vmServerMachine, datastore );
        }
        
        #endregion
        
        #region IDumpRequestFactory

        public IDumpRequest DumpRequest( Manager manager, Machine machine )
        {
            if ( !DbUtil.IsVMwareVirtualMachine( machine ) ) return null;
            // The VMs manager is looked up after the virtual machine check and is passed on as
            // returned.
            Manager vmServerManager = DbUtil.GetVmsManager( machine );
            return new DumpRequest( manager, vmServerManager, machine );
        }

        #endregion
        
        #region IRunScenarioFactory
        
        // The gates run in this order: the machine must be a VMware virtual machine, then the
        // scenario must be a deploy file.
        public IRunScenario RunScenario( Manager manager, Machine machine, Scenario scenario, CustomProfile customProfile, ServerGroup serverGroup )
        {
            if ( !DbUtil.IsVMwareVirtualMachine( machine ) ) return null;
            if ( !DbUtil.IsDeployFile( scenario ) ) return null;

            DeployFilePermission permission = DbUtil.GetDeployFilePermission( scenario );
            
            // When no permission is stored for the scenario, the default permission is used, and
            // the gates below still apply to it.
            if ( permission.IsNull() )
            {
                Logger.Out.Trace1( "Not Found Permission {0}.", scenario.Name );
                // The full namespace is needed because, inside this class, the simple name
                // RunScenario resolves to this method, not to the RunScenario type.
                permission = ZenvoNor.Provider.VM.VMware.RunScenario.GetDefaultDeployFilePermission();
            }

            // "EnableExecuteFile" defaults to 1, so only an explicit 0 blocks executive files. The
            // "EnableDeployFile" check below works the same way for configure files. Operation
            // types other than these two pass both checks.
            if ( permission.OperationType == DeployFileType.Executive &&
                 RegistryUtility.TryGetDword( "EnableExecuteFile", 1 ) == 0 )
            {
                return null;
            }

            if ( permission.OperationType == DeployFileType.Configure &&
                 RegistryUtility.TryGetDword( "EnableDeployFile", 1 ) == 0 )
            {
                return null;
            }
            
            ServerDefinition serverDefinition = DbUtil.GetServerDefinition( machine );
            
            return new RunScenario( manager, machine, scenario, permission, customProfile, serverGroup, serverDefinition );
        }
        
        #endregion

        #region IGetProtocolsFactory ƒƒ“ƒo

        // This factory has no manager parameter. It only answers Manual connections and uses the
        // machine's single VMServer manager, so zero or several managers yield null.
        public IGetProtocols GetProtocols( Machine machine, ConnectType connectType )
        {
            if ( !DbUtil.IsVMwareVirtualMachine( machine ) ) return null;
            if ( connectType != ConnectType.Manual ) return null;
            List<Manager> managers = DbUtil.GetManagers(machine, ManagerType.VMServer);
            if ( managers.Count != 1 ) return null;
            return  new GetProtocols( managers[0], machine, connectType );
        }
        
        #endregion

        #region ICheckProtocolFactory ƒƒ“ƒo
        
        // The machine must be a VMware virtual machine and the account must be Manual. The
        // protocol must also be non-null with AccountProtocol VMWare. The VMServer manager is
        // looked up from the machine, and exactly one is required.
        public ICheckProtocol CheckProtocol( Manager manager, Machine machine, MachineAccount account, Protocol protocol )
        {
            if ( !DbUtil.IsVMwareVirtualMachine( machine ) ) return null;
            if ( account == null || account.Type != ConnectType.Manual ) return null;
            if ( protocol == null || protocol.AccountProtocol != AccountProtocolType.VMWare ) return null;
            List<Manager> managers = DbUtil.GetManagers(machine, ManagerType.VMServer);
            if ( managers.Count != 1 ) return null;
            return  new CheckProtocol( managers[0], machine, account, protocol );
        }

        #endregion
        
        #region IConvertToTemplateFactory
        
        public IConvertToTemplate ConvertToTemplate( Manager manager, Machine vm, Scenario template, CustomProfile customProfile )
        {
            if ( !DbUtil.IsVMwareVirtualMachine( vm ) ) return null;
            
            return new ConvertToTemplate( manager, vm, template, customProfile );
        }
        
        #endregion
        
        #region IWaitForJobCompleteFactory

        // Each step declines rather than throws. A target that is not a Machine becomes null
        // through the "as" cast, a reference that is not a VMwareEvent is refused, and the machine
        // needs exactly one VMServer manager.
        public IWaitForJobComplete WaitForJobComplete( JobReference reference )
        {
            Machine machine = reference.Target as Machine;
            if (machine.IsNull())
                return null;

            if (!(reference.Reference is VMwareEvent))
                return null;

            List<Manager> managers = DbUtil.GetManagers(machine, ManagerType.VMServer);
            if ( managers.IsNull() || managers.Count != 1 ) return null;

            return new WaitForJobComplete(managers[0], machine, reference);
        }
        
        #endregion
        
        #region ISetMaintenanceStatusFactory

        public ISetMaintenanceStatus SetMaintenanceStatus(Manager manager, Machine machine, MaintenanceOwner maintenanceOwner, DiskMoveOption diskMoveOption)
        {
            // Maintenance status is set only on machines that DbUtil classes as VMware VM servers.
            if ( !DbUtil.IsVMwareVMServer( machine ) ) return null;
            return new SetMaintenanceStatus( manager, machine, maintenanceOwner, diskMoveOption );
        }
        
        #endregion
    }
}

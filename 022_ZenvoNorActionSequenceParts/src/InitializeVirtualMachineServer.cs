/*
 * Runs one action-sequence step that brings a virtual machine server host into a VM server group.
 * It validates its parameters, then picks a path from the install check, the host's current
 * VMServer type bit and whether a source machine was given. The paths combine the same helpers in
 * different orders: delete the host from its manager, wait for the host agent, add the host under
 * a manager built from the server definition, wait until the manager reports it connected,
 * initialize it through a provider operation, or, for a replacement, swap machine types and
 * datacenter links with the source machine in one transaction. The fields vmServerManager,
 * rootManager and datacenters are filled by GetVMServerMachineRelationInfo or AddVMServer and read
 * by later steps, so each path calls those first. Child parts and provider operations are kept in
 * fields so Cancel can reach them, the waits poll IsCanceled, and retry counts and timeouts come
 * from local machine registry values with built-in defaults.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.ConfigurationManagement;
using Microsoft.Win32;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Inputs arrive in PartsParams under the key constants below and are copied into fields by
    /// ValidateParameter at the start of Invoke; the replace path hands the refreshed target and
    /// source machines back under the same keys they came in on.
    /// </summary>
    public class InitializeVirtualMachineServer : PartBase
    {
        /// <summary>
        /// The name of vm server machine.
        /// </summary>
        private const string VMSERVERMACHINE = "vmServerMachine";
        /// <summary>
        /// The name of server definition.
        /// </summary>
        private const string SERVERDEFINITION = "serverDefinition";
        /// <summary>
        /// The name of server group.
        /// </summary>
        private const string SERVERGORUP = "serverGroup";
        /// <summary>
        /// The name of src vm server machine.
        /// </summary>
        private const string SRCVMSERVERMACHINE = "srcVmServerMachine";
        /// <summary>
        /// Registry path
        /// </summary>
        private const string registryPath = @"SOFTWARE\CALTETIX\PVM\ActionSequence";
        #region private field
        /// <summary>
        /// Target host; ValidateParameter replaces it with the reloaded copy, and the replace path
        /// replaces it again with the refreshed model.
        /// </summary>
        private Machine vmServerMachine;
        /// <summary>
        /// Taken from the parameters, or read for the target machine when none is supplied;
        /// MakeVMSManagerInfo reads its host name and IP definitions from it.
        /// </summary>
        private ServerDefinition serverDefinition;
        private ServerGroup serverGroup;
        /// <summary>
        /// Source machine of a replacement; null selects the seamless, failover or deploy paths in
        /// the non-install branch.
        /// </summary>
        private Machine srcVmServerMachine;
        /// <summary>
        /// Manager the host is registered under. GetVMServerMachineRelationInfo sets it, and
        /// AddVMServer overwrites it with the manager the add step returns; later waits and the
        /// initialize call use whichever value was set last, and MakeVMSManagerInfo falls back to
        /// its credentials.
        /// </summary>
        private Manager vmServerManager;
        /// <summary>
        /// First manager of a root type found for the host by GetVMServerMachineRelationInfo; it is
        /// used only in the group match check.
        /// </summary>
        private Manager rootManager;
        /// <summary>
        /// Datacenter groups of the host; GetVMServerMachineRelationInfo raises a failure instead
        /// of leaving it empty, and ExchangeVMServer uses only its first entry.
        /// </summary>
        private PhysicalGroupCollection datacenters;
        /// <summary>
        /// The child parts are kept in fields so Cancel can forward to whichever of them have been
        /// created; each call replaces the stored instance.
        /// </summary>
        private AddVirtualMachineServer addVMServerOperation;
        private DeleteVirtualMachineServer deleteVMServerOperation;
        private DisconnectDVSwitch disconnectDVSwitchOperation;
        #endregion

        #region constructor

        /// <summary>
        /// the constructor of InitializeVirtualMachineServer
        /// </summary>
        public InitializeVirtualMachineServer()
        {
            // Declares the expected parameter keys with their types; the machine key is also
            // registered as a write lock target.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(VMSERVERMACHINE, typeof(Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERDEFINITION, typeof(ServerDefinition)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERGORUP, typeof(ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SRCVMSERVERMACHINE, typeof(ServerGroup)));
            this.LockTarget.AddLockTargetKey(VMSERVERMACHINE, ASLockManager.LockAction.Write, true);
            this.PartsDescription = Resource.InitializeVirtualMachineServer_PartsDescription;
        }

        #endregion

        #region vps override

        /// <summary>
        /// lock
        /// </summary>
        public override void Lock()
        {
            //Lock ServerDefinition + Write
            ServerDefinition targetServerDefinition = PartsParams[SERVERDEFINITION] as ServerDefinition;
            // The server definition parameter is optional, so its write lock is only added when
            // one was supplied; a definition that ValidateParameter later reads from the store is
            // not locked by this part.
            if (targetServerDefinition != null)
            {
                this.LockTarget.AddLockTargetId(targetServerDefinition.Identifier,
                    ASLockManager.LockAction.Write,
                    true);
            }
            // Called after the id is added, so the definition is among the registered targets when
            // locking proceeds.
            base.Lock();
        }

        /// <summary>
        /// invoke
        /// </summary>
        public override void Invoke()
        {
            //validate input parameters
            this.ValidateParameter();

            //the actionsequence must run on VMServer Group
            if (serverGroup.Type != ServerGroupType.VMServer)
            {
                // Any group type other than VMServer ends Invoke here with only a warning and no
                // exception.
                Logger(DLevel.WARN, string.Format("MachineType is not VMServer({0})", serverGroup.Type.ToString()));
                return;
            }
            // The specification decides between the install branch and the other scenarios from
            // the machine, the group and the definition.
            CanMachineRegisterToVMServerGroup spec = new CanMachineRegisterToVMServerGroup(vmServerMachine, serverGroup, serverDefinition);

            //Logic of Install Scenario
            if (spec.IsInstallScenario())
            {
                //get DataCenter information
                PhysicalGroup datacenter = this.MakeDataCenterInfo(serverGroup);

                //get HostProfile
                CustomProfile hostProfile = VMOperationUtil.GetHostProfile(serverDefinition);

                //get Manager information
                Manager manager = this.MakeVMSManagerInfo(hostProfile);

                // The VMServer bit is tested with a mask, so a type that combines it with other
                // bits still takes this branch; a host that already has it is deleted from its
                // current manager before it is added again.
                if (((int)vmServerMachine.Type & (int)MachineType.VMServer) == (int)MachineType.VMServer)
                {
                    //get vmserver host Manager information
                    this.GetVMServerMachineRelationInfo(vmServerMachine);

                    //special Deploy(MoveFor DVS) : 
                    // server group of target vmserver == phase1 already registered vm server group
                    if (VMOperationUtil.IsMatchVMServerGroup(rootManager, datacenters, serverGroup))
                    {
                        //delete vm server host
                        this.DeleteVMServer(vmServerManager, vmServerMachine);

                        //wait for hostagent
                        this.CallWaitForHostAgent(vmServerMachine, vmServerManager, datacenter);

                        //register vm server machine
                        this.AddVMServer(vmServerMachine, vmServerManager, datacenter);

                        //invoke vmserver initialize
                        this.InvokeInitalizeVMServer(vmServerManager, serverDefinition, hostProfile);
                        // Wait and add use vmServerManager as found by the relation lookup; after
                        // AddVMServer it holds the manager returned by the add step, which the
                        // initialize call then uses.
                        return;
                    }
                    //special Deploy(MoveFor RootVC) : 
                    //server group of target vmserver != phase1 already registered vm server group.
                    else
                    {
                        //delete vm server host
                        this.DeleteVMServer(vmServerManager, vmServerMachine);

                        //wait for hostagent
                        this.CallWaitForHostAgent(vmServerMachine, manager, datacenter);

                        //register vm server machine
                        this.AddVMServer(vmServerMachine, manager, datacenter);

                        //invoke vmserver initialize
                        this.InvokeInitalizeVMServer(vmServerManager, serverDefinition, hostProfile);
                        // Unlike the matching-group branch, the wait and add here target the
                        // manager built from the server definition, while the delete goes through
                        // the manager found for the host, so the host leaves its current
                        // registration before joining the new one.
                        return;
                    }
                }
                //normal Deploy or Split (new deploy sequence case)
                else
                {
                    //wait for hostagent
                    this.CallWaitForHostAgent(vmServerMachine, manager, datacenter);

                    //register vm server machine
                    this.AddVMServer(vmServerMachine, manager, datacenter);

                    //invoke vmserver initialize
                    this.InvokeInitalizeVMServer(vmServerManager, serverDefinition, hostProfile);
                    // A host without the VMServer bit has no existing registration to delete, and
                    // vmServerManager is set by AddVMServer before initialization.
                    return;
                }
            }

            //Logic of other scenario
            //Correct module is needed to perform
            else
            {
                // No source machine means this is not a replacement; the else branch below handles
                // replacement, where the source machine's subtype and type decide which sub-path
                // runs.
                if (srcVmServerMachine == null)
                {
                    //Seamless or Failover case
                    //even if the input parameter is one machine, that machine might be vm server machine (phase2) or 
                    //even things like above, vm server machine doesn't have below two entities. So we need to get 
                    //something like datacenter, root manager, and vmserver resource group, current-registered-vm-server.  

                    if (((int)vmServerMachine.Type & (int)MachineType.VMServer) == (int)MachineType.VMServer)
                    {
                        //get vmserver host machines relational entities 
                        this.GetVMServerMachineRelationInfo(vmServerMachine);

                        //especially server group of target vmserver == phase1 already registered vm server group

                        //VM server host machine already knows his root vc. we have to check whether the 
                        //specified group and actual existing root vc groups are same.

                        if (VMOperationUtil.IsMatchVMServerGroup(rootManager, datacenters, serverGroup))
                        {
                            //special Deploy(MoveFor DVS) : 
                            //---------------------------------
                            //vm server host has been already registered his root vc group. So nothing to do little bit further.
                            //But if the root vc connecion has been done, nothing to do. If not, root vc connection solicitation is required.

                            //Seamless/Failover : -----------------
                            //In case of split deploy, this case can be happened. because vm server host is already registered into the phase1.

                            //wait for connected vms (instead of invoke vmserver initialize)
                            this.WaitForConnectedVMS(vmServerManager);
                            // The host is already under the matching root, so only the connection
                            // is awaited; WaitForConnectedVMS itself attempts a connect when the
                            // status is Disconnected.
                            return;
                        }
                        //especially server group of target vmserver != phase1 already registered vm server group
                        else
                        {
                            //special Deploy(MoveFor RootVC) : ---------------
                            //this case means a new root vc is entered into the game.
                            //wait for connection, disconnect dvswitch, then delete and register the vm server host again.

                            this.WaitForConnectedVMS(vmServerManager);
                            // Steps run in this order: wait for the connection, force-release the
                            // DVSwitch, delete from the old manager, then add under a manager and
                            // datacenter built from the server definition and server group.
                            this.CallDisconnectDVSwitch(vmServerMachine);
                            this.DeleteVMServer(vmServerManager, vmServerMachine);
                            this.AddVMServer(vmServerMachine, this.MakeVMSManagerInfo(), this.MakeDataCenterInfo(serverGroup));
                            return;
                        }
                    }
                    //normal Deploy
                    else
                    {
                        //wait for hostagent 
                        PhysicalGroup datacenter = this.MakeDataCenterInfo(serverGroup);
                        // A manager built from the definition is used for the host agent wait; the
                        // add call below builds another one the same way, repeating the IP,
                        // profile and credential lookups.
                        Manager manager = this.MakeVMSManagerInfo();
                        this.CallWaitForHostAgent(vmServerMachine, manager, datacenter);

                        //register to vm server
                        this.AddVMServer(vmServerMachine, this.MakeVMSManagerInfo(), this.MakeDataCenterInfo(serverGroup));
                        return;
                    }
                }
                else
                {
                    //replace case
                    if ((srcVmServerMachine.MachineSubType & MachineSubType.VMwareServer) == MachineSubType.VMwareServer)
                    {
                        // When the source has the VMwareServer subtype, only the target's
                        // relations are loaded and its connection awaited; no types are exchanged
                        // and nothing is returned. A source with neither that subtype nor the
                        // VMServer bit leads to no action at all.
                        this.GetVMServerMachineRelationInfo(vmServerMachine);

                        this.WaitForConnectedVMS(vmServerManager);
                    }
                    else if ((srcVmServerMachine.Type & MachineType.VMServer) == MachineType.VMServer)
                    {
                        //VM server host machine replace case

                        //No.1 get current existing vmserver machine relationship model
                        this.GetVMServerMachineRelationInfo(srcVmServerMachine);

                        //No.2 exchange machine type 
                        this.ExchangeVMServer();

                        //No.3 wait for connect vms
                        this.WaitForConnectedVMS(vmServerManager);

                        vmServerMachine.Name = "";
                        // Both machines are refreshed through the RefreshMachine part and then
                        // reloaded, so the values handed back carry the exchanged types and links.
                        this.CallRefreshMachineParts(vmServerMachine);
                        this.CallRefreshMachineParts(srcVmServerMachine);
                        vmServerMachine = this.RefreshVMSModel(vmServerMachine);
                        srcVmServerMachine = this.RefreshVMSModel(srcVmServerMachine);
                        // The refreshed models replace the fields and are published as return
                        // values under the same keys used for the inputs.
                        this.SetReturnValue(VMSERVERMACHINE, vmServerMachine);
                        this.SetReturnValue(SRCVMSERVERMACHINE, srcVmServerMachine);
                    }
                }
            }
        }

        /// <summary>
        /// Asks the factory for an initialize operation for the given manager; when none is
        /// supported the step is skipped without error. The operation is stored in Operation so
        /// Cancel can stop it, and failures are logged, marked in StatusDescription and rethrown
        /// unchanged.
        /// </summary>
        private void InvokeInitalizeVMServer(Manager manager, ServerDefinition serverDef, CustomProfile customProfile)
        {
            //create operation
            this.Operation = OperationFactory.InitializeVMServer(manager, serverDef, customProfile);
            if (Operation == null)
            {
                //no supported operation
                return;
            }
            try
            {
                //invoke operation
                ProviderOperation operation = new ProviderOperation(this);
                operation.InvokeOperation(Operation);
            }
            catch (Exception ex)
            {
                //exception thrown from the va prov
                //output log
                Logger(DLevel.WARN, ex.GetType().Name);
                Logger(DLevel.WARN, ex.Message);

                StatusDescription = Resource.InitializeVirtualMachineServer_Fail;

                throw;
            }
        }

        /// <summary>
        /// cancel
        /// </summary>
        public override void Cancel()
        {
            // Base cancellation runs first; the provider operation is cancelled only when it
            // supports cancelling and is still busy. Operation holds whichever provider operation
            // was created last, so earlier ones are not reached here.
            base.Cancel();

            if (this.Operation != null && this.Operation.CancelSupported && this.Operation.IsBusy)
            {
                this.Operation.Cancel();
            }

            // Child parts are cancelled whenever they exist, including ones that already finished.
            if (this.addVMServerOperation != null)
            {
                this.addVMServerOperation.Cancel();
            }
            if (this.deleteVMServerOperation != null)
            {
                this.deleteVMServerOperation.Cancel();
            }
            if (this.disconnectDVSwitchOperation != null)
            {
                this.disconnectDVSwitchOperation.Cancel();
            }
        }

        #endregion

        #region private method
        /// <summary>
        /// Validate Parameter
        /// </summary>
        private void ValidateParameter()
        {
            // Fills the fields every later step reads; Invoke calls this first, so the helpers
            // rely on vmServerMachine, serverGroup and serverDefinition being non-null.
            this.vmServerMachine = this.PartsParams[VMSERVERMACHINE] as Machine;
            if (this.vmServerMachine == null)
            {
                ThrowArgumentException(Resource.Part_MachineInfo);
            }
            // Reload works on the field by reference, so the field may be replaced; a false result
            // is reported with the same message as a missing machine.
            if (!Reload(ref this.vmServerMachine))
            {
                ThrowArgumentException(Resource.Part_MachineInfo);
            }

            this.serverGroup = this.PartsParams[SERVERGORUP] as ServerGroup;
            if (this.serverGroup == null)
            {
                ThrowArgumentException(Resource.Part_ServerGroupInfo);
            }

            this.serverDefinition = this.PartsParams[SERVERDEFINITION] as ServerDefinition;
            if (this.serverDefinition == null)
            {
                // Without a definition parameter, the one recorded for the target machine is read
                // instead; only when that also yields nothing is it an error.
                this.serverDefinition = DataAccess.ServerDefinition.Read(this.vmServerMachine);
                if (this.serverDefinition == null)
                {
                    ThrowArgumentException(Resource.Part_ServerDefinitionInfo);
                }
            }
            // The source machine is optional; because of the as cast, a value that isn't a Machine
            // also ends up null, which Invoke treats as no replacement.
            this.srcVmServerMachine = this.PartsParams[SRCVMSERVERMACHINE] as Machine;
        }

        /// <summary>
        /// Loads the host's manager, root manager and datacenters into the shared fields, and
        /// raises an operation failure when the manager is missing, no root-type manager exists or
        /// no DataCenter group is found. The parameter shadows the field of the same name, so the
        /// replace path can load relations for the source machine instead of the target.
        /// </summary>
        private void GetVMServerMachineRelationInfo(Machine vmServerMachine)
        {
            //get manager for register vm server machine
            this.vmServerManager = DataAccess.Manager.Find(vmServerMachine);
            if (this.vmServerManager == null)
            {
                ThrowFailOperationException(Resource.InitializeVirtualMachineServer_CannotGetVMServerInfo);
            }
            foreach (Manager existingManager in DataAccess.Manager.Enumerate(vmServerMachine))
            {
                // The first manager of one of these six types is taken as root; when several
                // exist, enumeration order decides.
                if (existingManager.Type == ManagerType.VCenter ||       //VC
                    existingManager.Type == ManagerType.vCenterforHV ||     //VC
                    existingManager.Type == ManagerType.JVMManager ||         //RCVC
                    existingManager.Type == ManagerType.JVMManagerforHV ||        //RCVC
                    existingManager.Type == ManagerType.KVMScvmmService ||    //SCVMM
                    existingManager.Type == ManagerType.HyperVScvmmService    //SCVMM
                    )
                {
                    rootManager = existingManager;
                    break;
                }
            }
            if (rootManager == null)
            {
                ThrowFailOperationException(Resource.InitializeVirtualMachineServer_CannotGetManagerInfo);
            }
            // A new collection is built on each call, so datacenters from an earlier lookup are
            // discarded.
            this.datacenters = new PhysicalGroupCollection();

            foreach (PhysicalGroup group in DataAccess.PhysicalGroup.Enumerate(vmServerMachine))
            {
                if (group.Type == PhysicalGroupType.DataCenter)
                {
                    this.datacenters.Add(group);
                }
            }

            if (this.datacenters.Count == 0)
            {
                ThrowFailOperationException(Resource.InitializeVirtualMachineServer_CannotGetDatacenterInfo);
            }
        }

        /// <summary>
        /// Adds the host through the AddVirtualMachineServer part with retries. Counts come from
        /// the registry, defaulting to 5 attempts and 30 seconds, so with defaults a persistently
        /// failing add sleeps four times, about two minutes plus the attempts themselves, before
        /// the last OperationException is raised as a failure. Any other exception fails at once
        /// with no retry. On success the manager the part leaves in its parameters replaces
        /// vmServerManager.
        /// </summary>
        private void AddVMServer(Machine machine, Manager manager, PhysicalGroup datacenter)
        {
            this.addVMServerOperation = new AddVirtualMachineServer();
            // Status changes of the child part are mirrored into this part's StatusDescription.
            this.addVMServerOperation.StatusDescriptionEventHandler += this.UpdateDescription;

            int retryCount = (int)GetValue(registryPath, "AddVMServerRetryCounter", 5);
            int retryWait = (int)GetValue(registryPath, "AddVMServerSleepTimer", 30);
            Logger(DLevel.TRACE, "Retry Times:{0} WaitFixedTime:{1}sec", retryCount, retryWait);
            // A retry count of zero or less runs no attempt, and the method returns without adding
            // anything.
            for (int i = 0; i < retryCount; i++)
            {
                // The parameter set is rebuilt for every attempt.
                Dictionary<string, object> parts = new Dictionary<string, object>();
                parts.Add("vmServerManager", manager);
                parts.Add(VMSERVERMACHINE, machine);
                parts.Add("datacenter", datacenter);

                this.addVMServerOperation.SetPartsParameter(JobId, this.stage, parts);
                try
                {
                    // Lock and Invoke run inside the try so the finally block unlocks after every
                    // attempt, whether it succeeded, will be retried or failed.
                    this.addVMServerOperation.Lock();
                    this.addVMServerOperation.Invoke();
                    this.vmServerManager = (Manager)this.addVMServerOperation.PartsParameters["vmServerManager"];
                    break;
                }
                catch (OperationException ex)
                {
                    Logger(DLevel.ERROR, ex.GetType().Name);
                    Logger(DLevel.ERROR, ex.Message);

                    // Only the final attempt turns the error into a failure; earlier ones wait
                    // retryWait seconds and loop again.
                    if (i == retryCount - 1)
                    {
                        StatusDescription = Resource.InitializeVirtualMachineServer_Fail;
                        ThrowFailOperationException(string.Format(Resource.AddVirtualMachineServer_Fail, VMOperationUtil.GetHostName(manager)));
                    }
                    Thread.Sleep(1000 * retryWait);
                    continue;
                }
                catch (Exception ex)
                {
                    Logger(DLevel.ERROR, ex.GetType().Name);
                    Logger(DLevel.ERROR, ex.Message);

                    StatusDescription = Resource.InitializeVirtualMachineServer_Fail;
                    ThrowFailOperationException(string.Format(Resource.AddVirtualMachineServer_Fail, VMOperationUtil.GetHostName(manager)));
                }
                finally
                {
                    this.addVMServerOperation.Unlock();
                }
            }
        }

        /// <summary>
        /// Removes the host from the given manager through the DeleteVirtualMachineServer part with
        /// IgnoreRunningStatus set to true. There is no retry: any exception is logged and raised
        /// as an operation failure naming the manager's host, and the part is unlocked in every
        /// case.
        /// </summary>
        private void DeleteVMServer(Manager manager, Machine machine)
        {
            this.deleteVMServerOperation = new DeleteVirtualMachineServer();
            Dictionary<string, object> parts = new Dictionary<string, object>();
            parts.Add("vmServerManager", manager);
            parts.Add(VMSERVERMACHINE, machine);
            parts.Add("IgnoreRunningStatus", true);
            this.deleteVMServerOperation.SetPartsParameter(this.JobId, this.stage, parts);
            this.deleteVMServerOperation.StatusDescriptionEventHandler += this.UpdateDescription;

            try
            {
                //lock
                this.deleteVMServerOperation.Lock();

                //invoke
                this.deleteVMServerOperation.Invoke();
            }
            catch (Exception ex)
            {
                Logger(DLevel.ERROR, ex.GetType().Name);
                Logger(DLevel.ERROR, ex.Message);

                StatusDescription = Resource.InitializeVirtualMachineServer_Fail;
                ThrowFailOperationException(string.Format(Resource.DeleteVirtualMachineServer_Fail, VMOperationUtil.GetHostName(manager)));
            }
            finally
            {
                //unlock
                this.deleteVMServerOperation.Unlock();
            }
        }

        /// <summary>
        /// Waits for the host agent through the provider operation for the manager, machine and
        /// datacenter. The parameter names shadow the fields, so callers choose which manager is
        /// used. An unsupported operation is skipped, and errors are logged and rethrown unchanged.
        /// </summary>
        private void CallWaitForHostAgent(Machine vmServerMachine, Manager vmServerManager, PhysicalGroup dataCenter)
        {
            //create operation
            this.Operation = OperationFactory.WaitForHostAgent(vmServerManager, vmServerMachine, dataCenter);
            if (Operation == null)
            {
                //no supported operation
                return;
            }
            try
            {
                //invoke operation
                ProviderOperation operation = new ProviderOperation(this);
                operation.InvokeOperation(Operation);
            }
            catch (Exception ex)
            {
                Logger(DLevel.WARN, ex.GetType().Name);
                Logger(DLevel.WARN, ex.Message);

                StatusDescription = Resource.InitializeVirtualMachineServer_Fail;

                throw;
            }
        }

        /// <summary>
        /// Builds connection data without a preloaded profile, so the host profile is read from the
        /// server definition.
        /// </summary>
        private Manager MakeVMSManagerInfo()
        {
            return this.MakeVMSManagerInfo(null);
        }

        /// <summary>
        /// Builds an unsaved Manager carrying the host's address, host name, user and password,
        /// taken from the server definition and its host profile. All four are required, and each
        /// missing value ends in a status failure with its own message.
        /// </summary>
        private Manager MakeVMSManagerInfo(CustomProfile customProfile)
        {
            Manager manager = new Manager();

            //Ip Address
            foreach (IpAddressDefinition ipdefinition in DataAccess.IPAddressDefinition.Enumerate(this.serverDefinition))
            {
                //Use NIC0 Address
                if (ipdefinition.NicIndex == 1
                    && ipdefinition.NicNumber == 1)
                {
                    manager.IpAddress = ipdefinition.IpAddress;
                    break;
                }
            }
            if (manager.IpAddress == null)
            {
                ThrowFailStatusException(@Resource.InitializeVirtualMachineServer_CannotGetVMSIpSetting);
            }

            //Use HostName
            if (customProfile == null)
            {
                customProfile = VMOperationUtil.GetHostProfile(this.serverDefinition);
            }
            // A supplied profile is used as it is; otherwise the definition's host profile is
            // read, and having none at all is a failure.
            if (customProfile == null)
            {
                Logger(DLevel.ERROR, "Can not get customProfile.");
                ThrowFailStatusException(@Resource.InitializeVirtualMachineServer_CannotgetDomainDefinition);
            }

            if (customProfile.OsCustomDefinition != null && !string.IsNullOrEmpty(customProfile.OsCustomDefinition.DomainSuffix))
            {
                // With a domain suffix the host name is qualified, e.g. host name vms01 and suffix
                // example.local give vms01.example.local; without one the bare host name is used.
                string hnName = string.Format(@"{0}.{1}", serverDefinition.HostName, customProfile.OsCustomDefinition.DomainSuffix);
                Logger(DLevel.INFO, @"HostName[{0}] DomainSuffix[{1}]", hnName, customProfile.OsCustomDefinition.DomainSuffix);
                manager.HostName = hnName;
            }
            else
            {
                manager.HostName = this.serverDefinition.HostName;
            }

            if (string.IsNullOrEmpty(manager.HostName))
            {
                Logger(DLevel.ERROR, @"Can not get hostname.");
                ThrowFailStatusException(@Resource.InitializeVirtualMachineServer_CannotgetHostName);
            }

            //Use UserId
            if (customProfile.OsCustomSetting != null && !string.IsNullOrEmpty(customProfile.OsCustomSetting.DefaultAccount))
            {
                // User id precedence: the profile's default account, then the user of the current
                // vmServerManager, then a built-in name chosen by OS type.
                manager.UserId = customProfile.OsCustomSetting.DefaultAccount;
                Logger(DLevel.INFO, "UserId:{0} from customprofile.", manager.UserId);
            }
            else if (vmServerManager != null && !string.IsNullOrEmpty(vmServerManager.UserId))
            {
                manager.UserId = vmServerManager.UserId;
                Logger(DLevel.INFO, "UserId:{0} from vmServerManager.", manager.UserId);
            }
            else
            {
                // Windows, WindowsX64 and Others map to Administrator, Linux and LinuxX64 to root;
                // the two checks never both match, and a profile without OsCustomSetting matches
                // neither.
                if (this.IsWindowsGroup(customProfile))
                {
                    manager.UserId = @"Administrator";
                }
                if (this.IsLinuxGroup(customProfile))
                {
                    manager.UserId = @"root";
                }
                if (manager.UserId != null)
                {
                    Logger(DLevel.INFO, "UserId:{0} from Group Type.", manager.UserId);
                }
            }

            if (manager.UserId == null)
            {
                ThrowFailStatusException(@Resource.InitializeVirtualMachineServer_CannotGetVMSAccount);
            }

            //Use Password
            if (customProfile.OsCustomSetting != null && customProfile.OsCustomSetting.DefaultPassword != null)
            {
                // Password precedence mirrors the user id, except that an empty default password
                // is accepted because only null is checked, and the last fallback applies only to
                // Linux profiles.
                manager.Password = customProfile.OsCustomSetting.DefaultPassword;
            }
            else if (vmServerManager != null && vmServerManager.Password != null)
            {
                manager.Password = vmServerManager.Password;
            }
            else if (IsLinuxGroup(customProfile))
            {
                // For Linux the VMSRootPassword general parameter is read in its own transaction;
                // an absent parameter leaves the password null, which the check below rejects,
                // while a read error fails at once.
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.GeneralParameter generalParameter =
                        transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.GeneralParameter>();
                    try
                    {
                        GeneralParameter powParam = generalParameter.Read(@"VMSRootPassword");
                        if (powParam != null)
                        {
                            manager.Password = powParam.Value;
                        }
                    }
                    catch(Exception ex)
                    {
                        Logger(DLevel.WARN, ex.GetType().Name);
                        Logger(DLevel.WARN, ex.Message);

                        //can't get password
                        ThrowFailStatusException(@Resource.InitializeVirtualMachineServer_CannotGetVMSPassword);
                    }
                }
            }
            if (manager.Password == null)
            {
                ThrowFailStatusException(@Resource.InitializeVirtualMachineServer_CannotGetVMSPassword);
            }

            return manager;
        }

        /// <summary>
        /// Decide whether the custom profile is windows based or not.
        /// </summary>
        /// <param name="profile">specified custom profile</param>
        /// <returns>If windows based, return true.</returns>
        private bool IsWindowsGroup(CustomProfile profile)
        {
            // Others counts as Windows here, so such profiles fall back to the Administrator
            // account.
            if (profile.OsCustomSetting != null)
            {
                if (profile.OsCustomSetting.OperatingSystemType == OperatingSystemType.Windows ||
                    profile.OsCustomSetting.OperatingSystemType == OperatingSystemType.WindowsX64 ||
                    profile.OsCustomSetting.OperatingSystemType == OperatingSystemType.Others)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Decide whether the custom profile is linux based or not.
        /// </summary>
        /// <param name="profile">specified custom profile</param>
        /// <returns>If linux based, return true.</returns>
        private bool IsLinuxGroup(CustomProfile profile)
        {
            if (profile.OsCustomSetting != null && 
                (profile.OsCustomSetting.OperatingSystemType == OperatingSystemType.Linux
                || profile.OsCustomSetting.OperatingSystemType == OperatingSystemType.LinuxX64))
            {
                //Linux
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resolves the server group's datacenter from its ResourceGroupId. The id check raises an
        /// operation failure, while a missing record is reported as an argument error.
        /// </summary>
        private PhysicalGroup MakeDataCenterInfo(ServerGroup servergroup)
        {
            if (servergroup.ResourceGroupId == Guid.Empty)
            {
                ThrowFailOperationException(Resource.InitializeVirtualMachineServer_CannotGetDatacenter);
            }

            PhysicalGroup datacenter = DataAccess.PhysicalGroup.Read(servergroup.ResourceGroupId);
            if (datacenter == null)
            {
                ThrowArgumentException(Resource.Part_DatacenterInfo);
            }
            return datacenter;
        }

        /// <summary>
        /// Reads a value from the local machine registry key at the given path and returns the
        /// default when the value is absent. Callers cast the result to int.
        /// </summary>
        private object GetValue(string registryPath, string key, object defaultValue)
        {
            object ret = defaultValue;

            // If the key can't be opened, OpenSubKey returns null; using accepts that, and the
            // exception from calling GetValue on it is caught, so the default is returned.
            using (RegistryKey winKey = Registry.LocalMachine.OpenSubKey(registryPath))
            {
                try
                {
                    ret = winKey.GetValue(key, defaultValue);
                }
                catch
                {
                    //no processing
                }
            }
            return ret;
        }

        /// <summary>
        /// Exchange machine type between target vmserver and suceeded vm server(replaced src machine) 
        /// </summary>
        private void ExchangeVMServer()
        {
            // check target vmserver's machine type.
            if ((this.vmServerMachine.Type & MachineType.VMServer) == MachineType.VMServer)
            {
                //target vm server host already has VMServer bit flag.
                //Raise an error.
                ThrowFailOperationException(string.Format(Resource.InitializeVirtualMachineServer_FailReplace_TargetIsVMServer, vmServerMachine.Name));
            }
            else
            {
                //exchange a MachineType VMserver each other
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    // All updates share one transaction and are committed together: the machine
                    // types are swapped, the manager is pointed at the target machine, and
                    // datacenter membership moves from source to target. It needs the relation
                    // fields loaded for the source machine and a target without the VMServer bit,
                    // checked above.
                    ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                    ZenvoNor.ConfigurationManagement.Dao.Manager managerDao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
                    ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup physDao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup>();

                    //Exchange a machinetype each other.
                    MachineType tempType = vmServerMachine.Type;
                    // Example: if the source holds the VMServer type and the target a plain type,
                    // afterwards the target holds VMServer and the source the plain type. The
                    // in-memory objects are changed before the store updates run.
                    vmServerMachine.Type = srcVmServerMachine.Type;
                    srcVmServerMachine.Type = tempType;
                    machineDao.Update(vmServerMachine);
                    machineDao.Update(srcVmServerMachine);

                    //Exchange manager machine id
                    vmServerManager.InstalledMachineId = vmServerMachine.Identifier;
                    managerDao.Update(this.vmServerManager);

                    //Target Machine(VMServer) is connect to the datacenter
                    List<Machine> machines = new List<Machine>();
                    machines.Add(vmServerMachine);
                    // Only the first datacenter of the source host is moved;
                    // GetVMServerMachineRelationInfo makes sure there is at least one.
                    machineDao.Connect(this.datacenters[0], machines);

                    //Replaced Machine(VMServer) is disconnect from the datacenter
                    machines.Clear();
                    machines.Add(srcVmServerMachine);
                    machineDao.Disconnect(this.datacenters[0], machines);

                    tran.Commit();
                }
            }
        }

        /// <summary>
        /// Runs the RefreshMachine part for one machine with all collect targets, normal priority
        /// and no machine reservation. Failures are logged and raised as an operation failure, and
        /// the part is unlocked in every case.
        /// </summary>
        private void CallRefreshMachineParts(Machine machine)
        {
            RefreshMachine refreshMachine = new RefreshMachine();
            Dictionary<string, object> parts = new Dictionary<string, object>();
            parts.Add("Machines", null);
            parts.Add("Machine", machine);
            parts.Add("CollectTargetRequest", CollectTargetMap.All);
            parts.Add("CollectPriority", CollectPriority.Normal);
            parts.Add("ReserveMachineRequest", false);
            refreshMachine.SetPartsParameter(this.JobId, this.stage, parts);

            try
            {
                //lock
                refreshMachine.Lock();

                //invoke
                refreshMachine.Invoke();
            }
            catch (Exception ex)
            {
                Logger(DLevel.ERROR, ex.GetType().Name);
                Logger(DLevel.ERROR, ex.Message);

                StatusDescription = Resource.InitializeVirtualMachineServer_Fail;
                ThrowFailOperationException(string.Format("Failed RefreshMachine{0}.", machine.Name));
            }
            finally
            {
                //unlock
                refreshMachine.Unlock();
            }
        }

        /// <summary>
        /// Refresh MachineData
        /// </summary>
        /// <param name="machine"></param>
        /// <returns></returns>
        private Machine RefreshVMSModel(Machine machine)
        {
            // Reloads the machine from the store; a machine that no longer exists is raised as a
            // failure rather than returned as null.
            machine = VMOperationUtil.RefreshModel<Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>(machine);
            if (machine == null)
            {
                ThrowFailOperationException("VMServerMachine doesn't exist.");
            }
            return machine;
        }

        /// <summary>
        /// Polls the manager's connection status every 10 seconds until it is Connected, for up to
        /// Startup_PollingTimeout_VMServer_VMware seconds from the registry, 1800 by default, so
        /// about 180 polls before a TimeoutException. A Disconnected status triggers a connect
        /// attempt, whose success ends the wait and whose failure keeps polling; other statuses
        /// just wait. Cancellation is checked before every poll.
        /// </summary>
        private void WaitForConnectedVMS(Manager vmServerManager)
        {
            int waitTimeout = (int)GetValue(registryPath, "Startup_PollingTimeout_VMServer_VMware", 1800);

            IGetConnectionStatus getStatus = OperationFactory.GetConnectionStatus(vmServerManager);
            // Without a status operation the connection can't be observed, so a fixed wait stands
            // in for it.
            if (getStatus == null)
            {
                Logger(DLevel.ERROR, "GetConnectionStatus {0} : not supported", VMOperationUtil.GetHostName(vmServerManager));
                WaitFixedTime();
                return;
            }
            // TimeSpan(0, 0, n) is n seconds, so 1800 sets a deadline 30 minutes ahead.
            DateTime tm = DateTime.Now + new TimeSpan(0, 0, waitTimeout);
            ConnectionStatus now = 0;
            while (DateTime.Now < tm)
            {
                if (this.IsCanceled)
                {
                    this.ThrowCancelException();
                }

                // Errors from the status query are not retried; they propagate out of the wait.
                now = CallGetConnectionStatus(getStatus, vmServerManager);
                if (now == ConnectionStatus.Connected)
                {
                    return;
                }
                else if (now == ConnectionStatus.Disconnected)
                {
                    bool ret = CallConnectVMServer(vmServerManager);
                    if (ret)
                    {
                        return;
                    }
                }
                Thread.Sleep(10000);
            }
            // Reached only after the deadline passes without a Connected status or a successful
            // connect.
            throw new TimeoutException(string.Format(Resource.InitializeVirtualMachineServer_WaitConnectionTimeOut, this.vmServerMachine.Name));
        }

        /// <summary>
        /// Invokes the status operation and rethrows any exception it recorded instead of returning
        /// a status.
        /// </summary>
        private ConnectionStatus CallGetConnectionStatus(IGetConnectionStatus operation, Manager vmServerManager)
        {
            operation.Invoke();
            if (operation.Exception != null)
            {
                Logger(DLevel.ERROR, "GetConnectionStatus {0} : failed --> {1}", VMOperationUtil.GetHostName(vmServerManager), operation.Exception.Message);
                throw operation.Exception;
            }

            Logger(DLevel.TRACE, "GetConnectionStatus {0} : {1}", VMOperationUtil.GetHostName(vmServerManager), operation.ConnectionStatus);
            return operation.ConnectionStatus;
        }

        /// <summary>
        /// Returns true when the wait should end and false when it should poll again. With no
        /// connect operation available it waits the fixed time, unless the source machine has the
        /// VMwareServer subtype, and reports success either way. A failing connect is swallowed and
        /// reported as false.
        /// </summary>
        private bool CallConnectVMServer(Manager vmServerManager)
        {
            //create operation
            this.Operation = OperationFactory.ConnectVMServer(vmServerManager);
            if (this.Operation == null)
            {
                //no supported operation
                if (srcVmServerMachine == null || (srcVmServerMachine.MachineSubType & MachineSubType.VMwareServer) != MachineSubType.VMwareServer)
                {
                    Logger(DLevel.DEBUG, "Because the virtual machine server is ESXi, it waits during the fixed time.");
                    this.WaitFixedTime();
                }
                return true;
            }

            try
            {
                //invoke operation
                ProviderOperation operation = new ProviderOperation(this);
                operation.InvokeOperation(Operation);
            }
            catch (Exception)
            {
                //Retry Connect
                return false;
            }
            return true;
        }


        /// <summary>
        /// Waits ConnectSleepTimer seconds, 60 by default, in 10-second sleeps with a cancel check
        /// before each. The deadline is checked only between sleeps, so the wait can overrun by up
        /// to 10 seconds, e.g. 65 seconds gives seven sleeps and ends after 70.
        /// </summary>
        private void WaitFixedTime()
        {
            int sleepTime = (int)GetValue(registryPath, "ConnectSleepTimer", 60);
            DateTime waitEndTime = DateTime.Now + new TimeSpan(0, 0, sleepTime);
            Logger(DLevel.DEBUG, "It waits for {0} seconds.", sleepTime);
            while (DateTime.Now < waitEndTime)
            {
                //check cancel
                if (this.IsCanceled)
                {
                    ThrowCancelException();
                }

                Thread.Sleep(10000);
            }
        }

        /// <summary>
        /// Releases the host's DVSwitch connections through the DisconnectDVSwitch part with
        /// isForceRelease set to true, forwarding its leveled status messages through
        /// UpdateDescriptionWithLevel. Failures are raised as an operation failure with the delete
        /// failure message, and the part is unlocked in every case.
        /// </summary>
        private void CallDisconnectDVSwitch(Machine machine)
        {
            this.disconnectDVSwitchOperation = new DisconnectDVSwitch();
            Dictionary<string, object> parts = new Dictionary<string, object>();
            parts.Add("VMServerMachine", machine);
            parts.Add("isForceRelease", true);
            this.disconnectDVSwitchOperation.SetPartsParameter(this.JobId, this.stage, parts);
            this.disconnectDVSwitchOperation.StatusDescriptionWithLevelEventHandler += this.UpdateDescriptionWithLevel;

            try
            {
                //lock
                this.disconnectDVSwitchOperation.Lock();

                //invoke
                this.disconnectDVSwitchOperation.Invoke();
            }
            catch (Exception ex)
            {
                Logger(DLevel.ERROR, ex.GetType().Name);
                Logger(DLevel.ERROR, ex.Message);

                StatusDescription = Resource.InitializeVirtualMachineServer_Fail;
                ThrowFailOperationException(string.Format(Resource.DeleteVirtualMachineServer_Fail, machine.Name));
            }
            finally
            {
                //unlock
                this.disconnectDVSwitchOperation.Unlock();
            }
        }

        /// <summary>
        /// Copies the status text of a reporting child part into this part; senders that aren't
        /// PartBase are ignored.
        /// </summary>
        private void UpdateDescription(object sender, EventArgs args)
        {
            PartBase vps = sender as PartBase;
            if (vps == null)
            {
                return;
            }
            this.StatusDescription = vps.StatusDescription;
        }

        /// <summary>
        /// Re-issues a child's leveled message with this part's Progress attached; arguments that
        /// aren't MessageEventArgs are ignored.
        /// </summary>
        private void UpdateDescriptionWithLevel(object sender, EventArgs args)
        {
            MessageEventArgs arg = args as MessageEventArgs;

            if (arg == null)
            {
                return;
            }

            MessageEventArgs localArgs = new MessageEventArgs(arg.Message, arg.Level, this.Progress);
            this.StatusDescriptionWithLevel(sender, localArgs);
        }
        #endregion
    }
}

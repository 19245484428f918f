/*
 * Customizes a virtual machine using the template registered for its server group. Lock validates
 * the parameters, resolves the group's first template and locks the template, the VM and the
 * server definition. Invoke validates again but reads the template that only Lock assigns, so Lock
 * must run first. For data-protection templates it checks for a DPM restore scenario and delegates
 * to a nested SetVirtualMachineNetwork part. Otherwise it builds a host profile, updates traffic
 * shaping, shuts the VM down if it is on, runs a sysprep operation and records access history
 * against the machine profile captured before the change.
 */
using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using System;
using System.Collections.Generic;
using DA = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Machines that are not virtual machines are logged and skipped rather than failed, in both
    /// Lock and Invoke. The nested shutdown and network parts are kept in fields so Cancel can
    /// reach them.
    /// </summary>
    public class CustomizeVirtualMachine : PartBase
    {
        /// <summary>
        /// Public parameter keys, so callers building PartsParams can use the same strings the
        /// constructor registers.
        /// </summary>
        public const string VM = "vm";
        public const string SERVERGROUP = "serverGroup";
        public const string SERVERDEFINITION = "serverDefinition";
        /// <summary>
        /// MachineProfile
        /// </summary>
        public const string MACHINEPROFILE = "MachineProfile";
        /// <summary>
        /// WarningMessages
        /// </summary>
        public const string WARNINGMESSAGES = "WarningMessages";

        /// <summary>
        /// Replaced by a freshly read copy each time RefreshVMModel or Reload runs, so code after a
        /// refresh works on stored state rather than the original parameter.
        /// </summary>
        private Machine vm;
        private ServerGroup serverGroup;
        private ServerDefinition serverDefinition;
        /// <summary>
        /// Assigned only by GetPrimaryTemplateInfoOnServerGroup, which is called only from Lock.
        /// </summary>
        private Scenario template;
        private CustomProfile customProfile;
        /// <summary>
        /// Set only when the VM had to be shut down. Cancel checks it for null.
        /// </summary>
        private ShutdownTarget shutdownOperation;
        private SetVirtualMachineNetwork setVMNetworkOperation;
        /// <summary>
        /// Captured during validation, before any change, and later compared with the current VM in
        /// ModifyMachineAccessHistory.
        /// </summary>
        private MachineProfile beforeMachineProfile;

        /// <summary>
        /// Unlike the other parts here, the constructor sets no event identifiers and no parameter
        /// descriptions.
        /// </summary>
        public CustomizeVirtualMachine()
            : base()
        {
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(VM, typeof(Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERGROUP, typeof(ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERDEFINITION, typeof(ServerDefinition)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINEPROFILE, typeof(MachineProfile)));
            // Warning messages are optional and expected as a List of strings; any other type is
            // treated as absent.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(WARNINGMESSAGES, typeof(List<string>)));

            this.PartsDescription = Resource.CustomizeVirtualMachine_PartsDescription;
        }

        /// <summary>
        /// Customizes the virtual machine.
        /// </summary>
        public override void Invoke()
        {
            // Reloads the VM from the store and re-reads every parameter, so state set during Lock
            // is refreshed, except the template.
            ValidateParameter();

            // A machine that is not a virtual machine ends Invoke quietly, with no exception,
            // after an INFO log.
            if (!IsSupportParts())
            {
                this.Logger(DLevel.INFO, string.Format(Resource.CustomizeVirtualMachine_InvalidMachine, vm.Name));
                return;
            }

            this.Logger(DLevel.INFO, "Template Type is [{0}]", template.Type.ToString());

            // Templates that cannot be used for customization stop the part with a message naming
            // the template.
            if (!VMOperationUtil.IsSupportCustomize(template))
            {
                string message = string.Format(Resource.CustomizeVirtualMachine_NotSupportTemplate, template.ManagedName);
                ThrowNotSupportedException(Resource.CustomizeVirtualMachine_NotSupport, message);
            }

            // Tested as a bit flag, so a template carrying data-protection together with other
            // type bits still takes this branch.
            if ((template.Type & ScenarioType.VirtualMachineDataProtection) == ScenarioType.VirtualMachineDataProtection)
            {
                // Throws when no DPM restore scenario is registered for this VM, group and
                // definition; in that case the network settings are not applied.
                CheckDPMSettingforCustomizeVM(template);

                // This branch performs no sysprep and no shutdown; network configuration is
                // delegated entirely to the nested part.
                this.CallSetVirtualMachineNetworkParts();
            }
            else
            {
                // Fills customProfile, which both SysprepVM calls below need, and throws when no
                // valid profile exists.
                GetHostProfile();

                // May be null when no MachineProfile parameter was passed; the null is passed on
                // as is.
                MachineProfile mProfile = this.GetMachineProfile();

                DataAccess.TrafficShapingPolicyAccess.UpdateTrafficShapingPolicy(mProfile);

                //Provider
                if (null == OperationFactory.SysprepVM(vm, customProfile, mProfile))
                {
                    // Error notice if the execution Provider cannot be found.
                    ThrowNotSupportedException(Resource.CustomizeVirtualMachine_NotSupport);
                }


                // Any failure in shutdown, refresh or sysprep is logged, turned into a cancel or
                // fail status naming the VM, and rethrown.
                try
                {
                    // A powered-on VM is shut down through a nested ShutdownTarget part before
                    // sysprep.
                    if (VMOperationUtil.IsPowerStatusOn(vm))
                    {
                        this.CallShutdownTargetParts(vm);
                    }

                    // Re-reads the VM after the possible shutdown so the operation below is built
                    // from its current state.
                    RefreshVMModel();

                    // The earlier SysprepVM call only checks that a provider exists; this call
                    // builds the operation that actually runs, from the refreshed VM.
                    base.Operation = OperationFactory.SysprepVM(vm, customProfile, mProfile);

                    if (null == base.Operation)
                    {
                        // Error notice if the execution Provider cannot be found.
                        ThrowNotSupportedException(Resource.CustomizeVirtualMachine_NotSupport);
                    }

                    ProviderOperation providerOperation = new ProviderOperation(this);
                    providerOperation.InvokeOperation(Operation);

                    // Runs only after the provider operation returns without throwing.
                    ModifyMachineAccessHistory();
                }
                catch (Exception ex)
                {
                    this.Logger(DLevel.ERROR, ex.GetType().Name);
                    this.Logger(DLevel.ERROR, ex.Message);

                    // Cancellation gets its own status text; every other exception is reported as
                    // a failure.
                    if (ex is CancelException)
                    {
                        StatusDescription = string.Format(Resource.CustomizeVirtualMachine_Cancel, vm.Name);
                    }
                    else
                    {
                        StatusDescription = string.Format(Resource.CustomizeVirtualMachine_Fail, vm.Name);
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// 
        /// Locks.
        /// 
        /// </summary>
        public override void Lock()
        {
            // Validation also runs here, so a missing or invalid parameter fails at lock time.
            ValidateParameter();

            // Non-VM machines still reach base.Lock, but with no targets added by this method.
            if (!IsSupportParts())
            {
                this.Logger(DLevel.INFO, string.Format(Resource.CustomizeVirtualMachine_InvalidMachine, vm.Name));

                base.Lock();
                return;
            }

            // Resolves the template here; Invoke depends on this assignment.
            GetPrimaryTemplateInfoOnServerGroup();

            // The template is locked for Apply, while the VM and the server definition are locked
            // for Handling.
            LockTarget.AddLockTargetId(template.Identifier, ASLockManager.LockAction.Apply, true);
            LockTarget.AddLockTargetId(vm.Identifier, ASLockManager.LockAction.Handling, true);
            LockTarget.AddLockTargetId(serverDefinition.Identifier, ASLockManager.LockAction.Handling, true);
            base.Lock();
        }

        /// <summary>
        /// Refresh Virtual Machine Model
        /// </summary>
        private void RefreshVMModel()
        {
            // Replaces the field with the latest stored copy of the machine; a null result means
            // the machine no longer exists.
            vm = VMOperationUtil.RefreshModel<Machine, DA.Machine>(vm);

            if (vm == null)
            {
                this.ThrowFailOperationException("A virtual machine doesn't exist.");
            }
        }

        /// <summary>
        /// Validates the parameter.
        /// </summary>
        private void ValidateParameter()
        {
            // Reads the VM parameter anew on each call, discarding any earlier refreshed copy.
            vm = PartsParams[VM] as Machine;
            if (vm == null)
            {
                base.ThrowArgumentException(Resource.Part_MachineInfo);
            }
            RefreshVMModel();

            // Taken right after the refresh, so it reflects the stored machine before
            // customization.
            this.beforeMachineProfile = VMOperationUtil.GetMachineProfile(vm);

            serverGroup = PartsParams[SERVERGROUP] as ServerGroup;
            // A group with an empty identifier counts as missing.
            if (serverGroup == null || serverGroup.Identifier == Guid.Empty)
            {
                base.ThrowArgumentException(Resource.Part_ServerGroupInfo);
            }

            serverDefinition = PartsParams[SERVERDEFINITION] as ServerDefinition;
            if (serverDefinition == null)
            {
                base.ThrowArgumentException(Resource.Part_ServerDefinitionInfo);
            }

            // Writes the group's ID into the ServerDefinition object taken from PartsParams, so
            // the caller's object is changed as well.
            serverDefinition.RunningGroupId = serverGroup.Identifier;
        }

        /// <summary>
        /// Is support Action.
        /// </summary>
        /// <returns>Action support</returns>
        private bool IsSupportParts()
        {
            // A bit flag test: any machine type that includes the virtual machine bit is
            // supported.
            return ((vm.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine);
        }

        /// <summary>
        /// Get Template Info From Result.
        /// </summary>
        private void GetPrimaryTemplateInfoOnServerGroup()
        {
            // Repeats the validation checks so this method also fails cleanly when called without
            // prior validation.
            if (serverGroup == null)
            {
                base.ThrowArgumentException(Resource.Part_ServerGroupInfo);
            }
            if (serverDefinition == null)
            {
                base.ThrowArgumentException(Resource.Part_ServerDefinitionInfo);
            }

            ScenarioCollection temp = null;

            // The helper is created with the job ID and disposed when the lookup ends.
            using (GetTargetGroupAndServerUtl getTargetGroupAndServerUtl = new GetTargetGroupAndServerUtl(base.JobId))
            {
                // A return value of 0 means success; any other value means no template is
                // registered and throws a fail-operation exception.
                int returnVal = getTargetGroupAndServerUtl.GetTemplateIDInGroup(this.serverGroup, this.serverDefinition, out temp);
                if (returnVal == 0)
                {
                    // Only the first template returned is used. An empty collection leaves
                    // template null, which the check below rejects.
                    if (temp.Count > 0)
                    {
                        template = temp[0];
                    }
                }
                else
                {
                    base.ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.CustomizeVirtualMachine_NoRegisterTemplate);
                }
            }

            // Both a null collection and a missing or empty-ID template end as an argument
            // exception about template information.
            if (temp == null)
            {
                base.ThrowArgumentException(Resource.Part_TemplateInfo);
            }
            if (template == null || template.Identifier == Guid.Empty)
            {
                base.ThrowArgumentException(Resource.Part_TemplateInfo);
            }
        }

        /// <summary>
        /// Get Host Profile
        /// </summary>
        private void GetHostProfile()
        {
            // A null profile or one with an empty identifier is logged as fatal and ends the part.
            customProfile = VMOperationUtil.GetHostProfile(serverDefinition, serverGroup);
            if (customProfile == null || customProfile.Identifier == Guid.Empty)
            {
                this.Logger(DLevel.FATAL, "customProfile is Invalid");
                this.ThrowArgumentException("customProfile is Invalid.");
            }

            // The definition's owning group and the target group may differ; both are passed on
            // with the definition and VM to fill the profile's custom properties.
            ServerGroup owner = DataAccess.ServerGroup.GetOwner(serverDefinition);
            VMOperationUtil.SetCustomPropertyToHostProfile(customProfile, owner, serverGroup, serverDefinition, vm);
        }

        /// <summary>
        /// Shuts down the virtual machine.
        /// </summary>
        /// <param name="vm">The virtual machine.</param>
        private void CallShutdownTargetParts(Machine vm)
        {
            // A new nested part is created for each shutdown and kept in the field for Cancel.
            this.shutdownOperation = new ShutdownTarget();
            Dictionary<string, object> partsParams = new Dictionary<string, object>();
            // Targets one machine: the list key is null and the single-machine key carries the VM.
            partsParams.Add("TargetMachines", null);
            RefreshVMModel();
            partsParams.Add("TargetMachine", vm);
            partsParams.Add("RequestOnly", false);
            partsParams.Add("IsSafe", false);//shutdown of a virtual machin is soft.

            // The nested part shares this part's job ID and stage; its Lock is not called here,
            // unlike the network part below.
            this.shutdownOperation.SetPartsParameter(this.JobId, this.stage, partsParams);
            try
            {
                this.shutdownOperation.Invoke();
            }
            catch (Exception ex)
            {
                // Failures are logged with this part's name and the VM name, then rethrown to
                // Invoke's handler.
                this.Logger(DLevel.FATAL, string.Format("{0} : {1} cannnot invoke shutdown.", this.PartsName, vm.Name));
                this.Logger(DLevel.FATAL, ex.GetType().Name);
                this.Logger(DLevel.FATAL, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Runs the base cancel, then cancels whichever nested part has been created; neither is
        /// checked for being busy.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();

            if (this.shutdownOperation != null)
            {
                this.shutdownOperation.Cancel();
            }

            if (this.setVMNetworkOperation != null)
            {
                this.setVMNetworkOperation.Cancel();
            }
        }

        /// <summary>
        /// Applies the network settings to the virtual machine.
        /// </summary>
        private void CallSetVirtualMachineNetworkParts()
        {
            // The nested network part receives the VM, the group and the definition under its own
            // parameter keys.
            this.setVMNetworkOperation = new SetVirtualMachineNetwork();
            Dictionary<string, object> partsParams = new Dictionary<string, object>();
            partsParams.Add("target_vm", vm);
            partsParams.Add("target_servergroup", serverGroup);
            partsParams.Add(SERVERDEFINITION, serverDefinition);

            this.setVMNetworkOperation.SetPartsParameter(this.JobId, this.stage, partsParams);

            try
            {
                // The nested part locks its own targets before running; Unlock in finally releases
                // them even when Invoke throws.
                this.setVMNetworkOperation.Lock();
                this.setVMNetworkOperation.Invoke();
            }
            catch (Exception ex)
            {
                this.Logger(DLevel.FATAL, ex.GetType().Name);
                this.Logger(DLevel.FATAL, ex.Message);
                // Sets the fail status here because this path is outside Invoke's try block.
                this.StatusDescription = string.Format(Resource.CustomizeVirtualMachine_Fail, vm.Name);
                throw;
            }
            finally
            {
                this.setVMNetworkOperation.Unlock();
            }
        }
        /// <summary>
        /// Checks the DPMsettingfor customize vm.
        /// </summary>
        /// <param name="template">The template.</param>
        private void CheckDPMSettingforCustomizeVM(Scenario template)
        {
            // Passes only for data-protection templates that have a registered DPM restore
            // scenario for this VM, group and definition.
            if (((template.Type & ScenarioType.VirtualMachineDataProtection) == ScenarioType.VirtualMachineDataProtection)
                && !VMOperationUtil.IsRegisterDPMRestoreScenario(vm, serverGroup, serverDefinition))
            {
                this.ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.CustomizeVirtualMachine_NoRegisterDPMRestoreScneario);
            }
        }

        /// <summary>
        /// Gets the MachineProfile parameter and reports the WarningMessages parameter
        /// as status messages.
        /// </summary> 
        /// <returns>The MachineProfile parameter.</returns>
        private MachineProfile GetMachineProfile()
        {
            // A missing profile returns null at once, so warnings are not reported in that case.
            MachineProfile mProfile = PartsParams[MACHINEPROFILE] as MachineProfile;

            if (mProfile == null)
            {
                return mProfile;
            }

            List<string> warningMessages = PartsParams[WARNINGMESSAGES] as List<string>;

            // Absent or empty warnings leave the status untouched.
            if (warningMessages == null || warningMessages.Count == 0)
            {
                return mProfile;
            }

            //Warning message
            foreach (string message in warningMessages)
            {
                // Each warning becomes its own status message at the current progress value.
                this.StatusDescriptionWithLevel(this, new MessageEventArgs(message, EventHistoryLevel.None, this.Progress));
            }

            return mProfile;
        }

        /// <summary>
        /// 
        /// This Part
        /// MachineAccessHistory It will register the information.
        /// 
        /// </summary>
        private void ModifyMachineAccessHistory()
        {
            // Reload refreshes the vm field by reference; a false result means the VM could not be
            // re-read and the part fails.
            if (!this.Reload<Machine>(ref this.vm))
            {
                this.ThrowFailOperationException("vm is invalid.");
            }

            // Records history by comparing the profile captured during validation with the freshly
            // reloaded VM.
            VMOperationUtil.ModifyMachineAccessHistory(this, this.vm, this.beforeMachineProfile, false);
        }
    }
}

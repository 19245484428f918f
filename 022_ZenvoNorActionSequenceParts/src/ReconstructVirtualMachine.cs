/*
 * Reconstructs, reverts or re-profiles a virtual machine, with the TYPE parameter choosing which
 * one runs. Lock resolves the template, scenario image and replica VM up front so they can be
 * locked alongside the target VM. Invoke then validates the VM through GetParameter and follows
 * one of three paths. Reconstruct deploys a registered image that differs from the one last
 * deployed, and Revert redeploys the image recorded in the deploy history; both drive a provider
 * ReconstructVM operation, update capacity and deploy history, and publish return values.
 * ApplyProfile only modifies the VM with a MachineProfile. Fields carry state between these steps,
 * so each path depends on GetParameter having filled serverDef and modelGroup first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ActionSequence;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ActionSequence.Parts
{
	/// <summary>
	/// ReconstructVirtualMachine class
	/// </summary>
	public class ReconstructVirtualMachine : PartBase
   {
		#region Constant

      /// <summary>
      /// A key of VM.
      /// </summary>
      public const string VM = "vm";
      /// <summary>
      /// A type of reconstruct
      /// </summary>
      public const string TYPE = "type";
      /// <summary>
      /// A flag to force execution of the script.
      /// </summary>
      public const string FORCE = "force";
      /// <summary>
      /// Template
      /// </summary>
      public const string TEMPLATES = "targetTemplate";
      /// <summary>
      /// Flag to indicate whether ReconstructVirtualMachine invoked.
      /// </summary>
      public const string ISEXECRECONSTRUCT = "IsExecReconstruct";
      /// <summary>
      /// Whether Reconstruct should be invoked or not.
      /// </summary>
      public const string ISACTIVE = "IsActive";

      /// <summary>
      /// Return key; CreateReturnParameters sets it to true only for the two ApplyProfile request
      /// types.
      /// </summary>
      public const string ISEXECAPPLYPROFILE = "IsExecApplyProfile";
      /// <summary>
      /// Input key read by GetMachineProfile; when its value is null, ApplyProfile is skipped and
      /// reconstruct passes a null profile to the operation.
      /// </summary>
      public const string MACHINEPROFILE = "MachineProfile";
      /// <summary>
      /// Input key holding strings that GetMachineProfile raises as WARNING events, but only when a
      /// machine profile is also supplied.
      /// </summary>
      public const string WARNINGMESSAGES = "WarningMessages";

		#endregion Constant

		#region Private member

      /// <summary>
      /// Stays null until RefreshVMModel assigns a re-read copy of the machine.
      /// </summary>
      private Model.Machine vm = null;
      /// <summary>
      /// Reads the VM parameter while the backing field is null. After the first RefreshVMModel
      /// call it returns the refreshed copy instead, so later steps see current data rather than
      /// the value passed in.
      /// </summary>
      private Model.Machine Vm
      {
         get
         {
            return (vm == null) ? PartsParams[VM] as Model.Machine : vm;
         }
         set
         {
            vm = value;      
         }
      }

      /// <summary>
      /// Type of reconstruct
      /// </summary>
      private ReconstructRequestType Type
      {
         get
         {
            // Unboxing cast, so it throws if the stored value is not a ReconstructRequestType.
            return (ReconstructRequestType)PartsParams[TYPE];
         }
      }

      /// <summary>
      /// Flag
      /// </summary>
      private bool Force
      {
         get
         {
            // Unboxing cast, so it throws if the stored value is not a bool.
            return (bool)PartsParams[FORCE];
         }
      }

      /// <summary>
      /// GetParameter fills this and modelGroup; Invoke then fails if either cannot be read.
      /// </summary>
      private ServerDefinition serverDef = null;
      private ServerGroup modelGroup = null;
      /// <summary>
      /// Set only by GetLatestDeployHistory, and never reset to null, so a Reconstruct call that
      /// finds no usable history keeps whatever value this already holds.
      /// </summary>
      private DeployHistory latestHistory = null;
      /// <summary>
      /// Computed by IsActive and only reported as a return value; it does not stop any path from
      /// running.
      /// </summary>
      private bool isActive = true;
      /// <summary>
      /// Written by CreateReturnParameters and read by ModifyMachineAccessHistory to decide whether
      /// the extra reconstruct history step runs.
      /// </summary>
      private bool isInvokeReconstruct = false;

      private MachineProfile machineProfile = null;
      private Model.Machine replicaVm = null;
      /// <summary>
      /// Held in a field, like shutdownOperation and deleteEdgeCacheUnit, so Cancel can forward to
      /// whichever sub-unit has been created.
      /// </summary>
      private CreateEdgeCacheReplicaUnit createEUnit = null;
      private ShutdownTarget shutdownOperation = null;

      /// <summary>
      /// Captured in GetParameter before any change, so ModifyMachineAccessHistory can compare it
      /// with the VM's state afterwards.
      /// </summary>
      private MachineProfile beforeMachineProfile = null;
      /// <summary>
      /// Edge-cache VM related to the target before the reconstruct; DeleteEdgeCacheVM removes it
      /// afterwards unless other VMs still share it.
      /// </summary>
      private Machine usedEdgeCacheReplica = null;
      private DeleteEdgeCacheReplicaUnit deleteEdgeCacheUnit = null;

      /// <summary>
      /// Resources locked by this part. UnLockImage and UnLockReplica release them mid-operation,
      /// and Lock clears both lists when acquiring locks fails.
      /// </summary>
      private List<ScenarioImage> lockImageLists = new List<ScenarioImage>();
      private List<Model.Machine> lockReplicaLists = new List<Model.Machine>();

      /// <summary>
      /// Zero when no profile or no computer-system profile was supplied; SetMachineCost treats
      /// zero as "leave capacity unchanged".
      /// </summary>
      private int NewVmCost
      {
         get
         {
            if (machineProfile == null || machineProfile.ComputerSystemProfile == null)
            {
               return 0;
            }
            return machineProfile.ComputerSystemProfile.Cost;
         }
      }

      #endregion

      #region constructor

      /// <summary>
      /// The constructor.
      /// </summary>
      public ReconstructVirtualMachine()
      {
         //parameter's kye for parts
         ParamKeyList.Add(new KeyValuePair<string, Type>(VM, typeof(Model.Machine)));
         // Keys the part accepts or returns; ISEXECRECONSTRUCT, ISACTIVE, ISEXECAPPLYPROFILE and
         // TEMPLATES are written through SetReturnValue.
         ParamKeyList.Add(new KeyValuePair<string, Type>(TYPE, typeof(ReconstructRequestType)));
         ParamKeyList.Add(new KeyValuePair<string, Type>(FORCE, typeof(bool)));
         ParamKeyList.Add(new KeyValuePair<string, Type>(TEMPLATES, typeof(Model.Scenario[])));
         ParamKeyList.Add(new KeyValuePair<string, Type>(ISEXECRECONSTRUCT, typeof(bool)));
         ParamKeyList.Add(new KeyValuePair<string, Type>(ISACTIVE, typeof(bool)));
         ParamKeyList.Add(new KeyValuePair<string, Type>(ISEXECAPPLYPROFILE, typeof(bool)));
         ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINEPROFILE, typeof(MachineProfile)));
         ParamKeyList.Add(new KeyValuePair<string, Type>(WARNINGMESSAGES, typeof(List<string>)));

         //Description of a parameter for
         PartsParamsDescription.Add(VM, new ParamsDescription(Resource.Reconstruct_ParamVM));
         PartsParamsDescription.Add(TYPE, new ParamsDescription(Resource.Reconstruct_ParamTYPE));
         PartsParamsDescription.Add(FORCE, new ParamsDescription(Resource.Reconstruct_ParamFORCE));

         //lock setting
         LockTarget.AddLockTargetKey(VM, LockAction.W, true);

         // The VM key registered just above is the only lock target known at construction; Lock
         // adds template, image and replica ids for each run.
         PartsDescription = Resource.ReconstructVirtualMachine_PartsDescription;
      }

       #endregion

      /// <summary>
      /// Main logic
      /// </summary>
      public override void Invoke()
      {
         // GetParameter runs again here, even after Lock, so the VM is re-validated and serverDef,
         // modelGroup and beforeMachineProfile are loaded before any path uses them.
         try
         {
            //get clobal transaction (parameter etc)
            GetParameter();

            IsActive();

            // A request type not listed here does no work, but the access history below is still
            // updated.
            switch (Type)
            {
               case ReconstructRequestType.Reconstruct:
                  InvokeReconstruct();
                  break;

               case ReconstructRequestType.Revert:
                  InvokeRevert();
                  break;

               case ReconstructRequestType.ApplyProfile:
               case ReconstructRequestType.ApplyProfileAndPowerOn:
                  InvokeApplyProfile();
                  break;
            }
            // Runs after every successful path, including the ones that skip the operation.
            ModifyMachineAccessHistory(Vm);
         }
         catch (Exception e)
         {
            // Logs and sets a failure status naming the VM, then rethrows with the original stack
            // trace.
            Logger(DLevel.INFO, e.GetType().Name, e);
            StatusDescription = String.Format(Resource.ReconstructVirtualMachine_Fail, Vm.Name);
            throw;
         }
      }

      private void InvokeApplyProfile()
      {
         Logger(DLevel.INFO, "Invoke ApplyProfile.");
         GetMachineProfile();

         // With no profile, the part reports progress 90 and an INFO event, then returns with
         // ISEXECRECONSTRUCT false and without touching the VM.
         if (machineProfile == null)
         {
            Logger(DLevel.INFO, "MachineProfile is not set. VM{0}", Vm.Name);
            Progress = 90;
            string msg = String.Format(CultureInfo.InvariantCulture, Resource.ReconstructVirtualMachine_ApplyProfileNotInvoke, Vm.Name);
            StatusDescriptionWithLevel(this, new MessageEventArgs(msg, EventHistoryLevel.INFO, Progress));
            CreateReturnParameters(null, false);
            return;
         }

         // Only ApplyProfileAndPowerOn shuts down a running VM before modifying it; plain
         // ApplyProfile modifies the VM in whatever power state it is in.
         if (Type == ReconstructRequestType.ApplyProfileAndPowerOn)
         {
            if (VMOperationUtil.IsPowerStatusOn(Vm))
            {
               CallShutdownTargetParts();
            }
         }

         TryModify(machineProfile);
         CreateReturnParameters(null, false);
      }

      /// <summary>
      /// Refreshes the VM, builds a ModifyVM operation and runs it through ProviderOperation. Any
      /// failure, including the not-supported case for a null operation, is turned into a
      /// fail-operation exception carrying the VM name and the original message.
      /// </summary>
      private void TryModify(MachineProfile requestProfile)
      {
         try
         {
            RefreshVMModel();
            Operation = OperationFactory.ModifyVM(Vm, requestProfile);

            if (Operation == null)
            {
               ThrowNotSupportedException(Resource.ReconstructVirtualMachine_PartsDescription);
            }

            ProviderOperation providerOperator = new ProviderOperation(this);
            providerOperator.InvokeOperation(Operation);
         }
         catch (Exception e)
         {
            Logger(DLevel.WARNING, e.GetType().Name, e.Message);
            string message = String.Format(CultureInfo.InvariantCulture, Resource.ReconstructVirtualMachine_ApplyProfileFailedModifyVM, Vm.Name, e.Message);
            ThrowFailOperationException(message);
         }
         // This runs only when the modify succeeded, so the cost from the requested profile is
         // written only for a modified VM.
         SetMachineCost();
      }

      /// <summary>
      /// lock
      /// </summary>
      public override void Lock()
      {
         // ApplyProfile types lock only the VM key registered in the constructor, because they use
         // no template, image or replica.
         if (Type == ReconstructRequestType.ApplyProfile || Type == ReconstructRequestType.ApplyProfileAndPowerOn)
         {
            base.Lock();
            return;
         }

         // For Reconstruct and Revert, the same resolution steps Invoke will use are run here, so
         // the template (read), image (read/write) and replica (read) can be added as lock
         // targets.
         Model.Scenario template = null;
         ScenarioImage image = null;
         replicaVm = null;
         try
         {
            GetParameter();
            switch (Type)
            {
               case ReconstructRequestType.Reconstruct:

                  // When no reconstruct is needed, this returns without adding targets or calling
                  // base.Lock.
                  if (!IsNeedReconstruct(out template, out image)) {
                     return;
                  }

                  //obtain replica vm
                  GetReplicaVM(template, image, true);
                  break;
               case ReconstructRequestType.Revert:

                  // Revert takes its image from the single deploy-type history entry and its
                  // template from that image; a missing link ends locking early.
                  GetLatestDeployHistory();

                  if (latestHistory == null)
                  {
                     return;
                  }

                  //get  image
                  image = GetScenarioImageByHistory();

                  if (image == null)
                  {
                     return;
                  }

                  //get template
                  template = GetTemplate(image);

                  if (template == null)
                  {
                     return;
                  }

                  //obtain replica vm
                  GetReplicaVM(template, image, true);
                  break;
            }
         }
         catch (Exception e)
         {
            // Resolution errors are logged and not propagated from Lock; Invoke repeats the same
            // steps and reports them there.
            Logger(DLevel.INFO, e.GetType().Name, e);
            base.Lock();        //call the base method in order to output the LockTarget.txt.
            return;
         }

         if (template != null)
         {
            LockTarget.AddLockTargetId(template.Identifier, ASLockManager.LockAction.R, true);
            //lock operation log
            Logger(DLevel.INFO, "template -> {0}", template.ManagedName);
         }

         if (image != null)
         {
            LockTarget.AddLockTargetId(image.Identifier, ASLockManager.LockAction.RW, true);
            // Recorded so UnLockImage can release the image once a replica has been secured.
            lockImageLists.Add(image);
            //lock operation log
            Logger(DLevel.INFO, "image -> {0}", image.Name);
         }

         if (replicaVm != null)
         {
            LockTarget.AddLockTargetId(replicaVm.Identifier, ASLockManager.LockAction.R, true);
            lockReplicaLists.Add(replicaVm);
            //lock operation log
            Logger(DLevel.INFO, "replicaVm -> {0}", replicaVm.Name);
         }
         try
         {
            // Takes every lock added above in one call.
            base.Lock();
         }
         catch (LockResourceException)
         {
            // When the lock attempt fails, both lists are emptied so UnLockImage and UnLockReplica
            // have nothing to release, and the exception is rethrown.
            lockImageLists.Clear();
            lockReplicaLists.Clear();
            throw;
         }
      }

      /// <summary>
      /// Forwards cancellation to each sub-unit this part has created; a sub-unit that is still
      /// null was never started.
      /// </summary>
      public override void Cancel()
      {
         base.Cancel();
         if (createEUnit != null)
         {
            createEUnit.Cancel();
         }
         if (shutdownOperation != null)
         {
            shutdownOperation.Cancel();
         }
         if (deleteEdgeCacheUnit != null)
         {
            deleteEdgeCacheUnit.Cancel();
         }
      }

      /// <summary>
      /// Unlock the resources of lock image.
      /// </summary>
      private void UnLockImage()
      {
         // Releases each image lock by identifier; the list is not cleared, so a second call would
         // release the same ids again.
         lockImageLists.ForEach(delegate(ScenarioImage lockImage)
         {
            LockTarget.UnlockResource(lockImage.Identifier);
         });
      }

      /// <summary>
      /// Unlock the resources of lock replica.
      /// </summary>
      private void UnLockReplica()
      {
         lockReplicaLists.ForEach(delegate(Model.Machine lockReplica)
         {
            LockTarget.UnlockResource(lockReplica.Identifier);
         });
      }
	  
	  

      /// <summary>
      /// Obtain parameter.
      /// </summary>
      private void GetParameter()
      {
         // arguments null check
         if (Vm == null)
         {
            // Every later step reads Vm, so a missing VM parameter fails immediately.
            ThrowArgumentException(Resource.Part_MachineInfo);
         }

         // All three CMDB reads share one transaction, which is disposed before the machine
         // profile is captured.
         using (Transaction t = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
         {
            //power status
            if (!t.GetDao<Dao.Machine>().IsRunning(Vm))
            {
               string message = String.Format(Resource.ReconstructVirtualMachine_Running, Vm.Name);
               ThrowFailOperationException(message);
            }

            serverDef = t.GetDao<Dao.ServerDefinition>().Read(Vm);
            if (serverDef == null)
            {
               ThrowFailOperationException(Resource.ReconstructVirtualMachine_ServerDefInvalid);
            }

            // The running server group becomes modelGroup, which the DPM name check, host profile
            // and image lookup all depend on.
            modelGroup = t.GetDao<Dao.ServerGroup>().GetRunning(Vm);
            if (modelGroup == null)
            {
               ThrowFailOperationException(Resource.ReconstructVirtualMachine_ModelGroupInvalid);
            }
         }

         beforeMachineProfile = VMOperationUtil.GetMachineProfile(Vm);
      }



      /// <summary>
      /// Re-reads the VM through its DAO and stores the result, so every later Vm read uses this
      /// copy. If the machine no longer exists, the part fails instead of continuing with stale
      /// data.
      /// </summary>
      private void RefreshVMModel()
      {
         Machine refreshedVm = VMOperationUtil.RefreshModel<Machine, Dao.Machine>(Vm);
         if (refreshedVm == null)
         {
            base.ThrowFailOperationException("A virtual machine doesn't exist.");
         }
         Vm = refreshedVm;


      }

      /// <summary>
      /// Check whether Machine SubType is esxi or not.
      /// </summary>
      private void CheckMachineSubType()
      {
         // MachineSubType is a bit field, so each flag is tested separately. Any VM carrying the
         // ESXi or HyperV bit is rejected for Reconstruct and Revert; a subtype carrying only the
         // KVM bit passes.
         if ((((int)Vm.MachineSubType & (int)MachineSubType.ESXi) == (int)MachineSubType.ESXi)
            || (((int)Vm.MachineSubType & (int)MachineSubType.HyperV) == (int)MachineSubType.HyperV))
         {
            string errMesg = string.Format(Resource.ReconstructVirtualMachine_InValid, Vm.Name);
            ThrowFailOperationException(errMesg);
         }
      }

      /// <summary>
      /// Check whether the machine subtypes of the virtual machine and template is same.
      /// </summary>
      private void IsSameMachineSubType(Scenario template)
      {
         Logger(DLevel.INFO, "Template->{0}({1}) VM->{2}({3})", template.ManagedName, template.Type, Vm.Name,Vm.MachineSubType);
         // A KVM VM needs a template with the KVM type bit, and a XenServer VM needs the XenServer
         // bit. A VM with neither bit passes without any template check.
         if ((((int)Vm.MachineSubType & (int)MachineSubType.KVM) == (int)MachineSubType.KVM)
            && (((int)template.Type & (int)ScenarioType.KVM) != (int)ScenarioType.KVM))
         {
            string errMesg = string.Format(Resource.ReconstructVirtualMachine_DiffrentTypeTemplate, Vm.Name, template.ManagedName);
            ThrowFailOperationException(errMesg);
         }

         if ((((int)Vm.MachineSubType & (int)MachineSubType.XenServer) == (int)MachineSubType.XenServer)
            && (((int)template.Type & (int)ScenarioType.XenServer) != (int)ScenarioType.XenServer))
         {
            string errMesg = string.Format(Resource.ReconstructVirtualMachine_DiffrentTypeTemplate, Vm.Name, template.ManagedName);
            ThrowFailOperationException(errMesg);
         }
      }

      /// <summary>
      /// Check whether PowerStatusIsPowerOn.
      /// </summary>
      private void CheckPowerStatus()
      {
         // A powered-off VM needs nothing. A running VM is shut down only when Force is true;
         // otherwise the part fails rather than reconstructing a running machine.
         if (!VMOperationUtil.IsPowerStatusOn(Vm))
         {
            return;
         }
         if (Force)
         {
            CallShutdownTargetParts();
         }
         else
         {
            string exceptionMsg = String.Format(CultureInfo.InvariantCulture,
                                       Resource.ReconstructVirtualMachine_PowerON,
                                       Vm.Name);
            ThrowFailOperationException(exceptionMsg);
         }
      }

      /// <summary>
      /// Obtain latest deploy history.
      /// </summary>
      private void GetLatestDeployHistory()
      {
         using (Transaction t = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
         {
            // Lists every history entry for the VM and keeps only those whose ScenarioType has the
            // Deploy bit.
            List<DeployHistory> historyList = new List<DeployHistory>(t.GetDao<Dao.DeployHistory>().Enumerate(Vm));
            if (historyList == null || historyList.Count == 0)
            {
               // Reconstruct tolerates having no history and returns, leaving latestHistory
               // unchanged; Revert needs history, so it fails.
               if (Type == ReconstructRequestType.Reconstruct)
               {
                  return;
               }
               string errMsg = string.Format(Resource.ReconstructVirtualMachine_NoDeployHistory, Vm.Name);
               ThrowFailOperationException(errMsg);
            }

            List<DeployHistory> latestDepolyList = historyList.FindAll(delegate(DeployHistory history)
            {
               return (((int)history.ScenarioType & (int)ScenarioType.Deploy) == (int)ScenarioType.Deploy);
            });

            // Exactly one deploy entry is required. For example, two Deploy entries give a count
            // of 2, so Revert fails while Reconstruct returns without setting latestHistory.
            if (latestDepolyList == null || latestDepolyList.Count != 1)
            {
               if (Type == ReconstructRequestType.Reconstruct)
               {
                  return;
               }
               string errMsg = string.Format(Resource.ReconstructVirtualMachine_DeployHistoryInvalid, Vm.Name);
               ThrowFailOperationException(errMsg);
            }

            latestHistory = latestDepolyList[0];
         }
      }

      /// <summary>
      /// Update a history of ScenarioImage regarding Vm.
      /// </summary>
      protected void RegisterHistory(ScenarioImage image)
      {
         // Refreshes the VM before registering it with the deployed image, and fails if the
         // registration returns false.
         if (image == null)
         {
            ThrowArgumentException("image parameter is invalid.");
         }

         //After DpmRevertVM/ApplyPolicy, we need to deliver the newest instance of VM.
         RefreshVMModel();

         if (!DataAccess.DeploymentUtl.RegSingleDeploymentedImageToMachine(Vm, image))
         {
            Logger(DLevel.ERROR, "VM[{0}], Image[{1}]", Vm.Name, image.Name);
            string msg = string.Format(Resource.DeployHistory_FailedToRegisterd, Vm.Name);
            ThrowFailOperationException(msg);
         }
         Logger(DLevel.INFO, "DeployHistory of the VM({0}) registerd.(Image({1}))", Vm.Name, image.Name);
     
      }

      /// <summary>
      /// Obtain Duplicate information from the template.
      /// </summary>
      private Duplicate GetDuplicate(Scenario template)
      {
         // null checked in priority to this method call
         if (template == null)
         {
            ThrowFailOperationException(Resource.Part_TemplateInfo);
         }

         using (Transaction t = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
         {
            return t.GetDao<Dao.Duplicate>().Read(template.DuplicateId);
         }
      }

      /// <summary>
      /// Get MachineProfile from parameter
      /// </summary>
      private void GetMachineProfile()
      {
         // The as-cast yields null for a missing or wrongly typed value, which callers treat as
         // "no profile".
         machineProfile = PartsParams[MACHINEPROFILE] as MachineProfile;

         if (machineProfile == null)
         {
            return;
         }

         List<string> warningMessages = PartsParams[WARNINGMESSAGES] as List<string>;
         if (warningMessages == null || warningMessages.Count == 0)
         {
            return;
         }

         // Each warning is raised at the current Progress value, in list order.
         foreach (string message in warningMessages)
         {
            StatusDescriptionWithLevel(this, new MessageEventArgs(message, EventHistoryLevel.WARNING, Progress));
         }
      }

      /// <summary>
      /// Obtain replica VM.
      /// </summary>
      /// <param name="template">template</param>
      /// <param name="image">image to get</param>
      /// <param name="onlyGet">
      /// true  : Only obtain replica VM. Cannot newly-make replica VM.
      /// false : Obtain replica VM. Can newly-make replica VM.
      /// </param>
      private void GetReplicaVM(Scenario template, ScenarioImage image, bool onlyGet)
      {
         if (template == null || image == null)
         {
            ThrowFailOperationException("Template or Image is invalid.");
         }
         // The replica unit is given a disk partition named after the VM's location, so a replica
         // is looked up or created there.
         DiskPartition disk = new DiskPartition();
         disk.Name = Vm.Location;
         Logger(DLevel.INFO, "Vm.Location -> {0}", Vm.Location);
         createEUnit = new CreateEdgeCacheReplicaUnit(this,template,image,disk);
         OperationType operationType = VMOperationUtil.GetOperationType(template);

         // DiskClone templates may only use the master replica; if none exists, the part fails.
         if (operationType == OperationType.DiskClone)
         {
            Logger(DLevel.INFO, "Template(Name={0} Type={1})", template.ManagedName,template.Type);

            // only master  replica vm 
            replicaVm = createEUnit.GetMasterReplicaVM();
            if (replicaVm == null)
            {
               ThrowFailOperationException(Resource.ReconstructVirtualMachine_Fail, Vm.Name);
            }
         }
         else
         {

            // For other clone types, a fixed-replica image uses the master replica; otherwise a
            // replica on the VM's datastore is looked for.
            replicaVm = image.FixedReplicaFlag ? createEUnit.GetMasterReplicaVM() : createEUnit.GetReplicaVmByDatastore();
         }

         if (replicaVm != null)
         {
            try
            {
               // The found replica is read-locked with int.MaxValue as the last argument, and a
               // cancel during the wait becomes this part's cancel exception.
               VMOperationUtil.LockResourceForVM(this, replicaVm, LockAction.R, int.MaxValue);
            }
            catch (CancelException)
            {
               ThrowCancelException();
            }
            lockReplicaLists.Add(replicaVm);
            return;
         }

         // Revert never creates a replica, so replicaVm may stay null and is passed to the
         // operation as null.
         if (Type == ReconstructRequestType.Revert)
         {
            return;
         }

         // Only Invoke's Reconstruct path passes false, and a new replica can be created only for
         // non-DiskClone templates, because DiskClone has already failed above.
         if (!onlyGet)
         {
            // make a new replica vm 
            replicaVm = createEUnit.Invoke(GetVMSManager());

            if (replicaVm != null)
            {
               try
               {
                  VMOperationUtil.LockResourceForVM(this, replicaVm, LockAction.R, int.MaxValue);
               }
               catch (CancelException)
               {
                  ThrowCancelException();
               }
               lockReplicaLists.Add(replicaVm);
            }
         }
      }

      /// <summary>
      /// Returns the first manager of the VM whose type is one of the four virtualization managers
      /// listed, or null when none is found.
      /// </summary>
      private Manager GetVMSManager()
      {
         using (Transaction t = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
         {
            List<Manager> managers = new List<Manager>(t.GetDao<Dao.Manager>().Enumerate(Vm));
            return managers.Find(delegate(Manager manager)
            {
               return (manager.Type == ManagerType.VMManager || 
                  manager.Type == ManagerType.VirtualCenter || 
                  manager.Type == ManagerType.SCVMM ||
                  manager.Type == ManagerType.XenCenter);
            }
               );
         }
      }

      /// <summary>
      /// Perform the operation.
      /// </summary>
      private void TryOperation(CustomProfile customProfile, Scenario template)
      {
         // invoke operation and pass exception to upper layer if failed
         try
         {
            // Unlike TryModify, this logs and rethrows the original exception unchanged.
            RefreshVMModel();
            // Passes the replica, custom profile, optional machine profile and template; the
            // provider decides how the reconstruct is carried out.
            Operation = OperationFactory.ReconstructVM(Vm, replicaVm,customProfile, machineProfile, template);

            if (Operation == null)
            {
               ThrowNotSupportedException(Resource.ReconstructVirtualMachine_PartsDescription);
            }

            ProviderOperation providerOperator = new ProviderOperation(this);
            providerOperator.InvokeOperation(Operation);
         }
         catch (Exception e)
         {
            Logger(DLevel.INFO, e.GetType().Name, e.Message);
            throw;
         }
      }

    

      private void CallShutdownTargetParts()
      {
         // Runs a separate ShutdownTarget part for this single VM, refreshed first so it receives
         // current data.
         shutdownOperation = new ShutdownTarget();
         Dictionary<string, object> shutdownArguments = new Dictionary<string, object>();
         shutdownArguments.Add("TargetMachines", null);
         RefreshVMModel();
         shutdownArguments.Add("TargetMachine", Vm);
         shutdownArguments.Add("RequestOnly", false);
         shutdownArguments.Add("IsSafe", false);

         // JobId and stage are handed over so the shutdown runs under this part's job.
         shutdownOperation.SetPartsParameter(JobId, stage, shutdownArguments);

         try
         {
            //[S034]Target VM is Powered on otherwise, Shutdown target VM, if the Operator check Force Option in Reconstruct Dialog.
            shutdownOperation.Lock();
            shutdownOperation.Invoke();
         }
         catch (Exception e)
         {
            Logger(DLevel.INFO, e.GetType().Name, e.Message);
            throw;
         }
         finally
         {
            // The shutdown part's lock is released whether Invoke succeeds or throws.
            shutdownOperation.Unlock();
         }

      }

      /// <summary>
      /// Set return value.
      /// </summary>
      private void CreateReturnParameters(Scenario template, bool isInvokeReconstruct)
      {
         //set template 
         if (template != null)
         {
            List<Model.Scenario> list = new List<Model.Scenario>();
            list.Add(template);
            Model.Scenario[] templates = list.ToArray();
            SetReturnValue(TEMPLATES, templates);
         }

         // Stored as well as returned, because ModifyMachineAccessHistory reads it after the paths
         // finish.
         this.isInvokeReconstruct = isInvokeReconstruct;
         SetReturnValue(ISEXECRECONSTRUCT, isInvokeReconstruct);
         SetReturnValue(ISACTIVE, isActive);

         //[S003284102]Only when ApplyProfile, Reconstruct not run behind
         bool isExecApplyProfile = false;
         if (Type == ReconstructRequestType.ApplyProfile || Type == ReconstructRequestType.ApplyProfileAndPowerOn)
         {
            isExecApplyProfile = true;
         }
         SetReturnValue(ISEXECAPPLYPROFILE, isExecApplyProfile);
      }

      /// <summary>
      ///Whether parts should be executed or not
      /// </summary>
      private void IsActive()
      {
         // False only when the VM is expected to be powered off and is actually powered off; any
         // other combination yields true.
         isActive = !(VMOperationUtil.IsExpectedPowerStatus(Vm, PowerStatus.POWERED_OFF) && Vm.PowerStatus == PowerStatus.POWERED_OFF);
         
      }

      /// <summary>
      /// Apply new machine cost value to Vm.
      /// </summary>
      private void SetMachineCost()
      {
         // Zero means no new cost was supplied, so capacity is left as it is.
         if (NewVmCost == 0)
         {
            return;
         }

         // Refreshes the VM before writing, so the capacity update is applied to the current
         // record; an update failure becomes a fail-operation exception.
         RefreshVMModel();
         Vm.Capacity = NewVmCost;
         try
         {
            DataAccess.Machine.Update(Vm);
         }
         catch (Exception e)
         {
            Logger(DLevel.ERROR, "{0} : {1}", e.GetType().Name, e.Message);
            ThrowFailOperationException("Setting the cost value of the virtual machine has failed.");
         }

      }

      private void ModifyMachineAccessHistory(Machine afterVM)
      {

         // Reload replaces afterVM with a re-read copy; false means the VM can no longer be read.
         if (!Reload(ref afterVM))
         {
            ThrowFailOperationException("vm is invalid.");
         }

         VMOperationUtil.ModifyMachineAccessHistory(this, afterVM, beforeMachineProfile, true);

         //Mainly, Reconstruct allocates machine model control after alignment.
         //So, The server model ID which saves machine model is set in MachineAccessHistoryControl also when Refrect of machine access history is invoked.
         if (isInvokeReconstruct)
         {
            // The extra history step runs only when Reconstruct or Revert actually ran an
            // operation, not when it was skipped or when a profile was applied.
            if (Type == ReconstructRequestType.Reconstruct || Type == ReconstructRequestType.Revert)
            {
               MachineAccessHistoryControl history = new MachineAccessHistoryControl(this, afterVM);
               history.Reconstruct();
            }
         }

      }

      /// <summary>
      /// Perform reconstruct.
      /// </summary>
      private void InvokeReconstruct()
      {
         Logger(DLevel.INFO, "Invoke Reconstruct.");

         // Runs before any image lookup, so ESXi and HyperV VMs fail without reading templates.
         CheckMachineSubType();

         Model.Scenario template;
         ScenarioImage image;
         // When the latest deploy already uses a registered image, this path reports progress 90
         // and returns with a null template, so TEMPLATES is not set.
         if (!IsNeedReconstruct(out template, out image))
         {
             Logger(DLevel.INFO, "ReconstructVM does not carry out.");
             Progress = 90;
             string msg = string.Format(CultureInfo.InvariantCulture, Resource.ReconstructVirtualMachine_RevertNotInvoke, Vm.Name);
             StatusDescriptionWithLevel(this, new MessageEventArgs(msg, EventHistoryLevel.INFO, Progress));
             CreateReturnParameters(template, false);
             return;
         }
         Logger(DLevel.INFO, "Reconstruct:Template->{0} Image->{1}", template.ManagedName, image.Name);

         //Check whether the model group name is registrable when DPM target.
         string dpmMessage = null;
         if (!VMOperationUtil.CheckDpmRegistableName(modelGroup, Vm, out dpmMessage))
         {
            ThrowFailOperationException(dpmMessage);
         }

         //Check whether the target machine subtypes of the virtual machine and template is same.
         IsSameMachineSubType(template);

         //Get CustomProfile of the virtual machine.
         CustomProfile customProfile = VMOperationUtil.GetHostProfile(serverDef, modelGroup);


         // The owning group of the server definition is merged into the custom profile together
         // with modelGroup and serverDef.
         ServerGroup serverGroup = DataAccess.ServerGroup.GetOwner(serverDef);
         VMOperationUtil.SetCustomPropertyToHostProfile(customProfile, serverGroup, modelGroup, serverDef, Vm);

         // May create a new replica; once one is secured, the image lock is released before the
         // long-running steps.
         GetReplicaVM(template, image, false);
         UnLockImage();

         // Captured before the operation, because the relation to the old edge-cache VM may change
         // once the VM is rebuilt.
         usedEdgeCacheReplica = VMOperationUtil.GetRelatedEdgeCacheVM(Vm);

         // Power is checked after the replica is ready, so a forced shutdown happens just before
         // the operation.
         CheckPowerStatus();

         GetMachineProfile();

         //Reconstruct the target virtual machine
         TryOperation(customProfile, template);
         // Order matters: capacity is set and the replica lock released before the deploy history
         // is registered and return values are published.
         SetMachineCost();
         UnLockReplica();

         //Update a DeployHistory.
         RegisterHistory(image);
         CreateReturnParameters(template, true);

         if (usedEdgeCacheReplica != null)
         {
            DeleteEdgeCacheVM();
         }
 
      }

      /// <summary>
      /// Chooses which template and image to deploy. With no usable deploy history, the first
      /// registered pair is used.
      /// </summary>
      private bool IsNeedReconstruct(out Scenario reconstructTemplate, out ScenarioImage reconstructImage)
      {
         ScenarioCollection templates = null;
         List<ScenarioImage> images = null;
         GetRegisterImageList(out templates, out images);


         GetLatestDeployHistory();
         if (latestHistory == null)
         {
            reconstructImage = images[0];
            reconstructTemplate = templates[0];
            return true;
         }

         reconstructTemplate = null;
         reconstructImage = null;

         // at the same time between registered image and deployed image ,deployed image is newest,so reconstruct will not invoked.
         if (images.Exists(delegate(ScenarioImage image)
         {
            return image.Identifier == latestHistory.ScenarioImageId;
         }))
         {
            return false;
         }

         //get newer than registered image .
         reconstructImage = images.Find(delegate(ScenarioImage image)
        {
            return image.Identifier != latestHistory.ScenarioImageId;
        });

         if (reconstructImage == null)
         {
            return false;
         }
         // Templates and images are parallel lists of equal length, checked in
         // GetRegisterImageList, so the image's index selects its template.
         reconstructTemplate = templates[images.IndexOf(reconstructImage)];
         return true;
      }


      /// <summary>
      /// Loads the templates and images registered for the group and server; a nonzero return code
      /// means none are registered.
      /// </summary>
      private void GetRegisterImageList(out Model.ScenarioCollection templates,out List<ScenarioImage> images)
      {
         using (GetTargetGroupAndServerUtl utl = new GetTargetGroupAndServerUtl(this))
         {
            // obtain registered image 
            int retCode = utl.GetTemplateIDInGroupWithScenarioImage(modelGroup, serverDef, out templates, out images);
            if (retCode != 0)
            {
               string message = String.Format(Resource.ReconstructVirtualMachine_TemplateNotRegistered, Vm.Name);
               ThrowFailOperationException(message);
            }
         }

         // check whether phycial template or powered on hyperv template is specified.
         if (templates != null)
         {
            
            // Templates whose operation type is HwProfileClone or FullClone are rejected for
            // reconstruct.
            foreach (Scenario template in templates)
            {
               if (template != null)
               {
                  OperationType operationType = VMOperationUtil.GetOperationType(template);
                  //In case of HwProfileClone or FullClone 
                  if (operationType == OperationType.HwProfileClone || operationType == OperationType.FullClone)
                  {
                     string message = String.Format(Resource.ReconstructVirtualMachine_InValidTemplate, Vm.Name, template.ManagedName);
                     ThrowFailOperationException(message);
                  }
               }
            }
         }



         //check the number of templates , the number of image ,and whether image obtained is not null.
         if(images != null)
         {
            foreach (ScenarioImage image in images)
            {
               if (image == null)
               {
                  ThrowFailOperationException(Resource.ReconstructVirtualMachine_NotFoundImage);
               }
            }
         }

         // The lists must match in length and be non-empty; IsNeedReconstruct relies on both when
         // indexing templates by image position.
         if(templates.Count != images.Count)
         {
            ThrowFailOperationException("The number of Template and Image is not same.");
         }

         if(templates.Count == 0 || images.Count == 0)
         {
            string message = String.Format(Resource.ReconstructVirtualMachine_TemplateNotRegistered, Vm.Name);
            ThrowFailOperationException(message);

         }
      }

      /// <summary>
      /// Delete Edge-Cache-VM
      /// </summary>
      private void DeleteEdgeCacheVM()
      {
         // Re-reads the edge-cache VM first; a null result or empty identifier means it is already
         // gone.
         usedEdgeCacheReplica = VMOperationUtil.RefreshModel<Machine, Dao.Machine>(usedEdgeCacheReplica);
         if (usedEdgeCacheReplica == null || usedEdgeCacheReplica.Identifier == Guid.Empty)
         {
            Logger(DLevel.INFO, "EdgeCacheVM does not exist.");
            return;
         }
         // The edge-cache VM is kept while any other VM still shares it.
         if (VMOperationUtil.GetSharedVMs(usedEdgeCacheReplica).Count > 0)
         {
            return;
         }
         // A deletion failure is only logged, so the reconstruct still completes.
         try
         {
            deleteEdgeCacheUnit = new DeleteEdgeCacheReplicaUnit(this, usedEdgeCacheReplica, int.MaxValue);
            deleteEdgeCacheUnit.Invoke();
         }
         catch (Exception e)
         {
            Logger(DLevel.INFO, "{0} :{1}", e.GetType().Name, e.Message);
            return;
         }
      

      }

       #region Revert Helper
		/// <summary>
      /// Perform revert
      /// </summary>
      private void InvokeRevert()
      {
         // Follows the Reconstruct path, but takes the image from the single deploy history entry
         // instead of comparing registered images, and does not handle the edge-cache VM.
         Logger(DLevel.INFO, "Invoke Revert.");

         //virtual machine type and subtype check
         CheckMachineSubType();

         //check whether DPM or not
         string message = null;
         if (!VMOperationUtil.CheckDpmRegistableName(modelGroup, Vm, out message))
         {
            ThrowFailOperationException(message);
         }

         //Get latest image
         GetLatestDeployHistory();
         // GetLatestDeployHistory has already failed unless exactly one deploy entry exists, so
         // latestHistory is set here.
         ScenarioImage image = GetScenarioImageByHistory();

         //Get template for invoke reconstruct
         Model.Scenario template = GetTemplate(image);

         //Get CustomProfile of the virtual machine.
         CustomProfile customProfile = VMOperationUtil.GetHostProfile(serverDef, modelGroup);

         ServerGroup serverGroup = DataAccess.ServerGroup.GetOwner(serverDef);
         VMOperationUtil.SetCustomPropertyToHostProfile(customProfile, serverGroup, modelGroup, serverDef, Vm);

         Logger(DLevel.INFO, "Revert:Template->{0} Image->{1}", template.ManagedName, image.Name);

         //Check whether revert is supported.
         IsSupportRevert(template);

         //Check whether the machine subtypes of the virtual machine and template is same.
         IsSameMachineSubType(template);

         //obtain replica vm from datastore
         GetReplicaVM(template, image, false);
         // The image lock is released once GetReplicaVM returns, even though for Revert it never
         // creates a replica.
         UnLockImage();
         
         CheckPowerStatus();

         GetMachineProfile();

         //Reconstruct the target virtual machine
         TryOperation(customProfile, template);

        SetMachineCost();
        UnLockReplica();

        //Update a DeployHistory.
         RegisterHistory(image);
         CreateReturnParameters(template, true);
      }


      /// <summary>
      /// get ScenarioImage by latest DeployHistory
      /// </summary>
      private ScenarioImage GetScenarioImageByHistory()
      {
         // An empty image id in the history is treated as invalid rather than looked up.
         if (latestHistory == null || latestHistory.ScenarioImageId == Guid.Empty)
         {
            ThrowFailOperationException("ScenarioId of History is invalid.");
         }

         //get Image for Image ID
         using (Transaction t = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
         {
            ScenarioImage image = t.GetDao<Dao.ScenarioImage>().Read(latestHistory.ScenarioImageId);
            if (image == null)
            {
               ThrowFailOperationException(Resource.ReconstructVirtualMachine_NotFoundImage);  
            }

            return image;
         }
      }

      /// <summary>
      /// Reads the template named by the image's ScenarioId; an empty id or a missing template
      /// fails the part.
      /// </summary>
      private Model.Scenario GetTemplate(ScenarioImage image)
      {
         if (image == null || image.ScenarioId == Guid.Empty)
         {
            ThrowFailOperationException("ScenarioId of Image is invalid.");

         }
         //get template
         using (Transaction t = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
         {
            Model.Scenario template = t.GetDao<Dao.Scenario>().Read(image.ScenarioId);
            if (template == null)
            {
               ThrowFailOperationException(Resource.ReconstructVirtualMachine_NotFoundTemplate);  
            }

            return template;
         }
      }

      private void IsSupportRevert(Model.Scenario template)
      {
         // Fails for any template without the KVM type bit.
         if ((((int)template.Type & (int)ScenarioType.KVM) != (int)ScenarioType.KVM))
         {
            string errMesg = string.Format(Resource.ReconstructVirtualMachine_NotSupportRevert, template.ManagedName);
            ThrowFailOperationException(errMesg);
         }

      }
      #endregion

   }
}

/*
 * Reconfigures the network devices of a virtual guest machine by reconciling its stored machine
 * profile against the NIC parts recorded for that machine. Invoke reads and checks the three
 * parameters, confirms the machine is a VM guest, loads the machine profile for the server
 * definition and group, then rewrites the profile's network list into Delete, Update and Create
 * requests. The rewritten profile goes to a modify-VM provider operation, and the resulting VM is
 * published as a return value when that operation completes without an exception. The vm,
 * serverGroup, serverDefinition and machineProfile fields carry state between these steps, so
 * their call order matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using System.Globalization;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using NetworkProfile = ZenvoNor.Model.NetworkProfile;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    ///Component to reconfigure network device on VM.
    /// </summary>
    public class SetVirtualMachineNetwork : PartBase
    {
        /// <summary>Target server on VMServer.</summary>
        public const string TARGET_VM = @"target_vm";

        /// <summary>ServerGroup object selected by parameter setup view.</summary>
        public const string TARGET_ServerGroup = @"target_servergroup";

        /// <summary>ServerDefinition object selected by parameter setup view.</summary>
        public const string ServerDefinition = @"serverDefinition";

        /// <summary>VM Server control result of this execution.</summary>
        private const string INSTANCE_VM = @"instance_vm";

        /// <summary>Machine on VMserver to change network device.</summary>
        private Machine vm;

        /// <summary>ServerGroup object selected by parameter setup view.</summary>
        private ServerGroup serverGroup;

        /// <summary>ServerDefinition object selected by parameter setup view.</summary>
        private Model.ServerDefinition serverDefinition;

        /// <summary>MachineProfile object from DataBase.</summary>
        private Model.MachineProfile machineProfile;

        /// <summary>
        /// Initializes a new instance of the SetVirtualMachineNetwork class.
        /// </summary>
        public SetVirtualMachineNetwork()
        {
            // Each key declared here is expected in PartsParams with the given type;
            // ValidateParameter reads these same keys back.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(
                SetVirtualMachineNetwork.TARGET_VM, typeof(Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(
                SetVirtualMachineNetwork.TARGET_ServerGroup, typeof(ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(
                SetVirtualMachineNetwork.ServerDefinition, typeof(Model.ServerDefinition)));

            // The target VM parameter is registered as a lock target using the MergeAlias action.
            this.LockTarget.AddLockTargetKey(TARGET_VM, ASLockManager.LockAction.MergeAlias, true);

            this.PartsDescription = Resource.SetVirtualMachineNetwork_PartsDescription;
        }

        /// <summary>
        /// A start method of this component.
        /// </summary>
        public override void Invoke()
        {
            // Must run first: it fills vm, serverGroup and serverDefinition, which every later
            // step reads, and throws if any of them is null or of the wrong type.
            this.ValidateParameter();

            // A machine without the VMGuest type flag is logged as an error and the part ends
            // without throwing or touching any profile.
            if (this.IsSupportParts() == false)
            {
                this.Logger(DLevel.ERROR, string.Format(Resource.SetVirtualMachineNetwork_InvalidMachine, this.vm.Name));
                return;
            }

            // Loads machineProfile; when none exists a warning status has already been posted, so
            // the part simply ends.
            if (GetMachineProfile() == false)
            {
                return;
            }

            // Rewrites machineProfile.NetworkProfiles in place; that same object is then handed to
            // the modify operation.
            this.ConstructNetworkProfile();

            this.Operation = OperationFactory.ModifyVM(this.vm, this.machineProfile);

            // A null operation means the factory offered no modify-VM implementation for this
            // machine, which is raised as not supported.
            if (this.Operation == null)
            {
                this.ThrowNotSupportedException(Resource.SetVirtualMachineNetwork_NotSupport);
            }

            try
            {
                ProviderOperation provider = new ProviderOperation(this);
                provider.InvokeOperation(this.Operation);

                // The modified VM is stored under INSTANCE_VM only when the operation finished and
                // recorded no exception; otherwise no return value is set.
                if (this.Operation.Completed == true && this.Operation.Exception == null)
                {
                    this.SetReturnValue(SetVirtualMachineNetwork.INSTANCE_VM, ((IModifyVM)this.Operation).VM);
                }
            }
            catch (Exception e)
            {
                // Any failure is logged by type and message and marked with the failure status
                // before being rethrown unchanged.
                this.Logger(DLevel.ERROR, e.GetType().Name);
                this.Logger(DLevel.ERROR, e.Message);
                this.StatusDescription = Resource.SetVirtualMachineNetwork_Fail;
                throw;
            }
        }

        /// <summary>
        /// Check whether or not the target machine supports this parts.
        /// </summary>
        /// <returns> True if this parts is supported by machine.Otherwise, false.</returns>
        private bool IsSupportParts()
        {
            // Type is tested as a bit flag, so a machine carrying VMGuest alongside other flags
            // still qualifies.
            return ((this.vm.Type & MachineType.VMGuest) == MachineType.VMGuest);
        }

        /// <summary>
        /// Confirm parameter set to a component.
        /// </summary>
        private void ValidateParameter()
        {
            // The as cast turns a value of another type into null, which the following check
            // rejects just like a missing one.
            this.vm = this.PartsParams[TARGET_VM] as Machine;
            if (this.vm == null)
            {
                this.ThrowArgumentException(Resource.Part_MachineInfo);
            }

            this.serverGroup = this.PartsParams[TARGET_ServerGroup] as ServerGroup;
            if (this.serverGroup == null)
            {
                this.ThrowArgumentException(Resource.Part_ServerGroupInfo);
            }

            this.serverDefinition = this.PartsParams[ServerDefinition] as Model.ServerDefinition;
            if (this.serverDefinition == null)
            {
                this.ThrowArgumentException(Resource.Part_ServerDefinitionInfo);
            }
        }

        /// <summary>
        /// Construct network profile from Machine@aliasInfo.
        /// After set the network profile list for VM machine into profile.
        /// </summary>
        private void ConstructNetworkProfile()
        {
            // NIC parts recorded for the VM; each one's Location is parsed as an integer and
            // matched against a profile's IndexId.
            List<Model.Parts> nicParts = new List<Model.Parts>(DataAccess.Parts.Enumerate(this.vm, PartsType.Network));

            // Remove physical network profile
            for (int i = this.machineProfile.NetworkProfiles.Count - 1; i >= 0; i--)
            {
                // Iterating backwards keeps the remaining indexes valid while items are removed,
                // leaving only profiles of type VM.
                if (this.machineProfile.NetworkProfiles[i].Type != NetworkType.VM)
                {
                    this.machineProfile.NetworkProfiles.Remove(this.machineProfile.NetworkProfiles[i]);
                }
            }

            // Is IndexId inconsistency?
            int maxIndex = 0;
            foreach (NetworkProfile net in this.machineProfile.NetworkProfiles)
            {
                maxIndex = maxIndex < net.IndexId ? net.IndexId : maxIndex;
            }
            // The highest IndexId among the remaining VM profiles must equal their count: IndexIds
            // 1, 2, 3 give 3 == 3 and pass, while 1, 2, 4 give 4 != 3 and throw. An empty list
            // gives 0 == 0 and passes.
            if (maxIndex != this.machineProfile.NetworkProfiles.Count)
            {
                this.ThrowFailOperationException(Resource.NetworkProfile_InvalidSetting);
            }

            // With no NIC parts, every remaining VM profile is marked for deletion; if there is
            // none to delete, the part fails.
            if (nicParts.Count == 0)
            {
                // to remove network profile
                if (this.machineProfile.NetworkProfiles == null
                    || this.machineProfile.NetworkProfiles.Count == 0)
                {
                    this.ThrowFailOperationException(Resource.NetworkProfile_NotSetting);
                }

                foreach (NetworkProfile netProfile in this.machineProfile.NetworkProfiles)
                {
                    netProfile.Request = ProfileRequest.Delete;
                }

                return;
            }

            // Comparing networkInterfaceInfos and VM
            foreach (NetworkProfile netProfile in this.machineProfile.NetworkProfiles)
            {
                // A profile is marked Delete when at least one NIC with a numeric Location carries
                // a different index; NICs whose Location does not parse are ignored. The RemoveAll
                // below sets a profile back to Update when a NIC matches it, so Delete only
                // remains on profiles without a matching NIC.
                if (nicParts.Exists(new Predicate<Model.Parts>(
                    nic =>
                    {
                        int id = 0;
                        if (!int.TryParse(nic.Location, out id))
                        {
                            return false;
                        }

                        return id != netProfile.IndexId;
                    })))
                {
                    netProfile.Request = ProfileRequest.Delete;
                }
            }

            // Each NIC whose index matches a profile updates the first such profile with its
            // address and name and is removed from the list, leaving only unmatched NICs for
            // creation. Example: NICs at 1 and 3 with profiles 1 and 2 end as profile 1 Update,
            // profile 2 Delete, and a new profile 3 Create.
            nicParts.RemoveAll(
                nic =>
                {
                    int id = 0;
                    if (!int.TryParse(nic.Location, out id))
                    {
                        return false;
                    }

                    foreach (NetworkProfile netProfile in this.machineProfile.NetworkProfiles)
                    {
                        if (id == netProfile.IndexId)
                        {
                            netProfile.Request = ProfileRequest.Update;
                            netProfile.Address = nic.Address;
                            netProfile.Name = nic.Name;
                            netProfile.DeviceName = netProfile.Name;
                            return true;
                        }
                    }

                    return false;
                });

            // NICs with a non-numeric Location are skipped here as well, so they never produce a
            // profile.
            foreach (Model.Parts nic in nicParts)
            {
                int id = 0;
                if (int.TryParse(nic.Location, out id))
                {
                    NetworkProfile netProfile = new NetworkProfile();
                    netProfile.Request = ProfileRequest.Create;
                    netProfile.Type = NetworkType.VM;
                    netProfile.ResourceType = ResourceType.Vm;
                    netProfile.IndexId = id;
                    netProfile.ConnectedDevice = null;
                    netProfile.Address = nic.Address;
                    netProfile.Name = nic.Name;
                    netProfile.DeviceName = netProfile.Name;
                    this.machineProfile.NetworkProfiles.Add(netProfile);
                }
            }

            #region for trafficShaping

            // With no profiles left there is nothing to apply traffic shaping to or to sort.
            if (this.machineProfile.NetworkProfiles.Count == 0)
            {
                return;
            }

            List<NetworkProfile> networkProfiles = new List<NetworkProfile>();
            foreach (NetworkProfile profile in this.machineProfile.NetworkProfiles)
            {
                // Each profile passes through the traffic-shaping policy update before being
                // collected for sorting.
                TrafficShapingPolicyAccess.UpdateTrafficShapingPolicy(profile);
                networkProfiles.Add(profile);
            }

            // The list is rebuilt in ascending IndexId order and every profile is marked active,
            // including those flagged for deletion.
            networkProfiles.Sort(SortKey());
            this.machineProfile.NetworkProfiles.Clear();
            networkProfiles.ForEach((n) => { n.ActiveState = true; this.machineProfile.NetworkProfiles.Add(n); });

            foreach (NetworkProfile profile in this.machineProfile.NetworkProfiles)
            {
                this.Logger(DLevel.DEBUG, "ConnectedDevice->{0} IndexID->{1} ActiveState->{2} Request->{3}", profile.ConnectedDevice, profile.IndexId, profile.ActiveState, profile.Request);
            }

            #endregion
        }

        private static Comparison<NetworkProfile> SortKey()
        {
            // Subtraction yields a negative, zero or positive result; for IndexIds 3 and 1 it
            // gives 2, so they sort as 1, 3.
            return (a, b) => { return a.IndexId - b.IndexId; };
        }

        /// <summary>
        /// MachineProfile Get
        /// </summary>
        /// <returns>True if the machine profile exists; otherwise, false.</returns>
        private bool GetMachineProfile()
        {
            // The transaction is used only to read the profile and is disposed before the profile
            // is modified.
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.MachineProfile dao = tx.GetDao<ConfigurationManagement.Dao.MachineProfile>();

                // MachineProfileを取得
                this.machineProfile = dao.GetMachineProfile(this.serverDefinition, this.serverGroup, true);
                // A missing profile is not an error: it is logged at INFO and reported as a
                // warning-level status, and false tells Invoke to stop quietly.
                if (this.machineProfile == null)
                {
                    this.Logger(DLevel.INFO, "MachineProfile does not exist.");
                    base.StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(CultureInfo.InvariantCulture, Resource.NetworkProfile_NotSetting), EventHistoryLevel.INFWarning_If_No_Operation, this.Progress));
                    return false;
                }
            }

            return true;
        }
    }
}

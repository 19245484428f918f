/*
 * Creates the VLANs described by a set of network settings on a VM server's network device, as one
 * variant of the inherited virtual network control flow. ValidateParameter adds a required server
 * definition and an optional source VM server to the inherited checks. CreateVlan turns every VLAN
 * definition into a profile and sends them all in a single configure-network operation, and IsSkip
 * decides whether the part runs at all. Failures other than connection errors are reported as
 * warnings rather than stopping the sequence.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Ovf;
using ZenvoNor.Provider;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using NetworkSetting = ZenvoNor.Model.NetworkSetting;
using NetworkDevice = ZenvoNor.Model.NetworkDevice;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.ActionSequence.Parts
{
    using NetworkProfile = ZenvoNor.Model.NetworkProfile;
    using VlanDefinition = ZenvoNor.Model.VlanDefinition;
    using Resource = ZenvoNor.ActionSequence.Resource;
    /// <summary>
    /// It's Parts to set network
    /// </summary>
    public class SetVirtualNetwork : VirtualNetworkControlBase
    {
        /// <summary>ServerDefinition object selected by parameter setup view.</summary>
        public const string SERVERDEFINITION = @"ServerDefinition";

        /// <summary>Source VmServer object selected by parameter setup view.</summary>
        public const string SRCVMSERVER = @"SrcVMServer";

        // parts parameter

        /// <summary>ServerDefinition from parts parameter.</summary>
        internal ServerDefinition serverDefinition;

        /// <summary>Source VmServer object from parts parameter.</summary>
        internal Machine srcVmServer;

        /// <summary>
        /// Initializes a new instance of the SetVirtualNetwork class.
        /// </summary>
        public SetVirtualNetwork()
        {
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(
                SetVirtualNetwork.SERVERDEFINITION, typeof(ServerDefinition)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(
                SetVirtualNetwork.SRCVMSERVER, typeof(Machine)));
            this.PartsDescription = ActionSequence.Resource.SetVirtualNetwork_PartsDescription;
            this.PartsParamsDescription.Add(SRCVMSERVER, new ParamsDescription(ActionSequence.Resource.SetVirtualNetwork_Part_SrcVMServer));
            this.PartsParamsDescription.Add(SERVERDEFINITION, new ParamsDescription(ActionSequence.Resource.SetVirtualNetwork_Part_ServerDefinition));

            this.throwException = false;
        }

        /// <summary>
        /// Confirm parameter set to a component.
        /// </summary>
        internal override void ValidateParameter()
        {
            // The inherited checks run first, then this part's own parameters are read.
            base.ValidateParameter();

            this.serverDefinition = this.PartsParams[SERVERDEFINITION] as ServerDefinition;
            if (this.serverDefinition == null)
            {
                // when serverDefinition is nothing.
                this.ThrowArgumentException(ActionSequence.Resource.Part_ServerDefinitionInfo);
            }

            // There is no null check here: a missing or mistyped source VM server leaves
            // srcVmServer null, which IsSkip treats as a reason to run the part.
            this.srcVmServer = this.PartsParams[SRCVMSERVER] as Machine;
        }

        /// <summary>
        /// Create vlans.
        /// </summary>
        /// <param name="networkDevice">network device.</param>
        /// <param name="settings">vlan setting.</param>
        internal override void CreateVlan(NetworkDevice networkDevice, List<NetworkSetting> settings)
        {
            // for Profile
            List<NetworkProfile> profiles = new List<NetworkProfile>();

            // One profile is built for each VLAN definition across all settings, so two settings
            // with three definitions each give six profiles sent together.
            foreach (NetworkSetting setting in settings)
            {
                foreach (VlanDefinition vd in setting.VlanDefinitions)
                {
                    NetworkProfile profile = this.CreateAddVlanProfile(networkDevice, vd);
                    profiles.Add(profile);

                    this.Logger(DLevel.INFO, "Vlan:[{0}] (Create type:[{1}] primary-id:[{2}] secondary-id:[{3}])",
                                   profile.Name, profile.ProfileVlanType, profile.VlanId, profile.ExtendVlanId);

                    // display progress
                    this.StatusDescriptionWithLevel(this, new MessageEventArgs(
                    string.Format(ActionSequence.Resource.VirtualNetworkControlBase_CreateVlan, networkDevice.Name, profile.Name),
                    EventHistoryLevel.Fin,
                    this.Progress));
                }
            }

            // Settings without any VLAN definitions produce no profiles, and no operation is
            // started.
            if (profiles.Count == 0)
            {
                return;
            }

            #region Configure vlan

            // Configure vlan
            this.Operation = OperationFactory.ConfigureNetwork(null, this.vmServer, networkDevice, null, profiles);

            // All profiles go to the provider in one configure-network call for this VM server and
            // device; a null operation is raised as not supported.
            if (this.Operation == null)
            {
                this.ThrowNotSupportedException(ActionSequence.Resource.VirtualNetworkControlBase_NotSupport);
            }

            try
            {
                ProviderOperation provider = new ProviderOperation(this);
                provider.InvokeOperation(this.Operation);
            }
            catch (ConnectionException)
            {
                // Connection failures are logged and rethrown, so they stop the sequence.
                this.Logger(DLevel.ERROR, "{0}", ActionSequence.Resource.VirtualNetworkControlBase_ConnectionException);
                throw;
            }
            catch (Exception e)
            {
                // Any other failure is logged and reported as a warning status but swallowed, so
                // the part ends normally.
                this.Logger(DLevel.ERROR, e.GetType().Name);
                this.Logger(DLevel.ERROR, e.Message);

                // Warning・・・for backup of log in ActionSequence.
                this.StatusDescriptionWithLevel(this, new MessageEventArgs(
                            string.Format(ActionSequence.Resource.VirtualNetworkControlBase_ErrorCreateVlan, networkDevice.Name, e.Message),
                            EventHistoryLevel.INFWarning_If_No_Operation,
                            this.Progress));
            }

            #endregion
        }

        /// <summary>
        /// When a machine is replaced by SAN boot, this part is skipped.
        /// </summary>
        /// <returns> Return true, skip this parts. </returns>
        internal override bool IsSkip()
        {
            // Without a source VM server the part always runs.
            if (srcVmServer == null)
            {
                return false;
            }

            // if Restore or replace, skip this parts.
            CanMachineRegisterToVMServerGroup cmd = new CanMachineRegisterToVMServerGroup(this.vmServer, this.serverGroup, this.serverDefinition);

            // 新規インストールなら、スキップしない
            if (cmd.IsInstallScenario())
            {
                // An install scenario still needs the VLANs, so only the remaining cases, such as
                // restore or replace, are skipped.
                return false;
            }

            this.Logger(DLevel.WARNING, "skip SetVirtualNetwork.(cause: Replace Machine by SAN Boot)");

            return true;
        }
    }
}

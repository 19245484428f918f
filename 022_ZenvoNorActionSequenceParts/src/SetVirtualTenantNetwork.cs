using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Resource = ZenvoNor.ActionSequence.Resource;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Applies the virtual tenant network settings of a model group's server group.
    /// </summary>
    public class SetVirtualTenantNetwork : PartBase
    {
        #region Constants

        /// <summary>
        /// The model group key.
        /// </summary>
        private const string KEY_MODELGROUP = "modelgroup";

        /// <summary>
        /// The event start.
        /// </summary>
        private const int EVENT_START = 3356;

        /// <summary>
        /// The event end.
        /// </summary>
        private const int EVENT_END = 3357;

        /// <summary>
        /// The event cancel.
        /// </summary>
        private const int EVENT_CANCEL = 3358;

        /// <summary>
        /// The event error.
        /// </summary>
        private const int EVENT_ERROR = 3359;
        #endregion

        #region Private

        /// <summary>
        /// The configure network.
        /// </summary>
        private IConfigureNetwork configureNetwork;

        /// <summary>
        /// The model group.
        /// </summary>
        private ServerGroup modelGroup;
        /// <summary>
        /// networkSetting list
        /// </summary>
        private List<NetworkSetting> networkSettingList;
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="SetVirtualTenantNetwork"/> class.
        /// </summary>
        public SetVirtualTenantNetwork()
        {
            // Registering the description and parameter keys here means the framework can validate
            // the model group parameter before Lock or Invoke reads it.
            this.SetDescription();
            this.AddParameterList();
            this.EventStart = EVENT_START;
            this.EventEnd = EVENT_END;
            this.EventCancel = EVENT_CANCEL;
            this.EventError = EVENT_ERROR;
            // Starts empty so Lock and Invoke can iterate it even when no group yields a network
            // setting.
            this.networkSettingList = new List<NetworkSetting>();
        }

        /// <summary>
        /// The set description.
        /// </summary>
        private void SetDescription()
        {
            this.PartsDescription = Resource.SetVirtualTenantNetwork_PartsDescription;
            this.PartsParamsDescription.Add(KEY_MODELGROUP, new ParamsDescription(Resource.SetVirtualTenantNetwork_ParamDescription_Model, true));
        }

        /// <summary>
        /// The add parameter list.
        /// </summary>
        private void AddParameterList()
        {
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(KEY_MODELGROUP, typeof(ServerGroup)));
        }

        /// <summary>
        /// The lock.
        /// </summary>
        public override void Lock()
        {
            // Lock rebuilds the settings list from the parameters, so the networks and controllers
            // it locks are the same ones Invoke will later rebuild and apply.
            this.GetVirtualTenantNetworkSetting();
            foreach (NetworkSetting networkSetting in this.networkSettingList)
            {
                // Each network and its responsible controller are both read-locked, so two
                // settings on the same controller add that controller's identifier twice.
                this.LockTarget.AddLockTargetId(networkSetting.Network.Identifier, ASLockManager.LockAction.READ, true);
                Manager manager = this.GetManager(networkSetting.VirtualTenantNetworkSetting);
                this.LockTarget.AddLockTargetId(manager.Identifier, ASLockManager.LockAction.READ, true);
            }
            // The base lock must run after all identifiers are added, otherwise the networks and
            // controllers found above would not be locked.
            base.Lock();
        }

        /// <summary>
        /// The get model data.
        /// </summary>
        private void GetModelData()
        {
            this.modelGroup = this.PartsParams[KEY_MODELGROUP] as ServerGroup;
            if (this.modelGroup == null)
            {
                // A missing parameter or one of another type both end here, because the "as" cast
                // yields null in either case.
                this.ThrowArgumentNullException(KEY_MODELGROUP);
            }
        }

        /// <summary>
        /// The get virtual tenant network setting.
        /// </summary>
        private void GetVirtualTenantNetworkSetting()
        {
            this.GetModelData();
            //Check model group
            this.GetTargetNetworkSetting(this.modelGroup);
            // Settings found on the model group itself take precedence, and the parent group is
            // consulted only when that search found none.
            if (this.networkSettingList.Count > 0)
                return;
            //Check model's server group has network or nor
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                Dao.ServerGroup daoSGroup = trans.GetDao<Dao.ServerGroup>();
                // Only the direct parent is checked, and when it has no parent or no settings the
                // list stays empty and the part does nothing.
                ServerGroup serverGroup = daoSGroup.GetParent(this.modelGroup);
                if (serverGroup != null)
                {
                    this.GetTargetNetworkSetting(serverGroup);
                }
            }
        }

        /// <summary>
        /// The get target network setting.
        /// </summary>
        /// <param name="serverGroup">
        /// The server group.
        /// </param>
        private void GetTargetNetworkSetting(ServerGroup serverGroup)
        {
            // Model group, doesn't need to check
            if (serverGroup.Type == ServerGroupType.Model)
            {
                // A model-typed group is skipped and the list keeps its previous contents, so a
                // model group never supplies settings itself.
                return;
            }
            //Check server group network setting
            this.networkSettingList = NetworkOperationUtl.EnumerateNetworkSettingContainVtn(serverGroup);
            if (this.networkSettingList.Count <= 0)
            {
                return;
            }
            foreach (NetworkSetting setting in this.networkSettingList)
            {
                // When no tenant network name is set, the network's own name is used; the setting
                // object is changed in place before profiles are built from it.
                if (string.IsNullOrEmpty(setting.VirtualTenantNetworkSetting.VirtualTenantNetworkName))
                {
                    setting.VirtualTenantNetworkSetting.VirtualTenantNetworkName =
                        setting.Network.Name;
                }
            }
        }

        /// <summary>
        /// The get manager.
        /// </summary>
        /// <param name="vtnSetting">
        /// The vtn setting.
        /// </param>
        /// <returns>
        /// The <see cref="Manager"/>.
        /// </returns>
        private Manager GetManager(VirtualTenantNetworkSetting vtnSetting)
        {
            Manager manager;
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                Dao.Manager daoManager = trans.GetDao<Dao.Manager>();
                // The controller is looked up by the setting's controller id each time it is
                // needed, once in Lock and once in Invoke.
                manager = daoManager.Read(vtnSetting.ControllerId);
            }
            if (manager == null)
            {
                // A setting whose controller id matches no stored manager stops the part with an
                // argument-null error instead of skipping that network.
                this.ThrowArgumentNullException("manager");
            }
            return manager;
        }

        /// <summary>
        /// The invoke.
        /// </summary>
        public override void Invoke()
        {
            this.GetVirtualTenantNetworkSetting();
            foreach (NetworkSetting setting in this.networkSettingList)
            {
                // Each network is applied through its own controller call, and a failure on one
                // network stops the remaining ones.
                List<NetworkProfile> listProfiles = NetworkOperationUtl.GetNetworkProfile(setting, ProfileRequest.LogicalResource);
                Manager manager = this.GetManager(setting.VirtualTenantNetworkSetting);
                this.TryOperation(manager, listProfiles);
            }
        }

        /// <summary>
        /// The try operation.
        /// </summary>
        /// <param name="manager">
        /// The manager.
        /// </param>
        /// <param name="profileList">
        /// The profile list.
        /// </param>
        /// <exception cref="NotSupportedException">
        /// </exception>
        /// <exception cref="OperationException">
        /// </exception>
        private void TryOperation(Manager manager, List<NetworkProfile> profileList)
        {
            if (profileList.Count < 1)
            {
                // With no logical-resource profiles there is nothing to push, so the step finishes
                // without contacting the controller.
                return;
            }
            //Create Provider Instance
            this.configureNetwork = OperationFactory.ConfigureNetwork(manager, null, null, null, profileList);
            if (this.configureNetwork == null)
            {
                // A null result means the factory offers no network configuration operation for
                // this controller.
                this.ThrowNotSupportedException(Resource.ApplyVirtualTenantNetwork_Error_NotSupport);
            }

            // The progress handler is attached before the cancel check so that progress from the
            // running operation is reported.
            this.configureNetwork.ProgressChanged += this.ProgressChanged;
            // Checking cancellation after the operation is built, and before it starts, avoids
            // contacting the controller once a cancel has been requested.
            if (this.IsCanceled)
            {
                this.ThrowCancelException();
            }

            try
            {
                ProviderOperation op = new ProviderOperation(this, true, true);
                op.InvokeOperation(this.configureNetwork, this);
            }
            catch (ConnectionException ex)
            {
                // Connection failures are passed on as connection errors, while every other
                // failure is wrapped below in an operation error with a localized message.
                throw ex;
            }
            catch (Exception ex)
            {
                // Provider has a fatal error or some exception
                throw new OperationException(
                    string.Format(
                        CultureInfo.CurrentCulture, Resource.ApplyVirtualTenantNetwork_Fail, ex.Message), ex);
            }
        }

        /// <summary>
        /// The cancel.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            // The running provider operation is cancelled only when it supports cancelling and is
            // still busy; otherwise only the part's own cancel flag is set.
            if (this.configureNetwork != null && this.configureNetwork.CancelSupported
                    && this.configureNetwork.IsBusy)
            {
                this.configureNetwork.Cancel();
            }
        }

        /// <summary>
        /// The progress changed.
        /// </summary>
        /// <param name="source">
        /// The source.
        /// </param>
        /// <param name="args">
        /// The args.
        /// </param>
        private void ProgressChanged(object source, EventArgs args)
        {
            // Progress is read from the event source, so only events raised by a configure-network
            // operation update the progress value.
            IConfigureNetwork operation = source as IConfigureNetwork;
            if (operation == null)
            {
                PartsLog.Logger(DLevel.ERROR, "Operation is not set");
                return;
            }

            this.Progress = operation.ProgressPercentage;
        }
    }
}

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
    /// Applies the virtual tenant network setting of a network.
    /// </summary>
    [AccessibleAttribute]
    public class ApplyVirtualTenantNetwork : PartBase
    {
        #region Constants

        /// <summary>
        /// The network
        /// </summary>
        private const string KEY_NETWORK = "network";

        /// <summary>
        /// The event start.
        /// </summary>
        private const int EVENT_START = 3352;

        /// <summary>
        /// The event end.
        /// </summary>
        private const int EVENT_END = 3353;

        /// <summary>
        /// The event cancel.
        /// </summary>
        private const int EVENT_CANCEL = 3354;

        /// <summary>
        /// The event error.
        /// </summary>
        private const int EVENT_ERROR = 3355;
        #endregion

        #region Private

        /// <summary>
        /// The configure network.
        /// </summary>
        private IConfigureNetwork configureNetwork;
        /// <summary>
        /// The vnet manager.
        /// </summary>
        private Manager manager;

        /// <summary>
        /// The network setting.
        /// </summary>
        private NetworkSetting networkSetting;
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplyVirtualTenantNetwork"/> class.
        /// </summary>
        public ApplyVirtualTenantNetwork()
        {
            // The events range 3352–3355 is separate from the group variant's 3356–3359, so the
            // log shows which of the two parts ran.
            this.SetDescription();
            this.AddParameterList();
            this.EventStart = EVENT_START;
            this.EventEnd = EVENT_END;
            this.EventCancel = EVENT_CANCEL;
            this.EventError = EVENT_ERROR;
        }

        /// <summary>
        /// The set description.
        /// </summary>
        private void SetDescription()
        {
            this.PartsDescription = Resource.ApplyVirtualTenantNetwork_PartsDescription;
            this.PartsParamsDescription.Add(KEY_NETWORK, new ParamsDescription(Resource.ApplyVirtualTenantNetwork_ParamDescription_Network));
        }

        /// <summary>
        /// The add parameter list.
        /// </summary>
        private void AddParameterList()
        {
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(KEY_NETWORK, typeof(Network)));
            // The network passed as a parameter is read-locked by key; Lock below also locks the
            // network found in the stored settings, and the controller.
            this.LockTarget.AddLockTargetKey(KEY_NETWORK, ASLockManager.LockAction.READ, true);
        }

        /// <summary>
        /// The lock.
        /// </summary>
        public override void Lock()
        {
            // The setting and controller must be loaded before their identifiers can be added to
            // the lock list.
            this.GetParameter();
            this.LockTarget.AddLockTargetId(this.manager.Identifier, ASLockManager.LockAction.READ, true);
            this.LockTarget.AddLockTargetId(this.networkSetting.Network.Identifier, ASLockManager.LockAction.READ, true);
            base.Lock();
        }

        /// <summary>
        /// The get parameter.
        /// </summary>
        private void GetParameter()
        {
            this.GetVirtualTenantNetworkSetting();
            this.GetManager();
        }

        /// <summary>
        /// The get virtual tenant network setting.
        /// </summary>
        private void GetVirtualTenantNetworkSetting()
        {
            var param = this.PartsParams[KEY_NETWORK] as Network;
            if (param == null)
            {
                this.ThrowArgumentNullException(KEY_NETWORK);
            }
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                Dao.NetworkSetting daoNS = trans.GetDao<Dao.NetworkSetting>();
                // All stored network settings are enumerated and the first one whose network
                // identifier matches the parameter is kept.
                this.networkSetting =
                    new List<NetworkSetting>(daoNS.Enumerate()).Find(
                        setting => setting.Network.Identifier == param.Identifier);
            }
            // A network without a stored setting, or one whose setting has no virtual tenant
            // network part, is rejected as a missing parameter.
            if (this.networkSetting == null || !this.networkSetting.ExistVTNSetting)
            {
                this.ThrowArgumentNullException(KEY_NETWORK);
            }
        }

        /// <summary>
        /// The get manager.
        /// </summary>
        private void GetManager()
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                Dao.Manager daoManager = trans.GetDao<Dao.Manager>();
                this.manager = daoManager.Read(this.networkSetting.VirtualTenantNetworkSetting.ControllerId);
            }
            if (this.manager == null)
            {
                this.ThrowArgumentNullException("manager");
            }
        }

        /// <summary>
        /// The invoke.
        /// </summary>
        public override void Invoke()
        {
            // The setting and controller are read again at invoke time, so the values used are the
            // ones stored when the step runs.
            this.GetParameter();
            System.Collections.Generic.List<NetworkProfile> listProfiles = NetworkOperationUtl.GetNetworkProfile(this.networkSetting, ProfileRequest.LogicalResource);
            this.TryOperation(listProfiles);
        }

        /// <summary>
        /// The try operation.
        /// </summary>
        /// <param name="profileList">
        /// The profile list.
        /// </param>
        /// <exception cref="NotSupportedException">
        /// </exception>
        /// <exception cref="OperationException">
        /// </exception>
        private void TryOperation(System.Collections.Generic.List<NetworkProfile> profileList)
        {
            if (profileList.Count < 1)
            {
                return;
            }
            //Create Provider Instance
            this.configureNetwork = OperationFactory.ConfigureNetwork(this.manager, null, null, null, profileList);
            if (this.configureNetwork == null)
            {
                this.ThrowNotSupportedException(Resource.ApplyVirtualTenantNetwork_Error_NotSupport);
            }

            // The cancel flag is checked once, before the provider operation starts; a later
            // cancel goes through Cancel.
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
                // Connection failures are passed on unwrapped, and every other exception becomes
                // an operation error carrying the original message.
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
            // The base cancel runs first, so the part is marked cancelled even when the provider
            // operation cannot be interrupted.
            base.Cancel();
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
            IConfigureNetwork operation = source as IConfigureNetwork;
            if (operation == null)
            {
                PartsLog.Logger(DLevel.ERROR, "Operation is not set");
                return;
            }

            // This handler is never subscribed in this class, so progress is updated only if
            // another caller attaches it.
            this.Progress = operation.ProgressPercentage;
        }
    }
}

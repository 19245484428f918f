/*
 * Attaches a single router definition to an existing network. ParseParams looks up the network
 * setting by name and builds the router definition from the router name and an optional default
 * gateway. Invoke places that definition into the setting and sends the whole setting back through
 * the proxy together with the network's tag. A network that already holds a router makes Invoke
 * throw before anything is sent, and Invoke relies on the NetworkSetting fetched during
 * ParseParams.
 */
using System;
using System.Globalization;
using System.Net;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Network
{
    [Command("network add-router", Help = "COMMANDNetworkAddRouter", Description = "TargetNetworkAddRouter")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 3)]
    class NetworkAddRouter : CommandBase
    {
        #region private fields
        private const string NETWORKNAME = "NetworkName";
        private const string ROUTERNAME = "RouterName";
        private const string GATEWAY = "Gateway";

        /// <summary>
        /// Fetched during ParseParams, then modified and written back in Invoke.
        /// </summary>
        private NetworkSetting NetworkSetting;
        /// <summary>
        /// Filled during ParseParams; its parent is the identifier of the network that was looked
        /// up.
        /// </summary>
        private RouterDefinition RouterDef = new RouterDefinition();

        #endregion

        #region protected overrides
        protected override bool ParseParams(string[] args)
        {
            if (this.CommandParams.Length < 1)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, NETWORKNAME);
                return false;
            }  
            
            // The network is looked up before the router name is checked, so an unknown network is
            // reported even when the router name is also missing.
            NetworkSetting = NetworkUtility.GetNetworkSetting(this.CommandParams[0]);

            if (NetworkSetting == null)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, NETWORKNAME, this.CommandParams[0]);
                return false;
            }

            if (this.CommandParams.Length < 2)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, ROUTERNAME);
                return false;
            }

            RouterDef.Name = this.CommandParams[1];
            RouterDef.ParentId = NetworkSetting.Network.Identifier;

            // The gateway is optional; text that IPAddress.TryParse rejects yields an
            // illegal-value error naming Gateway.
            if (this.CommandParams.Length >= 3)
            {
                IPAddress gateway;
                if (!IPAddress.TryParse(this.CommandParams[2], out gateway))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, GATEWAY, this.CommandParams[2]);
                    return false;
                }

                RouterDef.DefaultGateway = gateway;
            }
            RouterDef.Name = this.CommandParams[1];
            RouterDef.ParentId = NetworkSetting.Network.Identifier;

            return true;
        }

        protected override string Invoke()
        {
            Logger.StartMessage();

            SetRouterDefinition();

            // Adding a router switches the network's virtualization type to ProgrammableFlow
            // before the update is sent.
            NetworkSetting.Network.NetworkVirtualizationType = NetworkVirtualizationType.ProgrammableFlow;
            // The tag fetched for the network identifier is passed along with the modified setting
            // to the update call.
            string tag = Context.Instance.Proxy.GetTagByNetworkId(NetworkSetting.Network.Identifier);
            Context.Instance.Proxy.UpdateNetworkSetting(NetworkSetting, tag);

            Logger.CompleteMessage();

            return null;
        }
        #endregion

        #region private method

        private void SetRouterDefinition()
        {
            // Only one router per network is allowed; the error names both the existing router and
            // the requested one.
            if (NetworkSetting.RouterDefinitions.Count > 0)
            {
                throw new System.InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resource.AlreadyRegistered2, NetworkSetting.RouterDefinitions[0].Name, ROUTERNAME, RouterDef.Name));
            }

            // The router list is set to a one-element array holding the new definition.
            NetworkSetting.RouterDefinitions.SetItems(new RouterDefinition[]{RouterDef});
        }
        #endregion

    }
}

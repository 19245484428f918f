/*
 * Removes one interface, or the whole interface list, from a network's router. ParseParams
 * requires an existing network whose first router's name matches the second parameter, and when a
 * third parameter is given it finds the interface with that name. Invoke then either removes that
 * interface or sets the list to null, and sends the modified setting back through the proxy with
 * the network's tag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Network
{
    [Command("network delete-router-if", Help = "COMMANDNetworkDeleteRouterInterface", Description = "TargetNetworkDeleteRouterInterface")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 3)]
    class NetworkDeleteRouterInterface : CommandBase
    {
        #region private fields
        private const string NETWORKNAME = "NetworkName";
        private const string ROUTERNAME = "RouterName";
        private const string IFNAME = "InterfaceName";

        private NetworkSetting NetworkSetting;
        /// <summary>
        /// Stays null when no interface name is given, which Invoke treats as dropping the whole
        /// list.
        /// </summary>
        private NetworkProfile IfSetting;

        #endregion

        #region protected overrides
        protected override bool ParseParams(string[] args)
        {
            NetworkSetting = NetworkUtility.GetNetworkSetting(this.CommandParams[0]);
            if (NetworkSetting == null)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, NETWORKNAME, this.CommandParams[0]);
                return false;
            }

            // Unlike the add commands, a network without a router is an error here, reported as
            // router not found.
            if ((NetworkSetting.RouterDefinitions.Count < 1) ||
                (!NetworkSetting.RouterDefinitions[0].Name.Equals(this.CommandParams[1], StringComparison.CurrentCultureIgnoreCase)))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, ROUTERNAME, this.CommandParams[1]);
                return false;
            }

            if (CommandParams.Length >= 3)
            {
                List<NetworkProfile> ifList = new List<NetworkProfile>(NetworkSetting.RouterDefinitions[0].InterfaceList);
                // Find returns the first interface whose name matches case-insensitively, or null
                // when none does.
                IfSetting = ifList.Find((routerIf) =>
                    {
                        return routerIf.Name.Equals(this.CommandParams[2], StringComparison.CurrentCultureIgnoreCase);
                    });
                if (IfSetting == null)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, IFNAME, this.CommandParams[2]);
                    return false;
                }
            }

            
            return true;
        }

        protected override string Invoke()
        {
            Logger.StartMessage();

            if (IfSetting == null)
            {
                // With no interface named, the router's interface list is set to null rather than
                // filtered.
                NetworkSetting.RouterDefinitions[0].InterfaceList = null;
            }
            else
            {
                SetRouterInterface();
            }

            string tag = Context.Instance.Proxy.GetTagByNetworkId(NetworkSetting.Network.Identifier);
            Context.Instance.Proxy.UpdateNetworkSetting(NetworkSetting, tag);

            Logger.CompleteMessage();

            return null;
        }
        #endregion

        #region private method

        private void SetRouterInterface()
        {
            List<NetworkProfile> ifList = new List<NetworkProfile>(NetworkSetting.RouterDefinitions[0].InterfaceList);
            // The object found during ParseParams comes from this same array, so Remove locates
            // and drops that entry.
            ifList.Remove(IfSetting);
            NetworkSetting.RouterDefinitions[0].InterfaceList = ifList.ToArray();
        }
        #endregion

    }
}

/*
 * Adds an interface to a network's router. ParseParams validates the network, router name,
 * interface name, IP address and subnet mask, plus the required -point and optional -mac options,
 * collecting them into a NetworkProfile. Invoke appends that profile to the router's interface
 * list and writes the whole network setting back through the proxy. When the network has no router
 * yet, one is created under the given name and the network is switched to ProgrammableFlow. Only
 * the first router definition is ever read or changed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Network
{
    [Command("network add-router-if", Help = "COMMANDNetworkAddRouterInterface", Description = "TargetNetworkAddRouterInterface")]
    [CommandConstants(MinParamNumber = 7, MaxParamNumber = 9, Options = new string[] { "-point", "-mac" })]
    class NetworkAddRouterInterface : CommandBase
    {
        #region private fields
        private const string NETWORKNAME = "NetworkName";
        private const string ROUTERNAME = "RouterName";
        private const string IFNAME = "InterfaceName";
        private const string IPADDRESS = "IPAddress";
        private const string SUBNETMASK = "SubnetMask";
        private const string OPTION_ACCESSPOINT = "-point";
        private const string OPTION_MAC = "-mac";

        // Loaded in ParseParams and modified in place by Invoke before being sent back.
        private NetworkSetting NetworkSetting;
        // Used only when a new router has to be created; an existing router keeps its own name.
        private string RouterName = string.Empty;
        // Collects the new interface's name, addresses, connected device and optional MAC as
        // parsing proceeds.
        private NetworkProfile IfSetting = new NetworkProfile();

        #endregion
        #region protected overrides
        protected override bool ParseParams(string[] args)
        {
            // Exactly five positional parameters are expected: network, router, interface name, IP
            // address and subnet mask. Options are read from OptionParamTable instead.
            if (this.CommandParams.Length != 5)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }


            NetworkSetting = NetworkUtility.GetNetworkSetting(this.CommandParams[0]);

            if (NetworkSetting == null)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, NETWORKNAME, this.CommandParams[0]);
                return false;
            }

            // When a router already exists, its name must match case-insensitively under the
            // current culture. With no router, any name is accepted because one will be created.
            if ((NetworkSetting.RouterDefinitions.Count > 0) &&
                (!NetworkSetting.RouterDefinitions[0].Name.Equals(this.CommandParams[1], StringComparison.CurrentCultureIgnoreCase)))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, ROUTERNAME, this.CommandParams[1]);
                return false;
            }

            RouterName = this.CommandParams[1];


            IfSetting.Name = this.CommandParams[2];
            IPAddress ipAddr;
            if (!IPAddress.TryParse(this.CommandParams[3], out ipAddr))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, IPADDRESS, this.CommandParams[3]);
                return false;
            }
            IfSetting.IpAddress = ipAddr;

            IPAddress maskAddr;
            if (!IPAddress.TryParse(this.CommandParams[4], out maskAddr))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, SUBNETMASK, this.CommandParams[4]);
                return false;
            }
            IfSetting.Netmask = maskAddr;

            // -point is required, and its first value becomes the connected device.
            if (!OptionParamTable.ContainsKey(OPTION_ACCESSPOINT))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, OPTION_ACCESSPOINT);
                return false;
            }
            if (OptionParamTable[OPTION_ACCESSPOINT].Length < 1)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, OPTION_ACCESSPOINT);
                return false;
            }
            IfSetting.ConnectedDevice = OptionParamTable[OPTION_ACCESSPOINT][0];

            // -mac is optional; when present, its first value is stored as the interface address
            // without any format check.
            if (OptionParamTable.ContainsKey(OPTION_MAC))
            {
                if (OptionParamTable[OPTION_MAC].Length < 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, OPTION_MAC);
                    return false;
                }
                IfSetting.Address = OptionParamTable[OPTION_MAC][0];
            }

            return true;
        }

        protected override string Invoke()
        {
            Logger.StartMessage();

            // The interface is added in memory first; the proxy only sees it through the update
            // below.
            SetRouterInterface();

            string tag = Context.Instance.Proxy.GetTagByNetworkId(NetworkSetting.Network.Identifier);
            Context.Instance.Proxy.UpdateNetworkSetting(NetworkSetting, tag);

            Logger.CompleteMessage();

            return null;
        }
        #endregion
        #region private methods
        private void SetRouterInterface(){
            // Create a router definition when the network has none yet.
            if (NetworkSetting.RouterDefinitions.Count < 1)
            {
                NetworkSetting.Network.NetworkVirtualizationType = NetworkVirtualizationType.ProgrammableFlow;
                RouterDefinition router = new RouterDefinition();
                router.Name = RouterName;
                // An empty interface list is set so the List copy below starts from an empty
                // array.
                router.InterfaceList = new NetworkProfile[0];
                NetworkSetting.RouterDefinitions.SetItems(new RouterDefinition[] { router });
            }

            // The array is copied into a list, extended and assigned back as a new array. For
            // example, two existing interfaces yield an array of three with the new one last.
            List<NetworkProfile> profilesList = new List<NetworkProfile>(NetworkSetting.RouterDefinitions[0].InterfaceList);
            profilesList.Add(IfSetting);
            NetworkSetting.RouterDefinitions[0].InterfaceList = profilesList.ToArray();
        }
        #endregion

    }
}

/*
 * Adds a static route to a network's router. ParseParams validates the network and router names,
 * reads the destination address and netmask from -dest and the next hop from -fwd, and stores them
 * in a RoutingDefinition. Invoke appends that definition to the router's routing list and writes
 * the network setting back through the proxy with the network's tag. When the network has no
 * router, one is created under the given name with an empty routing list, and the network is
 * switched to ProgrammableFlow. Only the first router definition is consulted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Network
{
    [Command("network add-router-rt", Help = "COMMANDNetworkAddRouterRouting", Description = "TargetNetworkAddRouterRouting")]
    [CommandConstants(MinParamNumber = 7, MaxParamNumber = 7, Options = new string[] { "-dest", "-fwd" })]
    class NetworkAddRouterRouting : CommandBase
    {
        #region private fields
        private const string NETWORKNAME = "NetworkName";
        private const string ROUTERNAME = "RouterName";
        private const string OPTION_DESTINATION = "-dest";
        private const string OPTION_FORWARDING = "-fwd";

        // Loaded in ParseParams and modified in place by Invoke before the update.
        private NetworkSetting NetworkSetting;
        // Used only as the name of a router that is created when none exists.
        private string RouterName = string.Empty;
        // Filled by ParseParams from the two options and appended as a single entry in Invoke.
        private RoutingDefinition RoutingDef = new RoutingDefinition();

        #endregion

        #region protected overrides
        protected override bool ParseParams(string[] args)
        {
            // Two positional parameters, network and router, are required; both options are
            // mandatory and are read separately.
            if (this.CommandParams.Length != 2)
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

            // An existing router must match the given name case-insensitively; with no router, any
            // name is accepted because one will be created.
            if ((NetworkSetting.RouterDefinitions.Count > 0) &&
                (!NetworkSetting.RouterDefinitions[0].Name.Equals(this.CommandParams[1], StringComparison.CurrentCultureIgnoreCase)))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, ROUTERNAME, this.CommandParams[1]);
                return false;
            }

            RouterName = this.CommandParams[1];

            if (!OptionParamTable.ContainsKey(OPTION_DESTINATION))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, OPTION_DESTINATION);
                return false;
            }
            if (OptionParamTable[OPTION_DESTINATION].Length != 2)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, OPTION_DESTINATION);
                return false;
            }
            IPAddress destAddr;
            if (!IPAddress.TryParse(OptionParamTable[OPTION_DESTINATION][0], out destAddr))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, OPTION_DESTINATION, OptionParamTable[OPTION_DESTINATION][0]);
                return false;
            }
            RoutingDef.DestinationAddress = destAddr;
            // The same local is reused for the netmask after the destination has already been
            // stored.
            if (!IPAddress.TryParse(OptionParamTable[OPTION_DESTINATION][1], out destAddr))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, OPTION_DESTINATION, OptionParamTable[OPTION_DESTINATION][1]);
                return false;
            }
            RoutingDef.Netmask = destAddr;

            if (!OptionParamTable.ContainsKey(OPTION_FORWARDING))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, OPTION_FORWARDING);
                return false;
            }
            // -fwd needs at least one value; only the first is parsed as the next hop.
            if (OptionParamTable[OPTION_FORWARDING].Length < 1)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, OPTION_FORWARDING);
                return false;
            }
            if (!IPAddress.TryParse(OptionParamTable[OPTION_FORWARDING][0], out destAddr))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, OPTION_FORWARDING, OptionParamTable[OPTION_FORWARDING][0]);
                return false;
            }
            RoutingDef.NextHopAddress = destAddr;
            return true;
        }

        protected override string Invoke()
        {
            Logger.StartMessage();

            SetRouterRouting();

            // The tag for the network identifier accompanies the modified setting in the update
            // call.
            string tag = Context.Instance.Proxy.GetTagByNetworkId(NetworkSetting.Network.Identifier);
            Context.Instance.Proxy.UpdateNetworkSetting(NetworkSetting, tag);

            Logger.CompleteMessage();

            return null;
        }
        #endregion

        #region private methods
        private void SetRouterRouting(){
            // Create a router definition when the network has none yet.
            if (NetworkSetting.RouterDefinitions.Count < 1)
            {
                NetworkSetting.Network.NetworkVirtualizationType = NetworkVirtualizationType.ProgrammableFlow;
                RouterDefinition router = new RouterDefinition();
                router.Name = RouterName;
                // The routing list starts empty so the List copy below has an array to copy from.
                router.RoutingList = new RoutingDefinition[0];
                NetworkSetting.RouterDefinitions.SetItems(new RouterDefinition[]{router});
            }

            // Copies, appends and stores the list back. For example, a router with routes A and B
            // ends with A, B and the new route, in that order.
            List<RoutingDefinition> routingList = new List<RoutingDefinition>(NetworkSetting.RouterDefinitions[0].RoutingList);
            routingList.Add(RoutingDef);
            NetworkSetting.RouterDefinitions[0].RoutingList = routingList.ToArray();
        }
        #endregion

    }
}

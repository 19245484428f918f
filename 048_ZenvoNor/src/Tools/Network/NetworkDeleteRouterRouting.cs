/*
 * Removes static routes from a network's router. ParseParams requires the network and a matching
 * first router, and builds a filter RoutingDefinition from the optional -dest (destination and
 * netmask) and -fwd (next hop) options. Invoke then removes every route matching all the given
 * parts; when neither option was given, it sets the routing list to null instead. The modified
 * network setting is then sent back through the proxy with the network's tag.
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
    [Command("network delete-router-rt", Help = "COMMANDNetworkDeleteRouterRouting", Description = "TargetNetworkDeleteRouterRouting")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 7, Options = new string[] { "-dest", "-fwd" })]
    class NetworkDeleteRouterRouting : CommandBase
    {
        #region private fields
        private const string NETWORKNAME = "NetworkName";
        private const string ROUTERNAME = "RouterName";
        private const string OPTION_DESTINATION = "-dest";
        private const string OPTION_FORWARDING = "-fwd";

        private NetworkSetting NetworkSetting;
        // Acts as the match filter: null means no option was given, and fields left unset match
        // any value.
        private RoutingDefinition RoutingDef;
        #endregion

        #region protected override
        protected override bool ParseParams(string[] args)
        {
            NetworkSetting = NetworkUtility.GetNetworkSetting(this.CommandParams[0]);
            if (NetworkSetting == null)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, NETWORKNAME, this.CommandParams[0]);
                return false;
            }

            // The router must exist and its name must match the second parameter
            // case-insensitively.
            if ((NetworkSetting.RouterDefinitions.Count < 1) ||
                (!NetworkSetting.RouterDefinitions[0].Name.Equals(this.CommandParams[1], StringComparison.CurrentCultureIgnoreCase)))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, ROUTERNAME, this.CommandParams[1]);
                return false;
            }

            if (OptionParamTable.ContainsKey(OPTION_DESTINATION))
            {
                // -dest needs exactly two values, destination and netmask.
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
                // Created only after the destination parses, so a failed parse leaves no
                // half-filled filter behind.
                RoutingDef = new RoutingDefinition();
                RoutingDef.DestinationAddress = destAddr;

                if (!IPAddress.TryParse(OptionParamTable[OPTION_DESTINATION][1], out destAddr))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, OPTION_DESTINATION, OptionParamTable[OPTION_DESTINATION][1]);
                    return false;
                }
                RoutingDef.Netmask = destAddr;
            }

            if (OptionParamTable.ContainsKey(OPTION_FORWARDING))
            {
                if (OptionParamTable[OPTION_FORWARDING].Length < 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, OPTION_FORWARDING);
                    return false;
                }
                IPAddress nextHopAddr;
                if (!IPAddress.TryParse(OptionParamTable[OPTION_FORWARDING][0], out nextHopAddr))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, OPTION_FORWARDING, OptionParamTable[OPTION_FORWARDING][0]);
                    return false;
                }
                // Reuses the filter built for -dest when both options are given, so a route must
                // then match destination, netmask and next hop.
                RoutingDef = RoutingDef ?? new RoutingDefinition();                
                RoutingDef.NextHopAddress = nextHopAddr;

            }
            
            return true;
        }

        protected override string Invoke()
        {
            Logger.StartMessage();

            // With no filter, the routing list is replaced by null rather than filtered.
            if (RoutingDef == null)
            {
                NetworkSetting.RouterDefinitions[0].RoutingList = null;
            }
            else
            {
                SetRouterRouting();
            }

            string tag = Context.Instance.Proxy.GetTagByNetworkId(NetworkSetting.Network.Identifier);
            Context.Instance.Proxy.UpdateNetworkSetting(NetworkSetting, tag);

            Logger.CompleteMessage();

            return null;
        }
        #endregion

        #region private method

        private void SetRouterRouting()
        {
            List<RoutingDefinition> routingList = new List<RoutingDefinition>(NetworkSetting.RouterDefinitions[0].RoutingList);
            routingList.RemoveAll((RoutingDefinition routing) =>
                {
                    // When a destination was given, both destination and netmask must equal the
                    // route's; ParseParams always sets the netmask together with the destination.
                    if (RoutingDef.DestinationAddress != null)
                    {
                        if ((!RoutingDef.DestinationAddress.Equals(routing.DestinationAddress)) ||
                            (!RoutingDef.Netmask.Equals(routing.Netmask)))
                        {
                            return false;
                        }
                    }
                    // A next hop narrows the match only when -fwd was given.
                    if ((RoutingDef.NextHopAddress != null) && 
                        (!RoutingDef.NextHopAddress.Equals(routing.NextHopAddress)))
                    {
                        return false;
                    }
                    return true;
                });
            // If no route matches, the list is written back unchanged and the update is still
            // sent.
            NetworkSetting.RouterDefinitions[0].RoutingList = routingList.ToArray();
        }
        #endregion

    }
}

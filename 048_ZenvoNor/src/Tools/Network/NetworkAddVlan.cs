/*
 * Checks the arguments of the "network add-vlan" command and builds one new VLAN definition for a
 * network setting looked up by name. The positional values are network name, switch type and an
 * optional switch name, and the options are -vlanname, -vlantype and -vlanid. ParseParams resolves
 * the network and the switch through Context.Instance.Proxy. If a VLAN with the same name already
 * exists on the resolved switch, its ids and types are copied and the -vlantype and -vlanid checks
 * are skipped. It then appends the definition and stores the setting and its tag in fields. Invoke
 * later sends both back through the proxy, so ParseParams must succeed first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.Model;

namespace ZenvoNor.Tools.Network
{
    /// <summary>
    /// Adds VLAN to network configuration.
    /// </summary>
    [CommandAttribute("network add-vlan"
        , Help = "COMMANDNetworkAddVlan"
        , Description = "TargetNetworkAddVlan"
        )]
    [CommandConstantsAttribute(MinParamNumber = 4, MaxParamNumber = 10
        , Options = new string[] { "-vlanname"
            , "-vlantype"
            , "-vlanid"
        })]
    class NetworkAddVlan : CommandBase
    {
        /// <summary>
        /// Sets the parameter of network setting to command.
        /// </summary>
        /// <param name="args">command arguments.</param>
        /// <returns>True if there is no problem with the parse, False if the parse failed.</returns>
        protected override bool ParseParams(string[] args)
        {
            // At most three positional values are accepted (network name, switch type, switch
            // name), so a fourth one is refused before any lookup is done.
            if (CommandParams.Length >= 4)
            {
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }
            // The network name is the only positional value that is checked before the network
            // settings are enumerated.
            if (CommandParams.Length < 1)
            {
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible, "NetworkName");
                return false;
            }

            // The match ignores case by lowering both sides, and the loop stops at the first
            // setting found, so of two names that differ only in case the first one enumerated is
            // used.
            foreach (var networkSet in Context.Instance.Proxy.EnumerateNetworkSetting())
            {
                if (networkSet.Network.Name.ToLower().Equals(CommandParams[0].ToLower()))
                {
                    networkSetting = networkSet;
                    break;
                }
            }

            // networkSetting starts as null, so it is still null here only when no setting name
            // matched.
            if (networkSetting == null)
            {
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                             Resource.NotFound, "NetworkName", CommandParams[0]);
                return false;
            }

            // This is a working copy of the existing definitions, and null is treated as empty.
            // GetPrivateVlanType counts private VLANs in it, and the new definition is appended to
            // it only at the end.
            var list = new List<VlanDefinition>();
            if (networkSetting.VlanDefinitions != null)
            {
                list.AddRange(networkSetting.VlanDefinitions);
            }

            if (CommandParams.Length < 2)
            {
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible, "SwitchType");
                return false;
            }

            // The new definition is bound to the matched network before its switch-specific fields
            // are filled in.
            var newDef = new VlanDefinition();
            newDef.NetworkId = networkSetting.Network.Identifier;

            // Check SwitchType
            switch (CommandParams[1].ToLower())
            {
                // "physicals" names no single switch, so SwitchType is Unknown. The port-based
                // kinds (physicals, physical, switchblade) get Type Port. Virtual and distributed
                // start at Type None with a port group type, and -vlantype may still change that
                // type.
                case "physicals":
                    newDef.SwitchType = NetworkDeviceType.Unknown;
                    newDef.Type = VlanType.Port;
                    break;
                case "physical":
                    newDef.SwitchType = NetworkDeviceType.GeneralSwitch;
                    newDef.Type = VlanType.Port;
                    break;
                case "virtual":
                    newDef.SwitchType = NetworkDeviceType.VirtualSwitch;
                    newDef.PortGroupType = NetworkType.VirtualPortGroup | NetworkType.VirtualMachine;
                    newDef.Type = VlanType.None;
                    break;
                case "distributed":
                    newDef.SwitchType = NetworkDeviceType.DistributedVirtualSwitch;
                    newDef.PortGroupType = NetworkType.VirtualPortGroup | NetworkType.VirtualMachine;
                    newDef.Type = VlanType.None;
                    break;
                case "switchblade":
                    newDef.SwitchType = NetworkDeviceType.SwitchBlade;
                    newDef.Type = VlanType.Port;
                    break;
                default:
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                             Resource.NotFound, "SwitchType", CommandParams[1]);
                    return false;
            }

            // Check SwitchName
            if (CommandParams.Length == 3 && !string.IsNullOrEmpty(CommandParams[2]) && CommandParams[1].ToLower().Equals("physicals"))
            {
                // A switch name is refused with "physicals", but an empty third value still passes
                // this check.
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                             Resource.NotSpecifyWith, "SwitchType(physicals)", "SwitchName");
                return false;
            }

            // Physical and distributed switches need exactly three positional values. Virtual and
            // switchblade switches may leave out the name.
            if (newDef.SwitchType == NetworkDeviceType.GeneralSwitch || newDef.SwitchType == NetworkDeviceType.DistributedVirtualSwitch)
            {
                if (CommandParams.Length != 3)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible, "SwitchName");
                    return false;
                }
            }
            // A virtual switch without a name gets an empty SwitchName. The other kinds without a
            // name leave SwitchName unset.
            if (newDef.SwitchType == NetworkDeviceType.VirtualSwitch && CommandParams.Length != 3)
            {
                newDef.SwitchName = "";
            }

            NetworkDevice findSwitch = null;
            if (CommandParams.Length == 3)
            {
                // The device name is compared case-insensitively, and the first match is kept.
                foreach (var device in Context.Instance.Proxy.EnumerateNetworkDevice())
                {
                    if (device.Name.ToLower().Equals(CommandParams[2].ToLower()))
                    {
                        findSwitch = device;
                        break;
                    }
                }

                // Only a virtual switch may name a device that was not found; its name is then
                // stored exactly as typed. Every other kind must resolve to a real device.
                if (findSwitch == null && newDef.SwitchType != NetworkDeviceType.VirtualSwitch)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                 Resource.NotFound, "SwitchName", CommandParams[2]);
                    return false;
                }
                else if (findSwitch == null)
                {
                    newDef.SwitchName = CommandParams[2];
                }
                else
                {
                    // A found device supplies its own stored casing, so for example typing "vs1"
                    // for a device named "VS1" stores "VS1".
                    newDef.SwitchName = findSwitch.Name;
                }
                
            }


            // Check -vlanname
            var isExist = false;
            // -vlanname is required and must carry exactly one value; zero or more than one value
            // is refused.
            if (!OptionParamTable.ContainsKey("-vlanname"))
            {
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible, "VlanName");
                return false;
            }
            if (OptionParamTable.ContainsKey("-vlanname"))
            {
                if (OptionParamTable["-vlanname"].Length < 1)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.OptionError, "-vlanname");
                    return false;
                }
                else if (OptionParamTable["-vlanname"].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                 Resource.NotSpecifiedTwoOrMore, "-vlanname");
                    return false;
                }

                newDef.Name = OptionParamTable["-vlanname"][0];

                // A same-name lookup can only happen when a real device was found. A virtual
                // switch given an unknown name therefore always goes on to the option checks
                // below.
                if (findSwitch != null)
                {
                    foreach (var deviceVlan in Context.Instance.Proxy.EnumerateVLANBySwitchId(findSwitch.Identifier))
                    {
                        if (deviceVlan.Name.ToLower().Equals(newDef.Name.ToLower()))
                        {
                            // Same Name
                            newDef.Name = deviceVlan.Name;
                            // An existing VLAN with the same name on the switch overrides the
                            // type, ids and port group type chosen above. A private one gets
                            // Community when the working list has no private definitions yet, and
                            // Isolated otherwise.
                            newDef.Type = deviceVlan.Type;
                            newDef.PrimaryId = deviceVlan.VlanId;
                            newDef.SecondaryId = deviceVlan.SecondaryId;
                            newDef.PortGroupType = deviceVlan.PortGroupType;
                            newDef.PrivateType = newDef.Type == VlanType.Private ? GetPrivateVlanType(list) : PrivateVlanType.Unknown;
                            Logger.DebugLogging(string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}",
                                newDef.Name, newDef.SwitchType, newDef.SwitchName,
                                newDef.PrimaryId, newDef.SecondaryId,
                                newDef.Type, newDef.PrivateType,
                                newDef.PortGroupType));
                            // Setting isExist skips every -vlantype and -vlanid check below, so
                            // any values given for those options are ignored for an existing VLAN.
                            isExist = true;
                            break;
                        }
                    }
                }

            }

            // Check -vlantype
            if (!isExist)
            {
                // The port-based kinds (Unknown, GeneralSwitch, SwitchBlade) refuse -vlantype;
                // their Type stays Port.
                if (newDef.SwitchType == NetworkDeviceType.Unknown || newDef.SwitchType == NetworkDeviceType.GeneralSwitch || newDef.SwitchType == NetworkDeviceType.SwitchBlade)
                {
                    if (OptionParamTable.ContainsKey("-vlantype"))
                    {
                        ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                             Resource.NotSpecifyWith, "-vlantype", "SwitchType(" + CommandParams[1] + ")");
                        return false;
                    }
                }

                if (OptionParamTable.ContainsKey("-vlantype"))
                {
                    if (OptionParamTable["-vlantype"].Length < 1)
                    {
                        ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.OptionError, "-vlantype");
                        return false;
                    }
                    else if (OptionParamTable["-vlantype"].Length > 1)
                    {
                        ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                     Resource.NotSpecifiedTwoOrMore, "-vlantype");
                        return false;
                    }

                    if (newDef.SwitchType == NetworkDeviceType.Unknown || newDef.SwitchType == NetworkDeviceType.GeneralSwitch || newDef.SwitchType == NetworkDeviceType.SwitchBlade)
                    {
                        newDef.Type = VlanType.Port;
                    }
                    else
                    {
                        // The value is compared case-insensitively. "vlan" clears PrivateType, and
                        // "private" derives PrivateType from the VLANs already in the working
                        // list.
                        switch (OptionParamTable["-vlantype"][0].ToLower())
                        {
                            case "vlan":
                                newDef.Type = VlanType.Vlan;
                                newDef.PrivateType = PrivateVlanType.Unknown;
                                break;
                            case "private":
                                // A private VLAN is refused on a plain virtual switch and is
                                // allowed only on a distributed switch.
                                if (newDef.SwitchType == NetworkDeviceType.VirtualSwitch)
                                {
                                    // Not Support
                                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                        Resource.NotSpecifyWith, "-vlantype(private)", "SwitchType(Virtual)");
                                    return false;
                                }
                                else
                                {
                                    newDef.Type = VlanType.Private;
                                    newDef.PrivateType = GetPrivateVlanType(list);
                                }
                                break;
                            default:
                                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                             Resource.InvalidValueError, "-vlantype", OptionParamTable["-vlantype"][0]);
                                return false;
                        }
                    }
                }

                // Check -vlanid 
                if (!OptionParamTable.ContainsKey("-vlanid")) 
                {
                    // The port-based kinds must always give -vlanid. Virtual and distributed
                    // switches may leave it out when -vlantype is also left out.
                    if (newDef.SwitchType == NetworkDeviceType.Unknown || newDef.SwitchType == NetworkDeviceType.GeneralSwitch || newDef.SwitchType == NetworkDeviceType.SwitchBlade)
                    {
                        ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                             Resource.NotOmissible2, "SwitchType(" + CommandParams[1] + ")", "-vlanid");
                        return false;
                    }
                }

                if (OptionParamTable.ContainsKey("-vlanid")) 
                {
                    if (newDef.SwitchType == NetworkDeviceType.VirtualSwitch || newDef.SwitchType == NetworkDeviceType.DistributedVirtualSwitch)
                    {
                        // Without -vlantype the Type on virtual and distributed switches is still
                        // None, so a VLAN id given alone is refused.
                        if (newDef.Type == VlanType.None)
                        {
                            ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                            Resource.NotSpecify, "-vlanid");
                            return false;
                        }
                    }
                }

                // On virtual and distributed switches, -vlantype without -vlanid is refused too.
                // Together with the previous check, the two options must be given both together or
                // not at all.
                if (!OptionParamTable.ContainsKey("-vlanid") && OptionParamTable.ContainsKey("-vlantype"))
                {
                    if (newDef.SwitchType == NetworkDeviceType.VirtualSwitch || newDef.SwitchType == NetworkDeviceType.DistributedVirtualSwitch)
                    {
                        ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible, "-vlanid");
                        return false;
                    }
                }

                if (OptionParamTable.ContainsKey("-vlanid"))
                {
                    // -vlanid takes one value (the primary id) or two values (primary and
                    // secondary), and a third value is refused.
                    if (OptionParamTable["-vlanid"].Length < 1)
                    {
                        ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.OptionError, "-vlanid");
                        return false;
                    }
                    else if (OptionParamTable["-vlanid"].Length > 2)
                    {
                        ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                     Resource.NotSpecifiedTwoOrMore, "-vlanid");
                        return false;
                    }

                    var primaryId = 0;
                    // Each id is parsed with int.TryParse and must lie in 1 to 4094 inclusive. For
                    // example "100" is accepted, while "0", "4095" and "abc" each fail with the
                    // same IllegalValueError.
                    if (!int.TryParse(OptionParamTable["-vlanid"][0], out primaryId))
                    {
                        ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-vlanid PrimaryId", OptionParamTable["-vlanid"][0]);
                        return false;
                    }

                    if (primaryId < 1 || 4094 < primaryId)
                    {
                        ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-vlanid PrimaryId", OptionParamTable["-vlanid"][0]);
                        return false;
                    }
                    newDef.PrimaryId = primaryId;

                    // A second id is allowed only for Type Private. On a Vlan or Port type it is
                    // refused and named by its own value in the message.
                    if (newDef.Type != VlanType.Private && OptionParamTable["-vlanid"].Length == 2)
                    {
                        ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-vlanid SecondaryId", OptionParamTable["-vlanid"][1]);
                        return false;
                    }

                    // A private VLAN with only one id leaves SecondaryId unset.
                    if (newDef.Type == VlanType.Private && OptionParamTable["-vlanid"].Length == 2)
                    {
                        var secondaryId = 0;
                        if (!int.TryParse(OptionParamTable["-vlanid"][1], out secondaryId))
                        {
                            ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-vlanid SecondaryId", OptionParamTable["-vlanid"][1]);
                            return false;
                        }
                        if (secondaryId < 1 || 4094 < secondaryId)
                        {
                            ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-vlanid SecondaryId", OptionParamTable["-vlanid"][1]);
                            return false;
                        }
                        newDef.SecondaryId = secondaryId;
                    }
                }
            }


            // The new definition is added last, and the full array then replaces the setting's
            // definitions in place. The change stays local until Invoke sends it.
            list.Add(newDef);
            networkSetting.VlanDefinitions.SetItems(list.ToArray());

            if (networkSetting.IpAddressPools == null || networkSetting.IpAddressPools.Count <= 0)
            {
                var defIp = new IpAddressPool();
                defIp.SubnetMask = System.Net.IPAddress.Parse("255.255.255.0");
                defIp.Gateway = null;
                defIp.IpAddressRanges = new IpAddressRange[0];
                networkSetting.IpAddressPools.SetItems(new IpAddressPool[] { defIp });
            }

            // The tag is read by network id here and must reach Invoke with the setting, because
            // UpdateNetworkSetting takes both.
            tag = Context.Instance.Proxy.GetTagByNetworkId(networkSetting.Network.Identifier);

            return true;
        }

        /// <summary>
        /// Updates network settings.
        /// </summary>
        /// <returns>taltanor command result.</returns>
        protected override string Invoke()
        {
            // The setting returned by the proxy replaces the local copy, and null is returned as
            // the command result.
            networkSetting = Context.Instance.Proxy.UpdateNetworkSetting(networkSetting, tag);
            return null;
        }

        // Picks the private VLAN role from the number of Private definitions already in the list.
        // When this is called, the list never contains the new definition, because it is only
        // appended at the end of ParseParams. For example, an empty list or one with only Vlan
        // entries gives Community, and a list with one Private entry gives Isolated.
        private PrivateVlanType GetPrivateVlanType(List<VlanDefinition> list)
        {
            var count = 0;
            foreach (var deff in list)
            {
                if (deff.Type == VlanType.Private)
                {
                    count++;
                }
            }

            // Only zero versus non-zero matters, so two or more private entries also give
            // Isolated.
            if (count == 0)
            {
                return PrivateVlanType.Community;
            }
            else
            {
                return PrivateVlanType.Isolated;
            }

        }

        #region Private member variables
        /// <summary>
        /// Network setting to target.
        /// </summary>
        NetworkSetting networkSetting = null;

        /// <summary>
        /// Network tag to target.
        /// </summary>
        string tag = null;
        #endregion
    }
}

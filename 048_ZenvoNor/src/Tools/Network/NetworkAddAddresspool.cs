/*
 * Implements the "network add-addresspool" command, which adds one address range to the IPv4 or
 * IPv6 address pool of an existing network. ParseParams runs first and turns the positional
 * arguments and options into the ipaddressPool and ipaddressRange fields. On the first bad value
 * it stores a message in ParameterCheckErrorString and returns false. Invoke then loads the named
 * network's setting, merges those fields into it through SetIpAddressPool and SetIpAddressRange,
 * and writes it back under the tag already stored for that network. The family of the start
 * address decides the pool version and which options are allowed.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;

using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Network
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    [Command("network add-addresspool", Help = "COMMANDNetworkAddAddresspool", Description = "TargetNetworkAddAddresspool")]
    [CommandConstants(MinParamNumber = 3, MaxParamNumber = 14, Options = new string[] { "-manage", "-public", "-subnetmask", "-prefixlength", "-gateway" })]
    class NetworkAddAddresspool : CommandBase
    {
        // Default mask for an IPv4 pool, set during parsing; it reaches an existing pool only when
        // -subnetmask or -prefixlength has set hasSubNetSetting, otherwise it is used only for a
        // newly created pool.
        private readonly IPAddress DEFAULT_SUBNETMASK = IPAddress.Parse("255.255.255.0");
        // Default prefix length for an IPv6 pool, handled the same way as DEFAULT_SUBNETMASK.
        private readonly int DEFAULT_PREFIXLENGTH = 64;
        // Division keywords read by TryParseIpAddressRangeType: assign maps to Enable and exclude
        // maps to None.
        private const string DIVISION_ASSIGN = "assign";
        private const string DIVISION_EXCLUDE = "exclude";
        // Values accepted by -manage, compared case-insensitively.
        private const string MANAGE_ON = "on";
        private const string MANAGE_OFF = "off";
        // Parsed pool settings; the whole object is added only when the network has no pool of the
        // same IP version, otherwise only selected fields are copied onto the existing pool.
        private IpAddressPool ipaddressPool = new IpAddressPool();
        // The range being added, either appended to the matching pool or placed alone in the new
        // one.
        private IpAddressRange ipaddressRange = new IpAddressRange();
        private string networkName;
        // Set by -subnetmask or -prefixlength; only then does SetIpAddressPool overwrite an
        // existing pool's mask and prefix length.
        private bool hasSubNetSetting = false;

        /// <summary>
        /// コマンド引数解析
        /// </summary>
        /// <returns>解析結果を返します。</returns>
        protected override bool ParseParams(string[] args)
        {
            // Positional arguments are network name, range name, start IP, then an optional end IP
            // and/or division, so only three to five are accepted.
            if (CommandParams.Length > 5 || CommandParams.Length < 3)
            {
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // Network and range names are taken as given; the network is looked up only in Invoke.
            networkName = CommandParams[0];
            ipaddressRange.Name = CommandParams[1];

            IPAddress start;
            if (!IPAddress.TryParse(CommandParams[2], out start))
            {
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "StartIP", CommandParams[2]);
                return false;
            }
            ipaddressRange.StartAddress = start;
            // The start address fixes the pool version: an IPv6 start gets prefix length 64,
            // anything else is treated as IPv4 with mask 255.255.255.0.
            if (ipaddressRange.StartAddress.AddressFamily == AddressFamily.InterNetworkV6)   // IPv6の場合
            {
                ipaddressPool.IpVersion = IpVersionType.IPv6;
                ipaddressPool.SubnetPrefixLength = DEFAULT_PREFIXLENGTH;
            }
            else
            {
                ipaddressPool.IpVersion = IpVersionType.IPv4;
                ipaddressPool.SubnetMask = DEFAULT_SUBNETMASK;
            }

            IPAddress end = null;
            // Division defaults to assign (Enable) when it is not given.
            IpAddressRangeType division = IpAddressRangeType.Enable;
            // With four arguments the fourth is tried first as the end IP and only then as a
            // division keyword; if it parses as an address, division stays assign.
            if (CommandParams.Length == 4)
            {
                if (!(IPAddress.TryParse(CommandParams[3], out end) || TryParseIpAddressRangeType(CommandParams[3], out division)))
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "Division", CommandParams[3]);
                    return false;
                }
            }
            // With five arguments the order is fixed: end IP, then division.
            if (CommandParams.Length == 5)
            {
                if (!IPAddress.TryParse(CommandParams[3], out end))
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "EndIP", CommandParams[3]);
                    return false;
                }
                if (!TryParseIpAddressRangeType(CommandParams[4], out division))
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "Division", CommandParams[4]);
                    return false;
                }
            }
            // An assign range needs an end address, so a range without one is accepted only with
            // exclude; with three arguments division stays assign and end stays null, so this
            // check rejects the call.
            if (end == null && (division & IpAddressRangeType.Enable) == IpAddressRangeType.Enable)
            {
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible2, DIVISION_ASSIGN, "EndIP");
                return false;
            }
            if (end != null)
            {
                if (ipaddressRange.StartAddress.AddressFamily != end.AddressFamily)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "EndIP", end.ToString());
                    return false;
                }
                if (Utility.CompareIPAddress(ipaddressRange.StartAddress, end) > 0)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "EndIP", end.ToString());
                    return false;
                }
            }
            ipaddressRange.EndAddress = end;
            // Division is OR-ed into the range type; exclude contributes None, so it adds no bit.
            ipaddressRange.Type |= division;

            //Option
            //-manage
            if (OptionParamTable.ContainsKey("-manage"))
            {
                // -manage is IPv4-only, takes exactly one value and is refused while the range
                // type is None.
                if (ipaddressRange.StartAddress.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "IPv6", "-manage");
                    return false;
                }
                if (OptionParamTable["-manage"].Length < 1)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.OptionError, "-manage");
                    return false;
                }
                if (OptionParamTable["-manage"].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-manage");
                    return false;
                }
                if (ipaddressRange.Type == IpAddressRangeType.None)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", "-manage");
                    return false;
                }
                if (OptionParamTable["-manage"][0].Equals(MANAGE_ON, StringComparison.OrdinalIgnoreCase))
                {
                    ipaddressRange.Type |= IpAddressRangeType.Monitoring;
                }
                else if (OptionParamTable["-manage"][0].Equals(MANAGE_OFF, StringComparison.OrdinalIgnoreCase))
                {
                    // XOR clears Monitoring only after checking that the bit is set, because
                    // applied to a clear bit it would turn Monitoring on.
                    if ((ipaddressRange.Type & IpAddressRangeType.Monitoring) == IpAddressRangeType.Monitoring)
                    {
                        ipaddressRange.Type ^= IpAddressRangeType.Monitoring;
                    }
                }
                else
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.InvalidValueError, "-manage", OptionParamTable["-manage"][0]);
                    return false;
                }
            }

            //-public
            if (OptionParamTable.ContainsKey("-public"))
            {
                // -public takes exactly two IPv4 addresses, a public start and end, requires a
                // non-None range type, and the start must not come after the end.
                if (ipaddressRange.StartAddress.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "IPv6", "-public");
                    return false;
                }
                if (OptionParamTable["-public"].Length != 2)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.FormatError, "Option", "-public");
                    return false;
                }
                if (ipaddressRange.Type == IpAddressRangeType.None)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.InvalidValueError, "Option", "-public");
                    return false;
                }
                IPAddress publicStart;
                if (!IPAddress.TryParse(OptionParamTable["-public"][0], out publicStart))
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-public", "StartIP");
                    return false;
                }
                if (publicStart.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-public", "StartIP");
                    return false;
                }
                ipaddressRange.PublicStartAddress = publicStart;

                IPAddress publicEnd;
                if (!IPAddress.TryParse(OptionParamTable["-public"][1], out publicEnd))
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-public", "EndIP");
                    return false;
                }
                if (publicEnd.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-public", "EndIP");
                    return false;
                }
                ipaddressRange.PublicEndAddress = publicEnd;
                if (Utility.CompareIPAddress(ipaddressRange.PublicStartAddress, ipaddressRange.PublicEndAddress) > 0)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.InvalidValueError, "-public", "EndIP");
                    return false;
                }
            }

            //-subnetmask
            if (OptionParamTable.ContainsKey("-subnetmask"))
            {
                if (ipaddressRange.StartAddress.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "IPv6", "-subnetmask");
                    return false;
                }
                if (OptionParamTable["-subnetmask"].Length < 1)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.OptionError, "-subnetmask");
                    return false;
                }
                if (OptionParamTable["-subnetmask"].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-subnetmask");
                    return false;
                }

                IPAddress subnetMask;
                // The value must both parse as an address and pass Utility.IsNetmask.
                if (!(IPAddress.TryParse(OptionParamTable["-subnetmask"][0], out subnetMask) && Utility.IsNetmask(OptionParamTable["-subnetmask"][0])))
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-subnetmask", OptionParamTable["-subnetmask"][0]);
                    return false;
                }
                ipaddressPool.SubnetMask = subnetMask;
                hasSubNetSetting = true;
            }

            //-prefixlength
            if (OptionParamTable.ContainsKey("-prefixlength"))
            {
                // -prefixlength is refused for an IPv4 start address, and its value must be an
                // integer from 0 to 128 inclusive.
                if (ipaddressRange.StartAddress.AddressFamily == AddressFamily.InterNetwork)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "IPv4", "-prefixlength");
                    return false;
                }
                if (OptionParamTable["-prefixlength"].Length < 1)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.OptionError, "-prefixlength");
                    return false;
                }
                if (OptionParamTable["-prefixlength"].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-prefixlength");
                    return false;
                }
                int num = 0;
                if (!(int.TryParse(OptionParamTable["-prefixlength"][0], out num) && 0 <= num && num <= 128))
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-prefixlength", OptionParamTable["-prefixlength"][0]);
                    return false;
                }
                ipaddressPool.SubnetPrefixLength = num;
                hasSubNetSetting = true;
            }

            //-gateway
            ipaddressPool.Gateway = null;
            // Gateway was reset to null above, so SetIpAddressPool can tell whether -gateway was
            // given; the gateway must have the same family as the start address.
            if (OptionParamTable.ContainsKey("-gateway"))
            {
                if (OptionParamTable["-gateway"].Length < 1)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.OptionError, "-gateway");
                    return false;
                }
                if (OptionParamTable["-gateway"].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-gateway");
                    return false;
                }
                IPAddress gw;
                if (!IPAddress.TryParse(OptionParamTable["-gateway"][0], out gw))
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-gateway", OptionParamTable["-gateway"][0]);
                    return false;
                }
                if (ipaddressRange.StartAddress.AddressFamily != gw.AddressFamily)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-gateway", OptionParamTable["-gateway"][0]);
                    return false;
                }
                ipaddressPool.Gateway = gw;
            }
            return true;
        }

        // Maps a division keyword to a range type. Any other text returns false with type None,
        // and exclude also yields None, so callers must use the return value to tell the two
        // apart.
        private bool TryParseIpAddressRangeType(string rangeType, out IpAddressRangeType type)
        {
            type = IpAddressRangeType.None;

            if (NetworkUtility.CompareString(rangeType, DIVISION_ASSIGN))
            {
                type = IpAddressRangeType.Enable;
                return true;
            }
            else if (NetworkUtility.CompareString(rangeType, DIVISION_EXCLUDE))
            {
                type = IpAddressRangeType.None;
                return true;
            }
            return false;
        }

        /// <summary>
        /// コマンド実行メイン
        /// </summary>
        /// <returns>コマンドの結果を返します。</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            // 対象ネットワーク
            var networkSetting = ZenvoNor.Tools.Util.NetworkUtility.GetNetworkSetting(networkName);
            // A missing network is detected only at execution time and raises ArgumentException
            // instead of setting ParameterCheckErrorString.
            if (networkSetting == null)
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotFound, "NetworkName", networkName));
            }
            // Changes networkSetting in place before it is logged and sent in the update.
            SetIpAddressPool(networkSetting);

            // ネットワーク登録時の拡張情報が有った場合は拡張情報を取得して、同じTagで登録する。
            string tag = Context.Instance.Proxy.GetTagByNetworkId(networkSetting.Network.Identifier);

            // デバック用ログ出力
            DebugLogging(networkSetting, tag);

            // NW更新
            Context.Instance.Proxy.UpdateNetworkSetting(networkSetting, tag);

            Logger.CompleteMessage();
            // Returns null; there is no output beyond the start and completion messages.
            return null;
        }

        // Updates only the first pool whose IP version matches the parsed one and returns right
        // after; all other pools are left unchanged.
        private void SetIpAddressPool(NetworkSetting networkSetting)
        {
            // Works on a list copy of the pools so a new pool can be appended; the list is written
            // back with SetItems.
            List<IpAddressPool> pools = new List<IpAddressPool>(networkSetting.IpAddressPools);
            foreach (IpAddressPool pool in pools)
            {
                if (pool.IpVersion == ipaddressPool.IpVersion)
                {
                    if (!string.IsNullOrEmpty(ipaddressPool.Name))
                    {
                        pool.Name = ipaddressPool.Name;
                    }
                    // Mask and prefix length are copied together, including the one that the given
                    // option did not set.
                    if (hasSubNetSetting)
                    {
                        pool.SubnetMask = ipaddressPool.SubnetMask;
                        pool.SubnetPrefixLength = ipaddressPool.SubnetPrefixLength;
                    }
                    // Here a gateway can only be added or replaced, never cleared.
                    if (ipaddressPool.Gateway != null)
                    {
                        pool.Gateway = ipaddressPool.Gateway;
                    }
                    // If SetIpAddressRange throws, the exception leaves Invoke before
                    // UpdateNetworkSetting is called.
                    SetIpAddressRange(pool);
                    networkSetting.IpAddressPools.SetItems(pools.ToArray());
                    return;
                }
            }

            // IPアドレスプール情報が存在しなかった場合
            ipaddressPool.IpAddressRanges = new IpAddressRange[] { ipaddressRange };
            // No pool of this version exists, so the parsed pool, holding only the new range plus
            // its defaults or option values, is appended.
            pools.Add(ipaddressPool);
            networkSetting.IpAddressPools.SetItems(pools.ToArray());
        }

        // Allows at most one assign range per pool: adding an Enable range throws
        // ArgumentException when any existing range already has the Enable bit, while exclude
        // ranges are always appended.
        private void SetIpAddressRange(IpAddressPool pool)
        {
            List<IpAddressRange> ranges = new List<IpAddressRange>(pool.IpAddressRanges);
            if (ChackRangeDivision(ranges, IpAddressRangeType.Enable) && ((ipaddressRange.Type & IpAddressRangeType.Enable) == IpAddressRangeType.Enable))
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.InvalidValueError, "Division", DIVISION_ASSIGN));
            }
            ranges.Add(ipaddressRange);
            pool.IpAddressRanges = ranges.ToArray();
        }

        // Returns true if any range has every bit of rangeType set, and false for an empty list;
        // e.g. a Type of Enable|Monitoring matches Enable.
        private bool ChackRangeDivision(List<IpAddressRange> ipRangeList, IpAddressRangeType rangeType)
        {
            foreach (IpAddressRange range in ipRangeList)
            {
                if ((range.Type & rangeType) == rangeType) return true;
            }
            return false;
        }

        // Logs the merged setting; for every pool the mask, prefix length and gateway lines print
        // the values parsed from the command line, not that pool's own values.
        private void DebugLogging(NetworkSetting networkSetting, string tag)
        {
            Logger.DebugLogging(string.Format("network name = {0} ", networkSetting.Network.Name));
            Logger.DebugLogging(string.Format(" tag = {0}",  tag));
            foreach (IpAddressPool pool in networkSetting.IpAddressPools)
            {
                Logger.DebugLogging(string.Format(" pool name = {0}", pool.Name));
                Logger.DebugLogging(string.Format(" subnet mask = {0}", ipaddressPool.SubnetMask != null ? ipaddressPool.SubnetMask.ToString() : string.Empty));
                Logger.DebugLogging(string.Format(" prefix length = {0}", ipaddressPool.SubnetPrefixLength));
                Logger.DebugLogging(string.Format(" gateway = {0}", ipaddressPool.Gateway != null ? ipaddressPool.Gateway.ToString() : string.Empty));
                foreach (IpAddressRange range in pool.IpAddressRanges)
                {
                    Logger.DebugLogging(string.Format(" range name = {0}", range.Name));
                    Logger.DebugLogging(string.Format(" range type = {0}", range.Type));
                    Logger.DebugLogging(string.Format(" start ip = {0} end ip = {1}", range.StartAddress != null ? range.StartAddress.ToString() : string.Empty, range.EndAddress != null ? range.EndAddress.ToString() : string.Empty));
                    Logger.DebugLogging(string.Format(" public start ip = {0} public end ip = {1}", range.PublicStartAddress != null ? range.PublicStartAddress.ToString() : string.Empty, range.PublicEndAddress != null ? range.PublicEndAddress.ToString() : string.Empty));
                }
            }
        }
    }
}

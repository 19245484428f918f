/*
 * Builds the network part of an unattended setup (Unattend) file and writes it into an XML
 * template as plain text. Convert turns a CustomProfile into a table of Interface objects keyed by
 * NIC number 1..N. Each Interface holds IP, mask, prefix, gateway, DNS and WINS lists.
 * ReplaceToXml takes a template and an InterfaceSpec whose MAC table uses the same NIC numbers. It
 * swaps the adapter, DNS and WINS placeholders for Interfaces fragments, with one Interface
 * element for each NIC that has both data and a MAC. InterfaceList must be filled, normally by
 * Convert, before ReplaceToXml is called with a spec that has MAC entries.
 */
using ZenvoNor.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ZenvoNor.CustomizationIdentity
{
    /// <summary>
    /// Microsoft社が規定する「Unattendファイル」に書き込まれる「TcpIp」情報を作成する。
    /// </summary>
    public class TcpIp
    {
        /// <summary>
        /// These placeholders are searched for in the template. Every occurrence of each is
        /// replaced by the matching fragment, or by an empty string when nothing is written.
        /// </summary>
        private const string NETOWRK_ADAPTER_PARAM = "{NETWORK_ADAPTER}";
        private const string DNS_LIST_PARAM = "{DNS_LIST}";
        private const string WINS_LIST_PARAM = "{WINS_LIST}";
        /// <summary>
        /// キーにインデックス値を持つ「NIC情報」のリストを設定または取得する。
        /// </summary>
        public SortedDictionary<int, Interface> InterfaceList { get; set; }

        /// <summary>
        /// 指定したインターフェース仕様情報で「UserData」パラメータを置換する。
        /// </summary>
        public string ReplaceToXml(string baseString, InterfaceSpec spec)
        {
            // A null or empty template is returned unchanged. Each placeholder is handled only if
            // present, in the fixed order adapter, DNS, WINS. Each step works on the output of the
            // previous one, so a template without a placeholder passes through that step
            // untouched.
            string resultString = baseString;

            if (String.IsNullOrEmpty(baseString))
            {
                return resultString;
            }

            if (resultString.Contains(NETOWRK_ADAPTER_PARAM))
            {
                resultString = ReplaceIpAddressToXml(resultString, spec);
            }

            if (resultString.Contains(DNS_LIST_PARAM))
            {
                resultString = ReplaceDnsIpAddressToXml(resultString, spec);
            }

            if (resultString.Contains(WINS_LIST_PARAM))
            {
                resultString = ReplaceWinsIpAddressToXml(resultString, spec);
            }

            return resultString;
        }

        /// <summary>
        /// インターフェース仕様情報で「IPアドレス」情報を置換する。
        /// 
        /// 仕様情報が null またはＭＡＣアドレスリストの要素数が０の場合、パラメータを空文字に置換します。
        /// </summary>
        private string ReplaceIpAddressToXml(string baseString, InterfaceSpec spec)
        {
            // Without a spec, or with no MAC entries, there is nothing to match NICs to, so the
            // placeholder is removed rather than left in the output.
            string result = string.Empty;

            if (spec == null || spec.MacAddressList == null || spec.MacAddressList.Count == 0)
            {
                return baseString.Replace(NETOWRK_ADAPTER_PARAM, result);
            }

            string list = string.Empty;
            // InterfaceList is sorted by NIC number, so Interface elements are written in
            // ascending NIC order. A NIC is skipped when it has no IP entries or when the spec has
            // no MAC for its number, so the MAC table decides which NICs appear.
            foreach (var ifInfo in InterfaceList)
            {
                int index = ifInfo.Key;
                SortedDictionary<int, string> ipAddressList = ifInfo.Value.IpAddressList;
                SortedDictionary<int, string> subNetMaskList = ifInfo.Value.SubNetMaskList;
                SortedDictionary<int, int> prefixLengthList = ifInfo.Value.PrefixLengthList;
                SortedDictionary<int, string> gateWayList = ifInfo.Value.GateWayList;
                if (ipAddressList.Count == 0 || !spec.MacAddressList.ContainsKey(index))
                {
                    continue;
                }

                string ipAddressElement = string.Empty;

                // Null or empty values are skipped but keep their key.
                // Interface.GetAppropriateSetting produces such values for unset addresses.
                foreach (var target in ipAddressList)
                {
                    if (string.IsNullOrEmpty(target.Value))
                    {
                        continue;
                    }

                    // IPv4 entries need a mask key at the same index; IPv6 entries do not, because
                    // their prefix comes straight from the profile. Only the key is checked, not
                    // its value. When the lists come from Interface.Convert, all four share the
                    // same keys and neither exception is thrown.
                    if (!subNetMaskList.ContainsKey(target.Key) && !IsIpv6IPAddress(target.Value))
                    {
                        throw new ArgumentException("Not Found SubNetMask.", "spec");
                    }

                    if (!prefixLengthList.ContainsKey(target.Key))
                    {
                        throw new ArgumentException("Not Found PrefixLength.", "spec");
                    }

                    int prefixLength = prefixLengthList[target.Key];

                    ipAddressElement +=
                        "<IpAddress wcm:action=\"add\" wcm:keyValue=\"{INDEX}\">{IP}/{PREFIX}</IpAddress>"
                            .Replace("{INDEX}", target.Key.ToString())
                            .Replace("{IP}", target.Value)
                            .Replace("{PREFIX}", prefixLength.ToString());
                }

                var gateway = string.Empty;
                {
                    // Each NIC gets at most two routes: the first IPv4 gateway and the first IPv6
                    // gateway in key order. When a family has no gateway, the lookup yields a null
                    // address and ReplaceGatewayToXml adds nothing.
                    var gwAddress = FindFirstIPAddressByAddressFamily(gateWayList, AddressFamily.InterNetwork);
                    gateway = ReplaceGatewayToXml(gwAddress.Key, gwAddress.Value);

                    gwAddress = FindFirstIPAddressByAddressFamily(gateWayList, AddressFamily.InterNetworkV6);
                    gateway += ReplaceGatewayToXml(gwAddress.Key, gwAddress.Value);
                }

                // A NIC whose addresses were all empty produces no Interface element, even though
                // its gateways were computed. The DHCP flags depend on which address families are
                // present. The MAC is rewritten in hyphenated upper-case form, and a malformed MAC
                // throws here.
                if (!string.IsNullOrEmpty(ipAddressElement))
                {
                    list += "<Interface wcm:action=\"add\"><Ipv4Settings><DhcpEnabled>{IPV4_DHCP}</DhcpEnabled></Ipv4Settings><Ipv6Settings><DhcpEnabled>{IPV6_DHCP}</DhcpEnabled></Ipv6Settings><Identifier>{MAC}</Identifier><UnicastIpAddresses>{IP_LIST}</UnicastIpAddresses><Routes>{GATEWAY_LIST}</Routes></Interface>"
                        .Replace("{IPV4_DHCP}", IsIpv4Dhcp(ipAddressList))
                        .Replace("{IPV6_DHCP}", IsIpv6Dhcp(ipAddressList))
                        .Replace("{IP_LIST}", ipAddressElement)
                        .Replace("{GATEWAY_LIST}", gateway)
                        .Replace("{MAC}", GetAppropriateMacAddress(spec.MacAddressList[index]));
                }
            }

            if (!String.IsNullOrEmpty(list))
            {
                // The leading space is part of the inserted text. With no Interface elements, the
                // placeholder is replaced by an empty string.
                result = " <Interfaces>{INTERFACE_LIST}</Interfaces>".Replace("{INTERFACE_LIST}", list);
            }

            return baseString.Replace(NETOWRK_ADAPTER_PARAM, result);
        }

        private string ReplaceGatewayToXml(int index, string gateway)
        {
            if (string.IsNullOrEmpty(gateway))
            {
                return string.Empty;
            }

            if (IsIpv6IPAddress(gateway))
            {
                return "<Route wcm:action=\"add\"><Identifier>{INDEX}</Identifier><Prefix>0::0/0</Prefix><NextHopAddress>{GATEWAY}</NextHopAddress></Route>"
                    .Replace("{INDEX}", index.ToString())
                    .Replace("{GATEWAY}", gateway);
            }

            return "<Route wcm:action=\"add\"><Identifier>{INDEX}</Identifier><Prefix>0.0.0.0/0</Prefix><NextHopAddress>{GATEWAY}</NextHopAddress></Route>"
                .Replace("{INDEX}", index.ToString())
                .Replace("{GATEWAY}", gateway);
        }

        /// <summary>
        /// Returns the DhcpEnabled text for IPv4. It is false as soon as any list value parses as
        /// IPv4, and true otherwise, including for a null list.
        /// </summary>
        private string IsIpv4Dhcp(SortedDictionary<int, string> ipAddressList)
        {
            if (ipAddressList == null)
            {
                return "true";
            }

            if (ExistIpAddressByFamily(ipAddressList, AddressFamily.InterNetwork))
            {
                return "false";
            }

            return "true";
        }

        private string IsIpv6Dhcp(SortedDictionary<int, string> ipAddressList)
        {
            if (ipAddressList == null)
            {
                return "false";
            }

            if (ExistIpAddressByFamily(ipAddressList, AddressFamily.InterNetworkV6))
            {
                return "false";
            }

            return "true";
        }

        /// <summary>
        /// True when any value parses as an address of the given family. Null, empty or unparsable
        /// values count as no match. The list itself must not be null.
        /// </summary>
        private bool ExistIpAddressByFamily(SortedDictionary<int, string> ipAddressList, AddressFamily family)
        {
            foreach (var item in ipAddressList)
            {
                if (IsIPAddress(item.Value, family))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// インターフェース仕様情報で「DNSサーバ」情報を置換する。
        /// 
        /// 仕様情報が null またはＭＡＣアドレスリストの要素数が０の場合、パラメータを空文字に置換します。
        /// </summary>
        private string ReplaceDnsIpAddressToXml(string baseString, InterfaceSpec spec)
        {
            // Works like the adapter step but reads DnsIpAddressList, whose merged keys put IPv4
            // servers before IPv6 ones. A NIC is written only when it has a MAC in the spec and at
            // least one non-empty server.
            string result = string.Empty;

            if (spec == null || spec.MacAddressList == null || spec.MacAddressList.Count == 0)
            {
                return baseString.Replace(DNS_LIST_PARAM, result);
            }

            string list = string.Empty;
            foreach (var ifInfo in InterfaceList)
            {
                int index = ifInfo.Key;
                SortedDictionary<int, string> ipAddressList = ifInfo.Value.DnsIpAddressList;
                if (ipAddressList.Count == 0 || !spec.MacAddressList.ContainsKey(index))
                {
                    continue;
                }

                string elements = string.Empty;

                // Skipped null entries still use up their key, so keyValue can jump. Suppose IPv4
                // slots 1-3 hold one server and IPv6 slots 4-6 hold one server: the output keys
                // are 1 and 4.
                foreach (var target in ipAddressList)
                {
                    if (string.IsNullOrEmpty(target.Value))
                    {
                        continue;
                    }

                    elements +=
                        "<IpAddress wcm:action=\"add\" wcm:keyValue=\"{INDEX}\">{IP}</IpAddress>"
                            .Replace("{INDEX}", target.Key.ToString())
                            .Replace("{IP}", target.Value);
                }

                if (!string.IsNullOrEmpty(elements))
                {
                    list +=
                        "<Interface wcm:action=\"add\"><DNSServerSearchOrder>{IP_LIST}</DNSServerSearchOrder><Identifier>{MAC}</Identifier></Interface>"
                            .Replace("{IP_LIST}", elements)
                            .Replace("{MAC}", GetAppropriateMacAddress(spec.MacAddressList[index]));
                }
            }

            if (!String.IsNullOrEmpty(list))
            {
                result = " <Interfaces>{INTERFACE_LIST}</Interfaces>".Replace("{INTERFACE_LIST}", list);
            }

            return baseString.Replace(DNS_LIST_PARAM, result);
        }

        /// <summary>
        /// インターフェース仕様情報で「WINSサーバ」情報を置換する。
        /// 
        /// 仕様情報が null またはＭＡＣアドレスリストの要素数が０の場合、パラメータを空文字に置換します。
        /// </summary>
        private string ReplaceWinsIpAddressToXml(string baseString, InterfaceSpec spec)
        {
            // Works like the DNS step but writes NameServerList from WinsIpAddressList. Its keys
            // 1-3 are primary, secondary and tertiary, and null slots are skipped without
            // renumbering.
            string result = string.Empty;

            if (spec == null || spec.MacAddressList == null || spec.MacAddressList.Count == 0)
            {
                return baseString.Replace(WINS_LIST_PARAM, result);
            }

            string list = string.Empty;
            foreach (var ifInfo in InterfaceList)
            {
                int index = ifInfo.Key;
                SortedDictionary<int, string> ipAddressList = ifInfo.Value.WinsIpAddressList;
                if (ipAddressList.Count == 0 || !spec.MacAddressList.ContainsKey(index))
                {
                    continue;
                }

                string elements = string.Empty;

                foreach (var target in ipAddressList)
                {
                    if (string.IsNullOrEmpty(target.Value))
                    {
                        continue;
                    }

                    elements +=
                        "<IpAddress wcm:action=\"add\" wcm:keyValue=\"{INDEX}\">{IP}</IpAddress>"
                            .Replace("{INDEX}", target.Key.ToString())
                            .Replace("{IP}", target.Value);
                }

                if (!string.IsNullOrEmpty(elements))
                {
                    list +=
                        "<Interface wcm:action=\"add\"><NameServerList>{IP_LIST}</NameServerList><Identifier>{MAC}</Identifier></Interface>"
                            .Replace("{IP_LIST}", elements)
                            .Replace("{MAC}", GetAppropriateMacAddress(spec.MacAddressList[index]));
                }
            }

            if (!String.IsNullOrEmpty(list))
            {
                result = " <Interfaces>{INTERFACE_LIST}</Interfaces>".Replace("{INTERFACE_LIST}", list);
            }

            return baseString.Replace(WINS_LIST_PARAM, result);
        }

        internal static int GetNetworkPrefix(IPAddress ipAddress)
        {
            int count = 0;

            if (ipAddress == null)
            {
                return count;
            }

            foreach (var onebyte in ipAddress.GetAddressBytes())
            {
                int bit = 0;
                for (int l = 0; l < 8; l++)
                {
                    bit = onebyte << l;
                    if ((bit & 0x80) != 0)
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Accepts MACs written with colons, hyphens or no separators. For example,
        /// 00:1a:2b:3c:4d:5e becomes 00-1A-2B-3C-4D-5E. Null or empty input throws
        /// ArgumentException, as does anything that is not 12 characters after the separators are
        /// stripped and the ends trimmed. Non-hex characters make Convert.ToInt64 throw
        /// FormatException.
        /// </summary>
        private string GetAppropriateMacAddress(string macAddress)
        {
            if (string.IsNullOrEmpty(macAddress))
            {
                throw new ArgumentException("Empty MacAddress.", "macAddress");
            }

            var trimedAddress = macAddress.Replace(":", "").Replace("-", "").Trim();
            if (trimedAddress.Length != 12)
            {
                throw new ArgumentException("Bad MacAddress Format.", "macAddress");
            }

            // 16進8バイト表記に変換
            var uint64MacAddress = System.Convert.ToInt64(trimedAddress, 16);
            // BitConverter uses machine byte order. On a little-endian machine bytes[0] is the
            // lowest byte, so printing bytes 5 down to 0 restores the six MAC bytes in their
            // original order and drops the two zero high bytes.
            var bytes = BitConverter.GetBytes(uint64MacAddress);

            return string.Format("{0:X2}-{1:X2}-{2:X2}-{3:X2}-{4:X2}-{5:X2}",
                bytes[5], bytes[4], bytes[3], bytes[2], bytes[1], bytes[0]);
        }
        
        /// <summary>
        /// Returns the first entry, in ascending key order, whose value parses as the given family.
        /// When none does, it returns key 0 with a null value.
        /// </summary>
        private KeyValuePair<int, string> FindFirstIPAddressByAddressFamily(SortedDictionary<int, string> collections,
            AddressFamily family)
        {
            foreach (var item in collections)
            {
                if (IsIPAddress(item.Value, family))
                {
                    return item;
                }
            }

            return new KeyValuePair<int, string>(0, null);
        }

        /// <summary>
        /// 指定されたアドレスがIPv6アドレスであるかを判断する。
        /// 
        /// 引数が null または空文字の場合は false ．
        /// </summary>
        public static bool IsIpv6IPAddress(string address)
        {
            return IsIPAddress(address, AddressFamily.InterNetworkV6);
        }

        /// <summary>
        /// 指定されたアドレスがIPアドレスであるかを判断する。
        /// 
        /// 引数が null または空文字の場合は false ．
        /// </summary>
        public static bool IsIPAddress(string address, AddressFamily family)
        {
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }

            // The initial value only satisfies the out parameter. TryParse overwrites it, and a
            // false result ends the check.
            IPAddress ipAddress = IPAddress.None;

            if (!IPAddress.TryParse(address, out ipAddress))
            {
                return false;
            }

            return IsIPAddress(ipAddress, family);
        }

        /// <summary>
        /// 指定されたアドレスがIPv6アドレスであるかを判断する。
        /// </summary>
        public static bool IsIpv6IPAddress(IPAddress address)
        {
            return IsIPAddress(address, AddressFamily.InterNetworkV6);
        }

        /// <summary>
        /// 指定されたアドレスがIPアドレスであるかを判断する。
        /// </summary>
        public static bool IsIPAddress(IPAddress address, AddressFamily family)
        {
            // Compares only the address family, so any IPv4 address passes for InterNetwork. The
            // address must not be null, because its property is read directly.
            return address.AddressFamily == family;
        }

        /// <summary>
        /// <paramref name="profile"/> から「TcpIp」情報を生成する。
        /// </summary>
        public static TcpIp Convert(CustomProfile profile)
        {
            // Without network definitions there is nothing to convert, so null is returned and
            // callers must handle a null TcpIp.
            if (profile == null || profile.NetworkCustomDefinitions == null)
            {
                return null;
            }

            var result = new TcpIp();

            result.InterfaceList = new SortedDictionary<int, Interface>();

            // The NIC count is the largest NIC number used by any of the three definition kinds.
            // For example, IP addresses up to NIC 2 and DNS up to NIC 3 give NICs 1 to 3.
            var maxNumber = GetMaxNumber(new int[] {
                profile.GetMaxNumber(NameServerType.IpAddress),
                profile.GetMaxNumber(NameServerType.Dns),
                profile.GetMaxNumber(NameServerType.Wins)
            });

            // Every number from 1 to the maximum gets an entry. One with no definitions gets empty
            // lists and is later skipped by the XML writers. A maximum of 0 or less leaves
            // InterfaceList empty.
            for (int index = 1; index <= maxNumber; index++)
            {
                var ipAddresses = new List<NetworkCustomDefinition>(profile.EnumerateNetworkCustomDefinition(index, NameServerType.IpAddress));
                var dnsIpAddresses = new List<NetworkCustomDefinition>(profile.EnumerateNetworkCustomDefinition(index, NameServerType.Dns));
                var winsIpAddresses = new List<NetworkCustomDefinition>(profile.EnumerateNetworkCustomDefinition(index, NameServerType.Wins));

                var interfaceInfo = Interface.Convert(ipAddresses.ToArray(), dnsIpAddresses.ToArray(), winsIpAddresses.ToArray());
                result.InterfaceList.Add(index, interfaceInfo);
            }

            return result;
        }

        /// <summary>
        /// Returns the largest value, or 0 for a null or empty array; for example, {2, 0, 3} gives
        /// 3.
        /// </summary>
        private static int GetMaxNumber(int[] numbers)
        {
            if (numbers == null || numbers.Length == 0)
            {
                return 0;
            }

            int maxValue = numbers[0];

            Array.ForEach(numbers, n =>
            {
                if (n > maxValue)
                {
                    maxValue = n;
                }
            });

            return maxValue;
        }

        /// <summary>
        /// Microsoft社が規定する「Unattendファイル」に書き込まれる「NIC毎」の情報を作成する。
        /// </summary>
        public class Interface
        {
            /// <summary>
            /// キーにNIC用インデックス値を持つ「IPアドレス」のリストを設定または取得する。
            /// 
            /// ※Microsoft社の規定上、問題なさそうなので IPv4 と IPv6 に分けない。
            /// </summary>
            public SortedDictionary<int, string> IpAddressList { get; set; }
            /// <summary>
            /// キーにNIC用インデックス値を持つ「サブネットマスク」のリストを設定または取得する。
            /// </summary>
            public SortedDictionary<int, string> SubNetMaskList { get; set; }
            /// <summary>
            /// キーにNIC用インデックス値を持つ「プレフィックス長」のリストを設定または取得する。
            /// 
            /// ※Microsoft社の規定上、問題なさそうなので IPv4 と IPv6 に分けない。
            /// </summary>
            public SortedDictionary<int, int> PrefixLengthList { get; set; }
            /// <summary>
            /// キーにNIC用インデックス値を持つ「デフォルトゲートウェイ」のリストを設定または取得する。
            /// </summary>
            public SortedDictionary<int, string> GateWayList { get; set; }
            /// <summary>
            /// キーにNIC用インデックス値を持つ「DNSサーバ」のリストを設定または取得する。
            /// </summary>
            public SortedDictionary<int, string> DnsIpAddressList
            {
                // Built again on each read. IPv4 servers take keys 1, 2, 3 and IPv6 servers
                // continue from 4, so the DNS writer lists IPv4 first. Both source lists must be
                // set, as Interface.Convert does. Each read returns a new dictionary, so changes
                // made to it are not kept.
                get
                {
                    int DNS_INDEX_START_VALUE = 1;

                    var index = DNS_INDEX_START_VALUE;
                    var result = new SortedDictionary<int, string>();

                    foreach (var ip in DnsIpv4AddressList.Values)
                    {
                        result.Add(index, ip);
                        index += DNS_INDEX_START_VALUE;
                    }
                    foreach (var ip in DnsIpv6AddressList.Values)
                    {
                        result.Add(index, ip);
                        index += DNS_INDEX_START_VALUE;
                    }
                    return result;
                }
            }

            /// <summary>
            /// Filled by Interface.Convert with keys 1-3 for the primary, secondary and tertiary
            /// servers; values may be null.
            /// </summary>
            public SortedDictionary<int, string> DnsIpv4AddressList { get; set; }
            public SortedDictionary<int, string> DnsIpv6AddressList { get; set; }

            /// <summary>
            /// キーにNIC用インデックス値を持つ「WINSサーバ」のリストを設定または取得する。
            /// </summary>
            public SortedDictionary<int, string> WinsIpAddressList { get; set; }

            /// <summary>
            /// <paramref name="ipAddresses"/>, <paramref name="dnsIpAddresses"/>, <paramref name="winsIpAddresses"/> から
            /// 「Interface」情報を生成する。
            /// </summary>
            public static Interface Convert(NetworkCustomDefinition[] ipAddresses,
                                            NetworkCustomDefinition[] dnsIpAddresses,
                                            NetworkCustomDefinition[] winsIpAddresses)
            {
                // All seven lists are created even when an input array is null or empty, so
                // readers never get null lists from this method.
                var result = new Interface();

                result.IpAddressList = new SortedDictionary<int, string>();
                result.SubNetMaskList = new SortedDictionary<int, string>();
                result.PrefixLengthList = new SortedDictionary<int, int>();
                result.GateWayList = new SortedDictionary<int, string>();

                result.DnsIpv4AddressList = new SortedDictionary<int, string>();
                result.DnsIpv6AddressList = new SortedDictionary<int, string>();
                result.WinsIpAddressList = new SortedDictionary<int, string>();

                // IPアドレス
                if (ipAddresses != null && ipAddresses.Length > 0)
                {
                    // Only the first IP definition's address list is used. Each address adds the
                    // same NicIndex key to all four lists, so a duplicate NicIndex makes
                    // SortedDictionary.Add throw ArgumentException.
                    foreach (var ipAddress in ipAddresses[0].IpAddressDefinitions)
                    {
                        result.IpAddressList.Add(ipAddress.NicIndex, GetAppropriateSetting(ipAddress.IpAddress));
                        result.SubNetMaskList.Add(ipAddress.NicIndex, GetAppropriateSetting(ipAddress.NetMask));
                        if (ipAddress.IpAddress != null && IsIpv6IPAddress(ipAddress.IpAddress))
                        {
                            result.PrefixLengthList.Add(ipAddress.NicIndex, ipAddress.SubnetPrefixLength);
                        }
                        else
                        {
                            result.PrefixLengthList.Add(ipAddress.NicIndex, GetNetworkPrefix(ipAddress.NetMask));
                        }
                        result.GateWayList.Add(ipAddress.NicIndex, GetAppropriateSetting(ipAddress.Gateway));
                    }
                }

                // DNSサーバ
                if (dnsIpAddresses != null && dnsIpAddresses.Length > 0)
                {
                    // Each definition is classified by its primary server. The first definition of
                    // each family fills keys 1-3, and later ones of that family are ignored. A
                    // definition whose primary server comes back null is handled as IPv4.
                    foreach (var dnsIpAddress in dnsIpAddresses)
                    {
                        var address = GetAppropriateSetting(dnsIpAddress.PrimaryIpAddress);
                        if (IsIpv6IPAddress(address))
                        {
                            if (result.DnsIpv6AddressList.Count == 0)
                            {
                                result.DnsIpv6AddressList.Add(1, GetAppropriateSetting(dnsIpAddress.PrimaryIpAddress));
                                result.DnsIpv6AddressList.Add(2, GetAppropriateSetting(dnsIpAddress.SecondaryIpAddress));
                                result.DnsIpv6AddressList.Add(3, GetAppropriateSetting(dnsIpAddress.TertiaryIpAddress));
                            }
                        }
                        else
                        {
                            if (result.DnsIpv4AddressList.Count == 0)
                            {
                                result.DnsIpv4AddressList.Add(1, GetAppropriateSetting(dnsIpAddress.PrimaryIpAddress));
                                result.DnsIpv4AddressList.Add(2, GetAppropriateSetting(dnsIpAddress.SecondaryIpAddress));
                                result.DnsIpv4AddressList.Add(3, GetAppropriateSetting(dnsIpAddress.TertiaryIpAddress));
                            }
                        }
                    }
                }

                // WINSサーバ
                {
                    // Only the first WINS definition is used, and it fills keys 1-3. With none,
                    // the list stays empty and the WINS placeholder is removed from the template.
                    NetworkCustomDefinition winsIpAddress;

                    if (winsIpAddresses != null && winsIpAddresses.Length > 0)
                    {
                        winsIpAddress = winsIpAddresses[0];

                        result.WinsIpAddressList.Add(1, GetAppropriateSetting(winsIpAddress.PrimaryIpAddress));
                        result.WinsIpAddressList.Add(2, GetAppropriateSetting(winsIpAddress.SecondaryIpAddress));
                        result.WinsIpAddressList.Add(3, GetAppropriateSetting(winsIpAddress.TertiaryIpAddress));
                    }
                }

                return result;
            }

            /// <summary>
            /// Converts an address to text. It gives null for null, or when the address is
            /// IPAddress.Any or IPAddress.None itself, and the XML writers skip those null entries.
            /// </summary>
            private static string GetAppropriateSetting(IPAddress ipAddress)
            {
                // IPAddress.None は[FF FF FF FF]が格納される。
                if (ipAddress != null && ipAddress != IPAddress.Any && ipAddress != IPAddress.None)
                {
                    return ipAddress.ToString();
                }

                return null;
            }
        }

        /// <summary>
        /// Microsoft社が規定する「Unattendファイル」書込みに必要な NIC およびMACアドレス 情報を作成する。
        /// </summary>
        public class InterfaceSpec
        {
            /// <summary>
            /// キーにNIC用インデックス値を持つ「MACアドレス」のリストを設定または取得する。
            /// </summary>
            public SortedDictionary<int, string> MacAddressList { get; set; }
        }
    }
}

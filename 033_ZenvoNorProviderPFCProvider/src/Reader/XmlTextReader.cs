/*
 * Turns XML response strings into model objects (tenant networks, bridges, routers, VLANs, routes,
 * external devices, ports and links), and looks up localized error text in an XML file stored
 * beside the assembly. Each public Convert method parses its string with XElement.Parse and takes
 * the root's default namespace. It then reads attributes either from the root, when the result is
 * a single value or object, or from each direct child of the root, when the result is a list. All
 * attribute reads go through GetAttribute or FindAttribute, which fall back to the unqualified
 * attribute name. Every converter except ConvertToWebApiVersion catches any failure, logs a
 * warning and returns what it had built so far; ConvertToWebApiVersion throws instead. Nothing is
 * shared between calls, and ReadWebApiErrorMessage reloads the error file through LoadFile on each
 * call.
 */
namespace ZenvoNor.Provider.PFCProvider.Reader
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using System.Net;
    using System.Xml.Serialization;
    using ZenvoNor.Model;

    /// <summary>
    /// class of Xml Text Reader
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public static class XmlTextReader
    {
        /// <summary>
        /// xml version
        /// </summary>
        private const string VERSION = "version";

        /// <summary>
        /// xml vtn name
        /// </summary>
        private const string VTN_NAME = "vtn_name";

        /// <summary>
        /// xml vbr name
        /// </summary>
        private const string VBR_NAME = "vbr_name";

        /// <summary>
        /// xml vrt name
        /// </summary>
        private const string VRT_NAME = "vrt_name";

        /// <summary>
        /// xml vex name
        /// </summary>
        private const string VEX_NAME = "vex_name";

        /// <summary>
        /// xml vlk name
        /// </summary>
        private const string VLK_NAME = "vlk_name";

        /// <summary>
        /// xml interface name
        /// </summary>
        private const string IF_NAME = "if_name";

        /// <summary>
        /// xml ip address
        /// </summary>
        private const string IP_NAME = "ipaddr";

        /// <summary>
        /// xml netmask
        /// </summary>
        private const string MASK_NAME = "netmask";

        /// <summary>
        /// xml mac address
        /// </summary>
        private const string MAC_NAME = "macaddr";

        /// <summary>
        /// vlan information
        /// </summary>
        private const string VLANMAP_ID = "vlanmap_id";

        /// <summary>
        /// vlan id
        /// </summary>
        private const string VLAN_ID = "vlan_id";

        /// <summary>
        /// no vlan information
        /// </summary>
        private const string NO_VLAN = "no_vlan_id";

        /// <summary>
        /// static routing id
        /// </summary>
        private const string STATIC_ID = "static_iproute_id";

        /// <summary>
        /// destination address
        /// </summary>
        private const string DEST_ADDRESS = "dstaddr";
        
        /// <summary>
        /// gate address
        /// </summary>
        private const string GATE_ADDRESS = "gateway";

        /// <summary>
        /// forward address
        /// </summary>
        private const string FWD_ADDRESS = "nexthopaddr";

        /// <summary>
        /// metric info
        /// </summary>
        private const string METRIC = "metric";

        /// <summary>
        /// flag info
        /// </summary>
        private const string FLAGS = "flags";

        /// <summary>
        /// xml node1 name
        /// </summary>
        private const string NODE1_NAME = "vnode1name";

        /// <summary>
        /// xml interface1 name
        /// </summary>
        private const string IF1_NAME = "interface1name";

        /// <summary>
        /// xml node2 name
        /// </summary>
        private const string NODE2_NAME = "vnode2name";

        /// <summary>
        /// xml interface2 name
        /// </summary>
        private const string IF2_NAME = "interface2name";

        /// <summary>
        /// ofs subdoamin name
        /// </summary>
        private const string OFS_SUBDOMAIN = "ofs_subdomain_name";

        /// <summary>
        /// ofs id
        /// </summary>
        private const string OFS_ID = "dp_id";

        /// <summary>
        /// load error message file
        /// </summary>
        /// <param name="message">message</param>
        /// <returns>PFCErrorMessage</returns>
        private static PFCErrorMessage LoadFile(out string message)
        {
            // Stays null on any failure, so the caller must test the out message rather than this
            // result to learn whether loading worked.
            PFCErrorMessage errorMessage = null;
            message = null;
            // The file is looked up next to the executing assembly, not in the current working
            // directory.
            var fileInfo = new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);

            // The path is joined with a literal backslash rather than Path.Combine, so the
            // separator is Windows-style.
            var filePath = fileInfo.Directory.FullName + "\\PFCErrorMessage.xml";

            try
            {
                // Deserializing straight from the file means a missing file, unreadable XML or a
                // schema mismatch all surface as exceptions inside this try.
                var serializer = new XmlSerializer(typeof(PFCErrorMessage));
                using (var xmlReader = System.Xml.XmlReader.Create(filePath))
                {
                    errorMessage = (PFCErrorMessage)serializer.Deserialize(xmlReader);
                }
            }
            catch
            {
                // Setting a non-empty message is the only failure signal; ReadWebApiErrorMessage
                // returns this text in place of the looked-up message.
                message = string.Format(System.Globalization.CultureInfo.CurrentCulture , Resources.ErrorLoadXml);
            }

            return errorMessage;
        }

        /// <summary>
        /// convert to web api version of xml
        /// </summary>
        /// <param name="xml">xml of version</param>
        /// <exception cref="OperationRequestException">parse exception</exception>
        /// <returns>ofs version</returns>
        public static string ConvertToWebApiVersion(string xml)
        {
            // Unlike the other converters, a failure here is not swallowed; the caller receives an
            // exception.
            try
            {
                var vtn = XElement.Parse(xml);

                // Attribute names are looked up under the root's default namespace and then by
                // their unqualified name, since unprefixed attributes carry no namespace.
                XNamespace nspace = vtn.GetDefaultNamespace();

                // A root with no attributes falls through to the empty string; a root that has
                // attributes but no version attribute also yields an empty string, through
                // GetAttribute.
                if (vtn.HasAttributes)
                {
                    return GetAttribute(nspace + VERSION, vtn);
                }
            }
            catch
            {
                // Any parse failure, including null or malformed input, is replaced by
                // OperationRequestException and the original exception is not kept.
                throw new OperationRequestException(string.Format(System.Globalization.CultureInfo.CurrentCulture , Resources.ErrorReceiveHttpResponse));
            }

            return string.Empty;
        }

        /// <summary>
        /// convert to virtual tenant network
        /// </summary>
        /// <param name="xml">xml of virtual tenant network</param>
        /// <returns>virtual tenant network</returns>
        public static List<VirtualTenantNetwork> ConvertToVirtualTenantNetwork(string xml)
        {
            // Returned unchanged when parsing fails, so callers get an empty list rather than
            // null.
            var vtnList = new List<VirtualTenantNetwork>();

            try
            {
                var vtn = XElement.Parse(xml);

                XNamespace nspace = vtn.GetDefaultNamespace();

                // Each direct child of the root becomes one entry, whatever the child's element
                // name. For example, a root with children carrying vtn_name="a" and vtn_name="b"
                // gives two entries named "a" and "b"; a child without the attribute gives an
                // entry with an empty name. The List constructor enumerates the query here, inside
                // the try, so errors raised during projection are caught as well.
                vtnList = new List<VirtualTenantNetwork>(from element in vtn.Elements() select 
                        new VirtualTenantNetwork
                        {
                            Name = GetAttribute(nspace + VTN_NAME, element)
                        });
            }
            catch
            {
                // The list is replaced only after the whole projection succeeds, so a failure
                // part-way leaves the original empty list.
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.WARN, string.Format(System.Globalization.CultureInfo.CurrentCulture , Resources.ErrorReceiveHttpResponse));
            }

            return vtnList;
        }

        /// <summary>
        /// convert to virtual bridge info
        /// </summary>
        /// <param name="xml">virtual bridge xml</param>
        /// <returns>virtual bridge</returns>
        public static List<NetworkDevice> ConvertToVirtualBridgeInfo(string xml)
        {
            var vbrInfo = new List<NetworkDevice>();

            try
            {
                var vbrElements = XElement.Parse(xml);

                XNamespace nspace = vbrElements.GetDefaultNamespace();

                vbrInfo = new List<NetworkDevice>(from element in vbrElements.Elements() select new NetworkDevice
                {
                    Name = GetAttribute(nspace + VBR_NAME, element),
                    Type = NetworkDeviceType.VirtualBridge,
                    IpAddress = IPAddress.None,
                    Netmask = IPAddress.None
                });
            }
            catch
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.WARN, string.Format(System.Globalization.CultureInfo.CurrentCulture , Resources.ErrorReceiveHttpResponse));
            }

            return vbrInfo;
        }

        /// <summary>
        /// convert to bridge vlan
        /// </summary>
        /// <param name="xml">bridge vlan xml</param>
        /// <returns>bridge vlan</returns>
        public static List<DeviceVlan> ConvertToBridgeVlan(string xml)
        {
            // Serves as the result both for a failure and for the single no-VLAN marker case
            // below.
            var vlanList = new List<DeviceVlan>();

            try
            {
                var vlanElements = XElement.Parse(xml);

                XNamespace nspace = vlanElements.GetDefaultNamespace();

                // The marker check runs before any projection, so a response holding only the
                // no-VLAN entry yields an empty list instead of one entry with VLAN id 0.
                if (IsNoVlanId(vlanElements, nspace))
                {
                    return vlanList;
                }

                // Declared outside the query so the TryParse out argument can be captured by the
                // projection and then reused for Name within the same object initializer.
                var vid = 0;
                vlanList = new List<DeviceVlan>(from element in vlanElements.Elements() select new DeviceVlan
                {
                    // Initializers run in order, so Name sees the vid just parsed for this
                    // element. For example, vlan_id="100" gives VlanId 100 and Name "VLAN100",
                    // while a missing or non-numeric value makes TryParse set vid to 0, giving
                    // "VLAN0". ExternalId takes ofs_subdomain_name if present, otherwise dp_id,
                    // and otherwise an empty string supplied by the throwaway XAttribute.
                    Description = GetAttribute(nspace + VLANMAP_ID, element),
                    VlanId = int.TryParse(GetAttribute(nspace + VLAN_ID, element), out vid) ? vid : 0,
                    Name = "VLAN" + vid.ToString(),
                    Type = VlanType.MappedBridgeIF,
                    ExternalId = (FindAttribute(nspace + OFS_SUBDOMAIN, element) ?? FindAttribute(nspace + OFS_ID, element) ?? new XAttribute(OFS_ID, string.Empty)).Value
                });
            }
            catch
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.WARN, string.Format(System.Globalization.CultureInfo.CurrentCulture , Resources.ErrorReceiveHttpResponse));
            }

            return vlanList;
        }

        /// <summary>
        /// is no vlan id
        /// </summary>
        /// <param name="xdoc">x document</param>
        /// <param name="nspace">name space</param>
        /// <returns>is no vlan id</returns>
        private static bool IsNoVlanId(XElement xdoc, XNamespace nspace)
        {
            try
            {
                // Reading .Value on every child throws when any child lacks the no_vlan_id
                // attribute, and Single throws unless there is exactly one child. The result is
                // true only for a root with a single child that carries the attribute, whatever
                // its value.
                var protectFlag = new List<string>(
                    from element in xdoc.Elements() select FindAttribute(nspace + NO_VLAN, element).Value).Single();
                // An existing XAttribute's Value is never null, so reaching this line with a found
                // attribute always yields true.
                return protectFlag != null;
            }
            catch
            {
                // Both the missing-attribute case and a child count other than one end here, so
                // they are treated as ordinary VLAN lists.
                return false;
            }
        }

        /// <summary>
        /// convert to virtual router info
        /// </summary>
        /// <param name="xml">x elements</param>
        /// <returns>virtual router</returns>
        public static List<NetworkDevice> ConvertToVirtualRouterInfo(string xml)
        {
            var vrtInfo = new List<NetworkDevice>();

            try
            {
                var vrtElements = XElement.Parse(xml);

                XNamespace nspace = vrtElements.GetDefaultNamespace();

                // Built the same way as the bridge list, but keyed on vrt_name and typed as a
                // virtual router.
                vrtInfo = new List<NetworkDevice>(from element in vrtElements.Elements() select new NetworkDevice
                        {
                            Name = GetAttribute(nspace + VRT_NAME, element),
                            Type = NetworkDeviceType.VirtualRouter,
                            IpAddress = IPAddress.None,
                            Netmask = IPAddress.None
                        });
            }
            catch
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.WARN, string.Format(System.Globalization.CultureInfo.CurrentCulture , Resources.ErrorReceiveHttpResponse));
            }

            return vrtInfo;
        }

        /// <summary>
        /// convert to ip address
        /// </summary>
        /// <param name="xml">ip xml</param>
        /// <returns>ip and netmask</returns>
        public static IPandNetmask ConvertToIpAddress(string xml)
        {
            var ipInfo = new IPandNetmask();

            try
            {
                var ipElement = XElement.Parse(xml);

                XNamespace nspace = ipElement.GetDefaultNamespace();

                // A root without attributes returns a new default object, the same state ipInfo
                // has at this point.
                if (!ipElement.HasAttributes)
                {
                    return new IPandNetmask();
                }

                IPAddress ip;
                // An unparsable or missing ipaddr gives null here, not IPAddress.None as the
                // device converters use. The ip variable is reused, and each TryParse overwrites
                // it.
                ipInfo.IpAddress = IPAddress.TryParse(GetAttribute(nspace + IP_NAME, ipElement), out ip) ? ip : null;

                ipInfo.Netmask = IPAddress.TryParse(GetAttribute(nspace + MASK_NAME, ipElement), out ip) ? ip : null;
            }
            catch
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.WARN, string.Format(System.Globalization.CultureInfo.CurrentCulture , Resources.ErrorReceiveHttpResponse));
            }

            // After a failure this is the object as filled so far, possibly with only the address
            // set if the netmask step threw.
            return ipInfo;
        }

        /// <summary>
        /// convert to mac address
        /// </summary>
        /// <param name="xml">mac address xml</param>
        /// <returns>mac address</returns>
        public static string ConvertToMacAddress(string xml)
        {
            try
            {
                var macElement = XElement.Parse(xml);

                XNamespace nspace = macElement.GetDefaultNamespace();

                // The attribute is read from the root itself, not from its children.
                if (macElement.HasAttributes)
                {
                    return GetAttribute(nspace + MAC_NAME, macElement);
                }
            }
            catch
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.WARN, string.Format(System.Globalization.CultureInfo.CurrentCulture , Resources.ErrorReceiveHttpResponse));
            }

            // Reached both for a root with no attributes and after a failure, so callers cannot
            // tell these cases from a missing macaddr.
            return string.Empty;
        }

        /// <summary>
        /// convert to device routing
        /// </summary>
        /// <param name="xml">routing xml</param>
        /// <param name="isStatic">true of static flag/false on the other</param>
        /// <returns>static routing info</returns>
        public static List<DeviceRouting> ConvertToDeviceRouting(string xml, bool isStatic)
        {
            var routingInfo = new List<DeviceRouting>();

            try
            {
                IPAddress ip;
                int metric;
                var xmlStaticElements = XElement.Parse(xml);

                XNamespace nspace = xmlStaticElements.GetDefaultNamespace();

                if (isStatic)
                {
                    routingInfo = new List<DeviceRouting>(from element in xmlStaticElements.Elements()
                        select new DeviceRouting
                        {
                            Description = GetAttribute(nspace + STATIC_ID, element),
                            DestinationAddress = IPAddress.TryParse(GetAttribute(nspace + IP_NAME, element), out ip) ? ip : IPAddress.Any,
                            RoutingGateway = IPAddress.TryParse(GetAttribute(nspace + FWD_ADDRESS, element), out ip) ? ip : IPAddress.Any,
                            DestinationMask = IPAddress.TryParse(GetAttribute(nspace + MASK_NAME, element), out ip) ? ip : IPAddress.Any
                        });
                }
                else
                {
                    // A missing or non-numeric metric gives 0. Description holds the flags string
                    // and is never null, because GetAttribute returns an empty string.
                    routingInfo = new List<DeviceRouting>(from element in xmlStaticElements.Elements()
                        select new DeviceRouting
                        {
                            DestinationAddress = IPAddress.TryParse(GetAttribute(nspace + DEST_ADDRESS, element), out ip) ? ip : IPAddress.Any,
                            RoutingGateway = IPAddress.TryParse(GetAttribute(nspace + GATE_ADDRESS, element), out ip) ? ip : IPAddress.Any,
                            DestinationMask = IPAddress.TryParse(GetAttribute(nspace + MASK_NAME, element), out ip) ? ip : IPAddress.Any,
                            Metric = int.TryParse(GetAttribute(nspace + METRIC, element), out metric) ? metric : 0,
                            Description = GetAttribute(nspace + FLAGS, element)
                        });

                    // Contains here is the LINQ character search over the flags string and is
                    // case-sensitive. For example, an entry with flags "UGS" is removed, while
                    // "UG" or "ugs" is kept. This filter applies only to the non-static branch.
                    routingInfo.RemoveAll(routing => routing.Description.Contains('S'));
                }
            }
            catch
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.WARN, string.Format(System.Globalization.CultureInfo.CurrentCulture , Resources.ErrorReceiveHttpResponse));
            }

            return routingInfo;
        }

        /// <summary>
        /// convert to virual external info
        /// </summary>
        /// <param name="xml">virtual external xml</param>
        /// <returns>virtual external info</returns>
        public static List<LogicalDeviceInfo> ConvertToVirtualExternalInfo(string xml)
        {
            var externalInfo = new List<LogicalDeviceInfo>();

            try
            {
                var xmlVexElements = XElement.Parse(xml);

                XNamespace nspace = xmlVexElements.GetDefaultNamespace();

                // One entry per child of the root, holding only the vex_name value.
                externalInfo = new List<LogicalDeviceInfo>(from element in xmlVexElements.Elements() select new LogicalDeviceInfo
                {
                    Name = GetAttribute(nspace + VEX_NAME, element)
                });
            }
            catch
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.WARN, string.Format(System.Globalization.CultureInfo.CurrentCulture , Resources.ErrorReceiveHttpResponse));
            }

            return externalInfo;
        }

        /// <summary>
        /// convert to external vlan
        /// </summary>
        /// <param name="xml">extenral vlan</param>
        /// <returns>extenral vlan</returns>
        public static DeviceVlan ConvertToExternalVlan(string xml)
        {
            var externalVlan = new DeviceVlan();

            try
            {
                var vlanElements = XElement.Parse(xml);

                XNamespace nspace = vlanElements.GetDefaultNamespace();

                var vid = 0;
                // The VLAN is read from the root element's own attributes rather than from child
                // elements.
                if (vlanElements.HasAttributes)
                {
                    // For example, vlan_id="20" gives VlanId 20 and Name "VLAN20"; a non-numeric
                    // value gives 0.
                    externalVlan.VlanId = int.TryParse(GetAttribute(nspace + VLAN_ID, vlanElements), out vid) ? vid : 0;
                    externalVlan.Name = "VLAN" + externalVlan.VlanId.ToString();
                    externalVlan.Type = VlanType.MappedBridgeIF;
                }
            }
            catch
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.WARN, string.Format(System.Globalization.CultureInfo.CurrentCulture , Resources.ErrorReceiveHttpResponse));
            }

            // A VLAN id of 0, whether parsed as 0 or resulting from a non-numeric value, makes the
            // method return null instead of a VLAN object.
            if (externalVlan.VlanId != 0)
            {
                return externalVlan;
            }

            return null;
        }

        /// <summary>
        /// convert to device port
        /// </summary>
        /// <param name="xml">device port xml</param>
        /// <returns>device port</returns>
        public static DevicePort ConvertToDevicePort(string xml)
        {
            var port = new DevicePort();

            try
            {
                var vlanElements = XElement.Parse(xml);

                XNamespace nspace = vlanElements.GetDefaultNamespace();

                // Like the external VLAN case, the port is read from the root's own attributes.
                if (vlanElements.HasAttributes)
                {
                    port.Name = GetAttribute(nspace + IF_NAME, vlanElements);
                    port.Type = PortType.VirtualFabricInterface;
                    port.IpAddress = null;
                    port.Netmask = null;
                    // The protect flag is derived only from whether the interface name contains a
                    // question mark.
                    port.ProtectFlag = port.Name.Contains("?");
                }
            }
            catch
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.WARN, string.Format(System.Globalization.CultureInfo.CurrentCulture , Resources.ErrorReceiveHttpResponse));
            }

            // A missing if_name yields an empty name, so the caller gets null instead of a port
            // with no name.
            if (!string.IsNullOrEmpty(port.Name))
            {
                return port;
            }

            return null;
        }

        /// <summary>
        /// convert to device port list
        /// </summary>
        /// <param name="xml">device post xml</param>
        /// <returns>device post</returns>
        public static List<DevicePort> ConvertToDevicePortList(string xml)
        {
            var portList = new List<DevicePort>();

            try
            {
                var vlanElements = XElement.Parse(xml);

                XNamespace nspace = vlanElements.GetDefaultNamespace();

                // Each child becomes a port. The name is read twice, once for Name and once for
                // the '?' test. Unlike ConvertToDevicePort, entries with empty names are kept.
                portList = new List<DevicePort>(from element in vlanElements.Elements() select new DevicePort
                {
                    Name = GetAttribute(nspace + IF_NAME, element),
                    Type = PortType.VirtualFabricInterface,
                    IpAddress = null,
                    Netmask = null,
                    ProtectFlag = GetAttribute(nspace + IF_NAME, element).Contains("?")
                });
            }
            catch
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.WARN, string.Format(System.Globalization.CultureInfo.CurrentCulture , Resources.ErrorReceiveHttpResponse));
            }

            return portList;
        }

        /// <summary>
        /// convert to virtual link
        /// </summary>
        /// <param name="xml">virtual link xml</param>
        /// <returns>virtual link</returns>
        public static List<VirtualLink> ConvertToVirtualLink(string xml)
        {
            var vlkList = new List<VirtualLink>();

            try
            {
                var vlk = XElement.Parse(xml);

                XNamespace nspace = vlk.GetDefaultNamespace();

                // Only the link name is filled here; the endpoints come from
                // ConvertToVirtualLinkNode.
                vlkList = new List<VirtualLink>(from element in vlk.Elements() select
                    new VirtualLink
                    {
                        Name = GetAttribute(nspace + VLK_NAME, element)
                    });
            }
            catch
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.WARN, string.Format(System.Globalization.CultureInfo.CurrentCulture , Resources.ErrorReceiveHttpResponse));
            }

            return vlkList;
        }

        /// <summary>
        /// convert to virtual link node
        /// </summary>
        /// <param name="xml">virtual link node xml</param>
        /// <returns>virtual link node</returns>
        public static VirtualLink ConvertToVirtualLinkNode(string xml)
        {
            var virtualLink = new VirtualLink();

            try
            {
                var vlk = XElement.Parse(xml);

                XNamespace nspace = vlk.GetDefaultNamespace();

                if (vlk.HasAttributes)
                {
                    // Name is filled but not checked below; only the four endpoint fields decide
                    // whether a link is returned.
                    virtualLink.Name = GetAttribute(nspace + VLK_NAME, vlk);
                    virtualLink.Node1 = GetAttribute(nspace + NODE1_NAME, vlk);
                    virtualLink.Interface1 = GetAttribute(nspace + IF1_NAME, vlk);
                    virtualLink.Node2 = GetAttribute(nspace + NODE2_NAME, vlk);
                    virtualLink.Interface2 = GetAttribute(nspace + IF2_NAME, vlk);
                }
            }
            catch
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.WARN, string.Format(System.Globalization.CultureInfo.CurrentCulture , Resources.ErrorReceiveHttpResponse));
            }

            // All four endpoint values must be non-empty. For example, a response lacking
            // interface2name returns null even though the other three values were read.
            if (!string.IsNullOrEmpty(virtualLink.Node1) && !string.IsNullOrEmpty(virtualLink.Interface1) &&
                !string.IsNullOrEmpty(virtualLink.Node2) && !string.IsNullOrEmpty(virtualLink.Interface2))
            {
                return virtualLink;
            }

            return null;
        }

        /// <summary>
        /// convert to virtual link name
        /// </summary>
        /// <param name="xml">virtual link xml</param>
        /// <returns>virtual link name</returns>
        public static string ConvertToVirtualLinkName(string xml)
        {
            try
            {
                var vlk = XElement.Parse(xml);

                XNamespace nspace = vlk.GetDefaultNamespace();

                if (vlk.HasAttributes)
                {
                    // An absent vlk_name on a root that has other attributes still returns an
                    // empty string.
                    return GetAttribute(nspace + VLK_NAME, vlk);
                }
            }
            catch
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.WARN, string.Format(System.Globalization.CultureInfo.CurrentCulture , Resources.ErrorReceiveHttpResponse));
            }

            return string.Empty;
        }

        /// <summary>
        /// gets attribute
        /// </summary>
        /// <param name="name">name space name</param>
        /// <param name="element">x element</param>
        /// <returns>value of attribute</returns>
        private static string GetAttribute(XName name, XElement element)
        {
            // Guards against a null element so callers always get a non-null string.
            if (element == null)
            {
                return string.Empty;
            }

            // Missing attributes collapse to an empty string, which the converters treat as "not
            // supplied", for example in the name and endpoint checks.
            var attribute = FindAttribute(name, element);
            if (attribute != null)
            {
                return attribute.Value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Finds an attribute under the given namespace, or else by its unqualified name, since
        /// unprefixed attributes carry no namespace.
        /// </summary>
        private static XAttribute FindAttribute(XName name, XElement element)
        {
            // The namespaced lookup is tried first; if it fails, the bare local name is used. With
            // no default namespace, both lookups use the same name. The element must be non-null;
            // the direct callers pass children from Elements(), which are never null.
            return element.Attribute(name) ?? element.Attribute(name.LocalName);
        }

        /// <summary>
        /// read webapi error methed
        /// </summary>
        /// <param name="code">code</param>
        /// <returns>return error message</returns>
        public static string ReadWebApiErrorMessage(string code)
        {
            var xmlFromFile = string.Empty;
            var message = string.Empty;
            // Both the deserialized file and the load-error text come from LoadFile; only the text
            // is checked to decide whether loading succeeded.
            var errorMessage = LoadFile(out xmlFromFile);

            if (!string.IsNullOrEmpty(xmlFromFile))
            {
                // When the file could not be loaded, the load-error text is returned in place of
                // the error message for the code.
                return xmlFromFile;
            }

            // Starting with an empty array makes the loop below a no-op if the lookup fails.
            var errorMessageWebApiError = new PFCErrorMessageWebAPIErrorMessage[0];

            try
            {
                // Takes the Message array of the first item whose Code matches exactly. First
                // throws when nothing matches, and the empty catch keeps the empty array, so an
                // unknown code reaches the fallback message below.
                errorMessageWebApiError = errorMessage.Items.Where(apiError => apiError.Code == code)
                        .Select(apiError => apiError.Message).First();
            }
            catch
            {
            }

            foreach (var err in errorMessageWebApiError)
            {
                // The current culture's two-letter language, lower-cased, is compared against the
                // start of each entry's culture, and the first match wins and stops the loop. For
                // example, with current language "ja" and entries "en" and "ja", the "ja" text is
                // returned.
                if (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLower().StartsWith(err.CultureInfo.ToLower()))
                {
                    message = err.Value;
                    break;
                }

                // An "en" entry is kept as a fallback while the loop goes on looking for a culture
                // match. With current language "fr" and entries "en" and "ja", the "en" text is
                // returned.
                if (err.CultureInfo.ToLower() == "en")
                {
                    message = err.Value;
                }
            }

            if (string.IsNullOrEmpty(message))
            {
                // Reached when the code is unknown or when no entry matches either the current
                // language or "en"; the code is placed into the generic unknown-error text.
                return string.Format(System.Globalization.CultureInfo.CurrentCulture , Resources.ExceptionWebApiUnknownError, code);
            }

            return message;
        }
    }
}

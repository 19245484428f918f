using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ZenvoNor.Provider.VM.Kvm.Libvirt
{
    /// <summary>
    /// Class to manage Interface by libvirt
    /// </summary>
    internal class LibvirtInterface : LibvirtWrapperBase
    {
        private VirInterfacePtr     iptr;
        private XElement            root;
        private string              name;
        private string              type;
        private string              mac;
        private int                 vlanTag;
        private string              vlanInterface;
        private string              connectedMac;
        private List<LibvirtInterface> bridge;

        /// <summary>
        /// Property Name 
        /// </summary>
        internal string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Property Type 
        /// </summary>
        internal string Type
        {
            get
            {
                return type;
            }
        }

        /// <summary>
        /// Property ConnectedMac 
        /// </summary>
        internal string ConnectedMac
        {
            get
            {
                return connectedMac;
            }
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="iptr"></param>
        internal LibvirtInterface(string name, VirInterfacePtr iptr)
        {
            this.name   = name;
            this.iptr   = iptr;

            Update();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="root"></param>
        internal LibvirtInterface(XElement root)
        {
            // An instance built from a nested element never goes through Update, so root and
            // connectedMac stay null and bridge is filled only for bond types.
            Parse(root);
        }

        /// <summary>
        /// update interface
        /// </summary>
        private void Update()
        {
            try
            {
                // XML information
                this.root = XElement.Parse(Convert(virInterfaceGetXMLDesc(iptr, VirInterfaceXMLFlags.VIR_INTERFACE_XML_INACTIVE)));
                Verbose.LogOption("\r\n{0}", this.root.ToString());

                // parse information
                Parse(this.root);

                // bridge is set to an empty list before being filled; for a bond type, Parse has
                // already filled it, and that list is replaced here.
                bridge = new List<LibvirtInterface>();
                if (null != this.root.Element("bridge"))
                {
                    // interface nest in bridge
                    IEnumerable<XElement> items = this.root.Element("bridge").Elements("interface");
                    foreach (XElement item in items)
                    {
                        bridge.Add(new LibvirtInterface(item));
                    }
                }

                // Connected mac address by libvirt
                this.connectedMac = ConvertWithoutFree(virInterfaceGetMACString(iptr));

            }
            finally
            {
                // Free
                Free(this.iptr);
            }
        }

        /// <summary>
        /// Parse xml
        /// </summary>
        /// <param name="root"></param>
        private void Parse(XElement root)
        {
            this.name   = ParseStringAttribute(root, "name");
            this.type   = ParseStringAttribute(root, "type");
            this.mac    = ParseStringAttribute(root.Element(XML_DOMAIN_MAC), "address");
            
            if (!string.IsNullOrEmpty(type))
            {
                if (type.Equals("vlan"))
                {
                    // A vlan interface must have a vlan element with an interface child, otherwise
                    // these lookups throw.
                    vlanTag       = ParseIntAttribute(root.Element("vlan"), XML_INTERFACE_ATTRIBUTE_TAG);
                    vlanInterface = ParseStringAttribute(root.Element("vlan").Element("interface"), "name");
                }
                else if (type.Equals("bond"))
                {
                    // interface nest in bond
                    IEnumerable<XElement> items = root.Element("bond").Elements("interface");
                    this.bridge = new List<LibvirtInterface>();
                    foreach (XElement item in items)
                    {
                        bridge.Add(new LibvirtInterface(item));
                    }
                }
            }
        }

        /// <summary>
        /// Get Vlan-tag 
        /// </summary>
        /// <returns></returns>
        internal int GetVlan()
        {
            // bridge is null on instances built from an XElement that are not bonds, and GetVlan
            // throws on those; 0 means no vlan member was found.
            LibvirtInterface item = bridge.FirstOrDefault(x => x.type.Equals("vlan"));
            if (null != item)
            {
                return item.vlanTag;
            }

            return 0;
        }

        /// <summary>
        /// Get Vlan Interface
        /// </summary>
        /// <returns></returns>
        internal string GetVlanInterface()
        {
            LibvirtInterface item = bridge.FirstOrDefault(x => x.type.Equals("vlan"));
            if (null != item)
            {
                return item.vlanInterface;
            }

            return null;
        }

        /// <summary>
        /// Get Bridge Interface
        /// </summary>
        /// <returns></returns>
        internal string GetBridgeInterface()
        {
            if (!IsBridge())
            {
                return null;
            }

            // ethernet
            LibvirtInterface item = bridge.FirstOrDefault(x => x.type.Equals(INTERFACETYPE_ETHERNET));
            if (null != item)
            {
                return item.Name;
            }

            return null;
        }

        /// <summary>
        /// Get Bond Name
        /// </summary>
        /// <returns></returns>
        internal string GetBondName()
        {
            // This returns an empty string rather than null when there is no bond member, unlike
            // the other getters.
            LibvirtInterface item = bridge.FirstOrDefault( x => x.type.Equals("bond"));
            if (null != item)
            {
                return item.Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// check mac address
        /// </summary>
        /// <param name="mac"> mac address</param>
        /// <returns></returns>
        internal bool MacEquals(string mac)
        {
            if (null == mac || null == this.ConnectedMac)
            {
                return false;
            }
            // The MAC comparison ignores case, so AA:BB matches aa:bb.
            return (0 == string.Compare(this.ConnectedMac, mac, true));
        }

        /// <summary>
        /// check mac address
        /// </summary>
        /// <param name="iface"></param>
        /// <returns></returns>
        internal bool MacEquals(LibvirtInterface iface)
        {
            return MacEquals(iface.ConnectedMac);
        }

        /// <summary>
        /// Check Ethernet by type
        /// </summary>
        /// <returns>true - Ethernet, false - Not</returns>
        internal bool IsEthernet()
        {
            // Type is null when the XML has no type attribute, and this check then throws.
            return Type.Equals(INTERFACETYPE_ETHERNET);
        }

        /// <summary>
        /// Check bridge by type
        /// </summary>
        /// <returns>true - bridge, false - Not</returns>
        internal bool IsBridge()
        {
            return Type.Equals("bridge");
        }

        /// <summary>
        /// check vlan bridge
        /// </summary>
        /// <returns></returns>
        internal bool IsVlanBridge()
        {
            if (Type.Equals("bridge"))
            {
                return bridge.Exists(x => x.Type.Equals("vlan"));
            }
            return false;
        }

        /// <summary>
        /// check bond bridge
        /// </summary>
        /// <returns></returns>
        internal bool IsBondBridge()
        {
            if (Type.Equals("bridge"))
            {
                return bridge.Exists(x => x.Type.Equals("bond"));
            }
            return false;
        }

        /// <summary>
        /// check vlan bridge nic
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        internal bool IsVlanOf(string name)
        {
            if (!IsVlanBridge())
            {
                return false;
            }

            // Indexing bridge[0] is safe here because IsVlanBridge has already found at least one
            // vlan member.
            if (null != bridge[0])
            {
                Logger.Debug.Log(bridge[0].vlanInterface);
            }

            return bridge.Exists(x => null != x.vlanInterface && x.vlanInterface.Equals(name));
        }

        /// <summary>
        /// Check whether connected or not by MAC address or interface name
        /// </summary>
        /// <param name="mac"> MAC Address </param>
        /// <param name="name">Nic Name on Host </param>
        /// <returns></returns>
        internal bool IsConnectedTo(string mac, string name)
        {
            // Check connected mac adress
            if (MacEquals(mac))
            {
                return true;
            }

            // Check connected interface
            if (null != root)
            {
                // This falls back to matching any nested interface name, which only works on
                // instances loaded through Update, since root is set only there.
                return root.Descendants("interface").Any(x => (string)x.Attribute("name") == name);
            }

            return false;
        }

        /// <summary>
        /// create bridge xml
        /// </summary>
        /// <param name="iptr"> pointer of interface</param>
        /// <param name="name"> name of new interface</param>
        /// <returns></returns>
        internal string CreateBridgeXml(VirInterfacePtr iptr, string name)
        {
            string ptrstring = Convert( virInterfaceGetXMLDesc(iptr, VirInterfaceXMLFlags.VIR_INTERFACE_XML_INACTIVE));
            XElement items = XElement.Parse(ptrstring);

            // Parse overwrites this instance's name, type and mac with those of iptr's interface,
            // so Name below is the ethernet device being enslaved.
            Parse(items);

            // bridge xml initialize
            XElement element = new XElement("interface", new XAttribute("type", "bridge"), new XAttribute("name", name), new XElement(XML_INTERFACE_START, new XAttribute("mode", XML_INTERFACE_ONBOOT)), new XElement("bridge", new XElement("interface", new XAttribute("type", INTERFACETYPE_ETHERNET), new XAttribute("name", Name))));
            
            IEnumerable<XElement> protocols = items.Descendants(XML_INTERFACE_PROTOCOL);
            // Protocol elements, such as IP configuration, move from the ethernet interface to the
            // new bridge so the host keeps its addressing.
            if (null != protocols && 0 != protocols.Count())
            {
                element.Add(protocols);
            }

            return element.ToString();
        }

        /// <summary>
        /// create bridge vlan xml
        /// </summary>
        /// <param name="bvname"> name of new bridge vlan nic</param>
        /// <param name="tag"> id of vlan</param>
        /// <returns></returns>
        internal string CreateBridgeVlanXml(string bvname, int tag)
        {
            // The new vlan must be built on exactly one named member of this bridge; otherwise an
            // exception is thrown.
            if (1 != bridge.Count || string.IsNullOrEmpty(bridge[0].Name))
            {
                throw new LibvirtOperationException(string.Format(Resources.MSG_NOT_SUPPORT_VLAN, name));
            }

            // bridge vlan xml initialize
            // <interface type="bridge" name="br007.605">
            //  <start mode="onboot"/>
            //  <bridge>
            //      <interface type="vlan" name="em1.605">
            //          <vlan id="605">
            //              <interface name="em1"/>
            //          </vlan>
            //      </interface>
            //  </bridge>
            // </interface>

            XElement element = new XElement("interface", 
                new XAttribute("type", "bridge"), 
                new XAttribute("name", bvname), 
                new XElement(XML_INTERFACE_START, 
                    new XAttribute("mode", XML_INTERFACE_ONBOOT)), 
                    new XElement("bridge", 
                        new XElement("interface", 
                            new XAttribute("type", "vlan"), 
                            new XAttribute("name", string.Format("{0}.{1}", bridge[0].Name, tag)),
                                new XElement("vlan", 
                                    new XAttribute(XML_INTERFACE_ATTRIBUTE_TAG, tag.ToString()), 
                                        new XElement("interface", 
                                            new XAttribute("name", bridge[0].Name))))));
            return element.ToString();
        }

        /// <summary>
        /// create bridge vlan xml from bridge
        /// </summary>
        /// <param name="iptr">bridge vlan pointer</param>
        /// <param name="tag">id of vlan</param>
        /// <returns></returns>
        internal string CreateBridgeVlanXml(VirInterfacePtr iptr, int tag)
        {
            string retString = Convert( virInterfaceGetXMLDesc(iptr, VirInterfaceXMLFlags.VIR_INTERFACE_XML_INACTIVE));
            XElement element = XElement.Parse(retString);
            
            // bridge vlan xml initialize
            // <interface type="bridge" name="br007.605">
            //  <start mode="onboot"/>
            //  <bridge>
            //      <interface type="vlan" name="em1.605">
            //          <vlan id="605">
            //              <interface name="em1"/>
            //          </vlan>
            //      </interface>
            //  </bridge>
            // </interface>
            Parse(element);

            // interface nest in bridge of the template
            bridge = new List<LibvirtInterface>();
            if (null != element.Element("bridge"))
            {
                foreach (XElement item in element.Element("bridge").Elements("interface"))
                {
                    bridge.Add(new LibvirtInterface(item));
                }
            }

            // The template bridge must hold exactly one vlan member with a parent and a non-zero
            // tag, otherwise an exception is thrown.
            if (1 != bridge.Count || string.IsNullOrEmpty(bridge[0].vlanInterface) || 0 == bridge[0].vlanTag)
            {
                throw new LibvirtOperationException(string.Format(Resources.MSG_NOT_SUPPORT_VLAN, name));
            }

            // bridge/interface/name
            element.Element("bridge").Element("interface").SetAttributeValue("name", string.Format("{0}.{1}", bridge[0].vlanInterface, tag));

            // bridge/interface/vlan/@id
            element.Descendants("vlan").ElementAt(0).SetAttributeValue(XML_INTERFACE_ATTRIBUTE_TAG, tag);

            return element.ToString();
        }

        /// <summary>
        /// create bridge bond xml
        /// </summary>
        /// <param name="bridgeName"> bridge name for bond</param>
        /// <param name="bondName"> bond name</param>
        /// <param name="ilist"> list of LibvirtInterface</param>
        /// <returns></returns>
        internal static string CreateBridgeBondXml(string bridgeName, string bondName, List<LibvirtInterface> ilist)
        {
            // bridge bond xml initialize
            // <interface type="bridge" name="br007.196">
            //   <start mode="onboot"/>
            //   <bridge>
            //    <interface type="bond" name="bond0">
            //       <bond mode="active-backup">
            //          <interface type="ethernet" name="em1" />
            //          <interface type="ethernet" name="em2" />
            //       </bond>
            //    </interface>
            //   </bridge>
            //  </interface>
            XElement element = new XElement("interface", new XAttribute("type", "bridge"), new XAttribute("name", bridgeName), new XElement(XML_INTERFACE_START, new XAttribute("mode", XML_INTERFACE_ONBOOT)), new XElement("bridge", new XElement("interface", new XAttribute("type", "bond"), new XAttribute("name", bondName), new XElement("bond", new XAttribute("mode", INTERFACE_BOND_ACTIVE_BACKUP)))));

            // /interface/bridge/interface/bond
            XElement bond = element.Descendants("bond").ElementAt(0);

            // /interface/bridge/interface/bond/interface[@type=ethernet&@name=eth]
            foreach (LibvirtInterface li in ilist)
            {
                // Each listed interface is added as an ethernet slave in list order; an empty list
                // gives a bond with no slaves.
                bond.Add(new XElement("interface", new XAttribute("type", INTERFACETYPE_ETHERNET), new XAttribute("name", li.name)));
            }

            return element.ToString();
        }
    }
}

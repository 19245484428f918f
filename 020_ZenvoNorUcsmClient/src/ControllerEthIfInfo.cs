/*
 * Maps the two IPv4 address elements a management controller can carry, static and pooled, to
 * string properties through XmlSerializer. The pooled class inherits every static attribute and
 * adds name. Both ToString overrides return only Addr, so a null address prints as an empty
 * string.
 */
using System.Xml.Serialization;

namespace ZenvoNor.UcsmClient
{
    [XmlRoot("vnicIpV4StaticAddr")]
    public class ControllerEthStaticIfInfo
    {
        [XmlAttribute("addr")]
        public string Addr { get; set; }
        [XmlAttribute("defGw")]
        public string DefGw { get; set; }
        [XmlAttribute("dn")]
        public string Dn { get; set; }
        [XmlAttribute("subnet")]
        public string Subnet { get; set; }

        //expected mgmtController|vnicIpV4StaticAddr|addr
        public override string ToString()
        {
            return string.Format("{0}", Addr);
        }
    }

    [XmlRoot("vnicIpV4PooledAddr")]
    public class ControllerEthIfInfo : ControllerEthStaticIfInfo
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        //expected mgmtController|vnicIpV4PooledAddr|addr
        public override string ToString()
        {
            return string.Format("{0}", Addr);
        }
    }
}

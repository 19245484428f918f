/*
 * Models one vnicEther element: attributes are kept as raw strings, its interface children sit in
 * a list, and ToString reduces the vNIC to its Dn and address. ServiceProfileInfo holds a list of
 * these in its VnicEhter field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace ZenvoNor.UcsmClient
{
    /// <summary>
    /// Used as the element name only when this type is the serialization root; on read, a root with
    /// another name is rejected.
    /// </summary>
    [XmlRoot("vnicEther")]
    public class VnicEtherInfo
    {
        /// <summary>
        /// This field has no XML attribute, so XmlSerializer writes and reads the list as a child
        /// element named VnicEtherIf. It starts empty rather than null.
        /// </summary>
        public List<VnicEtherIf> VnicEtherIf = new List<VnicEtherIf>();

        /// <summary>
        /// Each property maps one attribute of the element by the exact name in its XmlAttribute.
        /// Numeric-looking values such as mtu or order stay strings, so any arithmetic on them
        /// needs explicit parsing.
        /// </summary>
        [XmlAttribute("adaptorProfileName")]
        public string AdaptorProfileName { get; set; }

        [XmlAttribute("addr")]
        public string Addr { get; set; }

        [XmlAttribute("adminVcon")]
        public string AdminVcon { get; set; }

        [XmlAttribute("bootDev")]
        public string BootDev { get; set; }

        [XmlAttribute("configState")]
        public string ConfigState { get; set; }

        [XmlAttribute("dn")]
        public string Dn { get; set; }

        [XmlAttribute("fltAggr")]
        public string FltAggr { get; set; }

        [XmlAttribute("identPoolName")]
        public string IdentPoolName { get; set; }

        [XmlAttribute("instType")]
        public string InstType { get; set; }

        [XmlAttribute("mtu")]
        public string Mtu { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("nwCtrlPolicyName")]
        public string NwCtrlPolicyName { get; set; }

        [XmlAttribute("nwTemplName")]
        public string NwTemplName { get; set; }

        [XmlAttribute("operAdaptorProfileName")]
        public string OperAdaptorProfileName { get; set; }

        [XmlAttribute("operIdentPoolName")]
        public string OperIdentPoolName { get; set; }

        [XmlAttribute("operNwCtrlPolicyName")]
        public string OperNwCtrlPolicyName { get; set; }

        [XmlAttribute("operNwTemplName")]
        public string OperNwTemplName { get; set; }

        [XmlAttribute("operOrder")]
        public string OperOrder { get; set; }

        [XmlAttribute("operQosPolicyName")]
        public string OperQosPolicyName { get; set; }

        [XmlAttribute("operSpeed")]
        public string OperSpeed { get; set; }

        [XmlAttribute("operStatsPolicyName")]
        public string OperStatsPolicyName { get; set; }

        [XmlAttribute("operVcon")]
        public string OperVcon { get; set; }

        [XmlAttribute("order")]
        public string Order { get; set; }

        [XmlAttribute("owner")]
        public string Owner { get; set; }

        [XmlAttribute("pinToGroupName")]
        public string PinToGroupName { get; set; }

        [XmlAttribute("qosPolicyName")]
        public string QosPolicyName { get; set; }

        [XmlAttribute("statsPolicyName")]
        public string StatsPolicyName { get; set; }

        [XmlAttribute("switchId")]
        public string SwitchId { get; set; }

        [XmlAttribute("type")]
        public string Type { get; set; }

        /// <summary>
        /// Returns a single Dn,MAC,Addr record with no newline, unlike VnicFcInfo.ToString, which
        /// ends each record with one. For example, Dn "d" and Addr "m" give "d,MAC,m".
        /// </summary>
        public override string ToString()
        {
            StringBuilder strBuilder = new StringBuilder();
            string strInfo0 = string.Format("{0},{1},{2}", Dn, "MAC", Addr);
            strBuilder.Append(strInfo0);

            return strBuilder.ToString();

        }
    }
}

/*
 * Models one vnicFc element, keeping each attribute as a raw string and its interface children in
 * a list. ToString turns the node and port addresses into two labelled, comma-separated lines, in
 * the same Dn,label,value shape the vnicEther class uses for its MAC.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;


namespace ZenvoNor.UcsmClient
{
    /// <summary>
    /// XmlRoot names the element only when this type is the top-level object being serialized; as
    /// an item inside ServiceProfileInfo.VnicFc, the element name is not taken from here.
    /// </summary>
    [XmlRoot("vnicFc")]
    public class VnicFcInfo
    {
        /// <summary>
        /// This public field has no XML attribute, so XmlSerializer maps it to a child element
        /// named VnicFcIf. It is initialized empty, so a fresh instance never needs a null check
        /// before use.
        /// </summary>
        public List<VnicFcIf> VnicFcIf = new List<VnicFcIf>();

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

        [XmlAttribute("maxDataFieldSize")]
        public string MaxDataFieldSize { get; set; }

        /// <summary>
        /// Unlike its siblings this property is lower-case, so code reading the vNIC name must use
        /// name, not Name.
        /// </summary>
        [XmlAttribute("name")]
        public string name { get; set; }

        [XmlAttribute("nodeAddr")]
        public string NodeAddr { get; set; }

        [XmlAttribute("nwTemplName")]
        public string NwTemplName { get; set; }

        [XmlAttribute("operAdaptorProfileName")]
        public string OperAdaptorProfileName { get; set; }

        [XmlAttribute("operIdentPoolName")]
        public string OperIdentPoolName { get; set; }
        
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

        [XmlAttribute("persBind")]
        public string PersBind { get; set; }

        [XmlAttribute("persBindClear")]
        public string PersBindClear { get; set; }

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
        /// Emits two lines per vNIC, both led by Dn and each ended by a newline: one labelled WWNN
        /// carrying NodeAddr, one labelled WWPN carrying Addr. For example, Dn "d", NodeAddr "n"
        /// and Addr "p" yield "d,WWNN,n" then "d,WWPN,p".
        /// </summary>
        public override string ToString()
        {
            StringBuilder strBuilder = new StringBuilder();
            string strInfo0 = string.Format("{0},{1},{2}", Dn, "WWNN", NodeAddr);

            string strInfo1 = string.Format("{0},{1},{2}", Dn, "WWPN", Addr);

            strBuilder.AppendLine(strInfo0);
            strBuilder.AppendLine(strInfo1);

            return strBuilder.ToString();
        }

    }
}

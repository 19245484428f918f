/*
 * Maps one mgmtController XML element onto string properties through XmlSerializer and keeps its
 * IPv4 address records in ContIP. ToString prints those addresses by asking each record for its
 * own text. ComputeBladeInfo holds a list of these controllers for its blade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace ZenvoNor.UcsmClient
{
    [XmlRoot("mgmtController")]
    public class ControllerInfo
    {
        [XmlAttribute("dn")]
        public string Dn { get; set; }
        [XmlAttribute("fsmDescr")]
        public string FsmDescr { get; set; }
        [XmlAttribute("fsmFlags")]
        public string FsmFlags { get; set; }
        [XmlAttribute("fsmPrev")]
        public string FsmPrev { get; set; }
        [XmlAttribute("fsmProgr")]
        public string FsmProgr { get; set; }
        [XmlAttribute("fsmRmtInvErrCode")]
        public string FsmRmtInvErrCode { get; set; }
        [XmlAttribute("fsmRmtInvErrDescr")]
        public string FsmRmtInvErrDescr { get; set; }
        [XmlAttribute("fsmRmtInvRslt")]
        public string FsmRmtInvRslt { get; set; }
        [XmlAttribute("fsmStageDescr")]
        public string FsmStageDescr { get; set; }
        [XmlAttribute("fsmStamp")]
        public string FsmStamp { get; set; }
        [XmlAttribute("fsmStatus")]
        public string FsmStatus { get; set; }
        [XmlAttribute("fsmTry")]
        public string fsmTry { get; set; }
        [XmlAttribute("guid")]
        public string Guid { get; set; }
        [XmlAttribute("model")]
        public string Model { get; set; }
        [XmlAttribute("revision")]
        public string Revision { get; set; }
        [XmlAttribute("serial")]
        public string Serial { get; set; }
        [XmlAttribute("subject")]
        public string Subject { get; set; }
        [XmlAttribute("vendor")]
        public string Vendor { get; set; }
        /// <summary>
        /// ContIP is typed to the pooled-address class, and each entry's ToString returns just its
        /// Addr. The list starts empty, so a controller with no recorded addresses prints as an
        /// empty string.
        /// </summary>
        public List<ControllerEthIfInfo> ContIP = new List<ControllerEthIfInfo>();

        /// <summary>
        /// displays the controller's IP addresses from UCS:
        /// mgmtController|vnicIpV4StaticAddr|addr
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Addresses are appended in list order with no separator or newline, so two entries
            // run together into one unbroken string; a null Addr adds nothing.
            foreach(ControllerEthIfInfo contIf in ContIP)
            {
                sb.Append(contIf.ToString());
            }
            return sb.ToString();
        }
    }
}

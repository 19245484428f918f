/*
 * Holds one adaptorExtEthIf XML element as a flat object: XmlSerializer copies each listed
 * attribute into the string property bound to it, and any attribute absent from the element leaves
 * its property null. No value is parsed or checked, so IDs, states and the MAC stay as the raw
 * text from the XML. The only behaviour is ToString, which builds a short label from three of
 * those strings.
 */
using System;
using System.Xml.Serialization;

namespace ZenvoNor.UcsmClient
{
    /// <summary>
    /// This root name is used when the type is serialized or deserialized on its own; XML names are
    /// matched case-sensitively, so the element must be spelled exactly as here.
    /// </summary>
    [XmlRoot("adaptorExtEthIf")]
    public class AdaptorExtEthIfInfo
    {
        [XmlAttribute("adapterId")]
        public string AdapterId { get; set; }
        [XmlAttribute("adminState")]
        public string AdminState { get; set; }
        [XmlAttribute("chassisId")]
        public string ChassisId { get; set; }
        [XmlAttribute("dn")]
        public string Dn { get; set; }
        [XmlAttribute("epDn")]
        public string EpDn { get; set; }
        [XmlAttribute("fsmDescr")]
        public string FsmDescr { get; set; }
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
        public string FsmTry { get; set; }
        /// <summary>
        /// Id is combined with AdapterId in ToString. Both are kept as text, so any leading zeros
        /// or other formatting survive unchanged.
        /// </summary>
        [XmlAttribute("id")]
        public string Id { get; set; }
        [XmlAttribute("ifRole")]
        public string IfRole { get; set; }
        [XmlAttribute("ifType")]
        public string IfType { get; set; }
        [XmlAttribute("linkState")]
        public string LinkState { get; set; }
        [XmlAttribute("locale")]
        public string Locale { get; set; }
        [XmlAttribute("mac")]
        public string Mac { get; set; }
        [XmlAttribute("name")]
        public string Name { get; set; }
        [XmlAttribute("operState")]
        public string OperState { get; set; }
        [XmlAttribute("operStateDesc")]
        public string OperStateDesc { get; set; }
        [XmlAttribute("peerDn")]
        public string PeerDn { get; set; }
        [XmlAttribute("peerPortId")]
        public string PeerPortId { get; set; }
        [XmlAttribute("peerSlotId")]
        public string PeerSlotId { get; set; }
        [XmlAttribute("physEpDn")]
        public string PhysEpDn { get; set; }
        [XmlAttribute("portId")]
        public string PortId { get; set; }
        [XmlAttribute("purpose")]
        public string Purpose { get; set; }
        [XmlAttribute("side")]
        public string Side { get; set; }
        [XmlAttribute("slotId")]
        public string SlotId { get; set; }
        [XmlAttribute("switchId")]
        public string SwitchId { get; set; }
        [XmlAttribute("transport")]
        public string Transport { get; set; }
        [XmlAttribute("type")]
        public string Type { get; set; }

        public override string ToString()
        {
            // Builds a single-line label with no trailing newline by placing AdapterId, Id and Mac
            // into the pattern. Adapter "1" and interface "2" give "ExtMac1-2:" followed by the
            // MAC text. A null value formats as an empty string, so a missing id yields
            // "ExtMac1-:" and so on.
            return String.Format("ExtMac{0}-{1}:{2}", AdapterId, Id, Mac);
        }
    }
}

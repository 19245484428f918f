/*
 * Maps one adaptorHostEthIf XML element onto string properties through XmlSerializer attribute
 * bindings; absent attributes stay null and nothing is parsed. Alongside the attributes it carries
 * a VnicEtherIf list that starts empty and is not filled from attributes. ToString turns the
 * record into one comma-separated row that sets the interface's original MAC beside its current
 * one. AdaptorUnitInfo concatenates these rows for each of its host Ethernet interfaces.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace ZenvoNor.UcsmClient
{
    [XmlRoot("adaptorHostEthIf")]
    public class AdaptorHostEthIfInfo
    {
        [XmlAttribute("adminState")]
        public string AdminState { get; set; }
        [XmlAttribute("bootDev")]
        public string BootDev { get; set; }
        [XmlAttribute("chassisId")]
        public string ChassisId { get; set; }
        [XmlAttribute("dn")]
        public string Dn { get; set; }
        [XmlAttribute("epDn")]
        public string EpDn { get; set; }
        [XmlAttribute("fltAggr")]
        public string FltAggr { get; set; }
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
        [XmlAttribute("id")]
        public string Id { get; set; }
        [XmlAttribute("ifRole")]
        public string IfRole { get; set; }
        [XmlAttribute("ifType")]
        public string IfType { get; set; }
        [XmlAttribute("lc")]
        public string Lc { get; set; }
        [XmlAttribute("linkState")]
        public string LinkState { get; set; }
        [XmlAttribute("locale")]
        public string Locale { get; set; }
        /// <summary>
        /// Mac is the current address and is printed last in ToString. OriginalMac is printed just
        /// before it, so the two can be compared on the same row.
        /// </summary>
        [XmlAttribute("mac")]
        public string Mac { get; set; }
        [XmlAttribute("model")]
        public string Model { get; set; }
        [XmlAttribute("mtu")]
        public string Mtu { get; set; }
        [XmlAttribute("name")]
        public string Name { get; set; }
        [XmlAttribute("operState")]
        public string OperState { get; set; }
        [XmlAttribute("operability")]
        public string Operability { get; set; }
        [XmlAttribute("order")]
        public string Order { get; set; }
        [XmlAttribute("originalMac")]
        public string OriginalMac { get; set; }
        [XmlAttribute("pciAddr")]
        public string PciAddr { get; set; }
        [XmlAttribute("peerDn")]
        public string PeerDn { get; set; }
        [XmlAttribute("peerPortId")]
        public string PeerPortId { get; set; }
        [XmlAttribute("peerSlotId")]
        public string PeerSlotId { get; set; }
        [XmlAttribute("perf")]
        public string Perf { get; set; }
        [XmlAttribute("portId")]
        public string PortId { get; set; }
        [XmlAttribute("power")]
        public string Power { get; set; }
        [XmlAttribute("presence")]
        public string Presence { get; set; }
        [XmlAttribute("purpose")]
        public string Purpose { get; set; }
        [XmlAttribute("revision")]
        public string Revision { get; set; }
        [XmlAttribute("serial")]
        public string Serial { get; set; }
        [XmlAttribute("side")]
        public string Side { get; set; }
        [XmlAttribute("slotId")]
        public string SlotId { get; set; }
        [XmlAttribute("switchId")]
        public string SwitchId { get; set; }
        [XmlAttribute("thermal")]
        public string Thermal { get; set; }
        [XmlAttribute("transport")]
        public string Transport { get; set; }
        [XmlAttribute("type")]
        public string Type { get; set; }
        [XmlAttribute("vendor")]
        public string Vendor { get; set; }
        [XmlAttribute("vnicDn")]
        public string VnicDn { get; set; }
        [XmlAttribute("voltage")]
        public string Voltage { get; set; }
        /// <summary>
        /// This is a public field rather than a property and is created empty at construction, so
        /// callers can add to it without a null check. It has no XmlAttribute, so the serializer
        /// handles it as element content rather than as an attribute. ToString never reads it, so
        /// its entries do not appear in the text output.
        /// </summary>
        public List<VnicEtherIf> VnicEtherIf = new List<VnicEtherIf>();

        /// <summary>
        /// Produces one row in the form "Dn,MAC,OriginalMac,Mac" ending in Environment.NewLine. The
        /// literal "MAC" tags the row kind, so it can sit among the WWNN and WWPN rows from
        /// AdaptorHostFcIFInfo in the same four-column shape.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // When both addresses are equal, the last two columns match. A null attribute gives an
            // empty column, so an element with neither MAC present prints as its dn followed by
            // ",MAC,,".
            string line = string.Format("{0},{1},{2},{3}", Dn, "MAC", OriginalMac, Mac);
            // The trailing newline lets AdaptorUnitInfo join rows with plain Append and still get
            // one row per line.
            sb.AppendLine(line);
            return sb.ToString();
        }
    }
}

/*
 * Maps one adaptorHostFcIf XML element onto string properties through XmlSerializer attribute
 * bindings; every value stays as raw text and a missing attribute leaves its property null. The
 * class adds a VnicFcIf list that starts empty. ToString emits two comma-separated rows per
 * interface, one for the node WWN pair and one for the port WWN pair, each giving the original
 * value before the current one. The rows use the same four-column shape as AdaptorHostEthIfInfo's
 * MAC rows, so AdaptorUnitInfo can concatenate both kinds into one listing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace ZenvoNor.UcsmClient
{
    [XmlRoot("adaptorHostFcIf")]
    public class AdaptorHostFcIFInfo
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
        [XmlAttribute("maxDataFieldSize")]
        public string MaxDataFieldSize { get; set; }
        [XmlAttribute("model")]
        public string Model { get; set; }
        [XmlAttribute("name")]
        public string Name { get; set; }
        /// <summary>
        /// NodeWwn, together with OriginalNodeWwn, feeds the WWNN row of ToString. Wwn and
        /// OriginalWwn feed the WWPN row.
        /// </summary>
        [XmlAttribute("nodeWwn")]
        public string NodeWwn { get; set; }
        [XmlAttribute("operState")]
        public string OperState { get; set; }
        [XmlAttribute("operability")]
        public string Operability { get; set; }
        [XmlAttribute("order")]
        public string Order { get; set; }
        [XmlAttribute("originalNodeWwn")]
        public string OriginalNodeWwn { get; set; }
        [XmlAttribute("originalWwn")]
        public string OriginalWwn { get; set; }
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
        [XmlAttribute("persBind")]
        public string PersBind { get; set; }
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
        [XmlAttribute("wwn")]
        public string Wwn { get; set; }
        /// <summary>
        /// This list is initialized empty at construction, so it is never null unless reassigned.
        /// ToString does not include it, so entries added here never show in the text output.
        /// </summary>
        public List<VnicFcIf> VnicFcIf = new List<VnicFcIf>();

        public override string ToString()
        {
            // Always writes exactly two lines, WWNN first and then WWPN, each ending in
            // Environment.NewLine, even when every WWN attribute was absent.
            StringBuilder sb = new StringBuilder();
            // For example, dn "x" with originalNodeWwn "A" and nodeWwn "B" gives "x,WWNN,A,B". A
            // null value becomes an empty column, so a record with no WWN attributes still yields
            // "x,WWNN,," and "x,WWPN,,".
            string nodeWwnLine = string.Format("{0},{1},{2},{3}", Dn, "WWNN", OriginalNodeWwn, NodeWwn);
            string wwnLine = string.Format("{0},{1},{2},{3}", Dn, "WWPN", OriginalWwn, Wwn);
            sb.AppendLine(nodeWwnLine);
            sb.AppendLine(wwnLine);
            return sb.ToString();
        }
    }
}

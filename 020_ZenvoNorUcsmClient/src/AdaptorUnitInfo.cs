/*
 * Represents one adaptorUnit XML element: its attributes land in string properties through
 * XmlSerializer, and three public lists hold the interface records that belong to it, for host
 * Ethernet, external Ethernet and host Fibre Channel. The lists start empty, and nothing in this
 * class fills them. ToString walks the host Ethernet list and then the host Fibre Channel list,
 * joining the rows each record renders into one block of lines.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace ZenvoNor.UcsmClient
{
    [XmlRoot("adaptorUnit")]
    public class AdaptorUnitInfo
    {
        [XmlAttribute("bladeId")]
        public string BladeId { get; set; }
        [XmlAttribute("chassisId")]
        public string ChassisId { get; set; }
        [XmlAttribute("connPath")]
        public string ConnPath { get; set; }
        [XmlAttribute("connStatus")]
        public string ConnStatus { get; set; }
        [XmlAttribute("dn")]
        public string Dn { get; set; }
        [XmlAttribute("fltAggr")]
        public string FltAggr { get; set; }
        [XmlAttribute("id")]
        public string Id { get; set; }
        [XmlAttribute("managingInst")]
        public string ManagingInst { get; set; }
        [XmlAttribute("model")]
        public string Model { get; set; }
        [XmlAttribute("operState")]
        public string OperState { get; set; }
        [XmlAttribute("operability")]
        public string Operability { get; set; }
        [XmlAttribute("perf")]
        public string Perf { get; set; }
        [XmlAttribute("power")]
        public string Power { get; set; }
        [XmlAttribute("presence")]
        public string Presence { get; set; }
        [XmlAttribute("reachability")]
        public string Reachability { get; set; }
        [XmlAttribute("revision")]
        public string Revision { get; set; }
        [XmlAttribute("serial")]
        public string Serial { get; set; }
        [XmlAttribute("thermal")]
        public string Thermal { get; set; }
        [XmlAttribute("vendor")]
        public string Vendor { get; set; }
        [XmlAttribute("voltage")]
        public string Voltage { get; set; }
        /// <summary>
        /// Each list is created empty at construction, so ToString can loop over them without null
        /// checks. An adaptor with no interfaces prints as an empty string.
        /// </summary>
        public List<AdaptorHostEthIfInfo> HostEthInfo = new List<AdaptorHostEthIfInfo>();
        /// <summary>
        /// ExtEthInfo is stored but is not read by ToString, so external interfaces never appear in
        /// this class's text output.
        /// </summary>
        public List<AdaptorExtEthIfInfo> ExtEthInfo = new List<AdaptorExtEthIfInfo>();
        public List<AdaptorHostFcIFInfo> HostFcInfo = new List<AdaptorHostFcIFInfo>();

        
        /// <summary>
        /// displays information about MAC an WWN addresses for:
        /// computeBlade|adaptorUnit|adaptorHostEthIf|INIT_SYSTEM|originalMac + VNIC|mac(1)
        /// computeBlade|adaptorUnit|adaptorHostFcIf|INIT_SYSTEM|originalNodeWwn+VHBA|nodeWwn
        /// computeBlade|adaptorUnit|adaptorHostFcIf|INIT_SYSTEM|originalWwn+VHBA|wwn
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Ethernet rows come first, in list order. Each child string already ends in a
            // newline, so Append keeps one row per line.
            foreach(AdaptorHostEthIfInfo adaptorHostEth in HostEthInfo)
            {
                sb.Append(adaptorHostEth.ToString());
            }

            // Fibre Channel rows follow, two per interface (WWNN then WWPN), so they always come
            // after every MAC row of the same adaptor.
            foreach(AdaptorHostFcIFInfo adaptorHostFc in HostFcInfo)
            {
                sb.Append(adaptorHostFc.ToString());
            }

            return sb.ToString();
        }
    }
}

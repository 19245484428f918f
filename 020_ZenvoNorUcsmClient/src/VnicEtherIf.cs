/*
 * Models one vnicEtherIf element as raw attribute strings and prints four of them as a
 * comma-separated record.
 */
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace ZenvoNor.UcsmClient
{
    [XmlRoot("vnicEtherIf")]
    public class VnicEtherIf
    {
        [XmlAttribute("addr")]
        public string addr { get; set; }

        [XmlAttribute("defaultNet")]
        public string defaultNet { get; set; }

        [XmlAttribute("dn")]
        public string dn { get; set; }

        [XmlAttribute("name")]
        public string name { get; set; }

        [XmlAttribute("operState")]
        public string operState { get; set; }

        [XmlAttribute("owner")]
        public string owner { get; set; }

        [XmlAttribute("switchId")]
        public string switchId { get; set; }

        [XmlAttribute("type")]
        public string type { get; set; }

        [XmlAttribute("vnet")]
        public string vnet { get; set; }

        /// <summary>
        /// Joins name, switchId, vnet and defaultNet in that order with no trailing newline, so
        /// callers must add separators. For example, "eth", "A", "10" and "yes" give
        /// "eth,A,10,yes"; null fields become empty.
        /// </summary>
        public override string ToString()
        {
            StringBuilder strBuilder = new StringBuilder();
            string strInfo0 = string.Format("{0},{1},{2},{3}", name, switchId, vnet, defaultNet);
            strBuilder.Append(strInfo0);

            return strBuilder.ToString();
        }
    }
}

/*
 * Models one vnicFcIf element as raw attribute strings, with a short comma-separated summary.
 */
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace ZenvoNor.UcsmClient
{
    [XmlRoot("vnicFcIf")]
    public class VnicFcIf
    {
        [XmlAttribute("dn")]
        public string dn { get; set; }

        [XmlAttribute("initiator")]
        public string initiator { get; set; }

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

        public override string ToString()
        {
            StringBuilder strBuilder = new StringBuilder();
            // Writes switchId then name, comma-separated and with no newline. For example,
            // switchId "A" and name "fc0" give "A,fc0"; a null value becomes empty text.
            string strInfo0 = string.Format("{0},{1}", switchId, name, vnet,"yes");
            strBuilder.Append(strInfo0);

            return strBuilder.ToString();
        }
    }
}

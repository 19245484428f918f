/*
 * Declares four string properties, each tagged with an XML attribute name; implementers hold the
 * values.
 */
using System.Xml.Serialization;

namespace ZenvoNor.UcsmClient
{
    public interface Ilsboot
    {
        [XmlAttribute("access")]
        string access { get; set; }

        [XmlAttribute("dn")]
        string dn { get; set; }

        [XmlAttribute("order")]
        string order { get; set; }

        [XmlAttribute("type")]
        string type { get; set; }
    }
}

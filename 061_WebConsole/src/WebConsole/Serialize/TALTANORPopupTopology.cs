/*
 * Carries the contents of a topology popup as TALTANORDataType objects: a name, an image, a status
 * image, a status text and a status reason, plus rows of name/value pairs. Every property is
 * marked SerializeAttribute(true) for the program's serializer.
 */
using System.Web;

namespace WebConsole.Serialize
{
    public class TALTANORPopupTopology : TALTANORDataType
    {
        [SerializeAttribute(true)]
        public string Name { get; set; }
        [SerializeAttribute(true)]
        public string Image { get; set; }
        [SerializeAttribute(true)]
        public string StatusImage { get; set; }
        [SerializeAttribute(true)]
        public string StatusText { get; set; }
        [SerializeAttribute(true)]
        public string StatusReason { get; set; }
        [SerializeAttribute(true)]
        public TALTANORPopupTopologyData[] Datas { get; set; }

        /// <summary>
        /// Datas is not set here and stays null until a caller assigns the row array.
        /// </summary>
        public TALTANORPopupTopology(string name, string image, string statusImage,
            string statusText, string statusReason)
        {
            this.Name = name;
            this.Image = image;
            this.StatusImage = statusImage;
            this.StatusText = statusText;
            this.StatusReason = statusReason;
        }
    }

    public class TALTANORPopupTopologyData : TALTANORDataType
    {
        [SerializeAttribute(true)]
        public string Name { get; set; }
        [SerializeAttribute(true)]
        public string Value { get; set; }

        /// <summary>
        /// Each instance holds one name/value pair. Both strings are stored as given, including
        /// null.
        /// </summary>
        public TALTANORPopupTopologyData(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }
    }
}

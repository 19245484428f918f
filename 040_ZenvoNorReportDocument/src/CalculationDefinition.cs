/*
 * Holds a calculation element read by XmlSerializer: the raw type text and target column name,
 * plus an internal typed view of that text.
 */
using System;
using System.Xml.Serialization;

namespace ZenvoNor.ReportDocument
{
    public class CalculationDefinition : DefinitionBase, ITargetColumn
    {
        private CalculationType calculationType;
        private Boolean parsedCalculationType = false;

        [XmlAttribute(@"type")]
        public String Type { get; set; }

        [XmlAttribute(@"targetColumn")]
        public String TargetColumn { get; set; }

        [XmlIgnore]
        internal CalculationType CalculationType
        {
            get
            {
                if (parsedCalculationType)
                    return calculationType;

                // Case is ignored; empty or unrecognised text leaves the enum's default value, and
                // whatever comes out is cached, so later changes to Type are not seen.
                if (!String.IsNullOrEmpty(Type))
                    Enum.TryParse<CalculationType>(Type, true, out calculationType);

                parsedCalculationType = true;

                return calculationType;
            }
        }
    }
}

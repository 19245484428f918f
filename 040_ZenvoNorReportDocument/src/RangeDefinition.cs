/*
 * Describes one numeric range from XML and builds its display label lazily, caching it after the
 * first read.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace ZenvoNor.ReportDocument
{
    public class RangeDefinition : DefinitionBase
    {
        private String label = null;

        [XmlAttribute(@"from")]
        public Double From { get; set; }

        [XmlAttribute(@"to")]
        public Double To { get; set; }

        [XmlAttribute(@"width")]
        public Double Width { get; set; }

        [XmlText]
        public String LabelFormat { get; set; }

        [XmlIgnore]
        public String Label
        {
            get
            {
                if (label == null)
                    label = MakeLabel();

                return label;
            }
        }

        private String MakeLabel()
        {
            // With no positive width and To below From, such as from=100 with to left at 0, the
            // range is treated as open-ended and To itself is set to Double.MaxValue.
            if (Width <= 0.0 && To < From)
                To = Double.MaxValue;

            try
            {
                if (!String.IsNullOrEmpty(LabelFormat))
                    return String.Format(LabelFormat, From, To);
            }
            catch (FormatException)
            {
            }

            // Reached when LabelFormat is empty or not valid; from=10, to=20 gives "10-20", while
            // an open range from 100 gives "100-".
            if (To != Double.MaxValue)
            {
                return String.Format(@"{0}-{1}", From, To);
            }
            else
            {
                return String.Format(@"{0}-", From);
            }
        }

        
    }
}

/*
 * Maps one column element of a table: its key attribute, several perf-prefixed attributes kept as
 * unparsed strings, and the element's text as the display name.
 */
using System;
using System.Xml.Serialization;

namespace ZenvoNor.ReportDocument
{
    public class ColumnDefinition : DefinitionBase
    {
        public const String Index = @"Index";
        public const String Range = @"Range";
        public const String Ratio = @"Ratio";
        public const String Count = @"Count";

        [XmlAttribute(@"key")]
        public String Key { get; set; }

        [XmlAttribute(@"perfIndicator")]
        public String PerfIndicator { get; set; }

        [XmlAttribute(@"perfCalculation")]
        public String PerfCalculation { get; set; }

        [XmlAttribute(@"perfUnitConversion")]
        public String PerfUnitConversion { get; set; }

        /// <summary>
        /// Name is the element's inner text, so &lt;column key="a"&gt;Total&lt;/column&gt; gives
        /// Name "Total".
        /// </summary>
        [XmlText]
        public String Name { get; set; }
    }
}

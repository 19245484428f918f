/*
 * Names the column a ratio applies to and its ranges, given as a single <range> child or a
 * <ranges> list, both read by XmlSerializer.
 */
using System;
using System.Xml.Serialization;

namespace ZenvoNor.ReportDocument
{
    public class RatioDefinition : DefinitionBase, ITargetColumn
    {
        [XmlAttribute(@"targetColumn")]
        public String TargetColumn { get; set; }

        [XmlElement(@"range")]
        public RangeDefinition Range { get; set; }

        [XmlArray(@"ranges")]
        [XmlArrayItem(@"range")]
        public RangeDefinition[] Ranges { get; set; }

    }
}

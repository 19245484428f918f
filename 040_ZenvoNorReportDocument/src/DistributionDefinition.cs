/*
 * Holds a distribution's ranges, given either as one <range> child or as a <ranges> list; either
 * property may be left unset.
 */
using System;
using System.Xml.Serialization;

namespace ZenvoNor.ReportDocument
{
    public class DistributionDefinition : DefinitionBase
    {
        [XmlElement(@"range")]
        public RangeDefinition Range { get; set; }

        [XmlArray(@"ranges")]
        [XmlArrayItem(@"range")]
        public RangeDefinition[] Ranges { get; set; }
    }
}

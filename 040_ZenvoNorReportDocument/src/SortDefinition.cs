/*
 * Names the column to sort on and reads the descending attribute as a flag; only "true", in any
 * case, makes IsDescending true, and a missing attribute gives false.
 */
using System;
using System.Xml.Serialization;

namespace ZenvoNor.ReportDocument
{
    public class SortDefinition : DefinitionBase, ITargetColumn
    {
        [XmlAttribute(@"targetColumn")]
        public String TargetColumn { get; set; }

        [XmlAttribute(@"descending")]
        public String Descending { get; set; }

        [XmlIgnore]
        public Boolean IsDescending
        {
            get { return IsTrue(Descending); }
        }
    }
}

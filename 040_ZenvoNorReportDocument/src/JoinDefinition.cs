/*
 * Names the source column, target table and target column of a join as plain strings from XML
 * attributes; nothing here resolves them.
 */
using System;
using System.Xml.Serialization;

namespace ZenvoNor.ReportDocument
{
    public class JoinDefinition : DefinitionBase, ITargetColumn, ISourceColumn
    {
        [XmlAttribute(@"sourceColumn")]
        public String SourceColumn { get; set; }

        [XmlAttribute(@"targetTable")]
        public String TargetTable { get; set; }

        [XmlAttribute(@"targetColumn")]
        public String TargetColumn { get; set; }
    }
}

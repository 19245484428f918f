/*
 * Describes one condition element as read by XmlSerializer: a type, a target column, comparison
 * operands kept as raw strings, and nested condition elements that form a tree. The type text
 * becomes a ConditionType lazily on first access and is then cached.
 */
using System;
using System.Xml.Serialization;

namespace ZenvoNor.ReportDocument
{
    public class ConditionDefinition : DefinitionBase, ITargetColumn
    {
        private ConditionType conditionType;
        private Boolean parsedConditionType = false;

        [XmlAttribute(@"type")]
        public String Type { get; set; }

        [XmlAttribute(@"targetColumn")]
        public String TargetColumn { get; set; }

        [XmlAttribute(@"equal")]
        public String Equal { get; set; }

        [XmlAttribute(@"notEqual")]
        public String NotEqual { get; set; }

        [XmlAttribute(@"greaterThan")]
        public String GreaterThan { get; set; }

        [XmlAttribute(@"lessThan")]
        public String LessThan { get; set; }

        [XmlAttribute(@"greaterEqual")]
        public String GreaterEqual { get; set; }

        [XmlAttribute(@"lessEqual")]
        public String LessEqual { get; set; }

        [XmlAttribute(@"match")]
        public String Match { get; set; }

        /// <summary>
        /// Each child &lt;condition&gt; element becomes an entry here, so conditions can nest to
        /// any depth.
        /// </summary>
        [XmlElement(@"condition")]
        public ConditionDefinition[] Conditions { get; set; }

        [XmlIgnore]
        internal ConditionType ConditionType
        {
            get
            {
                if (parsedConditionType)
                    return conditionType;

                // Case is ignored; empty or unrecognised text leaves the enum's default, and that
                // value is cached like any parsed one, so later changes to Type are not seen.
                if (!String.IsNullOrEmpty(Type))
                    Enum.TryParse<ConditionType>(Type, true, out conditionType);

                parsedConditionType = true;

                return conditionType;
            }
        }

        
    }
}

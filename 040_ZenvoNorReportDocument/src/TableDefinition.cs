/*
 * Describes one table of a report as read by XmlSerializer: source and perf attributes kept as
 * strings, optional sort, condition, join, distribution, ratio and calculation children, and a
 * column list. GetColumn and GetColumnName look columns up by key through a dictionary built on
 * first use, and the two fix flags turn attribute text into booleans. Default creates an otherwise
 * empty table for a key.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZenvoNor.ReportDocument
{
    public class TableDefinition : DefinitionBase
    {
        [XmlAttribute(@"key")]
        public String Key { get; set; }

        /// <summary>
        /// Unsigned, so a missing attribute reads as 0 and a negative value in the XML fails
        /// deserialization.
        /// </summary>
        [XmlAttribute(@"maxDataCount")]
        public UInt32 MaxDataCount { get; set; }

        [XmlAttribute(@"fixDataRows")]
        public String FixDataRows { get; set; }

        [XmlAttribute(@"fixOutside")]
        public String FixOutside { get; set; }

        [XmlAttribute(@"sourceTable")]
        public String SourceTable { get; set; }

        [XmlAttribute(@"perfIndicator")]
        public String PerfIndicator { get; set; }

        [XmlAttribute(@"perfTargetType")]
        public String PerfTargetType { get; set; }

        [XmlAttribute(@"perfUnitConversion")]
        public String PerfUnitConversion { get; set; }

        [XmlAttribute(@"perfSummary")]
        public String PerfSummary { get; set; }

        [XmlElement(@"sort")]
        public SortDefinition Sort { get; set; }

        [XmlElement(@"condition")]
        public ConditionDefinition Condition { get; set; }

        [XmlElement(@"join")]
        public JoinDefinition Join { get; set; }

        [XmlElement(@"distribution")]
        public DistributionDefinition Distribution { get; set; }

        [XmlElement(@"ratio")]
        public RatioDefinition Ratio { get; set; }

        [XmlElement(@"calculation")]
        public CalculationDefinition Calculation { get; set; }

        [XmlArray(@"columns")]
        [XmlArrayItem(@"column")]
        public ColumnDefinition[] Columns { get; set; }

        private Dictionary<String, ColumnDefinition> columnMap = null;

        //------------------------------------------------------------------------------
        // ColumnDefinition[] -> Dictionary<String, ColumnDefinition>

        private Dictionary<String, ColumnDefinition> CreateColumnMap()
        {
            var map = new Dictionary<String, ColumnDefinition>();

            if (Columns == null)
                return map;

            foreach (var column in Columns)
            {
                // Every column needs a Key, as a null one throws; a duplicate key keeps the last
                // column.
                map[column.Key.ToString()] = column;
            }

            return map;
        }

        public ColumnDefinition GetColumn(String key)
        {
            // Built once on first lookup; later edits to Columns are not seen.
            if (columnMap == null)
                columnMap = CreateColumnMap();

            ColumnDefinition column;
            if (!columnMap.TryGetValue(key, out column))
                return null;

            return column;
        }

        public String GetColumnName(String key)
        {
            var column = GetColumn(key);

            // Returns null both for an unknown key and for a column without text.
            if (column != null)
            {
                return column.Name;
            }
            else
            {
                return null;
            }
        }

        [XmlIgnore]
        public Boolean IsFixedDataRows
        {
            // True only for "true" in any case, so "1" or "yes" give false.
            get { return IsTrue(FixDataRows); }
        }

        [XmlIgnore]
        public Boolean IsFixedOutside
        {
            get { return IsTrue(FixOutside); }
        }

        //------------------------------------------------------------------------------
        // TableDefinition

        public static TableDefinition Default(String key)
        {
            // Every other property stays at its default: null strings and children, MaxDataCount 0
            // and no columns, so GetColumn returns null for any key.
            return new TableDefinition { Key = key };
        }

        
    }
}

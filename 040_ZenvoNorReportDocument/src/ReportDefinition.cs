/*
 * Root object for a <report> document deserialized by XmlSerializer. Besides the raw attributes it
 * offers two lazily built lookups: GetTable finds a table by key through a dictionary created on
 * first call, and CultureInfo resolves the culture attribute once, defaulting to English and
 * falling back to the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using System.Globalization;

namespace ZenvoNor.ReportDocument
{
    [XmlRoot(@"report")]
    public class ReportDefinition : DefinitionBase
    {
        /// <summary>
        /// Having no XML attribute mapping, Name is read from a child element named Name.
        /// </summary>
        public String Name { get; set; }

        [XmlAttribute(@"id")]
        public String Id { get; set; }

        [XmlAttribute(@"template")]
        public String Template { get; set; }

        [XmlAttribute(@"type")]
        public String Type { get; set; }

        [XmlAttribute(@"culture")]
        public String Culture { get; set; }

        [XmlArray(@"tables")]
        [XmlArrayItem(@"table")]
        public TableDefinition[] Tables { get; set; }

        private Dictionary<String, TableDefinition> tableMap = null;
        private CultureInfo cultureInfo = null;

        //------------------------------------------------------------------------------
        // TableDefinition[] -> Dictionary<String, TableDefinition>

        private Dictionary<String, TableDefinition> CreateTableMap()
        {
            var map = new Dictionary<String, TableDefinition>();

            if (Tables == null)
                return map;

            foreach (var table in Tables)
            {
                // Each table needs a Key, since a null one throws here; with duplicate keys the
                // last table wins.
                map[table.Key.ToString()] = table;
            }

            return map;
        }

        public TableDefinition GetTable(String key)
        {
            // The map is built once, so tables added to Tables afterwards are not found.
            if (tableMap == null)
                tableMap = CreateTableMap();

            TableDefinition table;
            if (!tableMap.TryGetValue(key, out table))
                return null;

            return table;
        }


        //------------------------------------------------------------------------------
        // CultureInfo

        [XmlIgnore]
        public CultureInfo CultureInfo
        {
            get
            {
                if (cultureInfo == null)
                    cultureInfo = MakeCultureInfo();

                return cultureInfo;
            }
        }

        private CultureInfo MakeCultureInfo()
        {
            try
            {
                // An empty culture becomes "en" and is written back to Culture; an unknown name
                // throws and drops to the invariant culture below.
                if (String.IsNullOrEmpty(Culture))
                    Culture = @"en";

                return CultureInfo.GetCultureInfo(Culture);
            }
            catch
            {
            }

            return CultureInfo.InvariantCulture;
        }
    }
}

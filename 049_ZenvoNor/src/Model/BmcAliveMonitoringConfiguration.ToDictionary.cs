// BmcAliveMonitoringConfiguration.ToDictionary: each setting under its general-parameter key, the name
// of its property, as GetName gives it (not in the tree; written from its caller: 053's
// UpdateBmcAliveMonitoringConfiguration stores each entry of ToDictionary() as a general parameter).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ZenvoNor.Model
{
    public partial class BmcAliveMonitoringConfiguration
    {
        /// <summary>Each setting (every property but ExtensionData) under its key, with its value.</summary>
        public Dictionary<string, object> ToDictionary()
        {
            Dictionary<string, object> settings = new Dictionary<string, object>();
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.Name != "ExtensionData")
                {
                    settings.Add(property.Name, property.GetValue(this, null));
                }
            }
            return settings;
        }
    }
}

// BmcAliveMonitoringConfiguration.GetName/ToDictionary: the general-parameter key of a setting is the
// name of its property (not in the tree; written from its callers: 053's connector operations and
// 042's ResourceEventAnalyzer read each BMC alive-monitoring setting with
// GetName(() => config.Property); 053's UpdateBmcAliveMonitoringConfiguration stores each entry of
// ToDictionary() as a general parameter).
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace ZenvoNor.Model
{
    public partial class BmcAliveMonitoringConfiguration
    {
        public static string GetName<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }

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

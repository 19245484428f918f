// BmcAliveMonitoringConfiguration.GetName: the general-parameter key of a setting, which is the
// name of its property (not in the tree; written from its callers: 053's connector operations and
// 042's ResourceEventAnalyzer read each BMC alive-monitoring setting with
// GetName(() => config.Property)).
using System;
using System.Linq.Expressions;

namespace ZenvoNor.Model
{
    public partial class BmcAliveMonitoringConfiguration
    {
        public static string GetName<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }
    }
}

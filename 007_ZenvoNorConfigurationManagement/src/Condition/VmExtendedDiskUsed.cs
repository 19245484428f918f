/*
 * Extended disk usage condition built on DiskPartitionUsed. The constructor chooses SEARCH_RANGE
 * from the pattern and then calls SetExpressions with formula and value.
 */
using System;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// 拡張ディスク使用率
    /// </summary>
    [Condition(
        TargetType = ConditionTargetType.VmExtendedDiskUsed,
        ValueType = typeof(double)
    )]
    public class VmExtendedDiskUsed : DiskPartitionUsed
    {
        [SupportComparisonValidiate]
        [ConditionInitializer]
        public VmExtendedDiskUsed(
            ElementType elementType,
            ConditionFormulaType formula,
            double value,
            ConditionUtility.ConditionPattern conditionPattern
        )
            : base(elementType)
        {
            // TagHistory uses 10 and other patterns use 1, the same pair as VmSystemDiskUsed; the
            // assignment comes before SetExpressions.
            if (conditionPattern == ConditionUtility.ConditionPattern.TagHistory)
            {
                this.SEARCH_RANGE = 10;
            }
            else
            {
                this.SEARCH_RANGE = 1;
            }
            base.SetExpressions(formula, value);
        }
    }
}

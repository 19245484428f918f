/*
 * Differencing disk usage condition built on DiskPartitionUsed. The constructor sets SEARCH_RANGE
 * from the condition pattern and then passes formula and value to SetExpressions.
 */
using System;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// 差分ディスク使用率
    /// </summary>
    [Condition(
        TargetType = ConditionTargetType.VmDifferencingDiskUsed,
        ValueType = typeof(double)
    )]
    public class VmDifferencingDiskUsed : DiskPartitionUsed
    {
        [ConditionInitializer]
        [SupportComparisonValidiate]
        public VmDifferencingDiskUsed(
            ElementType elementType,
            ConditionFormulaType formula,
            double value,
            ConditionUtility.ConditionPattern conditionPattern
        )
            : base(elementType)
        {
            // TagHistory gets 1 and other patterns get 0.1, a tenth of the ranges in the datastore
            // condition. The value is assigned before SetExpressions runs.
            if (conditionPattern == ConditionUtility.ConditionPattern.TagHistory)
            {
                this.SEARCH_RANGE = 1;
            }
            else
            {
                this.SEARCH_RANGE = 0.1;
            }
            base.SetExpressions(formula, value);
        }
    }
}

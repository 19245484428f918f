/*
 * System disk usage condition built on DiskPartitionUsed. SEARCH_RANGE is chosen from the
 * condition pattern before the base's SetExpressions receives formula and value.
 */
using System;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// システムディスク使用率
    /// </summary>
    [Condition(
        TargetType = ConditionTargetType.VmSystemDiskUsed,
        ValueType = typeof(double)
    )]
    public class VmSystemDiskUsed : DiskPartitionUsed
    {
        [ConditionInitializer]
        [SupportComparisonValidiate]
        public VmSystemDiskUsed(
            ElementType elementType,
            ConditionFormulaType formula,
            double value,
            ConditionUtility.ConditionPattern conditionPattern
        )
            : base(elementType)
        {
            // TagHistory sets 10 and any other pattern sets 1, the same as VmExtendedDiskUsed.
            // This stays ahead of SetExpressions because the base call comes after it.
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

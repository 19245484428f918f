/*
 * Datastore usage condition built on DiskPartitionUsed. The constructor picks SEARCH_RANGE by
 * condition pattern and then hands formula and value to the base's SetExpressions.
 */
using System;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// データストア使用率
    /// </summary>
    [Condition(
        TargetType      =ConditionTargetType.VmDataStoreUsed,
        ValueType       =typeof( double )
    )]
    public class VmDataStoreUsed : DiskPartitionUsed
    {
        [SupportComparisonValidiate]
        [ConditionInitializer]
        public VmDataStoreUsed(
            ElementType elementType,
            ConditionFormulaType formula,
            double value,
            ConditionUtility.ConditionPattern conditionPattern
        )
            : base(elementType)
        {
            // TagHistory uses a range of 100 and every other pattern uses 1. This must stay before
            // SetExpressions, which runs with whatever SEARCH_RANGE is set at that point.
            if (conditionPattern == ConditionUtility.ConditionPattern.TagHistory)
            {
                this.SEARCH_RANGE = 100;
            }
            else
            {
                this.SEARCH_RANGE = 1;
            }

            base.SetExpressions(formula, value);
        }
    }
}

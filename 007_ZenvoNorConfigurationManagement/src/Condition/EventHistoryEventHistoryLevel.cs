using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    // The targets 053's event list (EnumerateEventHistory) filters on: the history's level (the
    // event history table's level column, Severity), its date (AcceptDate) and its machine (TargetId).
    [ConditionAttribute(TargetType = ConditionTargetType.EventHistoryEventHistoryLevel, ValueType = typeof(int))]
    public class EventHistoryEventHistoryLevel : EventHistory
    {
        [ConditionInitializer]
        [SupportComparisonValidiate]
        public EventHistoryEventHistoryLevel(ElementType elementType,
            ConditionFormulaType formula, int value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            SetParam(formula, value, null);
        }

        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            if (WhereParams == null)
            {
                WhereParams = new List<DataFilters>();
            }
            WhereParams.Add(new DataFilters()
            {
                Target = new WhereTargetData()
                {
                    TargetField = new TargetColumn("evthis.Severity", ParamValueType, BitComparison, InitialValue),
                    Formula = formula,
                    ParamValue = value,
                },
                Join = join,
            });
        }
    }

    // The event list's date is the history's AcceptDate: AcceptDate's filter under the target type 053 asks for.
    [ConditionAttribute(TargetType = ConditionTargetType.EventHistoryEventDate, ValueType = typeof(DateTime))]
    public class EventHistoryEventDate : AcceptDate
    {
        [ConditionInitializer]
        [SupportComparisonValidiate]
        public EventHistoryEventDate(ElementType elementType,
            ConditionFormulaType formula, DateTime value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType, formula, value, conditionPattern)
        {
        }
    }

    [ConditionAttribute(TargetType = ConditionTargetType.EventHistoryMachineIdentifier, ValueType = typeof(Guid))]
    public class EventHistoryMachineIdentifier : EventHistory
    {
        [ConditionInitializer]
        [SupportComparisonValidiate]
        public EventHistoryMachineIdentifier(ElementType elementType,
            ConditionFormulaType formula, Guid value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            SetParam(formula, value, null);
        }

        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            if (WhereParams == null)
            {
                WhereParams = new List<DataFilters>();
            }
            WhereParams.Add(new DataFilters()
            {
                Target = new WhereTargetData()
                {
                    TargetField = new TargetColumn("evthis.TargetId", ParamValueType, BitComparison, InitialValue),
                    Formula = formula,
                    ParamValue = value,
                },
                Join = join,
            });
        }
    }
}

/*
 * Machine search condition that compares a MachineSubType enum value, cast to int, with the column
 * mac.MachineSubType through a WHERE-side filter.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    using Core;
    using Attributies;

    /// <summary>
    /// 作成方法
    /// </summary>
    [Condition(
        TargetType      = ConditionTargetType.VmCreatingMethod,
        ValueType       = typeof(MachineSubType))]
    public class VmCreatingMethod : Machine
    {
        [SupportComparisonValidiate]
        [ZenvoNor.ConfigurationManagement.Condition.Attributies.ConditionInitializer]
        public VmCreatingMethod(
            ElementType elementType,
            ConditionFormulaType formula,
            MachineSubType value,
            ConditionUtility.ConditionPattern conditionPattern
        )
            : base(elementType)
        {
            // The enum is stored as its int value.
            this.SetParam(formula, (int)value);
        }

        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            // Unlike the disk and vendor conditions, this one appends to WhereParams, which is
            // created on first use; repeated calls add more filters.
            if (this.WhereParams == null)
            {
                this.WhereParams = new List<DataFilters>();
            }
            // Combines the base's ParamValueType, BitComparison and InitialValue with the caller's
            // formula, value and join.
            this.WhereParams.Add(
                new DataFilters()
                {
                    Target = new Core.WhereTargetData()
                    {
                        TargetField = new Core.TargetColumn(
                            "mac.MachineSubType",
                            ParamValueType,
                            this.BitComparison,
                            this.InitialValue
                        ),
                        Formula = formula,
                        ParamValue = value,
                    },
                    Join = join
                }
            );
        }
    }
}

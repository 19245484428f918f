/*
 * Disk-type search condition built on DiskPartitionType; it compares a DiskType enum value, cast
 * to int, with the column disklist.DiskType.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement.Condition;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    using Core;
    using Attributies;

    /// <summary>
    /// ディスクタイプ
    /// </summary>
    [Condition(
        TargetType = ConditionTargetType.VmDiskType,
        ValueType = typeof(DiskType)
    )]
    public class VmDiskType : DiskPartitionType
    {
        [ConditionInitializer()]
        [SupportComparisonValidiate]
        public VmDiskType(
            ElementType elementType,
            ConditionFormulaType formula,
            DiskType value,
            ConditionUtility.ConditionPattern conditionPattern
        )
            : base(elementType)
        {
            // Casting to int keeps the stored parameter numeric, the same as VmDiskUsage, which
            // filters the same column.
            this.SetParam(formula, (int)value);
        }
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            // HavingParams is created on first use, and each call appends one more filter.
            if (this.HavingParams == null)
            {
                this.HavingParams = new System.Collections.Generic.List<DataFilters>();
            }
            // The filter combines the base's ParamValueType, BitComparison and InitialValue with
            // the given formula, value and optional join.
            this.HavingParams.Add(
                new DataFilters()
                {
                    Target = new HavingTargetData()
                    {
                        TargetField = new TargetColumn(
                            "disklist.DiskType",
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

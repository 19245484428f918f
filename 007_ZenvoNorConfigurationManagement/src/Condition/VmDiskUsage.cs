/*
 * Disk-usage search condition built on DiskPartitionType. It takes a DiskType value and filters
 * the same disklist.DiskType column as VmDiskType, with the same SetParam logic.
 */
using System;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    using Core;
    using Attributies;

    /// <summary>
    /// ディスクの用途
    /// </summary>
    [Condition(
        TargetType = ConditionTargetType.VmDiskUsage,
        ValueType = typeof(DiskType)
    )]
    public class VmDiskUsage : DiskPartitionType
    {
        [SupportComparisonValidiate]
        [ConditionInitializer()]
        public VmDiskUsage(
            ElementType elementType,
            ConditionFormulaType formula,
            DiskType value,
            ConditionUtility.ConditionPattern conditionPattern
        )
            : base(elementType)
        {
            // The enum is passed as int, so the same value here and in VmDiskType produces the
            // same filter.
            this.SetParam(formula, (int)value);
        }

        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            // Creates HavingParams on first use; repeated calls append filters instead of
            // replacing them.
            if (this.HavingParams == null)
            {
                this.HavingParams = new System.Collections.Generic.List<DataFilters>();
            }
            // Formula and value come from the caller; the column metadata comes from the base's
            // ParamValueType, BitComparison and InitialValue.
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
                        ParamValue = value
                    },
                    Join = join
                }
            );
        }
    }
}

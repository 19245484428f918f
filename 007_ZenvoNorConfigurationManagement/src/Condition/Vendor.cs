/*
 * Defines two machine-setting search conditions that both compare the column
 * macset.ManufacturerId. Vendor takes a ManufacturerId enum value and VendorId takes a plain int.
 * Each constructor records one HAVING-side filter through its SetParam override.
 */
using System;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    using Core;
    using Attributies;
   
    /// <summary>
    /// ベンダ文字列による検索
    /// </summary>
    [Condition(
        TargetType = ConditionTargetType.Vendor,
        ValueType = typeof(ManufacturerId))]
    public class Vendor : MachineSettings
    {
        [ConditionInitializer]
		[SupportComparisonValidiate]
        public Vendor(
            ElementType elementType,
            ConditionFormulaType formula,
            ManufacturerId value,
            ConditionUtility.ConditionPattern conditionPattern
        )
            : base(elementType)
        {
            // The ManufacturerId value is cast to int, so Vendor and VendorId store the same kind
            // of integer parameter for the same column.
            this.SetParam(formula, (int)value);
        }
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            // HavingParams is created on first use, and each call appends to it, so calling
            // SetParam again adds another filter combined by its join value.
            if (HavingParams == null)
            {
                HavingParams = new System.Collections.Generic.List<DataFilters>();
            }

            // Builds one filter from the base's column metadata (ParamValueType, BitComparison,
            // InitialValue) plus the caller's formula, value and optional join.
            HavingParams.Add(
                new DataFilters()
                {
                    Target = new HavingTargetData()
                    {
                        TargetField = new TargetColumn(
                            "macset.ManufacturerId",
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

    /// <summary>
    /// Declared with ValueType int, so callers pass the raw manufacturer number instead of the
    /// enum.
    /// </summary>
    [Condition(
        TargetType = ConditionTargetType.VendorId,
        ValueType = typeof(int))]
    public class VendorId : MachineSettings
    {
        [SupportComparisonValidiate]
        [ConditionInitializer]
        public VendorId(
            ElementType elementType,
            ConditionFormulaType formula,
            int value,
            ConditionUtility.ConditionPattern conditionPattern
        )
            : base(elementType)
        {
            // The int is passed on unchanged, unlike Vendor, which casts its enum.
            this.SetParam(formula, value);
        }
        /// <summary>
        /// Builds the same filter on macset.ManufacturerId as Vendor.SetParam; only the
        /// constructor's value type differs.
        /// </summary>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            if (HavingParams == null)
            {
                HavingParams = new System.Collections.Generic.List<DataFilters>();
            }

            HavingParams.Add(
                new DataFilters()
                {
                    Target = new HavingTargetData()
                    {
                        TargetField = new TargetColumn(
                            "macset.ManufacturerId",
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

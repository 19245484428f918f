/*
 * Builds a single WHERE term on mac.HardwareStatus from a formula and a ZenvoNor.HardwareStatus
 * value. The constructor casts the enum to int and hands it to SetParam, which creates WhereParams
 * on first use and appends one DataFilters entry with no join.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;

namespace ZenvoNor.ConfigurationManagement.Condition
{
	[ConditionAttribute(TargetType = ConditionTargetType.HardwareStatus_L1, ValueType = typeof(ZenvoNor.HardwareStatus))]
	public class HardwareStatus : Machine
	{
		[ConditionInitializer]
		[SupportComparisonValidiate]
		public HardwareStatus(ElementType elementType,
			ConditionFormulaType formula, ZenvoNor.HardwareStatus value, ConditionUtility.ConditionPattern conditionPattern)
			: base(elementType)
		{
			// The enum is passed as its int value, so the filter compares the column against the
			// enum's numeric code.
			SetParam(formula, (int)value, null);
		}

		/// <summary>
		/// 条件句に値を設定する。
		/// </summary>
		internal override void SetParam(ConditionFormulaType formula
			, object value, ConditionJoinType? join)
		{
			if (WhereParams == null)
			{
				WhereParams = new List<DataFilters>();
			}

			WhereParams.Add(new DataFilters()
			{
				Target = new WhereTargetData()
				{
					TargetField = new TargetColumn("mac.HardwareStatus", ParamValueType, BitComparison, InitialValue),
					Formula = formula,
					ParamValue = value,
				},
				Join = join,
			});
		}
	}

}

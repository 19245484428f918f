/*
 * Turns a memory size into HAVING range terms on partslist.Spec. The input is clamped to
 * 0..2147483 and multiplied by 1000, so one input unit covers a block of 1000 Spec values. Fover
 * and Lunder bound that block from below and above. Other non-negative formulas become both bounds
 * joined with AND, and negative formulas match the outside of the block with OR.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    [ConditionAttribute(TargetType = ConditionTargetType.Parts_MemorySize, ValueType = typeof(int))]
	public class MemorySize : Isolated
	{
		private const int MIN_VALUE_PARAM = 0;
		/// <summary>
		/// 2147483 is the largest value for which value * 1000 (2147483000) still fits in an int,
		/// so the clamp keeps the multiplication from overflowing.
		/// </summary>
		private const int MAX_VALUE_PARAM = 2147483;

		[SupportComparisonValidiate]
		[ConditionInitializer]
		public MemorySize(ElementType elementType,
			ConditionFormulaType formula, int value, ConditionUtility.ConditionPattern conditionPattern)
			: base(elementType)
		{

			if (value < MIN_VALUE_PARAM)
			{
				value = MIN_VALUE_PARAM;
			}
			else if (value > MAX_VALUE_PARAM)
			{
				value = MAX_VALUE_PARAM;
			}
			int lowerBound = value * 1000;
			// At the maximum, (value + 1) * 1000 would overflow, so int.MaxValue is used instead
			// and the closing bound is left out below. Example: value 4 gives 4000 and 5000.
			int upperBound = (value < 2147483) ? ((value + 1) * 1000) : int.MaxValue;
			if (formula == ConditionFormulaType.Fover)
			{
				SetParam(ConditionFormulaType.Fover, lowerBound, null);
			}
			else if (formula == ConditionFormulaType.Lunder)
			{
				// Lunder uses the upper bound of the range, so for input 4 the limit is 4999 and
				// values inside the range 4000 to 4999 are included.
				SetParam(ConditionFormulaType.Lunder, (value < 2147483) ? (upperBound - 1) : upperBound, null);
			}
			else if (formula == ConditionFormulaType.Isnull || formula == ConditionFormulaType.Isnotnull)
			{
				SetParam(formula, value, null);
			}
			else if (!Core.TargetData.IsNegativeFormula(formula))
			{
				// Example: Eq with 4 gives Spec Fover 4000 AND Lunder 4999.
				SetParam(ConditionFormulaType.Fover, lowerBound, null);
				if (value < 2147483)
				{
					SetParam(ConditionFormulaType.Lunder, upperBound - 1, ConditionJoinType.AND);
				}
			}
			else
			{
				// Example for a formula accepted by IsNegativeFormula: 4 gives Lunder 3999 OR
				// Fover 5000, and 0 gives Lunder -1.
				SetParam(ConditionFormulaType.Lunder, lowerBound - 1, null);
				if (value < 2147483)
				{
					SetParam(ConditionFormulaType.Fover, upperBound, ConditionJoinType.OR);
				}
			}
			// Negative and Isnull searches also add a maclist.PartsType Isnull term with an OR
			// join to DataFilters, not HavingParams.
			if (Core.TargetData.IsNegativeFormula(formula) || formula == ConditionFormulaType.Isnull)
			{
				addDataFilters_PartsType_is_Empty();
			}
		}

		/// <summary>
		/// 検索条件用のパーツ種別の未使用MACを除外する条件項目を追加
		/// </summary>
		private void addDataFilters_PartsType_is_Empty()
		{
			var dataFilters_PartsType_is_Empty = new Core.DataFilters()
			{
				Target = new Core.WhereTargetData()
				{
					TargetField = new Core.TargetColumn("maclist.PartsType", typeof(int)),
					Formula = ConditionFormulaType.Isnull,
				},
				Join = ConditionJoinType.OR,
			};
			DataFilters.Add(dataFilters_PartsType_is_Empty);
		}

		/// <summary>
		/// 条件句に値を設定する。
		/// </summary>
		internal override void SetParam(ConditionFormulaType formula
			, object value, ConditionJoinType? join)
		{
			//HavingParamsはnewしたときに初期化されないため、ここで初期化を行う。
			if (HavingParams == null)
			{
				HavingParams = new List<Core.DataFilters>();
			}

			HavingParams.Add(new Core.DataFilters()
			{
				Target = new Core.HavingTargetData()
				{
					TargetField = new Core.TargetColumn("partslist.Spec", ParamValueType, BitComparison, InitialValue),
					Formula = formula,
					ParamValue = value,
				},
				Join = join,
			});
		}
	}
}

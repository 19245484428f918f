/*
 * Filters machines by identifier: a Guid becomes one WHERE term on mac.Identifier, which SetParam
 * appends to WhereParams.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// ValueType is Guid, matching the constructor's value parameter, and the target type is
    /// Machine_MachineId.
    /// </summary>
    [ConditionAttribute(TargetType = ConditionTargetType.Machine_MachineId, ValueType = typeof(Guid))]
	public class MachineId : Machine
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="elementType">パラメータ条件要素タイプ</param>
		/// <param name="formula">比較演算子</param>
		/// <param name="value">パラメータ値</param>
		/// <param name="conditionPattern">ConditionUtility.ConditionPattern</param>
		[ConditionInitializer]
		[SupportComparisonValidiate]
		public MachineId(ElementType elementType,
			ConditionFormulaType formula, Guid value, ConditionUtility.ConditionPattern conditionPattern)
			: base(elementType)
		{
			// The Guid is boxed into the object parameter unchanged, unlike the enum conditions
			// that cast to int first; the null join marks the first term.
			SetParam(formula, value, null);
		}

		/// <summary>
		/// 条件句に値を設定する。
		/// </summary>
		internal override void SetParam(ConditionFormulaType formula
			, object value, ConditionJoinType? join)
		{
			//WhereParamsはnewしたときに初期化されないため、ここで初期化を行う。
			if (WhereParams == null)
			{
				WhereParams = new List<DataFilters>();
			}

			WhereParams.Add(new DataFilters()
			{
				Target = new WhereTargetData()
				{
					TargetField = new TargetColumn("mac.Identifier", ParamValueType, BitComparison, InitialValue),
					Formula = formula,
					ParamValue = value,
				},
				Join = join,
			});
		}
	}

}

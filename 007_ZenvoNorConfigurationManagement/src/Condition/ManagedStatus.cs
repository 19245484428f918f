using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// Condition on managed status; Managed and UnManaged each expand into two terms.
    /// </summary>
    [ConditionAttribute(TargetType = ConditionTargetType.Machine_ManagedStatus_L1, ValueType = typeof(ZenvoNor.ManagedStatus))]
	public class ManagedStatus : Machine
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="elementType">パラメータ条件要素タイプ</param>
		/// <param name="formula">比較演算子</param>
		/// <param name="value">パラメータ値</param>
		/// <param name="conditionPattern">ConditionUtility.ConditionPattern</param>
		[SupportComparisonValidiate]
		[ConditionInitializer]
		public ManagedStatus(ElementType elementType,
			ConditionFormulaType formula, ZenvoNor.ManagedStatus value, ConditionUtility.ConditionPattern conditionPattern)
			: base(elementType)
		{
			// This version's ManagedStatus gives a state one value (Managed alone; another version's UnManaged is no part
			// of it: the two terms written for Managed, joined by AND, matched no machine), so each value is one term.
			SetParam(formula, (int)value, null);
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
				// Created on first use so both expanded terms land in the same list.
				WhereParams = new List<DataFilters>();
			}

			// Both terms target mac.ManagedStatus, in the order they were added.
			WhereParams.Add(new DataFilters()
			{
				Target = new WhereTargetData()
				{
					TargetField = new TargetColumn("mac.ManagedStatus", ParamValueType, BitComparison, InitialValue),
					Formula = formula,
					ParamValue = value,
				},
				Join = join,
			});
		}
	}

}

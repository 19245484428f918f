/*
 * Builds WHERE terms on mac.Type from a ZenvoNor.MachineType value. The constructor always writes
 * the chosen value as the first term. For formulas other than Isnull, Isnotnull, Eq, Like and
 * Nlike, it may then append a second Eq term joined by AND.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;

namespace ZenvoNor.ConfigurationManagement.Condition
{
	[ConditionAttribute(TargetType = ConditionTargetType.Machine_MachineType_L1, ValueType = typeof(ZenvoNor.MachineType))]
	public class MachineType : Machine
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
		public MachineType(ElementType elementType,
			ConditionFormulaType formula, ZenvoNor.MachineType value, ConditionUtility.ConditionPattern conditionPattern)
			: base(elementType)
		{
			SetParam(formula, (int)value, null);
			// For Isnull and Isnotnull, the constructor stops after the single term.
			if (formula == ConditionFormulaType.Isnull || formula == ConditionFormulaType.Isnotnull)
			{
				return;
			}
			// Example: with one of the remaining formulas and OTHER_DEVICE, the result is mac.Type
			// <formula> OTHER_DEVICE AND mac.Type = PHYSICAL_SERVER. With NETWORK_DEVICE, the
			// second term uses VERTUAL_SERVER. Any other value gets no second term.
			if (formula != ConditionFormulaType.Eq && formula != ConditionFormulaType.Like && formula != ConditionFormulaType.Nlike)
			{
				if (value == ZenvoNor.MachineType.OTHER_DEVICE)
				{
					SetParam(ConditionFormulaType.Eq, (int)ZenvoNor.MachineType.PHYSICAL_SERVER, ConditionJoinType.AND);
					return;
				}
				if (value == ZenvoNor.MachineType.NETWORK_DEVICE)
				{
					SetParam(ConditionFormulaType.Eq, (int)ZenvoNor.MachineType.VERTUAL_SERVER, ConditionJoinType.AND);
				}
			}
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
					TargetField = new TargetColumn("mac.Type", ParamValueType, BitComparison, InitialValue),
					Formula = formula,
					ParamValue = value,
				},
				Join = join,
			});
		}
	}

}

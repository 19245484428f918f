/*
 * Filters machines by name. The constructor passes the string and formula to SetParam, which
 * creates WhereParams if needed and appends one DataFilters entry for mac.Name with a null join.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    [ConditionAttribute(TargetType = ConditionTargetType.Machine_Name, ValueType = typeof(string))]
	public class MachineName : Machine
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
		public MachineName(ElementType elementType,
			ConditionFormulaType formula, string value, ConditionUtility.ConditionPattern conditionPattern)
			: base(elementType)
		{
			// The string is used as given.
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

			// Because entries are appended, calling SetParam again would add a second term on
			// mac.Name, joined by the given ConditionJoinType, rather than replacing the first.
			WhereParams.Add(new DataFilters()
			{
				Target = new WhereTargetData()
				{
					TargetField = new TargetColumn("mac.Name", ParamValueType, BitComparison, InitialValue),
					Formula = formula,
					ParamValue = value,
				},
				Join = join,
			});
		}
	}

}

/*
 * Filters by manager identifier through the manager-machine relation. A Guid becomes a HAVING term
 * on mgrrel.ManagerId. The constructor calls SetParam once, and SetParam creates HavingParams when
 * it is null and appends a DataFilters entry built on HavingTargetData, so this condition lands in
 * HAVING rather than WHERE.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    [ConditionAttribute(TargetType = ConditionTargetType.ManagerRel_ManagerId, ValueType = typeof(Guid))]
	public class ManagerId : ManagerRel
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
		public ManagerId(ElementType elementType,
			ConditionFormulaType formula, Guid value, ConditionUtility.ConditionPattern conditionPattern)
			: base(elementType)
		{
			// The Guid is passed without conversion and with a null join, as the first HAVING
			// term.
			SetParam(formula, value, null);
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
				HavingParams = new List<DataFilters>();
			}

			//HAVING句に指定する条件の場合は、Havingパラメータを作成する
			HavingParams.Add(new DataFilters()
			{
				Target = new HavingTargetData()
				{
					TargetField = new TargetColumn("mgrrel.ManagerId", ParamValueType, BitComparison, InitialValue),
					Formula = formula,
					ParamValue = value,
				},
				Join = join,
			});
		}
	}

}

/*
 * Filters by manager type: a ZenvoNor.ManagerType value is cast to int and written as one WHERE
 * term on mgr.Type. The Initialize override only calls the base version, so it adds no setup of
 * its own.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    [ConditionAttribute(TargetType = ConditionTargetType.Manager_Type, ValueType = typeof(ZenvoNor.ManagerType))]
	public class ManagerType : Manager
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
		public ManagerType(ElementType elementType,
			ConditionFormulaType formula, ZenvoNor.ManagerType value, ConditionUtility.ConditionPattern conditionPattern)
			: base(elementType)
		{
			// The enum's numeric code is the parameter, and the join is null for the first term.
			SetParam(formula, (int)value, null);
		}

		/// <summary>
		/// 条件句の値を設定する項目を初期化
		/// </summary>
		protected override void Initialize()
		{
			// Because this override only delegates, removing it would leave behaviour unchanged.
			base.Initialize();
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

			// This term targets the mgr column in WHERE, whereas ManagerId filters mgrrel in
			// HAVING.
			WhereParams.Add(new DataFilters()
			{
				Target = new WhereTargetData()
				{
					TargetField = new TargetColumn("mgr.Type", ParamValueType, BitComparison, InitialValue),
					Formula = formula,
					ParamValue = value,
				},
				Join = join,
			});
		}
	}
}

/*
 * Converts an EventHistorySituation chosen as the job status into one WHERE term on
 * evthis.JobStatus. The constructor casts the enum to int, and SetParam appends the term to
 * WhereParams, creating the list if it is still null.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;

namespace ZenvoNor.ConfigurationManagement.Condition
{
	/// <summary>
	/// 「ジョブステータス」パラメータ条件クラス
	/// </summary>
	[ConditionAttribute(TargetType = ConditionTargetType.EventHistory_JobStatus_L1, ValueType = typeof(EventHistorySituation))]
	public class JobStatus : EventHistory
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="elementType">パラメータ条件要素タイプ</param>
		/// <param name="formula">比較演算子</param>
		/// <param name="value">パラメータ値</param>
		/// <param name="conditionPattern">画面パターン情報</param>
		[SupportComparisonValidiate]
		[ConditionInitializer]
		public JobStatus(ElementType elementType,
			ConditionFormulaType formula, EventHistorySituation value, ConditionUtility.ConditionPattern conditionPattern)
			: base(elementType)
		{
			// Passing (int)value stores the numeric code, so the column is compared with the
			// enum's underlying integer; the join is null because this is the first term.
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
				WhereParams = new List<DataFilters>();
			}

			WhereParams.Add(new DataFilters()
			{
				Target = new WhereTargetData()
				{
					TargetField = new TargetColumn("evthis.JobStatus", ParamValueType, BitComparison, InitialValue),
					Formula = formula,
					ParamValue = value,
				},
				Join = join,
			});
		}
	}
}

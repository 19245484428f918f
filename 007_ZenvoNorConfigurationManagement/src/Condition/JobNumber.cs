/*
 * Turns a job number string into a WHERE term on evthis.JobNumber for event history searches. The
 * constructor makes a single SetParam call, and SetParam builds WhereParams if needed and appends
 * one DataFilters entry, so a newly built instance holds one term.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;

namespace ZenvoNor.ConfigurationManagement.Condition
{
	/// <summary>
	/// 「ジョブ番号」パラメータ条件クラス
	/// </summary>
	[ConditionAttribute(TargetType = ConditionTargetType.EventHistory_JobNumber_L1, ValueType = typeof(string))]
	public class JobNumber : EventHistory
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
		public JobNumber(ElementType elementType,
			ConditionFormulaType formula, string value, ConditionUtility.ConditionPattern conditionPattern)
			: base(elementType)
		{
			// The string goes through as it is; no trimming or null check happens here.
			SetParam(formula, value, null);
		}

		/// <summary>
		/// 条件句に値を設定する。
		/// </summary>
		/// <param name="formula">比較演算子</param>
		/// <param name="value">値</param>
		/// <param name="join">結合条件</param>
		internal override void SetParam(ConditionFormulaType formula
			, object value, ConditionJoinType? join)
		{
			//WhereParamsはnewしたときに初期化されないため、ここで初期化を行う。
			if (WhereParams == null)
			{
				WhereParams = new List<DataFilters>();
			}

			// Each call appends rather than replaces, so a second call adds another term whose
			// join decides how it combines with the previous one.
			WhereParams.Add(new DataFilters()
			{
				Target = new WhereTargetData()
				{
					TargetField = new TargetColumn("evthis.JobNumber", ParamValueType, BitComparison, InitialValue),
					Formula = formula,
					ParamValue = value,
				},
				Join = join,
			});
		}
	}
}

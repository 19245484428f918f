/*
 * Filters machines by tag keyword. Unlike the WHERE-based conditions, it writes to HavingParams,
 * so the term is a HAVING condition built with HavingTargetData on tag.Keyword. The column text
 * carries the SQL Server collation Japanese_CS_AS_KS_WS, which makes the comparison sensitive to
 * case, accent, kana type and width.
 */
using ZenvoNor.ConfigurationManagement.Condition.Attributies;
using ZenvoNor.ConfigurationManagement.Condition.Core;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    [ConditionAttribute(TargetType = ConditionTargetType.Isolated_MachineTag_L1, ValueType = typeof(string))]
	public class MachineTag : Isolated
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
		public MachineTag(ElementType elementType, ConditionFormulaType formula, string value, ConditionUtility.ConditionPattern conditionPattern)
			: base(elementType)
		{
			// The string is passed unchanged with a null join, so it becomes the first HAVING
			// term.
			SetParam(formula, value, null);
		}

		/// <summary>
		/// 条件句に値を設定する。
		/// </summary>
		/// <param name="formula">比較演算子</param>
		/// <param name="value">値</param>
		/// <param name="join">結合条件</param>
		internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
		{
			//HavingParamsはnewしたときに初期化されないため、ここで初期化を行う。
			if (HavingParams == null)
			{
				HavingParams = new System.Collections.Generic.List<DataFilters>();
			}

			//HAVING句に指定する条件の場合は、Havingパラメータを作成する
			HavingParams.Add(new DataFilters()
			{
				Target = new HavingTargetData()
				{
					TargetField = new TargetColumn("tag.Keyword COLLATE Japanese_CS_AS_KS_WS", ParamValueType, BitComparison, InitialValue),
					Formula = formula,
					ParamValue = value,
				},
				Join = join,
			});
		}
	}
}

/*
 * Builds a search condition that matches hosts by tag keyword: the constructor passes its
 * comparison formula and string value to SetParam, which appends one filter to the inherited
 * HavingParams list.
 */
#region using

using System;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;

#endregion

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// 検索条件
    /// ホストタグを表します。
    /// </summary>
    [Condition(TargetType = ConditionTargetType.HostTag, ValueType = typeof(string))]
    public class HostTag : Isolated
    {
        /// <summary>
        /// <see cref="HostTag"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="elementType">検索対象の要素を表す要素型</param>
        /// <param name="formula">一致の形態を検索条件にどのように扱うか</param>
        /// <param name="value">検索する文字列</param>
        /// <param name="conditionPattern">検索条件に対する式状の番地番号に設定された条件と、ブラケットの有無</param>
        [SupportComparisonValidiate, ConditionInitializer]

        public HostTag(ElementType elementType, ConditionFormulaType formula, string value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // No join type is given here, so the filter added by the constructor carries a null
            // Join.
            SetParam(formula, value, null);
        }

        /// <summary>
        /// Each call appends a filter instead of replacing earlier ones, so repeated calls build up
        /// several filters, each with its own join type.
        /// </summary>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            if (HavingParams == null)
            {
                // The list is created on the first call only; later calls reuse it.
                HavingParams = new System.Collections.Generic.List<DataFilters>();
            }
            // The column expression carries a Japanese_CS_AS_KS_WS collation, so keyword
            // comparisons are case-, accent-, kana- and width-sensitive.
            HavingParams.Add(new DataFilters()
            {
                Target = new HavingTargetData()
                {
                    TargetField = new TargetColumn("tag.Keyword COLLATE Japanese_CS_AS_KS_WS", ParamValueType, BitComparison, InitialValue),
                    Formula = formula,
                    ParamValue = value
                },
                Join = join
            });
        }
    }
}

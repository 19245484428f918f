/*
 * Produces the WHERE-clause text for one comparison. Two static tables map each
 * ConditionFormulaType to a format in which {0} is the column and {1} the parameter placeholder.
 * ConditionFormatPatternList picks the bit-comparison table when the target column asks for it.
 * createExpression formats through createExpression_PatternConverter, then passes the result and
 * the current Formula to createExpression_SpecialExpression.
 */
using System.Collections.Generic;
using System.Text;

namespace ZenvoNor.ConfigurationManagement.Condition.Core
{
    /// <summary>
    /// 検索条件の比較条件クラス（WHERE用）
    /// </summary>
    public class WhereTargetData : TargetData 
    {
        /// <summary>
        /// 条件式のパターンリスト
        /// </summary>
        private static readonly Dictionary<ConditionFormulaType, string> _fmtList =
             new Dictionary<ConditionFormulaType, string>()
        {
            //部分一致
            {ConditionFormulaType.PARTIAL_MATCH,"{0} LIKE {1}"},      //※後方一致作成用フォーマットにも含まれるため、変更時はフォーマットの修正も行うこと
            {ConditionFormulaType.PARTIAL_MATCH_S ,"{0} LIKE {1}"},
            //完全一致
            {ConditionFormulaType.PERFECT_MATCH, "{0} = {1}"},
            {ConditionFormulaType.PERFECT_UN_MATCH , "{0} != {1}"},
            //部分不一致
            {ConditionFormulaType.PARTIAL_UNMATCH,  "{0} NOT LIKE {1}"},
            {ConditionFormulaType.PARTIAL_UNMATCH_S,  "{0} LIKE {1}"},
            //以下
            {ConditionFormulaType.NOT_MORE_THAN,  "{0} <= {1}"},
            //以上
            {ConditionFormulaType.NOT_LESS_THAN ,  "{0} >= {1}"},
            // More and less than (ParamCondition.SetExpressions hands them on as they are)
            {ConditionFormulaType.GreaterThan ,  "{0} > {1}"},
            {ConditionFormulaType.LessThan ,  "{0} < {1}"},
            //一致各種
            {ConditionFormulaType.MATCH_OVER_VALUE,  "{0} = {1}"},
            {ConditionFormulaType.MATCH_UNDER_VALUE , "{0} != {1}"},
            {ConditionFormulaType.IS_NULL , "{0} IS NULL"},
            {ConditionFormulaType.IS_NOT_NULL, "{0} IS NOT NULL"}
        };
        /// <summary>
        /// ビット比較用のリスト
        /// </summary>
        private static readonly Dictionary<ConditionFormulaType, string> _fmtList_BitComparison =
             new Dictionary<ConditionFormulaType, string>()
        {
            //部分一致
            {ConditionFormulaType.PARTIAL_MATCH,
                "{0} LIKE {1}"},      //※後方一致作成用フォーマットにも含まれるため、変更時はフォーマットの修正も行うこと
            {ConditionFormulaType.PARTIAL_MATCH_S ,
                "{0} LIKE {1}"},
            //完全一致
            {ConditionFormulaType.PERFECT_MATCH ,
                "{0} & {1} = {1}"},
            {ConditionFormulaType.PERFECT_UN_MATCH , 
                "{0} & {1} != {1}"},
            //部分不一致
            {ConditionFormulaType.PARTIAL_UNMATCH ,
                "{0} NOT LIKE {1}"},
            {ConditionFormulaType.PARTIAL_UNMATCH_S ,
                "{0} LIKE {1}"},
            //以下
            {ConditionFormulaType.NOT_MORE_THAN,
                "{0} <= {1}"},
            //以上
            {ConditionFormulaType.NOT_LESS_THAN ,
                "{0} >= {1}"},
            //一致各種
            {ConditionFormulaType.MATCH_OVER_VALUE ,
                "{0} & {1} != 0"},
            {ConditionFormulaType.MATCH_UNDER_VALUE , 
                "{0} & {1} = 0"},
            {ConditionFormulaType.IS_NULL ,
                "{0} IS NULL"},
            {ConditionFormulaType.IS_NOT_NULL,
                "{0} IS NOT NULL"}
        };

        /// <summary>
        /// 条件式パターンリスト
        /// </summary>
        protected internal override Dictionary<ConditionFormulaType, string> ConditionFormatPatternList
        {
            get
            {
                // TargetField must be set before this is read. With bit comparison, PERFECT_MATCH
                // becomes "{0} & {1} = {1}", true when every bit of the value is set in the
                // column, and MATCH_OVER_VALUE becomes "{0} & {1} != 0", true when any of those
                // bits is set. For a column of 6 and a value of 2, 6 & 2 = 2, so both hold.
                if(!this.TargetField.IsBitComparison)
                {
                    // Without bit comparison the same PERFECT_MATCH is a plain equality, "{0} =
                    // {1}".
                    return _fmtList;
                }
                return _fmtList_BitComparison;
            }
        }

        /// <summary>
        /// 条件式生成
        /// </summary>
        /// <param name="setValue">クエリパラメータに設定する予定の値</param>
        /// <returns>処理結果</returns>
        protected internal override StringBuilder createExpression(string setValue)
        {
            StringBuilder expBuilder = new StringBuilder(string.Empty);
            //式作成
            expBuilder = this.createExpression_PatternConverter(expBuilder, setValue);
            //特殊対応
            ConditionFormulaType conditionType = this.Formula;
            // Applied after the pattern text exists, so the special handling receives the already
            // formatted expression.
            expBuilder = this.createExpression_SpecialExpression(expBuilder, conditionType);
            return expBuilder;
        }
    }
}

/*
 * Condition on a machine's execute status, stored as WHERE filters on mac.ExecuteStatus. For
 * Unserviceable and Operational, the constructor writes two filters, one comparing against 1 and
 * one against 0, instead of using the enum value. Every other status becomes one filter with its
 * int value. The join between the two filters depends on whether the formula negates.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// マシンのステータス(実行ステータス)
    /// </summary>
    [Condition(TargetType = ConditionTargetType.ExecuteStatus,
               ValueType = typeof(ZenvoNor.ExecuteStatus))]
    public class ExecuteStatus : Machine
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementType">エレメント階層</param>
        /// <param name="formula">条件式</param>
        /// <param name="value">ステータス値</param>
        /// <param name="conditionPattern">条件パターン</param>
        [Condition.Attributies.ConditionInitializer]
        [Condition.Attributies.SupportComparisonValidiate]
        public ExecuteStatus(ElementType elementType, ConditionFormulaType formula, ZenvoNor.ExecuteStatus value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            if(value == ZenvoNor.ExecuteStatus.Unserviceable
                || value == ZenvoNor.ExecuteStatus.Operational)
            {
                // OR by default, so a positive formula matches either 1 or 0.
                ConditionJoinType join = ConditionJoinType.OR;
                switch (formula)
                {
                    // 比較が不可の場合、不正値もＯＫとするため、条件構文を置き換え
                    case ConditionFormulaType.PERFECT_UN_MATCH:
                    case ConditionFormulaType.PARTIAL_UNMATCH:
                    case ConditionFormulaType.MATCH_UNDER_VALUE:
                    case ConditionFormulaType.IS_NOT_NULL:
                        // Negating formulas switch to AND so that both values are excluded.
                        // Without bit comparison, PERFECT_MATCH yields "(col = @first) OR (col =
                        // @second)" with values 1 and 0, while PERFECT_UN_MATCH yields "(col !=
                        // @first) AND (col != @second)".
                        join = ConditionJoinType.AND;
                        break;
                    // 上記以外は不正値以外の0 or 1 
                    default:
                        break;
                }
                // The first filter carries no join; the second carries the one chosen above, which
                // SubQueryCondition places between the two parenthesised expressions.
                this.SetParam(formula, 1, null);
                this.SetParam(formula, 0, join);
            }
            else
            {
                // Any other status is compared against its underlying int value.
                this.SetParam(formula, (int)value, null);
            }
        }

        /// <summary>パラメーター設定</summary>
        /// <param name="formula">条件式</param>
        /// <param name="value">値</param>
        /// <param name="join">join条件</param>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            //検索条件格納用オブジェクトの生成
            if (this.WhereParams == null)
            {
                // Lazily created list; each call appends one filter.
                this.WhereParams = new List<Core.DataFilters>();
            }
            //Where句に条件を設定
            this.WhereParams.Add(new Core.DataFilters()
                {
                    Target = new Core.WhereTargetData()
                    {
                        TargetField = new Core.TargetColumn("mac.ExecuteStatus", 
                                                            this.ParamValueType, 
                                                            this.BitComparison,
                                                            this.InitialValue),
                        Formula = formula,
                        ParamValue = value
                    },
                    Join = join
                });
        }
    }
}

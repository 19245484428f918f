/*
 * Condition on the CPU clock of a part, stored as a WHERE filter. The filter compares the value
 * with partslist.Spec cast to float, divided by 1000 and rounded to one decimal, so a Spec of 2400
 * is compared as 2.4. The constructor hands formula and value to SetExpressions instead of calling
 * SetParam itself.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// パーツ(CPUクロック周波数)
    /// </summary>
    [Condition(TargetType = ConditionTargetType.PartsList11,
               ValueType = typeof(double))]
    public class CpuClock : Parts
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementType">エレメント階層</param>
        /// <param name="formula">条件式</param>
        /// <param name="value">比較対象</param>
        /// <param name="conditionPattern">条件パターン</param>
        [Condition.Attributies.ConditionInitializer]
        [Condition.Attributies.SupportComparisonValidiate]
        public CpuClock(ElementType elementType, ConditionFormulaType formula, double value, ConditionUtility.ConditionPattern conditionPattern) : base(elementType)
        {
            // The value arrives as a double, matching the ValueType declared in the class
            // attribute.
            this.SetExpressions(formula, value);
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
                // Created on the first call only. Later calls append, and SubQueryCondition joins
                // those later entries by their join value.
                this.WhereParams = new List<Core.DataFilters>();
            }
            //Where句に条件を設定
            this.WhereParams.Add(
                new Core.DataFilters(){
                    Target = new Core.WhereTargetData(){
                        TargetField = new Core.TargetColumn("ROUND(CAST(partslist.Spec AS float) / 1000, 1)", 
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

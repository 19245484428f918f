/*
 * Condition on a parts group's CPU thread count, stored as a WHERE filter on partsgrp.CpuThreads.
 * Like CpuSocket, the constructor first sets the two inherited range values to 1 and then goes
 * through SetExpressions. SetParam turns every incoming value into an int.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// パーツ(スレッド数)
    /// </summary>
    [Condition(TargetType = ConditionTargetType.PartsGroupCpuThread,
               ValueType = typeof(int))]
    public class CpuThread : PartsGroup
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementType">エレメント階層</param>
        /// <param name="formula">条件式</param>
        /// <param name="value">比較対象</param>
        /// <param name="conditionPattern">条件パターン</param>
        [Condition.Attributies.SupportComparisonValidiate]
        [Condition.Attributies.ConditionInitializer]
        public CpuThread(ElementType elementType, ConditionFormulaType formula, int value, ConditionUtility.ConditionPattern conditionPattern) : base(elementType)
        {
            this.SEARCH_RANGE = 1;
            this.CORRECTED_RANGE = 1;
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
                // The list is built on the first call and appended to afterwards. Convert.ToInt32
                // below rounds a double halfway value to the even neighbour, so 4.5 becomes 4. It
                // throws OverflowException when the value does not fit an int.
                this.WhereParams = new List<Core.DataFilters>();
            }
            //Where句に条件を設定
            this.WhereParams.Add(
                new Core.DataFilters()
                {
                    Target = new Core.WhereTargetData()
                    {
                        TargetField = new Core.TargetColumn("partsgrp.CpuThreads",
                                                            this.ParamValueType,
                                                            this.BitComparison,
                                                            this.InitialValue),
                        Formula = formula,
                        ParamValue = Convert.ToInt32(value)
                    },
                    Join = join
                });
        }
    }
}

/*
 * Condition on a machine's event policy status, stored as a WHERE filter on mac.EventPolicyStatus.
 * The constructor casts the enum to int before calling SetParam, so the parameter value is an int
 * rather than an enum member.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// マシンのステータス(Eventポリシ稼働中)
    /// </summary>
    [Condition(TargetType = ConditionTargetType.EventPolicyStatus,
               ValueType = typeof(ZenvoNor.EventPolicyStatus))]
    public class EventPolicyStatus : Machine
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
        public EventPolicyStatus(ElementType elementType, ConditionFormulaType formula, ZenvoNor.EventPolicyStatus value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // For example, a status whose underlying value is 2 is stored as the int 2. Exactly
            // one entry, with no join.
            this.SetParam(formula, (int)value, null);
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
                // Created on the first call; later calls append.
                this.WhereParams = new List<Core.DataFilters>();
            }
            //Where句に条件を設定
            this.WhereParams.Add(new Core.DataFilters()
                {
                    Target = new Core.WhereTargetData()
                    {
                        TargetField = new Core.TargetColumn("mac.EventPolicyStatus", 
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

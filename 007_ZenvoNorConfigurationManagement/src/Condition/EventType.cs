/*
 * Condition on the type of an event history entry, stored as a WHERE filter on evthis.EventType.
 * The enum value is cast to int first, so the stored parameter is numeric and SubQueryCondition
 * passes it on without string adjustment.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// Eventログ(種別)
    /// </summary>
    [Condition(TargetType = ConditionTargetType.EventType,
               ValueType = typeof(EventHistoryNumberType))]
    public class EventType : EventHistory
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
        public EventType(ElementType elementType, ConditionFormulaType formula, EventHistoryNumberType value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // Exactly one entry with no join, so it is rendered without a leading join keyword.
            this.SetParam(formula, (int)value, null);
        }

        /// <summary>パラメーター設定</summary>
        /// <param name="formula">条件式</param>
        /// <param name="value">値</param>
        /// <param name="join">join条件</param>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            // Created on first use; further SetParam calls append to the same list.
            if (this.WhereParams == null)
            {
                this.WhereParams = new List<Core.DataFilters>();
            }
            //Where句に条件を設定
            this.WhereParams.Add(
                new Core.DataFilters()
                {
                    Target = new Core.WhereTargetData()
                    {
                        TargetField = new Core.TargetColumn("evthis.EventType",
                                                            this.ParamValueType, 
                                                            this.BitComparison,
                                                            this.InitialValue),
                        Formula = formula,
                        ParamValue = value
                    },
                    Join = join
                }
            );
        }
    }
}

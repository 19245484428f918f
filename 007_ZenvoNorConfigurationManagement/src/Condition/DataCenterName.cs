/*
 * Condition on a data center name in the physical tree, stored as one HAVING filter on
 * phygrp.Name. Since the value is a string, SubQueryCondition passes it through
 * DetoxicateUtility.GetSqlRevisedStringValue with the formula when it registers the parameter.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// 物理ツリー(データセンタ名)
    /// </summary>
    [Condition(TargetType = ConditionTargetType.PhysicalGroupName,
               ValueType = typeof(string))]
    public class DataCenterName : PhysicalGroup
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
        public DataCenterName(ElementType elementType, ConditionFormulaType formula, string value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // One entry and no join. With a single entry, SubQueryCondition emits the expression
            // without parentheses before wrapping it in the HAVING format.
            this.SetParam(formula, value, null);
        }

        /// <summary>パラメーター設定</summary>
        /// <param name="formula">条件式</param>
        /// <param name="value">値</param>
        /// <param name="join">join条件</param>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            // Lazy creation; repeated calls append.
            if (this.HavingParams == null)
            {
                this.HavingParams = new List<Core.DataFilters>();
            }
            //having句の式を設定
            this.HavingParams.Add(
                new Core.DataFilters()
                {
                    Target = new Core.HavingTargetData()
                    {
                        TargetField = new Core.TargetColumn("phygrp.Name",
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

/*
 * Condition on a data center identifier in the physical tree, stored as one HAVING filter on
 * phygrp.Identifier. The Guid value is kept boxed in ParamValue. Because it is not a string,
 * SubQueryCondition registers it as a parameter without the formula-based string adjustment.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// 物理ツリー(データセンタID)
    /// </summary>
    [Condition(TargetType = ConditionTargetType.PhysicalGroupId,
               ValueType = typeof(Guid))]
    public class DataCenterId : PhysicalGroup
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
        public DataCenterId(ElementType elementType, ConditionFormulaType formula, Guid value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // A single entry with no join, so it renders as the bare expression when it is the
            // only HAVING entry.
            this.SetParam(formula, value, null);
        }

        /// <summary>パラメーター設定</summary>
        /// <param name="formula">条件式</param>
        /// <param name="value">値</param>
        /// <param name="join">join条件</param>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            // Created on first use; later calls append to the same list.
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
                        TargetField = new Core.TargetColumn("phygrp.Identifier", 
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

/*
 * Condition on a pool machine's group, stored as one HAVING filter on poolmac.ServerGroupId with a
 * Guid value. The Guid stays boxed in ParamValue. Because it is not a string, it is registered as
 * a parameter without string adjustment.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// Poolマシン情報(グループプールの状態)
    /// </summary>
    [Condition(TargetType = ConditionTargetType.GroupPoolId,
               ValueType = typeof(Guid))]
    public class GroupPoolSetting : PoolMachineRel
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
        public GroupPoolSetting(ElementType elementType, ConditionFormulaType formula, Guid value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // A single entry with no join, so it is the first and only entry of its list.
            this.SetParam(formula, value, null);
        }

        /// <summary>パラメーター設定</summary>
        /// <param name="formula">条件式</param>
        /// <param name="value">値</param>
        /// <param name="join">join条件</param>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            // Created on the first call. Later entries appended here must share this entry's
            // HavingFmtList format, or building the HAVING text throws.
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
                        TargetField = new Core.TargetColumn("poolmac.ServerGroupId", 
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

/*
 * Abstract isolated condition whose SetParam adds a HAVING filter on disklist.Usage with whatever
 * value and join it is given. Its constructor takes no value, so a filter exists only after
 * SetParam is called.
 */
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// 孤立IF(入力使用量)
    /// </summary>
    public abstract class DiskPartitionUsed : Isolated
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementType">エレメント階層</param>
        public DiskPartitionUsed(ElementType elementType)
            : base(elementType) { }

        /// <summary>パラメーター設定</summary>
        /// <param name="formula">条件式</param>
        /// <param name="value">値</param>
        /// <param name="join">join条件</param>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            // Created on the first call. Each call appends one entry, and every entry after the
            // first needs a join value to appear in the HAVING text.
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
                        TargetField = new Core.TargetColumn("disklist.Usage", 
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

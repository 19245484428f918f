using System;

namespace ZenvoNor.ConfigurationManagement.Condition.Core
{
    /// <summary>
    /// 検索条件の比較条件と、前の比較条件との結合方法
    /// </summary>
    [Serializable]
    public class DataFilters
    {
        /// <summary>比較条件</summary>
        public TargetData Target { get; set; }

        /// <summary>前の比較条件との結合方法（先頭はnull）</summary>
        public ConditionJoinType? Join { get; set; }
    }
}

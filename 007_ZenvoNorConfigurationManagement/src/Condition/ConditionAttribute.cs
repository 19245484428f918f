using System;
using ZenvoNor.ConfigurationManagement.Condition.Core;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// Conditionクラスの独自属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
    public class ConditionAttribute : Attribute
    {
        /// <summary>
        /// 条件対象になるフィールドのタイプ
        /// </summary>
        public ConditionTargetType TargetType;
        /// <summary>
        /// パラメータのタイプ
        /// </summary>
        public Type ValueType;
    }
}

using System;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// 本日から提供開始日までの日数で絞り込み、その結果に含まれる SAA 定義のすべての SAA で
    /// 自動状態同期のエラー, 稼働中 以外であることを指定する条件を示します。
    /// </summary>
    [Condition(TargetType = ConditionTargetType.DaysToServiceStart_NotRunning, ValueType = typeof(Int32))]
    public class DaysToServiceStart_NotRunning : DaysToServiceStart
    {
        /// <summary>
        /// 引数情報を指定して、<see cref="DaysToServiceStart_NotRunning"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="elementType">要素の種類。</param>
        /// <param name="value">条件値。</param>
        /// <param name="formula">条件値計算式。</param>
        /// <param name="conditionPattern">条件式で使用する演算子のパターン</param>
        [ConditionInitializer, SupportComparisonValidiate]
        public DaysToServiceStart_NotRunning(ElementType elementType, ConditionFormulaType formula, Int32 value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType, formula, value, conditionPattern)
        {

        }
    }
}

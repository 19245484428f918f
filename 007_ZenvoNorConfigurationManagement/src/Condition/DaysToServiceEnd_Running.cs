using System;

using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// 本日から提供期限切れ日までの日数で絞り込み、その結果に含まれる SAA 定義のすべての SAA で
    /// 自動状態同期のエラー状態以外であることを指定する条件を示します。
    /// </summary>
    /// <remarks>
    /// クラス名の末尾に「_Running」が付いているサーバ定義はユーザプロファイルが存在します。
    /// このメソッドはユーザプロファイルが存在する環境に対して動作します。
    /// </remarks>
    [Condition(TargetType = ConditionTargetType.DaysToServiceEnd_Running, ValueType = typeof(Int32))]
    public class DaysToServiceEnd_Running : DaysToServiceEnd
    {
        /// <summary>
        /// 引数情報を指定して、<see cref="DaysToServiceEnd_Running"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="elementType">要素の種類。</param>
        /// <param name="value">条件値。</param>
        /// <param name="formula">条件値計算式。</param>
        [ConditionInitializer, SupportComparisonValidiate]
        public DaysToServiceEnd_Running(ElementType elementType, ConditionFormulaType formula, Int32 value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType, formula, value, conditionPattern)
        {
         
        }
    }
}

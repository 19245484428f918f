/*
 * Builds a filter on the requesting user's account name, compared with a string value. The
 * constructor calls SetParam once with no join. SetParam adds the filter on useracnt.Name to
 * HavingParams as a HavingTargetData entry, creating the list on first use.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// 要求ユーザ情報に応じた条件を指定します。
    /// </summary>
    [Condition(TargetType = ConditionTargetType.DemandUser, ValueType = typeof(String))]
    public class DemandUser : ServiceProfile
    {

        /// <summary>
        /// 引数情報を指定して、<see cref="DemandUser"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="elementType">要素タイプ。</param>
        /// <param name="formula">条件値計算式。</param>
        /// <param name="value">条件値。</param>
        /// <param name="conditionPattern">条件指定に使われる演算子のパターン</param>
        [ConditionInitializer, SupportComparisonValidiate]
        public DemandUser(ElementType elementType, ConditionFormulaType formula, string value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // The join is null because this is the only filter the constructor adds, so nothing
            // comes before it to join with.
            SetParam(formula, value, null);
        }

        /// <summary>
        /// このインスタンスの条件値計算式と条件値を指定します。
        /// </summary>
        /// <param name="formula">条件値計算式。</param>
        /// <param name="value">条件値。</param>
        /// <param name="join">条件値計算式と条件値を指定したあと、次の条件値計算式と条件値の指定がある場合にどの様式で 2 つを結合するかを表す値。</param>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            //条件値リスト
            if (HavingParams == null)
            {
                // Because the existing list is kept, a later SetParam call appends to the same
                // HavingParams rather than replacing it.
                HavingParams = new List<DataFilters>();
            }
            //条件識別子の取得
            HavingParams.Add(new DataFilters() { Target = new HavingTargetData() { TargetField = new TargetColumn("useracnt.Name", ParamValueType, BitComparison, InitialValue), Formula = formula, ParamValue = value }, Join = join });
        }
    }
}

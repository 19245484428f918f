/*
 * Builds a filter that compares a service profile's start date with a DateTime supplied by the
 * caller. Only a strict less-than changes the value, moving it back one day before it goes with
 * the operator and pattern to SetParamForDateTime. SetParam appends one filter on
 * svcprof.ServiceStartDate to WhereParams. No UTC conversion happens in this class.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// ユーザグループ設定の提供開始日の条件を指定する条件を示します。
    /// </summary>
    [Condition(TargetType = ConditionTargetType.ServiceStartDateTime, ValueType = typeof(DateTime))]
    public class ServiceStartDate: ServiceProfile
    {
        /// <summary>
        /// 要素の種類と、比較演算子と比較値および条件式パターン種別を指定して、<see cref="ServiceStartDate"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="elementType">要素の種類。</param>
        /// <param name="formula">条件値計算式。</param>
        /// <param name="value">条件の比較値。</param>
        /// <param name="conditionPattern">条件式に利用する演算子の種類パターン</param>
        [SupportComparisonValidiate, ConditionInitializer]
        public ServiceStartDate(ElementType elementType, ConditionFormulaType formula, DateTime value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            DateTime _value = value;
            // @cr.174
            if (formula == ConditionFormulaType.LessThan)
            {
                // Example: less than the 20th at 12:00 becomes less than the 19th at 12:00. Every
                // other operator compares against the value unchanged.
                _value = _value.AddDays(-1);
            }

            // The caller's time of day and Kind are passed through as they are.
            SetParamForDateTime(formula, _value, conditionPattern);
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
            if (WhereParams == null)
            {
                // Each SetParam call adds one filter to this list, keeping the earlier filters.
                WhereParams = new List<DataFilters>();
            }
            //条件と join
            WhereParams.Add(new DataFilters() { Target = new WhereTargetData() { TargetField = new TargetColumn("svcprof.ServiceStartDate", ParamValueType, BitComparison, InitialValue), Formula = formula, ParamValue = value }, Join = join });
        }
    }
}

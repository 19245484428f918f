/*
 * Builds a filter that compares a service profile's end date with an explicit DateTime. For a
 * strict less-than, the value is moved back one day. It then goes, with the operator and pattern,
 * to SetParamForDateTime. SetParam appends one filter on svcprof.ServiceEndDate to WhereParams.
 * Unlike the day-count conditions, the value is not converted to UTC here.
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
    /// ユーザグループ設定の提供期限切れ日の条件を指定する条件を示します。
    /// </summary>
    [Condition(TargetType = ConditionTargetType.ServiceEndDateTime, ValueType = typeof(DateTime))]
    public class ServiceEndDate : ServiceProfile
    {

        /// <summary>
        /// 要素の種類と、比較演算子と比較値および条件式パターン種別を指定して、<see cref="ServiceEndDate"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="elementType">要素の種類。</param>
        /// <param name="formula">条件値計算式。</param>
        /// <param name="value">条件の比較値。</param>
        /// <param name="conditionPattern">条件式に利用する演算子の種別パターン</param>
        [ConditionInitializer, SupportComparisonValidiate]
        public ServiceEndDate(ElementType elementType, ConditionFormulaType formula, DateTime value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            DateTime _value = value;
            // @cr.174
            if (formula == ConditionFormulaType.LessThan)
            {
                // Example: less than the 20th at 00:00 becomes less than the 19th at 00:00, so end
                // dates on the 19th no longer match. The operator itself stays less-than.
                _value = _value.AddDays(-1);
            }

            // The time of day and the Kind of value are kept as given; only the date may shift.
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
                // The list is created on first use, and every later call appends to it.
                WhereParams = new List<DataFilters>();
            }
            //条件と join
            WhereParams.Add(new DataFilters() { Target = new WhereTargetData() { TargetField = new TargetColumn("svcprof.ServiceEndDate", ParamValueType, BitComparison, InitialValue), Formula = formula, ParamValue = value }, Join = join });
        }
    }
}

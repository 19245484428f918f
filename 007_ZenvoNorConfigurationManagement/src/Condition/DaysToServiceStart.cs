/*
 * Builds a filter that compares a service profile's start date with a bound a given number of days
 * after today. Unlike the end-date conditions, the bound starts at local midnight rather than at
 * 23:59:59. For "or less" the bound is pushed one day later. The bound is then converted to UTC
 * and passed with the operator and pattern to SetParamForDateTime. SetParam adds one filter on
 * svcprof.ServiceStartDate to WhereParams.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;
using ZenvoNor.ConfigurationManagement.Condition.Core;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// 本日から提供開始日までの日数で絞り込む条件を指定します。
    /// </summary>
    [Condition(TargetType = ConditionTargetType.DaysToServiceStart, ValueType = typeof(Int32))]
    public class DaysToServiceStart : ServiceProfile
    {
        /// <summary>
        /// 引数情報を指定して、<see cref="DaysToServiceStart"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="elementType">要素の種類。</param>
        /// <param name="value">条件の比較値。</param>
        /// <param name="formula">条件値計算式。</param>
        /// <param name="conditionPattern"></param>
        [ConditionInitializer, SupportComparisonValidiate]
        public DaysToServiceStart(ElementType elementType, ConditionFormulaType formula, int value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            DateTime remain = DateTime.Today;

            // Example: today the 10th with value 2 gives the 12th at 00:00.
            remain = remain.AddDays(Convert.ToDouble(value));

            // 当日中＝本日＋１日
            if (formula == ConditionFormulaType.LessThanOrEqual)
            {
                // The operator stays "or less" while the bound becomes the 13th at 00:00, so a
                // start at any time on the 12th still matches.
                remain = remain.AddDays(1);
            }

            // UTC統一修正 STEP.2
            remain = remain.ToUniversalTime();

            // For less-than the bound stays at the 12th at 00:00, so starts on the 12th itself do
            // not match.
            SetParamForDateTime(formula, remain, conditionPattern);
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
                // The list is created on first use, and later calls append to it.
                WhereParams = new List<DataFilters>();
            }
            //条件と join
            WhereParams.Add(new DataFilters() { Target = new WhereTargetData() { TargetField = new TargetColumn("svcprof.ServiceStartDate", ParamValueType, BitComparison, InitialValue), Formula = formula, ParamValue = value }, Join = join });
        }
    }
}

/*
 * Builds a filter that compares a service profile's end date with a bound counted back a whole
 * number of days from today. The constructor takes the last second of today and subtracts value
 * days. It then adjusts the bound and the operator for the strict and non-strict less-than cases,
 * converts the bound to UTC and passes it with the operator pattern to SetParamForDateTime.
 * SetParam appends one filter on svcprof.ServiceEndDate to WhereParams, creating the list on first
 * use.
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
    /// 本日から提供期限切れ日までの日数で絞り込む条件を指定します。
    /// </summary>
    [Condition(TargetType = ConditionTargetType.DaysFromServiceEnd, ValueType = typeof(Int32))]
    public class DaysFromServiceEnd : ServiceProfile
    {

        /// <summary>
        /// 引数情報を指定して、<see cref="DaysFromServiceEnd"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="elementType">要素の種類。</param>
        /// <param name="value">条件の比較値。</param>
        /// <param name="formula">条件値計算式。</param>
        /// <param name="conditionPattern">条件で使用する演算子のパターン</param>
        [SupportComparisonValidiate, ConditionInitializer]
        public DaysFromServiceEnd(ElementType elementType, ConditionFormulaType formula, int value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // DateTime.Today is local midnight with Kind Local, which is what lets ToUniversalTime
            // below convert it from local time.
            DateTime remain = DateTime.Today;

            // These three steps move the bound to 23:59:59 today, so any time during a day counts
            // as that day. Example: today the 10th gives the 10th at 23:59:59.
            remain = remain.AddHours(23);
            remain = remain.AddMinutes(59);
            remain = remain.AddSeconds(59);
            // The day count is subtracted, not added. With value 3 the bound becomes the 7th at
            // 23:59:59, and a negative value moves it into the future instead.
            remain = remain.AddDays(Convert.ToDouble(value * -1));

            // Any operator other than the two less-than cases passes through unchanged, with the
            // unshifted bound.
            ConditionFormulaType convFormula = formula;
            switch (formula)
            {
                // Example: "or less" against the 7th at 23:59:59 becomes strictly less than that
                // same instant.
                case ConditionFormulaType.LessThanOrEqual:
                    // 「以下」の場合は、「未満」に変換して比較する。
                    convFormula = ConditionFormulaType.LessThan;
                    break;
                // The bound moves one day earlier and the operator becomes "or less". In the example
                // that is the 6th at 23:59:59.
                case ConditionFormulaType.LessThan:
                    // 「未満」の場合は、「以下」に変換して比較する。
                    remain = remain.AddDays(-1);
                    convFormula = ConditionFormulaType.LessThanOrEqual;
                    break;
            }
            // UTC統一修正 STEP.2
            remain = remain.ToUniversalTime();

            // At this point remain is in UTC, and the caller's conditionPattern is passed on
            // unchanged.
            SetParamForDateTime(convFormula, remain, conditionPattern);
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
                // The list is kept once it has been created, so each further SetParam call adds a
                // filter next to the earlier ones.
                WhereParams = new List<DataFilters>();
            }
            //条件と join
            WhereParams.Add(new DataFilters() { Target = new WhereTargetData() { TargetField = new TargetColumn("svcprof.ServiceEndDate", ParamValueType, BitComparison, InitialValue), Formula = formula, ParamValue = value }, Join = join });
        }
    }
}

/*
 * Builds a filter that compares a service profile's end date with a bound a given number of days
 * after today. The constructor takes the last second of today, adds value days and moves the bound
 * back one day for a strict less-than. It then converts the bound to UTC and passes the operator,
 * bound and pattern to SetParamForDateTime. SetParam appends one filter on svcprof.ServiceEndDate
 * to WhereParams.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Condition;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// 本日から提供期限切れ日までの日数で絞り込む条件を指定します。
    /// </summary>
    [Condition(TargetType = ConditionTargetType.DaysToServiceEnd, ValueType = typeof(Int32))]
    public class DaysToServiceEnd : ServiceProfile
    {
        /// <summary>
        /// 引数情報を指定して、<see cref="DaysToServiceEnd"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="elementType">要素の種類。</param>
        /// <param name="value">条件値。</param>
        /// <param name="formula">条件値計算式。</param>
        /// <param name="conditionPattern">条件式で使用される演算子のパターン</param>

        [ConditionInitializer, SupportComparisonValidiate]
        public DaysToServiceEnd(ElementType elementType, ConditionFormulaType formula, int value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            DateTime remain = DateTime.Today;

            // Starting from 23:59:59 rather than midnight makes the whole of a day count. Example:
            // today the 10th with value 5 gives the 15th at 23:59:59.
            remain = remain.AddHours(23);
            remain = remain.AddMinutes(59);
            remain = remain.AddSeconds(59);
            remain = remain.AddDays(Convert.ToDouble(value));

            // Unlike DaysFromServiceEnd, the operator is kept and only the bound moves. Example:
            // less than with value 5 compares against the 14th at 23:59:59, so end dates on the
            // 15th do not match.
            if (formula == ConditionFormulaType.LessThan)
            {
                remain = remain.AddDays(-1);
            }

            // UTC統一修正 STEP.2
            remain = remain.ToUniversalTime();

            // The bound is in UTC here. "Or less" and every other operator use the unshifted
            // bound.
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
                WhereParams = new List<DataFilters>();
            }

            // Each call adds one more filter, and join says how it combines with the filter added
            // before it.
            WhereParams.Add(new DataFilters() { Target = new WhereTargetData() { TargetField = new TargetColumn("svcprof.ServiceEndDate", ParamValueType, BitComparison, InitialValue), Formula = formula, ParamValue = value }, Join = join });
        }
    }
}

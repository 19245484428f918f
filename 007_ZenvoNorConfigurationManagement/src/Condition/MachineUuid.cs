/*
 * Builds a filter that matches a managed machine by its UUID. The constructor calls SetParam once
 * with a null join. SetParam appends a WhereTargetData filter on mac.Uuid to WhereParams, creating
 * the list on first use.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

using ZenvoNor.ConfigurationManagement.Condition;


namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// 管理対象サーバとして登録してあるサーバのUUIDを指定します。
    /// </summary>
    [Condition(TargetType = ConditionTargetType.MachineUuid, ValueType = typeof(Guid))]
    public class MachineUuid : Machine
    {
        /// <summary>
        /// 引数情報を指定して、<see cref="MachineUuid"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="elementType">要素の種類。</param>
        /// <param name="formula">条件値計算式。</param>
        /// <param name="value">条件値。</param>
        /// <param name="conditionPattern"></param>
        [ConditionInitializer, SupportComparisonValidiate]
        public MachineUuid(ElementType elementType, ConditionFormulaType formula, Guid value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // The Guid is passed straight through with the caller's operator. Unlike the date
            // conditions, no conversion or shifting is applied.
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
            if (WhereParams == null)
            {
                // Later SetParam calls append to this list, each with its own join to the filter
                // before it.
                WhereParams = new List<DataFilters>();
            }
            //条件と join
            WhereParams.Add(new DataFilters() { Target = new WhereTargetData() { TargetField = new TargetColumn("mac.Uuid", ParamValueType, BitComparison, InitialValue), Formula = formula, ParamValue = value }, Join = join });
        }
    }
}

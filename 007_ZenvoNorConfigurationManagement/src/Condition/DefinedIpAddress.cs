/*
 * Builds a condition on the IP addresses registered in a definition, compared against a string
 * value. The constructor hands the operator, value and pattern to SetParamForIPAddress. SetParam
 * stores each filter on ipdef.IpAddress in HavingParams, wrapped in HavingTargetData, rather than
 * in WhereParams, and creates the list on first use.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// SAA 定義に登録されている IP アドレスのいずれかを指定します。
    /// 
    /// この条件と「パラメータ値をフィルタする条件」を使って、
    /// 特定の IP アドレスの SAA を抽出することができます。
    /// </summary>
    [Condition(TargetType = ConditionTargetType.IpAddressDefinition, ValueType = typeof(System.String))]
    public class DefinedIpAddress : IpAddressDefinition
    {

        /// <summary>
        /// 引数情報を指定して、<see cref="DefinedIpAddress"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="elementType">要素の種類。</param>
        /// <param name="value">条件の比較値。</param>
        /// <param name="formula">条件値計算式。</param>
        /// <param name="conditionPattern">文字列比較条件モード</param>
        [SupportComparisonValidiate, ConditionInitializer]
        public DefinedIpAddress(ElementType elementType, ConditionFormulaType formula, string value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // The pattern is used only at this point. SetParam itself takes just the operator, the
            // value and a join.
            SetParamForIPAddress(formula, value, conditionPattern);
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
                // Unlike the service-profile date conditions, this filter goes into HavingParams
                // and not WhereParams. Repeated calls append to the same list.
                HavingParams = new List<DataFilters>();
            }
            //条件と join
            HavingParams.Add(new DataFilters() { Target = new HavingTargetData() { TargetField = new TargetColumn("ipdef.IpAddress", ParamValueType, BitComparison, InitialValue), Formula = formula, ParamValue = value }, Join = join });
        }
    }
}

/*
 * Defines the asset-number search condition, a string condition under MachineSettings. Unlike the
 * date condition, its filters go to the HAVING list. Its constructor stores the given string as a
 * single filter, without date or range expansion.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Proxies;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// アセット管理番号
    /// </summary>
    [Condition(
        TargetType = (
            ConditionTargetType.Range | // 検索の際として利用
            ConditionTargetType.String) // 文字列型
        , ValueType = typeof(String))] // 値のタイプ
    public class AssetNo : MachineSettings
    {
        #region SetParamメソッド
        /// <summary>
        /// SQLパラメータ設定処理
        /// </summary>
        /// <param name="formula">比較演算</param>
        /// <param name="value">条件パラメータ</param>
        /// <param name="join">結合演算方法</param>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            // HavingParams starts as null, so the first call creates it and later calls append to
            // the same list.
            if (HavingParams == null)
            {
                HavingParams = new List<DataFilters>();
            }
            // Each call adds one HAVING filter on column macset.AssetNo. The value type is String,
            // which Initialize read from the Condition attribute during the base constructor.
            HavingParams.Add(new DataFilters()
            {
                Target = new HavingTargetData()
                {
                    TargetField = new TargetColumn("macset.AssetNo" ,ParamValueType, BitComparison, InitialValue), 
                    Formula = formula, 
                    ParamValue = value },
                Join = join
            });
        }
        #endregion
        
        #region コンストラクタ
        /// <summary>
        /// アセット管理番号
        /// </summary>
        /// <param name="elementType">ベースとなるElementType</param>
        /// <param name="formula">文字列型の比較演算子</param>
        /// <param name="value">パラメータ</param>
        /// <param name="conditionPattern">Contains,EndWith,StartWith(半角'*'記号)利用判定、テキスト入力の場合の入力上限超過等チェック、SQLロジック管理情報</param>
        [ConditionInitializer()]
        [SupportComparisonValidiate()]
        public AssetNo(ElementType elementType, ConditionFormulaType formula, String value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // The only filter carries no join, and the formula and string reach it exactly as
            // given.
            this.SetParam(formula, value, default(ConditionJoinType?));
        }
        #endregion
    }
}

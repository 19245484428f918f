/*
 * Defines the date-time search condition on the accept date. EventHistory is an abstract base that
 * only forwards the ElementType to ParamCondition. When the object is created through the proxy
 * from ParamCondition's ClassCallIntercept attribute, the constructor's two attributes check the
 * formula and load initial data. The constructor then expands the DateTime into one or two WHERE
 * filters through SetParamForDateTime. That method calls back into this class's SetParam once for
 * each bound.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;
using ZenvoNor.ConfigurationManagement.Condition.Core;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// 予告ログの受付日時の抽象クラス
    /// </summary>
    public abstract class EventHistory : ParamCondition
    {
        #region コンストラクタ
        /// <summary>
        /// ベースとなるElementTypeを元にした条件初期化処理用コンストラクタ
        /// </summary>
        /// <param name="elementType">ベースとなるElementType</param>
        public EventHistory(ElementType elementType) : base(elementType) { }
        #endregion
    }
    /// <summary>
    /// 予告ログの受付日付
    /// </summary>
    [Condition(
        TargetType = (
            ConditionTargetType.Range | // 検索の際として利用
            ConditionTargetType.DateTime // 日付型
            )
        , ValueType = typeof(DateTime))] // 値のタイプ
    public class AcceptDate : EventHistory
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
            // The list stays null until the first filter is added, so it is created here on first
            // use. The two-bound cases of SetParamForDateTime call this method twice, and both
            // filters land in the same list.
            if (WhereParams == null)
            {
                WhereParams = new List<DataFilters>();
            }
            // Each call appends one WHERE filter on column evthis.AcceptDate. ParamValueType is
            // already DateTime here, because ParamCondition's constructor ran Initialize before
            // this constructor body.
            WhereParams.Add(new DataFilters()
            {
                Target = new WhereTargetData()
                {
                    TargetField = new TargetColumn("evthis.AcceptDate", ParamValueType, BitComparison, InitialValue), 
                    Formula = formula, ParamValue = value
                },
                Join = join
            });
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 予告ログの受付日
        /// </summary>
        /// <param name="elementType">ベースとなるElementType</param>
        /// <param name="formula">日付型の比較演算子(文字列演算子含む)</param>
        /// <param name="value">日付型</param>
        /// <param name="conditionPattern">Contains,EndWith,StartWith(半角'*'記号)利用判定、テキスト入力の場合の入力上限超過等チェック、SQLロジック管理情報</param>
        [SupportComparisonValidiate()]
        [ConditionInitializer()]
        public AcceptDate(ElementType elementType, ConditionFormulaType formula, DateTime value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // For example, Between with 10:00:05.400 yields two filters: >= 10:00:05.000 with no
            // join, then <= 10:00:05.997 joined by And.
            this.SetParamForDateTime(formula, value, conditionPattern);
        }
        #endregion
    }
}

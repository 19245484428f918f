/*
 * Groups terminal-setting conditions under the abstract MachineSettings base, which only forwards
 * the ElementType to ParamCondition. Administrator is a string condition whose filters go to the
 * HAVING list on column macset.Administrator. Construction runs the formula check and the
 * initial-data load through the proxy. The constructor then stores the string as one filter.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Proxies;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// 端末設定特定の抽象クラス
    /// </summary>
    public abstract class MachineSettings : ParamCondition
    {
        #region コンストラクタ
        /// <summary>
        /// ベースとなるElementTypeを元にした条件初期化処理用コンストラクタ
        /// </summary>
        /// <param name="elementType">ベースとなるElementType</param>
        public MachineSettings(ElementType elementType) : base(elementType) { }
        #endregion
    }

    /// <summary>
    /// 管理者名
    /// </summary>
    [Condition(
        TargetType = (
            ConditionTargetType.Range | // 検索の際として利用
            ConditionTargetType.String) // 文字列型
        , ValueType = typeof(String))] // 値のタイプ
    public class Administrator : MachineSettings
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
            // The HAVING list is created on first use, and each later call appends to it.
            if (HavingParams == null)
            {
                HavingParams = new List<DataFilters>();
            }
            // ParamValueType is String here. Initialize read it from the Condition attribute
            // during the base constructor, before this method is first reached.
            HavingParams.Add(new DataFilters()
            {
                Target = new HavingTargetData()
                {
                    TargetField = new TargetColumn("macset.Administrator", ParamValueType, BitComparison, InitialValue),
                    Formula = formula,
                    ParamValue = value
                },
                Join = join
            });
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 管理者名
        /// </summary>
        /// <param name="elementType">ベースとなるElementType</param>
        /// <param name="formula">文字列型の比較演算子</param>
        /// <param name="value">パラメータ</param>
        /// <param name="conditionPattern">Contains,EndWith,StartWith(半角'*'記号)利用判定、テキスト入力の場合の入力上限超過等チェック、SQLロジック管理情報</param>
        [SupportComparisonValidiate()]
        [ConditionInitializer()]
        public Administrator(ElementType elementType, ConditionFormulaType formula, String value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // Adds a single filter with a null join, and the string and formula are stored exactly
            // as given.
            this.SetParam(formula, value, null);
        }
        #endregion
    }
}

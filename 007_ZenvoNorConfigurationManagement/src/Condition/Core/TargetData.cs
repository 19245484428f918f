using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace ZenvoNor.ConfigurationManagement.Condition.Core
{
    /// <summary>
    /// 検索条件の比較条件の基底クラス（WHERE用、HAVING用の共通部分）
    /// </summary>
    public abstract class TargetData
    {
        /// <summary>
        /// 否定の比較演算子
        /// </summary>
        private static readonly ConditionFormulaType[] _negativeFormulas = new ConditionFormulaType[]
        {
            ConditionFormulaType.NotEqual,
            ConditionFormulaType.NotMatch,
            ConditionFormulaType.NotAny,
            ConditionFormulaType.NotEmpty
        };

        private object _paramValue;

        /// <summary>
        /// 比較対象の項目
        /// </summary>
        public TargetColumn TargetField { get; set; }

        /// <summary>
        /// 比較演算子
        /// </summary>
        public ConditionFormulaType Formula { get; set; }

        /// <summary>
        /// 比較値（未設定の場合は対象項目の初期値）
        /// </summary>
        public object ParamValue
        {
            get
            {
                if (_paramValue == null && TargetField != null)
                {
                    return TargetField.InitialValue;
                }
                return _paramValue;
            }
            set { _paramValue = value; }
        }

        /// <summary>
        /// 条件式パターンリスト（{0}:対象項目、{1}:比較値）
        /// </summary>
        protected internal abstract Dictionary<ConditionFormulaType, string> ConditionFormatPatternList { get; }

        /// <summary>
        /// 条件式生成
        /// </summary>
        /// <param name="setValue">クエリパラメータに設定する予定の値</param>
        /// <returns>処理結果</returns>
        protected internal abstract StringBuilder createExpression(string setValue);

        /// <summary>
        /// 比較値をクエリパラメータ名として条件式を取得する
        /// </summary>
        /// <param name="setValue">クエリパラメータ名（@付き）</param>
        /// <returns>条件式</returns>
        public StringBuilder GetExpression(string setValue)
        {
            return createExpression(setValue);
        }

        /// <summary>
        /// 条件初期化データで固定された比較値の条件式を取得する。
        /// 比較値は数値(列挙値を含む)、真偽値に限る。
        /// </summary>
        /// <returns>条件式</returns>
        public StringBuilder GetExpression()
        {
            object value = this.ParamValue;
            string literal;
            if (value == null)
            {
                literal = "NULL";
            }
            else if (value is bool)
            {
                literal = ((bool)value) ? "1" : "0";
            }
            else if (value is Enum)
            {
                literal = Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            }
            else if (value is int || value is long || value is short || value is byte || value is double || value is decimal)
            {
                literal = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            else
            {
                throw new NotSupportedException(string.Format(
                    "a fixed condition value must be numeric. [ target = {0} ], [ value type = {1} ]",
                    this.TargetField.Name, value.GetType().FullName));
            }
            return createExpression(literal);
        }

        /// <summary>
        /// パターンリストから比較演算子の式を作成する
        /// </summary>
        /// <param name="expBuilder">作成先</param>
        /// <param name="setValue">比較値</param>
        /// <returns>処理結果</returns>
        protected internal StringBuilder createExpression_PatternConverter(StringBuilder expBuilder, string setValue)
        {
            string format;
            if (!this.ConditionFormatPatternList.TryGetValue(this.Formula, out format))
            {
                throw new NotSupportedException(string.Format(
                    "the comparison is not supported for this condition. [ formula = {0} ], [ target = {1} ]",
                    this.Formula, this.TargetField.Name));
            }
            expBuilder.AppendFormat(format, this.TargetField.Name, setValue);
            return expBuilder;
        }

        /// <summary>
        /// 否定の比較では値を持たない（NULLの）行も一致とする
        /// </summary>
        /// <param name="expBuilder">作成済みの式</param>
        /// <param name="formula">比較演算子</param>
        /// <returns>処理結果</returns>
        protected internal StringBuilder createExpression_SpecialExpression(StringBuilder expBuilder, ConditionFormulaType formula)
        {
            if (expBuilder.Length == 0)
            {
                return expBuilder;
            }
            if (IsNegativeFormula(formula) && formula != ConditionFormulaType.NotEmpty)
            {
                return new StringBuilder(string.Format("({0} OR {1} IS NULL)", expBuilder, this.TargetField.Name));
            }
            return expBuilder;
        }

        /// <summary>
        /// 否定の比較演算子か
        /// </summary>
        /// <param name="formula">比較演算子</param>
        /// <returns>否定の場合true</returns>
        public static bool IsNegativeFormula(ConditionFormulaType formula)
        {
            return Array.IndexOf(_negativeFormulas, formula) >= 0;
        }

        /// <summary>
        /// クエリパラメータ名を作成する（条件グループ番号、条件指定順序、条件内の番号から一意）
        /// </summary>
        /// <param name="conditionGroup">条件グループ番号(1～999)</param>
        /// <param name="conditionOrder">条件指定順序(1～999)</param>
        /// <param name="index">条件内の番号(0～99)</param>
        /// <returns>クエリパラメータ名（@なし）</returns>
        public static string CreateQueryParameterName(int conditionGroup, int conditionOrder, int index)
        {
            if (conditionGroup < (int)BaseCondition.CONDITION_GROUP_RANGE.MIN || conditionGroup > (int)BaseCondition.CONDITION_GROUP_RANGE.MAX)
            {
                throw new ArgumentOutOfRangeException("conditionGroup", conditionGroup, "condition group number is outside the range.");
            }
            if (conditionOrder < (int)BaseCondition.CONDITION_ORDER_RANGE.MIN || conditionOrder > (int)BaseCondition.CONDITION_ORDER_RANGE.MAX)
            {
                throw new ArgumentOutOfRangeException("conditionOrder", conditionOrder, "condition order number is outside the range.");
            }
            if (index < 0 || index > 99)
            {
                throw new ArgumentOutOfRangeException("index", index, "condition index is outside the range.");
            }
            return string.Format(CultureInfo.InvariantCulture, "cnd{0:D3}_{1:D3}_{2:D2}", conditionGroup, conditionOrder, index);
        }
    }
}

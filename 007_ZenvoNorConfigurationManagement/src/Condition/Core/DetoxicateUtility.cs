using System;
using System.Globalization;

namespace ZenvoNor.ConfigurationManagement.Condition.Core
{
    /// <summary>
    /// 検索条件の比較値をクエリパラメータに渡せる形に整える
    /// </summary>
    internal static class DetoxicateUtility
    {
        /// <summary>
        /// 文字列をその項目の型の値に変換する
        /// </summary>
        /// <param name="value">文字列</param>
        /// <param name="type">項目の型</param>
        /// <returns>変換した値</returns>
        internal static object ConvertStringToTrueValue(string value, Type type)
        {
            if (type == null || type == typeof(string))
            {
                return value;
            }
            if (type == typeof(Guid))
            {
                return new Guid(value);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, value);
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// LIKEで比較する演算子の場合、文字列をLIKEの文字としてエスケープし、一致させる位置にワイルドカードを付ける
        /// </summary>
        /// <param name="formula">比較演算子</param>
        /// <param name="value">比較値</param>
        /// <returns>クエリパラメータに渡す値</returns>
        internal static object GetSqlRevisedStringValue(ConditionFormulaType formula, object value)
        {
            string text = value as string;
            if (text == null)
            {
                return value;
            }
            switch (formula)
            {
                case ConditionFormulaType.BeginWith:
                    return escapeLike(text) + "%";
                case ConditionFormulaType.EndsWith:
                    return "%" + escapeLike(text);
                case ConditionFormulaType.Match:
                case ConditionFormulaType.NotMatch:
                    return "%" + escapeLike(text) + "%";
                default:
                    return text;
            }
        }

        /// <summary>
        /// LIKEの特殊文字（[ % _）を文字そのものとして扱うようにする
        /// </summary>
        private static string escapeLike(string text)
        {
            return text.Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]");
        }
    }
}

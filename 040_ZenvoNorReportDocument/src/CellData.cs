/*
 * Holds one report cell: a column key, a type tag, the value kept as a string and a double used
 * for charts. The constructor is private, so every cell comes from a public New overload. Each
 * overload chooses the type and the numeric value, then passes them to the private four-argument
 * New. String cells carry -1 as their numeric value, so a chart reader has to check Type rather
 * than trust that number.
 */
using System;

namespace ZenvoNor.ReportDocument
{
    public class CellData
    {
        public string ColumnKey { get; set; }
        public CellDataType Type { get; set; }
        //　個別レポートと互換するため、本来の型をそのまま文字列として保存
        public string Value { get; set; }
        //　グラフ作成に使われる実際数値
        public double NumericValue { get; set; }
        //　コンストラクタをプライベートのみに設定 → Newメソッドを介してインスタンスを作成させる
        private CellData(){}
        public static CellData New(string columnKey, string value)
        {   //　文字列を実際数値に変換しようとする
            double numeric;
            // TryParse uses the current culture. A null or unparsable value such as "abc" becomes
            // a String cell with NumericValue -1. With '.' as the decimal separator, "3.50"
            // becomes a Number cell whose Value is re-formatted to "3.5".
            if (!double.TryParse(value, out numeric))
            {   //　失敗 → 数値以外　→　CellDataType.Stringで作成（実際数値は意味がないため-1）
                return New(columnKey, CellDataType.String, value, -1);
            }   //　成功 → ２パラメータの数値専用で作成
            return New(columnKey, numeric);
        }
        public static CellData New(string columnKey, double value)
        {   //　数値はそのまま実際数値としてセット、型はCellDataType.Number、Valueは実際数値の文字列
            return New(columnKey, CellDataType.Number, value.ToString(), value);
        }
        public static CellData New(string columnKey, DateTime value)
        {   //　時刻はローカル時刻に変換したOA日付のDouble値として変換
            // ToLocalTime treats a DateTime of Unspecified kind as UTC before the OA-date
            // conversion.
            double time = value.ToLocalTime().ToOADate();
            return New(columnKey, CellDataType.Time, time.ToString(), time);
        }
        public static CellData New(string columnKey, object value)
        {   //　object型はToString()したのち、文字列として保存　→　実際数値は意味がないため-1
            // A null value throws here, unlike the string overload.
            return New(columnKey, CellDataType.String, value.ToString(), -1);
        }
        public static CellData New(string columnKey, CellData srcCellData)
        {   //　既存のCellDataクラスのインスタンスをコピーする
            return New(columnKey, srcCellData.Type, srcCellData.Value, srcCellData.NumericValue);
        }
        //　このメソッドが最終的なインスタンスを作成
        private static CellData New(string columnKey, CellDataType type, string value, double numericValue)
        {
            return new CellData
            {
                ColumnKey = columnKey,
                Type = type,
                Value = value,
                NumericValue = numericValue
            };
        }
    }
}

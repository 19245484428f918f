/*
 * Reads and writes sheet-qualified absolute A1 references: sheet text, an exclamation mark, then
 * dollar-marked column letters and row numbers. It builds on the column and row fields and the
 * letter conversion of Reference. Parse tries the two-cell range pattern first and falls back to
 * ParseCell. Both keep the sheet text exactly as written, then SetSheetName derives the unquoted
 * name from it. ToString writes from SheetNameText, so quoting survives a parse and format round
 * trip. The static New and NewCell hide the base factories, so callers get a FormulaReference, or
 * null when parsing fails.
 */
using System.Text.RegularExpressions;

namespace ZenvoNor.ReportDocument
{
    public class FormulaReference : Reference
    {
        #region properties
        /// <summary>シート名</summary>
        public string SheetName { get; set; }

        /// <summary>シート名テキスト</summary>
        public string SheetNameText { get; set; }
        #endregion

        #region public method
        /// <summary>表示文字列に変換する</summary>
        /// <returns>"Sheet1!$B$2" or "Sheet1!$B$2:$C$3"</returns>
        public override string ToString()
        {
            // When start and end match on both axes the reference prints as one cell: column 2,
            // row 2 with sheet text Sheet1 gives Sheet1!$B$2. Any difference prints the range
            // form.
            return this.ColumnStart != this.ColumnEnd || this.RowStart != this.RowEnd
                ? FormulaReference.ToString(this.SheetNameText, this.ColumnStart, this.RowStart, this.ColumnEnd, this.RowEnd)
                : FormulaReference.ToString(this.SheetNameText, this.ColumnStart, this.RowStart);
        }

        /// <summary>表示文字列に変換する</summary>
        /// <param name="sheetNameText">シート名テキスト</param>
        /// <param name="columnIndex">列の順序</param>
        /// <param name="rowIndex">行（1オロジン）</param>
        /// <returns>"Sheet1!$B$2"</returns>
        public static string ToString(string sheetNameText, uint columnIndex, uint rowIndex)
        {
            return string.Format("{0}!${1}${2}", sheetNameText, Reference.ToColumnChar(columnIndex), rowIndex);
        }

        /// <summary>表示文字列に変換する</summary>
        /// <param name="sheetNameText">シート名テキスト</param>
        /// <param name="columnStart">左端の列の順序</param>
        /// <param name="rowStart">上端の行（1オロジン）</param>
        /// <param name="columnEnd">右端の列の順序</param>
        /// <param name="rowEnd">下端の行（1オロジン）</param>
        /// <returns>"Sheet1!$B$2:$C$3"</returns>
        public static string ToString(string sheetNameText, uint columnStart, uint rowStart, uint columnEnd, uint rowEnd)
        {
            return string.Format("{0}!${1}${2}:${3}${4}",
                sheetNameText, Reference.ToColumnChar(columnStart), rowStart, Reference.ToColumnChar(columnEnd), rowEnd);
        }

        /// <summary>文字列を解析する</summary>
        /// <param name="s">文字列（"Sheet1!$B$2" or "Sheet1!$B$2:$C$3"）</param>
        /// <returns>成功：true</returns>
        public override bool Parse(string s)
        {
            if (s == null)
            {
                return false;
            }

            // The pattern is anchored at both ends, so the whole string must fit. The sheet group
            // is greedy, so for a!b!$A$1:$B$2 the sheet text is a!b. Letter case is ignored, and
            // ToColumnIndex upper-cases the letters.
            var m = Regex.Match(s, @"^(.+)!\$([A-Z]+)\$([0-9]+):\$([A-Z]+)\$([0-9]+)$", RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                // With no range match the string is retried as one cell, and that result becomes
                // the result of Parse.
                return this.ParseCell(s);
            }

            this.SheetNameText = m.Groups[1].Value;
            this.ColumnStart = Reference.ToColumnIndex(m.Groups[2].Value);
            this.ColumnEnd = Reference.ToColumnIndex(m.Groups[4].Value);
            // uint.Parse throws an OverflowException for digit runs beyond the uint range instead
            // of returning false.
            this.RowStart = uint.Parse(m.Groups[3].Value);
            this.RowEnd = uint.Parse(m.Groups[5].Value);
            // Rows are 1-based, and since these are unsigned this only rejects row 0. The fields
            // are already set when false is returned, and New discards such an object.
            if (RowStart <= 0 || RowEnd <= 0)
            {
                return false;
            }

            // SheetName is set only on success, so a failed parse leaves it unchanged.
            this.SetSheetName();
            return true;
        }

        /// <summary>文字列を１セルとして解析する</summary>
        /// <param name="s">文字列（"Sheet1!$B$2"）</param>
        /// <returns>成功：true</returns>
        public override bool ParseCell(string s)
        {
            if (s == null)
            {
                return false;
            }

            var m = Regex.Match(s, @"^(.+)!\$([A-Z]+)\$([0-9]+)$", RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                return false;
            }

            this.SheetNameText = m.Groups[1].Value;
            this.ColumnStart = Reference.ToColumnIndex(m.Groups[2].Value);
            // A single cell is stored as a range whose start and end coincide, which is what
            // IsCell and ToString test.
            this.ColumnEnd = this.ColumnStart;
            this.RowStart = uint.Parse(m.Groups[3].Value);
            this.RowEnd = this.RowStart;
            if (RowStart <= 0 || RowEnd <= 0)
            {
                return false;
            }

            this.SetSheetName();
            return true;
        }

        /// <summary>シート名テキストからシート名を解析する</summary>
        private void SetSheetName()
        {
            // "'Sheet 1'" を "Sheet 1" に
            // "'Sheet '' 1'" を "Sheet ' 1" に
            if (this.SheetNameText.StartsWith("'") && this.SheetNameText.EndsWith("'"))
            {
                // Drops the surrounding quotes and collapses each doubled quote to one; text
                // without both quotes is used as it is.
                this.SheetName = this.SheetNameText.Substring(1, this.SheetNameText.Length - 2).Replace("''", "'");
            }
            else
            {
                this.SheetName = this.SheetNameText;
            }
        }

        /// <summary>文字列を解析して作成する</summary>
        /// <param name="s">文字列（"SheetName!$B$2" or "SheetName!$B$2:$C$3"）</param>
        /// <returns>解析済み領域オブジェクト</returns>
        public new static FormulaReference New(string s)
        {
            var r = new FormulaReference();
            // Returns null rather than a partly filled object when Parse fails.
            return r.Parse(s) ? r : null;
        }

        /// <summary>文字列を解析して１セルとして作成する</summary>
        /// <param name="s">文字列（"SheetName!$B$2"）</param>
        /// <returns>解析済み領域オブジェクト</returns>
        public new static FormulaReference NewCell(string s)
        {
            var r = new FormulaReference();
            return r.ParseCell(s) ? r : null;
        }
        #endregion
    }
}

/*
 * Models a rectangular block of cells by 1-based start and end column indexes and row numbers, and
 * converts between those numbers and A1 text such as B2 or B2:C3. Parse looks for a range and
 * falls back to ParseCell. Both are virtual, so a derived class's overrides are also used by that
 * fallback call. The factories either parse text and return null on failure, or build from numbers
 * without checks. ToColumnIndex and ToColumnChar convert between letters and indexes in base 26
 * with no zero digit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ZenvoNor.ReportDocument
{
    public class Reference
    {
        #region touple related definition
        /// <summary>列の個数</summary>
        private const uint columnCharCount = 'Z' - 'A' + 1;

        /// <summary>列タプルの起点</summary>
        private const char columnCharStart = 'A';
        #endregion

        #region properties
        /// <summary>左端Index</summary>
        public uint ColumnStart { get; set; }

        /// <summary>右端Index</summary>
        public uint ColumnEnd { get; set; }

        /// <summary>上端行</summary>
        public uint RowStart { get; set; }

        /// <summary>下端行</summary>
        public uint RowEnd { get; set; }
        #endregion

        #region public method
        /// <summary>1セルであるか判定する</summary>
        /// <returns>1セルであればtrue</returns>
        public bool IsCell
        {
            get { return this.ColumnStart == this.ColumnEnd && this.RowStart == this.RowEnd; }
        }

        /// <summary>指定の範囲に全てあるか判定する</summary>
        /// <param name="r">指定の範囲</param>
        /// <returns>指定の範囲に全てあればtrue</returns>
        public bool IsInsideOf(Reference r)
        {
            // Inclusive on all four edges, so a block is inside itself. Both blocks are taken to
            // have start not past end.
            return this.ColumnStart >= r.ColumnStart && this.ColumnEnd <= r.ColumnEnd
                && this.RowStart >= r.RowStart && this.RowEnd <= r.RowEnd;
        }

        /// <summary>指定の範囲から外れているか判定する</summary>
        /// <param name="r">指定の範囲</param>
        /// <returns>指定の範囲から外れていればtrue</returns>
        public bool IsOutsideOf(Reference r)
        {
            // True only when the blocks share no cell; a block that partly overlaps r is neither
            // inside nor outside it.
            return this.ColumnStart > r.ColumnEnd || this.ColumnEnd < r.ColumnStart
                || this.RowStart > r.RowEnd || this.RowEnd < r.RowStart;
        }

        /// <summary>表示文字列に変換する</summary>
        /// <returns>"B2" or "B2:C3"</returns>
        public override string ToString()
        {
            // Same single-or-range choice as the sheet-qualified form, without sheet text or
            // dollar signs: columns 2 to 3 and rows 2 to 3 give B2:C3.
            return this.ColumnStart != this.ColumnEnd || this.RowStart != this.RowEnd
                ? ToString(this.ColumnStart, this.RowStart, this.ColumnEnd, this.RowEnd)
                : Reference.ToString(this.ColumnStart, this.RowStart);
        }

        /// <summary>表示文字列に変換する</summary>
        /// <param name="columnIndex">列の順序</param>
        /// <param name="rowIndex">行（1オロジン）</param>
        /// <returns>"B2"</returns>
        public static string ToString(uint columnIndex, uint rowIndex)
        {
            return string.Format("{0}{1}", Reference.ToColumnChar(columnIndex), rowIndex);
        }

        /// <summary>表示文字列に変換する</summary>
        /// <param name="columnStart">左端の列の順序</param>
        /// <param name="rowStart">上端の行（1オロジン）</param>
        /// <param name="columnEnd">右端の列の順序</param>
        /// <param name="rowEnd">下端の行（1オロジン）</param>
        /// <returns>"B2:C3"</returns>
        public static string ToString(uint columnStart, uint rowStart, uint columnEnd, uint rowEnd)
        {
            return string.Format("{0}{1}:{2}{3}",
                Reference.ToColumnChar(columnStart), rowStart, Reference.ToColumnChar(columnEnd), rowEnd);
        }

        /// <summary>文字列を解析する</summary>
        /// <param name="s">文字列（"B2" or "B2:C3"）</param>
        /// <returns>成功：true</returns>
        public virtual bool Parse(string s)
        {
            if (s == null)
            {
                return false;
            }

            // Not anchored, so the first letters-digits:letters-digits run anywhere in s is taken
            // and the rest is ignored. Case is ignored.
            var m = Regex.Match(s, @"([A-Z]+)([0-9]+):([A-Z]+)([0-9]+)", RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                return this.ParseCell(s);
            }

            this.ColumnStart = Reference.ToColumnIndex(m.Groups[1].Value);
            this.ColumnEnd = Reference.ToColumnIndex(m.Groups[3].Value);
            // uint.Parse throws an OverflowException for digit runs too large for uint rather than
            // returning false.
            this.RowStart = uint.Parse(m.Groups[2].Value);
            this.RowEnd = uint.Parse(m.Groups[4].Value);
            // Row 0 is the only rejected row value; the columns are not checked.
            return RowStart > 0 && RowEnd > 0;
        }

        /// <summary>文字列を１セルとして解析する</summary>
        /// <param name="s">文字列（"B2"）</param>
        /// <returns>成功：true</returns>
        public virtual bool ParseCell(string s)
        {
            if (s == null)
            {
                return false;
            }

            // Also unanchored: the first run of letters directly followed by digits is taken, so
            // B2:C3 would be read as B2.
            var m = Regex.Match(s, @"([A-Z]+)([0-9]+)", RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                return false;
            }

            this.ColumnStart = Reference.ToColumnIndex(m.Groups[1].Value);
            this.ColumnEnd = this.ColumnStart;
            this.RowStart = uint.Parse(m.Groups[2].Value);
            this.RowEnd = this.RowStart;
            return RowStart > 0 && RowEnd > 0;
        }

        /// <summary>文字列を解析して作成する</summary>
        /// <param name="s">文字列（"B2" or "B2:C3"）</param>
        /// <returns>解析済み領域オブジェクト</returns>
        public static Reference New(string s)
        {
            var r = new Reference();
            return r.Parse(s) ? r : null;
        }

        /// <summary>文字列を解析して１セルとして作成する</summary>
        /// <param name="s">文字列（"B2"）</param>
        /// <returns>解析済み領域オブジェクト</returns>
        public static Reference NewCell(string s)
        {
            var r = new Reference();
            return r.ParseCell(s) ? r : null;
        }

        /// <summary>テュープルから作成する</summary>
        /// <param name="columnStart">左端の列の順序</param>
        /// <param name="columnEnd">右端の列の順序</param>
        /// <param name="rowStart">上端の行（1オロジン）</param>
        /// <param name="rowEnd">下端の行（1オロジン）</param>
        /// <returns>領域オブジェクト</returns>
        public static Reference New(uint columnStart, uint columnEnd, uint rowStart, uint rowEnd)
        {
            // Values are stored as given, with no check that rows are nonzero or that start is not
            // past end.
            return new Reference
            {
                ColumnStart = columnStart,
                ColumnEnd = columnEnd,
                RowStart = rowStart,
                RowEnd = rowEnd
            };
        }

        /// <summary>テュープルから１セルとして作成する</summary>
        /// <param name="columnIndex">列の順序</param>
        /// <param name="rowIndex">行（1オロジン）</param>
        /// <returns>領域オブジェクト</returns>
        public static Reference NewCell(uint columnIndex, uint rowIndex)
        {
            return new Reference
            {
                ColumnStart = columnIndex,
                ColumnEnd = columnIndex,
                RowStart = rowIndex,
                RowEnd = rowIndex
            };
        }

        /// <summary>コピーを作成する</summary>
        /// <param name="r">コピー元オブジェクト</param>
        /// <returns>領域オブジェクト</returns>
        public static Reference New(Reference r)
        {
            // Copies only the four bounds into a plain Reference, so extra data on a derived
            // object, such as sheet text, is not carried over.
            return Reference.New(r.ColumnStart, r.ColumnEnd, r.RowStart, r.RowEnd);
        }
        #endregion

        #region helper method
        /// <summary>A1形式の列の文字列からIndexへ変換する</summary>
        /// <param name="columnChar">A1形式の列文字（"AA"）</param>
        /// <returns>列のIndex（27）</returns>
        protected static uint ToColumnIndex(string columnChar)
        {
            // 分解する
            var chars = columnChar.ToUpperInvariant().ToList();
            // Reversed so that position i holds the letter worth 26 to the power i.
            chars.Reverse();

            // 繰り上げながら、加算する
            uint ret = 0;
            for (int i = 0; i < chars.Count; i++)
            {
                // Each letter counts A=1 through Z=26, so there is no zero digit: AA gives 1*1 +
                // 1*26 = 27, and AZ gives 26 + 26 = 52.
                ret += (uint)(chars[i] - Reference.columnCharStart + 1) * (uint)Math.Pow(Reference.columnCharCount, i);
            }
            return ret;
        }

        /// <summary>結果Indexを列を表す文字列に変換する</summary>
        /// <param name="columnIndex">列の位置Index（54）</param>
        /// <returns>A1形式の列を表す文字列（"CB"）</returns>
        protected static string ToColumnChar(uint columnIndex)
        {
            // 一桁なら作る
            if (columnIndex <= Reference.columnCharCount)
            {
                // Indexes 1 through 26 map straight to A through Z.
                return ((char)(Reference.columnCharStart + columnIndex - 1)).ToString();
            }

            // 分解する
            var chars = new List<char>();
            // Works from the 26-squared position down to the units, so at most three letters are
            // emitted.
            for (int i = 2; i >= 0; i--)
            {
                // i桁目の最大値を算出する
                uint c = 0;
                // c is the smallest value the lower positions must still hold, because each letter
                // is at least 1: 27 for i=2, 1 for i=1, 0 for i=0.
                for (int j = 0; j < i; j++)
                {
                    c += (uint)Math.Pow(Reference.columnCharCount, j);
                }

                // 最大値から丁度
                uint d = (uint)Math.Pow(Reference.columnCharCount, i);
                // o is the first index that needs a letter at position i: 703 (AAA) for i=2 and 27
                // (AA) for i=1.
                uint o = c + d;
                if (columnIndex >= o)
                {
                    // 丁度から後ろがあるなら
                    uint x = columnIndex / d;
                    // A letter cannot go past Z.
                    if (x > Reference.columnCharCount)
                    {
                        x = Reference.columnCharCount;
                    }
                    uint y = columnIndex - x * d;
                    // If too little is left for the lower letters, borrow one. For 52, x=2 and y=0
                    // < 1, so x becomes 1 (A) and y becomes 26 (Z), giving AZ. For 28, x=1 and
                    // y=2, giving AB.
                    if (y < c)
                    {
                        x--;
                        y += d;
                    }

                    // 文字列を作る
                    chars.Add((char)(Reference.columnCharStart + x - 1));
                    columnIndex = y;
                }
            }
            return new string(chars.ToArray());
        }
        #endregion
    }
}

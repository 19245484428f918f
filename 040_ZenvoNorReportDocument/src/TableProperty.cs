/*
 * Describes an Open XML spreadsheet table as a cell block, the row where data begins, and a map
 * from column name to absolute column index. New parses the table's reference through the base
 * Parse and works out the data start from the header row count. It then numbers the declared
 * columns from the left edge. Columns is assigned only in New, so HasColumn and AddColumn depend
 * on objects created there.
 */
using System.Collections.Generic;
using DocumentFormat.OpenXml.Spreadsheet;

namespace ZenvoNor.ReportDocument
{
    public class TableProperty : Reference
    {
        /// <summary>データ行の開始（1オリジン）</summary>
        public uint DataStart { get; set; }

        /// <summary>ヘッダー行の有無</summary>
        public bool HasHeader
        {
            // ヘッダー行・データ行の２行があればある
            get { return this.RowStart < this.DataStart; }
        }

        /// <summary>列名一覧</summary>
        public Dictionary<string, uint> Columns { get; private set; }

        protected TableProperty()
        {
        }

        /// <summary>参照範囲を解析する</summary>
        /// <param name="table">エクセルのテーブル定義</param>
        /// <returns>成功：true</returns>
        public bool ParseReference(Table table)
        {
            // For B2:D10 with no header row count, DataStart is 3; a count of 0 gives 2, and
            // HasHeader is then false. A block with no data row left fails.
            if (!this.Parse(table.Reference))
            {
                return false;
            }

            // ヘッダー行にデータ行をもたない場合は、ヘッダー行の次から
            this.DataStart = table.HeaderRowCount == null
                ? RowStart + 1
                : RowStart + table.HeaderRowCount.Value;

            // ヘッダー行をデータ行と判定した場合、おかしない
            return DataStart <= RowEnd;
        }

        /// <summary>列を追加する</summary>
        /// <param name="columnKey">列の名称</param>
        public void AddColumn(string columnKey)
        {
            // Widens the block right by one and maps the name to the new edge; an existing name is
            // remapped.
            this.ColumnEnd++;
            Columns[columnKey] = this.ColumnEnd; // 索引が作られる
        }

        /// <summary>列の存在チェック</summary>
        /// <param name="columnKey">列の名称</param>
        /// <returns>チェック結果</returns>
        public bool HasColumn(string columnKey)
        {
            return Columns.ContainsKey(columnKey);
        }

        /// <summary>文字列を解析して作成する</summary>
        /// <param name="table">エクセルのテーブル定義</param>
        /// <returns>解析済み領域オブジェクト</returns>
        public static TableProperty New(Table table)
        {
            // 参照範囲を解析する
            var c = new TableProperty();
            if (!c.ParseReference(table))
            {
                return null;
            }

            // 列名一覧を解析する
            c.Columns = new Dictionary<string, uint>();
            uint columnIndex = 0;
            foreach (var column in table.TableColumns.Elements<TableColumn>())
            {
                // Columns are numbered from the left edge in declaration order, so B:D gives 2, 3,
                // 4. A repeated name keeps the later index.
                c.Columns[column.Name] = c.ColumnStart + columnIndex;
                columnIndex++;
            }

            return c;
        }
    }
}

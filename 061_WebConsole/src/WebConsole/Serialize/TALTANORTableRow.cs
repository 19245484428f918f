using System;

namespace WebConsole.Serialize
{
    /// <summary>
    /// One row of a table model: its cells, its id and check state, and child rows shown under it.
    /// </summary>
    public class TALTANORTableRow : TALTANORDataType
    {
        public TALTANORTableRow(int cellCount)
        {
            cells = new TALTANORTableCell[cellCount];
            showCheckbox = true;
        }

        [Serialize(true)]
        public TALTANORTableCell[] cells { get; set; }
        [Serialize(true)]
        public string rowId { get; set; }
        [Serialize(true)]
        public bool selected { get; set; }
        [Serialize(true)]
        public bool isDisable { get; set; }
        [Serialize(true)]
        public bool showCheckbox { get; set; }
        [Serialize(true)]
        public TALTANORTableRow[] childNodes { get; set; }

        /// <summary>
        /// Rows are equal when their id, flags and every cell are equal; the table model's update
        /// diff sends only the rows that are not.
        /// </summary>
        public override bool Equals(object obj)
        {
            TALTANORTableRow other = obj as TALTANORTableRow;
            if (other == null)
            {
                return false;
            }
            return rowId == other.rowId && selected == other.selected && isDisable == other.isDisable
                && showCheckbox == other.showCheckbox && SameItems(cells, other.cells) && SameItems(childNodes, other.childNodes);
        }

        public override int GetHashCode()
        {
            return rowId == null ? 0 : rowId.GetHashCode();
        }

        /// <summary>
        /// A label/value row of a detail table.
        /// </summary>
        public static TALTANORTableRow CreatTextRow(string label, string value)
        {
            return CreatTextRow(label, value, null, null);
        }

        public static TALTANORTableRow CreatTextRow(string label, string value, string labelWidth, string valueWidth)
        {
            TALTANORTableRow row = new TALTANORTableRow(2);
            row.cells[0] = TALTANORTableCell.CreateTextCell(label);
            row.cells[0].width = labelWidth;
            row.cells[1] = TALTANORTableCell.CreateTextCell(value);
            row.cells[1].width = valueWidth;
            return row;
        }

        /// <summary>
        /// A label/time row of a detail table; an unknown time shows empty.
        /// </summary>
        public static TALTANORTableRow CreateDateRow(string label, DateTime? time)
        {
            TALTANORTableRow row = new TALTANORTableRow(2);
            row.cells[0] = TALTANORTableCell.CreateTextCell(label);
            row.cells[1] = TALTANORTableCell.CreateDateTimeCell(time);
            return row;
        }

        /// <summary>
        /// A copy of the row, its cells and its child rows, that later edits of this row leave as it is.
        /// </summary>
        public TALTANORTableRow DeepClone()
        {
            TALTANORTableRow copy = (TALTANORTableRow)MemberwiseClone();
            if (cells != null)
            {
                copy.cells = Array.ConvertAll(cells, c => c == null ? null : c.DeepClone());
            }
            if (childNodes != null)
            {
                copy.childNodes = Array.ConvertAll(childNodes, r => r == null ? null : r.DeepClone());
            }
            return copy;
        }

        internal static bool SameItems(object[] a, object[] b)
        {
            if (a == null || b == null)
            {
                return a == b;
            }
            if (a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (!object.Equals(a[i], b[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}

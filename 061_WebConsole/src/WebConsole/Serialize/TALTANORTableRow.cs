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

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
    }
}

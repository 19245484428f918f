using System;

namespace WebConsole.Serialize
{
    /// <summary>
    /// A paged table sent to the client: its model and the paging state. Setting the model makes
    /// this view its parentView, which the model's rows read the current page from.
    /// </summary>
    public class TALTANORTableView : TALTANORDataType
    {
        private TALTANORTableModel tableModelField;

        [Serialize(true)]
        public TALTANORTableModel tableModel
        {
            get { return tableModelField; }
            set
            {
                tableModelField = value;
                if (value != null)
                {
                    value.parentView = this;
                }
            }
        }

        /// <summary>Rows a page; 0 shows every row on one page.</summary>
        [Serialize(true)]
        public int maxRows { get; set; }
        [Serialize(true)]
        public int currentPage { get; set; }
        [Serialize(true)]
        public int totalPages { get; set; }
    }
}

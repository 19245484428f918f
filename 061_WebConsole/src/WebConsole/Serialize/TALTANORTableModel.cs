/*
 * Holds a table's rows as an unpaged array next to a parallel list of the source objects, and
 * builds each row's cells by asking the abstract ConvertToCell for each column. The many overloads
 * for adding, inserting and replacing rows each fill in defaults and pass on to one full InsertRow
 * or SetObjectAt. The serialized rows property returns only the page chosen by parentView, so
 * parentView must be set before rows is read while rows exist. Sort hands its work to a row sorter
 * linked back to this model. getViewsDifferences compares an earlier row set with the current rows
 * and keeps its result in the session for the next comparison.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;

namespace WebConsole.Serialize
{
    public abstract class TALTANORTableModel : TALTANORDataType
    {
        /// <summary>
        /// Full, unpaged row list, kept index-aligned with objectList by insert, replace and
        /// remove. It is an empty array after construction and null after RemoveAllRows.
        /// </summary>
        private TALTANORTableRow[] rowsField;
        private TALTANORTableRow headerField;
        /// <summary>
        /// Number of columns ConvertToCell is asked for on each row, hidden ones included; only the
        /// constructors set it.
        /// </summary>
        private int currentColumnCount;
        /// <summary>
        /// Sorter that holds a back-reference to this model, set here and again in Sort.
        /// </summary>
        private TALTANORTableRowSorter sorter;
        /// <summary>
        /// Column passed to the last Sort call; 0 until Sort runs.
        /// </summary>
        private int columnField;
        private TALTANORTableView parentViewField;

        // チェックボックスを非表示にするとき使用するメソッド
        public TALTANORTableModel(int columnCount, List<int> hideCount)
        {
            // The field initializer already set an empty list and this replaces it. A null
            // hideCount is allowed because CreateTableRow treats null as hiding nothing.
            hideColumnCount = hideCount;
            // Starting from an empty array lets GetRowCount and InsertRow work before any row is
            // added.
            rowsField = new TALTANORTableRow[0];
            currentColumnCount = columnCount;
            sorter = new TALTANORTableRowSorter();
            // The sorter needs the model so it can read rows and sort values back from it.
            sorter.SetModel(this);
        }

        //TableModel data type plus image to display on cell
        public abstract TALTANORTableCell ConvertToCell(object obj, int column);

        /// <summary>
        /// The view supplies currentPage and maxRows for paging in rows, and reading rows may write
        /// currentPage back.
        /// </summary>
        public TALTANORTableView parentView
        {
            get
            {
                return parentViewField;
            }
            set
            {
                parentViewField = value;
            }
        }

        [Serialize(true)]
        public TALTANORTableRow[] rows
        {
            get
            {
                // rowsField is null only after RemoveAllRows, and the getter then returns null
                // instead of an empty page.
                if (rowsField != null)
                {
                    int currentPage = parentViewField.currentPage;
                    int maxRows = parentViewField.maxRows;
                    // A maxRows of zero turns paging off and returns the whole array.
                    if (maxRows != 0)
                    {
                        // Ceiling division: 25 rows with maxRows 10 give (25 + 9) / 10 = 3 pages.
                        int pageCount = (rowsField.Length + maxRows - 1) / maxRows;
                        // A page past the end, such as page 5 of 3 after rows were removed, resets
                        // the view to page 1 as a side effect of reading this property.
                        if (pageCount < currentPage)
                        {
                            parentView.currentPage = 1;
                            currentPage = 1;
                        }
                        int startIndex = (currentPage - 1) * maxRows;
                        // Last index of a full page, clamped to the last existing row: page 3 of
                        // 25 rows with maxRows 10 gives start 20, end 29 clamped to 24, length 5.
                        int endIndex = startIndex + maxRows - 1;
                        if (rowsField.Length - 1 < endIndex)
                        {
                            endIndex = rowsField.Length - 1;
                        }
                        // With no rows, pageCount is 0, the page resets to 1, end clamps to -1 and
                        // length is 0, so an empty array is returned.
                        int length = endIndex - startIndex + 1;
                        TALTANORTableRow[] pageRows = new TALTANORTableRow[length];
                        Array.Copy(rowsField, startIndex, pageRows, 0, length);
                        return pageRows;
                    }
                    return rowsField;
                }
                return null;
            }
            set { rowsField = value; }
        }
        [Serialize(true)]
        public TALTANORTableRow head { get { return headerField; } set { headerField = value; } }
        [Serialize(true)]
        public bool isAsc { get { return isAscField; } }
        [Serialize(true)]
        public int column { get { return columnField; } }
        [Serialize(true)]
        // チェックボックスを非表示にするとき使用する列
        public List<int> hideColumnCount { get { return hideColumnCountField; } set { hideColumnCountField = value; } }
        // 詳細表示用Columnのデータ
        private List<int> hideColumnCountField = new List<int>();
        /// <summary>
        /// Source objects in the same order as rowsField. GetObjectAt and GetObjects read from
        /// here, not from the rows.
        /// </summary>
        private List<object> objectList = new List<object>();
        private bool isAscField = true;

        /// <summary>
        /// Same as the other constructor, except that hideColumnCount keeps its empty default, so
        /// every column becomes a cell.
        /// </summary>
        public TALTANORTableModel(int columnCount)
        {
            rowsField = new TALTANORTableRow[0];
            currentColumnCount = columnCount;
            sorter = new TALTANORTableRowSorter();
            sorter.SetModel(this);
        }

        
        /// <summary>
        /// Shorter overload used by SetObjectAt; the row it builds is always enabled (isDisable
        /// false).
        /// </summary>
        private TALTANORTableRow CreateTableRow(object obj, string rowId, bool showCheckbox, bool isSelected, TALTANORTableRow[] childNodes)
        {
            return CreateTableRow(obj, rowId, false ,showCheckbox, isSelected, childNodes);

        }

        // TableRow creator based on reference class
        private TALTANORTableRow CreateTableRow(object obj, string rowId,bool isDisable, bool showCheckbox, bool isSelected, TALTANORTableRow[] childNodes)
        {
            // Hidden indexes are skipped rather than left blank, so cell positions shift: with 5
            // columns and hidden [1, 3], columns 0, 2 and 4 land at cells 0, 1 and 2.
            List<TALTANORTableCell> list = new List<TALTANORTableCell>();
            
            for (int i = 0; i < currentColumnCount; i++)
            {
                if (hideColumnCount == null || !hideColumnCount.Contains(i))
                {
                    list.Add(ConvertToCell(obj, i));
                }
            }

            // The row is sized to the visible cell count, not to currentColumnCount.
            return new TALTANORTableRow(list.Count) { isDisable = isDisable , cells = list.ToArray(), rowId = rowId, selected = isSelected, childNodes = childNodes, showCheckbox = showCheckbox };

        }

        public int GetRowCount()
        {
            if (rowsField != null)
            {
                return rowsField.Length;
            }
            return 0;
        }

        /// <summary>
        /// Reads the full unpaged array. columnCount is a position in the row's cells, which
        /// differs from the model column once columns are hidden.
        /// </summary>
        public object GetSortValueAt(int rowCount, int columnCount)
        {
            return rowsField[rowCount].cells[columnCount].GetSortValue();
        }

        public object[] GetObjects()
        {
            return objectList.ToArray();
        }

        public TALTANORTableRow[] GetAllRows()
        {
            return rowsField;
        }

        /// <summary>
        /// Throws IndexOutOfRangeException when rowIndex is not below the object count.
        /// </summary>
        public object GetObjectAt(int rowIndex)
        {
            object[] objects = objectList.ToArray();
            return objects[rowIndex];
        }

        /// <summary>
        /// These overloads only pass null for the arguments they lack; the six-argument overload
        /// does the work.
        /// </summary>
        public void SetObjects(object[] objectArray)
        {
            SetObjects(objectArray,null);
        }

        public void SetObjects(object[] objectArray, string[] rowIdArray)
        {
            SetObjects(objectArray, rowIdArray, null);
        }

        public void SetObjects(object[] objectArray, string[] rowIdArray, bool[] isDisableArray)
        {
            SetObjects(objectArray, rowIdArray, isDisableArray, null);
        }

        public void SetObjects(object[] objectArray, string[] rowIdArray, bool[] isDisableArray, bool[] isSelectedArray)
        {
            SetObjects(objectArray, rowIdArray, isDisableArray, isSelectedArray, null);
        }

        public void SetObjects(object[] objectArray, string[] rowIdArray, bool[] isDisableArray, bool[] isSelectedArray, TALTANORTableRow[][] multiChildNodes)
        {
            SetObjects(objectArray, rowIdArray, isDisableArray, null, isSelectedArray, multiChildNodes);
        }

       
        /// <summary>
        /// Appends one row per object after any existing rows rather than replacing them. Each
        /// optional array is read by position, and a null or shorter array gives the default: with
        /// 3 objects and 2 row ids, the third row gets a null rowId, showCheckbox true, isSelected
        /// false, isDisable false and no child nodes.
        /// </summary>
        public void SetObjects(object[] objectArray, string[] rowIdArray, bool[] isDisableArray, bool[] showCheckboxArray, bool[] isSelectedArray, TALTANORTableRow[][] multiChildNodes)
        {
            if (objectArray != null)
            {
                int i = 0;
                foreach (object obj in objectArray)
                {
                    string rowId = null;
                    bool showCheckbox = true;
                    bool isSelected = false;
                    TALTANORTableRow[] childNodes = null;
                    bool isDisable = false;

                    if (rowIdArray != null && rowIdArray.Length > i)
                    {
                        rowId = rowIdArray[i];
                    }

                    if (isDisableArray != null && isDisableArray.Length > i)
                    {
                        isDisable = isDisableArray[i];
                    }

                    if (showCheckboxArray != null && showCheckboxArray.Length > i)
                    {
                        showCheckbox = showCheckboxArray[i];
                    }


                    if (isSelectedArray != null && isSelectedArray.Length > i)
                    {
                        isSelected = isSelectedArray[i];
                    }

                    if (multiChildNodes != null && multiChildNodes.Length > i)
                    {
                        childNodes = multiChildNodes[i];
                    }

                    i++;
                    // Calls the seven-argument AddRow directly, so an override of the virtual
                    // AddRow does not see these rows.
                    AddRow(obj, rowId,isDisable, showCheckbox, isSelected, childNodes, null);
                }
            }
        }
        
        public void SetObjectAt(object obj, int rowIndex)
        {
            SetObjectAt(obj, null, rowIndex);
        }

        public void SetObjectAt(object obj, string rowId, int rowIndex)
        {
            SetObjectAt(obj, rowId, rowIndex, false);
        }

        public void SetObjectAt(object obj, string rowId, int rowIndex, bool isSelected)
        {
            SetObjectAt(obj, rowId, rowIndex, isSelected, null);
        }

        public void SetObjectAt(object obj, string rowId, int rowIndex, bool isSelected, TALTANORTableRow[] childNodes)
        {
            SetObjectAt(obj, rowId, rowIndex, true, isSelected, childNodes);
        }

        /// <summary>
        /// rowIndex must already exist in both objectList and rowsField. The object and its rebuilt
        /// row replace the old ones in place, so the row count stays the same.
        /// </summary>
        public void SetObjectAt(object obj, string rowId, int rowIndex, bool showCheckbox, bool isSelected, TALTANORTableRow[] childNodes)
        {
            objectList.RemoveAt(rowIndex);
            objectList.Insert(rowIndex, obj);
            rowsField[rowIndex] = CreateTableRow(obj, rowId, showCheckbox, isSelected, childNodes);
        }

        public void AddRow(object obj)
        {
            AddRow(obj, null);
        }

        public void AddRow(object obj, string rowId)
        {
            AddRow(obj, rowId, false);
        }

        public void AddRow(object obj, string rowId, bool isSelected)
        {
            AddRow(obj, rowId, isSelected, null);
        }

        public void AddRow(object obj, string rowId, bool isSelected, TALTANORTableRow[] childNodes)
        {
            AddRow(obj, rowId, true, isSelected, childNodes);
        }

        /// <summary>
        /// The only virtual AddRow. The shorter AddRow overloads reach it, but SetObjects and the
        /// two longer overloads do not.
        /// </summary>
        public virtual void AddRow(object obj, string rowId, bool showCheckbox, bool isSelected, TALTANORTableRow[] childNodes)
        {
            AddRow(obj, rowId, showCheckbox, isSelected, childNodes, null);
        }

        public void AddRow(object obj, string rowId, bool showCheckbox, bool isSelected, TALTANORTableRow[] childNodes, string cssName)
        {
            AddRow(obj, rowId, false,showCheckbox, isSelected, childNodes, null);


        }
        public void AddRow(object obj, string rowId,bool isDisable, bool showCheckbox, bool isSelected, TALTANORTableRow[] childNodes, string cssName)
        {
            // Appending means inserting at the current row count, which is 0 when rowsField is
            // null.
            InsertRow(obj, rowId, GetRowCount(), isDisable, showCheckbox, isSelected, childNodes, cssName);
        }

        public void InsertRow(object obj, int rowIndex)
        {
            InsertRow(obj, null, rowIndex);
        }

        public void InsertRow(object obj, string rowId, int rowIndex)
        {
            InsertRow(obj, rowId, rowIndex, false);
        }

        public void InsertRow(object obj, string rowId, int rowIndex, bool isSelected)
        {
            InsertRow(obj, rowId, rowIndex, isSelected, null);
        }

        public void InsertRow(object obj, string rowId, int rowIndex, bool isSelected, TALTANORTableRow[] childNodes)
        {
            InsertRow(obj, rowId, rowIndex, true, isSelected, childNodes);
        }

        public void InsertRow(object obj, string rowId, int rowIndex, bool showCheckbox, bool isSelected, TALTANORTableRow[] childNodes)
        {
            InsertRow(obj, rowId, rowIndex, true, isSelected, childNodes, null);
        }

        public void InsertRow(object obj, string rowId, int rowIndex, bool showCheckbox, bool isSelected, TALTANORTableRow[] childNodes, string cssName)
        {
            InsertRow(obj, rowId, rowIndex, false, true, isSelected, childNodes, cssName);            
        }

        /// <summary>
        /// rowIndex may run from 0 to the current row count; outside that range, objectList.Insert
        /// throws before rowsField changes. Example: rows A, B, C with rowIndex 1 give A, new, B,
        /// C.
        /// </summary>
        public void InsertRow(object obj, string rowId,int rowIndex,bool isDisable, bool showCheckbox, bool isSelected, TALTANORTableRow[] childNodes, string cssName)
        {
            objectList.Insert(rowIndex, obj);
            TALTANORTableRow[] newList = new TALTANORTableRow[GetRowCount() + 1];
            for (int i = 0; i < rowIndex; i++)
            {
                newList[i] = rowsField[i];
            }
            newList[rowIndex] = CreateTableRow(obj, rowId, isDisable, showCheckbox, isSelected, childNodes);

            // GetRowCount still reads the old array here, because rowsField is replaced only after
            // the copy.
            for (int i = rowIndex; i < GetRowCount(); i++)
            {
                newList[i + 1] = rowsField[i];
            }
            rowsField = newList;
        }

        /// <summary>
        /// objectList is shortened first, so an index past the object count throws before the rows
        /// are touched. The array is then rebuilt one shorter, skipping rowIndex.
        /// </summary>
        public void RemoveRow(int rowIndex)
        {
            objectList.RemoveAt(rowIndex);
            int rowCount = 0;
            if (rowsField != null)
            {
                rowCount = rowsField.Length;
            }
            if (rowCount > 0 && rowIndex < rowCount)
            {
                TALTANORTableRow[] newList = new TALTANORTableRow[rowCount - 1];
                for (int i = 0; i < rowIndex; i++)
                {
                    newList[i] = rowsField[i];
                }
                for (int i = rowIndex + 1; i < rowCount; i++)
                {
                    newList[i - 1] = rowsField[i];
                }
                rowsField = newList;
            }
        }

        /// <summary>
        /// Setting rowsField to null rather than empty makes rows return null until a row is added
        /// again.
        /// </summary>
        public void RemoveAllRows()
        {
            objectList.Clear();
            rowsField = null;
        }

        public void SetSorter(TALTANORTableRowSorter sorter)
        {
            this.sorter = sorter;
        }

        /// <summary>
        /// Returns false only when no sorter is set. The column and direction are stored before
        /// sorting, so isAsc and column report this call.
        /// </summary>
        public bool Sort(int column, bool isAsc)
        {
            if (sorter == null)
            {
                return false;
            }
            // The sorter is relinked on every call, so one installed through SetSorter works on
            // this model.
            sorter.SetModel(this);

            this.isAscField = isAsc;
            this.columnField = column;
            sorter.Sort(column, isAsc);

            return true;
        }

        /// <summary>
        /// This method is used to update table view by comparing the list of view from session with the current view.
        /// </summary>
        /// <param name="oldRows">the list of view from session</param>
        /// <param name="tableName">the name of the current table</param>
        /// <returns>The new table view contains lists of view which have to update to view screen, including deleted, new updated, and no change flag.</returns>
        public Dictionary<string, Object> getViewsDifferences(TALTANORTableRow[] oldRows, string tableName)
        {
            // The result holds "rows" (current rows to redraw), "del" (deleted row ids) and
            // "nochange".
            Dictionary<string, Object> result = new Dictionary<string,object>();

            bool noChange = true;
            var deletedRowIds = new List<string>();
            var updatedRows = new List<TALTANORTableRow>();

            // Session key for each table; a table named "nic" uses "nic-diff".
            string differencesKey = tableName + "-diff";
                        
            // The first pass compares oldRows with the full current row set, not only the shown
            // page.
            GetDiffWithCurrentPage(oldRows, updatedRows, deletedRowIds);
            Dictionary<string, object> detailViewData = WebConsole.Web.Util.TALTANORUtility.GetDetailViewDataFromSession(differencesKey) as Dictionary<string, object>;
            if (detailViewData != null)
            {
                //get the last differences from session
                List<string> oldDelRows = detailViewData["del"] as List<string>;
                // Read in the shape this method saves below: "del" as a List<string> of row ids
                // and "rows" as a List<TALTANORTableRow>.
                List<TALTANORTableRow> oldRefRows = detailViewData["rows"] as List<TALTANORTableRow>;

                // Runs before the updated-rows pass, so the rows it adds to updatedRows are also
                // weighed there.
                GetDeletedRowsDiff(ref noChange, deletedRowIds, oldDelRows, updatedRows);

                //get updated rows except the deleted ones
                GetUpdatedRowsDiff(ref noChange, updatedRows, oldRefRows);

            }
            else
            {
                //this data is designed to access to detail screen and return to previous page
                //therefore, if it is not existed, the whole list will be sent to screen
                if (updatedRows.Count + deletedRowIds.Count > 0)
                {
                    // With no earlier result, any update or deletion counts as a change.
                    noChange = false;
                }
            }

            //add to data object
            result.Add("rows", updatedRows);
            result.Add("del", deletedRowIds);
            // The saved result becomes the baseline for the next call on this table.
            result.Add("nochange", noChange);
            
            //save current data to sessions for next comparison
            WebConsole.Web.Util.TALTANORUtility.SaveDetailViewDataToSession(differencesKey, result);


            return result;
        }

        
        /// <summary>
        /// Walks oldRows by index. An old row whose rowId matches a current row is marked as found,
        /// and if the two differ by Equals, the current row goes into updatedRows. Old rows never
        /// matched are reported as deleted. Current rows whose rowId is not in oldRows are not
        /// examined.
        /// </summary>
        private void GetDiffWithCurrentPage(TALTANORTableRow[] oldRows, List<TALTANORTableRow> updatedRows, List<String> deletedRowIds)
        {
            List<int> indexListOfCurrentRow = new List<int>();
            //keeps track of index of the oldRows
            int id = 0;

            foreach (TALTANORTableRow row in oldRows)
            {
                // A null rowsField counts as empty, so every old row then counts as deleted.
                foreach (TALTANORTableRow currentRow in rowsField ?? new TALTANORTableRow[0])
                {
                    // Stops at the first current row with the same rowId.
                    if (row.rowId.Equals(currentRow.rowId))
                    {
                        indexListOfCurrentRow.Add(id);

                        if (currentRow.Equals(row))
                        {
                            break;
                        }

                        //the value is new or updated, based on rowId
                        updatedRows.Add(currentRow);
                        break;
                    }

                    
                }

                id++;
            }

            //the value is deleted, according to rowId: 
            for (int i = 0; i < oldRows.Length; i++)
            {
                // Positions, not ids, are tracked, so each duplicate rowId in oldRows is checked
                // on its own.
                if (!indexListOfCurrentRow.Contains(i))
                {
                    deletedRowIds.Add(oldRows[i].rowId);
                }

            }
            
        }

        /// <summary>
        /// noChange becomes false when the number of deleted ids differs from last time, or when an
        /// id deleted last time is no longer deleted. That id's current row, if found, is queued.
        /// Example: "r2" was deleted last time and is back now, so its row is queued and noChange
        /// is false.
        /// </summary>
        private void GetDeletedRowsDiff(ref bool noChange, List<String> deletedRowIds, List<string> oldDelRows, List<TALTANORTableRow> updatedRows)
        {
            if (deletedRowIds.Count != oldDelRows.Count)
            {
                noChange = false;
            }

            foreach (string id in oldDelRows)
            {
                if (!deletedRowIds.Contains(id))
                {
                    noChange = false;
                    //if the row is not deleted in this new comparison, add it to the current row list to update to view.
                    //if the row is deleted at this time, it will be filtered in the next step
                    //this to avoid the row has changed twice, both in first step and second step.
                    TALTANORTableRow filterRow = GetRowFromRowsFieldByRowId(id);
                    if (filterRow != null)
                    {
                        updatedRows.Add(filterRow);
                    }
                }

            }
        }

        /// <summary>
        /// For each row sent last time: if updatedRows has its rowId, the id is recorded and any
        /// difference by Equals is a change. Otherwise the current row with that id is compared
        /// directly and queued when it differs. Finally, any queued row whose rowId was not among
        /// last time's rows is a change.
        /// </summary>
        private void GetUpdatedRowsDiff(ref bool noChange, List<TALTANORTableRow> updatedRows, List<TALTANORTableRow> oldRefRows)
        {


            List<string> removedUpdatedRowList = new List<string>();
            foreach (TALTANORTableRow row in oldRefRows)
            {

                bool isExisted = false;

                foreach (TALTANORTableRow updatedRow in updatedRows)
                {
                    if (updatedRow.rowId.Equals(row.rowId))
                    {
                        isExisted = true;
                        removedUpdatedRowList.Add(row.rowId);
                        if (row.Equals(updatedRow))
                        {
                            break;
                        }
                        noChange = false;
                        break;
                    }
                }

                //this occurs when page is changed
                if (!isExisted)
                {
                    // Last time's row is not among this time's updates, so it is compared with the
                    // current row of the same id. An id no longer present is ignored here.
                    TALTANORTableRow filterRow = GetRowFromRowsFieldByRowId(row.rowId);
                    if ((filterRow != null) && (!filterRow.Equals(row)))
                    {
                        updatedRows.Add(filterRow);
                        noChange = false;
                    }
                }
            }

            //additional. this because of the updated rows are the rows from all data
            //only rows of current page need to process to update changes
            foreach (TALTANORTableRow updatedRow in updatedRows)
            {
                // A queued row not seen among last time's rows is new to the client, so it counts
                // as a change.
                if (!removedUpdatedRowList.Contains(updatedRow.rowId))
                {
                    noChange = false;
                    break;
                }
            }
        }

        /// <summary>
        /// Linear search over the full unpaged array; returns the first row with the id, or null
        /// when none matches.
        /// </summary>
        private TALTANORTableRow GetRowFromRowsFieldByRowId(string id)
        {
            TALTANORTableRow filterRow = null;

            foreach (TALTANORTableRow row in rowsField)
            {
                if (row.rowId.Equals(id))
                {
                    filterRow = row;
                    break;
                }
            }

            return filterRow;
        }
    }
}

/*
 * Serializable view-model types for table views, plus a row sorter and the comparators it uses.
 * Cells hold text, style, click and nested data, and rows hold cell arrays. TALTANORTableView
 * carries paging fields, title rows and a TALTANORTableModel that it links back to itself when
 * assigned. TALTANORTableRowSorter reads one column's sort values from its model and picks that
 * column's registered IComparer, or a default based on the first value's runtime type. It then
 * sorts the rows in step with those values and writes the reordered array back to the model.
 */
using System;
using System.Collections;
using System.Net;
using System.Collections.Generic;
namespace WebConsole.Serialize 
{    
    /// <summary>
    /// One table cell; data can hold any TALTANORDataType, so a cell can carry a nested view-model
    /// object.
    /// </summary>
    public class TALTANORTableViewElementCell : TALTANORDataType
    {
        private string typeField;
        private string onclickField;
        private string textField;
        private string cssField;
        private string titleField;
        private TALTANORDataType dataField;

        [Serialize(true)]
        public string type
        {
            get { return this.typeField; }
            set { this.typeField = value; }
        }

        [Serialize(true)]
        public string onclick
        {
            get { return this.onclickField; }
            set { this.onclickField = value; }
        }

        [Serialize(true)]
        public string text
        {
            get { return this.textField; }
            set { this.textField = value; }
        }

        [Serialize(true)]
        public string css
        {
            get { return this.cssField; }
            set { this.cssField = value; }
        }

        [Serialize(true)]
        public string title
        {
            get { return this.titleField; }
            set { this.titleField = value; }
        }

        [Serialize(true)]
        public TALTANORDataType data
        {
            get { return this.dataField; }
            set { this.dataField = value; }
        }
    }

    public class TALTANORTableViewElementRow : TALTANORDataType
    {
        public TALTANORTableViewElementRow()
        { }

        private TALTANORTableViewElementCell[] rowsField;

        [Serialize(true)]
        public TALTANORTableViewElementCell[] rows
        {
            get { return this.rowsField; }
            set { this.rowsField = value; }
        }
    }

    public class TALTANORObjectTableView : TALTANORDataType
    {
        private TALTANORObjectTableModel tableModelField;

        [Serialize(true)]
        public TALTANORObjectTableModel tableModel
        {
            get { return this.tableModelField; }
            set { this.tableModelField = value; }
        }
    }
    /// <summary>
    /// Paging starts at page 1 of 1; maxRows has no initializer and so starts at 0.
    /// </summary>
    public class TALTANORTableView : TALTANORDataType
    {
         private Int32  totalPageField = 1;

               [Serialize(true)]
         public Int32  totalPages
         {
             get { return this.totalPageField; }
             set { this.totalPageField = value; }
         }
         private Int32  currentPageField = 1;

               [Serialize(true)]
         public Int32  currentPage
         {
             get { return this.currentPageField; }
             set { this.currentPageField = value; }
         }
         private Int32  maxRowsField;

               [Serialize(true)]
         public Int32  maxRows
         {
             get { return this.maxRowsField; }
             set { this.maxRowsField = value; }
         }
         private String  hrefField;

               [Serialize(true)]
         public String  href
         {
             get { return this.hrefField; }
             set { this.hrefField = value; }
         }
         private String  typeField;

               [Serialize(true)]
         public String  type
         {
             get { return this.typeField; }
             set { this.typeField = value; }
         }
         private TALTANORTableViewElementRow[] tTitleDataField;

               [Serialize(true)]
         public TALTANORTableViewElementRow[] tTitleData
         {
             get { return this.tTitleDataField; }
             set { this.tTitleDataField = value; }
         }
         private TALTANORTableModel tableModelField;

               [Serialize(true)]
         public TALTANORTableModel tableModel
         {
             get { return this.tableModelField; }
             // Assigning a model also sets its parentView to this view; assigning null clears only
             // this side and leaves an earlier model's parentView as it was.
             set
             {
                 this.tableModelField = value;
                 if (tableModelField != null)
                 {
                     tableModelField.parentView = this;
                 }
             }
         }
    }

	/// <summary>
    /// 排序器，目前支持按照列来排序，通过在初始化控件时，通过调用setcomparator来决定该列的比较器
    /// </summary>
    public class TALTANORTableRowSorter
    {
        /// <summary>
        /// Model whose rows Sort reads and replaces; while it is null, Sort returns at once.
        /// </summary>
        private TALTANORTableModel tableModel;

        /// <summary>
        /// Maps a boxed column index to its IComparer; setting the same column again replaces the
        /// earlier comparator.
        /// </summary>
        private Hashtable comparatorHashTable = new Hashtable();

        /// <summary>
        /// Construct
        /// </summary>
        public TALTANORTableRowSorter()
        { }


        /// <summary>
        /// Construct
        /// </summary>
        /// <param name="model"></param>
        public TALTANORTableRowSorter(TALTANORTableModel model)
        {
            this.tableModel = model;
        }

        /// <summary>
        /// Get comparator of colunm
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public IComparer GetComparator(int column)
        {
            // Gives null for a column with no comparator set, which Sort takes as the cue to pick
            // a default.
            IComparer comparator = (IComparer)(comparatorHashTable[column]);

            return comparator;
        }


        /// <summary>
        /// Set comparator of column
        /// </summary>
        /// <param name="comparator"></param>
        /// <param name="column"></param>
        public void SetComparator(IComparer comparator, int column)
        {
            comparatorHashTable[column] = comparator;

        }

        /// <summary>
        /// Set model
        /// </summary>
        /// <param name="model"></param>
        public void SetModel(TALTANORTableModel model)
        {
            this.tableModel = model;
        }

        public void Sort(int column,bool isAsc)
        {
            if (this.tableModel == null)
            {
                return;
            }

            int rowCount = tableModel.GetRowCount();

            // Zero or one row is already in order, and returning here also keeps columnValues[0]
            // below from being read on an empty array.
            if (rowCount <= 1)
            {
                return;
            }
            // Row i must match the sort value read for index i, because Array.Sort reorders this
            // array in step with columnValues.
            TALTANORTableRow[] rows = tableModel.GetAllRows();

            IComparer comparator = GetComparator(column);

            object[] columnValues = new object[rowCount];

            //save column values as an vector
            for (int index = 0; index < rowCount; index++)
            {
                columnValues[index] = tableModel.GetSortValueAt(index, column);
            }

            //no user defined comparator, use default
            if (comparator == null)
            {
                // The default depends only on the first row's value, so every value in the column
                // is expected to share its type; for example, a first value of 5 (int) selects
                // IntComparator for all rows. A null first value matches none of the checks and
                // falls through to StringComparator.
                if (columnValues[0] is int)
                {
                    comparator = new IntComparator();
                }
                else if (columnValues[0] is DateTime)
                {
                    comparator = new DateTimeComparator();
                }
				else if (columnValues[0] is IPAddress ) 
				{
                    comparator = new IPAddressComparator();
				}
                else if (columnValues[0] is float)
                {
                    comparator = new FloatComparator();
                }
                else if (columnValues[0] is TimeSpan)
                {
                    comparator = new TimeSpanCompare();

                }
                else if (columnValues[0] is long)
                {
                    comparator = new LongCompare();

                }
                else if (columnValues[0] is List<IPAddress>)
                {
                    comparator = new MutilIPAddressCompare();

                }
                else
                {
                    comparator = new StringComparator();
                }
            }

            //sort the model contents  and the column value synchronously
            Array.Sort(columnValues, rows, comparator);

            // Descending order is made by reversing the ascending result, so rows with equal keys
            // also come out reversed; Array.Sort is not stable, so equal rows have no fixed order
            // either way.
            if (!isAsc)
            {
                Array.Reverse(rows);
            }

            //set model contents
            tableModel.rows = rows;
        }

    }

    /// <summary>
    /// Both arguments must be boxed TimeSpan values; the casts throw for null or any other type.
    /// </summary>
    public class TimeSpanCompare : System.Collections.IComparer
    {
        public int Compare(object x, object y)
        {
            TimeSpan ts1 = (TimeSpan)x;
            TimeSpan ts2 = (TimeSpan)y;
            return TimeSpan.Compare(ts1, ts2);
        }
    }


    /// <summary>
    /// A non-string argument becomes null through as, and string.Compare orders null before any
    /// string and treats two nulls as equal; the comparison is culture-sensitive and
    /// case-sensitive.
    /// </summary>
    public class StringComparator : IComparer
    {
        public int Compare(object x, object y)
        {
            string s1 = x as string;
            string s2 = y as string;

            return string.Compare(s1,s2);
        }
    }

    /// <summary>
    /// The third argument true makes the comparison ignore case, so "abc" and "ABC" compare equal.
    /// </summary>
    public class StringIgnoreCaseComparator : IComparer
    {
        public int Compare(object x, object y)
        {
            string s1 = x as string;
            string s2 = y as string;

            return string.Compare(s1, s2,true);
        }
    }

    /// <summary>
    /// Returns the signed difference rather than -1, 0 or 1; for example, 3 and 7 give -4, and
    /// IComparer callers read only the sign.
    /// </summary>
    public class IntComparator : IComparer
    {
        public int Compare(object x, object y)
        {
            int i1 = (int)x;
            int i2 = (int)y;

            return i1 - i2;
        }
    }

    public class DoubleComparator : IComparer
    {
        public int Compare(object x, object y)
        {
            double d1 = (double)x;
            double d2 = (double)y;

            int result = 0;

            if (d1 - d2 < 0.0)
            {
                result = -1;
            }
            else if (d1 - d2 == 0.0)
            {
                result = 0;
            }
            else if (d1 - d2 > 0.0)
            {
                result = 1;
            }

            return result;
        }
    }

    /// <summary>
    /// Parses each argument's ToString text, so boxed floats, ints or numeric strings all compare
    /// by value; for example, "2.5" and 10 give -1. float.Parse uses the current culture and throws
    /// on text that is not a number.
    /// </summary>
    public class FloatComparator : IComparer
    {
        public int Compare(object x, object y)
        {
            float f1 = float.Parse(x.ToString());
            float f2 = float.Parse(y.ToString());

            int result = 0;

            if (f1 < f2)
            {
                result = -1;
            }
            else if (f1 > f2)
            {
                result = 1;
            }
           
            return result;
        }
    }

    /// <summary>
    /// Unboxes both arguments as DateTime and orders them by DateTime.Compare, which compares tick
    /// counts.
    /// </summary>
    public class DateTimeComparator : IComparer
    {
        public int Compare(object x, object y)
        {
            DateTime dt1 = (DateTime)x;
            DateTime dt2 = (DateTime)y;

            return DateTime.Compare(dt1, dt2);
        }
    }

	public class IPAddressComparator : IComparer
	{
        public virtual int Compare(object x, object y)
        {
            if (x is IPAddress)
            {
                if (y is IPAddress)
                {
                    IPAddress ip1 = (IPAddress)x;
                    IPAddress ip2 = (IPAddress)y;

                    byte[] bytes1 = ip1.GetAddressBytes();
                    byte[] bytes2 = ip2.GetAddressBytes();

                    string str1 = BitConverter.ToString(bytes1);
                    string str2 = BitConverter.ToString(bytes2);

                    return string.Compare(str1, str2);
                }					
				else
				{
					return 1;
				}
			}
			else if (y is IPAddress)
			{
				return -1;
			}
			else
			{
				return 0;
			}
		}
	}

    public class MutilIPAddressCompare : IPAddressComparator
    {
        public override int Compare(object x, object y)
        {
            IPAddress[] ips1 = x == null ? new IPAddress[] { } : ((List<IPAddress>)x).ToArray() ;
            IPAddress[] ips2 = y == null ? new IPAddress[] { } : ((List<IPAddress>)y).ToArray();

            if (ips1.Length > ips2.Length)
            {
                return 1;
            }
            else if (ips1.Length <  ips2.Length)
            {
                return -1;
            }
            for (int i = 0; i < ips1.Length; i++)
            {
                int flag = base.Compare(ips1[i], ips2[i]);
                if (flag != 0)
                {
                    return flag;
                }
            }
            return 0;
        }
    }
    /// <summary>
    /// Unboxing needs the exact type, so a boxed int passed here throws InvalidCastException.
    /// </summary>
    public class LongCompare : IComparer
    {
        public int Compare(object x, object y)
        {
            long l1 = (long)x;
            long l2 = (long)y;
            return l1.CompareTo(l2);

        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.OsServiceProfileTableAdapters {
    using System.ComponentModel;
    using System.Data;

    /// <summary>
    /// The typed data set of TBL_OsServiceProfile that the Fill, GetData and Update methods of
    /// TBL_OsServiceProfileTableAdapter take and return. Its one table is filled
    /// through the adapter's table mapping, which adds the columns the query returns.
    /// </summary>
    [DesignerCategory("code")]
    internal partial class OsServiceProfile : DataSet {
        public OsServiceProfile() {
            this.DataSetName = "OsServiceProfile";
            this.Tables.Add(new TBL_OsServiceProfileDataTable());
        }

        /// <summary>
        /// The rows of TBL_OsServiceProfile.
        /// </summary>
        internal partial class TBL_OsServiceProfileDataTable : DataTable {
            public TBL_OsServiceProfileDataTable()
                : base("TBL_OsServiceProfile") {
            }
        }
    }
}

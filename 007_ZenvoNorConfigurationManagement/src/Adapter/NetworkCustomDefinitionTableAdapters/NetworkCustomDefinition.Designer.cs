namespace ZenvoNor.ConfigurationManagement.Adapter.NetworkCustomDefinitionTableAdapters {
    using System.ComponentModel;
    using System.Data;

    /// <summary>
    /// The typed data set of TBL_NetworkCustomDefinition that the Fill, GetData and Update methods of
    /// TBL_NetworkCustomDefinitionTableAdapter take and return. Its one table is filled
    /// through the adapter's table mapping, which adds the columns the query returns.
    /// </summary>
    [DesignerCategory("code")]
    internal partial class NetworkCustomDefinition : DataSet {
        public NetworkCustomDefinition() {
            this.DataSetName = "NetworkCustomDefinition";
            this.Tables.Add(new TBL_NetworkCustomDefinitionDataTable());
        }

        /// <summary>
        /// The rows of TBL_NetworkCustomDefinition.
        /// </summary>
        internal partial class TBL_NetworkCustomDefinitionDataTable : DataTable {
            public TBL_NetworkCustomDefinitionDataTable()
                : base("TBL_NetworkCustomDefinition") {
            }
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.ResourceAllocationBaseTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_ResourceAllocationBase that the ResourceAllocationBase DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_ResourceAllocationBaseTableAdapter {
        internal IEnumerable<ZenvoNor.Model.ResourceAllocationBase> Enumerate(ZenvoNor.Model.ComputerSystemProfile model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ResourceAllocationBase WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}

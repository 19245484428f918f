namespace ZenvoNor.ConfigurationManagement.Adapter.LogicalDeviceInfoTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_LogicalDeviceInfo that the LogicalDeviceInfo DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_LogicalDeviceInfoTableAdapter {
        internal IEnumerable<ZenvoNor.Model.LogicalDeviceInfo> EnumerateByParentId(Guid parentId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_LogicalDeviceInfo WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            return Select(command);
        }
    }
}

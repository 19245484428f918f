namespace ZenvoNor.ConfigurationManagement.Adapter.ResourcePoolTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_ResourcePool that the ResourcePool DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_ResourcePoolTableAdapter {
        internal IEnumerable<ZenvoNor.Model.ResourcePool> Enumerate(Guid resourcePoolCompoundId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ResourcePool WHERE (ResourcePoolCompoundId = @ResourcePoolCompoundId)");
            AddParameter(command, "@ResourcePoolCompoundId", SqlDbType.UniqueIdentifier, resourcePoolCompoundId);
            return Select(command);
        }
    }
}

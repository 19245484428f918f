namespace ZenvoNor.ConfigurationManagement.Adapter.VirtualNetworkDefinitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_VirtualNetworkDefinition that the VirtualNetworkDefinition DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_VirtualNetworkDefinitionTableAdapter {
        internal IEnumerable<ZenvoNor.Model.VirtualNetworkDefinition> Enumerate(Guid parentId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_VirtualNetworkDefinition WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            return Select(command);
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.VirtualNetworkScopeTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_VirtualNetworkScope that the VirtualNetworkScope DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_VirtualNetworkScopeTableAdapter {
        internal IEnumerable<ZenvoNor.Model.VirtualNetworkScope> Enumerate(ZenvoNor.Model.PhysicalGroup model) {
            SqlCommand command = CreateCommand("SELECT vns.* FROM TBL_VirtualNetworkScope AS vns INNER JOIN TBL_PhysicalGroupRelation AS rel ON vns.Identifier = rel.TargetId WHERE (rel.PhysicalGroupId = @PhysicalGroupId)");
            AddParameter(command, "@PhysicalGroupId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}

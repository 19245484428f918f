namespace ZenvoNor.ConfigurationManagement.Adapter.VirtualTenantNetworkTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_VirtualTenantNetwork that the VirtualTenantNetwork DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_VirtualTenantNetworkTableAdapter {
        internal IEnumerable<ZenvoNor.Model.VirtualTenantNetwork> Enumerate(ZenvoNor.Model.Manager model) {
            SqlCommand command = CreateCommand("SELECT vtn.* FROM TBL_VirtualTenantNetwork AS vtn INNER JOIN TBL_ManagerRelation AS rel ON vtn.Identifier = rel.TargetId WHERE (rel.ManagerId = @ManagerId)");
            AddParameter(command, "@ManagerId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}

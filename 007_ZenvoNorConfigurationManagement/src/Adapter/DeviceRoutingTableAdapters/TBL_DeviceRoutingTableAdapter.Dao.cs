namespace ZenvoNor.ConfigurationManagement.Adapter.DeviceRoutingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_DeviceRouting that the DeviceRouting DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_DeviceRoutingTableAdapter {
        internal IEnumerable<ZenvoNor.Model.DeviceRouting> Enumerate(ZenvoNor.Model.NetworkDevice model) {
            SqlCommand command = CreateCommand("SELECT rt.* FROM TBL_DeviceRouting AS rt INNER JOIN TBL_RoutingRelation AS rel ON rt.Identifier = rel.DeviceRoutingId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DeviceRouting> Enumerate(ZenvoNor.Model.DeviceVlan model) {
            SqlCommand command = CreateCommand("SELECT rt.* FROM TBL_DeviceRouting AS rt INNER JOIN TBL_RoutingRelation AS rel ON rt.Identifier = rel.DeviceRoutingId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DeviceRouting> Enumerate(ZenvoNor.Model.DevicePort model) {
            SqlCommand command = CreateCommand("SELECT rt.* FROM TBL_DeviceRouting AS rt INNER JOIN TBL_RoutingRelation AS rel ON rt.Identifier = rel.DeviceRoutingId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}

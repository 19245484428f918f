namespace ZenvoNor.ConfigurationManagement.Adapter.DevicePortTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_DevicePort that the DevicePort DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_DevicePortTableAdapter {
        internal IEnumerable<ZenvoNor.Model.DevicePort> Enumerate(ZenvoNor.Model.NetworkDevice model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DevicePort WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DevicePort> Enumerate(ZenvoNor.Model.LinkAggregation model) {
            SqlCommand command = CreateCommand("SELECT port.* FROM TBL_DevicePort AS port INNER JOIN TBL_PortRelation AS rel ON port.Identifier = rel.PortId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DevicePort> EnumerateByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT port.* FROM TBL_DevicePort AS port INNER JOIN TBL_PortRelation AS rel ON port.Identifier = rel.PortId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DevicePort> Enumerate(ZenvoNor.Model.LogicalDeviceInfo model) {
            SqlCommand command = CreateCommand("SELECT port.* FROM TBL_DevicePort AS port INNER JOIN TBL_PortRelation AS rel ON port.Identifier = rel.PortId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DevicePort> Enumerate(ZenvoNor.Model.DeviceVlan model) {
            SqlCommand command = CreateCommand("SELECT port.* FROM TBL_DevicePort AS port INNER JOIN TBL_DeviceVlanRelation AS rel ON port.Identifier = rel.TargetId WHERE (rel.DeviceVlanId = @DeviceVlanId)");
            AddParameter(command, "@DeviceVlanId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DevicePort> Enumerate(ZenvoNor.Model.DiskArray model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DevicePort WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}

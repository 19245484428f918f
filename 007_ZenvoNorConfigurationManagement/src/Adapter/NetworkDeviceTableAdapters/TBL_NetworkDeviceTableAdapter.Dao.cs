namespace ZenvoNor.ConfigurationManagement.Adapter.NetworkDeviceTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_NetworkDevice that the NetworkDevice DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_NetworkDeviceTableAdapter {
        internal IEnumerable<ZenvoNor.Model.NetworkDevice> Enumerate(ZenvoNor.Model.DeviceVlan model) {
            SqlCommand command = CreateCommand("SELECT nd.* FROM TBL_NetworkDevice AS nd INNER JOIN TBL_DeviceVlanRelation AS rel ON nd.Identifier = rel.TargetId WHERE (rel.DeviceVlanId = @DeviceVlanId)");
            AddParameter(command, "@DeviceVlanId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.NetworkDevice> Enumerate(ZenvoNor.Model.Machine model, ZenvoNor.NetworkDeviceType type) {
            SqlCommand command = CreateCommand("SELECT nd.* FROM TBL_NetworkDevice AS nd INNER JOIN TBL_NetworkDeviceRelation AS rel ON nd.Identifier = rel.NetworkDeviceId WHERE (rel.TargetId = @TargetId) AND (nd.Type = @Type)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            AddParameter(command, "@Type", SqlDbType.Int, (int)type);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.NetworkDevice> Enumerate(ZenvoNor.NetworkDeviceType type) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NetworkDevice WHERE (Type = @Type)");
            AddParameter(command, "@Type", SqlDbType.Int, (int)type);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.NetworkDevice> EnumerateByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT nd.* FROM TBL_NetworkDevice AS nd INNER JOIN TBL_NetworkDeviceRelation AS rel ON nd.Identifier = rel.NetworkDeviceId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.NetworkDevice> Enumerate(ZenvoNor.Model.PhysicalGroup model) {
            SqlCommand command = CreateCommand("SELECT nd.* FROM TBL_NetworkDevice AS nd INNER JOIN TBL_PhysicalGroupRelation AS rel ON nd.Identifier = rel.TargetId WHERE (rel.PhysicalGroupId = @PhysicalGroupId)");
            AddParameter(command, "@PhysicalGroupId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.NetworkDevice> Enumerate(ZenvoNor.Model.Manager model) {
            SqlCommand command = CreateCommand("SELECT nd.* FROM TBL_NetworkDevice AS nd INNER JOIN TBL_ManagerRelation AS rel ON nd.Identifier = rel.TargetId WHERE (rel.ManagerId = @ManagerId)");
            AddParameter(command, "@ManagerId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.NetworkDevice> Enumerate(ZenvoNor.Model.Manager model, ZenvoNor.NetworkDeviceType type) {
            SqlCommand command = CreateCommand("SELECT nd.* FROM TBL_NetworkDevice AS nd INNER JOIN TBL_ManagerRelation AS rel ON nd.Identifier = rel.TargetId WHERE (rel.ManagerId = @ManagerId) AND (nd.Type = @Type)");
            AddParameter(command, "@ManagerId", SqlDbType.UniqueIdentifier, model.Identifier);
            AddParameter(command, "@Type", SqlDbType.Int, (int)type);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.NetworkDevice> Enumerate(ZenvoNor.Model.VirtualTenantNetwork model) {
            SqlCommand command = CreateCommand("SELECT nd.* FROM TBL_NetworkDevice AS nd INNER JOIN TBL_NetworkDeviceRelation AS rel ON nd.Identifier = rel.NetworkDeviceId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}

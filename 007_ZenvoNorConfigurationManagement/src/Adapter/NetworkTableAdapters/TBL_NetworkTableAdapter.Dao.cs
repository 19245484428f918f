namespace ZenvoNor.ConfigurationManagement.Adapter.NetworkTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_Network that the Network DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_NetworkTableAdapter {
        internal IEnumerable<ZenvoNor.Model.Network> Enumerate(ZenvoNor.Model.ServerGroup model) {
            SqlCommand command = CreateCommand("SELECT nw.* FROM TBL_Network AS nw INNER JOIN TBL_ResourcePoolRelation AS rel ON nw.Identifier = rel.ResourceId WHERE (rel.GroupId = @GroupId)");
            AddParameter(command, "@GroupId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.Network> EnumerateByDirectFlag(ZenvoNor.Model.ServerGroup model) {
            SqlCommand command = CreateCommand("SELECT nw.* FROM TBL_Network AS nw INNER JOIN TBL_ResourcePoolRelation AS rel ON nw.Identifier = rel.ResourceId WHERE (rel.GroupId = @GroupId) AND (nw.DirectFlag = @DirectFlag)");
            AddParameter(command, "@GroupId", SqlDbType.UniqueIdentifier, model.Identifier);
            AddParameter(command, "@DirectFlag", SqlDbType.Bit, true);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.Network> EnumerateInTenant(ZenvoNor.Model.ServerGroup tenant, ZenvoNor.ResourcePoolType type) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Network WHERE (TenantId = @TenantId) AND (ResourcePoolType = @ResourcePoolType)");
            AddParameter(command, "@TenantId", SqlDbType.NVarChar, tenant.TenantId);
            AddParameter(command, "@ResourcePoolType", SqlDbType.Int, (int)type);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.Network> EnumeratePublicResource() {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Network WHERE (ResourcePoolType = @ResourcePoolType)");
            AddParameter(command, "@ResourcePoolType", SqlDbType.Int, (int)ZenvoNor.ResourcePoolType.Shared);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.Network> EnumerateByDeviceVlan(ZenvoNor.Model.DeviceVlan model) {
            SqlCommand command = CreateCommand("SELECT nw.* FROM TBL_Network AS nw INNER JOIN TBL_VlanDefinition AS vd ON nw.Identifier = vd.NetworkId INNER JOIN TBL_DeviceVlan AS dv ON dv.VlanId = vd.PrimaryId WHERE (dv.Identifier = @DeviceVlanId)");
            AddParameter(command, "@DeviceVlanId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}

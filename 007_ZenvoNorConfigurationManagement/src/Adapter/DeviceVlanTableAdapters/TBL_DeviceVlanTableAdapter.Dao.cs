namespace ZenvoNor.ConfigurationManagement.Adapter.DeviceVlanTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_DeviceVlan that the DeviceVlan DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_DeviceVlanTableAdapter {
        internal IEnumerable<ZenvoNor.Model.DeviceVlan> Enumerate(ZenvoNor.Model.Manager model) {
            SqlCommand command = CreateCommand("SELECT vlan.* FROM TBL_DeviceVlan AS vlan INNER JOIN TBL_ManagerRelation AS rel ON vlan.Identifier = rel.TargetId WHERE (rel.ManagerId = @ManagerId)");
            AddParameter(command, "@ManagerId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DeviceVlan> EnumerateByNetworkDeviceId(Guid networkDeviceId) {
            SqlCommand command = CreateCommand("SELECT vlan.* FROM TBL_DeviceVlan AS vlan INNER JOIN TBL_DeviceVlanRelation AS rel ON vlan.Identifier = rel.DeviceVlanId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, networkDeviceId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DeviceVlan> EnumerateByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT vlan.* FROM TBL_DeviceVlan AS vlan INNER JOIN TBL_DeviceVlanRelation AS rel ON vlan.Identifier = rel.DeviceVlanId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DeviceVlan> EnumerateByVMServer(Guid machineId) {
            SqlCommand command = CreateCommand("SELECT vlan.* FROM TBL_DeviceVlan AS vlan INNER JOIN TBL_DeviceVlanRelation AS rel ON vlan.Identifier = rel.DeviceVlanId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, machineId);
            return Select(command);
        }

        internal ZenvoNor.Model.DeviceVlan ReadByTrafficShapingPolicyId(Guid trafficShapingPolicyId) {
            SqlCommand command = CreateCommand("SELECT vlan.* FROM TBL_DeviceVlan AS vlan INNER JOIN TBL_TrafficShapingPolicy AS tsp ON vlan.Identifier = tsp.TargetId WHERE (tsp.Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, trafficShapingPolicyId);
            foreach (ZenvoNor.Model.DeviceVlan row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}

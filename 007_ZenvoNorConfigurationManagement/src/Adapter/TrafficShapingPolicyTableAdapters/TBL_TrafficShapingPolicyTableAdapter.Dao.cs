namespace ZenvoNor.ConfigurationManagement.Adapter.TrafficShapingPolicyTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_TrafficShapingPolicy that the TrafficShapingPolicy DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_TrafficShapingPolicyTableAdapter {
        internal int DeleteByTarget(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_TrafficShapingPolicy] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }

        internal IEnumerable<ZenvoNor.Model.TrafficShapingPolicy> Enumerate(ZenvoNor.Model.DeviceVlan model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_TrafficShapingPolicy WHERE (TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.TrafficShapingPolicy> Enumerate(ZenvoNor.Model.Parts model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_TrafficShapingPolicy WHERE (TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.TrafficShapingPolicy> Enumerate(ZenvoNor.Model.NetworkProfile model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_TrafficShapingPolicy WHERE (TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.DiskControllerRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_DiskControllerRelation that the DiskControllerRelation DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_DiskControllerRelationTableAdapter {
        internal int DeleteByDiskControllerId(Guid diskControllerId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DiskControllerRelation] WHERE ([DiskControllerId] = @DiskControllerId)");
            AddParameter(command, "@DiskControllerId", SqlDbType.UniqueIdentifier, diskControllerId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DiskControllerRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }
    }
}

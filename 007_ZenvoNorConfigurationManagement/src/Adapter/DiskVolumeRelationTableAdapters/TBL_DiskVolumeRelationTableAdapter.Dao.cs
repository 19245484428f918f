namespace ZenvoNor.ConfigurationManagement.Adapter.DiskVolumeRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_DiskVolumeRelation that the DiskVolumeRelation DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_DiskVolumeRelationTableAdapter {
        internal int DeleteByDiskVolumeId(Guid diskVolumeId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DiskVolumeRelation] WHERE ([DiskVolumeId] = @DiskVolumeId)");
            AddParameter(command, "@DiskVolumeId", SqlDbType.UniqueIdentifier, diskVolumeId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DiskVolumeRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }

        internal ZenvoNor.Model.DiskVolumeRelation ReadByMachineIdAndDiskVolumeId(Guid machineId, Guid diskVolumeId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DiskVolumeRelation WHERE (TargetId = @TargetId) AND (DiskVolumeId = @DiskVolumeId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, machineId);
            AddParameter(command, "@DiskVolumeId", SqlDbType.UniqueIdentifier, diskVolumeId);
            foreach (ZenvoNor.Model.DiskVolumeRelation row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.VolumeGroupRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_VolumeGroupRelation that the VolumeGroupRelation DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_VolumeGroupRelationTableAdapter {
        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_VolumeGroupRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }

        internal int DeleteByVolumeGroupId(Guid volumeGroupId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_VolumeGroupRelation] WHERE ([VolumeGroupId] = @VolumeGroupId)");
            AddParameter(command, "@VolumeGroupId", SqlDbType.UniqueIdentifier, volumeGroupId);
            return Execute(command);
        }

        internal int DeleteWithReverse(ZenvoNor.Model.VolumeGroupRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_VolumeGroupRelation] WHERE (([VolumeGroupId] = @VolumeGroupId) AND ([TargetId] = @TargetId)) OR (([VolumeGroupId] = @TargetId) AND ([TargetId] = @VolumeGroupId))");
            AddParameter(command, "@VolumeGroupId", SqlDbType.UniqueIdentifier, model.VolumeGroupId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        internal IEnumerable<ZenvoNor.Model.VolumeGroupRelation> EnumerateByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_VolumeGroupRelation WHERE (TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.VolumeGroupRelation> EnumerateByVolumeGroupId(Guid volumeGroupId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_VolumeGroupRelation WHERE (VolumeGroupId = @VolumeGroupId)");
            AddParameter(command, "@VolumeGroupId", SqlDbType.UniqueIdentifier, volumeGroupId);
            return Select(command);
        }
    }
}

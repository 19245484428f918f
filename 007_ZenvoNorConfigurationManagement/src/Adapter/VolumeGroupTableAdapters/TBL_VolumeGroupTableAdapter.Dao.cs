namespace ZenvoNor.ConfigurationManagement.Adapter.VolumeGroupTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_VolumeGroup that the VolumeGroup DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_VolumeGroupTableAdapter {
        internal IEnumerable<ZenvoNor.Model.VolumeGroup> Enumerate(ZenvoNor.Model.DiskVolume model) {
            SqlCommand command = CreateCommand("SELECT vg.* FROM TBL_VolumeGroup AS vg INNER JOIN TBL_VolumeGroupRelation AS rel ON vg.Identifier = rel.VolumeGroupId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.VolumeGroup> Enumerate(ZenvoNor.Model.VolumeGroup model) {
            SqlCommand command = CreateCommand("SELECT vg.* FROM TBL_VolumeGroup AS vg INNER JOIN TBL_VolumeGroupRelation AS rel ON vg.Identifier = rel.TargetId WHERE (rel.VolumeGroupId = @VolumeGroupId)");
            AddParameter(command, "@VolumeGroupId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.DiskControllerTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_DiskController that the DiskController DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_DiskControllerTableAdapter {
        internal IEnumerable<ZenvoNor.Model.DiskController> Enumerate(ZenvoNor.Model.DiskVolume model) {
            SqlCommand command = CreateCommand("SELECT dc.* FROM TBL_DiskController AS dc INNER JOIN TBL_DiskVolumeRelation AS rel ON dc.Identifier = rel.TargetId WHERE (rel.DiskVolumeId = @DiskVolumeId)");
            AddParameter(command, "@DiskVolumeId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DiskController> EnumerateByMachineId(ZenvoNor.Model.Machine model) {
            SqlCommand command = CreateCommand("SELECT DISTINCT dc.* FROM TBL_DiskController AS dc INNER JOIN TBL_DiskControllerRelation AS rel ON dc.Identifier = rel.DiskControllerId INNER JOIN TBL_MachineRelation AS mr ON rel.TargetId = mr.TargetId WHERE (mr.MachineId = @MachineId)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DiskController> EnumerateByMachineId(ZenvoNor.Model.Machine model, ZenvoNor.PartsType type) {
            SqlCommand command = CreateCommand("SELECT DISTINCT dc.* FROM TBL_DiskController AS dc INNER JOIN TBL_DiskControllerRelation AS rel ON dc.Identifier = rel.DiskControllerId INNER JOIN TBL_MachineRelation AS mr ON rel.TargetId = mr.TargetId INNER JOIN TBL_Parts AS p ON p.Identifier = rel.TargetId WHERE (mr.MachineId = @MachineId) AND (p.Type = @Type)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.Identifier);
            AddParameter(command, "@Type", SqlDbType.Int, (int)type);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DiskController> EnumerateByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT dc.* FROM TBL_DiskController AS dc INNER JOIN TBL_DiskControllerRelation AS rel ON dc.Identifier = rel.DiskControllerId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DiskController> Enumerate(ZenvoNor.Model.DiskArray model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DiskController WHERE (DiskArrayId = @DiskArrayId)");
            AddParameter(command, "@DiskArrayId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}

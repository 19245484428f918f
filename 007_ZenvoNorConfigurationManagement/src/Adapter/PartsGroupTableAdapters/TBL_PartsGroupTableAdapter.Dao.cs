namespace ZenvoNor.ConfigurationManagement.Adapter.PartsGroupTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_PartsGroup that the PartsGroup DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_PartsGroupTableAdapter {
        internal IEnumerable<ZenvoNor.Model.PartsGroup> Enumerate(ZenvoNor.Model.NicTeaming model) {
            SqlCommand command = CreateCommand("SELECT pg.* FROM TBL_PartsGroup AS pg INNER JOIN TBL_PartsGroupRelation AS rel ON pg.Identifier = rel.PartsGroupId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.PartsGroup> Enumerate(ZenvoNor.Model.PhysicalGroup model) {
            SqlCommand command = CreateCommand("SELECT pg.* FROM TBL_PartsGroup AS pg INNER JOIN TBL_PhysicalGroupRelation AS rel ON pg.Identifier = rel.TargetId WHERE (rel.PhysicalGroupId = @PhysicalGroupId)");
            AddParameter(command, "@PhysicalGroupId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.PartsGroup> Enumerate(ZenvoNor.Model.PhysicalGroup model, ZenvoNor.PartsGroupType partsGroupType) {
            SqlCommand command = CreateCommand("SELECT pg.* FROM TBL_PartsGroup AS pg INNER JOIN TBL_PhysicalGroupRelation AS rel ON pg.Identifier = rel.TargetId WHERE (rel.PhysicalGroupId = @PhysicalGroupId) AND (pg.Type = @Type)");
            AddParameter(command, "@PhysicalGroupId", SqlDbType.UniqueIdentifier, model.Identifier);
            AddParameter(command, "@Type", SqlDbType.Int, (int)partsGroupType);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.PartsGroup> EnumerateByPartsGroupId(Guid partsGroupId) {
            SqlCommand command = CreateCommand("SELECT pg.* FROM TBL_PartsGroup AS pg INNER JOIN TBL_PartsGroupRelation AS rel ON pg.Identifier = rel.TargetId WHERE (rel.PartsGroupId = @PartsGroupId)");
            AddParameter(command, "@PartsGroupId", SqlDbType.UniqueIdentifier, partsGroupId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.PartsGroup> EnumerateByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT pg.* FROM TBL_PartsGroup AS pg INNER JOIN TBL_PartsGroupRelation AS rel ON pg.Identifier = rel.PartsGroupId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.PartsGroup> EnumerateByTargetId(Guid targetId, ZenvoNor.PartsGroupType partsGroupType) {
            SqlCommand command = CreateCommand("SELECT pg.* FROM TBL_PartsGroup AS pg INNER JOIN TBL_PartsGroupRelation AS rel ON pg.Identifier = rel.PartsGroupId WHERE (rel.TargetId = @TargetId) AND (pg.Type = @Type)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            AddParameter(command, "@Type", SqlDbType.Int, (int)partsGroupType);
            return Select(command);
        }
    }
}

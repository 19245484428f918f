namespace ZenvoNor.ConfigurationManagement.Adapter.PartsGroupRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_PartsGroupRelation that the PartsGroupRelation DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_PartsGroupRelationTableAdapter {
        internal int DeleteByPartsGroupId(Guid partsGroupId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PartsGroupRelation] WHERE ([PartsGroupId] = @PartsGroupId)");
            AddParameter(command, "@PartsGroupId", SqlDbType.UniqueIdentifier, partsGroupId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PartsGroupRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }

        internal int DeleteWithReverse(ZenvoNor.Model.PartsGroupRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PartsGroupRelation] WHERE (([PartsGroupId] = @PartsGroupId) AND ([TargetId] = @TargetId)) OR (([PartsGroupId] = @TargetId) AND ([TargetId] = @PartsGroupId))");
            AddParameter(command, "@PartsGroupId", SqlDbType.UniqueIdentifier, model.PartsGroupId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        internal IEnumerable<ZenvoNor.Model.PartsGroupRelation> EnumerateByPartsGroupId(Guid partsGroupId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PartsGroupRelation WHERE (PartsGroupId = @PartsGroupId)");
            AddParameter(command, "@PartsGroupId", SqlDbType.UniqueIdentifier, partsGroupId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.PartsGroupRelation> EnumerateByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PartsGroupRelation WHERE (TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Select(command);
        }
    }
}

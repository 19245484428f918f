namespace ZenvoNor.ConfigurationManagement.Adapter.CustomObjectRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_CustomObjectRelation that the CustomObjectRelation DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_CustomObjectRelationTableAdapter {
        internal int DeleteByBoth(Guid objectId, Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_CustomObjectRelation] WHERE ([ObjectId] = @ObjectId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@ObjectId", SqlDbType.UniqueIdentifier, objectId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }

        internal int DeleteByObjectId(Guid objectId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_CustomObjectRelation] WHERE ([ObjectId] = @ObjectId)");
            AddParameter(command, "@ObjectId", SqlDbType.UniqueIdentifier, objectId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_CustomObjectRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }

        internal IEnumerable<ZenvoNor.Model.CustomObjectRelation> EnumerateObjectId(Guid objectId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomObjectRelation WHERE (ObjectId = @ObjectId)");
            AddParameter(command, "@ObjectId", SqlDbType.UniqueIdentifier, objectId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.CustomObjectRelation> EnumerateTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomObjectRelation WHERE (TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.CustomObjectRelation> EnumerateObjectIdAndBound(Guid objectId, int bound) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomObjectRelation WHERE (ObjectId = @ObjectId) AND (Bound = @Bound)");
            AddParameter(command, "@ObjectId", SqlDbType.UniqueIdentifier, objectId);
            AddParameter(command, "@Bound", SqlDbType.Int, bound);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.CustomObjectRelation> EnumerateObjectIdAndSend(Guid objectId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomObjectRelation WHERE (ObjectId = @ObjectId) OR (TargetId = @ObjectId)");
            AddParameter(command, "@ObjectId", SqlDbType.UniqueIdentifier, objectId);
            return Select(command);
        }
    }
}

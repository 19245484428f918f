namespace ZenvoNor.ConfigurationManagement.Adapter.CustomObjectRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_CustomObjectRelation: the relation rows as ZenvoNor.Model.CustomObjectRelation, keyed by ObjectId and TargetId, with the
    /// queries that the CustomObjectRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_CustomObjectRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.CustomObjectRelation>, IRelationTableAdapter<ZenvoNor.Model.CustomObjectRelation> {
        private const string Columns = "[TargetId], [TargetType], [ObjectId], [Bound]";

        internal TBL_CustomObjectRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_CustomObjectRelation";
        }

        private IEnumerable<ZenvoNor.Model.CustomObjectRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.CustomObjectRelation>(Utility.EnumerateModel<ZenvoNor.Model.CustomObjectRelation>(Utility.ReaderToModel<ZenvoNor.Model.CustomObjectRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.CustomObjectRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_CustomObjectRelation] ([TargetId], [TargetType], [ObjectId], [Bound]) VALUES (@TargetId, @TargetType, @ObjectId, @Bound)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@TargetType", SqlDbType.Int, model.TargetType);
            AddParameter(command, "@Bound", SqlDbType.Int, model.Bound);
            AddParameter(command, "@ObjectId", SqlDbType.UniqueIdentifier, model.ObjectId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.CustomObjectRelation model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_CustomObjectRelation] SET [TargetType] = @TargetType, [Bound] = @Bound WHERE ([ObjectId] = @ObjectId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetType", SqlDbType.Int, model.TargetType);
            AddParameter(command, "@Bound", SqlDbType.Int, model.Bound);
            AddParameter(command, "@ObjectId", SqlDbType.UniqueIdentifier, model.ObjectId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.CustomObjectRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_CustomObjectRelation] WHERE ([ObjectId] = @ObjectId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@ObjectId", SqlDbType.UniqueIdentifier, model.ObjectId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.CustomObjectRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_CustomObjectRelation"));
        }

        public ZenvoNor.Model.CustomObjectRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomObjectRelation WHERE (ObjectId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.CustomObjectRelation model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

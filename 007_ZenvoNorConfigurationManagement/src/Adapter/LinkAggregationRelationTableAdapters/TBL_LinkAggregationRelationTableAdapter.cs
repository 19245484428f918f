namespace ZenvoNor.ConfigurationManagement.Adapter.LinkAggregationRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_LinkAggregationRelation: the relation rows as ZenvoNor.Model.LinkAggregationRelation, keyed by LinkAggregationId and TargetId, with the
    /// queries that the LinkAggregationRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_LinkAggregationRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.LinkAggregationRelation>, IRelationTableAdapter<ZenvoNor.Model.LinkAggregationRelation> {
        private const string Columns = "[LinkAggregationId], [TargetId]";

        internal TBL_LinkAggregationRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_LinkAggregationRelation";
        }

        private IEnumerable<ZenvoNor.Model.LinkAggregationRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.LinkAggregationRelation>(Utility.EnumerateModel<ZenvoNor.Model.LinkAggregationRelation>(Utility.ReaderToModel<ZenvoNor.Model.LinkAggregationRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.LinkAggregationRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_LinkAggregationRelation] ([LinkAggregationId], [TargetId]) VALUES (@LinkAggregationId, @TargetId)");
            AddParameter(command, "@LinkAggregationId", SqlDbType.UniqueIdentifier, model.LinkAggregationId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.LinkAggregationRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_LinkAggregationRelation] WHERE ([LinkAggregationId] = @LinkAggregationId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@LinkAggregationId", SqlDbType.UniqueIdentifier, model.LinkAggregationId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.LinkAggregationRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_LinkAggregationRelation] WHERE ([LinkAggregationId] = @LinkAggregationId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@LinkAggregationId", SqlDbType.UniqueIdentifier, model.LinkAggregationId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.LinkAggregationRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_LinkAggregationRelation"));
        }

        public ZenvoNor.Model.LinkAggregationRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_LinkAggregationRelation WHERE (LinkAggregationId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.LinkAggregationRelation model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByLinkAggregationId(Guid linkAggregationId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_LinkAggregationRelation] WHERE ([LinkAggregationId] = @LinkAggregationId)");
            AddParameter(command, "@LinkAggregationId", SqlDbType.UniqueIdentifier, linkAggregationId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_LinkAggregationRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.DiskPartitionRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_DiskPartitionRelation: the relation rows as ZenvoNor.Model.DiskPartitionRelation, keyed by DiskPartitionId and TargetId, with the
    /// queries that the DiskPartitionRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_DiskPartitionRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.DiskPartitionRelation>, IRelationTableAdapter<ZenvoNor.Model.DiskPartitionRelation> {
        private const string Columns = "[DiskPartitionId], [TargetId]";

        internal TBL_DiskPartitionRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_DiskPartitionRelation";
        }

        private IEnumerable<ZenvoNor.Model.DiskPartitionRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.DiskPartitionRelation>(Utility.EnumerateModel<ZenvoNor.Model.DiskPartitionRelation>(Utility.ReaderToModel<ZenvoNor.Model.DiskPartitionRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.DiskPartitionRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_DiskPartitionRelation] ([DiskPartitionId], [TargetId]) VALUES (@DiskPartitionId, @TargetId)");
            AddParameter(command, "@DiskPartitionId", SqlDbType.UniqueIdentifier, model.DiskPartitionId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.DiskPartitionRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_DiskPartitionRelation] WHERE ([DiskPartitionId] = @DiskPartitionId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@DiskPartitionId", SqlDbType.UniqueIdentifier, model.DiskPartitionId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.DiskPartitionRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DiskPartitionRelation] WHERE ([DiskPartitionId] = @DiskPartitionId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@DiskPartitionId", SqlDbType.UniqueIdentifier, model.DiskPartitionId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.DiskPartitionRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_DiskPartitionRelation"));
        }

        public ZenvoNor.Model.DiskPartitionRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DiskPartitionRelation WHERE (DiskPartitionId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.DiskPartitionRelation model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

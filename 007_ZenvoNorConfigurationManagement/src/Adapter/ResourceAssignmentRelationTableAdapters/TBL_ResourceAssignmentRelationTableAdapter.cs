namespace ZenvoNor.ConfigurationManagement.Adapter.ResourceAssignmentRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_ResourceAssignmentRelation: the relation rows as ZenvoNor.Model.ResourceAssignmentRelation, keyed by OwnerId and TargetId, with the
    /// queries that the ResourceAssignmentRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_ResourceAssignmentRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.ResourceAssignmentRelation>, IRelationTableAdapter<ZenvoNor.Model.ResourceAssignmentRelation> {
        private const string Columns = "[OwnerId], [TargetId]";

        internal TBL_ResourceAssignmentRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_ResourceAssignmentRelation";
        }

        private IEnumerable<ZenvoNor.Model.ResourceAssignmentRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.ResourceAssignmentRelation>(Utility.EnumerateModel<ZenvoNor.Model.ResourceAssignmentRelation>(Utility.ReaderToModel<ZenvoNor.Model.ResourceAssignmentRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.ResourceAssignmentRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_ResourceAssignmentRelation] ([OwnerId], [TargetId]) VALUES (@OwnerId, @TargetId)");
            AddParameter(command, "@OwnerId", SqlDbType.UniqueIdentifier, model.OwnerId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.ResourceAssignmentRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_ResourceAssignmentRelation] WHERE ([OwnerId] = @OwnerId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@OwnerId", SqlDbType.UniqueIdentifier, model.OwnerId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.ResourceAssignmentRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ResourceAssignmentRelation] WHERE ([OwnerId] = @OwnerId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@OwnerId", SqlDbType.UniqueIdentifier, model.OwnerId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.ResourceAssignmentRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_ResourceAssignmentRelation"));
        }

        public ZenvoNor.Model.ResourceAssignmentRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ResourceAssignmentRelation WHERE (OwnerId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.ResourceAssignmentRelation model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

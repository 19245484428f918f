namespace ZenvoNor.ConfigurationManagement.Adapter.PartsGroupRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_PartsGroupRelation: the relation rows as ZenvoNor.Model.PartsGroupRelation, keyed by PartsGroupId and TargetId, with the
    /// queries that the PartsGroupRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_PartsGroupRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.PartsGroupRelation>, IRelationTableAdapter<ZenvoNor.Model.PartsGroupRelation> {
        private const string Columns = "[TargetId], [PartsGroupId]";

        internal TBL_PartsGroupRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_PartsGroupRelation";
        }

        private IEnumerable<ZenvoNor.Model.PartsGroupRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.PartsGroupRelation>(Utility.EnumerateModel<ZenvoNor.Model.PartsGroupRelation>(Utility.ReaderToModel<ZenvoNor.Model.PartsGroupRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.PartsGroupRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_PartsGroupRelation] ([TargetId], [PartsGroupId]) VALUES (@TargetId, @PartsGroupId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@PartsGroupId", SqlDbType.UniqueIdentifier, model.PartsGroupId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.PartsGroupRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_PartsGroupRelation] WHERE ([PartsGroupId] = @PartsGroupId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@PartsGroupId", SqlDbType.UniqueIdentifier, model.PartsGroupId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.PartsGroupRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PartsGroupRelation] WHERE ([PartsGroupId] = @PartsGroupId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@PartsGroupId", SqlDbType.UniqueIdentifier, model.PartsGroupId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.PartsGroupRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_PartsGroupRelation"));
        }

        public ZenvoNor.Model.PartsGroupRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PartsGroupRelation WHERE (PartsGroupId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.PartsGroupRelation model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

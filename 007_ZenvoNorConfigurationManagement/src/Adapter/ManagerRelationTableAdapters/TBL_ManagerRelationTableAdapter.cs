namespace ZenvoNor.ConfigurationManagement.Adapter.ManagerRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_ManagerRelation: the relation rows as ZenvoNor.Model.ManagerRelation, keyed by ManagerId and TargetId, with the
    /// queries that the ManagerRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_ManagerRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.ManagerRelation>, IRelationTableAdapter<ZenvoNor.Model.ManagerRelation> {
        private const string Columns = "[ManagerId], [TargetId]";

        internal TBL_ManagerRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_ManagerRelation";
        }

        private IEnumerable<ZenvoNor.Model.ManagerRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.ManagerRelation>(Utility.EnumerateModel<ZenvoNor.Model.ManagerRelation>(Utility.ReaderToModel<ZenvoNor.Model.ManagerRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.ManagerRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_ManagerRelation] ([ManagerId], [TargetId]) VALUES (@ManagerId, @TargetId)");
            AddParameter(command, "@ManagerId", SqlDbType.UniqueIdentifier, model.ManagerId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.ManagerRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_ManagerRelation] WHERE ([ManagerId] = @ManagerId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@ManagerId", SqlDbType.UniqueIdentifier, model.ManagerId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.ManagerRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ManagerRelation] WHERE ([ManagerId] = @ManagerId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@ManagerId", SqlDbType.UniqueIdentifier, model.ManagerId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.ManagerRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_ManagerRelation"));
        }

        public ZenvoNor.Model.ManagerRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ManagerRelation WHERE (ManagerId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.ManagerRelation model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByManagerId(Guid managerId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ManagerRelation] WHERE ([ManagerId] = @ManagerId)");
            AddParameter(command, "@ManagerId", SqlDbType.UniqueIdentifier, managerId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ManagerRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }
    }
}

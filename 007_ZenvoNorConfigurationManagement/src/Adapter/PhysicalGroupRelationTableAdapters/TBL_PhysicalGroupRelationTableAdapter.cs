namespace ZenvoNor.ConfigurationManagement.Adapter.PhysicalGroupRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_PhysicalGroupRelation: the relation rows as ZenvoNor.Model.PhysicalGroupRelation, keyed by PhysicalGroupId and TargetId, with the
    /// queries that the PhysicalGroupRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_PhysicalGroupRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.PhysicalGroupRelation>, IRelationTableAdapter<ZenvoNor.Model.PhysicalGroupRelation> {
        private const string Columns = "[TargetId], [PhysicalGroupId]";

        internal TBL_PhysicalGroupRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_PhysicalGroupRelation";
        }

        private IEnumerable<ZenvoNor.Model.PhysicalGroupRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.PhysicalGroupRelation>(Utility.EnumerateModel<ZenvoNor.Model.PhysicalGroupRelation>(Utility.ReaderToModel<ZenvoNor.Model.PhysicalGroupRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.PhysicalGroupRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_PhysicalGroupRelation] ([TargetId], [PhysicalGroupId]) VALUES (@TargetId, @PhysicalGroupId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@PhysicalGroupId", SqlDbType.UniqueIdentifier, model.PhysicalGroupId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.PhysicalGroupRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_PhysicalGroupRelation] WHERE ([PhysicalGroupId] = @PhysicalGroupId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@PhysicalGroupId", SqlDbType.UniqueIdentifier, model.PhysicalGroupId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.PhysicalGroupRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PhysicalGroupRelation] WHERE ([PhysicalGroupId] = @PhysicalGroupId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@PhysicalGroupId", SqlDbType.UniqueIdentifier, model.PhysicalGroupId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.PhysicalGroupRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_PhysicalGroupRelation"));
        }

        public ZenvoNor.Model.PhysicalGroupRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PhysicalGroupRelation WHERE (PhysicalGroupId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.PhysicalGroupRelation model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByPhysicalGroupId(Guid physicalGroupId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PhysicalGroupRelation] WHERE ([PhysicalGroupId] = @PhysicalGroupId)");
            AddParameter(command, "@PhysicalGroupId", SqlDbType.UniqueIdentifier, physicalGroupId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PhysicalGroupRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }
    }
}

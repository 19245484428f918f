namespace ZenvoNor.ConfigurationManagement.Adapter.RestrictionGroupRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_RestrictionGroupRelation: the relation rows as ZenvoNor.Model.RestrictionGroupRelation, keyed by RestrictionGroupId and TargetId, with the
    /// queries that the RestrictionGroupRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_RestrictionGroupRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.RestrictionGroupRelation>, IRelationTableAdapter<ZenvoNor.Model.RestrictionGroupRelation> {
        private const string Columns = "[Identifier], [RestrictionGroupId], [TargetId]";

        internal TBL_RestrictionGroupRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_RestrictionGroupRelation";
        }

        private IEnumerable<ZenvoNor.Model.RestrictionGroupRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.RestrictionGroupRelation>(Utility.EnumerateModel<ZenvoNor.Model.RestrictionGroupRelation>(Utility.ReaderToModel<ZenvoNor.Model.RestrictionGroupRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.RestrictionGroupRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_RestrictionGroupRelation] ([RestrictionGroupId], [TargetId]) VALUES (@RestrictionGroupId, @TargetId)");
            AddParameter(command, "@RestrictionGroupId", SqlDbType.UniqueIdentifier, model.RestrictionGroupId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.RestrictionGroupRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_RestrictionGroupRelation] WHERE ([RestrictionGroupId] = @RestrictionGroupId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@RestrictionGroupId", SqlDbType.UniqueIdentifier, model.RestrictionGroupId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.RestrictionGroupRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_RestrictionGroupRelation] WHERE ([RestrictionGroupId] = @RestrictionGroupId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@RestrictionGroupId", SqlDbType.UniqueIdentifier, model.RestrictionGroupId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.RestrictionGroupRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_RestrictionGroupRelation"));
        }

        public ZenvoNor.Model.RestrictionGroupRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_RestrictionGroupRelation WHERE (RestrictionGroupId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.RestrictionGroupRelation model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByRestrictionGroupId(Guid restrictionGroupId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_RestrictionGroupRelation] WHERE ([RestrictionGroupId] = @RestrictionGroupId)");
            AddParameter(command, "@RestrictionGroupId", SqlDbType.UniqueIdentifier, restrictionGroupId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_RestrictionGroupRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.LoadBalancerGroupRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_LoadBalancerGroupRelation: the relation rows as ZenvoNor.Model.LoadBalancerGroupRelation, keyed by LoadBalancerGroupId and TargetId, with the
    /// queries that the LoadBalancerGroupRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_LoadBalancerGroupRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.LoadBalancerGroupRelation>, IRelationTableAdapter<ZenvoNor.Model.LoadBalancerGroupRelation> {
        private const string Columns = "[TargetId], [LoadBalancerGroupId]";

        internal TBL_LoadBalancerGroupRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_LoadBalancerGroupRelation";
        }

        private IEnumerable<ZenvoNor.Model.LoadBalancerGroupRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.LoadBalancerGroupRelation>(Utility.EnumerateModel<ZenvoNor.Model.LoadBalancerGroupRelation>(Utility.ReaderToModel<ZenvoNor.Model.LoadBalancerGroupRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.LoadBalancerGroupRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_LoadBalancerGroupRelation] ([TargetId], [LoadBalancerGroupId]) VALUES (@TargetId, @LoadBalancerGroupId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@LoadBalancerGroupId", SqlDbType.UniqueIdentifier, model.LoadBalancerGroupId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.LoadBalancerGroupRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_LoadBalancerGroupRelation] WHERE ([LoadBalancerGroupId] = @LoadBalancerGroupId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@LoadBalancerGroupId", SqlDbType.UniqueIdentifier, model.LoadBalancerGroupId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.LoadBalancerGroupRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_LoadBalancerGroupRelation] WHERE ([LoadBalancerGroupId] = @LoadBalancerGroupId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@LoadBalancerGroupId", SqlDbType.UniqueIdentifier, model.LoadBalancerGroupId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.LoadBalancerGroupRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_LoadBalancerGroupRelation"));
        }

        public ZenvoNor.Model.LoadBalancerGroupRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_LoadBalancerGroupRelation WHERE (LoadBalancerGroupId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.LoadBalancerGroupRelation model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_LoadBalancerGroupRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }
    }
}

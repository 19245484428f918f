namespace ZenvoNor.ConfigurationManagement.Adapter.PolicyRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_PolicyRelation: the relation rows as ZenvoNor.Model.PolicyRelation, keyed by PolicyId and TargetId, with the
    /// queries that the PolicyRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_PolicyRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.PolicyRelation>, IRelationTableAdapter<ZenvoNor.Model.PolicyRelation> {
        private const string Columns = "[PolicyId], [TargetId], [OrderNumber]";

        internal TBL_PolicyRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_PolicyRelation";
        }

        private IEnumerable<ZenvoNor.Model.PolicyRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.PolicyRelation>(Utility.EnumerateModel<ZenvoNor.Model.PolicyRelation>(Utility.ReaderToModel<ZenvoNor.Model.PolicyRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.PolicyRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_PolicyRelation] ([PolicyId], [TargetId], [OrderNumber]) VALUES (@PolicyId, @TargetId, @OrderNumber)");
            AddParameter(command, "@OrderNumber", SqlDbType.Int, model.OrderNumber);
            AddParameter(command, "@PolicyId", SqlDbType.UniqueIdentifier, model.PolicyId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.PolicyRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_PolicyRelation] WHERE ([PolicyId] = @PolicyId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@PolicyId", SqlDbType.UniqueIdentifier, model.PolicyId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.PolicyRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PolicyRelation] WHERE ([PolicyId] = @PolicyId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@PolicyId", SqlDbType.UniqueIdentifier, model.PolicyId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.PolicyRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_PolicyRelation"));
        }

        public ZenvoNor.Model.PolicyRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PolicyRelation WHERE (PolicyId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.PolicyRelation model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByPolicyId(Guid policyId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PolicyRelation] WHERE ([PolicyId] = @PolicyId)");
            AddParameter(command, "@PolicyId", SqlDbType.UniqueIdentifier, policyId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PolicyRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }
    }
}

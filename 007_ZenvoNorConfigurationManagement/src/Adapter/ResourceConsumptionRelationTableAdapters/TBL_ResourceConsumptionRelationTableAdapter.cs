namespace ZenvoNor.ConfigurationManagement.Adapter.ResourceConsumptionRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_ResourceConsumptionRelation: the relation rows as ZenvoNor.Model.ResourceConsumptionRelation, keyed by ResourcePoolId and TargetId, with the
    /// queries that the ResourceConsumptionRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_ResourceConsumptionRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.ResourceConsumptionRelation>, IRelationTableAdapter<ZenvoNor.Model.ResourceConsumptionRelation> {
        private const string Columns = "[TargetId], [ResourcePoolId]";

        internal TBL_ResourceConsumptionRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_ResourceConsumptionRelation";
        }

        private IEnumerable<ZenvoNor.Model.ResourceConsumptionRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.ResourceConsumptionRelation>(Utility.EnumerateModel<ZenvoNor.Model.ResourceConsumptionRelation>(Utility.ReaderToModel<ZenvoNor.Model.ResourceConsumptionRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.ResourceConsumptionRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_ResourceConsumptionRelation] ([TargetId], [ResourcePoolId]) VALUES (@TargetId, @ResourcePoolId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@ResourcePoolId", SqlDbType.UniqueIdentifier, model.ResourcePoolId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.ResourceConsumptionRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_ResourceConsumptionRelation] WHERE ([ResourcePoolId] = @ResourcePoolId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@ResourcePoolId", SqlDbType.UniqueIdentifier, model.ResourcePoolId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.ResourceConsumptionRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ResourceConsumptionRelation] WHERE ([ResourcePoolId] = @ResourcePoolId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@ResourcePoolId", SqlDbType.UniqueIdentifier, model.ResourcePoolId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.ResourceConsumptionRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_ResourceConsumptionRelation"));
        }

        public ZenvoNor.Model.ResourceConsumptionRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ResourceConsumptionRelation WHERE (ResourcePoolId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.ResourceConsumptionRelation model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

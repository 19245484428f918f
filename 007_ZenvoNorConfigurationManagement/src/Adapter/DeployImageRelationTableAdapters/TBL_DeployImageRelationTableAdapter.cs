namespace ZenvoNor.ConfigurationManagement.Adapter.DeployImageRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_DeployImageRelation: the relation rows as ZenvoNor.Model.DeployImageRelation, keyed by ScenarioImageId and TargetId, with the
    /// queries that the DeployImageRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_DeployImageRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.DeployImageRelation>, IRelationTableAdapter<ZenvoNor.Model.DeployImageRelation> {
        private const string Columns = "[ScenarioImageId], [TargetId], [ScenarioPoint], [Priority], [ExclusiveKey]";

        internal TBL_DeployImageRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_DeployImageRelation";
        }

        private IEnumerable<ZenvoNor.Model.DeployImageRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.DeployImageRelation>(Utility.EnumerateModel<ZenvoNor.Model.DeployImageRelation>(Utility.ReaderToModel<ZenvoNor.Model.DeployImageRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.DeployImageRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_DeployImageRelation] (" + Columns + ") VALUES (@ScenarioImageId, @TargetId, @ScenarioPoint, @Priority, @ExclusiveKey)");
            AddParameter(command, "@ScenarioPoint", SqlDbType.Int, (int)model.ScenarioPoint);
            AddParameter(command, "@Priority", SqlDbType.Int, model.Priority);
            AddParameter(command, "@ExclusiveKey", SqlDbType.NVarChar, model.ExclusiveKey);
            AddParameter(command, "@ScenarioImageId", SqlDbType.UniqueIdentifier, model.ScenarioImageId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.DeployImageRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_DeployImageRelation] WHERE ([ScenarioImageId] = @ScenarioImageId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@ScenarioImageId", SqlDbType.UniqueIdentifier, model.ScenarioImageId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.DeployImageRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DeployImageRelation] WHERE ([ScenarioImageId] = @ScenarioImageId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@ScenarioImageId", SqlDbType.UniqueIdentifier, model.ScenarioImageId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.DeployImageRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_DeployImageRelation"));
        }

        public ZenvoNor.Model.DeployImageRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DeployImageRelation WHERE (ScenarioImageId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.DeployImageRelation model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByScenarioImageId(Guid scenarioImageId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DeployImageRelation] WHERE ([ScenarioImageId] = @ScenarioImageId)");
            AddParameter(command, "@ScenarioImageId", SqlDbType.UniqueIdentifier, scenarioImageId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DeployImageRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }

        internal IEnumerable<ZenvoNor.Model.DeployImageRelation> Enumerate(Guid targetId, ZenvoNor.ScenarioPoint scenarioPoint, ZenvoNor.Model.Scenario scenario) {
            SqlCommand command = CreateCommand("SELECT dir.ScenarioImageId, dir.TargetId, dir.ScenarioPoint, dir.Priority, dir.ExclusiveKey FROM TBL_DeployImageRelation AS dir INNER JOIN TBL_ScenarioImage AS si ON dir.ScenarioImageId = si.Identifier WHERE (dir.TargetId = @TargetId) AND (dir.ScenarioPoint = @ScenarioPoint) AND (si.ScenarioId = @ScenarioId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            AddParameter(command, "@ScenarioPoint", SqlDbType.Int, (int)scenarioPoint);
            AddParameter(command, "@ScenarioId", SqlDbType.UniqueIdentifier, scenario.Identifier);
            return Select(command);
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Adapter.ScenarioImageRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_ScenarioImageRelation: the relation rows as ZenvoNor.Model.ScenarioImageRelation, keyed by ScenarioImageId and MachineId, with the
    /// queries that the ScenarioImageRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_ScenarioImageRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.ScenarioImageRelation>, IRelationTableAdapter<ZenvoNor.Model.ScenarioImageRelation> {
        private const string Columns = "[MachineId], [ScenarioImageId]";

        internal TBL_ScenarioImageRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_ScenarioImageRelation";
        }

        private IEnumerable<ZenvoNor.Model.ScenarioImageRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.ScenarioImageRelation>(Utility.EnumerateModel<ZenvoNor.Model.ScenarioImageRelation>(Utility.ReaderToModel<ZenvoNor.Model.ScenarioImageRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.ScenarioImageRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_ScenarioImageRelation] ([MachineId], [ScenarioImageId]) VALUES (@MachineId, @ScenarioImageId)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.MachineId);
            AddParameter(command, "@ScenarioImageId", SqlDbType.UniqueIdentifier, model.ScenarioImageId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.ScenarioImageRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_ScenarioImageRelation] WHERE ([ScenarioImageId] = @ScenarioImageId) AND ([MachineId] = @MachineId)");
            AddParameter(command, "@ScenarioImageId", SqlDbType.UniqueIdentifier, model.ScenarioImageId);
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.MachineId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.ScenarioImageRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ScenarioImageRelation] WHERE ([ScenarioImageId] = @ScenarioImageId) AND ([MachineId] = @MachineId)");
            AddParameter(command, "@ScenarioImageId", SqlDbType.UniqueIdentifier, model.ScenarioImageId);
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.MachineId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.ScenarioImageRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_ScenarioImageRelation"));
        }

        public ZenvoNor.Model.ScenarioImageRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ScenarioImageRelation WHERE (ScenarioImageId = @PrimaryKey) AND (MachineId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.ScenarioImageRelation model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

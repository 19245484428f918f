namespace ZenvoNor.ConfigurationManagement.Adapter.ScenarioRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_ScenarioRelation: the relation rows as ZenvoNor.Model.ScenarioRelation, keyed by ScenarioId and TargetId, with the
    /// queries that the ScenarioRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_ScenarioRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.ScenarioRelation>, IRelationTableAdapter<ZenvoNor.Model.ScenarioRelation> {
        private const string Columns = "[Priority], [TargetId], [ScenarioId], [ScenarioPoint], [Type]";

        internal TBL_ScenarioRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_ScenarioRelation";
        }

        private IEnumerable<ZenvoNor.Model.ScenarioRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.ScenarioRelation>(Utility.EnumerateModel<ZenvoNor.Model.ScenarioRelation>(Utility.ReaderToModel<ZenvoNor.Model.ScenarioRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.ScenarioRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_ScenarioRelation] ([Priority], [TargetId], [ScenarioId], [ScenarioPoint], [Type]) VALUES (@Priority, @TargetId, @ScenarioId, @ScenarioPoint, @Type)");
            AddParameter(command, "@Priority", SqlDbType.Int, model.Priority);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@ScenarioId", SqlDbType.UniqueIdentifier, model.ScenarioId);
            AddParameter(command, "@ScenarioPoint", SqlDbType.Int, model.ScenarioPoint);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.ScenarioRelation model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_ScenarioRelation] SET [Priority] = @Priority, [ScenarioPoint] = @ScenarioPoint, [Type] = @Type WHERE ([ScenarioId] = @ScenarioId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@Priority", SqlDbType.Int, model.Priority);
            AddParameter(command, "@ScenarioPoint", SqlDbType.Int, model.ScenarioPoint);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@ScenarioId", SqlDbType.UniqueIdentifier, model.ScenarioId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.ScenarioRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ScenarioRelation] WHERE ([ScenarioId] = @ScenarioId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@ScenarioId", SqlDbType.UniqueIdentifier, model.ScenarioId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.ScenarioRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_ScenarioRelation"));
        }

        public ZenvoNor.Model.ScenarioRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ScenarioRelation WHERE (ScenarioId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.ScenarioRelation model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}

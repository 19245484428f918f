namespace ZenvoNor.ConfigurationManagement.Adapter.ScenarioRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_ScenarioRelation that the ScenarioRelation DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_ScenarioRelationTableAdapter {
        internal int DeleteByScenarioId(Guid scenarioId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ScenarioRelation] WHERE ([ScenarioId] = @ScenarioId)");
            AddParameter(command, "@ScenarioId", SqlDbType.UniqueIdentifier, scenarioId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ScenarioRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }

        internal int DeleteRelatedByTargetId(Guid targetId, int scenarioPoint, int type) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ScenarioRelation] WHERE ([TargetId] = @TargetId) AND ([ScenarioPoint] = @ScenarioPoint) AND ([Type] = @Type)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            AddParameter(command, "@ScenarioPoint", SqlDbType.Int, scenarioPoint);
            AddParameter(command, "@Type", SqlDbType.Int, type);
            return Execute(command);
        }

        internal ZenvoNor.Model.ScenarioRelation Read(Guid scenarioId, Guid targetId, ZenvoNor.ScenarioPoint scenarioPoint) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ScenarioRelation WHERE (ScenarioId = @ScenarioId) AND (TargetId = @TargetId) AND (ScenarioPoint = @ScenarioPoint)");
            AddParameter(command, "@ScenarioId", SqlDbType.UniqueIdentifier, scenarioId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            AddParameter(command, "@ScenarioPoint", SqlDbType.Int, (int)scenarioPoint);
            foreach (ZenvoNor.Model.ScenarioRelation row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}

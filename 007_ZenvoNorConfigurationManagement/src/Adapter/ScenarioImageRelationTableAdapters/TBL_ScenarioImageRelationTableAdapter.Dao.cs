namespace ZenvoNor.ConfigurationManagement.Adapter.ScenarioImageRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_ScenarioImageRelation that the ScenarioImageRelation DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_ScenarioImageRelationTableAdapter {
        internal int DeleteByMachineId(Guid machineId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ScenarioImageRelation] WHERE ([MachineId] = @MachineId)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, machineId);
            return Execute(command);
        }

        internal int DeleteByScenarioImageId(Guid scenarioImageId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ScenarioImageRelation] WHERE ([ScenarioImageId] = @ScenarioImageId)");
            AddParameter(command, "@ScenarioImageId", SqlDbType.UniqueIdentifier, scenarioImageId);
            return Execute(command);
        }
    }
}

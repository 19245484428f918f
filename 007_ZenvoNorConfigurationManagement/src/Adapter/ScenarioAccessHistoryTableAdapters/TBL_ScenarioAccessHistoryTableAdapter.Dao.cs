namespace ZenvoNor.ConfigurationManagement.Adapter.ScenarioAccessHistoryTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_ScenarioAccessHistory that the ScenarioAccessHistory DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_ScenarioAccessHistoryTableAdapter {
        internal ZenvoNor.Model.ScenarioAccessHistory Read(ZenvoNor.Model.Scenario scenario) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ScenarioAccessHistory WHERE (ScenarioId = @ScenarioId)");
            AddParameter(command, "@ScenarioId", SqlDbType.UniqueIdentifier, scenario.Identifier);
            foreach (ZenvoNor.Model.ScenarioAccessHistory row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}

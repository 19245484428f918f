namespace ZenvoNor.ConfigurationManagement.Adapter.DuplicateTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_Duplicate that the Duplicate DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_DuplicateTableAdapter {
        internal ZenvoNor.Model.Duplicate Read(ZenvoNor.Model.Scenario model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Duplicate WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.DuplicateId);
            foreach (ZenvoNor.Model.Duplicate row in Select(command)) {
                return row;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.Duplicate> Enumerate(ZenvoNor.Model.Machine model) {
            SqlCommand command = CreateCommand("SELECT DISTINCT dp.* FROM TBL_Duplicate AS dp INNER JOIN TBL_Scenario AS sc ON sc.DuplicateId = dp.Identifier INNER JOIN TBL_ScenarioRelation AS sr ON sr.ScenarioId = sc.Identifier WHERE (sr.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}

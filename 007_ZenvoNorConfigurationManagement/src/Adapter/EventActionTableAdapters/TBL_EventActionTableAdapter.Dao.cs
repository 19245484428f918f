namespace ZenvoNor.ConfigurationManagement.Adapter.EventActionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_EventAction that the EventAction DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_EventActionTableAdapter {
        internal IEnumerable<ZenvoNor.Model.EventAction> Enumerate(ZenvoNor.Model.EventHistory model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_EventAction WHERE (EventHistoryId = @EventHistoryId)");
            AddParameter(command, "@EventHistoryId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.EventAction> EnumerateByEventAndJobNumber(string eventNumber, string jobNumber) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_EventAction WHERE (EventNumber = @EventNumber) AND (JobNumber = @JobNumber)");
            AddParameter(command, "@EventNumber", SqlDbType.NVarChar, eventNumber);
            AddParameter(command, "@JobNumber", SqlDbType.NVarChar, jobNumber);
            return Select(command);
        }

        internal ZenvoNor.Model.EventAction Find(int jobIndexNumber, int jobSubIndexNumber) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_EventAction WHERE (JobIndexNumber = @JobIndexNumber) AND (JobSubIndexNumber = @JobSubIndexNumber)");
            AddParameter(command, "@JobIndexNumber", SqlDbType.Int, jobIndexNumber);
            AddParameter(command, "@JobSubIndexNumber", SqlDbType.Int, jobSubIndexNumber);
            foreach (ZenvoNor.Model.EventAction row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}

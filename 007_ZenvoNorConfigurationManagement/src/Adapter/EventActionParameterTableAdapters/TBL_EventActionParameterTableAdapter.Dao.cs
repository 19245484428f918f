namespace ZenvoNor.ConfigurationManagement.Adapter.EventActionParameterTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_EventActionParameter that the EventActionParameter DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_EventActionParameterTableAdapter {
        internal IEnumerable<ZenvoNor.Model.EventActionParameter> Enumerate(ZenvoNor.Model.EventAction model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_EventActionParameter WHERE (EventActionId = @EventActionId)");
            AddParameter(command, "@EventActionId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}

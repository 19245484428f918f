namespace ZenvoNor.ConfigurationManagement.Adapter.SmartGroupConditionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_SmartGroupCondition that the SmartGroupCondition DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_SmartGroupConditionTableAdapter {
        internal IEnumerable<ZenvoNor.Model.SmartGroupCondition> Enumerate(Guid smartGroupId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_SmartGroupCondition WHERE (ParentId = @ParentId) ORDER BY ConditionOrder");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, smartGroupId);
            return Select(command);
        }
    }
}

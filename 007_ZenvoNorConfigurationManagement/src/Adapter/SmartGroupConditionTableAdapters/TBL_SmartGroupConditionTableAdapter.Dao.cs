namespace ZenvoNor.ConfigurationManagement.Adapter.SmartGroupConditionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_SmartGroupCondition that the SmartGroupCondition DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_SmartGroupConditionTableAdapter {
        // A smart group's condition tree: its top condition, which TBL_PhysicalGroupRelation joins to the group (the
        // top's ParentId is empty, as the DAO's Delete and ConditionUtility.MakeHierarchy read it), and the conditions below.
        internal IEnumerable<ZenvoNor.Model.SmartGroupCondition> Enumerate(Guid smartGroupId) {
            SqlCommand command = CreateCommand("WITH Conditions AS (SELECT TargetId AS Identifier FROM TBL_PhysicalGroupRelation WHERE (PhysicalGroupId = @PhysicalGroupId)"
                + " UNION ALL SELECT Child.Identifier FROM TBL_SmartGroupCondition AS Child INNER JOIN Conditions ON Child.ParentId = Conditions.Identifier)"
                + " SELECT " + Columns + " FROM TBL_SmartGroupCondition WHERE Identifier IN (SELECT Identifier FROM Conditions) ORDER BY ConditionOrder");
            AddParameter(command, "@PhysicalGroupId", SqlDbType.UniqueIdentifier, smartGroupId);
            return Select(command);
        }
    }
}

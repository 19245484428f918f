namespace ZenvoNor.ConfigurationManagement.Adapter.GroupRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_GroupRelation that the GroupRelation DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_GroupRelationTableAdapter {
        internal int DeleteByBothIdAndNicNumber(Guid groupId, Guid targetId, int nicNumber) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_GroupRelation] WHERE ([GroupId] = @GroupId) AND ([TargetId] = @TargetId) AND ([NicNumber] = @NicNumber)");
            AddParameter(command, "@GroupId", SqlDbType.UniqueIdentifier, groupId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            AddParameter(command, "@NicNumber", SqlDbType.Int, nicNumber);
            return Execute(command);
        }
    }
}

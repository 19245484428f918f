namespace ZenvoNor.ConfigurationManagement.Adapter.EventActionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using Model = ZenvoNor.Model;

    /// <summary>
    /// The actions of the events and jobs that operated on a target (TBL_OperationTarget), count
    /// of them from the base row on in the given order.
    /// </summary>
    internal partial class TBL_EventActionTableAdapter {
        private IEnumerable<Model.EventAction> EnumerateByOperationTarget(string targetColumn, SqlDbType targetType, object target, int type, Guid baseId, ZenvoNor.SortOrder sortOrder, int count) {
            string compare = sortOrder == ZenvoNor.SortOrder.Ascending ? ">" : "<";
            SqlCommand command = CreateCommand(
                "SELECT TOP (@Count) " + Columns + " FROM TBL_EventAction AS ea WHERE EXISTS (SELECT ot.Identifier FROM TBL_OperationTarget AS ot " +
                "WHERE (ot.EventNumber = ea.EventNumber) AND (ot.JobNumber = ea.JobNumber) AND (ot." + targetColumn + " = @Target) AND (ot.TargetType = @TargetType)) " +
                "AND ((@BaseId = @EmptyId) OR (ea.StartDate " + compare + " (SELECT b.StartDate FROM TBL_EventAction AS b WHERE (b.Identifier = @BaseId)))) " +
                "ORDER BY ea.StartDate " + (sortOrder == ZenvoNor.SortOrder.Ascending ? "ASC" : "DESC"));
            AddParameter(command, "@Target", targetType, target);
            AddParameter(command, "@TargetType", SqlDbType.Int, type);
            AddParameter(command, "@BaseId", SqlDbType.UniqueIdentifier, baseId);
            AddParameter(command, "@EmptyId", SqlDbType.UniqueIdentifier, Guid.Empty);
            AddParameter(command, "@Count", SqlDbType.Int, count);
            return Select(command);
        }

        internal IEnumerable<Model.EventAction> EnumerateTargetIdByEventAndJobNumber(Guid targetId, int type, Guid baseId, ZenvoNor.SortOrder sortOrder, int count) {
            return EnumerateByOperationTarget("TargetId", SqlDbType.UniqueIdentifier, targetId, type, baseId, sortOrder, count);
        }

        internal IEnumerable<Model.EventAction> EnumerateTargetNameByEventAndJobNumber(string targetName, int type, Guid baseId, ZenvoNor.SortOrder sortOrder, int count) {
            return EnumerateByOperationTarget("TargetInformation", SqlDbType.NVarChar, targetName, type, baseId, sortOrder, count);
        }
    }
}

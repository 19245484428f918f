namespace ZenvoNor.ConfigurationManagement.Adapter.OperationTargetTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_OperationTarget that the OperationTarget DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_OperationTargetTableAdapter {
        internal IEnumerable<ZenvoNor.Model.OperationTarget> EnumerateByEventAndJobNumber(string eventNumber, string jobNumber) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OperationTarget WHERE (EventNumber = @EventNumber) AND (JobNumber = @JobNumber)");
            AddParameter(command, "@EventNumber", SqlDbType.NVarChar, eventNumber);
            AddParameter(command, "@JobNumber", SqlDbType.NVarChar, jobNumber);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.OperationTarget> EnumerateByIdAndType(Guid targetId, ZenvoNor.ElementType type) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OperationTarget WHERE (TargetId = @TargetId) AND (TargetType = @TargetType)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            AddParameter(command, "@TargetType", SqlDbType.Int, (int)type);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.OperationTarget> EnumerateByNameAndType(string targetName, ZenvoNor.ElementType type) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OperationTarget WHERE (TargetInformation = @TargetInformation) AND (TargetType = @TargetType)");
            AddParameter(command, "@TargetInformation", SqlDbType.NVarChar, targetName);
            AddParameter(command, "@TargetType", SqlDbType.Int, (int)type);
            return Select(command);
        }

        internal int DeleteCount() {
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM TBL_OperationTarget AS ot WHERE NOT EXISTS (SELECT eh.Identifier FROM TBL_EventHistory AS eh WHERE (eh.EventNumber = ot.EventNumber) AND (eh.JobNumber = ot.JobNumber))");
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }
    }
}

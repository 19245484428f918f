namespace ZenvoNor.ConfigurationManagement.Adapter.ManagementLogHistoryTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Data.SqlTypes;
    using System.Globalization;
    using System.Text;
    using Model = ZenvoNor.Model;

    /// <summary>
    /// The queries of TBL_ManagementLogHistory that the ManagementLogHistory DAO calls: by level and
    /// entry date, by event or job index, by the events and jobs that operated on a target
    /// (TBL_OperationTarget), paged from a base row in the given order.
    /// </summary>
    internal partial class TBL_ManagementLogHistoryTableAdapter {
        private static void Add(SqlCommand command, string name, SqlDbType type, object value) {
            command.Parameters.Add(name, type).Value = value ?? DBNull.Value;
        }

        /// <summary>
        /// The condition on the stored level (the level's number as text) that a level filter
        /// makes: the level given and the more important ones (lower numbers), each a parameter.
        /// </summary>
        private static string Level(SqlCommand command, string column, int level) {
            StringBuilder names = new StringBuilder();
            foreach (int value in Enum.GetValues(typeof(ZenvoNor.EventHistoryLevel))) {
                string name = "@LogLevel" + (value < 0 ? "M" + (-value) : value.ToString(CultureInfo.InvariantCulture));
                if (value > level || command.Parameters.Contains(name)) continue;
                names.Append(names.Length == 0 ? "" : ", ").Append(name);
                Add(command, name, SqlDbType.NVarChar, value.ToString(CultureInfo.InvariantCulture));
            }
            return "(" + column + " IN (" + (names.Length == 0 ? "NULL" : names.ToString()) + "))";
        }

        private static string Order(ZenvoNor.SortOrder type) {
            return type == ZenvoNor.SortOrder.Ascending ? "ASC" : "DESC";
        }

        internal IEnumerable<Model.ManagementLogHistory> Enumerate(int level, DateTime maxDateTime, DateTime minDateTime) {
            return Enumerate(level, maxDateTime, minDateTime, ZenvoNor.SortOrder.Descending);
        }

        internal IEnumerable<Model.ManagementLogHistory> Enumerate(int level, DateTime maxDateTime, DateTime minDateTime, ZenvoNor.SortOrder type) {
            SqlCommand command = CreateCommand("");
            command.CommandText = "SELECT " + Columns + " FROM TBL_ManagementLogHistory WHERE " + Level(command, "LogLevel", level) + " AND (EntryDate <= @MaxDate) AND (EntryDate >= @MinDate) ORDER BY EntryDate " + Order(type);
            Add(command, "@MaxDate", SqlDbType.DateTime, maxDateTime);
            // DateTime.MinValue (053's "from the first", show log -all) is before SQL Server's first date: its first date.
            Add(command, "@MinDate", SqlDbType.DateTime, minDateTime < SqlDateTime.MinValue.Value ? SqlDateTime.MinValue.Value : minDateTime);
            return Select(command);
        }

        internal IEnumerable<Model.ManagementLogHistory> EnumerateByEventIndex(int level, int eventType, int eventIndex) {
            SqlCommand command = CreateCommand("");
            command.CommandText = "SELECT " + Columns + " FROM TBL_ManagementLogHistory WHERE " + Level(command, "LogLevel", level) + " AND (EventType = @EventType) AND (EventIndex = @EventIndex)";
            Add(command, "@EventType", SqlDbType.Int, eventType);
            Add(command, "@EventIndex", SqlDbType.Int, eventIndex);
            return Select(command);
        }

        internal IEnumerable<Model.ManagementLogHistory> EnumerateByJobIndexNumber(int level, int jobIndexNumber, int jobSubIndexNumber) {
            SqlCommand command = CreateCommand("");
            command.CommandText = "SELECT " + Columns + " FROM TBL_ManagementLogHistory WHERE " + Level(command, "LogLevel", level) + " AND (JobIndexNumber = @JobIndexNumber) AND (JobSubIndexNumber = @JobSubIndexNumber)";
            Add(command, "@JobIndexNumber", SqlDbType.Int, jobIndexNumber);
            Add(command, "@JobSubIndexNumber", SqlDbType.Int, jobSubIndexNumber);
            return Select(command);
        }

        internal IEnumerable<Model.ManagementLogHistory> EnumerateByEventAndJobNumber(string eventNumber, string jobNumber) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ManagementLogHistory WHERE (EventIndividualNumber = @EventNumber) AND (JobNumber = @JobNumber)");
            Add(command, "@EventNumber", SqlDbType.NVarChar, eventNumber);
            Add(command, "@JobNumber", SqlDbType.NVarChar, jobNumber);
            return Select(command);
        }

        /// <summary>
        /// count rows (from the row baseId on, Guid.Empty: from the first) of the events and jobs
        /// that operated on the targets (a null targetCondition: every row), optionally of a level
        /// and the more important ones.
        /// </summary>
        private IEnumerable<Model.ManagementLogHistory> EnumerateByOperationTarget(string targetCondition, Action<SqlCommand> bindTarget, int? level, Guid baseId, ZenvoNor.SortOrder sortOrder, int count) {
            string compare = sortOrder == ZenvoNor.SortOrder.Ascending ? ">" : "<";
            StringBuilder sql = new StringBuilder("SELECT TOP (@Count) " + Columns + " FROM TBL_ManagementLogHistory AS lh WHERE " + (targetCondition == null ? "" : "EXISTS (SELECT ot.Identifier FROM TBL_OperationTarget AS ot " +
                "WHERE (ot.EventNumber = lh.EventIndividualNumber) AND (ot.JobNumber = lh.JobNumber) AND " + targetCondition + ") AND ") +
                "((@BaseId = @EmptyId) OR (lh.EntryDate " + compare + " (SELECT b.EntryDate FROM TBL_ManagementLogHistory AS b WHERE (b.Identifier = @BaseId))))");
            SqlCommand command = CreateCommand("");
            bindTarget(command);
            if (level.HasValue) {
                sql.Append(" AND ").Append(Level(command, "lh.LogLevel", level.Value));
            }
            sql.Append(" ORDER BY lh.EntryDate ").Append(Order(sortOrder));
            Add(command, "@BaseId", SqlDbType.UniqueIdentifier, baseId);
            Add(command, "@EmptyId", SqlDbType.UniqueIdentifier, Guid.Empty);
            Add(command, "@Count", SqlDbType.Int, count);
            command.CommandText = sql.ToString();
            return Select(command);
        }

        internal IEnumerable<Model.ManagementLogHistory> EnumerateTargetIdByEventAndJobNumber(Guid targetId, int type, Guid baseId, ZenvoNor.SortOrder sortOrder, int count) {
            return EnumerateByOperationTarget("(ot.TargetId = @Target) AND (ot.TargetType = @TargetType)", c => { Add(c, "@Target", SqlDbType.UniqueIdentifier, targetId); Add(c, "@TargetType", SqlDbType.Int, type); }, null, baseId, sortOrder, count);
        }

        internal IEnumerable<Model.ManagementLogHistory> EnumerateTargetIdByEventAndJobNumber(Guid targetId, int type, Guid baseId, int level, ZenvoNor.SortOrder sortOrder, int count) {
            return EnumerateByOperationTarget("(ot.TargetId = @Target) AND (ot.TargetType = @TargetType)", c => { Add(c, "@Target", SqlDbType.UniqueIdentifier, targetId); Add(c, "@TargetType", SqlDbType.Int, type); }, level, baseId, sortOrder, count);
        }

        internal IEnumerable<Model.ManagementLogHistory> EnumerateTargetNameByEventAndJobNumber(string targetName, int type, Guid baseId, ZenvoNor.SortOrder sortOrder, int count) {
            return EnumerateByOperationTarget("(ot.TargetInformation = @Target) AND (ot.TargetType = @TargetType)", c => { Add(c, "@Target", SqlDbType.NVarChar, targetName); Add(c, "@TargetType", SqlDbType.Int, type); }, null, baseId, sortOrder, count);
        }

        internal IEnumerable<Model.ManagementLogHistory> EnumerateTargetNameByEventAndJobNumber(string targetName, int type, Guid baseId, int level, ZenvoNor.SortOrder sortOrder, int count) {
            return EnumerateByOperationTarget("(ot.TargetInformation = @Target) AND (ot.TargetType = @TargetType)", c => { Add(c, "@Target", SqlDbType.NVarChar, targetName); Add(c, "@TargetType", SqlDbType.Int, type); }, level, baseId, sortOrder, count);
        }

        internal IEnumerable<Model.ManagementLogHistory> EnumerateTargetListByEventAndJobNumber(int level, Guid baseId, List<string> targetInformationList, ZenvoNor.SortOrder sortOrder, int count) {
            // No list (an account without roles): no restriction by target.
            if (targetInformationList == null) {
                return EnumerateByOperationTarget(null, c => { }, level, baseId, sortOrder, count);
            }
            StringBuilder names = new StringBuilder();
            for (int i = 0; i < targetInformationList.Count; i++) {
                names.Append(i == 0 ? "" : ", ").Append("@Target").Append(i);
            }
            return EnumerateByOperationTarget("(ot.TargetInformation IN (" + (names.Length == 0 ? "NULL" : names.ToString()) + "))", c => {
                for (int i = 0; i < targetInformationList.Count; i++) {
                    Add(c, "@Target" + i, SqlDbType.NVarChar, targetInformationList[i]);
                }
            }, level, baseId, sortOrder, count);
        }
    }
}

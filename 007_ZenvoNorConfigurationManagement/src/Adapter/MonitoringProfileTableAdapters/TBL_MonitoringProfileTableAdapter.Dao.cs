namespace ZenvoNor.ConfigurationManagement.Adapter.MonitoringProfileTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_MonitoringProfile that the MonitoringProfile DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_MonitoringProfileTableAdapter {
        internal ZenvoNor.Model.MonitoringProfile FindByName(string name) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_MonitoringProfile WHERE (Name = @Name)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, name);
            foreach (ZenvoNor.Model.MonitoringProfile row in Select(command)) {
                return row;
            }
            return null;
        }
    
        /// <summary>
        /// The profile set directly (TakeOverFlag off) on the group or, failing that, on the nearest
        /// parent group; with ignoreNoMonitor, disabled profiles are passed over. Guid.Empty when none.
        /// </summary>
        internal Guid FindMonitoringProfile(Guid groupId, bool ignoreNoMonitor) {
            List<Guid> visited = new List<Guid>();
            while (groupId != Guid.Empty && !visited.Contains(groupId)) {
                visited.Add(groupId);
                SqlCommand command = CreateCommand("SELECT Identifier FROM TBL_MonitoringProfile WHERE (TargetId = @TargetId) AND (TakeOverFlag = @TakeOverFlag)" + (ignoreNoMonitor ? " AND (Enabled = @Enabled)" : ""));
                AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, groupId);
                // The flags are written as Create writes them.
                AddParameter(command, "@TakeOverFlag", SqlDbType.Bit, false);
                if (ignoreNoMonitor) {
                    AddParameter(command, "@Enabled", SqlDbType.Bit, true);
                }
                using (command) {
                    object id = command.ExecuteScalar();
                    if (id != null && id != DBNull.Value) {
                        return (Guid)id;
                    }
                }
                command = CreateCommand("SELECT ParentGroupId FROM TBL_ServerGroup WHERE (Identifier = @Identifier)");
                AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, groupId);
                using (command) {
                    object parent = command.ExecuteScalar();
                    groupId = (parent == null || parent == DBNull.Value) ? Guid.Empty : (Guid)parent;
                }
            }
            return Guid.Empty;
        }
}
}

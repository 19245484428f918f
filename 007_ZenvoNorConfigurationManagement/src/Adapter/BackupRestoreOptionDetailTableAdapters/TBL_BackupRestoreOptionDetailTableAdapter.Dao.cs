namespace ZenvoNor.ConfigurationManagement.Adapter.BackupRestoreOptionDetailTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_BackupRestoreOptionDetail that the BackupRestoreOptionDetail DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_BackupRestoreOptionDetailTableAdapter {
        internal ZenvoNor.Model.BackupRestoreOptionDetail Read(Guid targetId, Guid softWareId, ZenvoNor.ScenarioPoint scenarioPoint) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_BackupRestoreOptionDetail WHERE (TargetId = @TargetId) AND (SoftWareId = @SoftWareId) AND (ScenarioPoint = @ScenarioPoint)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            AddParameter(command, "@SoftWareId", SqlDbType.UniqueIdentifier, softWareId);
            AddParameter(command, "@ScenarioPoint", SqlDbType.Int, (int)scenarioPoint);
            foreach (ZenvoNor.Model.BackupRestoreOptionDetail row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}

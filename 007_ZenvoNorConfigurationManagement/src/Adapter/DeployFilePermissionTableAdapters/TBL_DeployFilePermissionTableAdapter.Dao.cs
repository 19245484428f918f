namespace ZenvoNor.ConfigurationManagement.Adapter.DeployFilePermissionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_DeployFilePermission that the DeployFilePermission DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_DeployFilePermissionTableAdapter {
        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DeployFilePermission] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }

        internal int Delete(ZenvoNor.Model.ScenarioImage image) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DeployFilePermission] WHERE ([ScenarioImageId] = @ScenarioImageId)");
            AddParameter(command, "@ScenarioImageId", SqlDbType.UniqueIdentifier, image.Identifier);
            return Execute(command);
        }

        internal ZenvoNor.Model.DeployFilePermission Read(ZenvoNor.Model.ScenarioImage image) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DeployFilePermission WHERE (ScenarioImageId = @ScenarioImageId)");
            AddParameter(command, "@ScenarioImageId", SqlDbType.UniqueIdentifier, image.Identifier);
            foreach (ZenvoNor.Model.DeployFilePermission row in Select(command)) {
                return row;
            }
            return null;
        }

        internal ZenvoNor.Model.DeployFilePermission Read(Guid targetId, ZenvoNor.ScenarioPoint scenarioPoint, Guid scenarioId) {
            SqlCommand command = CreateCommand("SELECT dfp.* FROM TBL_DeployFilePermission AS dfp INNER JOIN TBL_ScenarioImage AS si ON dfp.ScenarioImageId = si.Identifier WHERE (dfp.TargetId = @TargetId) AND (dfp.ScenarioPoint = @ScenarioPoint) AND (si.ScenarioId = @ScenarioId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            AddParameter(command, "@ScenarioPoint", SqlDbType.Int, (int)scenarioPoint);
            AddParameter(command, "@ScenarioId", SqlDbType.UniqueIdentifier, scenarioId);
            foreach (ZenvoNor.Model.DeployFilePermission row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}

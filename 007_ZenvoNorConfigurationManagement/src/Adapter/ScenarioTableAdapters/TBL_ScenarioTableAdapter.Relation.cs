namespace ZenvoNor.ConfigurationManagement.Adapter.ScenarioTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using ZenvoNor.Model;

    /// <summary>
    /// The scenarios related to targets (TBL_ScenarioRelation), installed on machines
    /// (TBL_ScenarioImageRelation through their images) and set as defaults, that the Scenario DAO
    /// reads.
    /// </summary>
    internal partial class TBL_ScenarioTableAdapter {
        private const string Related = "SELECT sc.* FROM TBL_Scenario AS sc INNER JOIN TBL_ScenarioRelation AS sr ON sc.Identifier = sr.ScenarioId WHERE (sr.TargetId = @TargetId)";

        /// <summary>
        /// Kept for the DAO, which sets it with its own flag.
        /// </summary>
        internal bool AccessHistoryFlag { get; set; }

        private static SqlCommand Bind(SqlCommand command, params object[] parameters) {
            for (int i = 0; i < parameters.Length; i += 3) {
                command.Parameters.Add((string)parameters[i], (SqlDbType)parameters[i + 1]).Value = parameters[i + 2] ?? DBNull.Value;
            }
            return command;
        }

        internal IEnumerable<Scenario> Enumerate(Duplicate model) {
            return Select(Bind(CreateCommand("SELECT " + Columns + " FROM TBL_Scenario WHERE (DuplicateId = @DuplicateId)"), "@DuplicateId", SqlDbType.UniqueIdentifier, model.Identifier));
        }

        internal Scenario ReadByScenarioId(Guid scenarioId) {
            foreach (Scenario row in Select(Bind(CreateCommand("SELECT " + Columns + " FROM TBL_Scenario WHERE (Identifier = @Identifier)"), "@Identifier", SqlDbType.UniqueIdentifier, scenarioId))) {
                return row;
            }
            return null;
        }

        internal IEnumerable<Scenario> EnumerateByTargetId(Guid targetId) {
            return Select(Bind(CreateCommand(Related + " ORDER BY sr.Priority"), "@TargetId", SqlDbType.UniqueIdentifier, targetId));
        }

        internal IEnumerable<Scenario> EnumerateByTargetId(Guid targetId, ScenarioPoint point) {
            return Select(Bind(CreateCommand(Related + " AND (sr.ScenarioPoint = @ScenarioPoint) ORDER BY sr.Priority"), "@TargetId", SqlDbType.UniqueIdentifier, targetId, "@ScenarioPoint", SqlDbType.Int, (int)point));
        }

        internal IEnumerable<Scenario> EnumerateByManagerId(Guid managerId) {
            return Select(Bind(CreateCommand("SELECT sc.* FROM TBL_Scenario AS sc INNER JOIN TBL_ManagerRelation AS mr ON sc.Identifier = mr.TargetId WHERE (mr.ManagerId = @ManagerId)"), "@ManagerId", SqlDbType.UniqueIdentifier, managerId));
        }

        internal IEnumerable<Scenario> EnumerateByInstalledMachineId(Guid machineId, ScenarioPoint point) {
            return Select(Bind(CreateCommand("SELECT DISTINCT sc.* FROM TBL_Scenario AS sc INNER JOIN TBL_ScenarioImage AS si ON si.ScenarioId = sc.Identifier INNER JOIN TBL_DeployImageRelation AS dir ON dir.ScenarioImageId = si.Identifier WHERE (dir.TargetId = @TargetId) AND (dir.ScenarioPoint = @ScenarioPoint)"), "@TargetId", SqlDbType.UniqueIdentifier, machineId, "@ScenarioPoint", SqlDbType.Int, (int)point));
        }

        internal IEnumerable<Scenario> EnumerateByParentGroupId(Guid groupId, ScenarioPoint point) {
            return EnumerateByTargetId(groupId, point);
        }

        internal IEnumerable<Scenario> EnumerateByMasterMachineId(Guid machineId) {
            return Select(Bind(CreateCommand("SELECT " + Columns + " FROM TBL_Scenario WHERE (MachineId = @MachineId)"), "@MachineId", SqlDbType.UniqueIdentifier, machineId));
        }

        internal IEnumerable<Scenario> EnumerateByReplicaMachineId(Guid machineId) {
            return Select(Bind(CreateCommand("SELECT DISTINCT sc.* FROM TBL_Scenario AS sc INNER JOIN TBL_ScenarioImage AS si ON si.ScenarioId = sc.Identifier INNER JOIN TBL_ScenarioImageRelation AS sir ON sir.ScenarioImageId = si.Identifier WHERE (sir.MachineId = @MachineId)"), "@MachineId", SqlDbType.UniqueIdentifier, machineId));
        }

        internal IEnumerable<Scenario> Enumerate(Guid diskPartitionId, ScenarioType type) {
            return Select(Bind(CreateCommand(Related + " AND ((sc.Type & @Type) <> 0)"), "@TargetId", SqlDbType.UniqueIdentifier, diskPartitionId, "@Type", SqlDbType.Int, (int)type));
        }

        internal bool IsRelated(Scenario model) {
            using (SqlCommand command = Bind(CreateCommand("SELECT COUNT(*) FROM TBL_ScenarioRelation WHERE (ScenarioId = @ScenarioId)"), "@ScenarioId", SqlDbType.UniqueIdentifier, model.Identifier)) {
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        internal bool IsManaged(Scenario model) {
            using (SqlCommand command = Bind(CreateCommand("SELECT COUNT(*) FROM TBL_Scenario WHERE (Identifier = @Identifier) AND (ManagedStatus = @ManagedStatus)"), "@Identifier", SqlDbType.UniqueIdentifier, model.Identifier, "@ManagedStatus", SqlDbType.Int, (int)ManagedStatus.Managed)) {
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// The scenarios set on the definition, else on the group, at the point.
        /// </summary>
        internal ScenarioSetting FindScenarioSetting(Guid groupId, Guid definitionId, ScenarioPoint point) {
            List<Scenario> list = new List<Scenario>(EnumerateByTargetId(definitionId, point));
            ProfileSource source = ProfileSource.ServerDefinition;
            Guid sourceId = definitionId;
            if (list.Count == 0) {
                list = new List<Scenario>(EnumerateByTargetId(groupId, point));
                source = ProfileSource.Group;
                sourceId = groupId;
            }
            if (list.Count == 0) {
                return null;
            }
            ScenarioSetting setting = new ScenarioSetting { ScenarioPoint = point, Source = source, SourceId = sourceId };
            foreach (Scenario item in list) {
                setting.Scenarios.Add(item);
            }
            return setting;
        }

        internal IEnumerable<Scenario> EnumerateInTenant(ServerGroup tenant, ResourcePoolType type) {
            return Select(Bind(CreateCommand("SELECT " + Columns + " FROM TBL_Scenario WHERE (TenantId = @TenantId) AND (ResourcePoolType = @ResourcePoolType)"), "@TenantId", SqlDbType.NVarChar, tenant.TenantId, "@ResourcePoolType", SqlDbType.Int, (int)type));
        }

        internal IEnumerable<Scenario> EnumeratePublicResource() {
            return Select(Bind(CreateCommand("SELECT " + Columns + " FROM TBL_Scenario WHERE (ResourcePoolType = @ResourcePoolType)"), "@ResourcePoolType", SqlDbType.Int, (int)ResourcePoolType.Shared));
        }

        /// <summary>
        /// The default scenario of the name, taken from the deployment manager that manages the machine when there is one.
        /// </summary>
        internal Scenario ReadDPMDefault(string name, Guid machineId) {
            SqlCommand command = Bind(CreateCommand("SELECT sc.* FROM TBL_Scenario AS sc WHERE (sc.Name = @Name) ORDER BY CASE WHEN sc.Identifier IN (SELECT mr.TargetId FROM TBL_ManagerRelation AS mr INNER JOIN TBL_ManagerRelation AS mm ON mr.ManagerId = mm.ManagerId WHERE (mm.TargetId = @MachineId)) THEN 0 ELSE 1 END"), "@Name", SqlDbType.NVarChar, name, "@MachineId", SqlDbType.UniqueIdentifier, machineId);
            foreach (Scenario row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}

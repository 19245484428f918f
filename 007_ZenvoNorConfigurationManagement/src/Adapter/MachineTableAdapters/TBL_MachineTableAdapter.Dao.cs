namespace ZenvoNor.ConfigurationManagement.Adapter.MachineTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Net;
    using ZenvoNor.Model;

    /// <summary>
    /// The queries of TBL_Machine that the Machine DAO calls, each on the command of
    /// InitCommandCollection that its name points at, with the arguments in the order of the
    /// command's parameters.
    /// </summary>
    internal partial class TBL_MachineTableAdapter {
        private IEnumerable<Machine> Select(SqlCommand command) {
            return new List<Machine>(Utility.EnumerateModel<Machine>((reader, epDao) => this.ReadAll(ModelReader.Machine(reader, epDao)), command, ExtendedParameterDao));
        }

        private Machine First(SqlCommand command) {
            return Utility.ReadModel<Machine>((reader, epDao) => this.ReadAll(ModelReader.Machine(reader, epDao)), command, ExtendedParameterDao);
        }

        private IEnumerable<Machine> Select(int index, params object[] args) {
            return Select(Utility.GetCommand(CommandCollection[index], args));
        }

        private Machine First(int index, params object[] args) {
            return First(Utility.GetCommand(CommandCollection[index], args));
        }

        /// <summary>
        /// Completes a machine read from a row: with AccessHistoryFlag on, its latest access history.
        /// </summary>
        internal Machine ReadAll(Machine model) {
            if (this.AccessHistoryFlag && model != null) {
                MachineAccessHistory history = Session.GetDao<Dao.MachineAccessHistory>().ReadLatest(model);
                if (history != null) {
                    model.AccessHistory = history;
                }
            }
            return model;
        }

        internal IEnumerable<Machine> EnumerateInstalled(Scenario model, ScenarioPoint scenarioPoint) { return Select(QueryIndex_GetDataByInstalledScenarioId, model.Identifier, (int)scenarioPoint); }
        internal IEnumerable<Machine> Enumerate(DiskPartition model) { return Select(8, model.Identifier); }
        internal IEnumerable<Machine> Enumerate(PartsGroup model) { return Select(QueryIndex_GetDataByPartsGroupId, model.Identifier); }
        internal IEnumerable<Machine> Enumerate(Parts model) { return Select(QueryIndex_GetDataByPartsId, model.Identifier); }
        internal IEnumerable<Machine> Enumerate(Manager model) { return Select(QueryIndex_GetDataByManagerId, model.Identifier); }
        internal IEnumerable<Machine> Enumerate(PhysicalGroup model) { return Select(QueryIndex_GetDataByPhysicalGroupId, model.Identifier); }
        internal IEnumerable<Machine> Enumerate(DevicePort model) { return Select(QueryIndex_GetDataByPortId, model.Identifier); }
        internal IEnumerable<Machine> Enumerate(LoadBalancerGroup model) { return Select(QueryIndex_GetDataByLoadBalancerGroupId, model.Identifier); }
        internal int GetRunningMachineCount(ServerGroup group) { return Convert.ToInt32(this.GetRunningMachineCount(group.Identifier)); }
        internal IEnumerable<Machine> EnumerateRunning() { return Select(QueryIndex_GetDataByRunningMachine); }
        internal IEnumerable<Machine> EnumerateRunning(ServerGroup model) { return Select(QueryIndex_GetDataByRunningMachineServeGroupId, model.Identifier); }
        internal IEnumerable<Machine> EnumerateRunning(ServerGroup model, ManagerType type) { return Select(QueryIndex_GetDataByRunningMachineServeGroupIdManagerType, model.Identifier, (int)type); }
        internal IEnumerable<Machine> EnumerateRunningAll(ServerGroup model) { return Select(QueryIndex_GetDataByServerGroupIncludeLower, model.Identifier); }
        internal IEnumerable<Machine> EnumeratePool() { return Select(QueryIndex_GetDataByPoolMachine); }
        internal IEnumerable<Machine> EnumeratePool(ServerGroup model) { return Select(QueryIndex_GetDataByPoolMachineServeGroupId, model.Identifier); }
        internal IEnumerable<Machine> EnumeratePool(ServerGroup model, ManagerType type) { return Select(QueryIndex_GetDataByPoolMachineServeGroupIdManagerType, model.Identifier, (int)type); }
        internal IEnumerable<Machine> EnumerateSharedPool() { return Select(QueryIndex_GetDataBySharedPool); }
        internal IEnumerable<Machine> EnumerateSharedPool(ManagerType type) { return Select(QueryIndex_GetDataBySharedPoolManagerType, (int)type); }
        internal IEnumerable<Machine> Enumerate(Scenario model, ScenarioPoint scenarioPoint) { return Select(QueryIndex_GetDataByScenarioId, model.Identifier, (int)scenarioPoint, (int)ScenarioRelationType.ScenarioToTarget); }
        internal IEnumerable<Machine> EnumerateAllByScenarioId(Scenario model) { return Select(QueryIndex_GetDataByScenarioIdAll, model.Identifier, (int)ScenarioRelationType.ScenarioToTarget); }
        internal IEnumerable<Machine> Enumerate(DiskVolume model) { return Select(9, model.Identifier); }
        internal IEnumerable<Machine> Enumerate(DiskArray model) { return Select(7, model.Identifier); }
        internal IEnumerable<Machine> Enumerate(NetworkDevice model) { return Select(QueryIndex_GetDataByLbTypeInNetworkDeviceId, model.Identifier); }
        internal IEnumerable<Machine> Enumerate(IEnumerable<Guid> ids) { return Select(Utility.EnumerateModelCommand(Session, "TBL_Machine", ids, this.m_SortKey)); }
        internal IEnumerable<Machine> Enumerate(DiskPartition diskPartition, DiskType diskType) { return Select(QueryIndex_GetDataByVMServerPartitionIdWithType, diskPartition.Identifier, ((int)diskType).ToString()); }
        internal IEnumerable<Machine> EnumerateAll(PhysicalGroup model) { return Select(QueryIndex_GetDataByPhysicalGroupAll, model.Identifier); }
        internal IEnumerable<Machine> EnumerateByMatchIp(string ipAddress, ConnectType cType, AccountProtocolType aType) { return Select(QueryIndex_GetDataByMatchIp, ipAddress, (int)cType, (int)aType); }
        internal IEnumerable<Machine> EnumerateConsumed(ResourcePoolCompound model) { return Select(3, model.Identifier); }
        internal IEnumerable<Machine> EnumerateInstalled(ScenarioImage model, ScenarioPoint scenarioPoint) { return Select(QueryIndex_GetDataByScenarioImageId, model.Identifier, (int)scenarioPoint); }
        internal IEnumerable<Machine> EnumerateInstalled(Duplicate model) { return Select(QueryIndex_GetDataByDuplicateId, model.Identifier); }
        internal IEnumerable<Machine> EnumerateRelatedToServerDefinitionByLocation(string location) { return Select(QueryIndex_GetDataRelatedToServerDefinitionByLocation, location); }
        internal IEnumerable<Machine> EnumerateReplicaVM(ScenarioImage model) { return Select(QueryIndex_GetDataByScenarioImageIdForReplicaMachineAll, model.Identifier); }
        internal IEnumerable<Machine> EnumerateSlave(Machine primary) { return Select(QueryIndex_GetDataByPrimaryMachineId, primary.Identifier); }
        internal IEnumerable<Machine> Find(Guid uuid) { return Select(QueryIndex_GetDataByUuid, uuid); }
        internal IEnumerable<Machine> Find(IPAddress ip) { return Select(QueryIndex_GetDataByIPAddress, ip.ToString()); }
        internal IEnumerable<Machine> Find(string address) { return Select(QueryIndex_GetDataByParts, address); }
        internal IEnumerable<Machine> FindByHostName(string hostName) { return Select(QueryIndex_GetDataByHostName, hostName); }
        internal IEnumerable<Machine> FindByName(string name) { return Select(2, name); }
        internal IEnumerable<Machine> FindByUnitName(string unitName) { return Select(QueryIndex_GetDataByUnitName, unitName); }
        internal IEnumerable<Machine> GetVmWithDeviceVlan(DeviceVlan model) { return Select(QueryIndex_GetVmWithDeviceVlan, model.Identifier, model.Name); }
        internal Machine GetMaster(Machine secondary) { return First(QueryIndex_GetDataBySecondaryMachineId, secondary.Identifier); }
        internal Machine GetMasterMachine(Scenario model) { return First(QueryIndex_GetDataByScenarioIdForMasterMachine, model.Identifier); }
        internal Machine GetReplicaVM(ScenarioImage model, string location) { return First(QueryIndex_GetDataByScenarioImageIdForReplicaMachine, model.Identifier, location); }
        internal Machine GetVMServer(Machine vm) { return First(QueryIndex_GetDataByVM, vm.Identifier); }
        internal Machine ReadByLocation(string location) { return First(QueryIndex_GetDataByLocation, location); }
        internal Machine ReadLogical(Machine physical) { return First(QueryIndex_GetDataByPhysicalMachineId, physical.Identifier); }
        internal Machine ReadPhysical(Machine logical) { return First(QueryIndex_GetDataByLogicalMachineId, logical.Identifier); }
        internal Machine ReadRelatedToServerDefinitionByIpAddress(string ipAddress) { return First(QueryIndex_GetDataRelatedToServerDefinitionByIpAddress, ipAddress); }
        internal Machine ReadByExtendedUuidList(List<Guid> convertedExtendedUuidList) { return First(4, convertedExtendedUuidList.ToArray()); }
        internal Machine ReadByUuidList(List<Guid> convertedUuidList) { return First(5, convertedUuidList.ToArray()); }
        internal Machine ReadPhysicalByUuidList(List<Guid> convertedUuidList) { return First(6, convertedUuidList.ToArray()); }
        internal Machine ReadRelatedToServerDefinitionByUuid(List<Guid> convertedUuidList) { return First(QueryIndex_GetDataRelatedToServerDefinitionByUuid, convertedUuidList.ToArray()); }

        /// <summary>
        /// Machines of a type (permitFlag true: with every bit of the type; false: with none of them),
        /// optionally in a running status and under a physical group.
        /// </summary>
        internal IEnumerable<Machine> Enumerate(MachineType type, bool permitFlag) {
            return Select(permitFlag ? QueryIndex_GetDataByTypeOn : QueryIndex_GetDataByTypeOff, ((int)type).ToString(), permitFlag ? (int)type : (int)type);
        }

        internal IEnumerable<Machine> Enumerate(MachineType type, bool permitFlag, RunningStatus status) {
            return Select(permitFlag ? QueryIndex_GetDataByTypeOnWithStatus : QueryIndex_GetDataByTypeOffWithStatus, ((int)type).ToString(), (int)type, (int)status);
        }

        internal IEnumerable<Machine> Enumerate(MachineType type, bool permitFlag, RunningStatus status, PhysicalGroup group) {
            return Select(permitFlag ? QueryIndex_GetDataByTypeOnWithStatusInPhysicalGroup : QueryIndex_GetDataByTypeOffWithStatusInPhysicalGroup, ((int)type).ToString(), (int)type, (int)status, group.Identifier);
        }

        internal IEnumerable<Machine> Enumerate(MachineSubType subtype, bool permitFlag) {
            return Select(permitFlag ? QueryIndex_GetDataBySubTypeOn : QueryIndex_GetDataBySubTypeOff, ((int)subtype).ToString(), (int)subtype);
        }

        internal IEnumerable<Machine> Enumerate(MachineSubType subtype, bool permitFlag, RunningStatus status) {
            return Select(permitFlag ? QueryIndex_GetDataBySubTypeOnWithStatus : QueryIndex_GetDataBySubTypeOffWithStatus, ((int)subtype).ToString(), (int)subtype, (int)status);
        }

        /// <summary>
        /// The number of machines that have the scenario image installed.
        /// </summary>
        internal int GetInstalledCount(ScenarioImage model) {
            SqlCommand command = Utility.CreateCommand(Session, "SELECT COUNT(DISTINCT MachineId) FROM TBL_ScenarioImageRelation WHERE (ScenarioImageId = @ScenarioImageId)");
            command.Parameters.Add("@ScenarioImageId", SqlDbType.UniqueIdentifier).Value = model.Identifier;
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// The managers that the machine is related to.
        /// </summary>
        internal IEnumerable<Guid> EnumerateParentResourceId(Guid machineId) {
            SqlCommand command = Utility.CreateCommand(Session, "SELECT ManagerId FROM TBL_ManagerRelation WHERE (TargetId = @TargetId)");
            command.Parameters.Add("@TargetId", SqlDbType.UniqueIdentifier).Value = machineId;
            List<Guid> ids = new List<Guid>();
            using (command)
            using (SqlDataReader reader = command.ExecuteReader()) {
                while (reader.Read()) {
                    ids.Add(reader.GetGuid(0));
                }
            }
            return ids;
        }
    }
}

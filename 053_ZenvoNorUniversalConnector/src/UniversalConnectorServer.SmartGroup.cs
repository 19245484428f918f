// The server operations of the smart-group, target-group and service-profile contract classes of this part: the classes
// were in the tree and the clients call the operations, but no server piece handed them on. Each operation
// runs its contract class, as the other pieces do.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor.UniversalConnector
{
    public partial class UniversalConnectorServer
    {
        #region ServiceProfile

        public Model.ServiceProfile GetServiceProfile(Model.ServerDefinition model)
        {
            return new GetServiceProfile(model).Invoke();
        }

        public void CreateServiceProfile(Model.ServiceProfile model)
        {
            new CreateServiceProfile(model).Invoke();
        }

        public void UpdateServiceProfile(Model.ServiceProfile model)
        {
            new UpdateServiceProfile(model).Invoke();
        }

        public void DeleteServiceProfile(Model.ServiceProfile model)
        {
            new DeleteServiceProfile(model).Invoke();
        }

        #endregion

        #region SmartGroup

        public Dictionary<Guid, int> GetSmartGroupMachineCountByManagedStatus(Guid[] smartGroupIds, ManagedStatus managedStatus)
        {
            return new GetSmartGroupMachineCountByManagedStatus(new List<Guid>(smartGroupIds), managedStatus).Invoke();
        }

        public Dictionary<Guid, int> GetSmartGroupMachineCountByMachineType(Guid[] smartGroupIds, MachineType machineType, RunningStatus? runningStatus)
        {
            return new GetSmartGroupMachineCountByMachineType(new List<Guid>(smartGroupIds), machineType, runningStatus).Invoke();
        }

        public Model.SmartGroupCondition GetSmartGroupCondition(Guid smartGroupId)
        {
            return new GetSmartGroupCondition(smartGroupId).Invoke();
        }

        public Model.SmartGroupDetail[] EnumerateSmartGroup(string groupPath)
        {
            IEnumerable<Model.SmartGroupDetail> details = new EnumerateSmartGroup(groupPath).Invoke();
            return details == null ? null : details.ToArray();
        }

        public void CreateSmartGroup(Guid parentGroupId, Model.PhysicalGroup smartGroup, Model.SmartGroupCondition smartGroupCondition)
        {
            new CreateSmartGroup(parentGroupId, smartGroup, smartGroupCondition).Invoke();
        }

        public void UpdateSmartGroup(Guid parentGroupId, Model.PhysicalGroup smartGroup, Model.SmartGroupCondition smartGroupCondition)
        {
            new UpdateSmartGroup(parentGroupId, smartGroup, smartGroupCondition).Invoke();
        }

        public void DeleteSmartGroup(Guid smartGroupId)
        {
            new DeleteSmartGroup(smartGroupId).Invoke();
        }

        public void CopySmartGroup(Guid[] smartGroupIds)
        {
            new CopySmartGroup(new List<Guid>(smartGroupIds)).Invoke();
        }

        public void CreateSmartGroupEx(string smartGroupPath, string join, string target, string formula, string[] values)
        {
            new CreateSmartGroupEx(smartGroupPath, join, target, formula, new List<string>(values)).Invoke();
        }

        public void DeleteSmartGroupEx(string groupPath, bool isLump)
        {
            new DeleteSmartGroupEx(groupPath, isLump).Invoke();
        }

        public void ImportSmartGroup(string fileName, string groupPath)
        {
            new ImportSmartGroup(fileName, groupPath).Invoke();
        }

        public void ExportSmartGroup(string fileName, string groupPath)
        {
            new ExportSmartGroup(fileName, groupPath).Invoke();
        }

        public Guid[] GetTargetGroup(string groupPath)
        {
            IEnumerable<Guid> groupIds = new GetTargetGroup(groupPath).Invoke();
            return groupIds == null ? null : groupIds.ToArray();
        }

        #endregion
    }
}

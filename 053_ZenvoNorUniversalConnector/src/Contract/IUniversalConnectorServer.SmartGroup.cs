// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.SmartGroup.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
// The server operations of the smart-group, target-group and service-profile contract classes of this part: the classes
// were in the tree and the clients call the operations, but no server piece handed them on. Each operation
// runs its contract class, as the other pieces do.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        Model.ServiceProfile GetServiceProfile(Model.ServerDefinition model);

        [OperationContract]
        void CreateServiceProfile(Model.ServiceProfile model);

        [OperationContract]
        void UpdateServiceProfile(Model.ServiceProfile model);

        [OperationContract]
        void DeleteServiceProfile(Model.ServiceProfile model);

        [OperationContract]
        Dictionary<Guid, int> GetSmartGroupMachineCountByManagedStatus(Guid[] smartGroupIds, ManagedStatus managedStatus);

        [OperationContract]
        Dictionary<Guid, int> GetSmartGroupMachineCountByMachineType(Guid[] smartGroupIds, MachineType machineType, RunningStatus? runningStatus);

        [OperationContract]
        Model.SmartGroupCondition GetSmartGroupCondition(Guid smartGroupId);

        [OperationContract]
        Model.SmartGroupDetail[] EnumerateSmartGroup(string groupPath);

        [OperationContract]
        void CreateSmartGroup(Guid parentGroupId, Model.PhysicalGroup smartGroup, Model.SmartGroupCondition smartGroupCondition);

        [OperationContract]
        void UpdateSmartGroup(Guid parentGroupId, Model.PhysicalGroup smartGroup, Model.SmartGroupCondition smartGroupCondition);

        [OperationContract]
        void DeleteSmartGroup(Guid smartGroupId);

        [OperationContract]
        void CopySmartGroup(Guid[] smartGroupIds);

        [OperationContract]
        void CreateSmartGroupEx(string smartGroupPath, string join, string target, string formula, string[] values);

        [OperationContract]
        void DeleteSmartGroupEx(string groupPath, bool isLump);

        [OperationContract]
        void ImportSmartGroup(string fileName, string groupPath);

        [OperationContract]
        void ExportSmartGroup(string fileName, string groupPath);

        [OperationContract]
        Guid[] GetTargetGroup(string groupPath);
    }
}

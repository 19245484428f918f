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
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Model.ServiceProfile GetServiceProfile(Model.ServerDefinition model);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreateServiceProfile(Model.ServiceProfile model);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateServiceProfile(Model.ServiceProfile model);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteServiceProfile(Model.ServiceProfile model);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<Guid, int> GetSmartGroupMachineCountByManagedStatus(Guid[] smartGroupIds, ManagedStatus managedStatus);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<Guid, int> GetSmartGroupMachineCountByMachineType(Guid[] smartGroupIds, MachineType machineType, RunningStatus? runningStatus);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Model.SmartGroupCondition GetSmartGroupCondition(Guid smartGroupId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Model.SmartGroupDetail[] EnumerateSmartGroup(string groupPath);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreateSmartGroup(Guid parentGroupId, Model.PhysicalGroup smartGroup, Model.SmartGroupCondition smartGroupCondition);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateSmartGroup(Guid parentGroupId, Model.PhysicalGroup smartGroup, Model.SmartGroupCondition smartGroupCondition);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteSmartGroup(Guid smartGroupId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CopySmartGroup(Guid[] smartGroupIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreateSmartGroupEx(string smartGroupPath, string join, string target, string formula, string[] values);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteSmartGroupEx(string groupPath, bool isLump);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ImportSmartGroup(string fileName, string groupPath);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ExportSmartGroup(string fileName, string groupPath);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Guid[] GetTargetGroup(string groupPath);
    }
}

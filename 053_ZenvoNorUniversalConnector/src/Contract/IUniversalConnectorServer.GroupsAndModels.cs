// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.GroupsAndModels.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;
    using ZenvoNor.Model;
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<ServerGroup> EnumerateResourcePoolAllocatableGroup(Guid resourcePoolCompoundId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<ServerGroup> EnumerateResourceAvailableGroup();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string NotifyMachineLocation(Guid targetGroupId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Guid CopyGroup(Guid serverGroupId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Guid CopyGroupWithName(Guid serverGroupId, string destinationName);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ServerGroup GetCategoryOrModelByPath(string fullPath);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ServerGroup GetTopGroup(Guid groupId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<ServerGroupDetail> EnumerateSubGroupAllByType(Guid categoryIdentifier, ServerGroupType type);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreateGroupAndModel(ServerGroup group, ServerGroup defaultModel);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        bool CanChangeGroupType(Guid groupIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateServerGroupAndPolicies(ServerGroupPolicyDetail serverGroupPolicyDetail);
    }
}

// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.15.cs serves, with its signatures and its usings; generated from that piece.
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
        IEnumerable<ServerGroup> EnumerateResourcePoolAllocatableGroup(Guid resourcePoolCompoundId);

        [OperationContract]
        IEnumerable<ServerGroup> EnumerateResourceAvailableGroup();

        [OperationContract]
        string NotifyMachineLocation(Guid targetGroupId);

        [OperationContract]
        Guid CopyGroup(Guid serverGroupId);

        [OperationContract]
        Guid CopyGroupWithName(Guid serverGroupId, string destinationName);

        [OperationContract]
        ServerGroup GetCategoryOrModelByPath(string fullPath);

        [OperationContract]
        ServerGroup GetTopGroup(Guid groupId);

        [OperationContract]
        IEnumerable<ServerGroupDetail> EnumerateSubGroupAllByType(Guid categoryIdentifier, ServerGroupType type);

        [OperationContract]
        void CreateGroupAndModel(ServerGroup group, ServerGroup defaultModel);

        [OperationContract]
        bool CanChangeGroupType(Guid groupIdentifier);

        [OperationContract]
        void UpdateServerGroupAndPolicies(ServerGroupPolicyDetail serverGroupPolicyDetail);
    }
}

// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServerIntegration.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Provider;

using ServerGroup = ZenvoNor.Model.ServerGroup;
using Machine = ZenvoNor.Model.Machine;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateGroupAndPolicy( ZenvoNor.Model.ServerGroup serverGroup, string policyName, bool updatePassword);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateGroup( ZenvoNor.Model.ServerGroup serverGroup, bool updatePassword);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void SetPolicyToGroup(Guid groupIdentifier, string policyName);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void SetPoliciesToGroup(Guid groupIdentifier, List<string> policyNameList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteGroup(Guid serverGroupIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ZenvoNor.Model.ServerGroup QueryGroup(Guid serverGroupIdentifier);

        // A path that names no group is refused with an ArgumentException, which the shell's create
        // group catches as its fault; Mono's WCF carries a fault's detail only when declared.
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ZenvoNor.Model.ServerGroup QueryGroupByPath(ViewType viewType, string groupFullPath);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ServerGroupCollection EnumerateGroupTop();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ZenvoNor.Model.ServerGroupCollection EnumerateGroup();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ZenvoNor.Model.ServerGroupCollection EnumerateSubgroup(Guid serverGroupIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ZenvoNor.Model.ServerGroup GetGroupByMachineId(Guid machineIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ServerGroupCollection EnumeratePoolGroupByMachineId(Guid machineIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ZenvoNor.Model.ServerGroup GetParentGroup(Guid serverGroupIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ServerGroup GetGroupByServerDefinitionId(Guid serverDefinitionIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string GetGroupFullPath(Guid serverGroupIdentifier);
    }
}

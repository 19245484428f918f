// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.ResourceTakeOverAndDistribution.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;
using System.Threading;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        // The last parameter is named as 001's generated client (UniversalConnectorServerClient.MachinesAndGroups) sends it.
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ReleaseResource(Guid serverGroupIdentifier, Guid[] machineIdentifierList, bool poolFlag,
            bool isForceRelease, bool isLogicalMachineRelease, bool operationFlag);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string TakeOverMachine(Guid sourceMachineId, Guid destinationMachineId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ChangeResourceGroup(
            Guid sourceServerGroupIdentifier, Guid destinationServerGroupIdentifier, Guid machineIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DistributeSoftwareToMachine(Guid machineIdentifier, bool option);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DistributeSoftwareToMachinesInGroup(Guid serverGroupIdentifier, bool option, bool isSequential);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DistributeSoftwareToMachinesInGroupWithSoftware(
            Guid serverGroupIdentifier, ScenarioCollection softwareList, bool isSequential);
    }
}

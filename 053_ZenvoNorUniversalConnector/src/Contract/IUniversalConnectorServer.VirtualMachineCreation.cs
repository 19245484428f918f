// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.VirtualMachineCreation.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ManagementLog = ZenvoNor.DataAccess.ManagementLog;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DistributeSoftwareToMachineWithSoftware(Guid machineIdentifier, ScenarioCollection softwareList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CreateVirtualMachine(Machine machineVM, Guid serverGroupIdentifier, Guid machineVmsIdentifier, Guid vmfsIdentifier, Guid[] hostIds, Guid resourcePoolId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CloneVirtualMachine(string machineName, Guid templateIdentifier, Guid vmsMachineIdentifier, Guid vmfsIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DeleteVirtualMachine(Guid[] machineIdentifierList, bool deleteDisk);
    }
}

// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.MachineManagedStatus.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using System.Threading;
using ZenvoNor.Types;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateMachine(ZenvoNor.Model.Machine machine);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ConnectPhysicalGroupByMachineId(Guid physicalGroupIdentifier, Guid[] machineIdentifierList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ChangeMachinesManagedStatus(Guid[] machineIds, Guid physicalGroupId, ManagedStatus managedStatus);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Model.Machine QueryMachine(Guid machineIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Model.MachineDetailCollection QueryMachines(Guid[] machineIdentifierList);
    }
}

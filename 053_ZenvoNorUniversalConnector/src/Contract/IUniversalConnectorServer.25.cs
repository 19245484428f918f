// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.25.cs serves, with its signatures and its usings; generated from that piece.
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
        void UpdateMachine(ZenvoNor.Model.Machine machine);

        [OperationContract]
        void ConnectPhysicalGroupByMachineId(Guid physicalGroupIdentifier, Guid[] machineIdentifierList);

        [OperationContract]
        void ChangeMachinesManagedStatus(Guid[] machineIds, Guid physicalGroupId, ManagedStatus managedStatus);

        [OperationContract]
        Model.Machine QueryMachine(Guid machineIdentifier);

        [OperationContract]
        Model.MachineDetailCollection QueryMachines(Guid[] machineIdentifierList);
    }
}

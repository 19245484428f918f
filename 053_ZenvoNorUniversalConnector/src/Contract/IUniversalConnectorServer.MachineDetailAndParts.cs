// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.MachineDetailAndParts.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.Net.Sockets;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Ovf;
using ZenvoNor.Provider;
using System.ServiceModel.Channels;
using System.ServiceModel.Security.Tokens;
using System.IdentityModel.Selectors;
using System.IdentityModel.Policy;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
using MachineDetailDao = ZenvoNor.ConfigurationManagement.Dao.MachineDetail;
using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;
using PartsDao = ZenvoNor.ConfigurationManagement.Dao.Parts;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;

namespace ZenvoNor.UniversalConnector
{
    //----------------------------------------------------------------------
    // Service Server
    //----------------------------------------------------------------------
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineDetailCollection EnumerateUnusedMachineDetail(Guid serverGroupIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineDetailCollection EnumerateMachineDetailByVMServerMachineId(Guid machineIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineCollection EnumerateVMServerByGroupInfo(Guid hostIdentifier, Guid vmModelGroupIdentifier, Guid resourcePoolId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineDetailCollection EnumerateDeletableMachineDetail();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineDetailCollection EnumerateMachineDetailByManagedStatus(ManagedStatus managedStatus);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineDetail GetVMServerMachineByVMMachineId(Guid machineIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string GetVMServerNameByMachineId(Guid machineIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        PartsCollection EnumeratePartsByMachineId(Guid machineIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        PartsCollection EnumeratePartsByMachineIdAndType(Guid machineIdentifier, PartsType partsType);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        PartsCollection EnumerateUnusedPartsByType(PartsType partsType);
    }
}

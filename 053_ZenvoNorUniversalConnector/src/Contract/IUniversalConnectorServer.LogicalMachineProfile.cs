// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.LogicalMachineProfile.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
using System;
using System.Collections.Generic;

using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineProfile GetLogicalMachineProfile(Guid serverDefinitionId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreateLogicalMachineProfile(Guid serverDefinitionId, MachineProfile profile, bool forceUpdate);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateLogicalMachineProfile(Guid serverDefinitionId, MachineProfile machineProfile);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateLogicalMachineProfileWithCreate(Guid serverDefinitionId, MachineProfile machineProfile);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteLogicalMachineProfile(Guid serverDefinitionId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<MachineProfile> EnumerateNamedMachineProfile();
    }
}

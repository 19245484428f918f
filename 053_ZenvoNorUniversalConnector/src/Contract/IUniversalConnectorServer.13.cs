// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.13.cs serves, with its signatures and its usings; generated from that piece.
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
        MachineProfile GetLogicalMachineProfile(Guid serverDefinitionId);

        [OperationContract]
        void CreateLogicalMachineProfile(Guid serverDefinitionId, MachineProfile profile, bool forceUpdate);

        [OperationContract]
        void UpdateLogicalMachineProfile(Guid serverDefinitionId, MachineProfile machineProfile);

        [OperationContract]
        void UpdateLogicalMachineProfileWithCreate(Guid serverDefinitionId, MachineProfile machineProfile);

        [OperationContract]
        void DeleteLogicalMachineProfile(Guid serverDefinitionId);

        [OperationContract]
        IEnumerable<MachineProfile> EnumerateNamedMachineProfile();
    }
}

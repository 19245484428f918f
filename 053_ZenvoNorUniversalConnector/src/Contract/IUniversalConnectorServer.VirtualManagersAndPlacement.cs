// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.VirtualManagersAndPlacement.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Security.Permissions;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Threading;
using System.Runtime.CompilerServices;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using Manager = ZenvoNor.Model.Manager;
using PlacementRestriction = ZenvoNor.Model.PlacementRestriction;



namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Manager GetVirtualManagerByDataCenterId(Guid dataCenterIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Manager GetVirtualManagerByVMServerMachineId(Guid vmServerMachineIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Manager GetVirtualManagerByVMMachineId(Guid vmMachineIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        PlacementRestriction[] EnumeratePlacementRestriction();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        PlacementRestrictionDetail[] EnumeratePlacementRestrictionDetailByGroupId(Guid groupID);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ApplyOptimizedPlacementRule(Guid groupId, Guid hostId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ConnectVirtualMachineServer(Guid[] vmsMachineIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ReconstructImage(Guid[] scenarioImageIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string GetDefaultImageName(Guid machineId, Guid softwareId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        SoftwareDetail GetSoftwareDetailByScenarioImageId(Guid scenarioImageId);
    }
}

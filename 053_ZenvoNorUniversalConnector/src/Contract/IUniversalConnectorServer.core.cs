// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.core.cs serves, with its signatures and its usings; generated from that piece.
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
        Manager GetVirtualManagerByDataCenterId(Guid dataCenterIdentifier);

        [OperationContract]
        Manager GetVirtualManagerByVMServerMachineId(Guid vmServerMachineIdentifier);

        [OperationContract]
        Manager GetVirtualManagerByVMMachineId(Guid vmMachineIdentifier);

        [OperationContract]
        PlacementRestriction[] EnumeratePlacementRestriction();

        [OperationContract]
        PlacementRestrictionDetail[] EnumeratePlacementRestrictionDetailByGroupId(Guid groupID);

        [OperationContract]
        string ApplyOptimizedPlacementRule(Guid groupId, Guid hostId);

        [OperationContract]
        string ConnectVirtualMachineServer(Guid[] vmsMachineIds);

        [OperationContract]
        string ReconstructImage(Guid[] scenarioImageIds);

        [OperationContract]
        string GetDefaultImageName(Guid machineId, Guid softwareId);

        [OperationContract]
        SoftwareDetail GetSoftwareDetailByScenarioImageId(Guid scenarioImageId);
    }
}

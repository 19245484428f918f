// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.MoveAndMaintenanceMode.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Globalization;
using System.Xml.Serialization;
using System.Threading;

using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

using System.Diagnostics;

namespace ZenvoNor.UniversalConnector {
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        String MoveVirtualMachine( Guid sourceVMServerIdentifier, Guid destinationVMServerIdentifier, Guid[] machineIdentifierList, Guid vmfsIdentifier, bool isMigrate, bool isMove, bool isFailover, bool autoPowerOn, bool isMigrateWithSuspend, bool isMoveWithShutdown, bool isMoveOnlySystemDisk, bool ignorePlacementRule);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        String RecoverFailover(Guid sourceVMServerId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Guid[] SetMaintenanceMode(Guid[] machineIdentifierList, MaintenanceStatus maintenanceStatus);
    }
}

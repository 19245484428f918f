// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.5.2.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        string RegisterFilter();

        [OperationContract]
        string UnregisterFilter(string mngtarget);

        [OperationContract]
        SELInformation GetSELInformation(Guid machineIdentifier);

        [OperationContract]
        string ClearSELRecord(Guid machineIdentifier);

        [OperationContract]
        IEnumerable<SensorCategoryInformation> EnumerateSensor(Guid machineIdentifier);

        [OperationContract]
        void SetSensorConfiguration(Guid machineIdentifier, SensorConfiguration[] configuration);

        [OperationContract]
        double? GetWattage(Guid machineIdentifier);

        [OperationContract]
        List<KeyValuePair<Protocol, ProtocolStatus>> EnumerateTargetProtocolByAccount(Guid machineId, ConnectType type);
    }
}

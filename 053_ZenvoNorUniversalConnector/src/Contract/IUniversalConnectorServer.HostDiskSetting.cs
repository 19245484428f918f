// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.HostDiskSetting.cs serves, with its signatures and its usings; generated from that piece.
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Globalization;
    using ZenvoNor.ConfigurationManagement;
    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using System.Linq;
    using System.Threading;
    using System.Net;
    using ConfigurationManagement;
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateHostDiskSetting(Guid hostIdentifier, HostDiskInformation[] hostDiskInformationList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        HostDiskInformation[] EnumerateHostDiskSetting(Guid hostIdentifier, Guid modelIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ServerDefinitionCollection EnumerateHostByDiskVolumeId(Guid diskVolumeIdentifier);
    }
}

// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.RunningGroupOfHost.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Globalization;
using System.Threading;
using System.Diagnostics;

using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<string, string> GetConsoleInfo(Guid machineIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateRunningGroupOfHost(Guid sourceServerGroupIdentifier, Guid destinationServerGroupIdentifier, Guid serverDefinitionIdentifier);
    }
}

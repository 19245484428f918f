// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.ResourceAssignment.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Principal;
using System.Xml.Serialization;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Text.RegularExpressions;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ManagementLog = ZenvoNor.DataAccess.ManagementLog;



namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        String DeleteResourceFromPool(Guid serverGroupIdentifier, List<KeyValuePair<Guid, Guid>> targetList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        String AssignResource( Guid serverGroupIdentifier, Guid machineIdentifier, Guid serverDefinitionIdentifier, bool isSoftwareInstall, Guid resourcePoolId, bool operationFlag);
    }
}

// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.22.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Threading;

using Microsoft.Win32;

using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

using ZenvoNor.ConfigurationManagement;



using GeneralParameter = ZenvoNor.Model.GeneralParameter;
using Manager = ZenvoNor.Model.Manager;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        Dictionary<string, string> EnumerateEnvironmentSettings();

        [OperationContract]
        void UpdateEnvironmentSettings(Dictionary<string, string> settings);

        [OperationContract]
        void SendTestMail(Dictionary<string, string> settings);

        [OperationContract]
        string CreateManager(Manager manager, Guid managerIdentifier);

        [OperationContract]
        string UpdateManager(Manager manager, Guid managerIdentifier, bool updatePassword);

        [OperationContract]
        string DeleteManager(Guid managerIdentifier);

        [OperationContract]
        Manager QueryManager(Guid managerIdentifier);

        [OperationContract]
        ManagerCollection EnumerateManager();
    }
}

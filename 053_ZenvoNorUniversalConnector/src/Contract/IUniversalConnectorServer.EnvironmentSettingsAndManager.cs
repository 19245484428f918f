// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.EnvironmentSettingsAndManager.cs serves, with its signatures and its usings; generated from that piece.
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
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<string, string> EnumerateEnvironmentSettings();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateEnvironmentSettings(Dictionary<string, string> settings);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void SendTestMail(Dictionary<string, string> settings);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CreateManager(Manager manager, Guid managerIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string UpdateManager(Manager manager, Guid managerIdentifier, bool updatePassword);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DeleteManager(Guid managerIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Manager QueryManager(Guid managerIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ManagerCollection EnumerateManager();
    }
}

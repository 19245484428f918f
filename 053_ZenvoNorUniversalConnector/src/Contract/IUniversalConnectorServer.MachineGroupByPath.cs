// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.MachineGroupByPath.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Threading;

using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Security;

using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

using System.Web;
using System.Globalization;
using System.Data.SqlTypes;



using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;



namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ChangeGroupOfMachineByPath(string destServerGroupPath, string srcServerGroupPath, string srcMachineName, int number);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ExchangeRunningMachineOfPoolMachineByPath(string serverGroupPath, string machineName);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string RunMachineAtGroupByPath(string serverGroupPath, string machineName, int number);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string RunMachineAtGroupWithServerDefinitionByPath(string serverGroupPath, string netInfo, string machineName);
    }
}

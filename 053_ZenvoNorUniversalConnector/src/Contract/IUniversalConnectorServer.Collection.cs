// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.Collection.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Globalization;
using System.ServiceModel;
using System.Security.Principal;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.Core;

using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CollectAll();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CollectManager( Guid[] managerIdentifierList );

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CollectResource(TreeNodeItem[] treeNodeitemList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CollectLoadBalancer();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CollectStorage();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CollectSwitch();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CollectSoftware(ZenvoNor.ScenarioType type);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CancelJob( string jobId );
    }
}

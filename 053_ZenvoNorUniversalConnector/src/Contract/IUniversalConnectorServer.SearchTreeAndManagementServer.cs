// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.SearchTreeAndManagementServer.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;
using System.Globalization;
using System.Net;
using System.Security.Principal;
using System.Runtime.Serialization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

// コード解析警告抑制 ------------------------------------->>
[assembly: System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
[assembly: System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
// コード解析警告抑制 <<-------------------------------------

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineDetailCollection Search(string searchString, bool isRunningMachine);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ZenvoNor.DataAccess.TreeNodeItem[] EnumerateTreeNodeItemTop(ZenvoNor.DataAccess.ViewType viewType);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ZenvoNor.DataAccess.TreeNodeItem[] EnumerateTreeNodeItemAll(ZenvoNor.DataAccess.ViewType viewType);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ZenvoNor.DataAccess.TreeNodeItem[] EnumerateChildTreeNodeItem(ZenvoNor.DataAccess.ViewType viewType, Guid targetIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ManagementServerInformation[] EnumerateManagementServer();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreateManagementServer(ManagementServerInformation managementServerInformation);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateManagementServer(ManagementServerInformation managementServerInformation, bool updatePassword);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteManagementServer(string[] managementServerNameList);

        [OperationContract]
        void CollectManagementServerInformation();

        [OperationContract]
        ZenvoNor.Model.GroupMachineSummary GetGroupMachineSummary();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        OsNameInformation[] EnumerateOsNameInformation(OperatingSystemType type);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        TimeZoneInformation[] EnumerateTimeZones();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        TimeZoneInformation GetTimeZoneByDisplay(string display);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<string, string> GetViewSummary(ZenvoNor.DataAccess.ViewType viewType);
    }
}

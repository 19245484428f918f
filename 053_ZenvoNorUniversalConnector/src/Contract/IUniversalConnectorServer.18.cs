// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.18.cs serves, with its signatures and its usings; generated from that piece.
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
        MachineDetailCollection Search(string searchString, bool isRunningMachine);

        [OperationContract]
        ZenvoNor.DataAccess.TreeNodeItem[] EnumerateTreeNodeItemTop(ZenvoNor.DataAccess.ViewType viewType);

        [OperationContract]
        ZenvoNor.DataAccess.TreeNodeItem[] EnumerateTreeNodeItemAll(ZenvoNor.DataAccess.ViewType viewType);

        [OperationContract]
        ZenvoNor.DataAccess.TreeNodeItem[] EnumerateChildTreeNodeItem(ZenvoNor.DataAccess.ViewType viewType, Guid targetIdentifier);

        [OperationContract]
        ManagementServerInformation[] EnumerateManagementServer();

        [OperationContract]
        void CreateManagementServer(ManagementServerInformation managementServerInformation);

        [OperationContract]
        void UpdateManagementServer(ManagementServerInformation managementServerInformation, bool updatePassword);

        [OperationContract]
        void DeleteManagementServer(string[] managementServerNameList);

        [OperationContract]
        void CollectManagementServerInformation();

        [OperationContract]
        ZenvoNor.Model.GroupMachineSummary GetGroupMachineSummary();

        [OperationContract]
        OsNameInformation[] EnumerateOsNameInformation(OperatingSystemType type);

        [OperationContract]
        TimeZoneInformation[] EnumerateTimeZones();

        [OperationContract]
        TimeZoneInformation GetTimeZoneByDisplay(string display);

        [OperationContract]
        Dictionary<string, string> GetViewSummary(ZenvoNor.DataAccess.ViewType viewType);
    }
}

// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.10.cs serves, with its signatures and its usings; generated from that piece.
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.ObjectModel;
    using System.Threading;
    using ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using System.ServiceModel;
    using System.Globalization;
    using ZenvoNor.Core;
    using ZenvoNor.ConfigurationManagement;
    using System.IO;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Reflection;
    using EventBase = ZenvoNor.Core.EventBase;
    using Job = ZenvoNor.Core.Job;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using Policy = ZenvoNor.ConfigurationManagement.Dao.Policy;
    using Scenario = ZenvoNor.Model.Scenario;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using UserAccount = ZenvoNor.Model.UserAccount;
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        string MigrateVMByPath(string serverGroupPath, string machineName, string vmsName, bool isMove, bool autoPowerOn);

        [OperationContract]
        ReadOnlyCollection<GroupInfo> GetGroupList();

        [OperationContract]
        MachineCollection GetMachineList(string groupPath);

        [OperationContract]
        ReadOnlyCollection<string> GetSoftwareList(string groupPath);

        [OperationContract]
        ReadOnlyCollection<GroupInfo> GetPolicyList(string groupPath);

        [OperationContract]
        ServerGroup SearchPolicy(string groupName, string policyName);

        [OperationContract]
        void ChangeUserPassword(string userName, string oldPass, string newPass);

        [OperationContract]
        string PowerOnMachine(Guid[] machineIds);

        [OperationContract]
        string PowerOffMachine(Guid[] machineIds);

        [OperationContract]
        string ResetMachine(Guid[] machineIds);

        [OperationContract]
        string ForceResetMachine(Guid[] machineIds);

        [OperationContract]
        string PowerCycleMachine(Guid[] machineIdentifierList);

        [OperationContract]
        string DumpMachine(Guid[] machineIdentifierList);

        [OperationContract]
        string AcpiShutdownMachine(Guid[] machineIdentifierList);

        [OperationContract]
        string LedTurnOnMachine(Guid[] machineIdentifierList);
    }
}

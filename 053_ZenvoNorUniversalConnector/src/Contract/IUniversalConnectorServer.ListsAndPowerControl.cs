// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.ListsAndPowerControl.cs serves, with its signatures and its usings; generated from that piece.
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
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string MigrateVMByPath(string serverGroupPath, string machineName, string vmsName, bool isMove, bool autoPowerOn);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ReadOnlyCollection<GroupInfo> GetGroupList();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineCollection GetMachineList(string groupPath);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ReadOnlyCollection<string> GetSoftwareList(string groupPath);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ReadOnlyCollection<GroupInfo> GetPolicyList(string groupPath);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ServerGroup SearchPolicy(string groupName, string policyName);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ChangeUserPassword(string userName, string oldPass, string newPass);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string PowerOnMachine(Guid[] machineIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string PowerOffMachine(Guid[] machineIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ResetMachine(Guid[] machineIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ForceResetMachine(Guid[] machineIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string PowerCycleMachine(Guid[] machineIdentifierList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DumpMachine(Guid[] machineIdentifierList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string AcpiShutdownMachine(Guid[] machineIdentifierList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string LedTurnOnMachine(Guid[] machineIdentifierList);
    }
}

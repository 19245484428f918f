// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.SoftwareDetail.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.IO;
using System.Xml.Serialization;

using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;

using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
using ScenarioDao = ZenvoNor.ConfigurationManagement.Dao.Scenario;
using CustomProfileDao = ZenvoNor.ConfigurationManagement.Dao.CustomProfile;
using OsCustomSettingDao = ZenvoNor.ConfigurationManagement.Dao.OsCustomSetting;
using ScenarioImageDao = ZenvoNor.ConfigurationManagement.Dao.ScenarioImage;
using DeployFilePermissionDao = ZenvoNor.ConfigurationManagement.Dao.DeployFilePermission;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
using ServerDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;
using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;
using MachineProfileDao = ZenvoNor.ConfigurationManagement.Dao.MachineProfile;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateSoftwareDetail(SoftwareDetail softwareDetail, bool isUpdateRootPassword);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void SetSoftwareAll(Guid targetIdentifier, ScenarioRelationCollection scenarioRelationList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<string, string> GetSoftwareSummary();
    }
}

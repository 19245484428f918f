// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.MachineSettingAndNetworkDevice.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using System.ServiceModel;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using Cmdb = ZenvoNor.ConfigurationManagement.Cmdb;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Machine = ZenvoNor.Model.Machine;
using Parts = ZenvoNor.Model.Parts;
using PartsGroup = ZenvoNor.Model.PartsGroup;
using DevicePort = ZenvoNor.Model.DevicePort;
using NetworkDevice = ZenvoNor.Model.NetworkDevice;

namespace ZenvoNor.UniversalConnector
{
    //-----------------------------------------------------------------------------------------------------
    //サービスクラスの実装
    //-----------------------------------------------------------------------------------------------------
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateMachineNetworkSetting(Guid machineIdentifier, Parts partsNic, Guid devicePortIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateMachineStorageSetting(Guid machineIdentifier, Parts partsHba);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeletePartsByMachineId(Guid machineIdentifier, Guid[] partsIdentifierList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<PartsGroup, Parts> GetMachineSocketInfo(Guid machineId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateNetworkDevice(NetworkDevice[] networkDevice, bool updatePassword);
    }
}

// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.VlanAndDevicePort.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
using System;
using System.Collections.Generic;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using NetworkDeviceDao = ZenvoNor.ConfigurationManagement.Dao.NetworkDevice;
using DeviceVlanDao = ZenvoNor.ConfigurationManagement.Dao.DeviceVlan;
using NetworkSettingDao = ZenvoNor.ConfigurationManagement.Dao.NetworkSetting;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;
using DevicePortDao = ZenvoNor.ConfigurationManagement.Dao.DevicePort;
using PartsDao = ZenvoNor.ConfigurationManagement.Dao.Parts;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DeleteVLAN(Guid[] deviceVlanIdentifierList, Guid switchIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        DeviceVlan QueryVLAN(Guid vLANIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        DeviceVlanCollection EnumerateVLANBySwitchId(Guid switchIdentifier);

        // A VM server that isn't one is refused with an ArgumentException (the shell's vm create
        // answers it); Mono's WCF carries a fault's detail only when declared.
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        DeviceVlanCollection EnumerateDeviceVlanByVMServerId(Guid vmsMachineIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        DevicePortCollection EnumerateDevicePortByVlanId(Guid deviceVlanIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        DevicePortCollection EnumerateDevicePortBySwitchId(Guid switchIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        DevicePortCollection EnumerateUnusedDevicePortBySwitchId(Guid switchIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        DevicePortCollection EnumerateDevicePortByMachineId(Guid machineIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        DevicePortCollection EnumerateDevicePortByPartsId(Guid partsIdentifier);
    }
}

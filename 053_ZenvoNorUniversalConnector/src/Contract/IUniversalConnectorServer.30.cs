// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.30.cs serves, with its signatures and its usings; generated from that piece.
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
        string DeleteVLAN(Guid[] deviceVlanIdentifierList, Guid switchIdentifier);

        [OperationContract]
        DeviceVlan QueryVLAN(Guid vLANIdentifier);

        [OperationContract]
        DeviceVlanCollection EnumerateVLANBySwitchId(Guid switchIdentifier);

        // A VM server that isn't one is refused with an ArgumentException (the shell's vm create
        // answers it); Mono's WCF carries a fault's detail only when declared.
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        DeviceVlanCollection EnumerateDeviceVlanByVMServerId(Guid vmsMachineIdentifier);

        [OperationContract]
        DevicePortCollection EnumerateDevicePortByVlanId(Guid deviceVlanIdentifier);

        [OperationContract]
        DevicePortCollection EnumerateDevicePortBySwitchId(Guid switchIdentifier);

        [OperationContract]
        DevicePortCollection EnumerateUnusedDevicePortBySwitchId(Guid switchIdentifier);

        [OperationContract]
        DevicePortCollection EnumerateDevicePortByMachineId(Guid machineIdentifier);

        [OperationContract]
        DevicePortCollection EnumerateDevicePortByPartsId(Guid partsIdentifier);
    }
}

// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.HardwarePartsStatus.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using HardwarePartsStatus = ZenvoNor.DataAccess.HardwarePartsStatus;
    using HardwarePartsStatusHistory = ZenvoNor.DataAccess.HardwarePartsStatusHistory;
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        List<HardwarePartsStatus> EnumerateHardwarePartsStatus(Guid machineId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateHardwarePartsStatusByEnum(Guid machineId, HardwarePartsStatusName partsName, HardwarePartsState status);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateHardwarePartsStatusByString(Guid machineId, string partsName, string status);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        List<HardwarePartsStatusHistory> EnumerateHardwarePartsStatusHistory(HardwarePartsStatus partsStatus);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        List<HardwarePartsStatusHistory> EnumerateHardwarePartsStatusHistoryAll(Guid machineId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteHardwarePartsStatus(Guid machineId, string[] partsNames);
    }
}

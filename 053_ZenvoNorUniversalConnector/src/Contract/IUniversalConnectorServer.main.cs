// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;

using System.ServiceModel;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Net.Mail;
using System.Globalization;

using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;


using System.Xml.Serialization;
using System.ServiceModel.Activation;
using System.Security.Principal;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<Guid, List<MachineAccessHistoryDetail>> EnumerateMachineAccessHistory(bool gather, bool notCharged, bool needProfile);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void SetMachineChargedById(Guid[] ids);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteCharged();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Guid[] EnumerateMachineIdOfAccessHistory();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<Guid, List<MachineAccessHistoryDetail>> EnumerateMachineAccessHistoryDetailByMachineIds(bool gather, bool notCharged, bool needProfile, Guid[] ids);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<Guid, List<MachineAccessHistoryDetail>> EnumerateMachineAccessHistoryDetailNotGather(bool notCharged, bool needProfile, Guid[] ids);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineHistorySummary[] GetMachineAccessHistorySummary();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteAccessHistoryByMode(bool noMachineDelete, int deleteOldDays);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteAccessHistoryByIds(Guid[] historyIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<Guid, List<MachineAccessHistoryDetail>> EnumerateDeletedMachineAccessHistory(bool gather, bool notCharged, bool needProfile);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ResourceToGroupPool(Guid serverGroupIdentifier, Guid[] machineIdentifierList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ResourceToSystemPool(Guid serverGroupIdentifier, Guid[] machineIdentifierList, bool poolFlag, bool isForceRelease, bool isLogicalMachineRelease);
    }
}

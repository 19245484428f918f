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
        Dictionary<Guid, List<MachineAccessHistoryDetail>> EnumerateMachineAccessHistory(bool gather, bool notCharged, bool needProfile);

        [OperationContract]
        void SetMachineChargedById(Guid[] ids);

        [OperationContract]
        void DeleteCharged();

        [OperationContract]
        Guid[] EnumerateMachineIdOfAccessHistory();

        [OperationContract]
        Dictionary<Guid, List<MachineAccessHistoryDetail>> EnumerateMachineAccessHistoryDetailByMachineIds(bool gather, bool notCharged, bool needProfile, Guid[] ids);

        [OperationContract]
        Dictionary<Guid, List<MachineAccessHistoryDetail>> EnumerateMachineAccessHistoryDetailNotGather(bool notCharged, bool needProfile, Guid[] ids);

        [OperationContract]
        MachineHistorySummary[] GetMachineAccessHistorySummary();

        [OperationContract]
        void DeleteAccessHistoryByMode(bool noMachineDelete, int deleteOldDays);

        [OperationContract]
        void DeleteAccessHistoryByIds(Guid[] historyIds);

        [OperationContract]
        Dictionary<Guid, List<MachineAccessHistoryDetail>> EnumerateDeletedMachineAccessHistory(bool gather, bool notCharged, bool needProfile);

        [OperationContract]
        string ResourceToGroupPool(Guid serverGroupIdentifier, Guid[] machineIdentifierList);

        [OperationContract]
        string ResourceToSystemPool(Guid serverGroupIdentifier, Guid[] machineIdentifierList, bool poolFlag, bool isForceRelease, bool isLogicalMachineRelease);
    }
}

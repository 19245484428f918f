// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.GroupConfigInfo.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Text;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Pvm = ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor;
using System.Security.Principal;
using ZenvoNor.Provider;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;
using System.IO;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateRunningMachineToPool(Guid serverGroupIdentifier, Guid machineIdentifier, bool sharedPool);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<ViewType, string> GetMachineViewPath(Guid machineId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        bool CheckPassword(ElementType modelType, Guid targetId, string oldPassword);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        GroupConfigInfo GetGroupConfigInfoByGroupId(Guid groupId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ModelGroupConfigInfo[] EnumerateModelGroupConfigInfoByGroupId(Guid groupId);
    }
}

// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.20.cs serves, with its signatures and its usings; generated from that piece.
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
        void UpdateRunningMachineToPool(Guid serverGroupIdentifier, Guid machineIdentifier, bool sharedPool);

        [OperationContract]
        Dictionary<ViewType, string> GetMachineViewPath(Guid machineId);

        [OperationContract]
        bool CheckPassword(ElementType modelType, Guid targetId, string oldPassword);

        [OperationContract]
        GroupConfigInfo GetGroupConfigInfoByGroupId(Guid groupId);

        [OperationContract]
        ModelGroupConfigInfo[] EnumerateModelGroupConfigInfoByGroupId(Guid groupId);
    }
}

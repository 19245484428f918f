// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.RoleInfo.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Resources;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Threading;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ConfigurationManagementDao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteRoleInfo(Guid[] roleInfoIdentifierList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        RoleInfo[] EnumerateRoleInfo();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        RoleInfo[] EnumerateRoleInfoByUserAccountId(Guid userAccountIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        RoleInfo[] EnumerateUnusedRoleInfoByUserAccountId(Guid userAccountIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        RoleInfo[] EnumerateRoleInfoByGroupId(Guid groupIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        RoleInfo[] EnumerateUnusedRoleInfoByGroupId(Guid groupIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void SetRoleInfoToUser(Guid userAccountIdentifier, Guid[] roleInfoIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void SetRoleInfoToGroup(Guid groupIdentifier, Guid[] roleInfoIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ServerGroupCollection EnumerateGroupByRoleInfoId(Guid roleInfoIdentifier);
    }
}

// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer3.cs serves, with its signatures and its usings; generated from that piece.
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
        void DeleteRoleInfo(Guid[] roleInfoIdentifierList);

        [OperationContract]
        RoleInfo[] EnumerateRoleInfo();

        [OperationContract]
        RoleInfo[] EnumerateRoleInfoByUserAccountId(Guid userAccountIdentifier);

        [OperationContract]
        RoleInfo[] EnumerateUnusedRoleInfoByUserAccountId(Guid userAccountIdentifier);

        [OperationContract]
        RoleInfo[] EnumerateRoleInfoByGroupId(Guid groupIdentifier);

        [OperationContract]
        RoleInfo[] EnumerateUnusedRoleInfoByGroupId(Guid groupIdentifier);

        [OperationContract]
        void SetRoleInfoToUser(Guid userAccountIdentifier, Guid[] roleInfoIdentifier);

        [OperationContract]
        void SetRoleInfoToGroup(Guid groupIdentifier, Guid[] roleInfoIdentifier);

        [OperationContract]
        ServerGroupCollection EnumerateGroupByRoleInfoId(Guid roleInfoIdentifier);
    }
}

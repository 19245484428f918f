// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.21.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;

using ZenvoNor;
using ZenvoNor.ConfigurationManagement;

using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        HostConfigInfo[] EnumerateHostConfigInfoByGroupId( Guid groupId );

        [OperationContract]
        Model.License GetLicenseSummary();

        [OperationContract]
        Model.License[] EnumerateLicense();

        [OperationContract]
        void AddLicense( string licenseKey );

        [OperationContract]
        void DeleteLicense( string licenseKey );

        [OperationContract]
        void UpdateUserAccount( Model.UserAccount userAccount, Dictionary<string, Dictionary<Guid, UserAccountType>> roles, bool updatePassword );

        [OperationContract]
        Model.UserAccount QueryUserAccount( Guid userAccountIdentifier );

        [OperationContract]
        void CreateRoleInfo( RoleInfo roleInfo );

        [OperationContract]
        void UpdateRoleInfo( RoleInfo roleInfo );

        [OperationContract]
        RoleInfo QueryRoleInfo( Guid roleInfoIdentifier );
    }
}

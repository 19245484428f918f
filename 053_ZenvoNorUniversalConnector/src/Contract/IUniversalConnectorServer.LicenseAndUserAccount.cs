// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.LicenseAndUserAccount.cs serves, with its signatures and its usings; generated from that piece.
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
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        HostConfigInfo[] EnumerateHostConfigInfoByGroupId( Guid groupId );

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Model.License GetLicenseSummary();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Model.License[] EnumerateLicense();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void AddLicense( string licenseKey );

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteLicense( string licenseKey );

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateUserAccount( Model.UserAccount userAccount, Dictionary<string, Dictionary<Guid, UserAccountType>> roles, bool updatePassword );

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Model.UserAccount QueryUserAccount( Guid userAccountIdentifier );

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreateRoleInfo( RoleInfo roleInfo );

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateRoleInfo( RoleInfo roleInfo );

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        RoleInfo QueryRoleInfo( Guid roleInfoIdentifier );
    }
}

/*
 * Serves license, user-account, role and host-configuration requests for the connector server, and
 * holds private helpers that walk the server-group tree upward from a group. Each public method
 * passes its work as a delegate to TryInvokeUsers or TryInvokeAdministrators and casts the
 * returned object back to its own result type. Writers take a lock on the server type, open a Cmdb
 * transaction, read the existing row, change it and commit. After committing, they write a
 * management-log entry for the event that activeEventList holds under the calling thread's managed
 * thread id.
 */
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
using SystemProvisioning = ZenvoNor;

namespace ZenvoNor.UniversalConnector
{
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {
        /// <summary>
        /// Checks whether Optimized Startup is enabled on a parent group
        /// </summary>
        private bool IsSetOptimizedStartup( Transaction session, Model.ServerGroup group, ref string setGroupName )
        {
            var serverGroupDao = session.GetDao<Dao.ServerGroup>();
            var parent = serverGroupDao.GetParent( group );

            // The root group has no parent, which ends the recursion.
            if ( parent == null )
            {
                return false;
            }

            if ( parent.ExtendedParameters.ContainsKey( "OptimizedStartup" ) )
            {
                if ( parent.ExtendedParameters[ "OptimizedStartup" ] == "Disabled" )
                {
                    return false;
                }
                else if ( parent.ExtendedParameters[ "OptimizedStartup" ] == "Enabled" )
                {
                    setGroupName = parent.Name;
                    return true;
                }
                else
                {
                    // A value that is neither "Enabled" nor "Disabled" counts as unset here, and
                    // the ancestor above is asked instead.
                    return IsSetOptimizedStartup( session, parent, ref setGroupName );
                }
            }
            else
            {
                return IsSetOptimizedStartup( session, parent, ref setGroupName );
            }
        }

        /// <summary>
        /// Checks whether a parent group has a DPM manager
        /// </summary>
        private bool IsDPMManager( Transaction session, Model.ServerGroup group, ref string setGroupName )
        {
            var serverGroupDao = session.GetDao<Dao.ServerGroup>();
            var parent = serverGroupDao.GetParent( group );

            if ( parent == null )
            {
                return false;
            }

            if ( parent.DpmManagerIpAddress != null )
            {
                setGroupName = parent.Name;
                return true;
            }
            else
            {
                return IsDPMManager( session, parent, ref setGroupName );
            }
        }

        /// <summary>
        /// Get ResourcePool Information
        /// </summary>
        private Dictionary<Guid, string> GetResourcePoolInfo( Transaction session, Model.ServerGroup group )
        {
            var resourcePoolCompoundDao = session.GetDao<Dao.ResourcePoolCompound>();
            var serverGroupDao = session.GetDao<Dao.ServerGroup>();

            if ( group == null )
            {
                return new Dictionary<Guid, string>();
            }

            if ( group.ResourceGroupId == Guid.Empty )
            {
                // A dynamic group with no pool of its own lists every pool assigned to it. Only
                // the last pool enumerated gets the group-name suffix. For example, pools P1 then
                // P2 assigned to group G give {P1: "P1", P2: "P2 (G)"}.
                if ( group.SubType == ServerGroupSubType.Dynamic )
                {
                    Guid resourceGroupId = Guid.Empty;
                    Dictionary<Guid, string> resourcePoolInfo = new Dictionary<Guid, string>();

                    foreach ( var resourcePoolCompound in resourcePoolCompoundDao.EnumerateAssigned( group ) )
                    {
                        resourcePoolInfo.Add( resourcePoolCompound.Identifier, resourcePoolCompound.Name );
                        resourceGroupId = resourcePoolCompound.Identifier;
                    }
                    if ( resourcePoolInfo.Count > 0 && resourcePoolInfo.ContainsKey( resourceGroupId ) )
                    {
                        resourcePoolInfo[ resourceGroupId ] = resourcePoolInfo[ resourceGroupId ] + " (" + group.Name + ")";
                    }
                    return resourcePoolInfo;
                }

                // If group is ResourcePool, cannot get ResourcePoolName
                if ( group.Type == ServerGroupType.Resource )
                {
                    return new Dictionary<Guid, string>();
                }

                // Look up the parent group in the same way
                return GetResourcePoolInfo( session, serverGroupDao.GetParent( group ) );
            }
            else
            {
                // A pool id that is set but no longer readable gives an empty map instead of an
                // error.
                var resourcePoolInfo = resourcePoolCompoundDao.Read( group.ResourceGroupId );
                return resourcePoolInfo != null ? new System.Collections.Generic.Dictionary<Guid, string>
                {
                    { group.ResourceGroupId, ( group.Type == ServerGroupType.Resource ) ? resourcePoolInfo.Name : resourcePoolInfo.Name + " (" + group.Name + ")" }
                } : new System.Collections.Generic.Dictionary<Guid, string>();
            }
        }

        /// <summary>
        /// Builds one HostConfigInfo for each server definition in a general group. Each entry
        /// holds the machine, the primary IP, whether a default password and a product id are set,
        /// and whether storage and software have been configured. All reads share one transaction,
        /// which is disposed without a commit because nothing is written.
        /// </summary>
        public HostConfigInfo[] EnumerateHostConfigInfoByGroupId( Guid groupId )
        {
            return TryInvokeUsers(
                delegate ()
                {
                    if ( groupId == Guid.Empty )
                    {
                        // groupIdentifier is a required parameter.
                        throw new ArgumentException( string.Format( CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "groupIdentifier" ) );
                    }
                    var hostConfigs = new List<HostConfigInfo>();
                    using ( var session = Cmdb.Default.GetTransaction() )
                    {
                        var serverGroupDao = session.GetDao<Dao.ServerGroup>();
                        var scenarioRelationDao = session.GetDao<Dao.ScenarioRelation>();
                        var serverDefinitionDao = session.GetDao<Dao.ServerDefinition>();
                        var machineDao = session.GetDao<Dao.Machine>();
                        var batchCollectorDao = session.GetDao<Dao.BatchCollector>();
                        var diskPartitionDao = session.GetDao<Dao.DiskPartition>();
                        var customProfileDao = session.GetDao<Dao.CustomProfile>();

                        // Determine if groupId is ServerGroup. If it's not ServerGroup, an ArgumentException is thrown.
                        var serverGroup = serverGroupDao.Read( groupId );
                        // Only general groups are accepted here (this version's General, where another
                        // version had Server: the shell and the console ask for a general group's hosts);
                        // resource pools and other group kinds are rejected with the same argument
                        // message as an empty identifier.
                        if ( serverGroup == null || serverGroup.Type != ServerGroupType.General )
                        {
                            // groupIdentifier is set inappropriate value.
                            throw new ArgumentException( string.Format( CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "groupIdentifier" ) );
                        }

                        // Get all ServerDefinitionIp
                        var serverDefinitionIps = batchCollectorDao.GetDefinitionWithPrimaryIpAddress();

                        // Get all SceanarioRelation
                        var scenarioRelations = new List<Model.ScenarioRelation>( scenarioRelationDao.Enumerate() );

                        // HostConfigInfo->Identifier, Name, Resource, Ip, Password, ProductKey, Storage, Application
                        foreach ( var serverDefinition in serverDefinitionDao.Enumerate( serverGroup ) )
                        {
                            HostConfigInfo hostConfig = new HostConfigInfo();
                            hostConfig.Identifier = serverDefinition.Identifier;
                            hostConfig.Name = serverDefinition.HostName;

                            // MachineId, Resource
                            var machine = machineDao.Read( serverDefinition.MachineId );
                            if ( machine != null )
                            {
                                // ResourceInfo is added to rather than assigned, so it relies on
                                // HostConfigInfo creating the collection itself.
                                hostConfig.ResourceInfo.Add( machine.Identifier, machine.Name );
                            }

                            if ( serverDefinitionIps.ContainsKey( serverDefinition.Identifier ) )
                            {
                                hostConfig.IpAddress = serverDefinitionIps[ serverDefinition.Identifier ];
                            }

                            var customProfile = customProfileDao.GetCustomProfile( serverDefinition );
                            // The password is only reported as a masked placeholder, so the stored
                            // default password never leaves this method.
                            if ( customProfile != null && customProfile.OsCustomSetting != null
                                && !string.IsNullOrEmpty( customProfile.OsCustomSetting.DefaultPassword ) )
                            {
                                hostConfig.Password = "*****";
                            }

                            if ( customProfile != null && customProfile.OrganizedDefinition != null
                                && !string.IsNullOrEmpty( customProfile.OrganizedDefinition.ProductId ) )
                            {
                                // ProductKey is a flag telling whether a product id exists; the id
                                // itself is not returned.
                                hostConfig.ProductKey = true;
                            }

                            // Storage counts as established as soon as the definition has at least
                            // one disk partition.
                            var diskPartitions = new List<Model.DiskPartition>( diskPartitionDao.Enumerate( serverDefinition ) );
                            if ( diskPartitions != null && diskPartitions.Count > 0 )
                            {
                                hostConfig.StorageConfigStatus = ConfigStatus.Established;
                            }
                            else
                            {
                                hostConfig.StorageConfigStatus = ConfigStatus.Unestablished;
                            }

                            // Initialize Application to unestablished.
                            hostConfig.SoftwareConfigStatus = ConfigStatus.Unestablished;

                            // SceanarioOfRelation->ScenarioPoint
                            foreach ( var item in scenarioRelations )
                            {
                                // Software counts as established if any relation targeting this
                                // definition has an After, Always or Before scenario point. The
                                // first such relation found ends the scan.
                                if ( item.TargetId == serverDefinition.Identifier )
                                {
                                    if ( item.ScenarioPoint == ScenarioPoint.After
                                        || item.ScenarioPoint == ScenarioPoint.Always
                                        || item.ScenarioPoint == ScenarioPoint.Before )
                                    {
                                        hostConfig.SoftwareConfigStatus = ConfigStatus.Established;
                                        break;
                                    }
                                }
                            }

                            hostConfigs.Add( hostConfig );
                        }
                    }

                    // An empty group, or one with no server definitions, returns an empty array
                    // rather than null.
                    return hostConfigs.ToArray();
                }
            ) as HostConfigInfo[];
        }

        /// <summary>
        /// Returns the combined license totals and runs under TryInvokeUsers, while listing, adding
        /// and deleting licenses run under TryInvokeAdministrators.
        /// </summary>
        public Model.License GetLicenseSummary()
        {
            return TryInvokeUsers(
                delegate ()
                {
                    Model.License license = SystemProvisioning.DataAccess.License.GetTotalLicense();
                    return license;
                }
            ) as Model.License;
        }

        public Model.License[] EnumerateLicense()
        {
            return TryInvokeAdministrators(
                delegate ()
                {
                    Model.License[] licenseList = SystemProvisioning.DataAccess.License.GetLicenses();
                    return licenseList;
                }
            ) as Model.License[];
        }

        /// <summary>
        /// Registers a license key and logs the change against the event of the calling thread. A
        /// null or empty key is rejected before any data access.
        /// </summary>
        public void AddLicense( string licenseKey )
        {
            TryInvokeAdministrators( delegate ()
            {
                if ( string.IsNullOrEmpty( licenseKey ) )
                {
                    throw new ArgumentException( string.Format( Resource.ArgumentExceptionMessage, "licenseKey" ) );
                }

                SystemProvisioning.DataAccess.License.AddLicense( licenseKey );

                // The indexer assumes an event has already been stored for this thread's managed
                // id when the delegate runs.
                UniversalConnectorEvent eventObj = activeEventList[ Thread.CurrentThread.ManagedThreadId ];
                // The entry goes through InformationLog at the Warning level. When the event has
                // no history, an empty string stands in for the target information in the message.
                SystemProvisioning.DataAccess.ManagementLog.InformationLog( eventObj.ID, EventHistoryLevel.Warning,
                    string.Format( CultureInfo.CurrentCulture, Resource.AddLicense, ( eventObj.EventHistory != null ? eventObj.EventHistory.TargetInformation : "" ) ) );

                // The delegate must return a value for the wrapper; this void method discards it.
                return true;
            } );
        }

        /// <summary>
        /// Removes a license key and logs it in the same way as AddLicense, with the same empty-key
        /// check before anything is removed.
        /// </summary>
        public void DeleteLicense( string licenseKey )
        {
            TryInvokeAdministrators( delegate ()
            {
                if ( string.IsNullOrEmpty( licenseKey ) )
                {
                    throw new ArgumentException( string.Format( Resource.ArgumentExceptionMessage, "licenseKey" ) );
                }

                SystemProvisioning.DataAccess.License.DeleteLicense( licenseKey );

                UniversalConnectorEvent eventObj = activeEventList[ Thread.CurrentThread.ManagedThreadId ];
                SystemProvisioning.DataAccess.ManagementLog.InformationLog( eventObj.ID, EventHistoryLevel.Warning,
                    string.Format( CultureInfo.CurrentCulture, Resource.DeleteLicense, ( eventObj.EventHistory != null ? eventObj.EventHistory.TargetInformation : "" ) ) );

                return true;
            } );
        }

        /// <summary>
        /// [UCC18-29]
        /// Update the user's account (including the password and the role), if there is no user , throw exception.
        /// </summary>
        /// <param name="userAccount">the UserAccount you wanna update including password</param>
        /// <param name="roles">may contain several roles</param>
        /// <param name="updatePassword">when update password ,set it true</param>
        [RoleEffective]
        public void UpdateUserAccount( Model.UserAccount userAccount, Dictionary<string, Dictionary<Guid, UserAccountType>> roles, bool updatePassword )
        {
            TryInvokeAdministrators( delegate ()
            {
                if ( userAccount == null )
                {
                    throw new ArgumentException( string.Format( CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "userAccount" ) );
                }

                // Accepts names of 1 to 32 characters that contain none of the listed punctuation
                // characters. A name that is too long or empty fails here before any lookup.
                Regex regex = new Regex( "^[^\"*+,/:;<=>?\\[\\\\\\]|]{1,32}$" );
                if ( !regex.Match( userAccount.Name ).Success )
                {
                    throw new ArgumentException( string.Format( CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "UserName" ) );
                }

                if ( updatePassword )
                {
                    // The new password is only validated when it is going to be written, so
                    // callers that keep the old password may send any value in Password.
                    Utility.ValidateUserPasswod( userAccount.Password );
                }

                // The permission check runs before the lock and the transaction, so a refused
                // caller has not yet read or changed any account data.
                RoleUtility.CheckApiExecutionAuthority( Utility.GetMethodName( 3 ), new List<Guid> { RoleUtility.TARGET_SYSTEM_ID }, ElementType.DISABLE, UserAccountType.Provisioning, true );

                Model.UserAccount temp = new Model.UserAccount();
                lock ( typeof( UniversalConnectorServer ) )
                {
                    using ( var session = Cmdb.Default.GetTransaction() )
                    {
                        var userAccountDao = session.GetDao<Dao.UserAccount>();
                        // The existing row is read and changed inside the ReserveResource block
                        // and the transaction, so the update works on current stored values and
                        // not on the caller's copy.
                        using ( var reserve = new SystemProvisioning.DataAccess.ReserveResource( userAccount ) )
                        {
                            temp = userAccountDao.Read( userAccount.Identifier );
                            if ( temp == null )
                            {
                                throw new ArgumentException( string.Format( CultureInfo.CurrentCulture, Resource.ExecuteExceptionMessageAccountMayBeDeleted ) );
                            }

                            // Only the description, password, extended parameters, certification
                            // type and email address are copied from the input. The account name
                            // and the other stored fields keep their stored values.
                            temp.Description = userAccount.Description;

                            // password
                            if ( updatePassword )
                            {
                                temp.Password = Encoding.Encode( userAccount.Password );
                            }

                            // Update expand parameter
                            foreach ( KeyValuePair<string, string> extendedParameter in userAccount.ExtendedParameters )
                            {
                                // Extended parameters are merged key by key. Keys the caller omits
                                // keep their stored values, and none are removed.
                                temp.ExtendedParameters[ extendedParameter.Key ] = extendedParameter.Value;
                            }

                            // Changing the certification type clears the certificated date, so an
                            // earlier certification does not carry over to the new type.
                            if ( temp.CertificationType != userAccount.CertificationType )
                            {
                                temp.CertificatedDate = null;
                            }
                            temp.CertificationType = userAccount.CertificationType;

                            // EmailAddress
                            temp.EmailAddress = userAccount.EmailAddress;

                            userAccountDao.Update( temp, updatePassword );
                            // ConfirmUserAccount is given the open session before Commit, so any
                            // check it makes sees the updated row in the same transaction.
                            RoleUtility.ConfirmUserAccount( session );
                            session.Commit();
                        }
                    }

                    // Roles are connected after the account transaction has committed but while
                    // the lock is still held. A null roles argument leaves the user's existing
                    // role links as they are.
                    if ( roles != null )
                    {
                        SystemProvisioning.DataAccess.Role.ConnectRoleToUser( roles, temp.Identifier );
                    }
                }

                UniversalConnectorEvent eventObj = activeEventList[ Thread.CurrentThread.ManagedThreadId ];
                SystemProvisioning.DataAccess.ManagementLog.InformationLog( eventObj.ID, EventHistoryLevel.Warning,
                    string.Format( CultureInfo.CurrentCulture, Resource.UpdateUserAccount, ( ( eventObj.EventHistory != null ) ? eventObj.EventHistory.TargetInformation : "" ), userAccount.Name ) );

                // The debug line names both the logged-on user and the target account when a
                // password changes. It does not log the password itself.
                if ( updatePassword )
                {
                    Model.UserAccount logonUser = UserManagement.GetLogOnUser();
                    if ( logonUser != null )
                    {
                        Logger.DebugLogging( DLevel.NORMAL, string.Format( CultureInfo.CurrentCulture, "USER {0} updated user password on USER {1}.", logonUser.Name, userAccount.Name ) );
                    }
                }
                return true;
            } );
        }

        /// <summary>
        /// [UCC18-30]
        /// Query the user's information(exclude roles) , if fail throws exception.
        /// </summary>
        /// <param name="userAccountIdentifier">user's guid</param>
        /// <returns>the user's info if success ,else throw exception.</returns>
        [RoleEffective]
        public Model.UserAccount QueryUserAccount( Guid userAccountIdentifier )
        {
            return TryInvokeAdministrators( delegate ()
            {
                if ( userAccountIdentifier == Guid.Empty )
                {
                    throw new ArgumentException( string.Format( CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "userAccountIdentifier" ) );
                }

                RoleUtility.CheckApiExecutionAuthority( Utility.GetMethodName( 3 ), new List<Guid> { RoleUtility.TARGET_SYSTEM_ID }, ElementType.DISABLE, UserAccountType.Provisioning, true );

                Model.UserAccount userAccount = new Model.UserAccount();
                lock ( typeof( UniversalConnectorServer ) )
                {
                    using ( var session = Cmdb.Default.GetTransaction() )
                    {
                        var userAccountDao = session.GetDao<Dao.UserAccount>();
                        userAccount = userAccountDao.Read( userAccountIdentifier );
                    }

                    // The null check keeps ReplacePassword from being called for an identifier
                    // that matches no account.
                    if ( userAccount != null )
                    {
                        userAccount.Password = UserManagement.ReplacePassword( userAccount.Password );
                    }
                }

                return userAccount;
            } ) as Model.UserAccount;
        }

        /// <summary>
        /// Reports whether no existing account already uses the name, comparing names
        /// case-insensitively through ToUpper. For example, "Admin" is not unique when "ADMIN"
        /// exists. Every account is enumerated on each call, and a null or empty name throws
        /// instead of returning.
        /// </summary>
        internal bool IsUniqueUserAccount( string userAccountName )
        {
            if ( String.IsNullOrEmpty( userAccountName ) )
            {
                throw new ArgumentException( string.Format( CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "userAccountName" ) );
            }

            // Check if the name is already used.
            foreach ( Model.UserAccount u in ZenvoNor.DataAccess.DataAccessBase<Model.UserAccount, Model.UserAccountCollection>.Enumerate() )
            {
                if ( u.Name.ToUpper() == userAccountName.ToUpper() )
                {
                    // The name is already used.
                    return false;
                }
            }

            // OK
            return true;
        }

        /// <summary>
        /// Counts the accounts in the collection whose Authority equals the given type. For
        /// example, three accounts with types Provisioning, Provisioning and another type give 2
        /// for Provisioning, and an empty collection gives 0.
        /// </summary>
        internal static int CountAuthority( Model.UserAccountCollection userAccountCollection, UserAccountType userAccountType )
        {
            int count = 0;
            foreach ( Model.UserAccount userAccount in userAccountCollection )
            {
                if ( userAccount.Authority == userAccountType )
                {
                    count++;
                }
            }
            return( count );
        }

        /// <summary>
        /// Stores a new role as a general parameter whose value is the role name, whose description
        /// is the role description and whose extended RolePermission entry is the permission text.
        /// The duplicate check and the key search run under the same lock and transaction, so two
        /// creators on this server cannot both claim the same free key.
        /// </summary>
        public void CreateRoleInfo( RoleInfo roleInfo )
        {
            TryInvokeAdministrators( delegate ()
            {
                if ( roleInfo == null )
                {
                    throw new ArgumentException( String.Format( CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "roleInfo" ) );
                }

                if ( String.IsNullOrEmpty( roleInfo.RoleName ) )
                {
                    throw new ArgumentException( String.Format( CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "roleInfo" ) );
                }

                Logger.DebugLogging( DLevel.NORMAL, String.Format( CultureInfo.InvariantCulture, "CreateRoleInfo Name: {0}, Permission: {1}, Description: {2}", roleInfo.RoleName, roleInfo.RolePermission.ToString(), roleInfo.Description ) );

                lock ( typeof( UniversalConnectorServer ) )
                {
                    using ( var session = Cmdb.Default.GetTransaction() )
                    {
                        var generalParameterDao = session.GetDao<Dao.GeneralParameter>();

                        foreach ( Model.GeneralParameter item in generalParameterDao.Enumerate() )
                        {
                            // Any parameter whose key contains "RoleInformation" counts as a role,
                            // and names are compared case-insensitively. A role called "Ops" is
                            // therefore rejected when "OPS" already exists.
                            if ( item.ParameterKey.Contains( "RoleInformation" ) && ( item.Value.ToUpper() == roleInfo.RoleName.ToUpper() ) )
                            {
                                throw new ArgumentException( String.Format( CultureInfo.InvariantCulture, Resource.ExecuteExceptionNotUnique, roleInfo.RoleName ) );
                            }
                        }

                        string newParameterKey = null;
                        Model.GeneralParameter readParameter = null;
                        // Keys take the form RoleInformation followed by a three-digit number,
                        // from RoleInformation000 to RoleInformation099, and the lowest unused one
                        // is taken. If role 001 was deleted while 000 and 002 remain, the new role
                        // reuses RoleInformation001.
                        for ( int i = 0; i < 100; i++ )
                        {
                            string testParameterKey = "RoleInformation" + i.ToString( "d3" );
                            readParameter = generalParameterDao.Read( testParameterKey );
                            if ( readParameter == null )
                            {
                                newParameterKey = testParameterKey;
                                break;
                            }
                        }

                        // When all 100 keys are in use, the call fails with the registration-limit
                        // message and nothing is created.
                        if ( newParameterKey == null )
                        {
                            throw new ArgumentException( String.Format( CultureInfo.InvariantCulture, Resource.ExecuteExceptionMaxRegistered, 100.ToString() ) );
                        }

                        Model.GeneralParameter newGeneralParameter = new Model.GeneralParameter();
                        newGeneralParameter.ParameterKey = newParameterKey;
                        newGeneralParameter.Value = roleInfo.RoleName;
                        newGeneralParameter.Description = roleInfo.Description;
                        newGeneralParameter.ExtendedParameters.Add( "RolePermission", roleInfo.RolePermission.ToString() );
                        generalParameterDao.Create( newGeneralParameter );

                        session.Commit();
                        Logger.DebugLogging( DLevel.NORMAL, "CreateRoleInfo Success" );
                    }
                }

                UniversalConnectorEvent eventObj = activeEventList[ Thread.CurrentThread.ManagedThreadId ];
                SystemProvisioning.DataAccess.ManagementLog.InformationLog( eventObj.ID, EventHistoryLevel.Warning,
                    string.Format( CultureInfo.CurrentCulture, Resource.CreateRoleInfo, ( ( eventObj.EventHistory != null ) ? eventObj.EventHistory.TargetInformation : "" ), roleInfo.RoleName ) );

                return true;
            } );
        }

        /// <summary>
        /// Updates a stored role by its identifier. Only the description is written; the role name
        /// and permission in the argument are logged but not saved.
        /// </summary>
        public void UpdateRoleInfo( RoleInfo roleInfo )
        {
            TryInvokeAdministrators( delegate ()
            {
                if ( roleInfo == null )
                {
                    throw new ArgumentException( String.Format( CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "roleInfo" ) );
                }

                // An empty identifier is reported under the argument name "roleName", while an
                // identifier that matches no row is reported as "roleIdentifier".
                if ( roleInfo.Identifier == Guid.Empty )
                {
                    throw new ArgumentException( String.Format( CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "roleName" ) );
                }

                Logger.DebugLogging( DLevel.NORMAL, String.Format( CultureInfo.InvariantCulture, "UpdateRoleInfo Name: {0}, Permission: {1}, Description: {2}", roleInfo.RoleName, roleInfo.RolePermission.ToString(), roleInfo.Description ) );
                lock ( typeof( UniversalConnectorServer ) )
                {
                    using ( var session = Cmdb.Default.GetTransaction() )
                    {
                        var generalParameterDao = session.GetDao<Dao.GeneralParameter>();

                        Model.GeneralParameter readGeneralParameter = generalParameterDao.Read( roleInfo.Identifier );
                        if ( readGeneralParameter == null )
                        {
                            throw new ArgumentException( String.Format( CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "roleIdentifier" ) );
                        }

                        readGeneralParameter.Description = roleInfo.Description;
                        generalParameterDao.Update( readGeneralParameter );

                        session.Commit();
                        Logger.DebugLogging( DLevel.NORMAL, "UpdateRoleInfo Success" );
                    }
                }

                UniversalConnectorEvent eventObj = activeEventList[ Thread.CurrentThread.ManagedThreadId ];
                SystemProvisioning.DataAccess.ManagementLog.InformationLog( eventObj.ID, EventHistoryLevel.Warning,
                    string.Format( CultureInfo.CurrentCulture, Resource.UpdateRoleInfo, ( ( eventObj.EventHistory != null ) ? eventObj.EventHistory.TargetInformation : "" ), roleInfo.RoleName ) );

                return true;
            } );
        }

        /// <summary>
        /// Rebuilds a RoleInfo from its general-parameter row. The stored value becomes the role
        /// name, and the permission is derived by GetRolePermission. An empty identifier and a
        /// missing row both throw an argument exception rather than returning null.
        /// </summary>
        public RoleInfo QueryRoleInfo( Guid roleInfoIdentifier )
        {
            return ( RoleInfo )TryInvokeAdministrators( delegate ()
                {
                    if ( roleInfoIdentifier == Guid.Empty )
                    {
                        throw new ArgumentException( String.Format( CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "roleInfoIdentifier" ) );
                    }

                    // The RoleInfo is built inside the using block, so every field is read before
                    // the transaction is disposed.
                    using ( var session = Cmdb.Default.GetTransaction() )
                    {
                        var generalParameterDao = session.GetDao<Dao.GeneralParameter>();

                        var readGeneralParameter = generalParameterDao.Read( roleInfoIdentifier );
                        if ( readGeneralParameter == null )
                        {
                            throw new ArgumentException( String.Format( CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "roleInfoIdentifier" ) );
                        }
                        return new RoleInfo
                        {
                            Description = readGeneralParameter.Description,
                            Identifier = readGeneralParameter.Identifier,
                            RoleName = readGeneralParameter.Value,
                            RolePermission = GetRolePermission( readGeneralParameter )
                        };
                    }
                }
            ) as RoleInfo;
        }
    }
}

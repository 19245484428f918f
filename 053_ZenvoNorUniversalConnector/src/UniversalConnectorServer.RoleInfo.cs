/*
 * Implements the server's role operations, where a role is a configuration-database general
 * parameter whose key contains "RoleInformation", whose Value is the role name and whose
 * "RolePermission" extended parameter names an account type. Every public method passes its body
 * as a ModifyCommand delegate to TryInvokeAdministrators, and the enumerating methods cast the
 * returned object to their result type. Assignments are kept by role name, not by identifier. User
 * accounts hold names in UsersRoleNN extended parameters, server groups hold one name per account
 * type in RoleAdministrators, RoleOperators and RoleUsers, and DataAccess.Role reads or clears
 * those links. The three mutating methods lock on the class type and read the calling thread's
 * event entry for the management log, while GetRolePermission turns the stored permission text
 * into a UserAccountType for all of them.
 */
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
using Role = ZenvoNor.Model.Role;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// UniversalConnector WCF Server
    /// </summary>
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {
        #region IUniversalConnectorServer メンバ

        #region role.cs
        #region Role
        /// <summary>
        /// Delete RoleInfo
        /// </summary>
        /// <param name="roleInfoIdentifierList">Array of the Identifier</param>
        /// <exception cref="UnauthorizedAccessException">Call users are not Administrators</exception>
        /// <exception cref="ArgumentException">An invalid value was specified as an argument</exception>
        public void DeleteRoleInfo(Guid[] roleInfoIdentifierList)
        {
            // The body runs as a delegate inside TryInvokeAdministrators; DeleteRoleInfo is void,
            // so the delegate's true result is not passed on to the caller.
            TryInvokeAdministrators(new ModifyCommand(delegate()
            {
                // A null array is rejected, but an empty one is accepted: nothing is read or
                // deleted, and the log line lists no names.
                if (roleInfoIdentifierList == null)
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "roleInfoIdentifierList"));
                }

                // The event record for the management log is looked up by the calling thread's
                // managed ID, so an entry for this thread must already exist when the delegate
                // runs.
                UniversalConnectorEvent uce = activeEventList[Thread.CurrentThread.ManagedThreadId];

                List<string> name = new List<string>();
                // Locking on the class type serializes this deletion with the role assignment
                // methods in this file that take the same lock, so links are not rewritten while
                // roles are being removed.
                lock (typeof(UniversalConnectorServer))
                {
                    GeneralParameterCollection generalParameterList = new GeneralParameterCollection();
                    // This first transaction is only read from and is disposed without Commit; it
                    // resolves each identifier to its stored parameter before any link is touched.
                    using (Transaction tran = Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.GeneralParameter dao = tran.GetDao<ConfigurationManagement.Dao.GeneralParameter>();
                        foreach (Guid id in roleInfoIdentifierList)
                        {
                            GeneralParameter parameter = dao.Read(id);
                            // Identifiers with no stored parameter are skipped silently rather
                            // than failing the whole call.
                            if (parameter != null)
                            {
                                generalParameterList.Add(parameter);
                            }
                        }
                    }

                    Logger.DebugLogging(DLevel.Verbose, "Delete Group Role : Start");

                    // Enumerate a list of groups that use roles.
                    Dictionary<string, Dictionary<Guid, UserAccountType>> roleServerGroupList = DataAccess.Role.EnumerateRole();

                    // Delete a list of groups that use roles.
                    Dictionary<Guid, UserAccountType> permissionTypeList = null;
                    // Links are removed by role name (info.Value) before the definitions are
                    // deleted. For each role, DeleteRoleKeyFromUserAccount is called with the
                    // name, and then every group that EnumerateRole reported under that name gets
                    // an empty string written to the same account type slot.
                    foreach (GeneralParameter info in generalParameterList)
                    {
                        DataAccess.Role.DeleteRoleKeyFromUserAccount(info.Value);
                        
                        // roleServerGroupList maps a role name to the groups using it, together
                        // with the account type slot the role fills in each. When the name has no
                        // entry, only the user account step runs for it.
                        if (roleServerGroupList.TryGetValue(info.Value, out permissionTypeList))
                        {
                            foreach (Guid key in permissionTypeList.Keys)
                            {
                                UserAccountType permissionType = permissionTypeList[key];
                                DataAccess.Role.SetRoleToServerGroup(key, "", permissionType);
                            }
                            // Clearing after the loop, not inside it, avoids changing the
                            // dictionary while its keys are enumerated. If the same role appears
                            // twice in the input, the second pass finds no groups and makes no
                            // further SetRoleToServerGroup calls.
                            permissionTypeList.Clear();
                        }
                    }

                    Logger.DebugLogging(DLevel.Verbose, "Delete Group Role : End");

                    // The deletions run in a second transaction that is committed once after all
                    // parameters are removed, so the link cleanup above has already happened by
                    // then.
                    using (Transaction tran = Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.GeneralParameter dao = tran.GetDao<ConfigurationManagement.Dao.GeneralParameter>();
                        foreach (GeneralParameter parameter in generalParameterList)
                        {
                            name.Add(parameter.Value);
                            // Each name is recorded just before its parameter is deleted, so the
                            // log reports exactly the roles this call removed.
                            dao.Delete(parameter);
                        }
                        tran.Commit();
                    }

                    Logger.DebugLogging(DLevel.Verbose, "DeleteRoleInfo Success");
                }

                // The log entry is written after the lock is released. TargetInformation is used
                // only when the event carries an EventHistory, and deleted names are joined with
                // commas, for example "Ops,Audit".
                ManagementLog.InformationLog(uce.ID, EventHistoryLevel.FileOnly,
                    String.Format(CultureInfo.CurrentCulture, Resource.DeleteRoleInfo,
                        (uce.EventHistory != null ? uce.EventHistory.TargetInformation : ""),
                        string.Join(",", name.ToArray())));

                return true;
            }));
        }

        /// <summary>
        /// Get the role permissions of your role.
        /// </summary>
        /// <param name="roleInfo">General parameter information</param>
        /// <returns>Role Permissions</returns>
        private UserAccountType GetRolePermission(GeneralParameter roleInfo)
        {
            // Defaulting to None means that a role without a RolePermission extended parameter, or
            // with text that matches no case below, is treated as having no account type.
            UserAccountType permission = UserAccountType.None;

            if (!roleInfo.ExtendedParameters.ContainsKey("RolePermission"))
            {
                return permission;
            }

            string rolePermission = roleInfo.ExtendedParameters["RolePermission"];
            // Matching is an exact, case-sensitive comparison with the enum member names.
            // "Operators" maps to Operators, while "operators" or " Operators" fall through to
            // None.
            if (rolePermission == UserAccountType.Administrators.ToString())
            {
                permission = UserAccountType.Administrators;
            }
            else if (rolePermission == UserAccountType.Operators.ToString())
            {
                permission = UserAccountType.Operators;
            }
            else if (rolePermission == UserAccountType.Users.ToString())
            {
                permission = UserAccountType.Users;
            }
            else
            {
                permission = UserAccountType.None;
            }
            return permission;
        }

        /// <summary>
        /// Enumerate all RoleInfo
        /// </summary>
        /// <returns>Array of RoleInfo</returns>
        /// <exception cref="UnauthorizedAccessException">Call users are not Administrators</exception>
        public RoleInfo[] EnumerateRoleInfo()
        {
            // The delegate's object result is cast back to RoleInfo[]. The transaction is only
            // read from and is disposed without a commit.
            return (RoleInfo[])TryInvokeAdministrators(new ModifyCommand(delegate()
            {
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.GeneralParameter dao = tran.GetDao<ConfigurationManagement.Dao.GeneralParameter>();                    
                    
                    List<RoleInfo> roleInfoList = new List<RoleInfo>();

                    foreach (GeneralParameter parameter in dao.Enumerate())
                    {
                        // Role definitions are recognized by a case-sensitive substring test on
                        // ParameterKey, so any key containing "RoleInformation" anywhere counts
                        // and every other general parameter is ignored.
                        if (parameter.ParameterKey.Contains("RoleInformation"))
                        {
                            // Each RoleInfo copies Description, Identifier and the role name from
                            // the parameter, and derives RolePermission through GetRolePermission.
                            var roleInfo = new RoleInfo();
                            roleInfo.Description = parameter.Description;
                            roleInfo.Identifier = parameter.Identifier;
                            roleInfo.RoleName = parameter.Value;
                            roleInfo.RolePermission = GetRolePermission(parameter);
                            roleInfoList.Add(roleInfo);
                        }
                    }
                    return roleInfoList.ToArray();
                }
            }));
        }

        /// <summary>
        /// Get RoleInfo by UserAccount Id
        /// </summary>
        /// <param name="userAccountIdentifier">Identifier of UserAccount</param>
        /// <returns>Array of RoleInfo</returns>
        /// <exception cref="ArgumentException">An invalid value was specified as an argument</exception>
        /// <exception cref="UnauthorizedAccessException">Call users are not Administrators</exception>
        public RoleInfo[] EnumerateRoleInfoByUserAccountId(Guid userAccountIdentifier)
        {
            return (RoleInfo[])TryInvokeAdministrators(new ModifyCommand(delegate()
            {
                // Guid.Empty is the only rejected value; an unknown but non-empty identifier
                // simply yields whatever EnumerateRoleByUserAccountId returns for it.
                if (userAccountIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "userAccountIdentifier"));
                }

                // The outer keys of this dictionary are the role names assigned to the account;
                // the inner group mappings are not used by this method.
                Dictionary<string, Dictionary<Guid, UserAccountType>> roleList = DataAccess.Role.EnumerateRoleByUserAccountId(userAccountIdentifier);

                Dictionary<string, GeneralParameter> generalParameterList = new Dictionary<string, GeneralParameter>();
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.GeneralParameter dao = tran.GetDao<ConfigurationManagement.Dao.GeneralParameter>();
                    foreach (GeneralParameter parameter in dao.Enumerate())
                    {
                        if (parameter.ParameterKey.Contains("RoleInformation"))
                        {
                            // Role definitions are indexed by name so that assignments can be
                            // joined to them. Dictionary.Add throws ArgumentException if two role
                            // parameters share the same Value.
                            generalParameterList.Add(parameter.Value, parameter);
                        }
                    }
                }

                List<RoleInfo> roleInfoList = new List<RoleInfo>();
                // Results follow the order of roleList's keys. An assigned name with no matching
                // role definition is dropped rather than reported.
                foreach (string key in roleList.Keys)
                {
                    GeneralParameter info = null;
                    if (generalParameterList.TryGetValue(key, out info))
                    {
                        var roleInfo = new RoleInfo();
                        roleInfo.Description = info.Description;
                        roleInfo.Identifier = info.Identifier;
                        roleInfo.RoleName = info.Value;
                        roleInfo.RolePermission = GetRolePermission(info);
                        roleInfoList.Add(roleInfo);
                    }
                }
                return roleInfoList.ToArray();
            }));
        }

        /// <summary>
        /// Get the role that is not set in the user account from the user account ID.
        /// </summary>
        /// <param name="userAccountIdentifier">User account ID</param>
        /// <returns>Role information that is not set in the user account</returns>
        public RoleInfo[] EnumerateUnusedRoleInfoByUserAccountId(Guid userAccountIdentifier)
        {
            return (RoleInfo[])TryInvokeAdministrators(new ModifyCommand(delegate()
            {
                if (userAccountIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "userAccountIdentifier"));
                }

                // The names already assigned to the account are fetched first so that they can be
                // excluded from the candidates.
                Dictionary<string, Dictionary<Guid, UserAccountType>> roleList = DataAccess.Role.EnumerateRoleByUserAccountId(userAccountIdentifier);

                Dictionary<string, GeneralParameter> generalParameterList = new Dictionary<string, GeneralParameter>();
                UserAccount userAccountInfo = null;
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    var parameterDao = tran.GetDao<ConfigurationManagement.Dao.GeneralParameter>();
                    var userAccountDao = tran.GetDao<ConfigurationManagement.Dao.UserAccount>();
                    // The account is read in the same transaction so that its Authority can filter
                    // the candidate roles.
                    userAccountInfo = userAccountDao.Read(userAccountIdentifier);

                    foreach (GeneralParameter parameter in parameterDao.Enumerate())
                    {
                        // Non-role parameters and roles the account already holds are skipped
                        // before the permission check.
                        if (!parameter.ParameterKey.Contains("RoleInformation") || roleList.ContainsKey(parameter.Value))
                        {
                            continue;
                        }

                        var permission = GetRolePermission(parameter);
                        // Only roles whose permission equals the account's Authority are offered.
                        // For example, an Operators account is offered an unassigned role with
                        // RolePermission "Operators" but not one with "Users".
                        if (userAccountInfo.Authority == permission)
                        {
                            generalParameterList.Add(parameter.Value, parameter);
                        }
                    }
                }

                List<RoleInfo> roleInfoList = new List<RoleInfo>();
                // Output follows the enumeration order of generalParameterList, and each RoleInfo
                // is rebuilt from the stored parameter.
                foreach (string key in generalParameterList.Keys)
                {
                    if (roleList.ContainsKey(key))
                    {
                        continue;
                    }
                    GeneralParameter info = generalParameterList[key];
                    var roleInfo = new RoleInfo();
                    roleInfo.Description = info.Description;
                    roleInfo.Identifier = info.Identifier;
                    roleInfo.RoleName = info.Value;
                    roleInfo.RolePermission = GetRolePermission(info);
                    roleInfoList.Add(roleInfo);
                }
                return roleInfoList.ToArray();
            }));
        }

        /// <summary>
        /// Get RoleInfo by Group Id
        /// </summary>
        /// <param name="groupIdentifier">Identifier of ServerGroup</param>
        /// <returns>Array of RoleInfo</returns>
        /// <exception cref="ArgumentException">An invalid value was specified as an argument</exception>
        /// <exception cref="UnauthorizedAccessException">Call users are not Administrators</exception>
        public RoleInfo[] EnumerateRoleInfoByGroupId(Guid groupIdentifier)
        {
            return (RoleInfo[])TryInvokeAdministrators(new ModifyCommand(delegate()
            {
                // Only Guid.Empty is rejected here; a group with no roles simply produces an empty
                // array.
                if (groupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "groupIdentifier"));
                }
                // GetRoleOfServerGroup maps each account type slot of the group to the role name
                // stored in it.
                Dictionary<UserAccountType, string> roleList = DataAccess.Role.GetRoleOfServerGroup(groupIdentifier);

                List<RoleInfo> roleInfoList = new List<RoleInfo>();

                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.GeneralParameter dao = tran.GetDao<ConfigurationManagement.Dao.GeneralParameter>();

                    foreach (GeneralParameter parameter in dao.Enumerate())
                    {
                        // A role is returned when its name appears as any value in the group's
                        // slot map; ContainsValue scans that map once per parameter.
                        if (parameter.ParameterKey.Contains("RoleInformation") && roleList.ContainsValue(parameter.Value))
                        {
                            var roleInfo = new RoleInfo();
                            roleInfo.Description = parameter.Description;
                            roleInfo.Identifier = parameter.Identifier;
                            roleInfo.RoleName = parameter.Value;
                            roleInfo.RolePermission = GetRolePermission(parameter);

                            roleInfoList.Add(roleInfo);
                        }
                    }
                }
                return roleInfoList.ToArray();
            }));
        }

        /// <summary>
        /// Get the role that is not set in the group from the group ID.
        /// </summary>
        /// <param name="groupIdentifier">Group ID</param>
        /// <returns>Role information that is not set in the group</returns>
        public RoleInfo[] EnumerateUnusedRoleInfoByGroupId(Guid groupIdentifier)
        {
            return (RoleInfo[])TryInvokeAdministrators(new ModifyCommand(delegate()
            {
                if (groupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "groupIdentifier"));
                }
                // roleList maps each account type to the role name currently in that slot of the
                // group; a null or empty name is treated below as a free slot.
                Dictionary<UserAccountType, string> roleList = DataAccess.Role.GetRoleOfServerGroup(groupIdentifier);

                List<RoleInfo> roleInfoList = new List<RoleInfo>();

                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.GeneralParameter dao = tran.GetDao<ConfigurationManagement.Dao.GeneralParameter>();

                    foreach (GeneralParameter parameter in dao.Enumerate())
                    {
                        // Roles already placed in any slot of this group are excluded first.
                        if (!parameter.ParameterKey.Contains("RoleInformation")
                            || roleList.ContainsValue(parameter.Value))
                        {
                            continue;
                        }

                        UserAccountType keyType = GetRolePermission(parameter);
                        // A remaining role is offered only if the group's slot for its permission
                        // type is missing or empty. For example, with Administrators="AdminA" and
                        // Operators="", an Operators role is listed and another Administrators
                        // role is not. A role whose permission is None is listed unless the map
                        // holds a non-empty None entry.
                        if (!roleList.ContainsKey(keyType) || string.IsNullOrEmpty(roleList[keyType]))
                        {
                            var roleInfo = new RoleInfo();
                            roleInfo.Description = parameter.Description;
                            roleInfo.Identifier = parameter.Identifier;
                            roleInfo.RoleName = parameter.Value;
                            roleInfo.RolePermission = GetRolePermission(parameter);
                            roleInfoList.Add(roleInfo);
                        }
                    }
                }
                return roleInfoList.ToArray();
            }));
        }

        /// <summary>
        /// Set RoleInfo to UserAccount
        /// </summary>
        /// <param name="userAccountIdentifier">Identifier of UserAccount</param>
        /// <param name="roleInfoIdentifier">Array of the Identifier of RoleInfo</param>
        /// <exception cref="ArgumentException">An invalid value was specified as an argument</exception>
        /// <exception cref="UnauthorizedAccessException">Call users are not Administrators</exception>
        public void SetRoleInfoToUser(Guid userAccountIdentifier, Guid[] roleInfoIdentifier)
        {
            TryInvokeAdministrators(new ModifyCommand(delegate()
            {
                // Both arguments are validated before the lock. An empty account identifier or a
                // null array is rejected, while an empty array is allowed and clears every
                // existing UsersRole slot.
                if (userAccountIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "userAccountIdentifier"));
                }
                if (roleInfoIdentifier == null)
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "roleInfoIdentifier"));
                }

                // The calling thread's event entry supplies the log ID and target text, so it must
                // exist for this thread.
                UniversalConnectorEvent uce = activeEventList[Thread.CurrentThread.ManagedThreadId];

                // Prepare to write the log
                string name = null;
                List<string> role = new List<string>();
                // The lock covers the read, the rewrite and the commit, so assignments or
                // deletions in this class that take the same lock cannot interleave with this
                // account's update.
                lock (typeof(UniversalConnectorServer))
                {
                    int roleIndex = 1;

                    using (Transaction tran = Cmdb.Default.GetTransaction())
                    {
                        var userAccountDao = tran.GetDao<ConfigurationManagement.Dao.UserAccount>();
                        var parameterDao = tran.GetDao<ConfigurationManagement.Dao.GeneralParameter>();

                        var userAccountInfo = userAccountDao.Read(userAccountIdentifier);

                        name = userAccountInfo.Name;

                        // Existing slots UsersRole01 through UsersRole30 are blanked rather than
                        // removed, so the call replaces the previous set instead of merging with
                        // it; slots the account does not have are not created here.
                        for (roleIndex = 1; roleIndex < 31; roleIndex++)
                        {
                            // The "d2" format pads to two digits, so index 1 gives "UsersRole01"
                            // and index 12 gives "UsersRole12".
                            string userRoleKey = "UsersRole" + roleIndex.ToString("d2", CultureInfo.InvariantCulture);
                            if (userAccountInfo.ExtendedParameters.ContainsKey(userRoleKey))
                            {
                                userAccountInfo.ExtendedParameters[userRoleKey] = "";
                            }
                        }


                        // All role names are resolved before any slot is written, and role keeps
                        // them in input order for both the slot assignment and the log.
                        foreach (Guid id in roleInfoIdentifier)
                        {
                            GeneralParameter roleInfo = parameterDao.Read(id);
                            role.Add(roleInfo.Value);
                        }

                        // Names are packed into consecutive slots starting at 01, regardless of
                        // earlier contents. Ids for roles "R1" and "R2" give UsersRole01="R1" and
                        // UsersRole02="R2", and a previous UsersRole03 stays blank.
                        roleIndex = 1;
                        foreach (string r in role)
                        {
                            string userRoleKey = "UsersRole" + roleIndex.ToString("d2", CultureInfo.InvariantCulture);
                            if (userAccountInfo.ExtendedParameters.ContainsKey(userRoleKey))
                            {
                                userAccountInfo.ExtendedParameters[userRoleKey] = r;
                            }
                            else
                            {
                                // A slot the account did not have is added as a new extended
                                // parameter.
                                userAccountInfo.ExtendedParameters.Add(userRoleKey, r);
                            }
                            roleIndex++;
                        }

                        // The account is saved once with all slot changes and the transaction is
                        // committed. If an earlier step throws, Update is never reached, so this
                        // call leaves the stored account unchanged.
                        userAccountDao.Update(userAccountInfo, false);
                        tran.Commit();
                    }

                    // Unlike the other setters, this method writes the log line while the lock is
                    // still held. The line includes the role names and the account name captured
                    // earlier.
                    ManagementLog.InformationLog(uce.ID, EventHistoryLevel.FileOnly,
                        String.Format(CultureInfo.CurrentCulture, Resource.SetRoleInfoToUser,
                            (uce.EventHistory != null ? uce.EventHistory.TargetInformation : ""),
                            string.Join(",", role.ToArray()), name));
                }

                return true;
            }));

        }

        /// <summary>
        /// Set RoleInfo to Group
        /// </summary>
        /// <param name="groupIdentifier">Identifier of ServerGroup</param>
        /// <param name="roleInfoIdentifier">Array of the Identifier of RoleInfo</param>
        /// <exception cref="ArgumentException">An invalid value was specified as an argument</exception>
        /// <exception cref="UnauthorizedAccessException">Call users are not Administrators</exception>
        public void SetRoleInfoToGroup(Guid groupIdentifier, Guid[] roleInfoIdentifier)
        {
            TryInvokeAdministrators(new ModifyCommand(delegate()
            {
                // Only the group identifier is checked up front; whether the group exists is
                // checked after the lock is taken.
                if (groupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "groupIdentifier"));
                }

                UniversalConnectorEvent uce = activeEventList[Thread.CurrentThread.ManagedThreadId];

                // Prepare to write the log
                string name = null;
                List<string> role = new List<string>();
                lock (typeof(UniversalConnectorServer))
                {
                    using (Transaction tran = Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.ServerGroup dao = tran.GetDao<ConfigurationManagement.Dao.ServerGroup>();
                        ConfigurationManagement.Dao.GeneralParameter parameterDao = tran.GetDao<ConfigurationManagement.Dao.GeneralParameter>();

                        // A group that cannot be read is reported as an invalid groupIdentifier
                        // argument. GetFullPath supplies the group's path for the log.
                        ServerGroup serverGroup = dao.Read(groupIdentifier);
                        if (serverGroup == null)
                        {
                            throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "groupIdentifier"));
                        }
                        name = dao.GetFullPath(serverGroup);


                        // The slot edits and the save happen inside the using block for
                        // ReserveResource on this group, which is disposed after the commit.
                        using (var reserveResource = new ReserveResource(serverGroup))
                        {
                            // The three slots are blanked first, so the call replaces the group's
                            // assignment and any slot not named by the new roles ends up empty.
                            if (serverGroup.ExtendedParameters.ContainsKey("RoleAdministrators"))
                            {
                                serverGroup.ExtendedParameters["RoleAdministrators"] = "";
                            }
                            if (serverGroup.ExtendedParameters.ContainsKey("RoleOperators"))
                            {
                                serverGroup.ExtendedParameters["RoleOperators"] = "";
                            }
                            if (serverGroup.ExtendedParameters.ContainsKey("RoleUsers"))
                            {
                                serverGroup.ExtendedParameters["RoleUsers"] = "";
                            }

                            // These locals record which slots this call has filled so far. They
                            // start empty and never hold the group's previous values.
                            string rolesAdministrators = "";
                            string rolesOperators = "";
                            string rolesUsers = "";
                            foreach (Guid id in roleInfoIdentifier)
                            {
                                string roleKey = "";
                                GeneralParameter roleInfo = parameterDao.Read(id);
                                // Identifiers with no stored role are skipped without error.
                                if (roleInfo != null)
                                {
                                    UserAccountType questType = GetRolePermission(roleInfo);
                                    // Each account type can receive at most one role per call. For
                                    // example, ids for an Administrators role "A" and an Operators
                                    // role "B" give RoleAdministrators="A", RoleOperators="B" and
                                    // RoleUsers="". Adding a second Administrators role throws the
                                    // max-registered error with the limit "1".
                                    switch (questType)
                                    {
                                        case UserAccountType.Administrators:
                                            if (rolesAdministrators != "")
                                            {
                                                throw new ArgumentException(string.Format(
                                                    CultureInfo.InvariantCulture,
                                                    Resource.ExecuteExceptionMaxRegistered, "1"));
                                            }
                                            roleKey = "RoleAdministrators";
                                            rolesAdministrators = roleInfo.Value;
                                            break;
                                        case UserAccountType.Operators:
                                            if (rolesOperators != "")
                                            {
                                                throw new ArgumentException(string.Format(
                                                    CultureInfo.InvariantCulture,
                                                    Resource.ExecuteExceptionMaxRegistered, "1"));
                                            }
                                            roleKey = "RoleOperators";
                                            rolesOperators = roleInfo.Value;
                                            break;
                                        case UserAccountType.Users:
                                            if (rolesUsers != "")
                                            {
                                                throw new ArgumentException(string.Format(
                                                    CultureInfo.InvariantCulture,
                                                    Resource.ExecuteExceptionMaxRegistered, "1"));
                                            }
                                            roleKey = "RoleUsers";
                                            rolesUsers = roleInfo.Value;
                                            break;
                                        // A role whose permission resolves to None has no slot, so
                                        // it makes the whole call fail as an invalid
                                        // roleInfoIdentifier.
                                        default:
                                            throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "roleInfoIdentifier"));
                                    }

                                    // The slot is updated in place when present and added
                                    // otherwise, so groups stored without the slot keys still
                                    // accept roles.
                                    if (serverGroup.ExtendedParameters.ContainsKey(roleKey))
                                    {
                                        serverGroup.ExtendedParameters[roleKey] = roleInfo.Value;
                                    }
                                    else
                                    {
                                        serverGroup.ExtendedParameters.Add(roleKey, roleInfo.Value);
                                    }
                                    // Only roles actually written to a slot are collected for the
                                    // log; skipped identifiers do not appear in it.
                                    role.Add(roleInfo.Value);
                                }
                            }
                            // Any exception above leaves dao.Update and tran.Commit uncalled, so
                            // this call does not change the stored group.
                            dao.Update(serverGroup, false);
                            tran.Commit();
                        }

                    }
                }

                // The log line is written after the lock is released and lists the assigned role
                // names and the group's full path.
                ManagementLog.InformationLog(uce.ID, EventHistoryLevel.FileOnly,
                    String.Format(CultureInfo.CurrentCulture, Resource.SetRoleInfoToGroup,
                        (uce.EventHistory != null ? uce.EventHistory.TargetInformation : ""),
                        string.Join(",", role.ToArray()), name ));

                return true;
            }));
        }

        /// <summary>
        /// Enumerate ServerGroup by RoleInfo Id
        /// </summary>
        /// <param name="roleInfoIdentifier">Identifier of RoleInfo</param>
        /// <returns>Array of ServerGroup</returns>
        /// <exception cref="ArgumentException">An invalid value was specified as an argument</exception>
        /// <exception cref="UnauthorizedAccessException">Call users are not Administrators</exception>
        public ServerGroupCollection EnumerateGroupByRoleInfoId(Guid roleInfoIdentifier)
        {
            return (ServerGroupCollection)TryInvokeAdministrators(new ModifyCommand(delegate()
            {
                // Guid.Empty is rejected before any data access.
                if (roleInfoIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "roleInfoIdentifier"));
                }
                // EnumerateRole maps each role name to the groups that use it, each with its
                // account type slot.
                Dictionary<string, Dictionary<Guid, UserAccountType>> roleList = DataAccess.Role.EnumerateRole();
                ServerGroupCollection serverGroupList = new ServerGroupCollection();

                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.GeneralParameter parameterDao = tran.GetDao<ConfigurationManagement.Dao.GeneralParameter>();
                    ConfigurationManagement.Dao.ServerGroup dao = tran.GetDao<ConfigurationManagement.Dao.ServerGroup>();

                    GeneralParameter roleInfo = parameterDao.Read(roleInfoIdentifier);
                    // An identifier with no stored role is an argument error, whereas a role that
                    // no group uses returns an empty collection.
                    if (roleInfo == null)
                    {
                        throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "roleInfoIdentifier"));
                    }

                    if (!roleList.ContainsKey(roleInfo.Value))
                    {
                        return serverGroupList;
                    }

                    var rolePermission = roleList[roleInfo.Value];
                    // A null inner map is handled the same way as an unused role.
                    if (rolePermission == null)
                    {
                        return serverGroupList;
                    }

                    // Only the group identifiers are used. Each one is read in the current
                    // transaction, and groups that can no longer be read are left out.
                    foreach (Guid id in rolePermission.Keys)
                    {
                        ServerGroup serverGroupInfo = dao.Read(id);
                        if (serverGroupInfo != null)
                        {
                            serverGroupList.Add(serverGroupInfo);
                        }
                    }
                    // The collection is returned from inside the using block; the transaction is
                    // only read from and is disposed without a commit.
                    return serverGroupList;
                }
            }));
        }
        #endregion
        #endregion
        #endregion
    }
}

/*
 * Serves connector operations that look up and act on server groups, machines, scenarios, policies
 * and user accounts, and starts power-control jobs on machines. Most public operations put their
 * work in a ModifyCommand delegate handed to TryInvokeOperators, or TryInvokeUsers for the
 * password change, and cast the returned object back. The listings walk the group tree recursively
 * through private helpers, building nested GroupInfo objects or a flat name list. Power operations
 * each build a MachineJobControl and return the job id from Invoke. MigrateVMByPath reads the
 * current thread's event from the shared activeEventList, and ChangeUserPassword locks on the
 * class type.
 */
namespace ZenvoNor.UniversalConnector
{
    using Machine = ZenvoNor.Model.Machine;
    using System;
    using System.Collections.ObjectModel;
    using System.Threading;
    using ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using System.ServiceModel;
    using System.Globalization;
    using ZenvoNor.Core;
    using ZenvoNor.ConfigurationManagement;
    using System.IO;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Reflection;
    using EventBase = ZenvoNor.Core.EventBase;
    using Job = ZenvoNor.Core.Job;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using Policy = ZenvoNor.ConfigurationManagement.Dao.Policy;
    using Scenario = ZenvoNor.Model.Scenario;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using UserAccount = ZenvoNor.Model.UserAccount;
    using HostType = ZenvoNor.MachineType;



    /// <summary>
    /// Universal Connector Server
    /// </summary>
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {

        /// <summary>
        /// Finds the VM server manager matching a host name or IP text, or returns null when the
        /// name is null, empty or unmatched. It scans every stored manager, skips those
        /// ManagerUtility.IsVMServerManager rejects, and stops at the first hit, so among
        /// duplicates the enumeration order decides. Host names compare case-insensitively through
        /// ToUpper, so "host01" matches a manager named "HOST01".
        /// </summary>
        private static ZenvoNor.Model.Manager GetVMServerManagerInternal(string vmsName)
        {
            ZenvoNor.Model.Manager result = null;
            if (string.IsNullOrEmpty(vmsName))
            {
                return result;
            }
            Logger.DebugLogging(DLevel.INFO, "VMServer manager : " + vmsName);
            foreach (ZenvoNor.Model.Manager manager in DataAccessBase<ZenvoNor.Model.Manager, ManagerCollection>.Enumerate())
            {
                if (ManagerUtility.IsVMServerManager(manager))
                {
                    System.Net.IPAddress ipAddress = null;
                    // The IP branch applies only when vmsName parses as an address, and then
                    // compares the text of the manager's address with vmsName exactly, so the same
                    // address written in a different textual form does not match.
                    if ((!string.IsNullOrEmpty(manager.HostName) && manager.HostName.ToUpper() == vmsName.ToUpper()) ||
                        (manager.IpAddress != null && System.Net.IPAddress.TryParse(vmsName, out ipAddress) && manager.IpAddress.ToString() == vmsName))
                    {
                        result = manager;
                        // Logs the chosen manager before leaving the loop; nothing is logged here
                        // when no manager matches.
                        Logger.ManagerLogging(result);
                        break;
                    }
                }
            }
            return result;
        }





        /// <summary>
        /// Move machine between manegers.
        /// </summary>
        /// <param name="serverGroupPath">Server group name</param>
        /// <param name="machineName">Machine name</param>
        /// <param name="vmsName">VMServer host name</param>
        /// <param name="isMove">Is storage migration performed, or not</param>
        /// <param name="autoPowerOn">Whether or not machine is automatically powered on, after migration</param>
        /// <returns>JobId</returns>
        [API(Outline = "MoveMachine")]
        public string MigrateVMByPath(string serverGroupPath, string machineName, string vmsName, bool isMove, bool autoPowerOn)
        {
            // Validation runs in a fixed order, each failure throwing ArgumentException naming the
            // offending parameter: group and machine lookup, the VM group check, the VM type bit,
            // a non-empty vmsName, then an existing VM server manager. Only after all pass is the
            // management log written and the move job started; the delegate's return value is cast
            // to string as the job id.
            return (string)TryInvokeOperators(new ModifyCommand(delegate()
            {
                Logger.DebugLogging(DLevel.INFO, "GroupName : " + serverGroupPath);
                Logger.DebugLogging(DLevel.INFO, "MachineName : " + machineName);
                Logger.DebugLogging(DLevel.INFO, "VMSName : " + vmsName);
                Logger.DebugLogging(DLevel.INFO, "isMove : " + isMove.ToString());
                Logger.DebugLogging(DLevel.INFO, "autoPowerOn : " + autoPowerOn.ToString());

                // The event is looked up by the managed id of the thread running the delegate, so
                // an entry for that thread must already be in activeEventList; it becomes the
                // single event passed to MoveMachine.
                UniversalConnectorEvent universalConnectorEvent = UniversalConnectorServer.activeEventList[Thread.CurrentThread.ManagedThreadId];
                EventBase[] eventModelList = new EventBase[] { universalConnectorEvent };

                // The machine is resolved inside the group found from the path, so a machine that
                // exists only in another group is not found here.
                ServerGroup serverGroup = CheckGroupByPath(serverGroupPath, machineName, "GroupName", "HostName");
                Machine machine = CheckMachineByPath(serverGroup, machineName);
                this.CheckVMGroup(serverGroup);

                //HostName VM Definition check.
                if (((int)machine.Type & (int)HostType.VM) != (int)HostType.VM)
                {
                    // Machine.Type is treated as flags: the check passes whenever the VM bit is
                    // set, even alongside other bits, and fails for a type without it.
                    throw new ArgumentException(Resource.ArgumentExceptionMessageHostNotVM, "HostName");
                }

                if (string.IsNullOrEmpty(vmsName))
                {
                    // Checked after the group and machine checks, so a bad group or host is
                    // reported before a missing VMSName; without this check
                    // GetVMServerManagerInternal would return null for an empty name and the
                    // not-found message would be given instead.
                    throw new ArgumentException(Resource.ArgumentExceptionMessage, "VMSName");
                }

                ZenvoNor.Model.Manager vmServerManager = GetVMServerManagerInternal(vmsName);
                if (vmServerManager == null)
                {
                    throw new ArgumentException(Resource.ArgumentExceptionMessageVMServerNotFound, "VMSName");
                }

                // log parameter
                string parameter = "";
                // The text built below is only logged; it fixes Migrate to True and Failover to
                // False and records isMove and autoPowerOn as passed.
                string managerName = GetManagerNameInternal(vmServerManager);
                parameter = string.Format(CultureInfo.CurrentCulture, "Machine is {0}, Manager is {1}, Migrate is True, Move is {2}, Failover is False, AutoPowerOn is {3}", machine.Name, managerName, isMove.ToString(), autoPowerOn.ToString());

                Logger.DebugLogging(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "ActionOrder.MoveMachine: {0}", parameter));
                // When the event has no history an empty message is used, so the entry still
                // carries the parameter text in parentheses.
                ManagementLog.InformationLog(universalConnectorEvent.ID, EventHistoryLevel.Unimportant, string.Format(CultureInfo.CurrentCulture, "{0} ({1})", universalConnectorEvent.EventHistory != null ? universalConnectorEvent.EventHistory.Message : "", parameter));

                // The trailing booleans are positional, with isMove and autoPowerOn placed among
                // fixed literals; reordering them changes which job option each value drives. The
                // one-element machine array and the target manager define the move, and the
                // returned job's JobId is the result.
                Job job = ActionOrder.MoveMachine(Guid.Empty, eventModelList, false, new Machine[] { machine }, vmServerManager, null
                                          , true, isMove, false, autoPowerOn, false, true, false, true);
                Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);
                return job.JobId;
            }));
        }

        /// <summary>
        /// Get group information with all resource group definitions.
        /// </summary>
        /// <returns>A collection of resource group</returns>
        public ReadOnlyCollection<GroupInfo> GetGroupList()
        {
            // Builds the whole group tree: one GroupInfo per top-level group from EnumerateTop,
            // each holding its nested subgroups from GetSubgroupList. Only Name and SubType are
            // filled at each level. With no top groups the result is an empty read-only
            // collection.
            return TryInvokeOperators(new ModifyCommand(delegate()
            {
                Collection<GroupInfo> groupInfoCollection = new Collection<GroupInfo>();

                foreach (ServerGroup topServerGroup in ZenvoNor.DataAccess.ServerGroup.EnumerateTop())
                {
                    Collection<GroupInfo> subgroupInfoCollection = this.GetSubgroupList(topServerGroup);
                    GroupInfo setGroup = new GroupInfo(subgroupInfoCollection);

                    setGroup.Name = topServerGroup.Name;
                    setGroup.SubType = topServerGroup.SubType;

                    groupInfoCollection.Add(setGroup);
                }

                return new ReadOnlyCollection<GroupInfo>(groupInfoCollection);
            })) as ReadOnlyCollection<GroupInfo>;
        }

        /// <summary>
        /// Recurses depth-first, so a group's children are complete before its GroupInfo is built;
        /// for top A containing B containing C, A's collection holds B, whose collection holds C,
        /// whose collection is empty. Recursion depth equals tree depth.
        /// </summary>
        private Collection<GroupInfo> GetSubgroupList(ServerGroup group)
        {
            Collection<GroupInfo> groupInfoCollection = new Collection<GroupInfo>();

            foreach (ServerGroup subgroup in ZenvoNor.DataAccess.ServerGroup.Enumerate(group))
            {
                Collection<GroupInfo> subgroupInfoCollection = this.GetSubgroupList(subgroup);
                GroupInfo setGroup = new GroupInfo(subgroupInfoCollection);

                setGroup.Name = subgroup.Name;
                setGroup.SubType = subgroup.SubType;

                groupInfoCollection.Add(setGroup);
            }

            return groupInfoCollection;
        }

        /// <summary>
        /// Get running status of machine that the group has, and get the model of a list of machine that doesn't exist in running status.
        /// </summary>
        /// <param name="groupPath">Group path</param>
        /// <returns>A collection of MachineList</returns>
        public MachineCollection GetMachineList(string groupPath)
        {
            // Returns the group's running machines, named by their server definition host names,
            // followed by its pool machines marked as stopped.
            return TryInvokeOperators(new ModifyCommand(delegate()
            {
                Logger.DebugLogging(DLevel.DISPLAY_RUNNING_STATE_OUTPUT_FOR_DEBUG, "groupPath : " + groupPath);

                MachineCollection machineCollection = new MachineCollection();

                ServerGroup serverGroup;
                // Only an ArgumentException from the path lookup becomes the group-not-found error
                // tagged GroupName; other exceptions pass through unchanged.
                try
                {
                    serverGroup = ZenvoNor.DataAccess.ServerGroup.GetGroupFromFullPath(groupPath);
                    Logger.DebugLogging(DLevel.INFO, "ServerGroup : " + serverGroup.Name);
                    Logger.DebugLogging(DLevel.INFO, "ServerGroup Type : " + serverGroup.Type.ToString());
                }
                catch (ArgumentException)
                {
                    throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound, "GroupName");
                }

                // A running machine without a server definition is left out. For the rest, Name is
                // overwritten on the returned object with the definition's HostName, and Contains
                // keeps one entry per equal machine.
                foreach (Machine runningMachine in GetRunningMachineList(serverGroup))
                {
                    ServerDefinition serverDefinition = ZenvoNor.DataAccess.ServerDefinition.Read(runningMachine);
                    if (serverDefinition != null)
                    {
                        runningMachine.Name = serverDefinition.HostName;
                        Logger.DebugLogging(DLevel.DISPLAY_RUNNING_STATE_OUTPUT_FOR_DEBUG, "Running machine : " + runningMachine.Name);
                        Logger.DebugLogging(DLevel.DISPLAY_RUNNING_STATE_OUTPUT_FOR_DEBUG, "Running Status : " + runningMachine.RunningStatus);

                        if (!machineCollection.Contains(runningMachine))
                        {
                            machineCollection.Add(runningMachine);
                        }
                    }
                }

                // Pool machines come after running ones and always get RunningStatus.Stop,
                // whatever status they were read with; one already in the collection is not added
                // again.
                foreach (Machine machine in GetPoolMachineList(serverGroup))
                {
                    Logger.DebugLogging(DLevel.DISPLAY_RUNNING_STATE_OUTPUT_FOR_DEBUG, "Pool machine    : " + machine.Name);
                    Logger.DebugLogging(DLevel.DISPLAY_RUNNING_STATE_OUTPUT_FOR_DEBUG, "Running Status : " + machine.RunningStatus);

                    machine.RunningStatus = RunningStatus.Stop;
                    if (!machineCollection.Contains(machine))
                    {
                        machineCollection.Add(machine);
                    }
                }

                Logger.MachineCollectionLogging(machineCollection);

                return machineCollection;
            })) as MachineCollection;
        }




        /// <summary>
        /// Collects scenario names of a group and all its descendants into the caller's list. For
        /// each ScenarioPoint value, in the order Enum.GetValues returns, it adds the names of the
        /// group's scenarios at that point, then hands the same value array down so it is read only
        /// once. Names are appended without removing duplicates, so a scenario enumerated at two
        /// points or in two groups appears twice.
        /// </summary>
        private static void GetSoftwareListFromGroup(ServerGroup group, List<string> list)
        {
            Type type = typeof(ScenarioPoint);
            Array array = Enum.GetValues(type);

            foreach (ScenarioPoint scenarioPoint in array)
            {
                foreach (Model.Scenario scenario in ZenvoNor.DataAccess.Scenario.Enumerate(group, scenarioPoint))
                {
                    list.Add(scenario.Name);
                }
            }

            GetSoftwareListFromSubgroup(group, list, array);
        }

        /// <summary>
        /// Visits subgroups depth-first: a subgroup's own names for every point are added before
        /// recursing into its children, so a parent's names always precede its descendants'.
        /// </summary>
        private static void GetSoftwareListFromSubgroup(ServerGroup group, List<string> list, Array scenarioPointArray)
        {
            foreach (ServerGroup subgroup in ZenvoNor.DataAccess.ServerGroup.Enumerate(group))
            {
                foreach (ScenarioPoint scenarioPoint in scenarioPointArray)
                {
                    foreach (Model.Scenario scenario in ZenvoNor.DataAccess.Scenario.Enumerate(subgroup, scenarioPoint))
                    {
                        list.Add(scenario.Name);
                    }
                }

                GetSoftwareListFromSubgroup(subgroup, list, scenarioPointArray);
            }
        }

        /// <summary>
        /// Gets a list of scenario name that the group has
        /// </summary>
        /// <param name="groupPath">Group path</param>
        /// <returns>A list of scenario name list</returns>
        public ReadOnlyCollection<string> GetSoftwareList(string groupPath)
        {
            // Resolves the group from its full path, mapping an ArgumentException to
            // group-not-found, then returns the flattened scenario names of the group and its
            // whole subtree as a read-only list.
            return TryInvokeOperators(new ModifyCommand(delegate()
            {
                List<string> list = new List<string>();

                ServerGroup serverGroup;
                try
                {
                    serverGroup = ZenvoNor.DataAccess.ServerGroup.GetGroupFromFullPath(groupPath);
                    Logger.DebugLogging(DLevel.INFO, "ServerGroup : " + serverGroup.Name);
                    Logger.DebugLogging(DLevel.INFO, "ServerGroup Type : " + serverGroup.Type.ToString());
                }
                catch (ArgumentException)
                {
                    throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound, "GroupName");
                }

                GetSoftwareListFromGroup(serverGroup, list);
                return new ReadOnlyCollection<string>(list);
            })) as ReadOnlyCollection<string>;
        }

        /// <summary>
        /// Returns the name of the first policy the DAO enumerates for the group, or an empty
        /// string when it has none. The early return inside the loop still disposes the transaction
        /// through the using block.
        /// </summary>
        private static string GetPolicyNameInternal(ServerGroup group)
        {
            using (Transaction transaction = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                Policy policyDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Policy>();
                foreach (ZenvoNor.Model.Policy policyModel in policyDao.Enumerate(group))
                {
                    return policyModel.Name;
                }
            }
            return "";
        }

        /// <summary>
        /// Returns every policy name enumerated for the group, in DAO order, inside its own
        /// transaction; the list is empty when the group has none.
        /// </summary>
        private static List<string> GetPolicyNameList(ServerGroup group)
        {
            List<string> result = new List<string>();
            using (Transaction transaction = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                Policy policyDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Policy>();
                foreach (ZenvoNor.Model.Policy policyModel in policyDao.Enumerate(group))
                {
                    result.Add(policyModel.Name);
                }
            }
            return result;
        }
        /// <summary>
        /// Get the group information.
        /// </summary>
        /// <param name="groupPath">Group Path</param>
        /// <returns>A collection of policy name list</returns>
        public ReadOnlyCollection<GroupInfo> GetPolicyList(string groupPath)
        {
            // The shape of the result depends on the group's Type. For a ServerGroup the entries
            // are its direct subgroups, each with its own subtree, and the group itself is not
            // included; for any other type there is a single entry for the group. Example: a
            // ServerGroup S with children X and Y yields entries X and Y, while asking for X
            // yields one entry X.
            return TryInvokeOperators(new ModifyCommand(delegate()
            {
                Collection<GroupInfo> groupInfoCollection = new Collection<GroupInfo>();

                // An empty machine name is passed since only the group is needed here.
                ServerGroup serverGroup = CheckGroupByPath(groupPath, "", "GroupName", "HostName");
                if (serverGroup.Type == ServerGroupType.ServerGroup)
                {
                    foreach (ServerGroup subgroup in ZenvoNor.DataAccess.ServerGroup.Enumerate(serverGroup))
                    {
                        Collection<GroupInfo> subgroupInfoCollection = GetPolicySubgroupList(subgroup);

                        GroupInfo setGroup = new GroupInfo(subgroupInfoCollection);
                        setGroup.Name = subgroup.Name;
                        // PolicyName holds only the first policy name, PolicyNameList all of them;
                        // each helper call opens its own transaction.
                        setGroup.PolicyName = GetPolicyNameInternal(subgroup);
                        setGroup.PolicyNameList = GetPolicyNameList(subgroup);
                        setGroup.SubType = subgroup.SubType;

                        groupInfoCollection.Add(setGroup);
                    }
                }
                else
                {
                    Collection<GroupInfo> subgroupInfoCollection = GetPolicySubgroupList(serverGroup);

                    GroupInfo setGroup = new GroupInfo(subgroupInfoCollection);
                    setGroup.Name = serverGroup.Name;
                    setGroup.PolicyName = GetPolicyNameInternal(serverGroup);
                    setGroup.PolicyNameList = GetPolicyNameList(serverGroup);
                    setGroup.SubType = serverGroup.SubType;

                    groupInfoCollection.Add(setGroup);
                }

                return new ReadOnlyCollection<GroupInfo>(groupInfoCollection);
            })) as ReadOnlyCollection<GroupInfo>;
        }

        /// <summary>
        /// Same depth-first walk as GetSubgroupList but also fills PolicyName and PolicyNameList
        /// per subgroup, costing two transactions for each group visited.
        /// </summary>
        private static Collection<GroupInfo> GetPolicySubgroupList(ServerGroup group)
        {
            Collection<GroupInfo> groupInfoCollection = new Collection<GroupInfo>();

            foreach (ServerGroup subgroup in ZenvoNor.DataAccess.ServerGroup.Enumerate(group))
            {
                Collection<GroupInfo> subgroupInfoCollection = GetPolicySubgroupList(subgroup);

                GroupInfo setGroup = new GroupInfo(subgroupInfoCollection);
                setGroup.Name = subgroup.Name;
                setGroup.PolicyName = GetPolicyNameInternal(subgroup);
                setGroup.PolicyNameList = GetPolicyNameList(subgroup);
                setGroup.SubType = subgroup.SubType;

                groupInfoCollection.Add(setGroup);
            }

            return groupInfoCollection;
        }

        /// <summary>
        /// When the group designated by the group name is Server Group, and the policy name is empty, this checks whether the group is Server Group Or not.<br/>
        /// When the group designated by the group name is Server Group, in the case that the policy name is designated, and either group or policy doesn't exist, this causes an exception.
        /// </summary>
        /// <param name="groupName">Group name</param>
        /// <param name="policyName">Policy name</param>
        /// <returns>Set the server group which preceded the check.</returns>
        public ServerGroup SearchPolicy(string groupName, string policyName)
        {
            // Checks a group and an optional policy name and returns the group. Unlike the listing
            // methods, the bare catch turns any lookup failure, not just ArgumentException, into
            // group-not-found. Groups of Type ServerGroup are rejected, a null or empty policyName
            // returns at once, and otherwise a policy of that name must exist; GetPolicy is called
            // by name only, so the policy need not belong to this group.
            return TryInvokeOperators(new ModifyCommand(delegate()
            {
                Logger.DebugLogging(DLevel.INFO, "Group Name : " + groupName);
                Logger.DebugLogging(DLevel.INFO, "Policy Name : " + policyName);

                ServerGroup serverGroup;
                try
                {
                    serverGroup = ZenvoNor.DataAccess.ServerGroup.GetGroupFromFullPath(groupName);
                }
                catch
                {
                    throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound, "GroupName");
                }

                if (serverGroup.Type == ServerGroupType.ServerGroup)
                {
                    throw new ArgumentException(Resource.ArgumentExceptionMessageNotExecuteGroup, "GroupName");
                }
                if (string.IsNullOrEmpty(policyName))
                {
                    return serverGroup;
                }

                if (ZenvoNor.DataAccess.Policy.GetPolicy(policyName) == null)
                {
                    throw new ArgumentException(Resource.ArgumentExceptionMessagePolicyNotFound, "PolicyName");
                }

                return serverGroup;
            })) as ServerGroup;
        }




        /// <summary>
        /// Change specified user's password. Only administrator can change password.<br/>
        /// This causes an exception, when the type of login is not local authentication, or when the designated user name and old password don't correspond to any user.
        /// </summary>
        /// <param name="userName">User name</param>
        /// <param name="oldPass">Old password</param>
        /// <param name="newPass">New password</param>
        public void ChangeUserPassword(string userName, string oldPass, string newPass)
        {
            // Runs under TryInvokeUsers; the delegate returns true only to satisfy ModifyCommand,
            // as the method itself returns nothing. The lock on the class type makes concurrent
            // password changes in this process run one at a time, covering the read, the checks
            // and the update.
            TryInvokeUsers(new ModifyCommand(delegate()
            {
                lock (typeof(UniversalConnectorServer))
                {
                    UserAccount login = UserManagement.GetLogOnUser();

                    // for TALTANOR ==>
                    bool isTaltanor = false;
                    string taltanor_param_for_throw = string.Empty;
                    // When the caller is this system user, the validation errors below are
                    // rethrown with a parameter name; taltanor_param_for_throw records which name
                    // before each throw.
                    if (UserManagement.IsTaltanorSystemUser())
                    {
                        isTaltanor = true;
                    }
                    // <== for TALTANOR

                    // get user from DB or cache
                    UserAccount user = null;
                    try
                    {
                        // A missing logged-on user fails before any account is read.
                        if (login == null)
                        {
                            if (isTaltanor) { taltanor_param_for_throw = "UserName"; }
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageAccountNotFound));
                        }

                        // All accounts are read and the first whose Name equals userName exactly,
                        // case-sensitively, is used.
                        UserAccountCollection users = DataAccessBase<UserAccount, UserAccountCollection>.Enumerate();

                        user = System.Linq.Enumerable.FirstOrDefault(users, u => u.Name == userName);
                        if (user == null)
                        {
                            if (isTaltanor) { taltanor_param_for_throw = "UserName"; }

                            // for TALTANOR ==>
                            if (users != null && users.Count <= 0 && userName == "admin")
                            {
                                // An empty account list together with the name "admin" yields a
                                // dedicated message instead of user-not-found.
                                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotChangeForInitUser));
                            }
                            else {
                                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageUserNotFound));
                            }
                            // <== for TALTANOR
                        }

                        Logger.DebugLogging(DLevel.DISPLAY_RUNNING_STATE_OUTPUT_FOR_DEBUG, string.Format("Name=[{0}], CertificationType=[{1}]", user.Name, user.CertificationType));
                        // Accounts authenticated through ActiveDirectory or LDAP cannot be changed
                        // here; only other certification types reach the checks below.
                        if (user.CertificationType == CertificationType.ActiveDirectory ||
                            user.CertificationType == CertificationType.LDAP)
                        {
                            if (isTaltanor) { taltanor_param_for_throw = "UserName"; }
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionChangeLDAPPassword));
                        }

                        // Administrators may change any account; any other login may change only
                        // its own, matched by Identifier.
                        if (login.Authority != UserAccountType.Administrators &&
                            login.Identifier != user.Identifier)
                        {
                            if (isTaltanor) { taltanor_param_for_throw = "UserName"; }
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageNoPermission));
                        }

                        // Each password must be 1 to 128 characters, each in the range '!' to '~',
                        // that is printable ASCII without space. "abc" passes; "", "a b", a
                        // non-ASCII letter or 129 characters fail, all with the too-long message.
                        Regex regex = new Regex("^[!-~]{1,128}$");

                        // Match on a null password throws ArgumentNullException before a parameter
                        // name is recorded, so that exception leaves the catch unchanged.
                        if (!regex.Match(oldPass).Success)
                        {
                            if (isTaltanor) { taltanor_param_for_throw = "OldPassword"; }
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, "old Password"));
                        }

                        if (!regex.Match(newPass).Success)
                        {
                            if (isTaltanor) { taltanor_param_for_throw = "NewPassword"; }
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, "new Password"));
                        }

                        // The old password is compared only after both format checks, against the
                        // stored value passed through Encoding.Decode, so a mismatch is reported
                        // only for well-formed input.
                        if (Encoding.Decode(user.Password) != oldPass)
                        {
                            if (isTaltanor) { taltanor_param_for_throw = "OldPassword"; }
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageUnmatchedPassword));
                        }
                    }
                    catch (Exception exNoUseUnreachable)
                    {
                        // Rewrapping keeps the original message and adds the recorded parameter
                        // name, only for this system user and only when a name was set; all other
                        // exceptions are rethrown as they are.
                        if (isTaltanor && !string.IsNullOrEmpty(taltanor_param_for_throw))
                        {
                            throw new ArgumentException(exNoUseUnreachable.Message, taltanor_param_for_throw);
                        }
                        throw exNoUseUnreachable;
                    }

                    // update user password
                    user.Password = Encoding.Encode(newPass);
                    // The encoded new value is set on the in-memory account before the update,
                    // which runs while ReserveResource holds the account; any failure there is
                    // reported as ExecuteException with a fixed message, without the original
                    // exception.
                    try
                    {
                        using (new ReserveResource(user))
                        {
                            DataAccessBase<UserAccount, UserAccountCollection>.Update(user);
                        }
                    }
                    catch
                    {
                        throw new ExecuteException(Resource.ExecuteExceptionChangePassword);
                    }

                    // response
                    UniversalConnectorEvent universalConnectorEvent = new UniversalConnectorEvent();
                    // The event and management log entry are created only after a successful
                    // update, recording the login's name and IP address, the target information
                    // when history exists, and the changed user's name.
                    universalConnectorEvent.SetEventInfo();
                    universalConnectorEvent.CreateEventHistory(login.Name, Utility.GetJobHistoryOutline(Utility.GetMethodName(3)), login.LoginIPAddress);

                    ManagementLog.InformationLog(universalConnectorEvent.ID, EventHistoryLevel.MuchImport, string.Format(CultureInfo.CurrentCulture, Resource.ChangeUserPassword, universalConnectorEvent.EventHistory != null ? universalConnectorEvent.EventHistory.TargetInformation : "", user.Name));
                }

                return true;
            }));
        }

        /// <summary>
        /// Blocks power actions on a machine that is running and not in maintenance, for callers
        /// who are not API users. Stopped machines and running ones with MaintenanceStatus.On pass,
        /// and API users skip the check entirely.
        /// </summary>
        private void mentenanceModeCheck(Machine machine)
        {
            if (!UserManagement.IsApiUser())
            {
                if (machine.RunningStatus == RunningStatus.Running && machine.MaintenanceStatus != MaintenanceStatus.On)
                {
                    throw new ArgumentException(Resource.ExecuteExceptionRunningNotExecute);
                }
            }
        }


        /// <summary>
        /// Start machine.
        /// </summary>
        /// <param name="machineIds">Machine id array</param>
        /// <returns>JobId</returns>
        [API(Outline = "PowerOnMachine")]
        public string PowerOnMachine(Guid[] machineIds)
        {
            // The action name comes from reflection on this method, so renaming the method changes
            // the action requested. The argument array holds one null, and the initializer sets
            // SeveralActionKeysToOneAction and marks index 0 in SetTargetForSkipParameterCheck;
            // the same settings recur in the power methods below.
            MachineJobControl jobControl = new MachineJobControl(machineIds, UserAccountType.User, MethodBase.GetCurrentMethod().Name, new object[] { null })
            {
                SeveralActionKeysToOneAction = true,
                SetTargetForSkipParameterCheck = new[] { 0 }
            };

            // Runs for each machine model with the job's transaction: the maintenance check first,
            // then CheckExistLogicalMachine; an exception from either stops the request, so no job
            // id is returned.
            jobControl.EachModelOriginalProcess = delegate(Transaction session, ModelBase m)
            {
                // item4. when integration, maintenance mode is set in chassis, you can start the system, alert at integration console
                this.mentenanceModeCheck((Machine)(object)m);
                // The model is cast directly for the maintenance check but with `as` here.
                MachineUtility.CheckExistLogicalMachine(session, m as Machine);   
            };

            return jobControl.Invoke();
            
        }

        /// <summary>
        /// Stop machine.
        /// </summary>
        /// <param name="machineIds">Machine id array</param>
        /// <returns>JobId</returns>
        [API(Outline = "PowerOffMachine")]
        public string PowerOffMachine(Guid[] machineIds)
        {
            // Same setup as PowerOnMachine, with this method's name as the action.
            MachineJobControl jobControl = new MachineJobControl(machineIds, UserAccountType.User, MethodBase.GetCurrentMethod().Name, new object[] { null })
            {
                SeveralActionKeysToOneAction = true,
                SetTargetForSkipParameterCheck = new[] { 0 }
            };

            jobControl.EachModelOriginalProcess = delegate(Transaction session, ModelBase m)
            {
                // item4. when integration, maintenance mode is set in chassis, you can not power off the system alert at integration console
                this.mentenanceModeCheck((Machine)(object)m);
                MachineUtility.CheckExistLogicalMachine(session, m as Machine);                
            };

            return jobControl.Invoke();
        }

        /// <summary>
        /// Force reboot machine based on stub, not ospm.
        /// </summary>
        /// <param name="machineIds">Machine id array</param>
        /// <returns>JobId</returns>
        [API(Outline = "ResetMachine")]
        public string ResetMachine(Guid[] machineIds)
        {
            MachineJobControl jobControl = new MachineJobControl(machineIds, UserAccountType.User, MethodBase.GetCurrentMethod().Name, new object[] { null })
            {
                SeveralActionKeysToOneAction = true,
                SetTargetForSkipParameterCheck = new[] { 0 }
            };

            jobControl.EachModelOriginalProcess = delegate(Transaction session, ModelBase m)
            {
                // item4. when integration, maintenance mode is set in chassis, you can not reset the system, alert at integration console
                this.mentenanceModeCheck((Machine)(object)m);
                MachineUtility.CheckExistLogicalMachine(session, m as Machine);              
            };

            // The role check receives a copy of the id array as a list and runs before Invoke,
            // after the per-machine delegate is attached.
            jobControl.SetAndCheckProcessForRole(new List<Guid>(machineIds));

            return jobControl.Invoke();
        }

        /// <summary>
        /// With register operable in ActiveDirectory, execute MachineReset as emergency measures.
        /// </summary>
        /// <param name="machineIds">Machine id array</param>
        /// <returns>JobId</returns>
        [API(Outline = "ResetMachine")]
        public string ForceResetMachine(Guid[] machineIds)
        {
            // Uses the literal "ResetMachine" as the action name rather than this method's own
            // name, so the same reset action runs. No per-machine delegate is attached, so neither
            // the maintenance check nor the logical machine check applies; the role check is given
            // the extra key "resetmachine".
            MachineJobControl jobControl = new MachineJobControl(machineIds, UserAccountType.User, "ResetMachine", new object[] { null })
            {
                SeveralActionKeysToOneAction = true,
                SetTargetForSkipParameterCheck = new[] { 0 }
            };

            jobControl.SetAndCheckProcessForRole(new List<Guid>(machineIds), "resetmachine");

            return jobControl.Invoke();
        }

        /// <summary>
        /// Force shutdown the server based on OSPM, not stub
        /// </summary>
        /// <param name="machineIdentifierList">Machine id array</param>
        /// <returns>JobId</returns>
        [API(Outline = "PowerCycleMachine")]
        public string PowerCycleMachine(Guid[] machineIdentifierList)
        {
            // Same pattern as the other power methods; the action name is "PowerCycleMachine".
            MachineJobControl jobControl = new MachineJobControl(machineIdentifierList, UserAccountType.User, MethodBase.GetCurrentMethod().Name, new object[] { null })
            {
                SeveralActionKeysToOneAction = true,
                SetTargetForSkipParameterCheck = new[] { 0 }
            };

            jobControl.EachModelOriginalProcess = delegate(Transaction session, ModelBase m)
            {
                // item4. when integration, maintenance mode is set in chassis, you can not power cycle the system, alert at integration console
                this.mentenanceModeCheck((Machine)(object)m);
                MachineUtility.CheckExistLogicalMachine(session, m as Machine);              
            };

            return jobControl.Invoke();
        }

        /// <summary>
        /// Non-maskable interrupt the server.
        /// </summary>
        /// <param name="machineIdentifierList">Machine id array</param>
        /// <returns>JobId</returns>
        [API(Outline = "DumpMachine")]
        public string DumpMachine(Guid[] machineIdentifierList)
        {
            // Same per-machine checks as the other power methods, with "DumpMachine" as the action
            // name.
            MachineJobControl jobControl = new MachineJobControl(machineIdentifierList, UserAccountType.User, MethodBase.GetCurrentMethod().Name, new object[] { null })
            {
                SeveralActionKeysToOneAction = true,
                SetTargetForSkipParameterCheck = new[] { 0 }
            };

            jobControl.EachModelOriginalProcess = delegate(Transaction session, ModelBase m)
            {
                this.mentenanceModeCheck((Machine)(object)m);
                MachineUtility.CheckExistLogicalMachine(session, m as Machine);
            };

            return jobControl.Invoke();
        }

        /// <summary>
        /// ACPI shutdowns the server based on OSPM, not stub.
        /// </summary>
        /// <param name="machineIdentifierList">Machine id array</param>
        /// <returns>JobId</returns>
        [API(Outline = "AcpiShutdownMachine")]
        public string AcpiShutdownMachine(Guid[] machineIdentifierList)
        {
            // The action name is "AcpiShutdownMachine"; the same maintenance and logical machine
            // checks run per machine.
            MachineJobControl jobControl = new MachineJobControl(machineIdentifierList, UserAccountType.User, MethodBase.GetCurrentMethod().Name, new object[] { null })
            {
                SeveralActionKeysToOneAction = true,
                SetTargetForSkipParameterCheck = new[] { 0 }
            };

            jobControl.EachModelOriginalProcess = delegate(Transaction session, ModelBase m)
            {
                // item4. when integration, maintenance mode is set in chassis, you can not acpi shutdown the system, alert at integration console
                this.mentenanceModeCheck((Machine)(object)m);
                MachineUtility.CheckExistLogicalMachine(session, m as Machine);             
            };

            return jobControl.Invoke();
        }

        /// <summary>
        /// LED of machine turn on.
        /// LED of machine existing in the designated group turn oN.
        /// </summary>
        /// <param name="machineIdentifierList">Machine id array</param>
        /// <returns>JobId</returns>
        [API(Outline = "LedTurnOnMachine")]
        public string LedTurnOnMachine(Guid[] machineIdentifierList)
        {
            // Uses the constructor overload taking null arguments and false instead of a one-null
            // argument array. Only the logical machine check runs per machine, with no maintenance
            // check, so LEDs can be turned on for running machines outside maintenance.
            MachineJobControl jobControl = new MachineJobControl(machineIdentifierList, UserAccountType.User, MethodBase.GetCurrentMethod().Name, null, false)
            {
                SeveralActionKeysToOneAction = true,
                SetTargetForSkipParameterCheck = new[] { 0 }
            };

            jobControl.EachModelOriginalProcess = delegate(Transaction session, ModelBase m)
            {
                MachineUtility.CheckExistLogicalMachine(session, m as Machine);
            };

            return jobControl.Invoke();
        }
    }
}

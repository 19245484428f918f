using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using System.Net;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Server detailed search class.
    /// </summary>
    internal class EnumerateHostDetail : OperationContract<Dictionary<ServerDefinition, MachineDetail>>
    {
        /// <summary>
        /// Get whether to monitor IP address.
        /// </summary>
        private Boolean isMonitoringIp;
        /// <summary>
        /// Initializes a new instance of the EnumerateHostDetail class. 
        /// Constructs EnumerateHostDetail.
        /// </summary>
        /// <param name="groupIdList">Identifier List.</param>
        /// <param name="isMonitoringIp">Whether to monitor the IP address.</param>
        public EnumerateHostDetail(List<Guid> groupIdList, Boolean isMonitoringIp)
        {
            // This list replaces the field's default empty list; it is passed to Enumerate as
            // given.
            this.groupIdList = groupIdList;
            this.isMonitoringIp = isMonitoringIp;

            // The frame depth of 2 names this instance after the public API method two frames up,
            // and Name reports that value.
            apiName = Utility.GetMethodName(2);
        }

        /// <summary>
        /// API authority level.
        /// </summary>
        protected override UserAccountType Authority
        {
            // Read-only query, so Monitor authority is enough.
            get { return UserAccountType.Monitor; }
        }

        /// <summary>
        /// Name.
        /// </summary>
        protected override String Name
        {
            get { return apiName; }
        }
 

        #region ProcessingParameter

        private List<Guid> groupIdList = new List<Guid>();

        private String apiName = "";

        #endregion

        /// <summary>
        /// Acquisition of the host detail information processing.
        /// </summary>
        /// <returns>Server detailed information list.</returns>
        protected override Dictionary<ServerDefinition, MachineDetail> InvokeImpl()
        {
            //Return value
            Dictionary<ServerDefinition, MachineDetail> resultList = new Dictionary<ServerDefinition, MachineDetail>();

            using (Transaction cmdbTrans = Cmdb.Default.GetTransaction())
            {

                //server group dao
                ZenvoNor.ConfigurationManagement.Dao.ServerGroup serverGroupdao = cmdbTrans.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();

                //server definition dao
                ZenvoNor.ConfigurationManagement.Dao.ServerDefinition serverDefinitiondao = cmdbTrans.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();

                //machine dao
                ZenvoNor.ConfigurationManagement.Dao.Machine machinedao = cmdbTrans.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();

                //batch collector dao
                ConfigurationManagement.Dao.BatchCollector batchcollectordao = cmdbTrans.GetDao<ConfigurationManagement.Dao.BatchCollector>();

                // Each group is stored once; serverGroupIdList tracks which ids have already been
                // added.
                List<ServerGroup> serverGroupList = new List<ServerGroup>();
                List<ServerDefinition> serverDefinitionList = new List<ServerDefinition>();


                // Tree form the list of group identifiers.
                List<ServerGroup> srcGroupList = new List<ServerGroup>();
                // Subgroups are flattened recursively, so only definition-type and other leaf
                // groups reach the loop below.
                GenerateSubGroup(srcGroupList,
                    serverGroupdao.Enumerate(groupIdList), serverGroupdao);

                // A List.Contains check costs O(n) per lookup, so deduplication becomes quadratic
                // when there are many groups.
                List<Guid> serverGroupIdList = new List<Guid>();
                Dictionary<Guid, ServerGroup> serverDefGroupMap = new Dictionary<Guid, ServerGroup>();

                // Both lists keep the first occurrence only: overlapping inputs, such as a parent
                // together with its own child, add each group and definition once.
                foreach (ServerGroup serverGroup in srcGroupList)
                {
                    // For a definition group, its child groups and its own server definitions are
                    // collected directly.
                    // (this version's general group owns its hosts, as another version's definition group)
                    if (serverGroup.Type == ServerGroupType.Definition || serverGroup.Type == ServerGroupType.General)
                    {

                        foreach (ServerGroup groupVal in serverGroupdao.Enumerate(serverGroup))
                        {
                            //The overlap of group identifiers is organized.
                            if (!serverGroupIdList.Contains(groupVal.Identifier))
                            {
                                serverGroupList.Add(groupVal);
                                serverGroupIdList.Add(groupVal.Identifier);
                            }
                        }

                        foreach (ServerDefinition serverDef in serverDefinitiondao.Enumerate(serverGroup))
                        {
                            //The overlap of server definition identifiers is organized.
                            if (!serverDefGroupMap.ContainsKey(serverDef.Identifier))
                            {
                                serverDefinitionList.Add(serverDef);
                                serverDefGroupMap.Add(serverDef.Identifier, serverGroup);
                            }
                        }

                        // A definition group needs no parent lookup, so processing skips to the
                        // next group.
                        continue;
                    }


                    //The overlap of group identifiers is organized.
                    if (!serverGroupIdList.Contains(serverGroup.Identifier))
                    {
                        // For a non-definition group, the definitions come from its parent and are
                        // filtered by running group below.
                        serverGroupList.Add(serverGroup);
                        serverGroupIdList.Add(serverGroup.Identifier);
                    }

                    // Acquire a parent group.
                    ServerGroup parentGroup =
                        serverGroupdao.Read(serverGroup.ParentGroupId);

                    // A running group without a parent aborts the whole call instead of skipping
                    // that group.
                    if (parentGroup == null)
                    {
                        throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageGroupNotFound));
                    }

                    foreach (ServerDefinition serverDef in serverDefinitiondao.Enumerate(parentGroup))
                    {
                        // A group of running machine is also different in my group.
                        if (serverDef.RunningGroupId != serverGroup.Identifier)
                        {
                            // Only definitions currently running in this group are kept, so
                            // sibling groups under the same parent do not share entries.
                            continue;
                        }

                        //The overlap of server definition identifiers is organized.
                        if (!serverDefGroupMap.ContainsKey(serverDef.Identifier))
                        {
                            serverDefinitionList.Add(serverDef);
                            serverDefGroupMap.Add(serverDef.Identifier, parentGroup);
                        }
                    }
                }

                // Here it is not necessary to acquire Machine details of the servers that are not running.
                // Since this time uses the Group only,
                // acquiring the Machine to tell the attitude of running of the server, - Storing in MachineDetail.

                //Identification of the CMDB machine table is acquired.
                MachineCollection machines = new MachineCollection();

                //Acquisition of machine data of servergroup group hierarchy belonging
                foreach (ServerGroup groupBase in serverGroupList)
                {
                    // Only running machines are collected, so a definition with no running machine
                    // gets an empty placeholder detail below.
                    foreach (Machine loopMachine in machinedao.EnumerateRunning(groupBase))
                    {
                        machines.Add(loopMachine);
                    }
                }

                //Knowledge about the machine can be collected.
                IEnumerable<MachineDetail> machineDetailList =
                    MachineUtility.CollectMachineDetail(cmdbTrans, machines);

                //Retains the IP address as the dictionary that corresponds to server definition identifier.
                //The IP address here is used as a backup IP address in the development environment in the VM.
                Dictionary<Guid, IPAddress> monitoredIPAddressMap =
                    isMonitoringIp ? batchcollectordao.GetDefinitionWithMonitoringIpAddress() : batchcollectordao.GetDefinitionWithPrimaryIpAddress();

                //This dictionary is reserved to correspond server definition identifier and the MachineDetail.
                Dictionary<Guid, MachineDetail> serverMachineDetailMap = new Dictionary<Guid, MachineDetail>();

                //The resource of the Machine is indicated in VM.
                //Retained in the dictionary of the Machine identifier to correspond MachineDetail.
                foreach (MachineDetail machineInfo in machineDetailList)
                {
                    // The details are keyed by PreviousDefinitionId, and only the first detail for
                    // each definition is kept.
                    if (machineInfo.Machine != null && !serverMachineDetailMap.ContainsKey(machineInfo.Machine.PreviousDefinitionId))
                    {
                        serverMachineDetailMap.Add(machineInfo.Machine.PreviousDefinitionId, machineInfo);
                    }
                }
                //The resource shows OSType in the server definition.
                Dictionary<Guid, OperatingSystemType> serverDefOStypeMap = serverDefinitiondao.EnumerateOperatingSystemType();

                // Server is populated in the results.
                //Get serverdefinition and correct the password of cleartext.
                Boolean isPasswordChanged = UserManagement.ReplacePassword("password") != "password";
                foreach (ServerDefinition servers in serverDefinitionList)
                {
                    // When the password replacement is active, any non-empty password is masked as
                    // "*****" and an empty one becomes null; otherwise the stored value is
                    // returned unchanged.
                    servers.Password = isPasswordChanged ? String.IsNullOrEmpty(servers.Password) ? null : "*****" : servers.Password;
                    // ServerDefinition is acquired.
                    OperatingSystemType ostype;
                    // A definition missing from the OS map keeps the operating system it already
                    // has.
                    if (serverDefOStypeMap.TryGetValue(servers.Identifier, out ostype))
                    {
                        servers.OperatingSystem = ostype;
                    }

                    //Obtains the element of MachineDetail.
                    MachineDetail details;
                    if (!serverMachineDetailMap.TryGetValue(servers.Identifier, out details))
                    {
                        // The placeholder carries an empty Machine and only the host name, so
                        // callers can treat every definition the same way.
                        details = new MachineDetail();
                        details.Machine = new Machine();
                        details.HostName = servers.HostName;
                    }

                    // Any IP address the collected detail had is cleared; only the batch collector
                    // map decides the address returned.
                    details.IpAddress = null;

                    //IP address during operation of the VM is not reflected in the monitoredIPAddressdictionary.
                    IPAddress ip = null;
                    if (monitoredIPAddressMap.TryGetValue(servers.Identifier, out ip))
                    {
                        details.IpAddress = ip;
                    }

                    // Keys are ServerDefinition objects, and each definition appears only once
                    // because of the serverDefGroupMap check.
                    resultList.Add(servers, details);
                }
            }
            return resultList;
        }

        /// <summary>
        /// The correct implementation of ServerGroup and Definition (PM/LPAR/Blade).
        /// </summary>
        /// <param name="generalGroupList">Reporting list.</param>
        /// <param name="targetGroupList">Search of objects list.</param>
        /// <param name="groupDao">Dao ServerGroup.</param>
        private void GenerateSubGroup(List<ServerGroup> generalGroupList, IEnumerable<ServerGroup> targetGroupList, ConfigurationManagement.Dao.ServerGroup groupDao)
        {

            // Mounting subgroup.
            foreach (ServerGroup groupBase in targetGroupList)
            {

                // - Only subgroup is tied to the subgroup of a subgroup.
                if (groupBase.Type == ServerGroupType.SubGroup)
                {
                    // The children are buffered into a list before recursing, so the enumerator is
                    // not still open during the nested DAO calls.
                    List<ServerGroup> subGroupList =
                        new List<ServerGroup>(groupDao.Enumerate(groupBase));

                    // Recursivity
                    GenerateSubGroup(generalGroupList, subGroupList, groupDao);
                }
                else
                {
                    // Only non-subgroup groups are reported; subgroups themselves never appear in
                    // the output.
                    generalGroupList.Add(groupBase);
                }
            }
        }
    }}

#pragma warning disable 1591

    
    
    public partial class UniversalConnectorServerClient : System.ServiceModel.ClientBase<IUniversalConnectorServer>, IUniversalConnectorServer {
        
        /// <summary>
        /// No method here opens a connection explicitly. Reading base.Channel makes ClientBase
        /// create the channel on first use, and the first operation on an unopened client opens it
        /// implicitly. That first call can therefore take longer than later ones. Each call is a
        /// fresh round trip; nothing is cached, so repeated reads always reach the service.
        /// </summary>
        public ZenvoNor.DataAccess.ViewType[] GetViewAccessAuthority() {
            return base.Channel.GetViewAccessAuthority();
        }
        
        /// <summary>
        /// Communication errors, timeouts and service faults are not caught anywhere in this class
        /// and reach the caller as exceptions. Once the client's channel is in the Faulted state,
        /// further calls on it fail, so the caller must abort this client and create a new one.
        /// resourceId and resourceType go out as a pair; nothing here checks that the Guid belongs
        /// to an element of that type.
        /// </summary>
        public ZenvoNor.UniversalConnector.RoleSetting[] EnumerateRoleSettingByResourceId(System.Guid resourceId, ZenvoNor.ElementType resourceType, string culture) {
            return base.Channel.EnumerateRoleSettingByResourceId(resourceId, resourceType, culture);
        }
        
        /// <summary>
        /// culture is forwarded exactly as given. A null or empty string is not replaced with a
        /// default here, so the outcome depends only on the service.
        /// </summary>
        public ZenvoNor.UniversalConnector.RoleSetting[] EnumerateRoleSettingByUserId(System.Guid userId, string culture) {
            return base.Channel.EnumerateRoleSettingByUserId(userId, culture);
        }
        
        /// <summary>
        /// Two Guids of the same type sit side by side. The compiler cannot catch swapped userId
        /// and locationId arguments, so call sites must keep this order.
        /// </summary>
        public ZenvoNor.UniversalConnector.RoleSetting GetRoleSetting(System.Guid userId, System.Guid locationId) {
            return base.Channel.GetRoleSetting(userId, locationId);
        }
        
        /// <summary>
        /// Adding takes a single relation, while releasing takes an array. Removing several
        /// relations therefore costs one round trip instead of one per relation.
        /// </summary>
        public void AddRoleToResource(ZenvoNor.Model.RoleRelation relation) {
            base.Channel.AddRoleToResource(relation);
        }
        
        /// <summary>
        /// The array is sent as is. Null, empty or duplicate entries are not filtered out, and an
        /// empty array still makes a full round trip.
        /// </summary>
        public void ReleaseRoleFromResource(ZenvoNor.Model.RoleRelation[] relationList) {
            base.Channel.ReleaseRoleFromResource(relationList);
        }
        
        /// <summary>
        /// The relation and the role id travel in one message, so the service receives both values
        /// of the change together.
        /// </summary>
        public void ChangeRoleToResource(ZenvoNor.Model.RoleRelation relation, System.Guid roleId) {
            base.Channel.ChangeRoleToResource(relation, roleId);
        }

        /// <summary>
        /// The boolean comes straight from the service. A caller that checks repeatedly for the
        /// same machine pays one round trip per check.
        /// </summary>
        public bool CheckScreenAuthority(System.Guid machineId) {
            return base.Channel.CheckScreenAuthority(machineId);
        }

        /// <summary>
        /// Only identifiers are sent; nothing else about the accounts travels with this call.
        /// </summary>
        public void UpdateUserAccountStatus(System.Guid[] userIds) {
            base.Channel.UpdateUserAccountStatus(userIds);
        }

        /// <summary>
        /// The enumeration takes no filter or culture, unlike QueryUserGroup and the
        /// EnumerateUserGroupBy... methods below.
        /// </summary>
        public ZenvoNor.UniversalConnector.UserGroup[] EnumerateUserGroup() {
            return base.Channel.EnumerateUserGroup();
        }
        
        /// <summary>
        /// Batch deletion in one call. Whether a missing id or a duplicate in the array is an error
        /// is decided by the service, not here.
        /// </summary>
        public void DeleteUserGroup(System.Guid[] userGroupIds) {
            base.Channel.DeleteUserGroup(userGroupIds);
        }
        
        public ZenvoNor.UniversalConnector.UserGroup QueryUserGroup(System.Guid userGroupId, string culture) {
            return base.Channel.QueryUserGroup(userGroupId, culture);
        }
        
        /// <summary>
        /// The group object and both Guid arrays go out in one request. The group's own fields and
        /// the ids sent with it reach the service together rather than as separate calls.
        /// </summary>
        public void CreateUserGroup(ZenvoNor.UniversalConnector.UserGroup userGroup, System.Guid[] userGroupIds, System.Guid[] roleIds) {
            base.Channel.CreateUserGroup(userGroup, userGroupIds, roleIds);
        }
        
        /// <summary>
        /// The parameter shape matches CreateUserGroup, so code that builds arguments for one can
        /// build them for the other. The two arrays share a type, so their order matters at the
        /// call site.
        /// </summary>
        public void UpdateUserGroup(ZenvoNor.UniversalConnector.UserGroup userGroup, System.Guid[] userGroupIds, System.Guid[] roleIds) {
            base.Channel.UpdateUserGroup(userGroup, userGroupIds, roleIds);
        }
        
        /// <summary>
        /// This method takes a culture, while the EnumerateAvailable... counterpart below does not.
        /// Callers that need localized results can only get them from this one.
        /// </summary>
        public ZenvoNor.UniversalConnector.UserGroup[] EnumerateUserGroupByUserAccountId(System.Guid userAccountId, string culture) {
            return base.Channel.EnumerateUserGroupByUserAccountId(userAccountId, culture);
        }
        
        public ZenvoNor.UniversalConnector.UserGroup[] EnumerateAvailableUserGroupByUserAccountId(System.Guid userAccountId) {
            return base.Channel.EnumerateAvailableUserGroupByUserAccountId(userAccountId);
        }
        
        /// <summary>
        /// This call and ReleaseUserAccountFromUserGroups below have the same signature. A call
        /// site that picks the wrong one still compiles, so the method name is the only guard.
        /// </summary>
        public void AddUserAccountToUserGroups(System.Guid userAccountId, System.Guid[] userGroupIdList) {
            base.Channel.AddUserAccountToUserGroups(userAccountId, userGroupIdList);
        }
        
        public void ReleaseUserAccountFromUserGroups(System.Guid userAccountId, System.Guid[] userGroupIdList) {
            base.Channel.ReleaseUserAccountFromUserGroups(userAccountId, userGroupIdList);
        }
        
        /// <summary>
        /// The first Guid and the array are forwarded in the positions shown. The name of each
        /// parameter here is the only hint to its meaning.
        /// </summary>
        public void AddRoleToUserGroups(System.Guid userAccountId, System.Guid[] userGroupIdList) {
            base.Channel.AddRoleToUserGroups(userAccountId, userGroupIdList);
        }
        
        /// <summary>
        /// One role id with many user ids allows a bulk assignment in a single round trip. An empty
        /// array still sends a request.
        /// </summary>
        public void AddRoleToUserAccounts(System.Guid roleId, System.Guid[] userIdList) {
            base.Channel.AddRoleToUserAccounts(roleId, userIdList);
        }
        
        /// <summary>
        /// This is the reverse of AddRoleToUserGroups, with the role id first and the group ids
        /// second.
        /// </summary>
        public void ReleaseRoleFromUserGroups(System.Guid roleId, System.Guid[] userGroupIdList) {
            base.Channel.ReleaseRoleFromUserGroups(roleId, userGroupIdList);
        }
        
        public void ReleaseRoleFromUserAccounts(System.Guid roleId, System.Guid[] userIdList) {
            base.Channel.ReleaseRoleFromUserAccounts(roleId, userIdList);
        }
        
        /// <summary>
        /// Of this pair, only this overload carries a culture.
        /// </summary>
        public ZenvoNor.UniversalConnector.UserGroup[] EnumerateUserGroupByRoleId(System.Guid roleId, string culture) {
            return base.Channel.EnumerateUserGroupByRoleId(roleId, culture);
        }
        
        public ZenvoNor.UniversalConnector.UserGroup[] EnumerateAvailableUserGroupByRoleId(System.Guid roleId) {
            return base.Channel.EnumerateAvailableUserGroupByRoleId(roleId);
        }
        
        /// <summary>
        /// The return type is the model collection type, not an array as in the user group
        /// enumerations above. Callers cannot treat the two results the same way.
        /// </summary>
        public ZenvoNor.Model.UserAccountCollection EnumerateUserAccountByRoleId(System.Guid roleId) {
            return base.Channel.EnumerateUserAccountByRoleId(roleId);
        }
        
        public ZenvoNor.Model.UserAccountCollection EnumerateAvailableUserAccountByRoleId(System.Guid roleId) {
            return base.Channel.EnumerateAvailableUserAccountByRoleId(roleId);
        }
        
        /// <summary>
        /// The path string is sent as given, with no trimming or normalisation here. Its format is
        /// whatever the service matches against for the given view type.
        /// </summary>
        public ZenvoNor.Model.ServerGroup QueryGroupByPath(ZenvoNor.DataAccess.ViewType viewType, string groupPath) {
            return base.Channel.QueryGroupByPath(viewType, groupPath);
        }
        
        public ZenvoNor.Model.ServerGroupCollection EnumerateGroupTop() {
            return base.Channel.EnumerateGroupTop();
        }
        
        public ZenvoNor.Model.ServerGroupCollection EnumerateGroup() {
            return base.Channel.EnumerateGroup();
        }
        
        /// <summary>
        /// Returns the collection type shared by EnumerateGroupTop and EnumerateGroup, so all three
        /// can feed the same display code.
        /// </summary>
        public ZenvoNor.Model.ServerGroupCollection EnumerateSubgroup(System.Guid serverGroupIdentifier) {
            return base.Channel.EnumerateSubgroup(serverGroupIdentifier);
        }
        
        public ZenvoNor.Model.ServerGroup GetGroupByMachineId(System.Guid machineIdentifier) {
            return base.Channel.GetGroupByMachineId(machineIdentifier);
        }
        
        public ZenvoNor.Model.ServerGroupCollection EnumeratePoolGroupByMachineId(System.Guid machineIdentifier) {
            return base.Channel.EnumeratePoolGroupByMachineId(machineIdentifier);
        }
        
        /// <summary>
        /// A single group is returned. For a group with no parent, whatever the service sends back,
        /// possibly null, is passed straight through.
        /// </summary>
        public ZenvoNor.Model.ServerGroup GetParentGroup(System.Guid serverGroupIdentifier) {
            return base.Channel.GetParentGroup(serverGroupIdentifier);
        }
        
        public ZenvoNor.Model.ServerGroup GetGroupByServerDefinitionId(System.Guid serverDefinitionIdentifier) {
            return base.Channel.GetGroupByServerDefinitionId(serverDefinitionIdentifier);
        }
        
        /// <summary>
        /// The returned string is forwarded untouched. Callers that pass it to the path-taking
        /// methods below rely on the service producing and accepting the same format.
        /// </summary>
        public string GetGroupFullPath(System.Guid serverGroupIdentifier) {
            return base.Channel.GetGroupFullPath(serverGroupIdentifier);
        }
        
        /// <summary>
        /// The dictionary is serialized whole for the call. No keys are added or checked here, and
        /// a null dictionary is sent as null.
        /// </summary>
        public void SetEsmproSettingToGroup(System.Guid groupIdentifier, System.Collections.Generic.Dictionary<string, string> esmproSettingOption) {
            base.Channel.SetEsmproSettingToGroup(groupIdentifier, esmproSettingOption);
        }
        
        /// <summary>
        /// Only the group id and the definition go out. Unlike CreateHost, this call carries no
        /// count, IP definition or tag.
        /// </summary>
        public void CreateServerDefinition(System.Guid groupId, ZenvoNor.Model.ServerDefinition host) {
            base.Channel.CreateServerDefinition(groupId, host);
        }

        /// <summary>
        /// hostCount is forwarded with no range check, so zero or negative values reach the service
        /// unchanged. The single ipAddressDefinition and tag travel with the host in the same
        /// request.
        /// </summary>
        public void CreateHost(System.Guid groupId, ZenvoNor.Model.ServerDefinition host, int hostCount, ZenvoNor.Model.IpAddressDefinition ipAddressDefinition, string tag) {
            base.Channel.CreateHost(groupId, host, hostCount, ipAddressDefinition, tag);
        }

        /// <summary>
        /// updatePassword rides along with the definition. How it affects the password carried in
        /// serverDefinition is the service's decision.
        /// </summary>
        public void UpdateServerDefinition(ZenvoNor.Model.ServerDefinition serverDefinition, bool updatePassword) {
            base.Channel.UpdateServerDefinition(serverDefinition, updatePassword);
        }

        public void DeleteServerDefinition(System.Guid serverDefinitionIdentifier) {
            base.Channel.DeleteServerDefinition(serverDefinitionIdentifier);
        }
        
        public ZenvoNor.Model.ServerDefinition QueryServerDefinition(System.Guid serverDefinitionIdentifier) {
            return base.Channel.QueryServerDefinition(serverDefinitionIdentifier);
        }
        
        /// <summary>
        /// Batch lookup returning a plain array. An empty id array still causes a round trip.
        /// </summary>
        public ZenvoNor.Model.ServerDefinition[] QueryHosts(System.Guid[] hostIds) {
            return base.Channel.QueryHosts(hostIds);
        }

        /// <summary>
        /// Unlike EnumerateServerDefinitionOfGroup, this enumeration takes no group id.
        /// </summary>
        public ZenvoNor.Model.ServerDefinitionCollection EnumerateServerDefinition() {
            return base.Channel.EnumerateServerDefinition();
        }
        
        public ZenvoNor.Model.ServerDefinitionCollection EnumerateServerDefinitionOfGroup(System.Guid serverGroupIdentifier) {
            return base.Channel.EnumerateServerDefinitionOfGroup(serverGroupIdentifier);
        }
        
        /// <summary>
        /// The same argument as EnumerateServerDefinitionOfGroup, but a different operation on the
        /// service side.
        /// </summary>
        public ZenvoNor.Model.ServerDefinitionCollection EnumerateUnusedServerDefinitionOfGroup(System.Guid serverGroupIdentifier) {
            return base.Channel.EnumerateUnusedServerDefinitionOfGroup(serverGroupIdentifier);
        }
        
        public ZenvoNor.Model.ServerDefinition GetServerDefinitionByMachineId(System.Guid machineIdentifier) {
            return base.Channel.GetServerDefinitionByMachineId(machineIdentifier);
        }
        
        /// <summary>
        /// All hosts in the array go to one destination id in a single request.
        /// </summary>
        public void MoveHost(System.Guid[] hostIds, System.Guid destinationModelId) {
            base.Channel.MoveHost(hostIds, destinationModelId);
        }
        
        /// <summary>
        /// The new IP definition is tied to the server definition id given as the first argument.
        /// </summary>
        public void CreateIPAddressDefinition(System.Guid serverDefinitionIdentifier, ZenvoNor.Model.IpAddressDefinition ipAddressDefinition) {
            base.Channel.CreateIPAddressDefinition(serverDefinitionIdentifier, ipAddressDefinition);
        }
        
        /// <summary>
        /// Only the definition object is sent, so it must carry the identifier the service uses to
        /// find the record.
        /// </summary>
        public void UpdateIPAddressDefinition(ZenvoNor.Model.IpAddressDefinition ipAddressDefinition) {
            base.Channel.UpdateIPAddressDefinition(ipAddressDefinition);
        }
        
        /// <summary>
        /// Deletion is by id alone; no definition object is needed.
        /// </summary>
        public void DeleteIPAddressDefinition(System.Guid iPAddressDefinitionIdentifier) {
            base.Channel.DeleteIPAddressDefinition(iPAddressDefinitionIdentifier);
        }
        
        public ZenvoNor.Model.IpAddressDefinition QueryIPAddressDefinition(System.Guid iPAddressDefinitionIdentifier) {
            return base.Channel.QueryIPAddressDefinition(iPAddressDefinitionIdentifier);
        }
        
        /// <summary>
        /// This lookup is keyed by server definition id, while the next one is keyed by machine id.
        /// Both Guids are the same type, so calling the wrong method still compiles.
        /// </summary>
        public ZenvoNor.Model.IpAddressDefinitionCollection EnumerateIPAddressDefinitionByServerDefinitionId(System.Guid serverDefinitionIdentifier) {
            return base.Channel.EnumerateIPAddressDefinitionByServerDefinitionId(serverDefinitionIdentifier);
        }
        
        public ZenvoNor.Model.IpAddressDefinitionCollection EnumerateIPAddressDefinitionByMachineId(System.Guid machineIdentifier) {
            return base.Channel.EnumerateIPAddressDefinitionByMachineId(machineIdentifier);
        }
        
        /// <summary>
        /// hostName and groupFullPath are two adjacent strings. Swapped arguments compile and are
        /// sent as given.
        /// </summary>
        public ZenvoNor.Model.IpAddressDefinitionCollection EnumerateIPAddressDefinitionByHostPath(string hostName, string groupFullPath) {
            return base.Channel.EnumerateIPAddressDefinitionByHostPath(hostName, groupFullPath);
        }
        
        public ZenvoNor.Model.IpAddressDefinition GetMonitoringIPAddressDefinitionByMachineId(System.Guid machineIdentifier) {
            return base.Channel.GetMonitoringIPAddressDefinitionByMachineId(machineIdentifier);
        }
        
        /// <summary>
        /// This has the same parameter pair and ordering hazard as
        /// EnumerateIPAddressDefinitionByHostPath, but returns a single definition.
        /// </summary>
        public ZenvoNor.Model.IpAddressDefinition GetMonitoringIPAddressDefinitionByHostPath(string hostName, string groupFullPath) {
            return base.Channel.GetMonitoringIPAddressDefinitionByHostPath(hostName, groupFullPath);
        }
        
        public ZenvoNor.Model.IpAddressDefinition GetPrimaryIPAddressDefinitionByHostId(System.Guid hostIdentifier) {
            return base.Channel.GetPrimaryIPAddressDefinitionByHostId(hostIdentifier);
        }
        
        /// <summary>
        /// The domain definition is looked up by server group id.
        /// </summary>
        public ZenvoNor.Model.DomainDefinition GetDomainDefinition(System.Guid serverGroupIdentifier) {
            return base.Channel.GetDomainDefinition(serverGroupIdentifier);
        }
        
        /// <summary>
        /// This takes the same dictionary shape as SetEsmproSettingToGroup. Each dictionary goes to
        /// a different operation, so keys meant for one are not merged with the other here.
        /// </summary>
        public void SetOptimizedPlacement(System.Guid groupIdentifier, System.Collections.Generic.Dictionary<string, string> optimizedOption) {
            base.Channel.SetOptimizedPlacement(groupIdentifier, optimizedOption);
        }
        
        public ZenvoNor.Model.VirtualNetworkDefinitionCollection GetVirtualNetworkDefinition(System.Guid groupIdentifier) {
            return base.Channel.GetVirtualNetworkDefinition(groupIdentifier);
        }
        
        /// <summary>
        /// The collection is sent as one value for the group. Nothing here merges it with the
        /// group's existing entries.
        /// </summary>
        public void SetVirtualNetworkDefinitionToGroup(System.Guid groupIdentifier, ZenvoNor.Model.VirtualNetworkDefinitionCollection virtualNetworkList) {
            base.Channel.SetVirtualNetworkDefinitionToGroup(groupIdentifier, virtualNetworkList);
        }
        
        /// <summary>
        /// A plain string array. Its values are the kind of name CreatePolicy accepts as
        /// templatePolicyName.
        /// </summary>
        public string[] GetStandardPolicyNames() {
            return base.Channel.GetStandardPolicyNames();
        }
        
        /// <summary>
        /// The policy object and the template name go in one request. A null or empty
        /// templatePolicyName is forwarded unchanged.
        /// </summary>
        public void CreatePolicy(ZenvoNor.Model.Policy policy, string templatePolicyName) {
            base.Channel.CreatePolicy(policy, templatePolicyName);
        }
        
        public void UpdatePolicy(ZenvoNor.Model.Policy policy) {
            base.Channel.UpdatePolicy(policy);
        }
        
        /// <summary>
        /// Deletion takes the whole policy object, not an id as most other Delete methods here do.
        /// </summary>
        public void DeletePolicy(ZenvoNor.Model.Policy policy) {
            base.Channel.DeletePolicy(policy);
        }
        
        public ZenvoNor.Model.Policy QueryPolicy(System.Guid policyIdentifier) {
            return base.Channel.QueryPolicy(policyIdentifier);
        }
        
        public ZenvoNor.Model.PolicyCollection EnumeratePolicy() {
            return base.Channel.EnumeratePolicy();
        }
        
        /// <summary>
        /// Filters by group id; EnumeratePolicy above returns the unfiltered collection.
        /// </summary>
        public ZenvoNor.Model.PolicyCollection EnumeratePolicyOfGroup(System.Guid groupIdentifier) {
            return base.Channel.EnumeratePolicyOfGroup(groupIdentifier);
        }
        
        /// <summary>
        /// The result is a dictionary keyed by PolicySetting. A key built by the caller finds an
        /// entry only if that type's Equals and GetHashCode treat it as equal to the deserialized
        /// key.
        /// </summary>
        public System.Collections.Generic.Dictionary<ZenvoNor.Model.PolicySetting, ZenvoNor.DataAccess.PolicyActionOrder[]> GetPolicyActionOrder(System.Guid policyIdentifier) {
            return base.Channel.GetPolicyActionOrder(policyIdentifier);
        }
        
        /// <summary>
        /// Adding needs the policy id, the setting and the orders. Updating, below, needs only the
        /// setting and the orders.
        /// </summary>
        public void AddPolicyOrder(System.Guid policyIdentifier, ZenvoNor.Model.PolicySetting policySetting, ZenvoNor.DataAccess.PolicyActionOrder[] orders) {
            base.Channel.AddPolicyOrder(policyIdentifier, policySetting, orders);
        }
        
        public void UpdatePolicyOrder(ZenvoNor.Model.PolicySetting policySetting, ZenvoNor.DataAccess.PolicyActionOrder[] orders) {
            base.Channel.UpdatePolicyOrder(policySetting, orders);
        }
        
        /// <summary>
        /// Only the event ids are sent. The new status is not a parameter of this call.
        /// </summary>
        public void UpdatePolicySettingStatus(System.Guid[] eventIDs) {
            base.Channel.UpdatePolicySettingStatus(eventIDs);
        }
        
        public void UpdatePolicyAction(ZenvoNor.DataAccess.PolicyActionOrder order) {
            base.Channel.UpdatePolicyAction(order);
        }
        
        /// <summary>
        /// Batch deletion keyed by resource event identifiers in one round trip.
        /// </summary>
        public void DeletePolicyOrder(System.Guid[] resourceEventIdentifierList) {
            base.Channel.DeletePolicyOrder(resourceEventIdentifierList);
        }
        
        /// <summary>
        /// This enumeration takes no arguments and returns every action order the service sends
        /// back.
        /// </summary>
        public ZenvoNor.DataAccess.PolicyActionOrder[] EnumeratePolicyActionOrder() {
            return base.Channel.EnumeratePolicyActionOrder();
        }
        
        /// <summary>
        /// waitTime is an int forwarded without a range check. Both event arrays may be null or
        /// empty and are sent as they are.
        /// </summary>
        public ZenvoNor.Model.PolicySetting GetWaitWithoutEvents(string description, ZenvoNor.UniversalConnector.EventInfo[] resourceEvents, ZenvoNor.UniversalConnector.EventInfo[] cancelResourceEvents, int waitTime) {
            return base.Channel.GetWaitWithoutEvents(description, resourceEvents, cancelResourceEvents, waitTime);
        }
        
        /// <summary>
        /// Seven values go out in one request, among them two event arrays of the same type and two
        /// ints. Swapping EventList_A with EventList_B, or waitTime with happenedCount, compiles
        /// and is sent unchanged.
        /// </summary>
        public ZenvoNor.Model.PolicySetting GetCompoundEvents(ZenvoNor.Model.PolicySetting policySetting, string description, ZenvoNor.UniversalConnector.EventInfo[] EventList_A, ZenvoNor.UniversalConnector.EventInfo[] EventList_B, ZenvoNor.PolicyEventCompositType compositType, int waitTime, int happenedCount) {
            return base.Channel.GetCompoundEvents(policySetting, description, EventList_A, EventList_B, compositType, waitTime, happenedCount);
        }
        
        /// <summary>
        /// The returned dictionary is keyed by string and holds one PolicySettingCollection per
        /// key.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, ZenvoNor.Model.PolicySettingCollection> ConvertResourceEvents(ZenvoNor.Model.PolicySetting policySetting) {
            return base.Channel.ConvertResourceEvents(policySetting);
        }
        
        public ZenvoNor.UniversalConnector.CompoundEventsInfo ConvertCompoundEvents(ZenvoNor.Model.PolicySetting policySetting) {
            return base.Channel.ConvertCompoundEvents(policySetting);
        }
        
        /// <summary>
        /// This has the same signature and return type as ConvertCompoundEvents but calls a
        /// different operation. The name is the only thing that tells them apart.
        /// </summary>
        public ZenvoNor.UniversalConnector.CompoundEventsInfo ConvertCompoundEventsInfo(ZenvoNor.Model.PolicySetting policySetting) {
            return base.Channel.ConvertCompoundEventsInfo(policySetting);
        }
        
        /// <summary>
        /// Only the policy name crosses the channel. A missing or duplicate name is handled by the
        /// service.
        /// </summary>
        public void CopyDefaultPolicyTemplate(string policyName) {
            base.Channel.CopyDefaultPolicyTemplate(policyName);
        }
        
        public void CopyPolicy(string policyName) {
            base.Channel.CopyPolicy(policyName);
        }
        
        /// <summary>
        /// Only the names and the file name string are sent. This method reads or writes no file
        /// itself.
        /// </summary>
        public void ExportPolicyToXml(string[] policyNames, string exportFileName) {
            base.Channel.ExportPolicyToXml(policyNames, exportFileName);
        }
        
        /// <summary>
        /// The export comes back as one byte array inside one reply. It is held fully in memory and
        /// is limited by the binding's MaxReceivedMessageSize, which defaults to 65,536 bytes on
        /// the standard bindings.
        /// </summary>
        public byte[] ExportPolicyToStream(string[] policyNames) {
            return base.Channel.ExportPolicyToStream(policyNames);
        }
        
        /// <summary>
        /// As with the export, only the file name string is sent; no file content is read here.
        /// </summary>
        public void ImportPolicyFromXml(string importFileName) {
            base.Channel.ImportPolicyFromXml(importFileName);
        }
        
        public void ExportActionTemplateToXml(string[] templateDescription, string exportFileName) {
            base.Channel.ExportActionTemplateToXml(templateDescription, exportFileName);
        }
        
        /// <summary>
        /// This is the byte-array form of ExportActionTemplateToXml and has the same in-memory and
        /// message-size limits as ExportPolicyToStream.
        /// </summary>
        public byte[] ExportActionTemplateToStream(string[] templateDescription) {
            return base.Channel.ExportActionTemplateToStream(templateDescription);
        }
        
        public void ImportActionTemplateFromXml(string importFileName) {
            base.Channel.ImportActionTemplateFromXml(importFileName);
        }
        
        public ZenvoNor.PolicyActionCondition DummyPolicyActionCondition(ZenvoNor.PolicyActionCondition c) {
            return base.Channel.DummyPolicyActionCondition(c);
        }
        
        /// <summary>
        /// The events go out as one array in one request. An empty array still causes a call.
        /// </summary>
        public void SendEvent(ZenvoNor.UniversalConnector.ResourceEventInformation[] resourceEventInformationList) {
            base.Channel.SendEvent(resourceEventInformationList);
        }
        
        public ZenvoNor.UniversalConnector.EventInfo[] EnumerateEventInfoList() {
            return base.Channel.EnumerateEventInfoList();
        }
        
        /// <summary>
        /// The category filters the list; EnumerateEventInfoList above takes no filter.
        /// </summary>
        public ZenvoNor.UniversalConnector.EventInfo[] EnumerateCategoryEventInfoList(ZenvoNor.EventCategory category) {
            return base.Channel.EnumerateCategoryEventInfoList(category);
        }
        
        /// <summary>
        /// The whole array is sent in one call. Nothing here compares it with the current list
        /// first.
        /// </summary>
        public void SetEventInfoList(ZenvoNor.UniversalConnector.EventInfo[] items) {
            base.Channel.SetEventInfoList(items);
        }
        
        /// <summary>
        /// Ten arguments go out in one request, among them two Guids and two booleans in adjacent
        /// positions that the compiler cannot tell apart if swapped. rootPassword is forwarded as
        /// given, and what happens to it in transit depends on the binding's security settings.
        /// </summary>
        public string CreateTemplate(ZenvoNor.Model.Scenario template, ZenvoNor.Model.CustomProfile customProfile, ZenvoNor.Model.Machine machineVM, System.Guid managerIdentifier, System.Guid diskPartitionIdentifier, string snapshotName, string scenarioImageName, bool isFixedReplica, bool isModeVm, string rootPassword) {
            return base.Channel.CreateTemplate(template, customProfile, machineVM, managerIdentifier, diskPartitionIdentifier, snapshotName, scenarioImageName, isFixedReplica, isModeVm, rootPassword);
        }
        
        /// <summary>
        /// Unlike most Delete methods here, this one returns a string. Callers should look at the
        /// result rather than treat a normal return as the whole outcome.
        /// </summary>
        public string DeleteSoftware(System.Guid softwareIdentifier) {
            return base.Channel.DeleteSoftware(softwareIdentifier);
        }
        
        public ZenvoNor.Model.Scenario QuerySoftware(System.Guid softwareIdentifier) {
            return base.Channel.QuerySoftware(softwareIdentifier);
        }
        
        public ZenvoNor.Model.ScenarioCollection EnumerateSoftware() {
            return base.Channel.EnumerateSoftware();
        }
        
        /// <summary>
        /// Returns the installed software collection type, while the SoftwareDetail lookups below
        /// return arrays.
        /// </summary>
        public ZenvoNor.Model.InstalledSoftwareCollection EnumerateInstalledSoftwareByMachineId(System.Guid machineIdentifier) {
            return base.Channel.EnumerateInstalledSoftwareByMachineId(machineIdentifier);
        }
        
        public ZenvoNor.DataAccess.SoftwareDetail GetSoftwareDetailBySoftwareId(System.Guid ScenarioIdentifier) {
            return base.Channel.GetSoftwareDetailBySoftwareId(ScenarioIdentifier);
        }
        
        /// <summary>
        /// The EnumerateSoftwareDetailBy... methods that follow differ only in which kind of Guid
        /// they take. The compiler will not catch an id of the wrong kind.
        /// </summary>
        public ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetailByMachineId(System.Guid machineIdentifier) {
            return base.Channel.EnumerateSoftwareDetailByMachineId(machineIdentifier);
        }
        
        public ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetailByServerGroupId(System.Guid serverGroupIdentifier) {
            return base.Channel.EnumerateSoftwareDetailByServerGroupId(serverGroupIdentifier);
        }
        
        public ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetailByServerDefinitionId(System.Guid serverDefinitionIdentifier) {
            return base.Channel.EnumerateSoftwareDetailByServerDefinitionId(serverDefinitionIdentifier);
        }
        
        public ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetailByVirtualManagerId(System.Guid virtualManagerIdentifier) {
            return base.Channel.EnumerateSoftwareDetailByVirtualManagerId(virtualManagerIdentifier);
        }
        
        public ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetailByDataCenterId(System.Guid dataCenterIdentifier) {
            return base.Channel.EnumerateSoftwareDetailByDataCenterId(dataCenterIdentifier);
        }
        
        /// <summary>
        /// The argument is a machine id of a VM server, not a manager id as in
        /// EnumerateSoftwareDetailByVirtualManagerId.
        /// </summary>
        public ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetailByVMServerId(System.Guid vmsMachineIdentifier) {
            return base.Channel.EnumerateSoftwareDetailByVMServerId(vmsMachineIdentifier);
        }
        
        /// <summary>
        /// This takes a machine id like EnumerateSoftwareDetailByMachineId, but calls a different
        /// operation.
        /// </summary>
        public ZenvoNor.DataAccess.SoftwareDetail[] EnumerateUpdateSoftwareDetailByMachineId(System.Guid machineIdentifier) {
            return base.Channel.EnumerateUpdateSoftwareDetailByMachineId(machineIdentifier);
        }
        
        /// <summary>
        /// isUpdateRootPassword travels with the detail object in the same request.
        /// </summary>
        public void UpdateSoftwareDetail(ZenvoNor.DataAccess.SoftwareDetail softwareDetail, bool isUpdateRootPassword) {
            base.Channel.UpdateSoftwareDetail(softwareDetail, isUpdateRootPassword);
        }

        /// <summary>
        /// The relation collection is sent as a whole for the target id.
        /// </summary>
        public void SetSoftwareAll(System.Guid targetIdentifier, ZenvoNor.Model.ScenarioRelationCollection scenarioRelationList) {
            base.Channel.SetSoftwareAll(targetIdentifier, scenarioRelationList);
        }
        
        /// <summary>
        /// The returned string dictionary is forwarded as deserialized. This method interprets no
        /// key or value.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> GetSoftwareSummary() {
            return base.Channel.GetSoftwareSummary();
        }

        /// <summary>
        /// The managed status applies to every id in the array, in one request.
        /// </summary>
        public void ChangeDiskVolumeManagedStatus(ZenvoNor.ManagedStatus managedStatus, System.Guid[] targetIdentifier) {
            base.Channel.ChangeDiskVolumeManagedStatus(managedStatus, targetIdentifier);
        }
        
        /// <summary>
        /// As with ChangeDiskVolumeManagedStatus, one value is sent for the whole id array.
        /// </summary>
        public void ChangeDiskVolumeSharedFlag(bool sharedFlag, System.Guid[] targetIdentifier) {
            base.Channel.ChangeDiskVolumeSharedFlag(sharedFlag, targetIdentifier);
        }

        /// <summary>
        /// Like DeleteSoftware, this returns a string that callers should inspect.
        /// </summary>
        public string DeleteManager(System.Guid managerIdentifier) {
            return base.Channel.DeleteManager(managerIdentifier);
        }
        
        public ZenvoNor.Model.Manager QueryManager(System.Guid managerIdentifier) {
            return base.Channel.QueryManager(managerIdentifier);
        }
        
        public ZenvoNor.Model.ManagerCollection EnumerateManager() {
            return base.Channel.EnumerateManager();
        }
        
        /// <summary>
        /// The manager type is a typed filter, unlike the Guid-keyed lookups around it.
        /// </summary>
        public ZenvoNor.Model.ManagerCollection EnumerateManagerByType(ZenvoNor.ManagerType managerType) {
            return base.Channel.EnumerateManagerByType(managerType);
        }
        
        public ZenvoNor.Model.ManagerCollection EnumerateManagerByMachineId(System.Guid machineIdentifier) {
            return base.Channel.EnumerateManagerByMachineId(machineIdentifier);
        }

        public ZenvoNor.Model.Manager GetVMServerManagerByVmsMachineId(System.Guid vmServerMachineIdentifier) {
            return base.Channel.GetVMServerManagerByVmsMachineId(vmServerMachineIdentifier);
        }
        
        /// <summary>
        /// Despite the shared Guid type, this lookup is keyed by manager id rather than machine id.
        /// </summary>
        public ZenvoNor.Model.ManagerCollection EnumerateManagerByManagerId(System.Guid managerIdentifier) {
            return base.Channel.EnumerateManagerByManagerId(managerIdentifier);
        }
        
        /// <summary>
        /// Create and update share one signature, and two adjacent Guids follow the group object,
        /// so their order matters at each call site.
        /// </summary>
        public void CreateResource(ZenvoNor.Model.PhysicalGroup physicalGroup, System.Guid managerIdentifier, System.Guid physicalGroupIdentifier) {
            base.Channel.CreateResource(physicalGroup, managerIdentifier, physicalGroupIdentifier);
        }
        
        public void UpdateResource(ZenvoNor.Model.PhysicalGroup physicalGroup, System.Guid managerIdentifier, System.Guid physicalGroupIdentifier) {
            base.Channel.UpdateResource(physicalGroup, managerIdentifier, physicalGroupIdentifier);
        }
        
        /// <summary>
        /// Deletion needs only the physical group id.
        /// </summary>
        public void DeleteResource(System.Guid physicalGroupIdentifier) {
            base.Channel.DeleteResource(physicalGroupIdentifier);
        }
        
        public ZenvoNor.Model.PhysicalGroup QueryResource(System.Guid physicalGroupIdentifier) {
            return base.Channel.QueryResource(physicalGroupIdentifier);
        }
        
        public ZenvoNor.Model.PhysicalGroupCollection EnumerateResource() {
            return base.Channel.EnumerateResource();
        }
        
        /// <summary>
        /// Top-level entries only; EnumerateResource above takes no filter.
        /// </summary>
        public ZenvoNor.Model.PhysicalGroupCollection EnumerateResourceTop() {
            return base.Channel.EnumerateResourceTop();
        }
        
        public ZenvoNor.Model.PhysicalGroupCollection EnumerateResourceByPhysicalGroupId(System.Guid physicalGroupIdentifier) {
            return base.Channel.EnumerateResourceByPhysicalGroupId(physicalGroupIdentifier);
        }
        
        public ZenvoNor.Model.PhysicalGroupCollection EnumerateResourceByMachineId(System.Guid machineIdentifier) {
            return base.Channel.EnumerateResourceByMachineId(machineIdentifier);
        }
        
        /// <summary>
        /// For an entry with no parent, whatever the service returns, possibly null, is passed
        /// through.
        /// </summary>
        public ZenvoNor.Model.PhysicalGroup GetParentResourceByPhysicalGroupId(System.Guid physicalGroupIdentifier) {
            return base.Channel.GetParentResourceByPhysicalGroupId(physicalGroupIdentifier);
        }
        
        /// <summary>
        /// viewType selects the tree. Target and destination are both Guids, so swapping them
        /// compiles.
        /// </summary>
        public void MoveTreeNode(ZenvoNor.DataAccess.ViewType viewType, System.Guid targetIdentifier, System.Guid destinationIdentifier) {
            base.Channel.MoveTreeNode(viewType, targetIdentifier, destinationIdentifier);
        }
        
        /// <summary>
        /// This is the batch form of MoveTreeNode: many targets, one destination, one round trip.
        /// </summary>
        public void MoveTreeNodes(ZenvoNor.DataAccess.ViewType viewType, System.Guid[] targetIdentifierList, System.Guid destinationIdentifier) {
            base.Channel.MoveTreeNodes(viewType, targetIdentifierList, destinationIdentifier);
        }
        
        /// <summary>
        /// The whole id array goes in one call, and duplicates are not removed here.
        /// </summary>
        public void DeleteMachine(System.Guid[] machineIdentifierList) {
            base.Channel.DeleteMachine(machineIdentifierList);
        }
        
        /// <summary>
        /// Only the machine object is sent, so it must carry its own identifier.
        /// </summary>
        public void UpdateMachine(ZenvoNor.Model.Machine machine) {
            base.Channel.UpdateMachine(machine);
        }
        
        /// <summary>
        /// The physical group id comes first here, while ChangeMachinesManagedStatus below puts it
        /// after the machine ids. Callers moving between the two must reorder the arguments.
        /// </summary>
        public void ConnectPhysicalGroupByMachineId(System.Guid physicalGroupIdentifier, System.Guid[] machineIdentifierList) {
            base.Channel.ConnectPhysicalGroupByMachineId(physicalGroupIdentifier, machineIdentifierList);
        }
        
        public ZenvoNor.Model.Machine QueryMachine(System.Guid machineIdentifier) {
            return base.Channel.QueryMachine(machineIdentifier);
        }
        
        /// <summary>
        /// The batch query returns MachineDetailCollection, while the single QueryMachine returns
        /// Machine. Results of the two are different types.
        /// </summary>
        public ZenvoNor.Model.MachineDetailCollection QueryMachines(System.Guid[] machineIdentifierList) {
            return base.Channel.QueryMachines(machineIdentifierList);
        }
        
        /// <summary>
        /// Machine ids come first, then the physical group id, then the status, all applied in one
        /// request.
        /// </summary>
        public void ChangeMachinesManagedStatus(System.Guid[] machineIds, System.Guid physicalGroupId, ZenvoNor.ManagedStatus managedStatus) {
            base.Channel.ChangeMachinesManagedStatus(machineIds, physicalGroupId, managedStatus);
        }

        /// <summary>
        /// The MAC address comes back as a string with no formatting applied here.
        /// </summary>
        public string GetMachinePrimaryMacAddress(System.Guid machineIdentifier) {
            return base.Channel.GetMachinePrimaryMacAddress(machineIdentifier);
        }

        public ZenvoNor.Model.MachineCollection EnumerateMachine() {
            return base.Channel.EnumerateMachine();
        }
        
        public ZenvoNor.Model.MachineCollection EnumerateMachineByPhysicalGroupId(System.Guid physicalGroupIdentifier) {
            return base.Channel.EnumerateMachineByPhysicalGroupId(physicalGroupIdentifier);
        }
        
        public ZenvoNor.Model.MachineCollection EnumerateMachineByPortId(System.Guid devicePortIdentifier) {
            return base.Channel.EnumerateMachineByPortId(devicePortIdentifier);
        }
        
        /// <summary>
        /// This lookup takes a group id, and the next takes a group path. Both reach different
        /// operations on the service.
        /// </summary>
        public ZenvoNor.Model.MachineCollection EnumerateRunningMachineByServerGroupId(System.Guid serverGroupIdentifier) {
            return base.Channel.EnumerateRunningMachineByServerGroupId(serverGroupIdentifier);
        }
        
        /// <summary>
        /// The group path string is forwarded as given, with no normalisation.
        /// </summary>
        public ZenvoNor.Model.MachineCollection EnumerateRunningMachineByGroupPath(string groupPath) {
            return base.Channel.EnumerateRunningMachineByGroupPath(groupPath);
        }
        
        public ZenvoNor.Model.Machine GetMachineByServerDefinitionId(System.Guid serverDefinitionIdentifier) {
            return base.Channel.GetMachineByServerDefinitionId(serverDefinitionIdentifier);
        }
        
        /// <summary>
        /// The Guid here is the VM server's machine id.
        /// </summary>
        public ZenvoNor.Model.MachineCollection EnumerateMachineByVMServerMachineId(System.Guid machineIdentifier) {
            return base.Channel.EnumerateMachineByVMServerMachineId(machineIdentifier);
        }
        
        public ZenvoNor.Model.MachineDetailCollection EnumerateMachineDetail() {
            return base.Channel.EnumerateMachineDetail();
        }

        /// <summary>
        /// Each EnumerateMachineDetailBy... method uses a different kind of Guid. Only the method
        /// name tells which kind is expected.
        /// </summary>
        public ZenvoNor.Model.MachineDetailCollection EnumerateMachineDetailByManagerId(System.Guid managerIdentifier) {
            return base.Channel.EnumerateMachineDetailByManagerId(managerIdentifier);
        }
        
        public ZenvoNor.Model.MachineDetailCollection EnumerateMachineDetailByPhysicalGroupId(System.Guid physicalGroupIdentifier) {
            return base.Channel.EnumerateMachineDetailByPhysicalGroupId(physicalGroupIdentifier);
        }
        
        /// <summary>
        /// Two adjacent Guids, the server group and the resource pool, are forwarded in this order,
        /// and swapping them compiles.
        /// </summary>
        public ZenvoNor.Model.MachineDetailCollection EnumeratePoolMachineDetailByServerGroupId(System.Guid serverGroupIdentifier, System.Guid resourcePoolId) {
            return base.Channel.EnumeratePoolMachineDetailByServerGroupId(serverGroupIdentifier, resourcePoolId);
        }
        
        /// <summary>
        /// This has the same parameters and ordering hazard as
        /// EnumeratePoolMachineDetailByServerGroupId, but calls a separate operation.
        /// </summary>
        public ZenvoNor.Model.MachineDetailCollection EnumerateSharedPoolMachineDetail(System.Guid serverGroupIdentifier, System.Guid resourcePoolId) {
            return base.Channel.EnumerateSharedPoolMachineDetail(serverGroupIdentifier, resourcePoolId);
        }
        
        /// <summary>
        /// A single MachineDetail for one machine. The collection methods above return several.
        /// </summary>
        public ZenvoNor.Model.MachineDetail GetMachineDetailByMachineId(System.Guid machineIdentifier) {
            return base.Channel.GetMachineDetailByMachineId(machineIdentifier);
        }
    }
#pragma warning restore 1591

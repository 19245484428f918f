/*
 * Serves the web API's group resources: it reads categories, tenants and general groups from the
 * configuration database and builds versioned detail responses, and it creates, updates and
 * deletes groups from versioned requests. The detail variants build on each other: GetGroupDetail3
 * runs SetGroups, then SetGroupDetail2, then SetGroupDetail3 on a single response. Each setter
 * pulls its data from a logic obtained through LogicFactory. Lookups by path or id convert
 * data-access records to the model type and turn missing or wrongly typed groups into HTTP
 * exceptions. CreateGroup and UpdateGroup parse the group and model type first, then apply each
 * field through a Set method that reports a change, then write through Client, and for ordinary
 * groups finish with UpdateGroupSetting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Cache;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Base;
using ZenvoNor.WebConnector.Models.Requests.v20130406;
using ZenvoNor.WebConnector.Models.Responses.v20110902;
using ZenvoNor.WebConnector.Models.Validator;
using ZenvoNor.WebConnector.Utils;

using Machine = ZenvoNor.Model.Machine;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using CaltetixMachineType = ZenvoNor.WebConnector.Base.WebMachineType;
using WebGroupType = ZenvoNor.WebConnector.Base.WebGroupType;
using CaltetixOSType = ZenvoNor.WebConnector.Base.WebOSType;
using CaltetixOptimizedStartupType = ZenvoNor.WebConnector.Base.WebOptimizedStartupType;
using UcModel = ZenvoNor.Model;

using GroupDetail2012 = ZenvoNor.WebConnector.Models.Responses.v20120304.GroupDetail;
using GroupDetail2013 = ZenvoNor.WebConnector.Models.Responses.v20130406.GroupDetail;

namespace ZenvoNor.WebConnector.Logics {
	
	public partial class GroupLogic : LogicBase, IGroupLogic {
		
		/// <summary>
		/// Key in a group's ExtendedParameters that holds the optimized startup setting; the three
		/// values below are the forms stored under it.
		/// </summary>
		private const string KeyOptimizedStartup = "OptimizedStartup";
		
		private const string ValueOptimizedStartupEnabled = "Enabled";
		
		private const string ValueOptimizedStartupDisabled = "Disabled";
		
		/// <summary>
		/// Stored when the request leaves the setting blank. This is distinct from null, which
		/// ParseOptimizedStartupParameter returns for ordinary groups whose model is not VM.
		/// </summary>
		private const string ValueOptimizedStartupNone = "";
		
		public GroupDetail GetGroupDetail(string groupPath) {
			// Builds the oldest response, and only for a general group with a VM model, because
			// GetVMGroup throws for any other group.
			var loadBalancerLogic = this.LogicFactory.Get<ILoadBalancerLogic>();
			
			var group = GetVMGroup(groupPath);
			
			var r = new GroupDetail() {
				Hosts = new ZenvoNor.WebConnector.Models.Responses.v20110902.Hosts()
			};
			
			
			r.OSType = ToOSTypeName(group.OperatingSystemType);
			// Lists load balancer group names here, whereas SetGroupDetail2 lists their paths.
			r.LoadBalancers = loadBalancerLogic.EnumerateLoadBalancerGroupNames(group);
			
			// The static type of r selects the GroupDetail overload, which sets only the enable
			// flag and the interval.
			SetMonitoringProfile(r, group);
			SetHosts(r, group, groupPath);
			
			return r;
		}
		
		/// <summary>
		/// With a blank path the group stays null, so SetGroups lists every VM group in the tree
		/// and SetGroupDetail2 returns empty hosts and load balancers. A path naming anything other
		/// than a category or general group makes GetGroup throw.
		/// </summary>
		public ZenvoNor.WebConnector.Models.Responses.v20120304.GroupDetail GetGroupDetail2(string groupPath) {
			
			var r = new ZenvoNor.WebConnector.Models.Responses.v20120304.GroupDetail();
			ServerGroup group = null;
			if (groupPath.IsNotBlank()) {
				group = GetGroup(groupPath, ServerGroupType.Category, ServerGroupType.General);
			}
			// true lists only general groups that have a VM model; GetGroupDetail3 passes false to
			// list categories and all general groups.
			SetGroups(r, group, true);
			SetGroupDetail2(r, group, groupPath);
			
			return r;
		}
		
		/// <summary>
		/// Fills the 2012 fields first and then adds type, tenant id, machine type, resource pool
		/// and optimized startup on the same GroupDetail2013 object.
		/// </summary>
		public ZenvoNor.WebConnector.Models.Responses.v20130406.GroupDetail GetGroupDetail3(string groupPath) {
			var r = new ZenvoNor.WebConnector.Models.Responses.v20130406.GroupDetail();
			ServerGroup group = null;
			if (groupPath.IsNotBlank()) {
				group = GetGroup(groupPath, ServerGroupType.Category, ServerGroupType.General);
			}
			SetGroups(r, group, false);
			SetGroupDetail2(r, group, groupPath);
			SetGroupDetail3(r, group, groupPath);
			
			return r;
		}
		
		internal void SetGroupDetail2(GroupDetail2012 r, ServerGroup group, string groupPath) {
			var loadBalancerLogic = this.LogicFactory.Get<ILoadBalancerLogic>();
			
			// Both collections are replaced before the null check, so the root and category
			// responses still carry empty collections.
			r.Hosts = new ZenvoNor.WebConnector.Models.Responses.v20110902.Hosts();
			r.LoadBalancers = new StringCollection();
			
			if (group == null){
				return;
			}
			
			r.DeploymentManager = group.DpmManagerIpAddress.SafeToString();
			
			// Categories, tenants included, stop after the deployment manager address; OS type,
			// load balancers, monitoring and hosts apply only to general groups.
			if (group.Type == ServerGroupType.Category) {
				return;
			}
			
			r.OSType = ToOSTypeName(group.OperatingSystemType);
			r.LoadBalancers = loadBalancerLogic.EnumerateLoadBalancerGroupPaths(group);
			
			// Here r is GroupDetail2012, so the richer overload runs and also sets the profile
			// name and the manager credentials.
			SetMonitoringProfile(r, group);
			SetHosts(r, group, groupPath);
		}
		
		internal void SetGroupDetail3(GroupDetail2013 r, ServerGroup group, string groupPath) {
			// A blank path gives a null group, and then none of the GroupDetail2013 fields are
			// added.
			if (group == null) {
				return;
			}
			
			var type = group.GetWebGroupType();
			r.Type = type.ToString();
			// The tenant id is copied only when the group maps to the Tenant web type; plain
			// categories leave it unset.
			if (type == WebGroupType.Tenant) {
				r.TenantID = group.TenantId;
			}
			
			// SetMachineType returns early for anything but a general group, whereas the resource
			// pool and optimized startup are filled for every type.
			SetMachineType(r, group, groupPath);
			SetResourcePool(r, group, groupPath);
			
			SetOptimizedStartup(r, group, groupPath);
		}
		
		internal virtual void SetGroups(GroupDetail2012 r, ServerGroup group, bool onlyVMGroup) {
			// No group lists the whole tree, a category lists its direct children, and a general
			// group gets an empty list.
			if (group == null) {
				r.Groups = EnumerateAllGroupNames(onlyVMGroup);
				return;
			}
			if (group.Type == ServerGroupType.Category) {
				r.Groups = EnumerateSubGroupNames(group, onlyVMGroup);
				return;
			}
			r.Groups = new StringCollection();
		}
		
		internal virtual void SetHosts(GroupDetail r, ServerGroup group, string groupPath) {
			// Adds one entry per server definition that has a machine assigned; unassigned
			// definitions are skipped.
			var hostLogic = this.LogicFactory.Get<IHostLogic>();
			
			ZenvoNor.WebConnector.Models.Responses.v20110902.Host h;
			foreach (var hm in EnumerateHostDetailByGroup(group)) {
				if (!hm.IsMachineAssigned){
					continue;
				}
				
				var serverDefinition = hm.ServerDefinition;
				var machine = hm.Machine;
				
				// The host path comes from IHostLogic, combining the group path with the
				// definition's host name.
				var hostFullPath = hostLogic.GetHostFullPath(groupPath, serverDefinition.HostName);
				
				h = new ZenvoNor.WebConnector.Models.Responses.v20110902.Host() {
					Path = hostFullPath,
					UUID = machine.Uuid.ToString(),
					Status = hostLogic.GetHostStatus(machine),
					ExecuteStatus = machine.ExecuteStatus.ToLowerString(),
					Pooled = false
				};
				
				r.Hosts.Add(h);
			}
		}
		
		internal virtual void SetMonitoringProfile(GroupDetail r, ServerGroup group) {
			var monitoringLogic = this.LogicFactory.Get<IMonitoringLogic>();
			
			var profile = monitoringLogic.GetMonitoringProfile(group);
			r.EnableMonitoring = monitoringLogic.IsMonitoringEnabled(profile);
			r.MonitoringInterval = monitoringLogic.GetMonitoringIntervalString(profile);
		}
		
		/// <summary>
		/// Fills the monitoring fields only when the profile is enabled; with monitoring off, the
		/// interval, profile name and credentials keep their defaults.
		/// </summary>
		internal void SetMonitoringProfile(GroupDetail2012 r, ServerGroup group) {
			var monitoringLogic = this.LogicFactory.Get<IMonitoringLogic>();
			
			var profile = monitoringLogic.GetMonitoringProfile(group);
			r.EnableMonitoring = monitoringLogic.IsMonitoringEnabled(profile);
			if (r.EnableMonitoring) {
				r.MonitoringInterval = monitoringLogic.GetMonitoringIntervalString(profile);
				// The profile name is copied only when a profile exists and its name is not blank.
				if (profile != null && profile.Name.IsNotBlank()) {
					r.MonitoringProfile = profile.Name;
				}
				// The manager address, account and password come from an endpoint built from the
				// same profile.
				var p = new SysmonEndPoint(profile);
				r.MonitoringManager = p.GetEndPointAddress();
				r.MonitoringAccount = p.Account;
				r.MonitoringPassword = p.Password;
			}
		}
		
		// An OS type by the name this API reads it under (WebOSType, as UpdateOrCreateGroup reads OSType):
		// OperatingSystemType's own name is Mono's pick among its other versions' spellings (LinuxOrUnix, ...).
		internal static string ToOSTypeName(OperatingSystemType osType) {
			// The enum is matched by its integer value: if that number is defined in
			// CaltetixOSType, that member's name is returned; otherwise the OperatingSystemType
			// name is the fallback, so an unmapped value still yields a name.
			return Enum.IsDefined(typeof(CaltetixOSType), (int)osType) ? ((CaltetixOSType)osType).ToString() : osType.ToString();
		}
		
		internal void SetMachineType(GroupDetail2013 r, ServerGroup group, string groupPath) {
			// Only general groups carry a machine type; categories leave MachineType unset.
			if (group.Type != ServerGroupType.General) {
				return;
			}
			// The first model decides the type. A group with no model logs a warning and reports
			// Unknown instead of failing the whole request.
			var model = EnumerateModel(group).FirstOrDefault();
			if (model == null) {
				Logger.Warn("Model not found: group={0} ({1})", groupPath, group.Identifier);
				r.MachineType = ServerGroupType.Unknown.ToString();
				return;
			}
			
			var machineType = default(ServerGroupType);
			
			// EnumerateModel keeps only Physical, VM and VMServer models, which are the three
			// types passed through unchanged.
			switch (model.Type) {
			case ServerGroupType.Physical:
			case ServerGroupType.VM:
			case ServerGroupType.VMServer:
				machineType = model.Type;
				break;
			default:
				Logger.Warn("Invalid model type: {0}", model.Type);
				machineType = ServerGroupType.Unknown;
				break;
			}
			
			// by the name the PUT reads (WebMachineType), as ToOSTypeName does: ToString gives Mono's pick among other versions' names (VmGroup)
			r.MachineType = Enum.IsDefined(typeof(WebMachineType), (int)machineType) ? ((WebMachineType)machineType).ToString() : machineType.ToString();
		}
		
		internal void SetResourcePool(GroupDetail2013 r, ServerGroup group, string groupPath) {
			var resourcePoolLogic = this.LogicFactory.Get<IResourcePoolLogic>();
			// ResourceGroupId is Guid.Empty when no pool was set (see SetResourcePool), and the
			// looked-up path is passed through as is.
			r.ResourcePool = resourcePoolLogic.GetResourcePoolPath(group.ResourceGroupId);
		}
		
		internal void SetOptimizedStartup(GroupDetail2013 r, ServerGroup group, string groupPath) {
			// Groups without extended parameters leave OptimizedStartup untouched.
			if (group.ExtendedParameters == null) {
				return;
			}
			
			// A stored "Enabled" or "Disabled" becomes the lower-cased web enum name; an empty
			// string, a missing key or any other text yields null.
			switch (group.ExtendedParameters.SafeGetValue(KeyOptimizedStartup)) {
			case ValueOptimizedStartupEnabled:
				r.OptimizedStartup = CaltetixOptimizedStartupType.Enable.ToLowerString();
				break;
			case ValueOptimizedStartupDisabled:
				r.OptimizedStartup = CaltetixOptimizedStartupType.Disable.ToLowerString();
				break;
			default:
				r.OptimizedStartup = null;
				break;
			}
		}
		
		public ServerGroup GetGroup(Guid groupId) {
			// Opens its own transaction for a single lookup; use the session overload to share one
			// transaction.
			using (var tr = Cmdb.Default.GetTransaction()) {
				return GetGroup(tr, groupId);
			}
		}
		
		public ServerGroup GetGroup(Transaction session, Guid groupId) {
			// Only general groups are accepted by id; categories and models are reported as not
			// found.
			return GetGroup(session, groupId,
				ServerGroupType.General
			);
		}
		
		public ServerGroup GetGroup(string fullPath) {
			return GetGroup(fullPath,
				ServerGroupType.General
			);
		}
		
		internal ServerGroup GetGroup(string fullPath, params ServerGroupType[] expectedGroupTypes) {
			// GetServerGroup already throws for unknown paths; a group of an unlisted type is
			// rejected with its actual type and subtype.
			var group = GetServerGroup(fullPath);
			if (!expectedGroupTypes.Contains(group.Type)) {
				throw new HttpGroupNotFoundException(fullPath, group.Type, group.SubType);
			}
			return group;
		}
		
		internal ServerGroup GetCategory(string fullPath) {
			
			ServerGroup group = null;
			
			// An unknown path is rethrown as category-not-found, and a group of another type is
			// rejected the same way, so callers see one category error for both cases.
			try {
				group = GetServerGroup(fullPath);
			} catch (HttpGroupNotFoundException) {
				throw new HttpCategoryNotFoundException(fullPath);
			}
			
			if (group.Type != ServerGroupType.Category) {
				throw new HttpCategoryNotFoundException(fullPath, group.Type, group.SubType);
			}
			return group;
		}
		
		public ServerGroup GetVMServerModel(string fullPath) {
			
			// Accepts a VM server model itself, or a general group whose VM server model is looked
			// up; any other type is reported as not found.
			var group = GetServerGroup(fullPath);
			if (group.Type == ServerGroupType.VMServer) {
				return group;
			}
			
			if (group.Type == ServerGroupType.General) {
				return GetVMServerModel(group);
			}
			
			throw new HttpGroupNotFoundException(fullPath, group.Type, group.SubType);
		}
		
		public ServerGroup GetVMServerModel(ServerGroup group) {
			return GetModel(group, ServerGroupType.VMServer);
		}
		
		internal ServerGroup GetModel(ServerGroup group, ServerGroupType modelType) {
			var allModels = EnumerateModel(group);
			// Models of the requested type prefer a container subtype; for example, [VMServer,
			// VMServer(Container)] with VMServer requested returns the container, and without a
			// container the first match is returned.
			var models = allModels.Where(e => e.Type == modelType);
			
			if (models.IsNotEmpty()) {
				return models.FirstOrDefault(e => e.SubType == ServerGroupSubType.Container) ?? models.FirstOrDefault();
			}
			
			// The path is computed only on the failure path. A model of another type gives
			// not-found naming both types, and no model at all gives model-not-configured.
			var fullPath = GetGroupFullPath(group);
			
			var actualModel = allModels.FirstOrDefault(e => e.Type != modelType);
			
			if (actualModel != null) {
				throw new HttpGroupNotFoundException(fullPath, modelType, actualModel.Type);
			}
			throw new HttpModelNotConfiguredException(fullPath, modelType);
		}
		
		public ServerGroup GetDefaultModel(ServerGroup group) {
			var allModels = EnumerateModel(group);
			
			// A group without models throws model-not-configured with the group's own type.
			// Otherwise a container model takes precedence over list order.
			if (allModels.Count() == 0) {
				throw new HttpModelNotConfiguredException(GetGroupFullPath(group.Identifier), group.Type);
			}
			
			var container = allModels.FirstOrDefault(e => e.SubType == ServerGroupSubType.Container);
			if (container != null){
				return container;
			}
			return allModels.First();
		}
		
		public ServerGroup GetServerGroup(string fullPath) {
			try {
				// Slashes in the web path are turned into backslashes for the data-access lookup,
				// and an ArgumentException from it becomes not-found carrying the original path.
				return ZenvoNor.DataAccess.ServerGroup.GetGroupFromFullPath(
						fullPath.MapSlashToBackSlash()
						).ToUcModel();
			} catch (ArgumentException e) {
				throw new HttpGroupNotFoundException(fullPath, e);
			}
		}
		
		public ServerGroup GetServerGroup(Transaction session, Guid groupId) {
			// Reads by id through the caller's session; a missing record is reported by its id,
			// since no path is known.
			var group = session.GetDao<ConfigurationManagement.Dao.ServerGroup>().Read(groupId);
			if (group == null) {
				throw new HttpGroupNotFoundException(groupId.ToString());
			}
			return group.ToUcModel();
		}
		
		internal ServerGroup GetGroup(Transaction session, Guid groupId, params ServerGroupType[] expectedGroupTypes) {
			var group = GetServerGroup(session, groupId);
			if (!expectedGroupTypes.Contains(group.Type)) {
				// On a type mismatch the path is resolved through the same session, so the error
				// names the group by path.
				throw new HttpGroupNotFoundException(GetGroupFullPath(session, groupId), group.Type, group.SubType);
			}
			return group;
		}
		
		public ServerGroup GetVMGroup(string groupPath) {
			var r = GetGroup(groupPath);
			// Throws unless the general group has a VM model.
			ValidateVMModelGroup(groupPath, r);
			return r;
		}
		
		public ServerGroup GetVMGroup(Guid groupId) {
			var r = GetGroup(groupId);
			// Passing null makes ValidateGroupModel resolve the path itself, and only if it must
			// report an error.
			ValidateVMModelGroup(null, r);
			return r;
		}
		
		public ServerGroup GetTenant(string groupPath) {
			// A tenant is a top-level category with a non-blank tenant id; for example, "/t1/web"
			// resolves to the root "t1", which must be such a category.
			var group = GetRootGroupByGroupFullPath(groupPath);
			if (group.Type != ServerGroupType.Category || group.TenantId.IsBlank()) {
				throw new HttpTenantNotFoundException(groupPath, group.Type, group.SubType);
			}
			return group;
		}
		
		public ServerGroup GetRootGroupByGroupFullPath(string groupPath) {
			using (var tr = Cmdb.Default.GetTransaction()) {
				return GetRootGroupByGroupFullPath(tr, groupPath); 
			}
		}
		
		public ServerGroup GetRootGroupByGroupFullPath(Transaction session, string groupPath) {
			// The root group is the first segment of the path.
			var root = (groupPath ?? string.Empty).MapSlashToBackSlash().Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
			// A path with no segments, such as "/" or null, yields no root and is reported as not
			// found.
			var group = root == null ? null : ZenvoNor.DataAccess.ServerGroup.GetGroupFromPath(root, session);
			if (group == null) {
				throw new HttpGroupNotFoundException(groupPath);
			}
			return group.ToUcModel();
		}
		
		public string GetGroupFullPathByTenantId(Transaction session, string tenantId) {
			// A tenant is a root category carrying the tenant id.
			var tenant = session.GetDao<ConfigurationManagement.Dao.ServerGroup>().EnumerateTop()
				.FirstOrDefault(e => e.Type == ServerGroupType.Category && e.TenantId == tenantId);
			return tenant == null ? null : GetGroupFullPath(session, tenant.Identifier);
		}
		
		public void UpdateGroup(ServerGroup currentGroup, string groupPath, Models.Requests.v20160708.UpdateOrCreateGroup req, ZenvoNor.WebConnector.Base.ApiVersion ver) {
			
			WebGroupType type;
			ServerGroupType modelType;
			// The web group type of an existing group cannot change; a request for another type is
			// rejected before anything is modified.
			ParseGroupAndModelType(req, ver, out type, out modelType);
			
			Logger.Info("Update {0}: {1}", type, groupPath);
			{
				var t = currentGroup.GetWebGroupType();
				if (type != t) {
					throw new HttpInvalidArgumentException(string.Format("Cannot modify group type: {0} => {1}", t, type));
				}
			}
			
			bool update = false;
			
			// A rename moves the group to a sibling path with the new name. Any group already
			// there raises a conflict, and only the not-found exception is swallowed, meaning the
			// name is free.
			if (req.Name.IsNotBlank() && currentGroup.Name != req.Name) {
				// groupPath is reassigned, so UpdateGroupSetting later receives the renamed path.
				groupPath = PathUtils.Join(PathUtils.GetParentPath(groupPath), req.Name);
				try {
					var group = GetServerGroup(groupPath);
					throw new HttpGroupConflictException(groupPath, group.Type, group.SubType);
				}catch(HttpGroupNotFoundException){
				}
				currentGroup.Name = req.Name;
				update = true;
			}
			
			if (SetDpmManagerIpAddress(currentGroup, type, modelType, req)){
				update = true;
			}
			
			// The setters only record changes. The group record is written once if any field
			// changed, while optimized startup is written through its own placement call.
			bool updatePlacement = false;
			
			// Optimized startup and the resource pool exist only from ApiVersion.v20130406 on;
			// older requests leave them untouched.
			if (ver >= ApiVersion.v20130406){
				if (SetOptimizedStartup(currentGroup, type, modelType, req)){
					updatePlacement = true;
				}
				
				if (SetResourcePool(currentGroup, type, modelType, req)){
					update = true;
				}
			}
			
			Guid[] lbGroupIds = null;
			SysmonEndPoint sysmonEndPoint = null;
			
			// Load balancer ids are resolved before any write, so a bad load balancer path throws
			// before the group is changed.
			if (type == WebGroupType.Group) {
				lbGroupIds = GetLoadBalancerGroupIds(req.LoadBalancers);
				sysmonEndPoint = GetSysmonEndPoint(req);
			}
			
			if (update) {
				Client.UpdateGroup(currentGroup, false);
			}
			if (updatePlacement){
				Client.SetOptimizedPlacement(currentGroup.Identifier, currentGroup.ExtendedParameters);
			}
			
			if (type == WebGroupType.Group) {
				UpdateGroupSetting(groupPath, currentGroup, lbGroupIds, sysmonEndPoint, modelType, req, ver);
			}
		}
		
		public void CreateGroup(string groupPath, Models.Requests.v20160708.UpdateOrCreateGroup req, ApiVersion ver) {
			
			WebGroupType type;
			ServerGroupType modelType;
			ParseGroupAndModelType(req, ver, out type, out modelType);
			
			Logger.Info("Create {0}: {1}", type, groupPath);
			
			// The group's name is the last path segment; its type and parent come from the
			// type-specific setter below.
			string name = PathUtils.GetBaseName(groupPath);
			var group = new ServerGroup() {
				Name = name,
			};
			
			// Tenants require TenantID and general groups require OSType; categories need neither.
			if (type == WebGroupType.Tenant) {
				BaseValidator.ValidateNotBlank(req.TenantID, "TenantID");
				SetTenant(groupPath, group, req);
			}else if (type == WebGroupType.Category) {
				SetCategory(groupPath, group, req);
			}else {
				BaseValidator.ValidateNotBlank(req.OSType, "OSType");
				SetGeneralGroup(groupPath, group, req);
			}
			
			SetDpmManagerIpAddress(group, type, modelType, req);
			
			if (ver >= ApiVersion.v20130406) {
				SetOptimizedStartup(group, type, modelType, req);
			}
			
			// Ordinary groups are created together with a model of the parsed machine type and
			// re-read by path, so the later steps use the stored identifier.
			if (type == WebGroupType.Group) {
				
				var lbGroupIds = GetLoadBalancerGroupIds(req.LoadBalancers);
				var sysmonEndPoint = GetSysmonEndPoint(req);
				
				var m = new UcModel.ServerGroup() {
					Type = modelType
				};
				
				Client.CreateGroupAndModel(group, m);
				var newGroup = GetGroup(groupPath);
				
				var update = false;
				if (ver >= ApiVersion.v20130406) {
					// The pool is set only after creation, because its lookup takes the group's
					// identifier.
					update = SetResourcePool(newGroup, type, modelType, req);
				}
				
				if (update) {
					Client.UpdateGroup(newGroup, false);
				}
				
				UpdateGroupSetting(groupPath, newGroup, lbGroupIds, sysmonEndPoint, modelType, req, ver);
				
			}else {
				if (ver >= ApiVersion.v20130406) {
					// Categories and tenants get their pool before the single CreateGroup call.
					SetResourcePool(group, type, modelType, req);
				}
				Client.CreateGroup(group);
			}
		}
		
		private void ParseGroupAndModelType(ZenvoNor.WebConnector.Models.Requests.v20130406.UpdateOrCreateGroup req, ZenvoNor.WebConnector.Base.ApiVersion ver, out WebGroupType type, out ServerGroupType modelType) {
			// Requests before v20130406 have no type fields and are treated as ordinary groups
			// with a VM model.
			type = WebGroupType.Group;
			modelType = ServerGroupType.VM;
			
			if (ver < ApiVersion.v20130406){
				return;
			}
			
			type = req.Type.ToEnum<WebGroupType>("Type");
			
			if (type == WebGroupType.Group) {
				BaseValidator.ValidateNotBlank(req.MachineType, "MachineType");
				// The web machine type is converted to ServerGroupType by its numeric value. For
				// tenants and categories, modelType stays VM.
				modelType = (ServerGroupType)req.MachineType.ToEnum<CaltetixMachineType>("MachineType");
			}
		}
		
		internal void SetTenant(string groupPath, ServerGroup group, UpdateOrCreateGroup req) {
			
			string parentPath = PathUtils.GetParentPath(groupPath);
			
			// Tenants may only be created directly under the root; they are stored as organization
			// categories that carry the tenant id.
			if (parentPath != "/") {
				throw new HttpInvalidArgumentException(
					string.Format("Cannot create Tenant under {0}", parentPath)
				);
			}
			
			group.Type = ServerGroupType.Category;
			group.SubType = ServerGroupSubType.Organization;
			group.TenantId = req.TenantID;
		}
		
		internal void SetCategory(string groupPath, ServerGroup group, UpdateOrCreateGroup req) {
			group.Type = ServerGroupType.Category;
			// GetParentGroupId throws unless the parent is the root or an existing category.
			group.ParentGroupId = GetParentGroupId(groupPath);
		}
		
		internal void SetGeneralGroup(string groupPath, ServerGroup group, UpdateOrCreateGroup req) {
			
			OperatingSystemType osType = (OperatingSystemType)req.OSType.ToEnum<CaltetixOSType>("OSType");
			
			group.Type = ServerGroupType.General;
			group.ParentGroupId = GetParentGroupId(groupPath);
			group.OperatingSystemType = osType;
			// These are fixed defaults for a new general group: priority 1, pool search limited to
			// the group, and scale-out only for WindowsServer and Linux.
			group.Priority = 1;
			group.PoolServerSearchMode = ZenvoNor.PoolRange.GroupOnly;
			group.ScaleOutGroup = (osType == OperatingSystemType.WindowsServer || osType == OperatingSystemType.Linux);
		}
		
		
		internal void UpdateGroupSetting(
			string groupPath,
			UcModel.ServerGroup group,
			Guid[] lbgroupIds,
			SysmonEndPoint sysmonEndPoint,
			ServerGroupType modelType,
			Models.Requests.v20160708.UpdateOrCreateGroup req,
			ApiVersion ver
		) {
			
			// Runs after the group exists: load balancer bindings first, then the monitoring
			// profile, then alive monitoring from ApiVersion.v20160708.
			Client.UpdateServerGroupLoadBalancerGroupSetting(
				group.Identifier,
				lbgroupIds
			);
			
			TimeSpan? interval = null;
			// The interval is parsed only with monitoring enabled; a value of TimeSpan.Zero or
			// below throws, while a missing value passes null through.
			if (req.EnableMonitoring) {
				var t = req.MonitoringInterval.SafeToTimeSpan("MonitoringInterval");
				if (t.HasValue && t <= TimeSpan.Zero){
					throw new HttpInvalidIntervalException("MonitoringInterval", t.Value);
				}
				interval = t;
			}
			
			var mon = LogicFactory.Get<IMonitoringLogic>();
			
			mon.SetMonitoringProfile(
				group, req.EnableMonitoring,
				req.MonitoringProfile,
				interval,
				sysmonEndPoint
			);
			
			if (ver >= ApiVersion.v20160708) {
				var am = LogicFactory.Get<IAliveMonitorLogic>();
				am.UpdateAliveMonitorSetting(groupPath, group, modelType, req.AliveMonitor);
			}
		}
		
		internal bool SetOptimizedStartup(ServerGroup group, WebGroupType type, ServerGroupType modelType, UpdateOrCreateGroup req) {
			// Reports a change only when the stored value differs. For example, a request of
			// Enable on a group already storing "Enabled" returns false and leaves the parameters
			// as they are.
			var optimizedStartup = ParseOptimizedStartupParameter(type, modelType, req.OptimizedStartup);
			
			if (group.ExtendedParameters.SafeGetValue(KeyOptimizedStartup) == optimizedStartup) {
				return false;
			}
			
			group.ExtendedParameters[KeyOptimizedStartup] = optimizedStartup;
			return true;
		}
		
		internal string ParseOptimizedStartupParameter(WebGroupType type, ServerGroupType modelType, string req) {
			// Returns null for ordinary groups without a VM model and the empty string for a blank
			// request; otherwise it returns the stored spelling of the parsed value.
			if (type == WebGroupType.Group && modelType != ServerGroupType.VM) {
				return null;
			}
			
			if (req.IsBlank()){
				return ValueOptimizedStartupNone;
			}
			
			switch (req.ToEnum<CaltetixOptimizedStartupType>(KeyOptimizedStartup)) {
			case CaltetixOptimizedStartupType.Enable:
				return ValueOptimizedStartupEnabled;
			case CaltetixOptimizedStartupType.Disable:
				return ValueOptimizedStartupDisabled;
			default:
				return ValueOptimizedStartupNone;
			}
		}
		
		internal bool SetDpmManagerIpAddress(ServerGroup group, WebGroupType type, ServerGroupType modelType, UpdateOrCreateGroup req) {
			IPAddress ip = null;
			// Only tenants, categories and VM groups take a deployment manager; for other groups
			// the address is set to null, as it is for a blank name.
			if (type != WebGroupType.Group || modelType == ServerGroupType.VM) {
				ip = GetDpmManagerIpAddress(req.DeploymentManager);
			}
			
			if (group.DpmManagerIpAddress == ip) {
				return false;
			}
			
			group.DpmManagerIpAddress = ip;
			
			return true;
		}
		
		internal bool SetResourcePool(ServerGroup group, WebGroupType type, ServerGroupType modelType, UpdateOrCreateGroup req) {
			Guid resourcePoolId = Guid.Empty;
			// Only tenants, categories and VM groups can hold a pool; others are set to
			// Guid.Empty.
			if (type != WebGroupType.Group || modelType == ServerGroupType.VM) {
				resourcePoolId = GetAvailableResourcePoolId(group.Identifier, req.ResourcePool, type);
			}
			
			if (group.ResourceGroupId == resourcePoolId) {
				return false;
			}
			
			group.ResourceGroupId = resourcePoolId;
			
			return true;
		}
		
		internal Guid GetParentGroupId(string groupPath) {
			string parentPath = PathUtils.GetParentPath(groupPath);
			// Top-level groups get Guid.Empty as their parent; a deeper group needs an existing
			// category as its parent, or GetCategory throws.
			if (parentPath == "/") {
				return Guid.Empty;
			}
			return GetCategory(parentPath).Identifier;
		}
		
		internal Guid GetAvailableResourcePoolId(Guid parentGroupId, string resourcePoolPath, WebGroupType type) {
			// Tenants never get a pool and a blank path means none. A pool the logic does not
			// return also yields Guid.Empty rather than an error.
			if (type == WebGroupType.Tenant || resourcePoolPath.IsBlank()) {
				return Guid.Empty;
			}
			var resourcePoolLogic = LogicFactory.Get<IResourcePoolLogic>();
			// The last argument tells the pool logic whether the group being set is a category.
			var resourcePool = resourcePoolLogic.GetAvailableResourcePool(parentGroupId, resourcePoolPath, type == WebGroupType.Category);
			if (resourcePool != null) {
				return resourcePool.Identifier;
			}
			return Guid.Empty;
		}
		
		internal IPAddress GetDpmManagerIpAddress(string name) {
			// A blank name gives null, which clears the group's address in SetDpmManagerIpAddress.
			if (name.IsBlank()){
				return null;
			}
			
			var dpmLogic = LogicFactory.Get<IManagerLogic>();
			var ip = dpmLogic.GetDpmManager(name).IpAddress;
			
			return ip;
		}
		
		internal SysmonEndPoint GetSysmonEndPoint(Models.Requests.v20120304.UpdateOrCreateGroup req) {
			var monitoringLogic = LogicFactory.Get<IMonitoringLogic>();
			var p = monitoringLogic.GetSysmonEndPoint(
				req.EnableMonitoring,
				req.MonitoringManager,
				req.MonitoringAccount,
				req.MonitoringPassword
			);
			return p;
		}
		
		public void ValidateVMServerModelGroup(string parentPath, ServerGroup parent) {
			ValidateGroupModel(parentPath, parent, ServerGroupType.VMServer);
		}
		
		internal void ValidateVMModelGroup(string parentPath, ServerGroup parent) {
			ValidateGroupModel(parentPath, parent, ServerGroupType.VM);
		}
		
		internal void ValidateGroupModel(string parentPath, ServerGroup parent, ServerGroupType modelType) {
			// Passes if any model has the wanted type. Otherwise a model of another type gives
			// not-found naming both types, and no model gives model-not-configured.
			var models = EnumerateModel(parent);
			
			if (models.Any(e => e.Type == modelType)) {
				return;
			}
			
			// The path is computed only when an error must be reported.
			if (parentPath == null) {
				parentPath = GetGroupFullPath(parent);
			}
			var actualModel = models.FirstOrDefault(e => e.Type != modelType);
			
			if (actualModel != null) {
				throw new HttpGroupNotFoundException(parentPath, modelType, actualModel.Type);
			}
			throw new HttpModelNotConfiguredException(parentPath, modelType);
		}
		
		public void DeleteGroup(string groupPath) {
			
			ServerGroup group = null;
			
			// Deleting an unknown path is logged and treated as done.
			try {
				group = GetServerGroup(groupPath);
			} catch (HttpGroupNotFoundException) {
				Logger.Info("Group not found: {0}", groupPath);
				return;
			}
			
			try {
				Client.DeleteGroup(group.Identifier);
			} catch (FaultException<ExecuteException> e) {
				Logger.Exception(e, "Failed to delete group: {0}", groupPath);
				throw new HttpGroupInUseException(groupPath);
			}
		}
		
		/// <summary>
		/// The model groups (physical, VM and VM server models) under a general group.
		/// </summary>
		internal IEnumerable<ServerGroup> EnumerateModel(ServerGroup group) {
			// ToList materializes the models, so callers such as GetModel can enumerate them
			// several times with one data-access call.
			return ZenvoNor.DataAccess.ServerGroup.Enumerate(group)
				.Where(e => e.Type == ServerGroupType.Physical || e.Type == ServerGroupType.VM || e.Type == ServerGroupType.VMServer)
				.Select(e => e.ToUcModel())
				.ToList();
		}
		
		/// <summary>
		/// The full paths of every category and group (only the groups with a VM model when
		/// onlyVMGroup is set).
		/// </summary>
		internal StringCollection EnumerateAllGroupNames(bool onlyVMGroup) {
			using (var tr = Cmdb.Default.GetTransaction()) {
				var r = new StringCollection();
				// Walks breadth-first from the top-level groups, expanding only categories and
				// sharing one transaction for all path lookups.
				var pending = new Queue<ServerGroup>(ZenvoNor.DataAccess.ServerGroup.EnumerateTop());
				while (pending.Count > 0) {
					var group = pending.Dequeue();
					if (group.Type == ServerGroupType.Category) {
						foreach (var sub in ZenvoNor.DataAccess.ServerGroup.Enumerate(group)) {
							pending.Enqueue(sub);
						}
					}
					if (IsListedGroup(group, onlyVMGroup)) {
						r.Add(GetGroupFullPath(tr, group.Identifier).MapBackSlashToSlash());
					}
				}
				// The ordinal sort compares character codes, so "/B" comes before "/a".
				r.Sort(StringComparer.Ordinal);
				return r;
			}
		}
		
		/// <summary>
		/// The full paths of the category's own categories and groups.
		/// </summary>
		internal StringCollection EnumerateSubGroupNames(ServerGroup category, bool onlyVMGroup) {
			using (var tr = Cmdb.Default.GetTransaction()) {
				var r = new StringCollection();
				// Direct children only; subcategories are listed but not descended into.
				foreach (var group in ZenvoNor.DataAccess.ServerGroup.Enumerate(category)) {
					if (IsListedGroup(group, onlyVMGroup)) {
						r.Add(GetGroupFullPath(tr, group.Identifier).MapBackSlashToSlash());
					}
				}
				r.Sort(StringComparer.Ordinal);
				return r;
			}
		}
		
		internal bool IsListedGroup(ServerGroup group, bool onlyVMGroup) {
			// With onlyVMGroup, only general groups that have a VM model count; otherwise
			// categories and general groups count, which excludes model groups.
			if (onlyVMGroup) {
				return group.Type == ServerGroupType.General && EnumerateVMModel(group).Any();
			}
			return group.Type == ServerGroupType.Category || group.Type == ServerGroupType.General;
		}
		
		/// <summary>
		/// The load balancer groups named "load balancer/group" (none when none are given).
		/// </summary>
		internal Guid[] GetLoadBalancerGroupIds(StringCollection loadBalancers) {
			if (loadBalancers == null) {
				return new Guid[0];
			}
			var logic = LogicFactory.Get<ILoadBalancerLogic>();
			// The split is on the first slash only, so "lb1/g/x" names group "g/x" on lb1. ToArray
			// runs every lookup here, so one bad entry fails the whole list.
			return loadBalancers.Select(path => {
				var names = path.Split(new[] { '/' }, 2);
				if (names.Length != 2) {
					throw new HttpInvalidArgumentException(string.Format("Invalid load balancer group: {0}", path));
				}
				var models = logic.FindLoadBalancerGroup(names[0], names[1]);
				if (models.LoadBalancerGroup == null) {
					throw new HttpLoadBalancerGroupNotFoundException(names[0], names[1]);
				}
				return models.LoadBalancerGroup.Identifier;
			}).ToArray();
		}
		
		internal IEnumerable<ServerGroup> EnumerateVMModel(ServerGroup group) {
			return EnumerateModel(group).Where(e => e.Type == ServerGroupType.VM);
		}
		
		public string GetGroupFullPath(ServerGroup group) {
			// A null group or an empty identifier returns null instead of performing a lookup.
			if (group == null || group.Identifier.IsEmpty()) {
				return null;
			}
			return GetGroupFullPath(group.Identifier);
		}
		
		public string GetGroupFullPath(Guid groupId) {
			using (var tr = Cmdb.Default.GetTransaction()){
				return GetGroupFullPath(tr, groupId);
			}
		}
		
		public string GetGroupFullPath(Transaction session, Guid groupId) {
			// Paths are resolved through the CmdbCache for server groups, using the caller's
			// session.
			return CmdbCache.Of<WebConnector.Cache.ServerGroup>().GetGroupFullPath(session, groupId);
		}
		
		public IEnumerable<ZenvoNor.WebConnector.Models.HostModels> EnumerateHostDetailByGroup(ServerGroup group) {
			// Wraps each entry returned by Client in HostModels and materializes the list for
			// SetHosts.
			var hashMap = Client.EnumerateHostDetailByGroupId(group.Identifier);
			return hashMap.Select (
				e => new ZenvoNor.WebConnector.Models.HostModels(e)
			).ToList();
		}
		
		public UcModel.MachineProfile GetMachineProfile(ServerGroup group) {
			using (var tr = Cmdb.Default.GetTransaction())
			{
				var mprDao = tr.GetDao<ConfigurationManagement.Dao.MachineProfile>();
				// The profile is read with ExtendedParameterFlag switched off on this DAO.
				mprDao.ExtendedParameterFlag = false;
				var cmdbMachineProfile = mprDao.GetMachineProfile(group.ToCmdbModel());
				var ucMachineProfile = cmdbMachineProfile.ToUcModel();
				// When the conversion yields null, a default profile sourced from the group itself
				// is returned: ComputerSystem for a general group and VMModelSetting for any other
				// type.
				return ucMachineProfile ?? new UcModel.MachineProfile {
					ComputerSystemProfile = new UcModel.ComputerSystemProfile {
						SourceName = group.Name,
						Source = (group.Type == ServerGroupType.General) ?
							ProfileSource.ComputerSystem : ProfileSource.VMModelSetting
					}
				};
			}
		}
	}
}

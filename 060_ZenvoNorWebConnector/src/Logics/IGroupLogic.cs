/*
 * Server group contract covering lookup by id, path or within a transaction, version-specific
 * detail views, creation, update and deletion, building full paths, and access to each group's
 * machine profile and host details.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using m = ZenvoNor.WebConnector.Models;
using mr = ZenvoNor.WebConnector.Models.Responses;
using ms = ZenvoNor.WebConnector.Models.Common;
using mf = ZenvoNor.WebConnector.Models.Requests;
using ZenvoNor.WebConnector.Base;

namespace ZenvoNor.WebConnector.Logics
{
	public interface IGroupLogic : ILogic
	{
		/// <summary>
		/// Each GetGroupDetail variant returns the GroupDetail model of a different API version:
		/// v20110902, v20120304 and v20130406, in that order.
		/// </summary>
		ZenvoNor.WebConnector.Models.Responses.v20110902.GroupDetail GetGroupDetail(string groupPath);
		ZenvoNor.WebConnector.Models.Responses.v20120304.GroupDetail GetGroupDetail2(string groupPath);
		ZenvoNor.WebConnector.Models.Responses.v20130406.GroupDetail GetGroupDetail3(string groupPath);

		ZenvoNor.Model.ServerGroup GetGroup(Guid groupId);
		/// <summary>
		/// Overloads that take a Transaction run the lookup with a session supplied by the caller.
		/// </summary>
		ZenvoNor.Model.ServerGroup GetGroup(Transaction session, Guid groupId);
		ZenvoNor.Model.ServerGroup GetGroup(string fullPath);
		ZenvoNor.Model.ServerGroup GetVMServerModel(string fullPath);
		ZenvoNor.Model.ServerGroup GetVMServerModel(ServerGroup group);
		ZenvoNor.Model.ServerGroup GetDefaultModel(ServerGroup group);
		ZenvoNor.Model.ServerGroup GetServerGroup(string fullPath);
		ZenvoNor.Model.ServerGroup GetServerGroup(Transaction session, Guid groupId);
		ZenvoNor.Model.ServerGroup GetVMGroup(string groupPath);
		ZenvoNor.Model.ServerGroup GetVMGroup(Guid groupId);
		ZenvoNor.Model.ServerGroup GetTenant(string groupPath);
		ZenvoNor.Model.ServerGroup GetRootGroupByGroupFullPath(string groupPath);
		ZenvoNor.Model.ServerGroup GetRootGroupByGroupFullPath(Transaction session, string groupPath);
		/// <summary>
		/// Update and create share the v20160708 request model and take the caller's ApiVersion
		/// alongside it.
		/// </summary>
		void UpdateGroup(ServerGroup currentGroup, string groupPath, mf.v20160708.UpdateOrCreateGroup req, ApiVersion ver);
		void CreateGroup(string groupPath, mf.v20160708.UpdateOrCreateGroup req, ApiVersion ver);
		void ValidateVMServerModelGroup(string parentPath, ZenvoNor.Model.ServerGroup parent);
		void DeleteGroup(string groupPath);
		/// <summary>
		/// Full paths can be built from a group model, from a group id with or without a session,
		/// or from a tenant id within a session.
		/// </summary>
		string GetGroupFullPath(ServerGroup group);
		string GetGroupFullPath(Guid groupId);
		string GetGroupFullPath(Transaction session, Guid groupId);
		string GetGroupFullPathByTenantId(Transaction session, string tenantId);
		IEnumerable<m.HostModels> EnumerateHostDetailByGroup(ServerGroup group);
		ZenvoNor.Model.MachineProfile GetMachineProfile(ServerGroup group);

	}
}

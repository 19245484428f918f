/*
 * Host contract covering version-specific detail views, lookup of host models by designator
 * string, designator model, machine UUID, machine or id, creation and deletion of host
 * definitions, reading and writing machine, host and IP profiles, and building view paths,
 * designators and full paths, with Transaction overloads for some lookups.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using m = ZenvoNor.WebConnector.Models;
using ms = ZenvoNor.WebConnector.Models.Common;
using mr = ZenvoNor.WebConnector.Models.Responses;
using b = ZenvoNor.WebConnector.Base;


namespace ZenvoNor.WebConnector.Logics
{
	public interface IHostLogic : ILogic
	{
		/// <summary>
		/// Hostの詳細情報を取得
		/// </summary>
		/// <param name="host"></param>
		/// <returns></returns>
		mr.v20110902.HostDetailBase GetHostDetail(string host);

		/// <summary>
		/// GetHostDetail2 to GetHostDetail5 keep the same signature and the v20110902
		/// HostDetailBase return type, so all their results can be handled through that base type.
		/// </summary>
		mr.v20110902.HostDetailBase GetHostDetail2(string host);
		mr.v20110902.HostDetailBase GetHostDetail3(string host);
		mr.v20110902.HostDetailBase GetHostDetail4(string host);
		mr.v20110902.HostDetailBase GetHostDetail5(string host);

		/// <summary>
		/// This overload takes only an ensureMachineAssigned flag; the other three take a
		/// MachineType and an ensureHostAssigned flag as well.
		/// </summary>
		IEnumerable<m.HostModels> EnumerateHostDetailByHostDesignator(IEnumerable<string> hosts, bool ensureMachineAssigned);
		IEnumerable<m.HostModels> EnumerateHostDetailByHostDesignator(IEnumerable<string> hosts, MachineType machineType, bool ensureMachineAssigned, bool ensureHostAssigned);
		IEnumerable<m.HostModels> EnumerateHostDetailByMachineUuid(IEnumerable<Guid> machineUuids, MachineType machineType, bool ensureMachineAssigned, bool ensureHostAssigned);
		IEnumerable<m.HostModels> EnumerateHostDetailByHostDesignator(IEnumerable<m.HostDesignator> hostDesignators, MachineType machineType, bool ensureMachineAssigned, bool ensureHostAssigned);

		// hostDesignatorとHostModels の関係が1対1なので戻り値を Dictionary にしています
		Dictionary<m.HostDesignator, m.HostModels> SearchHostDetailByHostDesignator(IEnumerable<m.HostDesignator> hostDesignators);
		/// <summary>
		/// Both id lookups take the same designator strings, returning host ids or machine ids
		/// respectively.
		/// </summary>
		Guid[] EnumerateHostIdByHostDesignator(IEnumerable<string> hosts);

		Guid[] EnumerateMachineIdByHostDesignator(IEnumerable<string> hosts);

		m.HostModels GetHostDetailByHostDesignator(string hostDesignator);
		m.HostModels GetHostDetailByHostDesignator(string hostDesignator, bool ensureMachineAssigned);

		m.HostModels GetVMByHostDesignator(string hostDesignator);
		m.HostModels GetVMServerByHostDesignator(string hostDesignator);
		m.HostModels GetHostDetailByHostDesignator(string hostDesignator, MachineType machineType, bool ensureMachineAssigned, bool ensureHostAssigned);

		m.HostModels GetHostDetail(Machine machine);
		IEnumerable<m.HostModels> EnumerateHostDetail(IEnumerable<Machine> machines);
		/// <summary>
		/// Unlike the Machine overload above, this one finds the host by id within a Transaction
		/// supplied by the caller.
		/// </summary>
		m.HostModels GetHostDetail(Transaction session, Guid hostId);

		string GetHostStatus(Machine machine);
		/// <summary>
		/// Creation takes the group as both a path and a model; its updatePassword map has the same
		/// shape as the one SetHostProfile takes.
		/// </summary>
		ServerDefinition CreateHostDefinition(string hostName, string groupPath, ServerGroup group, MachineProfile machineProfile, CustomProfile hostProfile, IEnumerable<IpAddressDefinition> addressDefinitions, Dictionary<string, bool> updatePassword);
		void DeleteHostDefinition(ServerDefinition host);
		void SetSoftwares(ZenvoNor.Model.ServerDefinition host, ZenvoNor.Model.Scenario template, IEnumerable<ZenvoNor.WebConnector.Models.ScenarioModels> softwares);

		/// <summary>
		/// Profiles read by these Get methods are written back through SetMachineProfile,
		/// SetHostProfile and UpdateIPAddressDefinitions.
		/// </summary>
		MachineProfile GetMachineProfile(ServerDefinition host);
		MachineProfile GetMachineProfile(Machine machine);
		Dictionary<int, string> GetMacAddress(Machine machine);
		CustomProfile GetHostProfile(ServerDefinition host);
		IEnumerable<IpAddressDefinition> GetIPAddressDefinitions(ServerDefinition host);

		void SetMachineProfile(ServerDefinition host, MachineProfile machineProfile);
		void SetHostProfile(ServerDefinition host, CustomProfile hostProfile, Dictionary<string, bool> updatePassword);

		void UpdateIPAddressDefinitions(ServerDefinition host, ms.v20131013.NetworkProfileRequests networkProfiles, b.ApiVersion ver);

		MachineSettings GetMachineSettings(Machine machine);
		/// <summary>
		/// View paths come back keyed by ViewType and designators as the v20131013 model, and each
		/// has a Transaction overload.
		/// </summary>
		Dictionary<ViewType, string> GetMachineViewPath(m.HostModels details);
		Dictionary<ViewType, string> GetMachineViewPath(Transaction session, m.HostModels details);
		ms.v20131013.HostDesignator GetHostDesignator(m.HostModels details);
		ms.v20131013.HostDesignator GetHostDesignator(Transaction session, m.HostModels details);

		string GetHostFullPath(ServerDefinition host);
		string GetHostFullPath(Guid groupId, string hostName);
		string GetHostFullPath(Transaction session, Guid groupId, string hostName);
		string GetHostFullPath(string groupPath, string hostName);
		mr.v20131013.HostSearchResults SearchHost(string query);
	}
}

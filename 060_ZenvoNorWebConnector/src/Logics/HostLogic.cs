/*
 * Resolves hosts and machines for the web API and manages host definitions around them. Callers
 * name hosts by designators (machine UUID or group full path). SearchHostDetailByHostDesignator
 * turns these into smart-group search conditions or group lookups, and
 * EnumerateHostDetailByHostDesignator checks each result against assignment and machine-type rules
 * before the many Get* wrappers return it. Other methods read or fill machine and host profiles,
 * derive view paths and status strings, and create, delete or update host definitions and their IP
 * address definitions through Client; CreateHostDefinition and UpdateIPAddressDefinitions run
 * fixed sequences of these calls. Group full paths are cached per instance in GroupPathCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.WebConnector.Logics.Impl.v20131013;
using ZenvoNor.WebConnector.Logics.Impl.v20140410;
using ZenvoNor.WebConnector.Models.Common.v20131013;
using ZenvoNor.WebConnector.Models.Responses.v20110902;
using ZenvoNor.WebConnector.Models.Responses.v20131013;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Utils;
using static ZenvoNor.ConfigurationManagement.Condition.ConditionUtility;
using ZenvoNor.DataAccess;

using imcdb = ZenvoNor.ConfigurationManagement.Dao;
using HostDesignator = ZenvoNor.WebConnector.Models.HostDesignator;
using MachineProfile = ZenvoNor.Model.MachineProfile;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using Machine = ZenvoNor.Model.Machine;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using Scenario = ZenvoNor.Model.Scenario;

namespace ZenvoNor.WebConnector.Logics
{
#region Host Data Manegement Logic

	public partial class HostLogic : LogicBase, IHostLogic
	{
		/// <summary>
		/// Each GetHostDetail variant hands the host to the detail builder of one API version
		/// package, the suffix picking a later package; all of them return the shared
		/// HostDetailBase type.
		/// </summary>
		public ZenvoNor.WebConnector.Models.Responses.v20110902.HostDetailBase GetHostDetail(string host)
		{
			var logic = this.LogicFactory.Get<Impl.v20110902.HostDetailLogic>();
			return logic.CreateHostDetail(host);
		}

		public ZenvoNor.WebConnector.Models.Responses.v20110902.HostDetailBase GetHostDetail2(string host)
		{
			var logic = this.LogicFactory.Get<Impl.v20130406.HostDetailLogic>();
			return logic.CreateHostDetail(host);
		}

		public ZenvoNor.WebConnector.Models.Responses.v20110902.HostDetailBase GetHostDetail3(string host)
		{
			var logic = this.LogicFactory.Get<Impl.v20131013.HostDetailLogic>();
			return logic.CreateHostDetail(host);
		}

		public ZenvoNor.WebConnector.Models.Responses.v20110902.HostDetailBase GetHostDetail4(string host)
		{
			var logic = this.LogicFactory.Get<Impl.v20140410.HostDetailLogic>();
			return logic.CreateHostDetail(host);
		}

		public ZenvoNor.WebConnector.Models.Responses.v20110902.HostDetailBase GetHostDetail5(string host)
		{
			var logic = this.LogicFactory.Get<Impl.v20151201.HostDetailLogic>();
			return logic.CreateHostDetail(host);
		}

		/// <summary>
		/// Shorthand with no machine-type filter and the host-assignment check turned on.
		/// </summary>
		public IEnumerable<HostModels> EnumerateHostDetailByHostDesignator(IEnumerable<string> hosts, bool ensureMachineAssigned)
		{
			return EnumerateHostDetailByHostDesignator(hosts, MachineType.None, ensureMachineAssigned, true);
		}

		public IEnumerable<HostModels> EnumerateHostDetailByHostDesignator(IEnumerable<string> hosts, MachineType machineType, bool ensureMachineAssigned, bool ensureHostAssigned)
		{
			// String designators are only parsed here; the overload taking HostDesignator does the
			// lookup and the checks.
			var hostDesignators = HostDesignator.Create(hosts);
			return EnumerateHostDetailByHostDesignator(hostDesignators, machineType, ensureMachineAssigned, ensureHostAssigned);
		}

		public IEnumerable<HostModels> EnumerateHostDetailByMachineUuid(IEnumerable<Guid> machineUuids, MachineType machineType, bool ensureMachineAssigned, bool ensureHostAssigned)
		{
			var hostDesignators = HostDesignator.Create(machineUuids);
			return EnumerateHostDetailByHostDesignator(hostDesignators, machineType, ensureMachineAssigned, ensureHostAssigned);
		}

		public IEnumerable<HostModels> EnumerateHostDetailByHostDesignator(IEnumerable<HostDesignator> hostDesignators, MachineType machineType, bool ensureMachineAssigned, bool ensureHostAssigned)
		{
			// One batched search covers every designator; entries it could not resolve are simply
			// absent from the map.
			var hostDetailsMap = SearchHostDetailByHostDesignator(hostDesignators);
			var hostDetails = new List<HostModels>();

			// Checks run in a fixed order per designator: not found, then host not assigned, then
			// machine not assigned, then wrong machine type. The first failing designator aborts
			// the whole call, so nothing is returned partially.
			foreach (var designator in hostDesignators)
			{
				if (!hostDetailsMap.ContainsKey(designator))
				{
					throw new HttpHostNotFoundException(designator.Designator);
				}

				var hostDetail = hostDetailsMap[designator];

				// if ensureHostAssigned have been set,
				// NOT raise exception even if host instance was not assigned machine.
				if (ensureHostAssigned && !hostDetail.IsHostAssigned)
				{
					throw new HttpHostNotAssignedException(hostDetail.MachineName, hostDetail.MachineUuid);
				}

				if (ensureMachineAssigned && !hostDetail.IsMachineAssigned)
				{
					throw new HttpMachineNotAssignedException(designator.Designator);
				}

				// The type filter applies only to hosts that have a machine; with
				// MachineType.None, or with no machine, any type passes. IsNotSet treats
				// machineType as flags, so a VirtualMachine request fails when the machine's Type
				// lacks that flag.
				if (hostDetail.IsMachineAssigned &&
					machineType != MachineType.None &&
					hostDetail.Machine.Type.IsNotSet(machineType))
				{
					throw new HttpInvalidMachineTypeException(designator.Designator, machineType, hostDetail.Machine.Type);
				}

				hostDetails.Add(hostDetail);
			}

			// Results follow input order; Distinct drops repeats when two designators resolve to
			// equal HostModels, so the count can be smaller than the input count.
			return hostDetails.Distinct();
		}

		/// <summary>
		/// Empty UUIDs and duplicates are removed first; if none remain, conds is left untouched,
		/// and callers test exactly that to skip the search.
		/// </summary>
		internal void BuildSearchConditionByMachineUuid(List<SmartGroupCondition> conds, IEnumerable<Machine> machines)
		{
			var machineUuids = machines.Select(e => e.Uuid).Where(e => e.IsNotEmpty()).Distinct().ToList();
			if (machineUuids.IsEmpty())
			{
				return;
			}

			BuildSearchConditionByMachineUuid(conds, machineUuids);
		}

		/// <summary>
		/// Same filtering as the UUID overload, keyed on the machine Identifier instead.
		/// </summary>
		internal void BuildSearchConditionByMachineId(List<SmartGroupCondition> conds, IEnumerable<Machine> machines)
		{
			var machineIds = machines.Select(e => e.Identifier).Where(e => e.IsNotEmpty()).Distinct().ToList();
			if (machineIds.IsEmpty())
			{
				return;
			}

			BuildSearchConditionByMachineId(conds, machineIds);
		}

		/// <summary>
		/// Only MachineUuid designators count here; other kinds are left to the full-path and
		/// virtual-view handling in SearchHostDetailByHostDesignator.
		/// </summary>
		internal void BuildSearchConditionByMachineUuid(List<SmartGroupCondition> conds, IEnumerable<HostDesignator> hostDesignators)
		{
			hostDesignators = hostDesignators.Where(e => e.Type == HostDesignatorType.MachineUuid);
			if (hostDesignators.IsEmpty())
			{
				return;
			}

			var machineUuids = hostDesignators.Select(e => e.MachineUuid).Where(e => e.IsNotEmpty()).Distinct().ToList();
			if (machineUuids.IsEmpty())
			{
				return;
			}

			BuildSearchConditionByMachineUuid(conds, machineUuids);
		}

		/// <summary>
		/// Adds no condition and only rejects requests: any VirtualViewPath designator makes it
		/// throw HttpInvalidArgumentException listing all of them; otherwise it returns without
		/// touching conds.
		/// </summary>
		internal void BuildSearchConditionByVirtualViewPath(List<SmartGroupCondition> conds, IEnumerable<HostDesignator> hostDesignators)
		{
			hostDesignators = hostDesignators.Where(e => e.Type == HostDesignatorType.VirtualViewPath);
			if (hostDesignators.IsEmpty())
			{
				return;
			}

			throw new HttpInvalidArgumentException(string.Format("Virtual view path not supported: {0}", hostDesignators.Join(", ")));
		}

		internal void BuildSearchConditionByMachineUuid(List<SmartGroupCondition> conds, List<Guid> machineUuids)
		{
			// All values go into a single OR condition, so one search returns machines matching
			// any of them, and conds gains exactly one entry per call.
			var cond = new SmartGroupCondition(ConditionJoinType.Or);
			foreach (var uuid in machineUuids)
			{
				cond.AddGuid(ConditionTargetType.MachineUuid, ConditionFormulaType.Equal, uuid);
			}
			conds.Add(cond);
		}

		/// <summary>
		/// Same as the UUID version, but matched on Machine_MachineId.
		/// </summary>
		internal void BuildSearchConditionByMachineId(List<SmartGroupCondition> conds, List<Guid> machineIds)
		{
			var cond = new SmartGroupCondition(ConditionJoinType.Or);
			foreach (var id in machineIds)
			{
				cond.AddGuid(ConditionTargetType.Machine_MachineId, ConditionFormulaType.Equal, id);
			}
			conds.Add(cond);
		}

		/// <summary>
		/// Machines found by the conditions, each with the host definition it is assigned to (if any).
		/// </summary>
		internal IEnumerable<HostModels> SearchHostDetailByCondition(List<SmartGroupCondition> conds)
		{
			var r = new List<HostModels>();
			// Per-call cache from group id to that group's host-to-machine map, so a group shared
			// by many found machines is fetched from Client once.
			var hostsByGroup = new Dictionary<Guid, Dictionary<ServerDefinition, MachineDetail>>();
			foreach (var cond in conds)
			{
				// A null client result is treated as no machines.
				foreach (var md in Client.EnumerateMachineDetailBySmartSearchAndMachineType(cond, MachineType.None, null) ?? new MachineDetail[0])
				{
					ServerDefinition host = null;
					if (md.ServerGroupId.IsNotEmpty())
					{
						Dictionary<ServerDefinition, MachineDetail> hosts;
						if (!hostsByGroup.TryGetValue(md.ServerGroupId, out hosts))
						{
							hosts = hostsByGroup[md.ServerGroupId] = Client.EnumerateHostDetailByGroupId(md.ServerGroupId);
						}
						// The host is the one whose assigned machine has the same Identifier. It
						// stays null when the machine has no group or no host in the group holds
						// it, giving a HostModels without a host definition.
						host = hosts.Where(e => e.Value != null && e.Value.Machine != null && e.Value.Machine.Identifier == md.Machine.Identifier)
							.Select(e => e.Key).FirstOrDefault();
					}
					// A machine matched by more than one condition is added once per condition;
					// nothing is deduplicated here.
					r.Add(new HostModels(host, md.Machine));
				}
			}
			return r;
		}

		public Dictionary<HostDesignator, HostModels> SearchHostDetailByHostDesignator(IEnumerable<HostDesignator> hostDesignators)
		{
			var r = new Dictionary<HostDesignator, HostModels>();

			// Runs on a throwaway list purely for its check, so a virtual view path designator
			// fails the whole request before any search.
			BuildSearchConditionByVirtualViewPath(new List<SmartGroupCondition>(), hostDesignators);

			// Machine UUIDs: searched by condition.
			var conds = new List<SmartGroupCondition>();
			BuildSearchConditionByMachineUuid(conds, hostDesignators);
			if (conds.IsNotEmpty())
			{
				var found = SearchHostDetailByCondition(conds);
				// Maps each UUID designator to the first found machine with that UUID; designators
				// with no match get no entry.
				foreach (var d in hostDesignators.Where(e => e.Type == HostDesignatorType.MachineUuid))
				{
					var hm = found.FirstOrDefault(e => e.MachineUuid == d.MachineUuid);
					if (hm != null) r[d] = hm;
				}
			}

			// Full paths: the host of that name in its group.
			var groupLogic = this.LogicFactory.Get<IGroupLogic>();
			// Designators are grouped by group path so each group is resolved and its hosts listed
			// once; three hosts under one group cost one GetServerGroup and one host listing.
			foreach (var g in hostDesignators.Where(e => e.Type == HostDesignatorType.FullPath).GroupBy(e => e.GroupPath))
			{
				ServerGroup group;
				try
				{
					group = groupLogic.GetServerGroup(g.Key);
				}
				catch (HttpGroupNotFoundException)
				{
					// An unknown group is not an error here. Its designators stay out of the map,
					// and EnumerateHostDetailByHostDesignator then reports them as host not found.
					continue;
				}
				var hosts = Client.EnumerateHostDetailByGroupId(group.Identifier);
				foreach (var d in g)
				{
					// hosts holds key/value pairs, so FirstOrDefault yields a default pair with a
					// null Key when no host name matches; the next line tests for that.
					var host = hosts.FirstOrDefault(e => e.Key.HostName == d.HostName);
					if (host.Key != null) r[d] = new HostModels(host);
				}
			}
			return r;
		}

		public Guid[] EnumerateHostIdByHostDesignator(IEnumerable<string> hosts)
		{
			// These id helpers require a machine on every host, so a host without one raises
			// HttpMachineNotAssignedException.
			return EnumerateHostDetailByHostDesignator(hosts, true).Select(e => e.HostId).ToArray();
		}

		public Guid[] EnumerateMachineIdByHostDesignator(IEnumerable<string> hosts)
		{
			return EnumerateHostDetailByHostDesignator(hosts, true).Select(e => e.MachineId).ToArray();
		}

		public HostModels GetHostDetailByHostDesignator(string hostDesignator)
		{
			return GetHostDetailByHostDesignator(hostDesignator, true);
		}

		public HostModels GetHostDetailByHostDesignator(string hostDesignator, bool ensureMachineAssigned)
		{
			return GetHostDetailByHostDesignator(hostDesignator, MachineType.None, ensureMachineAssigned, true);
		}

		public HostModels GetVMByHostDesignator(string hostDesignator)
		{
			return GetHostDetailByHostDesignator(hostDesignator, MachineType.VirtualMachine, true, true);
		}

		public HostModels GetVMServerByHostDesignator(string hostDesignator)
		{
			return GetHostDetailByHostDesignator(hostDesignator, MachineType.VMServer, true, true);
		}

		public HostModels GetHostDetailByHostDesignator(string hostDesignator, MachineType machineType, bool ensureMachineAssigned, bool ensureHostAssigned)
		{
			// The enumeration throws rather than skipping, so one designator always yields exactly
			// one result for First.
			return EnumerateHostDetailByHostDesignator(new[] { hostDesignator }, machineType, ensureMachineAssigned, ensureHostAssigned).First();
		}

		public HostModels GetHostDetail(Machine machine)
		{
			// Returns null when the machine has no usable Identifier or the search finds nothing.
			return EnumerateHostDetail(new[] { machine }).FirstOrDefault();
		}

		public IEnumerable<HostModels> EnumerateHostDetail(IEnumerable<Machine> machines)
		{
			var conds = new List<SmartGroupCondition>();
			// Machines are matched by Identifier, not UUID. An empty condition list means no
			// usable identifier, so the search is skipped.
			BuildSearchConditionByMachineId(conds, machines);
			if (conds.IsEmpty())
			{
				return new HostModels[0];
			}
			return SearchHostDetailByCondition(conds);
		}

		public HostModels GetHostDetail(Transaction session, Guid hostId)
		{
			// The definition is read in the caller's transaction; the client listing of its owner
			// group then supplies the assigned machine.
			var host = session.GetDao<imcdb.ServerDefinition>().Read(hostId);
			if (host == null)
			{
				throw new HttpHostNotFoundException(hostId.ToString());
			}
			var detail = Client.EnumerateHostDetailByGroupId(host.OwnerGroupId).FirstOrDefault(e => e.Key.Identifier == hostId);
			// If the host is missing from its group's listing, the stored definition is returned
			// with no machine.
			return detail.Key != null ? new HostModels(detail) : new HostModels(host, null);
		}

		/// <summary>
		/// NIC number (1 based, in the order of the machine's NIC parts) to MAC address.
		/// </summary>
		public Dictionary<int, string> GetMacAddress(Machine machine)
		{
			var r = new Dictionary<int, string>();
			// NICs are numbered by enumeration order from 1, so three NIC parts give keys 1, 2 and
			// 3. A null client result gives an empty dictionary.
			var nics = Client.EnumeratePartsByMachineIdAndType(machine.Identifier, PartsType.Nic) ?? new PartsCollection();
			int number = 1;
			foreach (var nic in nics)
			{
				r[number++] = nic.Address;
			}
			return r;
		}

		public MachineProfile GetMachineProfile(ServerDefinition host)
		{
			using (var tran = Cmdb.Default.GetTransaction())
			{
				var dao = tran.GetDao<imcdb.MachineProfile>();
				dao.ExtendedParameterFlag = false;

				// A VM server that runs on no host (as the VM providers leave one) has no profile stored: the placeholder.
				var r = host == null ? null : dao.GetMachineProfile(host.ToCmdbModel(), tran.GetDao<imcdb.ServerGroup>().GetOwner(host)).ToUcModel();
				if (r == null)
				{
					// The placeholder names the host as its source, so callers always get a
					// profile with a ComputerSystemProfile; SourceName is null when host is null.
					r = new MachineProfile()
					{
						ComputerSystemProfile = new ComputerSystemProfile()
						{
							SourceName = host == null ? null : host.HostName,
							Source = ProfileSource.Host,
						},
					};
				}
				return r;
			}
		}

		public MachineSettings GetMachineSettings(Machine machine)
		{
			return Client.GetMachineSettingsByMachineId(machine.Identifier);
		}

		/// <summary>
		/// The machine's CPU count: the quantity of its processor parts (0 when unknown).
		/// </summary>
		internal int GetCpuCount(Machine machine)
		{
			var parts = Client.EnumeratePartsByMachineIdAndType(machine.Identifier, PartsType.Processor);
			// Each processor part counts at least once, so parts with Quantity 0 and 2 give 1 + 2
			// = 3. A null result gives 0, and so does an empty collection.
			return parts == null ? 0 : parts.Sum(e => Math.Max(e.Quantity, 1));
		}

		/// <summary>
		/// The machine's memory size: the sum of its memory parts' size (0 when unknown).
		/// </summary>
		internal int GetMemorySize(Machine machine)
		{
			var parts = Client.EnumeratePartsByMachineIdAndType(machine.Identifier, PartsType.Memory);
			// Spec values are summed as they are, in whatever unit the parts report; two parts
			// with Spec 4096 give 8192.
			return parts == null ? 0 : parts.Sum(e => e.Spec);
		}

		public string GetHostStatus(Machine machine)
		{
			// Off maps to poweroff and Suspend to suspend. On gives running only when the
			// operating system is also on, and poweron otherwise. Every other power status gives
			// unknown.
			switch (machine.PowerStatus)
			{
				case PowerStatus.Off:
					return "poweroff";
				case PowerStatus.Suspend:
					return "suspend";
				case PowerStatus.On:
					return machine.OperatingSystemStatus == OperatingSystemStatus.On ? "running" : "poweron";
				default:
					return "unknown";
			}
		}

		public ServerDefinition CreateHostDefinition(string hostName, string groupPath, ServerGroup group, MachineProfile machineProfile, CustomProfile hostProfile, IEnumerable<IpAddressDefinition> addressDefinitions, Dictionary<string, bool> updatePassword)
		{
			// The full path is what the conflict check looks up and what the new host is read back
			// by after registration.
			var hostPath = PathUtils.Join(groupPath, hostName);

			// Create host definition
			var hostDef = new ServerDefinition
			{
				HostName = hostName,
				AutoAssignFlag = true
			};

			// Check conflict.
			DeleteExistingHostDefinition(hostPath);

			// The address on NIC 1, index 1 goes to CreateHost itself; it is null when no such
			// address is given.
			var firstAddress = addressDefinitions.FirstOrDefault(e => e.NicNumber == 1 && e.NicIndex == 1);

			// Register
			Client.CreateHost(group.Identifier, hostDef, 1, firstAddress, null);
			// The definition is read back by path to get the identifier the client assigned.
			// ensureMachineAssigned is false, so a host without a machine is accepted.
			var p = GetHostDetailByHostDesignator(hostPath, false);
			var host = p.ServerDefinition;

			this.Logger.Trace("Create host definition: Name={0}, Id={1}", host.HostName, host.Identifier);

			// Profiles
			SetMachineProfile(host, machineProfile);
			// Profiles and the remaining addresses use the registered host's identifier, so they
			// follow the read-back. The address set skips firstAddress, which CreateHost already
			// registered.
			SetHostProfile(host, hostProfile, updatePassword);

			// Address
			SetIpAddressDefinitions(host, addressDefinitions.Where(e => e != firstAddress));

			return host;
		}

		/// <summary>
		/// A definition at the path is removed only when it has no machine and no VM being created
		/// for it; otherwise HttpHostConflictException is thrown. No definition at the path leaves
		/// nothing to do.
		/// </summary>
		internal void DeleteExistingHostDefinition(string fullpath)
		{
			try
			{
				// ensureMachineAssigned is false, so a definition without a machine is returned
				// rather than rejected.
				var details = GetHostDetailByHostDesignator(fullpath, false);
				if (details.IsMachineAssigned)
				{
					throw new HttpHostConflictException(fullpath);
				}

				if (details.IsCreatingVM)
				{
					throw new HttpHostConflictException(fullpath);
				}

				DeleteHostDefinition(details.ServerDefinition);
			}
			catch (HttpHostNotFoundException)
			{
			}
		}

		public void DeleteHostDefinition(ServerDefinition host)
		{
			this.Logger.Trace("Delete host definition: Name={0}, Id={1}", host.HostName, host.Identifier);
			Client.DeleteServerDefinition(host.Identifier);
		}

		/// <summary>
		/// With neither template nor softwares, nothing is sent. Otherwise the template, if any,
		/// goes first as a priority 1 relation at the default online server definition point,
		/// followed by softwares in their given order, and the whole list is handed to the software
		/// logic in one call.
		/// </summary>
		public void SetSoftwares(ServerDefinition host, Scenario template, IEnumerable<ScenarioModels> softwares)
		{
			// Scenarios
			if (template == null && softwares.IsEmpty()) return;

			var scenarios = new List<ScenarioModels>();
			if (template != null)
			{
				var scenarioRelation = new ScenarioRelation
				{
					ScenarioId = template.Identifier,
					ScenarioPoint = ScenarioPoint.DefaultOnlineServerDef,
					Priority = 1
				};

				scenarios.Add(new ScenarioModels(template, scenarioRelation));
			}

			if (softwares.IsNotEmpty())
			{
				scenarios.AddRange(softwares);
			}

			var softwareLogic = this.LogicFactory.Get<ISoftwareLogic>();
			softwareLogic.SetScenarioRelations(host, scenarios);
		}


		/// <summary>
		/// Unlike the host overload, this profile is completed from hardware parts: the two helpers
		/// below fill CPU and memory quantities when the stored profile lacks them.
		/// </summary>
		public MachineProfile GetMachineProfile(Machine machine)
		{
			using (var tran = Cmdb.Default.GetTransaction())
			{
				var dao = tran.GetDao<imcdb.MachineProfile>();
				dao.ExtendedParameterFlag = false;

				var r = dao.GetMachineProfile(machine.ToCmdbModel()).ToUcModel();
				if (r == null)
				{
					// The placeholder's source is Unknown, marking that no profile is stored for
					// the machine.
					r = new MachineProfile()
					{
						ComputerSystemProfile = new ComputerSystemProfile()
						{
							SourceName = machine.Name,
							Source = ProfileSource.Unknown,
						},
					};
				}

				SetCpuProfileIfNeed(machine, r);
				SetMemoryProfileIfNeed(machine, r);
				return r;
			}
		}

		internal void SetCpuProfileIfNeed(Machine machine, MachineProfile r)
		{
			// Virtual machines are skipped, as are profiles already holding a positive CPU
			// quantity, so a stored value is never overwritten.
			if (machine.Type.IsSet(MachineType.VirtualMachine) ||
				r.CpuProfile != null && r.CpuProfile.VirtualQuantity > 0)
			{
				return;
			}

			var cpuQuantity = GetCpuCount(machine);
			// With no processor parts the profile stays as it is, and CpuProfile may still be
			// null.
			if (cpuQuantity == 0)
			{
				return;
			}

			if (r.CpuProfile == null)
			{
				// A CPU profile created here is marked as coming from the machine.
				r.CpuProfile = new ResourceAllocationBase()
				{
					Source = ProfileSource.Machine,
				};
			}

			r.CpuProfile.VirtualQuantity = cpuQuantity;
		}

		internal void SetMemoryProfileIfNeed(Machine machine, MachineProfile r)
		{
			// Same rules as the CPU case: memory from parts is used only for non-VM machines
			// without a positive stored memory quantity, and only when the parts sum is non-zero.
			if (machine.Type.IsSet(MachineType.VirtualMachine) ||
				r.MemoryProfile != null && r.MemoryProfile.VirtualQuantity > 0)
			{
				return;
			}

			var memorySize = GetMemorySize(machine);
			if (memorySize == 0)
			{
				return;
			}

			if (r.MemoryProfile == null)
			{
				r.MemoryProfile = new ResourceAllocationBase()
				{
					Source = ProfileSource.Machine,
				};
			}

			r.MemoryProfile.VirtualQuantity = memorySize;
		}

		public CustomProfile GetHostProfile(ServerDefinition host)
		{
			using (var tran = Cmdb.Default.GetTransaction())
			{
				var dao = tran.GetDao<imcdb.CustomProfile>();
				dao.ExtendedParameterFlag = false;

				// A null host skips the database read and yields the placeholder below, with a
				// null SourceName.
				var r = host == null ? null : dao.GetCustomProfile(host.ToCmdbModel()).ToUcModel();
				if (r == null)
				{
					r = new CustomProfile()
					{
						OsCustomSetting = new OsCustomSetting()
						{
							SourceName = host == null ? null : host.HostName,
							Source = ProfileSource.Host,
						}
					};
				}

				return r;
			}
		}

		public IEnumerable<IpAddressDefinition> GetIPAddressDefinitions(ServerDefinition host)
		{
			// A null host gives an empty array, so callers can iterate without a null check.
			return host == null ? new IpAddressDefinition[0] : Client.EnumerateIPAddressDefinitionByServerDefinitionId(host.Identifier);
		}

		public void SetMachineProfile(ServerDefinition host, MachineProfile machineProfile)
		{
			// A null profile means no change, so nothing is sent to the client; SetHostProfile
			// below follows the same rule.
			if (machineProfile == null) return;
			Client.SetMachineProfile(ElementType.ServerDefinition, host.Identifier, machineProfile);
		}

		public void SetHostProfile(ServerDefinition host, CustomProfile hostProfile, Dictionary<string, bool> updatePassword)
		{
			if (hostProfile == null) return;
			Client.SetHostProfile(ElementType.ServerDefinition, host.Identifier, hostProfile, updatePassword);
		}

		internal void SetIpAddressDefinitions(ServerDefinition host, IEnumerable<IpAddressDefinition> addressDefinitions)
		{
			// Each address is created by its own call; if one call fails, the loop ends and the
			// earlier addresses stay stored.
			foreach (var addr in addressDefinitions)
			{
				Client.CreateIPAddressDefinition(host.Identifier, addr);
			}
		}

		public void UpdateIPAddressDefinitions(ServerDefinition host, NetworkProfileRequests networkProfiles, ApiVersion ver)
		{
			if (networkProfiles.IsEmpty()) return;

			// Each network profile becomes a pair of NIC number and addresses; repeated NIC
			// numbers are kept as separate pairs.
			var addressesByNicNumbers = networkProfiles.Select(e => new KeyValuePair<int, IEnumerable<Models.Common.v20110902.IPAddressDefinition>>(e.NicNumber, e.IPAddresses));
			UpdateIPAddressDefinitions(host, addressesByNicNumbers, ver);
		}

		internal void UpdateIPAddressDefinitions(ServerDefinition host, IEnumerable<KeyValuePair<int, IEnumerable<Models.Common.v20110902.IPAddressDefinition>>> addressesByNicNumbers, ApiVersion ver)
		{
			if (addressesByNicNumbers.IsEmpty()) return;

			// Existing definitions are read once before any change. Later steps in the loop match
			// against this snapshot, not against what earlier iterations created.
			var baseDefinitions = GetIPAddressDefinitions(host);

			// NICs are processed by ascending number and addresses by ascending Index, so the
			// outcome does not depend on the order the request lists them in.
			foreach (var p in addressesByNicNumbers.OrderBy(e => e.Key))
			{
				if (p.Value.IsEmpty()) continue;
				foreach (var addr in p.Value.OrderBy(e => e.Index))
				{
					var candidate = string.Format("RequestType={0}, NicNumber={1}, Index={2}, IPAddress={3}, ManagementLan={4}", addr.RequestType, p.Key, addr.Index, addr.IPAddress, addr.ManagementLan);
					try
					{
						this.Logger.Trace("Updating IPAddress definitions: {0}", candidate);
						UpdateIPAddressDefinition(host, baseDefinitions, p.Key, addr, ver);
					}
					catch (Exception e)
					{
						// A failure on one address is logged with its request fields and the loop
						// goes on; the caller sees no exception.
						this.Logger.Exception(e, "Failed to update IPAddress definitions: {0}", candidate);
					}
				}
			}

			// Update monitoring if needed.
			{
				// After all changes, at most one definition keeps Monitoring: the first in
				// NicNumber, then NicIndex order. If NIC 1 index 2 and NIC 2 index 1 both monitor,
				// the NIC 2 one is switched off and saved.
				string current = null;
				foreach (var baseDef in GetIPAddressDefinitions(host).OrderBy(e => e.NicNumber).ThenBy(e => e.NicIndex))
				{
					if (!baseDef.Monitoring) continue;

					if (current != null)
					{
						this.Logger.Warn("Updating duplicated monitoring IPAddress definitions: (NicNumber={0}, Index={1}, IPAddress={2}, current monitoring IPAddress={3})", baseDef.NicNumber, (baseDef.NicIndex - 1), baseDef.IpAddress, current);
						baseDef.Monitoring = false;
						Client.UpdateIPAddressDefinition(baseDef);
					}
					else
					{
						current = baseDef.IpAddress.SafeToString();
					}
				}
			}
		}

		internal void UpdateIPAddressDefinition(ServerDefinition host, IEnumerable<IpAddressDefinition> baseDefinitions, int nicNumber, Models.Common.v20110902.IPAddressDefinition addr, ApiVersion ver)
		{
			var logic = this.LogicFactory.Get<IProfileLogic>();
			// The web model is converted first, so matching uses the NIC number and index of the
			// stored form.
			var def = logic.CreateIPAddressDefinitionFromWebModel(nicNumber, addr, ver);

			// The existing definition at the same NIC number and NIC index, or null when there is
			// none.
			var baseDef = baseDefinitions.FirstOrDefault(e => e.NicNumber == def.NicNumber && e.NicIndex == def.NicIndex);
			var ope = addr.RequestType.ToEnum<WebNetworkProfileRequest>("NetworkProfiles.IPAddresses.RequestType");

			// A None request changes nothing.
			if (ope == WebNetworkProfileRequest.None) return;

			// Add and Modify with an address both act as upserts. With no existing definition the
			// address is created; with one it is overwritten. A warning is logged when the request
			// named the other operation.
			if (ope == WebNetworkProfileRequest.Add || ope == WebNetworkProfileRequest.Modify)
			{
				if (def.IpAddress != null)
				{
					if (baseDef == null)
					{
						if (ope == WebNetworkProfileRequest.Modify)
						{
							this.Logger.Warn("Treat modify request as add request because base IPAddressDefinition does not exists.");
						}

						Client.CreateIPAddressDefinition(host.Identifier, def);
						return;
					}
					else
					{
						if (ope == WebNetworkProfileRequest.Add)
						{
							this.Logger.Warn("Treat add request as modify request because base IPAddressDefinition exists.");
						}

						baseDef.IpVersion = def.IpVersion;
						baseDef.IpAddress = def.IpAddress;
						baseDef.Gateway = def.Gateway;
						baseDef.Monitoring = def.Monitoring;
						// IPv6 keeps only the prefix length and clears the mask; IPv4 keeps the
						// mask and zeroes the prefix length, so the stored definition never holds
						// both.
						if (def.IpVersion.IsIPv6())
						{
							baseDef.NetMask = null;
							baseDef.SubnetPrefixLength = def.SubnetPrefixLength;
						}
						else
						{
							baseDef.NetMask = def.NetMask;
							baseDef.SubnetPrefixLength = 0;
						}

						Client.UpdateIPAddressDefinition(baseDef);
						return;
					}
				}
			}

			// Reached by Delete, and also by Add or Modify whose converted address is null, which
			// therefore remove the existing definition. Deleting a definition that does not exist
			// only logs a warning.
			if (ope == WebNetworkProfileRequest.Delete || def.IpAddress == null)
			{
				if (baseDef == null)
				{
					this.Logger.Warn("Ignore delete request with deleted IPAddress.");
					return;
				}
				Client.DeleteIPAddressDefinition(baseDef.Identifier);
				return;
			}
		}

		public Dictionary<ViewType, string> GetMachineViewPath(HostModels details)
		{
			using (var tran = Cmdb.Default.GetTransaction())
			{
				return GetMachineViewPath(tran, details);
			}
		}

		public Dictionary<ViewType, string> GetMachineViewPath(Transaction session, HostModels details)
		{
			var viewPaths = new Dictionary<ViewType, string>();

			// Keys are added by machine state: VirtualView for VMs and VM servers, ResourceView
			// only for managed machines, and GroupView only for managed machines whose
			// RunningStatus is On. A missing key means that view does not apply.
			if (details.Machine.IsVM() || details.Machine.IsVMServer())
			{
				viewPaths[ViewType.VirtualView] = GetMachineVirtualViewPath(session, details);
			}

			if (details.Machine.ManagedStatus != ManagedStatus.Managed)
			{
				return viewPaths;
			}

			viewPaths[ViewType.ResourceView] = GetMachineResourceViewPath(session, details);

			if (details.Machine.RunningStatus != RunningStatus.On)
			{
				return viewPaths;
			}

			viewPaths[ViewType.GroupView] = GetMachineGroupViewPath(session, details);

			return viewPaths;
		}

		/// <summary>
		/// Caches group full paths by group id for the lifetime of this instance; the group view
		/// and resource view lookups both use it.
		/// </summary>
		private ObjectCache<Guid, string> GroupPathCache = new ObjectCache<Guid, string>();

		internal string GetMachineGroupViewPath(Transaction session, HostModels details)
		{
			if (!details.IsHostAssigned) return null;

			var groupLogic = this.LogicFactory.Get<IGroupLogic>();
			// The path is computed with the caller's transaction only on the first miss for that
			// group; later calls reuse the cached value.
			var groupPath = GroupPathCache.Get(details.ServerDefinition.OwnerGroupId, id => groupLogic.GetGroupFullPath(session, id));
			return PathUtils.Join(groupPath, details.HostName);
		}

		internal string GetMachineResourceViewPath(Transaction session, HostModels details)
		{
			if (!details.IsMachineAssigned) return null;

			// Without a parent resource group, the machine name is joined to an empty path.
			var groupPath = "";
			var physicalGroupLogic = this.LogicFactory.Get<IPhysicalGroupLogic>();
			var groupModel = physicalGroupLogic.FindParentResourceGroup(session, details.MachineId);
			if (groupModel != null)
			{
				groupPath = GroupPathCache.Get(groupModel.Identifier, id => physicalGroupLogic.GetGroupFullPath(session, id));
			}

			// The resource: prefix marks the result as a resource view path.
			return "resource:" + PathUtils.Join(groupPath, details.MachineName);
		}

		internal string GetMachineVirtualViewPath(Transaction session, HostModels details)
		{
			if (!details.IsMachineAssigned) return null;

			var virtualViewLogic = this.LogicFactory.Get<IVirtualViewLogic>();
			return virtualViewLogic.GetMachineVirtualViewPath(session, details.Machine);
		}

		public Models.Common.v20131013.HostDesignator GetHostDesignator(HostModels details)
		{
			using (var tran = Cmdb.Default.GetTransaction())
			{
				return GetHostDesignator(tran, details);
			}
		}

		public Models.Common.v20131013.HostDesignator GetHostDesignator(Transaction session, HostModels details)
		{
			// Reuses the view path rules above, so Path, ResourceViewPath and VirtualViewPath are
			// looked up only for the views that apply to the machine.
			var viewPath = GetMachineViewPath(session, details);
			return new Models.Common.v20131013.HostDesignator
			{
				UUID = details.MachineUuid.ToString(),
				Path = viewPath.SafeGetValue(ViewType.GroupView),
				ResourceViewPath = viewPath.SafeGetValue(ViewType.ResourceView),
				VirtualViewPath = viewPath.SafeGetValue(ViewType.VirtualView),
			};
		}

		public string GetHostFullPath(ServerDefinition host)
		{
			// A null host, or one with an empty Identifier, has no path.
			if (host == null || host.Identifier.IsEmpty()) return null;

			return GetHostFullPath(host.OwnerGroupId, host.HostName);
		}

		public string GetHostFullPath(Guid groupId, string hostName)
		{
			var groupLogic = this.LogicFactory.Get<IGroupLogic>();
			var groupPath = groupLogic.GetGroupFullPath(groupId);
			// A group whose path cannot be resolved gives a null result rather than a partial
			// path.
			if (groupPath == null) return null;

			return PathUtils.Join(groupPath, hostName);
		}

		public string GetHostFullPath(Transaction session, Guid groupId, string hostName)
		{
			var groupLogic = this.LogicFactory.Get<IGroupLogic>();
			var groupPath = groupLogic.GetGroupFullPath(session, groupId);
			if (groupPath == null) return null;

			return PathUtils.Join(groupPath, hostName);
		}

		public string GetHostFullPath(string groupPath, string hostName)
		{
			if (groupPath == null) return null;

			return PathUtils.Join(groupPath, hostName);
		}

		public HostSearchResults SearchHost(string query)
		{
			if (query.IsBlank())
			{
				throw new HttpInvalidArgumentException("Empty Host search query");
			}

			// The query is split at the first colon only, so values may contain colons: a:b:c
			// gives the kind a and the value b:c. A query without a colon is rejected.
			var arr = query.Split(new char[] { ':' }, 2);
			if (arr.Length != 2)
			{
				throw new HttpInvalidArgumentException(string.Format("Invalid Host search query format: {0}", query));
			}

			var factory = this.LogicFactory.Get<HostSearchLogicFactory>();
			// The factory picks a search logic by kind; null means the kind is not supported.
			var logic = factory.Create(arr[0]);
			if (logic == null)
			{
				throw new HttpInvalidArgumentException(string.Format("Unsupported Host search query: {0}", query));
			}

			return logic.Search(arr[1]);
		}
	}

#endregion Host Data Manegement Logic
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

// using sentences for SVP
using System.Threading;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using Machine = ZenvoNor.Model.Machine;
using Scenario = ZenvoNor.Model.Scenario;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
// using sentences for SVP

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// UniversalConnectorServer
	/// </summary>
	public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
	{
		#region Method

        #region Public

		// UC-ID2

		/// <summary>
		/// Move Machine From Group To Pool by specify Server Group Path.
		/// </summary>
		/// <param name="serverGroupPath">
		/// Server Group Path to Resources under the management.<br />
		/// The ServerGroup path is described with a character string that joined the group name with / (stroke).<br />
		/// A group name shall start with the root group name (= "/")<br />
		/// e.g.) "/ROOT_GROUP/TestGroup"
		/// </param>
		/// <param name="machineName">Specifies the machine name. <br/>
		/// If the machineName is empty, Universal Connector process performs the following processing for all <br/>
		/// servers under the management.
		/// </param>
		/// <param name="number">By machineName is unspecified, and specifies the number of servers which move from specified group to Resources under the management.</param>
		/// <returns>JobID of the invoked MovePoolFromGroup Job.</returns>
		[APIAttribute(Outline = "MoveFromGroupToPool")]
		public String PoolMachineAtGroupByPath(string serverGroupPath, string machineName, int number)
		{
			return (string)TryInvokeOperators(new ModifyCommand(delegate()
			{
				Logger.DebugLogging(DLevel.INFO, "serverGroupPath : " + serverGroupPath);
				Logger.DebugLogging(DLevel.INFO, "machineName : " + machineName);
				Logger.DebugLogging(DLevel.INFO, "number : " + number.ToString());
				// check Group
				ZenvoNor.Model.ServerGroup parent = CheckGroupByPath(serverGroupPath,  machineName,  "GroupName",  "HostName");

				bool isDefault = false;
				bool isForcible = false;
				bool isStop = false;
				// The current event is looked up by the managed thread id, so this delegate has to
				// run on the same thread that registered the event in activeEventList; running it
				// elsewhere would give a missing key or some other request's event.
				UniversalConnectorEvent curEvent = UniversalConnectorServer.activeEventList[Thread.CurrentThread.ManagedThreadId];
				EventBase[] events = new EventBase[] { curEvent };
				// UC-ID1
				MachineCollection machines = null;
				Machine machine = null;
				// UC-ID1
				Job moveJob = null;

				// when machineName is omission
				if (string.IsNullOrEmpty(machineName))
				{
					// move machine from group to pool for number or less

					// get running machine list
					machines = GetRunningMachineList(parent);

					// machine count check
					if (number > machines.Count)
					{
						throw new System.ArgumentException(Resource.ArgumentExceptionMessageInsufficientServer, "count");
					}

					// Group's ServerType check
					if ((machines[0].Type & MachineType.NODE_type_block_server) == MachineType.NODE_type_block_server)
					{
						// In the block-server case isStop keeps its initial false, so the type
						// cast below uses 0x80.
						isDefault = true;
						isForcible = false;
					}
					else if ((machines[0].Type & MachineType.BMC_CHASSIS_type_chassis) == MachineType.BMC_CHASSIS_type_chassis)
					{
						isDefault = false;
						isForcible = false;
						isStop = false;
					}
					else
					{
						isDefault = true;
						isForcible = true;
						isStop = true;
					}

					// make MoveFromGroupToPoolOrder
					List<ActionOrder> orderList = new List<ActionOrder>();
					// Each order carries its own sequence index i and no machine, so the job
					// decides which machines leave the group; the count here only fixes how many
					// orders there are. For example, number 3 gives orders 0, 1 and 2, described
					// as machines 1 to 3.
					for (int i = 0; i < number; i++)
					{
						// The value 0xC0 is chosen only when isStop is set, which happens only for
						// machines that are neither block servers nor chassis; every other case
						// gets 0x80.
						ModifyMachineType type = (ModifyMachineType)((isStop) ? 0xC0 : 0x80);
						ActionOrder order = ActionOrder.MoveFromGroupToPoolOrder(Guid.Empty, i, parent, null, false, false, isDefault, isForcible, type);
						order.Description += string.Format(CultureInfo.CurrentCulture,
							" (Move Machine number is {0}, Group is {1})", i + 1, serverGroupPath);
						orderList.Add(order);
					}

					string title = string.Format(CultureInfo.CurrentCulture,
						"Move Machine count is {0}, Group is {1}", orderList.Count.ToString(), serverGroupPath);
					Logger.DebugLogging(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "ActionOrder.MoveFromGroupToPoolOrder: {0}", title));
					ManagementLog.InformationLog(curEvent.ID, EventHistoryLevel.Normal,
						string.Format(CultureInfo.CurrentCulture, "{0}", curEvent.EventHistory != null ? curEvent.EventHistory.Message: ""));

					// Unlike the named-machine branch, this path builds the job itself from the
					// order list and has to start it with DoJob.
					moveJob = new Job(events, orderList.ToArray());
					moveJob.DoJob(false);
				}
				else
				{
					// when Machine is specified, move machine specified from group to pool

					// get machine
					machine = CheckMachineByPath(parent, machineName);

					// Group's ServerType check
					if ((machine.Type & MachineType.NODE_type_block_server) == MachineType.NODE_type_block_server)
					{
						isDefault = true;
						isForcible = false;
					}
					else if ((machine.Type & MachineType.BMC_CHASSIS_type_chassis) == MachineType.BMC_CHASSIS_type_chassis)
					{
						isDefault = false;
						isForcible = false;
						isStop = false;
					}
					else
					{
						isDefault = true;
						isForcible = true;
						isStop = true;
					}
					// make MoveFromGroupToPoolOrder
					string title = string.Format(CultureInfo.CurrentCulture,
						"Machine is {0}, Group is {1}", machineName, serverGroupPath);
					Logger.DebugLogging(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "ActionOrder.MoveFromGroupToPool: {0}", title));
					ManagementLog.InformationLog(curEvent.ID, EventHistoryLevel.Normal,
						string.Format(CultureInfo.CurrentCulture, "{0} ({1})"
							, curEvent.EventHistory != null ? curEvent.EventHistory.Message : ""
							, title));
					ModifyMachineType type = (ModifyMachineType)((isStop) ? 0xC0 : 0x80);
					// The single-machine case uses the ActionOrder helper, which returns a Job
					// directly, so DoJob is not called here.
					moveJob = ActionOrder.MoveFromGroupToPool(Guid.Empty, events, false, parent, machine, false, false, isDefault, isForcible, type);
				}

				Logger.DebugLogging(DLevel.INFO, "JobId : " + moveJob.JobId);
				return moveJob.JobId;
			}));
		}

		/// <summary>
		/// Shall return the list of servers on Server on the specified Server Group.
		/// </summary>
		/// <param name="groupPath">Server Group Path</param>
		/// <param name="machineNameList">
		/// List of machine name specified by user
		/// If this list is empty, the running machines <br/>
		/// included in the Server Group specified by groupPath are returned.
		/// </param>
		/// <param name="logMachineList">
		/// List of machine name list specified by user<br/>
		/// key = MachineName, value = HostName
		/// </param>
		/// <returns>MachineCollection</returns>
		private static MachineCollection GetMachineList(String groupPath, String[] machineNameList, Dictionary<string, string> logMachineList)
		{
			ZenvoNor.Model.ServerGroup parent;
			MachineCollection machines;

			// if the machine host name is specified
			if (machineNameList.Length > 0)
			{
				// Danger of exist the same host name in different groups.

				List<String> nameCheckList = new List<String>();
				machines = new MachineCollection();
				foreach (String name in machineNameList)
				{
					// check machineName for duplicated
					if (nameCheckList.Contains(name.ToUpper()))
					{
						throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageHostDuplicated), "HostName");
					}
					nameCheckList.Add(name.ToUpper());
					// get Machine
					parent = CheckGroupByPath(groupPath, name, "GroupName", "HostName");
					ZenvoNor.Model.Machine m = CheckMachineByPath(parent, name);
					machines.Add(m);
					// The dictionary is keyed by the machine name returned from the lookup, so two
					// requested names that resolve to one machine make Add throw, even when the
					// names differ in more than case.
					logMachineList.Add(m.Name, name);
				}
			}
			else
			{
				// An empty machine name asks for the group check without a machine.
				parent = CheckGroupByPath(groupPath, "", "GroupName", "HostName");
				// get all machine in specified Group
				machines = GetRunningMachineList(parent);

				foreach (ZenvoNor.Model.Machine m in machines)
				{
					// it need hostname to server module log
					ZenvoNor.Model.ServerDefinition serdef = ZenvoNor.DataAccess.ServerDefinition.Read(m);
					// A running machine with no server definition is still returned but gets no
					// entry in the log map.
					if (serdef != null)
					{
						logMachineList.Add(m.Name, serdef.HostName);
					}
				}
			}

			return machines;
		}

         // UC-ID10
		/// <summary>
		/// Turnoff the specified machines.
        /// </summary>
		/// <param name="serverGroupPath">
		/// Server Group Path to Resources under the management.<br />
		/// The ServerGroup path is described with a character string that joined the group name with / (stroke).<br />
		/// A group name shall start with the root group name (= "/")<br />
		/// e.g.) "/ROOT_GROUP/TestGroup"
		/// </param>
		/// <param name="machineNameList">List of Machine Names to Turnoff</param>
		/// <returns>Job.JobId of the Invoked Job.</returns>
		[APIAttribute(Outline = "ShutdownMachine")]
		public String PowerOffMachineByPath(String serverGroupPath, String[] machineNameList)
		{
			return (string)TryInvokeOperators(new ModifyCommand(delegate()
			{
				// Unlike PoolMachineAtGroupByPath, this checks the path itself and throws
				// ArgumentNullException for an empty string as well as for null.
				if (string.IsNullOrEmpty(serverGroupPath))
				{
					throw new ArgumentNullException("serverGroupPath");
				}
				UniversalConnectorEvent curEvent = UniversalConnectorServer.activeEventList[Thread.CurrentThread.ManagedThreadId];
				EventBase[] events = new EventBase[] { curEvent };

				List<ActionOrder> orders = new List<ActionOrder>();

				Logger.DebugLogging(DLevel.INFO, "serverGroupPath : " + serverGroupPath);

				MachineCollection machines;
				Dictionary<string, string> logMachineList = new Dictionary<string, string>();
				machines = GetMachineList(serverGroupPath, machineNameList, logMachineList);

				ManagementLog.InformationLog(curEvent.ID, EventHistoryLevel.Normal,
						string.Format(CultureInfo.CurrentCulture, "{0}", curEvent.EventHistory != null ? curEvent.EventHistory.Message : ""));
				// The collection is copied into an array because the ActionOrder power calls take
				// Machine[]. An empty group leads to a job over zero machines.
				ZenvoNor.Model.Machine[] ms = new ZenvoNor.Model.Machine[machines.Count];
				machines.CopyTo(ms, 0);
				// power off from Resource under the management
				Job job = ActionOrder.ShutdownMachine(Guid.Empty, events, false, ms, null, false);
				Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);
				return job.JobId;
			}));
		}
         // UC-ID10

        // UC-ID11
		/// <summary>
		/// Reboot the specified machines.
        /// </summary>
		/// <param name="serverGroupPath">
		/// Server Group Path to Resources under the management.<br />
		/// The ServerGroup path is described with a character string that joined the group name with / (stroke).<br />
		/// A group name shall start with the root group name (= "/")<br />
		/// e.g.) "/ROOT_GROUP/TestGroup"
		/// </param>
		/// <param name="machineNameList">List of Machine Names to Reboot</param>
		/// <param name="isQuick">whether it is quickly power off</param>
		/// <returns>Job.JobId of the Invoked Job.</returns>
		[APIAttribute(Outline = "RebootMachine")]
		public String RebootMachineByPath(String serverGroupPath, String[] machineNameList, bool isQuick)
		{
			return (string)TryInvokeOperators(new ModifyCommand(delegate()
			{
				// server group check
				if (string.IsNullOrEmpty(serverGroupPath))
				{
					throw new System.ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "serverGroupPath"));
				}

				UniversalConnectorEvent curEvent = UniversalConnectorServer.activeEventList[Thread.CurrentThread.ManagedThreadId];
				EventBase[] events = new EventBase[] { curEvent };

				List<ActionOrder> orders = new List<ActionOrder>();

				Logger.DebugLogging(DLevel.INFO, "serverGroupPath : " + serverGroupPath);
				Logger.DebugLogging(DLevel.INFO, "isQuick : " + isQuick);

				MachineCollection machines;
				Dictionary<string, string> logMachineList = new Dictionary<string, string>();
				// machine check
				machines = GetMachineList(serverGroupPath, machineNameList, logMachineList);

				ManagementLog.InformationLog(curEvent.ID, EventHistoryLevel.Normal,
						string.Format(CultureInfo.CurrentCulture, "{0}", curEvent.EventHistory != null ? curEvent.EventHistory.Message : ""));
				ZenvoNor.Model.Machine[] ms = new ZenvoNor.Model.Machine[machines.Count];
				machines.CopyTo(ms, 0);
				// reboot from Resource under the management
				Job job = ActionOrder.RebootMachine(Guid.Empty, events, false, ms, null, isQuick);

				Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);
				return job.JobId;
			}));
		}
         // UC-ID11

        // UC-ID12
		/// <summary>
		/// Turn on the specified machines.
        /// </summary>
		/// <param name="serverGroupPath">
		/// Server Group Path to Resources under the management.<br />
		/// The ServerGroup path is described with a character string that joined the group name with / (stroke).<br />
		/// A group name shall start with the root group name (= "/")<br />
		/// e.g.) "/ROOT_GROUP/TestGroup"
		/// </param>
		/// <param name="machineNameList">List of Machine Names to Turnon</param>
		/// <param name="isQuick">whether it is quickly power on</param>
		/// <returns>Job.JobId of the Invoked Job.</returns>
		[APIAttribute(Outline = "StartupMachine")]
		public String PowerOnMachineByPath(String serverGroupPath, String[] machineNameList, bool isQuick)
		{
			return (string)TryInvokeOperators(new ModifyCommand(delegate()
            {
				// server group check
				if (string.IsNullOrEmpty(serverGroupPath))
				{
					throw new System.ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "serverGroupPath"));
				}

				UniversalConnectorEvent curEvent = UniversalConnectorServer.activeEventList[Thread.CurrentThread.ManagedThreadId];
				EventBase[] events = new EventBase[] { curEvent };

				List<ActionOrder> orders = new List<ActionOrder>();

				Logger.DebugLogging(DLevel.INFO, "serverGroupPath : " + serverGroupPath);
				Logger.DebugLogging(DLevel.INFO, "isQuick : " + isQuick);

				MachineCollection machines;
				Dictionary<string, string> logMachineList = new Dictionary<string, string>();
				machines = GetMachineList(serverGroupPath, machineNameList, logMachineList);

				ManagementLog.InformationLog(curEvent.ID, EventHistoryLevel.Normal,
						string.Format(CultureInfo.CurrentCulture, "{0}", curEvent.EventHistory != null ? curEvent.EventHistory.Message : ""));
				ZenvoNor.Model.Machine[] ms = new ZenvoNor.Model.Machine[machines.Count];
				machines.CopyTo(ms, 0);
				// power on from Resource under the management
				Job job = ActionOrder.StartupMachine(Guid.Empty, events, false, ms, null, isQuick);

				Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);
				return job.JobId;
			}));
		}
         // UC-ID12

        // UC-ID13
		[APIAttribute(Outline = "DistributeSoftwareToMachinesInGroup")]
		public String DistributeSoftwareByPath(String serverGroupPath, bool isCompulsion, bool isSequential, String software)
		{
			return (string)TryInvokeOperators(new ModifyCommand(delegate()
			{
				if (string.IsNullOrEmpty(serverGroupPath))
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "serverGroupPath"));
				}
				UniversalConnectorEvent curEvent = UniversalConnectorServer.activeEventList[Thread.CurrentThread.ManagedThreadId];
				EventBase[] events = new EventBase[] { curEvent };
				Logger.DebugLogging(DLevel.ADDITIONAL, "serverGroupPath : " + serverGroupPath);
				ServerGroup group = CheckGroupByPath(serverGroupPath, "", "GroupName", "HostName");
				// UC-ID39
				List<ServerGroup> groups = new List<ServerGroup>();
				// A chassis group is not a distribution target itself; its block-server pool child
				// groups are collected and each of them gets one order.
				if (group.Type == ServerGroupType.RESOURCE_CHASSIS)
				{
					// The transaction is used only for reading the children and is disposed before
					// any job is made.
					using (Transaction tran = Cmdb.Default.GetTransaction())
					{
						ServerGroupDao dao = tran.GetDao<ServerGroupDao>();
						foreach (Guid id in dao.EnumerateAllGroupInParent(group.Identifier, null))
						{
							ServerGroup cur = dao.Read(id);
							// Children that cannot be read or are not block-server pools are
							// skipped, so a chassis with none of them ends up with an empty order
							// list.
							if ((null != cur) && (ServerGroupType.POOL_BLOCKSERVER == cur.Type))
							{
								groups.Add(cur);
							}
						}
					}
				}
				else
				{
					groups.Add(group);
				}
				Logger.DebugLogging(DLevel.ADDITIONAL, "/f : " + isCompulsion.ToString());
				Logger.DebugLogging(DLevel.ADDITIONAL, "/seq : " + isSequential.ToString());
				ScenarioCollection scenarios = new ScenarioCollection();
				if (software != null) {
					Logger.DebugLogging(DLevel.ADDITIONAL, "/p software : " + software);
					// Software names are separated by commas and compared exactly, with case and
					// spaces kept, so "A, B" does not match a scenario named "B".
					string[] soft = software.Split(new char[] { ',' });
					foreach (Model.Scenario scenar in ZenvoNor.DataAccess.Scenario.Enumerate())
					{
						for (int i = 0; i < soft.Length; ++i)
						{
							if (scenar.Name == soft[i])
							{
								scenarios.Add(scenar);
								Logger.DebugLogging(DLevel.INFO, "Software Name : " + scenar.Name);
								// The break stops a name listed twice from adding the same
								// scenario twice.
								break;
							}
						}
					}
					// This fails only when none of the names match; names that are not found are
					// dropped if at least one other matches.
					if (scenarios.Count == 0)
					{
						throw new ArgumentException(Resource.ArgumentExceptionMessageSoftwareNotFound, "SoftwareName");
					}
				}
				Job job = null;
				List<ActionOrder> orders = new List<ActionOrder>();
				int no = 0;
				if (software != null)
				{
					foreach (ServerGroup sg in groups)
					{
						string title = string.Format(CultureInfo.CurrentCulture,
							"Group is {0}, Software is {1}, isSequential is {2}", sg.Name, software, isSequential.ToString());
						Logger.DebugLogging(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "ActionOrder.DistributeSoftwareToMachinesInGroupWithScenario: {0}", title));
						ManagementLog.InformationLog(curEvent.ID, EventHistoryLevel.Normal,
							string.Format(CultureInfo.CurrentCulture, "{0} ({1})"
							, curEvent.EventHistory != null ? curEvent.EventHistory.Message : ""
							, title));
						// The no counter runs across all groups, so the orders keep the order of
						// the groups list.
						orders.Add(ActionOrder.DistributeSoftwareToMachinesInGroupWithScenarioOrder(Guid.Empty, no++, sg, scenarios, isSequential));
					}
				}
				else
				{
					foreach (ServerGroup sg in groups)
					{
						string title = string.Format(CultureInfo.CurrentCulture,
							"Group is {0}, Option is {1}, isSequential is {2}", sg.Name, isCompulsion.ToString(), isSequential.ToString());
						Logger.DebugLogging(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "ActionOrder.DistributeSoftwareToMachinesInGroup: {0}", title));
						ManagementLog.InformationLog(curEvent.ID, EventHistoryLevel.Normal,
							string.Format(CultureInfo.CurrentCulture, "{0} ({1})"
							, curEvent.EventHistory != null ? curEvent.EventHistory.Message : ""
							, title));
						orders.Add(ActionOrder.DistributeSoftwareToMachinesInGroupOrder(Guid.Empty, no++, sg, isCompulsion, isSequential));
					}
				}
				job = new Job(events, orders.ToArray());
				job.DoJob(false);

				Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);
				return job.JobId;
			}));
		}
		// UC-ID13

        // UC-ID14
		[APIAttribute(Outline = "DistributeSoftwareToMachine")]
		public String DistributeSoftwareToMachineByPath(String serverGroupPath, String machineName, bool isCompulsion, bool isSoft, String software)
		{
			return (string)TryInvokeOperators(new ModifyCommand(delegate()
			{
				if (string.IsNullOrEmpty(serverGroupPath))
				{
					throw new ArgumentException(
						string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageGroupNotFound, "GroupName"));
				}
				UniversalConnectorEvent curEvent = UniversalConnectorServer.activeEventList[Thread.CurrentThread.ManagedThreadId];
				EventBase[] events = new EventBase[] { curEvent };
				Logger.DebugLogging(DLevel.ADDITIONAL, "serverGroupPath : " + serverGroupPath);
				// Get ServerGroup belong to the ServerGroup under the specified name, REsources under the management.
				ServerGroup group = CheckGroupByPath(serverGroupPath, machineName, "GroupName", "HostName");

				// Get Machine specified with machineName from ServerGroup.
				Logger.DebugLogging(DLevel.ADDITIONAL, "machineName : " + machineName);
				Machine machine = CheckMachineByPath(group, machineName);

				Logger.DebugLogging(DLevel.ADDITIONAL, "/f : " + isCompulsion.ToString());
				// The /p and /a labels in these log lines match the meaning of isSoft used below.
				if (isSoft)
				{
					Logger.DebugLogging(DLevel.ADDITIONAL, "/p software : " + software);
				}
				else
				{
					Logger.DebugLogging(DLevel.ADDITIONAL, "/a software : " + software);
				}
				ScenarioCollection all = null;
				// Softwares for specified /p option
				ScenarioCollection scenarios = new ScenarioCollection();
				Job job = null;
				// With no software given, isSoft is only used for logging and distribution goes by
				// isCompulsion alone.
				if (software != null)
				{
					string[] soft = software.Split(new char[] { ',' });
					// With /a, the candidates are limited to scenarios linked at any ScenarioPoint
					// to the group or its parent, and the parent must be a block-server pool.
					if (!isSoft)
					{
						// if /a option is specified 
						Type enumType = typeof(ScenarioPoint);
						Array e = Enum.GetValues(enumType);
						ServerGroup parent = DataAccess.ServerGroup.GetParent(group);
						if (parent == null || parent.Type != ServerGroupType.POOL_BLOCKSERVER)
						{
							// If the software is specified on the condition that /a option is attached to a Chassis, 
							// the software for which the following special conditions are satisfied are obtained. 
							throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound, "GroupName");
						}
						all = new ScenarioCollection();
						foreach (ScenarioPoint point in e)
						{
							// Acquire software for which ScenarioPoint is point at the specified group for all. 
							foreach (Model.Scenario scenar in ZenvoNor.DataAccess.Scenario.Enumerate(group, point))
							{
								// Contains stops a scenario linked at several points, or on both
								// groups, from being added twice.
								if (!all.Contains(scenar))
								{
									all.Add(scenar);
								}
							}
							// Acquire software for which ScenarioPoint is point at parent's Group of specified group for all. 
							foreach (Model.Scenario scenar in ZenvoNor.DataAccess.Scenario.Enumerate(parent, point))
							{
								if (!all.Contains(scenar))
								{
									all.Add(scenar);
								}
							}
						}
					}
					else
					{
						// if /p option is specified
						all = ZenvoNor.DataAccess.Scenario.Enumerate();
					}
					// Search against the specified software softwares for /p option  
					foreach (Model.Scenario scenar in all)
					{
						for (int i = 0; i < soft.Length; ++i)
						{
							if (scenar.Name == soft[i])
							{
								scenarios.Add(scenar);
								Logger.DebugLogging(DLevel.ADDITIONAL, "Software Name : " + scenar.Name);
								break;
							}
						}
					}
					if (scenarios.Count == 0)
					{
						throw new ArgumentException(Resource.ArgumentExceptionMessageSoftwareNotFound, "SoftwareName");
					}
					string title = string.Format(CultureInfo.CurrentCulture, 
						"Machine is {0}, Software is {1}", machine.Name, software);
					Logger.DebugLogging(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "ActionOrder.DistributeSoftwareToMachineWithScenario: {0}", title));
					ManagementLog.InformationLog(curEvent.ID, EventHistoryLevel.Normal,
						string.Format(CultureInfo.CurrentCulture, "{0} ({1})"
						, curEvent.EventHistory != null ? curEvent.EventHistory.Message : ""
						, title));
					job = ActionOrder.DistributeSoftwareToMachineWithScenario(Guid.Empty, events, false, machine, scenarios);
				}
				else
				{
					string title = string.Format(CultureInfo.CurrentCulture, "Machine is {0}, Option is {1}",
						machine.Name, isCompulsion.ToString());
					Logger.DebugLogging(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "ActionOrder.DistributeSoftwareToMachine: {0}", title));
					ManagementLog.InformationLog(curEvent.ID, EventHistoryLevel.Normal,
						string.Format(CultureInfo.CurrentCulture, "{0} ({1})"
						, curEvent.EventHistory != null ? curEvent.EventHistory.Message : ""
						, title));
					job = ActionOrder.DistributeSoftwareToMachine(Guid.Empty, events, false, machine, isCompulsion);
				}
				Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);
				return job.JobId;
			}));
		}
		// UC-ID14

		// UC-ID11
		/// <summary>
		/// Set the maintenance status of machines by specify Server Group Path.
		/// </summary>
		/// <param name="status">Maintenance Status</param>
		/// <param name="serverGroupPath">
		/// Server Group Path to Resources under the management.<br />
		/// The ServerGroup path is described with a character string that joined the group name with / (stroke).<br />
		/// A group name shall start with the root group name (= "/")<br />
		/// e.g.) "/ROOT_GROUP/TestGroup"
		/// </param>
		/// <param name="machineName">Specifies the machine name. <br/>
		/// If the machineName is empty, Universal Connector process performs the following processing for all <br/>
		/// running servers in the group.
		/// </param>
		/// <returns>JobID of the invoked SetMaintenanceStatus Job.</returns>
		[APIAttribute(Outline = "SetMaintenanceStatus")]
		public String SetMaintenanceStatusByGroupPath(bool status, String serverGroupPath, String machineName)
		{
			return (string)TryInvokeOperators(new ModifyCommand(delegate()
			{
				Logger.DebugLogging(DLevel.INFO, "serverGroupPath : " + serverGroupPath);
				Logger.DebugLogging(DLevel.INFO, "machineName : " + machineName);
				Logger.DebugLogging(DLevel.INFO, "status : " + status.ToString());
				// check Group
				ZenvoNor.Model.ServerGroup group = CheckGroupByPath(serverGroupPath, machineName, "GroupName", "HostName");

				UniversalConnectorEvent curEvent = UniversalConnectorServer.activeEventList[Thread.CurrentThread.ManagedThreadId];
				EventBase[] events = new EventBase[] { curEvent };
				Job job;
				MaintenanceOwnerSpec[] owners = new MaintenanceOwnerSpec[]
				{
					new MaintenanceOwnerSpec()
					{
						// owner can only be Software
						Owner = MaintenanceOwner.SOFTWARE_BY_CALTETIX,
						Set = status
					}
				};

				// when machineName is omission
				if (string.IsNullOrEmpty(machineName))
				{
					List<ActionOrder> orderList = new List<ActionOrder>();

					// Only running machines are changed when no name is given; a group without any
					// running machine still starts a job, one with no orders.
					MachineCollection machineCollection = GetRunningMachineList(group);
					int i = 0;
					foreach (Machine m in machineCollection)
					{
						string title = string.Format(CultureInfo.CurrentCulture,
							"Machine is {0}, MaintenanceStatus is {1}", m.Name, status ? "On" : "Off");
						Logger.DebugLogging(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "ActionOrder.SetMaintenanceStatusOrder: {0}", title));
						// Orders are numbered from 0 in the order of the collection, and the
						// machine's name and the new state go into each description.
						ActionOrder maintenance = ActionOrder.SetMaintenanceStatusOrder(Guid.Empty, i,
							m, 0, owners, DiskMoveOption.None);
						maintenance.Description += string.Format(CultureInfo.CurrentCulture,
							" ({0})", title);
						orderList.Add(maintenance);
						i++;
					}
					job = new Job(events, orderList.ToArray());
					job.DoJob(false);
				}
				else
				{
					Logger.DebugLogging(DLevel.INFO, "machineName : " + machineName);

					// get machine
					ZenvoNor.Model.Machine machine = CheckMachineByPath(group, machineName);

					string title = string.Format(CultureInfo.CurrentCulture,
						"Machine is {0}, MaintenanceStatus is {1}", machine.Name, status ? "On" : "Off");
					Logger.DebugLogging(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "ActionOrder.SetMaintenanceStatus: {0}", title));
					job = ActionOrder.SetMaintenanceStatus(Guid.Empty, events, false, machine,
						0, owners, DiskMoveOption.None);
					Logger.DebugLogging(DLevel.INFO, "Machine Name : " + machine.Name);
				}
				// The event message is logged once for both branches, after the job has been made.
				ManagementLog.InformationLog(curEvent.ID, EventHistoryLevel.Normal,
						string.Format(CultureInfo.CurrentCulture, "{0}", curEvent.EventHistory != null ? curEvent.EventHistory.Message : ""));

				Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);
				return job.JobId;
			}));
		}
		// UC-ID11


		#endregion Public

		#endregion Method

	}
}

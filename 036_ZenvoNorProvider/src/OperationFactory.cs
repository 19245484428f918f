/*
 * Turns a request such as collect, refresh, run a scenario or create or delete a machine into
 * operation objects. It does this by passing a factory interface type and a lambda to the generic
 * CreateOperations or CreateOperation helpers; the lambda builds the operation from one factory,
 * and in some overloads also from one manager. Array-returning methods may add a manager list
 * taken from the target and a priority table that scores providers. Single-operation methods first
 * settle on one manager. Usually that is the DPM manager, found by enumerating the configuration
 * database through a Transaction and the Manager DAO. The collect priority table is cached in a
 * static field, while the default backup and restore scenario names are read from the registry on
 * every access.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;
using PvmLogWrapper;
using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;
using ScenarioDao = ZenvoNor.ConfigurationManagement.Dao.Scenario;

namespace ZenvoNor.Provider
{
	public static partial class OperationFactory
	{
		#region private fields

		/// <summary>
		/// Score table for collection-style requests. It stays null until PrioritiesCollectDefault
		/// is first read, then holds the table built from ProviderList at that moment for later
		/// reads.
		/// </summary>
		private static PriorityTable prioritiesCollectDefault           = null;
		private static List <IProvider> providerList                    = null;
		private static PriorityTable prioritiesManagerBasedFirst        = null;
		private static PriorityTable prioritiesVirtualFirst             = null;
		private static PriorityTable prioritiesPhysicalFirst            = null;
		private static Dictionary<TALTANORSupportFeatures, List<NotSupportedFeature>> notSupportedList = null;
		private static PriorityTable prioritiesVMDefault                = null;
		private static PriorityTable prioritiesVMStandaloneFirst        = null;
		
		#endregion
		
		#region private method

		/// <summary>
		/// PvmPrioritiesCollectDefault
		/// </summary>
		private static PriorityTable PrioritiesCollectDefault
		{
			// Lazy getter: builds the table on first access and returns the cached instance
			// afterwards, so providers added to ProviderList later get no score here.
			get
			{
				if (prioritiesCollectDefault == null)
				{
					prioritiesCollectDefault = CreatePrioritiesCollectDefault();
				}
				return prioritiesCollectDefault;
			}
		}

		/// <summary>
		/// Scores each provider by the factory interfaces it implements, not by its type or name.
		/// </summary>
		private static PriorityTable CreatePrioritiesCollectDefault()
		{
			PriorityTable table = new PriorityTable();
			// Every provider in ProviderList gets an entry, so one that implements none of the
			// three interfaces scores 0.
			foreach (IProvider provider in ProviderList)
			{
				// Worked example: IAddManagerFactory and IAddVMServerFactory give 2 - 1 = 1, and
				// all three interfaces give 2 - 1 - 4 = -3.
				int score = 0;
				if (provider is IAddManagerFactory)
				{
					score += 2;
				}
				if (provider is IAddVMServerFactory)
				{
					score -= 1;
				}
				if (provider is IRefreshHardwareFactory)
				{
					score -= 4;
				}
				table[provider] = score;
			}
			return table;
		}

		#endregion

		#region public operation methods

		/// <summary>
		/// Builds refresh operations for one machine, handing the machine's manager list and the
		/// collect priority table to CreateOperations together with a per-factory, per-manager
		/// lambda.
		/// </summary>
		public static IRefreshMachine[] RefreshMachine(Machine machine, CollectTargetMap collectTargetRequest, bool reserveMachineRequest)
		{
			CheckArgumentIsNotNull(machine, "machine");
			return CreateOperations <IRefreshMachineFactory, IRefreshMachine>(GetManagerList(machine),
			                                                                 PrioritiesCollectDefault,
			                                                                 ((factory, manager) =>
			                                                                  {
			                                                                  	// Checks whether the factory can collect any of the
			                                                                  	// requested information bits; only the intersection
			                                                                  	// is forwarded. For example, a request of A|B to a
			                                                                  	// factory collecting B|C passes just B.
			                                                                  	if ((factory.CollectableInformation & collectTargetRequest) != 0)
			                                                                  	{
			                                                                  		return
			                                                                  			factory.RefreshMachine(machine, collectTargetRequest & factory.CollectableInformation,
			                                                                  			                       reserveMachineRequest);
			                                                                  	}
			                                                                  	else
			                                                                  	{
			                                                                  		// No requested bit overlaps what this factory
			                                                                  		// collects, so the lambda returns null without
			                                                                  		// calling the factory.
			                                                                  		return null;
			                                                                  	}
			                                                                  }));
		}

		/// <summary>
		/// Multi-machine variant: no manager list is passed, so the lambda receives only a factory
		/// and sees the whole machine array at once.
		/// </summary>
		public static IRefreshMachines[] RefreshMachines(Machine[] machines, CollectTargetMap collectTargetRequest, bool reserveMachineRequest)
		{
			CheckArgumentIsNotNull(machines, "machine");
			return CreateOperations <IRefreshMachinesFactory, IRefreshMachines>(PrioritiesCollectDefault,
			                                                                    ((factory) =>
			                                                                     {
			                                                                     	// Same bitmask intersection rule as RefreshMachine:
			                                                                     	// a factory is called only with the overlap between
			                                                                     	// its CollectableInformation and the request.
			                                                                     	if ((factory.CollectableInformation & collectTargetRequest) != 0)
			                                                                     	{
			                                                                     		return
			                                                                     			factory.RefreshMachines(machines, collectTargetRequest & factory.CollectableInformation,
			                                                                     			                        reserveMachineRequest);
			                                                                     	}
			                                                                     	else
			                                                                     	{
			                                                                     		return null;
			                                                                     	}
			                                                                     }));
		}

		/// <summary>
		/// Uses the collect priority table, unlike the switch, load balancer and storage collectors
		/// below, which pass no table.
		/// </summary>
		public static ICollectAll[] CollectAll()
		{
			return CreateOperations <ICollectAllFactory, ICollectAll>(PrioritiesCollectDefault, ((factory) =>
			                                                                                    {
			                                                                                    	return factory.CollectAll();
			                                                                                    }));
		}

		/// <summary>
		/// Only the lambda is passed here, with no manager list or priority table, and each
		/// factory's CollectSwitch result becomes the operation.
		/// </summary>
		public static ICollectSwitch[] CollectSwitch()
		{
			return CreateOperations <ICollectSwitchFactory, ICollectSwitch>(((factory) => { return factory.CollectSwitch(); }));
		}
		
		public static ICollectLoadBalancer[] CollectLoadBalancer()
		{
			return CreateOperations <ICollectLoadBalancerFactory, ICollectLoadBalancer>(((factory) => { return factory.CollectLoadBalancer(); }));
		}
		
		public static ICollectStorage[] CollectStorage()
		{
			return CreateOperations <ICollectStorageFactory, ICollectStorage>(((factory) => { return factory.CollectStorage(); }));
		}
		
		/// <summary>
		/// Returns a single operation for the given manager; the lambda forwards the manager model
		/// it receives rather than the captured argument.
		/// </summary>
		public static ICollectManager CollectManager(Manager manager)
		{
			CheckArgumentIsNotNull(manager, "manager");
			return CreateOperation <ICollectManagerFactory, ICollectManager>(manager, ((factory, managerModel) => { return factory.CollectManager(managerModel); }));
		}

		public static ICollectSoftware[] CollectSoftware(ScenarioType scenarioType)
		{
			return CreateOperations <ICollectSoftwareFactory, ICollectSoftware>(((factory) => { return factory.CollectSoftware(scenarioType); }));
		}
		
		/// <summary>
		/// The manager list comes from the group instead of a machine, and each manager is passed
		/// to the factory along with the group.
		/// </summary>
		public static ICollectGroup[] CollectGroup(PhysicalGroup group)
		{
			CheckArgumentIsNotNull(group, "group");
			return CreateOperations <ICollectGroupFactory, ICollectGroup>(GetManagerList(group),
			                                                              PrioritiesCollectDefault,
			                                                              ((factory, manager) => { return factory.CollectGroup(manager,
			                                                                                                                   group); }));
		}

		public static IRefreshAll[] RefreshAll()
		{
			return CreateOperations <IRefreshAllFactory, IRefreshAll>(PrioritiesCollectDefault, ((factory) => { return factory.RefreshAll(); }));
		}
		
		/// <summary>
		/// Accepts any ModelBase device after the null check and forwards it unchanged to every
		/// IRefreshHardwareFactory lambda call.
		/// </summary>
		public static IRefreshHardware[] RefreshHardware(ModelBase hardwareDevice)
		{
			CheckArgumentIsNotNull(hardwareDevice, "hardwareDevice");
			return CreateOperations <IRefreshHardwareFactory, IRefreshHardware>(((factory) => { return factory.RefreshHardware(hardwareDevice); }));
		}

		public static ICollectMachineRelations[] CollectMachineRelations(Machine machine)
		{
			CheckArgumentIsNotNull(machine, "machine");
			return CreateOperations <ICollectMachineRelationsFactory, ICollectMachineRelations>(((factory) => { return factory.CollectMachineRelations(machine); }));
		}

		public static ICollectFirewall[] CollectFirewall()
		{
			return CreateOperations <ICollectFirewallFactory, ICollectFirewall>(((factory) => { return factory.CollectFirewall(); }));
		}

		#region collect information by console.

		/// <summary>
		/// Console requests rank providers with PrioritiesVirtualFirst rather than the collect
		/// table.
		/// </summary>
		public static IGetConsoleInfo[] GetConsoleInfo(Machine machine)
		{
			CheckArgumentIsNotNull(machine, "machine");
			return CreateOperations <IGetConsoleInfoFactory, IGetConsoleInfo>(GetManagerList(machine),
			                                                                  PrioritiesVirtualFirst,
			                                                                  ((factory, manager) => { return factory.GetConsoleInfo(manager, machine); }));
		}

		/// <summary>
		/// Width, height and image format are forwarded unchanged; no range check is made here.
		/// </summary>
		public static IGetConsoleThumbnailImage[] GetConsoleThumbnailImage(Machine machine, int width, int height, ImageFormat imageFormat)
		{
			CheckArgumentIsNotNull(machine, "machine");
			return CreateOperations <IGetConsoleThumbnailImageFactory, IGetConsoleThumbnailImage>(GetManagerList(machine),
			                                                                                      PrioritiesVirtualFirst,
			                                                                                      ((factory, manager) => { return factory.GetConsoleThumbnailImage(manager, machine, width, height, imageFormat); }));
		}
		#endregion

		/// <summary>
		/// Picks the manager that will run the scenario. The order is: an empty identifier means a
		/// default backup or restore scenario; then a local external scenario; then backup/restore
		/// types; then any other external scenario, which needs a DPM or DPMAgentLess manager
		/// linked to it.
		/// </summary>
		public static IRunScenario RunScenario(Machine machine, Scenario scenario, CustomProfile customProfile, ServerGroup serverGroup)
		{
			CheckArgumentIsNotNull(machine, "machine");
			CheckArgumentIsNotNull(scenario, "scenario");
			// An empty Guid means the caller named only a scenario type, so the real scenario
			// record must be looked up under the machine's DPM manager.
			if (scenario.Identifier == Guid.Empty)
			{
				//Manager is determined from the structure of the Machine.
				var defaultManager = GetManager(machine);
				// The argument is replaced by the stored record. Only BackupMachine and
				// RestoreMachine are accepted; any other type throws ArgumentException from
				// GetUseScenario.
				scenario = GetUseScenario(scenario.Type, defaultManager);
				return CreateOperation <IRunScenarioFactory, IRunScenario>(defaultManager,
				                                                           ((factory, manager) =>
				                                                            {
				                                                            	// The captured defaultManager is passed instead of
				                                                            	// the lambda's manager parameter.
				                                                            	return factory.RunScenario(defaultManager, machine,
				                                                            	                           scenario, customProfile,
				                                                            	                           serverGroup);
				                                                            }));
			}

			// Tested before the flag checks below, so a local external scenario never reaches the
			// database lookup.
			if (scenario.Type == ScenarioType.ExternalScenarioLocal)
			{
				// An in-memory manager typed Local, built for this call only; it is not read from
				// or written to the database.
				Manager localManager = new Manager();
				localManager.Type = ManagerType.Local;
				localManager.HostName = "LocalProvider";
				return CreateOperation <IRunScenarioFactory, IRunScenario>(localManager,
				                                                           ((factory, manager) =>
				                                                            {
				                                                            	return factory.RunScenario(localManager, machine,
				                                                            	                           scenario, customProfile,
				                                                            	                           serverGroup);
				                                                            }));
			}
			
			// Bit test: any scenario type carrying a BackupRestore bit goes through the machine's
			// manager list, ranked virtual-first for VMs and physical-first otherwise.
			if ((scenario.Type & ScenarioType.BackupRestore) != 0)
			{
				try
				{
					return CreateOperation <IRunScenarioFactory, IRunScenario>(GetManagerList(machine),
					                                                           IsVM(machine) ? PrioritiesVirtualFirst : PrioritiesPhysicalFirst,
					                                                           ((factory, manager) =>
					                                                            {
					                                                            	return factory.RunScenario(manager, machine,
					                                                            	                           scenario, customProfile,
					                                                            	                           serverGroup);
					                                                            }));
				}
				catch (Exception)
				{
					throw;
				}
			}
			else if ((scenario.Type & ScenarioType.ExternalScenario) == 0)
			{
				// A type with neither BackupRestore nor ExternalScenario bits is rejected here,
				// before any database access.
				throw new ArgumentException("Illegal ScenarioType :" + scenario.Type);
			}

			//Scenario execution when it is specified external Scenario
			Manager DpmManager = new Manager();
			// External scenario: the DPM manager is looked up through the managers linked to the
			// scenario, not to the machine.
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					bool dpmfound = false;
					ManagerDao manager = transaction.GetDao<ManagerDao>();
					// The first manager in enumeration order whose type is DPM or DPMAgentLess
					// wins; later matches are ignored.
					foreach (Manager mgr in manager.Enumerate(scenario))
					{
						if (mgr.Type == ManagerType.DPM)
						{
							dpmfound = true;
							DpmManager = mgr;
							break;
						}
						else if (mgr.Type == ManagerType.DPMAgentLess)
						{
							dpmfound = true;
							DpmManager = mgr;
							break;
						}
					}

					if (!dpmfound)
					{
						throw new ArgumentException(
							string.Format("DpmManager of the scenario({0}) is not found.", scenario.Name));
					}
				}
				catch (ArgumentException)
				{
					// ArgumentException, including the not-found one above, passes through
					// unchanged, while every other failure is wrapped in CmdbOperationException.
					throw;
				}
				catch (Exception e)
				{
					throw new CmdbOperationException(e);
				}
			}
			// DpmManager is the enumerated record here, because a failed lookup has already
			// thrown; the placeholder created before the transaction never reaches this call.
			return CreateOperation <IRunScenarioFactory, IRunScenario>(DpmManager,
			                                                           ((factory, manager) =>
			                                                            {
			                                                            	return factory.RunScenario(DpmManager,
			                                                            	                           machine,
			                                                            	                           scenario, customProfile,
			                                                            	                           serverGroup);
			                                                            }));
		}

		/// <summary>
		/// Finds the target's DPM manager and builds a parameter-creation operation. Only type DPM
		/// counts here, not DPMAgentLess, and source is passed on without a null check.
		/// </summary>
		public static ICreateParameter CreateParameter(Machine target, Machine source, CustomProfile customProfile)
		{
			CheckArgumentIsNotNull(target, "target");
			CheckArgumentIsNotNull(customProfile, "customProfile");

			Manager DpmManager = new Manager();
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					bool dpmfound = false;
					ManagerDao manager = transaction.GetDao<ManagerDao>();
					// Managers are enumerated for the target machine; the source machine plays no
					// part in choosing the manager.
					foreach (Manager mgr in manager.Enumerate(target))
					{
						if (mgr.Type == ManagerType.DPM)
						{
							dpmfound = true;
							DpmManager = mgr;
							break;
						}
					}

					if (!dpmfound)
					{
						throw new ArgumentException(
							string.Format("DpmManager of the target machine({0}) is not found.", target.Name));
					}
				}
				catch (ArgumentException)
				{
					throw;
				}
				catch (Exception e)
				{
					throw new CmdbOperationException(e);
				}
			}
			// The lambda ignores its manager parameter and uses the DpmManager found above.
			return CreateOperation <ICreateParameterFactory, ICreateParameter>(DpmManager,
			                                                                  ((
			                                                                   	factory, manager) => { return factory.CreateParameter(DpmManager, target, source, customProfile); }));
		}

		/// <summary>
		/// No database lookup: the caller's manager must already be of type DPM, otherwise
		/// ArgumentException is thrown before any factory is used.
		/// </summary>
		public static ICreateMachine CreateMachine(Manager manager, Machine machine, bool isAlreadyPower)
		{
			CheckArgumentIsNotNull(machine, "machine");
			CheckArgumentIsNotNull(manager, "manager");

			if (manager.Type != ManagerType.DPM)
			{
				throw new ArgumentException("Manager is not DpmManager.");
			}

			return CreateOperation <ICreateMachineFactory, ICreateMachine>(manager, ((
			                                                                    	factory, DpmManager) => { return factory.CreateMachine(manager, machine, isAlreadyPower); }));
		}

		/// <summary>
		/// Resolves the machine's DPM manager the same way as CreateParameter, with the same error
		/// mapping, then builds the delete operation for it.
		/// </summary>
		public static IDeleteMachine DeleteMachine(Machine machine)
		{
			CheckArgumentIsNotNull(machine, "machine");

			Manager DpmManager = new Manager();
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					bool dpmfound = false;
					ManagerDao manager = transaction.GetDao<ManagerDao>();
					foreach (Manager mgr in manager.Enumerate(machine))
					{
						if (mgr.Type == ManagerType.DPM)
						{
							dpmfound = true;
							DpmManager = mgr;
							break;
						}
					}

					if (!dpmfound)
					{
						throw new ArgumentException(
							string.Format("DpmManager of the machine({0}) is not found.", machine.Name));
					}
				}
				catch (ArgumentException)
				{
					throw;
				}
				catch (Exception e)
				{
					throw new CmdbOperationException(e);
				}
			}

			return CreateOperation <IDeleteMachineFactory, IDeleteMachine>(DpmManager,
			                                                              ((
			                                                               	factory, manager) => { return factory.DeleteMachine(DpmManager, machine); }));
		}

		/// <summary>
		/// Like CreateMachine, this relies on the caller-supplied manager being of type DPM instead
		/// of searching the database.
		/// </summary>
		public static IWaitForAgent WaitForAgent(Manager manager, Machine machine)
		{
			CheckArgumentIsNotNull(machine, "machine");
			CheckArgumentIsNotNull(manager, "manager");
			
			if (manager.Type != ManagerType.DPM)
			{
				throw new ArgumentException("Manager is not DpmManager.");
			}

			return CreateOperation <IWaitForAgentFactory, IWaitForAgent>(manager,
			                                                            ((
			                                                             	factory, DpmManager) => { return factory.WaitForAgent(manager, machine); }));
		}

		/// <summary>
		/// Same check as the overload above; timeout is forwarded to the factory as given, with no
		/// range check here.
		/// </summary>
		public static IWaitForAgent WaitForAgent(Manager manager, Machine machine, int timeout)
		{
			CheckArgumentIsNotNull(machine, "machine");
			CheckArgumentIsNotNull(manager, "manager");

			if (manager.Type != ManagerType.DPM)
			{
				throw new ArgumentException("Manager is not DpmManager.");
			}

			return CreateOperation <IWaitForAgentFactory, IWaitForAgent>(manager,
			                                                            ((
			                                                             	factory, DpmManager) => { return factory.WaitForAgent(manager, machine, timeout); }));
		}

		/// <summary>
		/// Unlike DeleteMachine, this never throws for lookup problems. A null machine, a missing
		/// DPM manager or any exception during enumeration all yield null.
		/// </summary>
		public static IDeleteInformation DeleteInformation(Machine machine)
		{
			if (machine == null) return null;
			Manager DpmManager = new Manager();
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					bool dpmfound = false;
					ManagerDao manager = transaction.GetDao<ManagerDao>();
					foreach (Manager mgr in manager.Enumerate(machine))
					{
						if (mgr.Type == ManagerType.DPM)
						{
							dpmfound = true;
							DpmManager = mgr;
							break;
						}
					}

					if (!dpmfound)
					{
						// Only the missing-manager case is logged; the exception path below
						// returns null without logging.
						Logger.Error("DpmManager of the machine({0}) is not found.", machine.Name);
						return null;
					}
				}
				catch (Exception)
				{
					// Every exception from the lookup is swallowed here, including the
					// ArgumentException kind that other methods rethrow.
					return null;
				}
			}

			return CreateOperation <IDeleteInformationFactory, IDeleteInformation>(DpmManager,
			                                                                      ((
			                                                                       	factory, manager) => { return factory.DeleteInformation(DpmManager, machine); }));
		}

		/// <summary>
		/// The lambda takes only a factory, so the manager is simply forwarded and plays no part in
		/// choosing a provider.
		/// </summary>
		public static IMoveGroup MoveGroup(Manager manager, string groupPath, ServerGroup serverGroup)
		{
			CheckArgumentIsNotNull(manager, "manager");
			CheckArgumentIsNotNull(groupPath, "groupPath");
			CheckArgumentIsNotNull(serverGroup, "serverGroup");
			return CreateOperation <IMoveGroupFactory, IMoveGroup>(((factory) => { return factory.MoveGroup(manager, groupPath, serverGroup); }));
		}

		/// <summary>
		/// Same shape as MoveGroup: all three arguments must be non-null and are forwarded
		/// unchanged to the factory.
		/// </summary>
		public static IEditGroup EditGroup(Manager manager, string groupPath, ServerGroup serverGroup)
		{
			CheckArgumentIsNotNull(manager, "manager");
			CheckArgumentIsNotNull(groupPath, "groupPath");
			CheckArgumentIsNotNull(serverGroup, "serverGroup");
			return CreateOperation <IEditGroupFactory, IEditGroup>(((factory) => { return factory.EditGroup(manager, groupPath, serverGroup); }));
		}

		/// <summary>
		/// Meta it was moved to the new group machine
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="machine"></param>
		/// <returns></returns>
		public static IMoveMachine MoveMachine(Manager manager, Machine machine)
		{
			// Both arguments must be non-null; they are passed straight to the factory with no
			// DPM-type check.
			CheckArgumentIsNotNull(manager, "manager");
			CheckArgumentIsNotNull(machine, "machine");
			return CreateOperation <IMoveMachineFactory, IMoveMachine>(((factory) => { return factory.MoveMachine(manager, machine); }));
		}
		
		/// <summary>
		/// The dictionary is passed to the factory as given; only the dictionary itself is
		/// null-checked, not its keys or lists.
		/// </summary>
		public static INotifyMachineLocation NotifyMachineLocation(Manager manager, Dictionary <string, List <Machine>> machines)
		{
			CheckArgumentIsNotNull(manager, "manager");
			CheckArgumentIsNotNull(machines, "machines");
			return CreateOperation <INotifyMachineLocationFactory, INotifyMachineLocation>(((factory) => { return factory.NotifyMachineLocation(manager, machines); }));
		}
		#endregion

		#region Private method
		/// <summary>
		/// Obtain Manager that has jurisdiction over on the basis of the information of Machine
		/// </summary>
		/// <param name="machine">機器情報</param>
		/// <returns>Manager情報</returns>
		private static Manager GetManager(Machine machine)
		{
			// Returns the first DPM-typed manager linked to the machine, returning from inside the
			// transaction's using block, which still disposes the transaction.
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					ManagerDao manager = transaction.GetDao<ManagerDao>();

					foreach (Manager mgr in manager.Enumerate(machine))
					{
						if (mgr.Type == ManagerType.DPM)
						{
							return mgr;
						}
					}
				}
				catch (ArgumentException)
				{
					throw;
				}
				catch (Exception e)
				{
					throw new CmdbOperationException(e);
				}
			}
			// Reached only when enumeration finishes without a DPM manager; the ArgumentException
			// is thrown after the transaction has been disposed.
			throw new ArgumentException(
				string.Format("DpmManager of the target machine({0}) is not found.", machine.Name));
		}

		/// <summary>
		/// Get the value from the registry .
		/// </summary>
		/// <param name="regKey">Registration name</param>
		/// <param name="defaultValue">Default registration value</param>
		/// <returns>Registry Value</returns>
		private static string GetStringValue(string regKey, string defaultValue)
		{
			// An empty subKey makes the path the base key itself.
			return GetStringValue("", regKey, defaultValue);
		}

		/// <summary>
		/// Get the value from the registry .
		/// </summary>
		/// <param name="subKey">The key that represents a subordinate to HKLM.</param>
		/// <param name="regKey">Registration name</param>
		/// <param name="defaultValue">Default registration value</param>
		/// <returns>Registry Value</returns>
		private static string GetStringValue(string subKey, string regKey, string defaultValue)
		{
			// Starts as the default so that any failure below still returns a usable value.
			string returnValue = defaultValue;
			string keyPath = @"SOFTWARE\CALTETIX\PVM\DPMProvider\";

			try
			{
				// OpenSubKey returns null when the key is missing; the dereference on the next
				// line then throws, and the catch falls back to the default.
				using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyPath + subKey))
				{
					// GetValue returns the default when the name is absent, and ToString turns
					// non-string registry values into text.
					returnValue = key.GetValue(regKey, defaultValue).ToString();
				}
			}
			catch (Exception)
			{

				// The failure is logged with the default that will be returned.
				Logger.Error("{0} Key=[{1}{2}{3}], Default[{4}]", "Failed to read value. Use default value.", keyPath, regKey, subKey, returnValue);
			}
			return returnValue;
		}

		/// <summary>
		/// Read from the registry on every access, so a registry change applies to the next
		/// scenario lookup without a restart.
		/// </summary>
		private static string DefaultBackupScenarioName
		{
			get
			{
				return GetStringValue("DefaultBackupScenarioName", "System_Backup");
			}
		}

		private static string DefaultRestoreScenarioName
		{
			get
			{
				return GetStringValue("DefaultRestoreScenarioName", "System_Restore_Unicast");
			}
		}

		/// <summary>
		/// Maps a scenario type to a configured scenario name, then finds the record with that name
		/// among the scenarios of the given manager.
		/// </summary>
		private static Scenario GetUseScenario(ScenarioType scenarioType, Manager manager)
		{
			string scenarioName = null;
			switch (scenarioType)
			{
				case ScenarioType.BackupMachine:
					scenarioName = DefaultBackupScenarioName;
					break;
				case ScenarioType.RestoreMachine:
					scenarioName = DefaultRestoreScenarioName;
					break;
				default :
					// Any type other than BackupMachine or RestoreMachine is rejected before the
					// database is opened.
					throw new ArgumentException("Illegal ScenarioType :" + scenarioType);
			}
			
			//Check by scenario name in the target manager management.
			try
			{
				using (Transaction transaction = Cmdb.Default.GetTransaction())
				{
					ScenarioDao scenario = transaction.GetDao<ScenarioDao>();
					// Returns the first record whose ManagedName equals the name exactly; C#
					// string equality is ordinal and case-sensitive.
					foreach (Scenario record in scenario.Enumerate(manager))
					{
						if (record.ManagedName == scenarioName)
						{
							return record;
						}
					}
				}
			}
			catch (ArgumentException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new CmdbOperationException(e);
			}
			// No scenario under this manager carries the configured name.
			throw new ArgumentException("The scenario is not found.");
		}

        /// <summary>
        /// Resolves the machine's DPM manager like DeleteMachine, then forwards isUuid, keyValue
        /// and newValue to the factory unchanged.
        /// </summary>
        public static IUpdateMachine UpdateMachine(Machine machine, bool isUuid, string keyValue, string newValue)
        {
            CheckArgumentIsNotNull(machine, "machine");

            Manager DpmManager = new Manager();
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                try
                {
                    bool dpmfound = false;
                    ManagerDao manager = transaction.GetDao<ManagerDao>();
                    foreach (Manager mgr in manager.Enumerate(machine))
                    {
                        if (mgr.Type == ManagerType.DPM)
                        {
                            dpmfound = true;
                            DpmManager = mgr;
                            break;
                        }
                    }

                    if (!dpmfound)
                    {
                        throw new ArgumentException(
                            string.Format("DpmManager of the machine({0}) is not found.", machine.Name));
                    }
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    throw new CmdbOperationException(e);
                }
            }

            return CreateOperation<IUpdateMachineFactory, IUpdateMachine>(DpmManager,
                                                                          ((
                                                                           factory, manager) => { return factory.UpdateMachine(DpmManager, machine,isUuid,keyValue,newValue); }));
        }

        /// <summary>
        /// Neither argument is checked for null here, and no manager list or priority table is
        /// passed, so only the lambda decides each operation.
        /// </summary>
        public static IGetProtocols[] GetProtcols(Machine machine, ConnectType connectType)
        {
            return CreateOperations <IGetProtocolsFactory, IGetProtocols>(((factory) => {
            	return factory.GetProtocols(machine, connectType);
            }));
        }
		#endregion
	}
}

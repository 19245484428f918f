/*
 * Wraps CMDB data-access objects in static helpers that read and update managers, physical groups,
 * machines, parts, disk partitions, datastore files, scenarios, storage profiles, VM
 * configurations and custom properties. Each helper opens its own transaction from Cmdb.Default,
 * gets the DAO it needs from that transaction, copies the results into lists or single objects
 * before the using block disposes the transaction, and returns them. Only the write helpers call
 * Commit. Most helpers pass ThreadAbortException and ArgumentException through unchanged and wrap
 * other failures in CmdbOperationException. Some helpers instead return null or propagate raw
 * exceptions, so callers must check which contract a helper follows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Kvm;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.VM.Kvm
{
	using Logger = ZenvoNor.Provider.VM.Kvm.Libvirt.Logger;

	/// <summary>
	/// This class encapsulates DAO.
	/// </summary>
	internal class DaoUtility
	{
		#region Manager関連
		/// <summary>
		/// Gets all managers.
		/// </summary>
		/// <returns><see cref="List&lt;Manager&gt;"/>.</returns>
		internal static List<Manager> GetAllManagers()
		{
			// Matches only managers whose Type equals VMManager exactly and skips extended
			// parameters; a manager whose Type combines VMManager with other flags is not returned
			// here.
			return GetAllManagers(ManagerType.VMManager, false);
		}

		/// <summary>
		/// Gets the specific type managers.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <param name="NeedExtendedParameters">if set to <c>true</c> [need extended parameters].</param>
		/// <returns></returns>
		internal static List<Manager> GetAllManagers(ManagerType type, bool NeedExtendedParameters)
		{
			// The transaction is only read, so no Commit is made; it exists to supply the DAO and
			// is disposed when the method returns.
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					List<Manager> managers = new List<Manager>();
					var dao = transaction.GetDao<Dao.Manager>();
					// Set before Enumerate so that the flag governs how the DAO loads each manager
					// in this enumeration.
					dao.ExtendedParameterFlag = NeedExtendedParameters;
					foreach (Manager manager in dao.Enumerate())
					{
						// Plain equality, not a flag test; GetScenario uses a bitmask test on the
						// same enum instead.
						if (manager.Type == type)
						{
							managers.Add(manager);
						}
					}
					return managers;
				}
				catch (System.Threading.ThreadAbortException) { throw; }
				catch (ArgumentException) { throw; }
				catch (Exception x)
				{
					Error.Log("DB error: " + x.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, x);
				}
			}
		}

		/// <summary>
		/// Gets the datacenters.
		/// </summary>
		/// <param name="Model">The model.</param>
		/// <returns></returns>
		internal static List<PhysicalGroup> GetDatacenters(Manager Model)
		{
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					List<PhysicalGroup> groups
						= new List<PhysicalGroup>(transaction.GetDao<Dao.PhysicalGroup>().Enumerate(Model));
					return groups;
				}
				catch (System.Threading.ThreadAbortException) { throw; }
				catch (ArgumentException) { throw; }
				catch (Exception x)
				{
					Error.Log("DB error: " + x.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, x);
				}
			}
		}

		/// <summary>
		/// Gets the datacenter by machine.
		/// </summary>
		/// <param name="Machine">The machine.</param>
		/// <returns></returns>
		internal static PhysicalGroup GetDatacenterByMachine(Machine Machine)
		{
			List<PhysicalGroup> groups = null;

			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					Dao.PhysicalGroup datacenterDao = transaction.GetDao<Dao.PhysicalGroup>();
					// Restricts the lookup to groups of type Datacenter that contain the machine.
					groups = new List<PhysicalGroup>(datacenterDao.Enumerate(Machine, PhysicalGroupType.Datacenter));

				}
				catch (System.Threading.ThreadAbortException) { throw; }
				catch (ArgumentException) { throw; }
				catch (Exception x)
				{
					Error.Log("DB error: " + x.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, x);
				}
			}

			// The count checks run after the transaction is disposed. No match raises
			// OperationException with the not-found message; for example, two datacenters for one
			// machine give Count 2 and raise CmdbOperationException as a duplicate error, so
			// callers get exactly one group or an exception.
			if (groups == null || groups.Count == 0)
			{
				Error.Log("Specified Datacenter is not found. Machine: {0}", Machine.Name);
				throw new OperationException(Resources.MSG_NOT_FOUND_DATACENTER);
			}
			if (groups.Count != 1)
			{
				Error.Log("DB duplicate error. Machine: {0}", Machine.Name);
				throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR);
			}
			return groups[0];
		}

		/// <summary>
		/// Moves the VM server.
		/// </summary>
		/// <param name="VMServerMachine">The VM server machine.</param>
		/// <param name="src">The SRC.</param>
		/// <param name="dst">The DST.</param>
		internal static void MoveVMServer(Machine VMServerMachine, PhysicalGroup src, PhysicalGroup dst)
		{
			TraceAll.Log("start.");
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					Dao.Machine machineDao = transaction.GetDao<Dao.Machine>();
					// Disconnect and Connect take collections, so the single machine is wrapped in
					// a one-element collection.
					var all = new Model.MachineCollection();
					all.Add(VMServerMachine);
					// Removes the machine from the source group before attaching it to the
					// destination; both changes share one transaction, and the single Commit below
					// applies them together.
					machineDao.Disconnect(src, all);
					machineDao.Connect(dst, all);

					transaction.Commit();
					// Logged only after a successful Commit, so a trace with "start." but no
					// "end." marks a failed move.
					TraceAll.Log("end.");
				}
				catch (System.Threading.ThreadAbortException) { if (transaction.IsValid()) transaction.Rollback(); throw; }
				catch (ArgumentException) { throw; }
				catch (Exception x)
				{
					if (transaction.IsValid()) transaction.Rollback();
					Error.Log("DB error: " + x.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, x);
				}
			}
		}

		/// <summary>
		/// Gets the host managers.
		/// </summary>
		/// <param name="Model">The model.</param>
		/// <returns></returns>
		internal static List<Manager> GetHostManagers(PhysicalGroup Model)
		{
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					Dao.Machine machineDao = transaction.GetDao<Dao.Machine>();
					Dao.Manager managerDao = transaction.GetDao<Dao.Manager>();

					List<Manager> managers = new List<Manager>();

					// One entry is added per machine in the group, in enumeration order; whatever
					// Find returns for a machine, including null, is added without a check.
					foreach (Machine machine in machineDao.Enumerate(Model))
					{
						managers.Add(managerDao.Find(machine));
					}
					return managers;
				}
				catch (System.Threading.ThreadAbortException) { throw; }
				catch (ArgumentException) { throw; }
				catch (Exception x)
				{
					Error.Log("DB error: " + x.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, x);
				}
			}
		}

		/// <summary>
		/// Gets the host managers.
		/// </summary>
		/// <param name="Manager">Model.</param>
		/// <returns><see cref="List&lt;Manager&gt;"/>.</returns>
		internal static List<Manager> GetHostManagers(Manager Manager)
		{
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					Dao.Manager managerDao = transaction.GetDao<Dao.Manager>();
					Dao.PhysicalGroup groupDao = transaction.GetDao<Dao.PhysicalGroup>();
					Dao.Machine machineDao = transaction.GetDao<Dao.Machine>();

					List<Manager> managers = new List<Manager>();

					foreach (PhysicalGroup datacenter in groupDao.Enumerate(Manager))
					{
						foreach(Machine machine in machineDao.Enumerate(datacenter))
						{
							// As in the group overload, Find's result is added as is, so the list
							// length equals the total machine count across all groups.
							managers.Add(managerDao.Find(machine));
						}
					}
					return managers;
				}
                catch (System.Threading.ThreadAbortException) { throw; }
                catch (ArgumentException) { throw; }
				catch (Exception x)
				{
					Error.Log("DB error: " + x.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, x);
				}
			}
		}

		/// <summary>
		/// Gets a host manager by hostname.
		/// </summary>
		/// <param name="hostname">The hostname.</param>
		/// <returns></returns>
		internal static Manager GetHostManagerByName(string hostname)
		{
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					Dao.Manager managerDao = transaction.GetDao<Dao.Manager>();
					// The meaning of the second argument is not visible here; it is passed as 0
					// for every lookup.
					var manager = managerDao.Find(hostname, 0);
                    return manager;
				}
				catch (Exception x)
				{
					Debug.Log("error:" + x.ToString());
					return null;
				}
			}
		}

		/// <summary>
		/// Get Machines of Hosts
		/// </summary>
		/// <param name="TopManager">target manager.</param>
		/// <returns>Machines of Hosts</returns>
		internal static List<Machine> GetHostMachines(Manager TopManager)
		{
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					Dao.PhysicalGroup groupDao = transaction.GetDao<Dao.PhysicalGroup>();
					Dao.Machine machineDao = transaction.GetDao<Dao.Machine>();
					List<Machine> machines = new List<Machine>();

					foreach (PhysicalGroup datacenter in groupDao.Enumerate(TopManager))
					{
						foreach (Machine machine in machineDao.Enumerate(datacenter))
						{
							machines.Add(machine);
						}
					}
					return machines;
				}
                catch (System.Threading.ThreadAbortException) { throw; }
                catch (ArgumentException) { throw; }
				catch (Exception x)
				{
					Error.Log("DB error: " + x.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, x);
				}
			}
		}

		/// <summary>
		/// Get Manager of Host
		/// </summary>
		/// <param name="HostMachine">Host machine.</param>
		/// <returns>Manager of Host</returns>
		internal static Manager GetHostManagerByHost(Machine HostMachine)
		{
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				Manager manager;
				try
				{
					var dao = transaction.GetDao<Dao.Manager>();
					manager = dao.Find(HostMachine);
				}
				catch (System.Threading.ThreadAbortException) { throw; }
				catch (ArgumentException) { throw; }
				catch (Exception x)
				{
					Error.Log("DB error: " + x.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, x);
				}
				// The null check runs inside the using block, so the not-found OperationException
				// is thrown before the transaction is disposed, and unlike the other not-found
				// paths nothing is logged.
				if (manager == null)
				{
					throw new OperationException(Resources.MSG_NOT_FOUND_MANAGER);
				}
				return manager;					
			}
		}

		/// <summary>
		/// Gets the host VM manager by vm.
		/// </summary>
		/// <param name="VMMachine">VM machine.</param>
		/// <returns><see cref="Manager"/>.</returns>
		internal static Manager GetHostManagerByVM(Machine VMMachine)
		{
			List<Manager> managers = null;

			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					var dao = transaction.GetDao<Dao.Manager>();
					// Looks only at managers of type VMServer linked to the VM machine, which
					// should give the single host that runs it.
					managers = new List<Manager>(dao.Enumerate(VMMachine, ManagerType.VMServer));
				}
                catch (System.Threading.ThreadAbortException) { throw; }
                catch (ArgumentException) { throw; }
				catch (Exception x)
				{
					Error.Log("DB error: " + x.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, x);
				}
			}

			// Same cardinality rule as GetDatacenterByMachine: zero hosts raise OperationException
			// and more than one raise CmdbOperationException as a duplicate.
			if (managers == null || managers.Count == 0)
			{
				Error.Log("Specified Manager is not found in CMDB. Hostname: {0}", VMMachine.Name);
				throw new OperationException(Resources.MSG_NOT_FOUND_MANAGER);
			}
			if (managers.Count != 1)
			{
				Error.Log("DB duplicate error: {0}", VMMachine.Name);
				throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR);
			}
			return managers[0];
		}

		/// <summary>
		/// machineの一覧を取得
		/// </summary>
		/// <param name="manager">target manager.</param>
		/// <returns>machineの一覧</returns>
		internal static List<Machine> GetMachines(Manager manager)
		{
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					// The machines linked to the manager are copied into a list before the
					// transaction closes.
					List<Machine> machines = new List<Machine>(
						transaction.GetDao<Dao.Machine>().Enumerate(manager));
					return machines;
				}
                catch (System.Threading.ThreadAbortException) { throw; }
                catch (ArgumentException) { throw; }
				catch (Exception x)
				{
					Error.Log("DB error: " + x.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, x);
				}
			}
		}
		#endregion

		#region Model取得
        /// <summary>
        /// Reads one model by id without extended parameters; T is the model type and DaoT the DAO
        /// class that loads it.
        /// </summary>
        internal static T FindById<T, DaoT>(Guid id) 
            where T : ModelBase 
            where DaoT : Dao.Element<T>
		{
            return FindById<T, DaoT>(id, false);
        }

        /// <summary>
        /// Generic lookup used for any model/DAO pair; a missing record is turned into an
        /// exception, so callers never see a null return.
        /// </summary>
        internal static T FindById<T, DaoT>(Guid id, bool NeedExtendedParameter)
            where T : ModelBase
            where DaoT : Dao.Element<T>
        {
            T t = default(T);

            using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					DaoT dao = transaction.GetDao<DaoT>();
                    // The flag is only ever set to true; when extended parameters are not
                    // requested it is left at whatever value the DAO already has.
                    if (NeedExtendedParameter)
                    {
                        dao.ExtendedParameterFlag = true;
                    }
                    t = dao.Read(id);
					
				}
                catch (System.Threading.ThreadAbortException) { throw; }
                catch (ArgumentException) { throw; }
				catch (Exception x)
				{
					Error.Log("DB error: " + x.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, x);
				}
			}
			// Checked after the transaction is disposed; a null read logs and raises
			// OperationException with the not-found-data message.
			if (t == null)
			{
				Error.Log("Specified data is not found in CMDB.");
				throw new OperationException(Resources.MSG_NOT_FOUND_DATA);
			}
			return t;
		}

		#endregion

		#region Device関連

		/// <summary>
        /// Gets the scenario.
		/// </summary>
        /// <param name="manager">The manager.</param>
        /// <returns>The scenario.</returns>
        internal static List<Scenario> GetScenario(Manager manager)
        {
            List<Scenario> scenarios = new List<Scenario>();

            if (manager == null)
            {
                return scenarios;
            }

            // Flag test: a Type that includes VMManager among other bits still passes, unlike the
            // equality filter in GetAllManagers.
            if ((manager.Type & ManagerType.VMManager) != ManagerType.VMManager)
            {
				return scenarios;
			}

			// Host lookup runs in its own transaction before the scenario transaction below opens,
			// so two separate transactions are used per call.
			List<Manager> hosts = DaoUtility.GetHostManagers(manager);
			// No try/catch here, so DAO failures propagate as raised, without logging or
			// CmdbOperationException wrapping.
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
                Dao.Scenario scenarioDao = transaction.GetDao<Dao.Scenario>();

                foreach (Manager host in hosts)
                {
                    foreach (Scenario scenario in scenarioDao.Enumerate(host))
                    {
                        scenarios.Add(scenario);
                    }
                }
			}
			return scenarios;
        }

		/// <summary>
		/// gets the top cpu.
		/// </summary>
		/// <param name="machine">The machine.</param>
        /// <returns>The cpu.</returns>
		internal static Parts GetCpu(Machine machine)
		{
			// The first processor part in DAO enumeration order is taken; null when the machine
			// has no processor parts.
			List<Parts> parts = GetParts(machine, PartsType.Processor);
			if (parts.Count == 0)
			{
				return null;
			}
			return parts[0];
		}

		/// <summary>
		/// gets the cpu collection.
		/// </summary>
		/// <param name="machine">machine</param>
		/// <returns>the cpus</returns>
		internal static List<Parts> GetCpus(Machine machine)
		{
			// Same query as GetCpu but returns every processor part, possibly an empty list.
			return GetParts(machine, PartsType.Processor);
		}

		/// <summary>
		/// gets the memory collection.
		/// </summary>
		/// <param name="machine">machine</param>
		/// <returns>the memories</returns>
		internal static List<Parts> GetMemory(Machine machine)
		{
			return GetParts(machine, PartsType.Memory);
		}

		/// <summary>
		/// gets the parts.
		/// </summary>
		/// <param name="machine">machine</param>
		/// <param name="type">partsType</param>
		/// <returns>the parts</returns>
		internal static List<Parts> GetParts(Machine machine, PartsType type)
		{
			// Always returns a list, empty when nothing matches; exceptions from the DAO propagate
			// unwrapped since there is no catch.
			List<Parts> parts = new List<Parts>();
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				var dao = transaction.GetDao<Dao.Parts>();
				foreach (Parts part in dao.Enumerate(machine, type))
				{
					parts.Add(part);
				}
			}
			return parts;
		}

		/// <summary>
		/// Gets machine by uuid.
		/// </summary>
		/// <param name="uuid">uuid.</param>
		/// <returns>machine</returns>
		internal static Machine GetMachineByUuid(Guid uuid)
		{
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				var dao = transaction.GetDao<Dao.Machine>();
				// Returns the first machine the DAO yields for the UUID and ignores any further
				// matches; null when none match.
				foreach (Machine machine in dao.Find(uuid))
				{
					return machine;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns datastores that assigned to the specified machine.
		/// </summary>
		/// <param name="machine">A machine to inspect.</param>
		/// <returns>A list of <see cref="DiskPartition"/> representing datastores<br />
		/// that assigned to the specified <paramref name="machine"/>.</returns>
		internal static List<DiskPartition> GetDatastore(Machine machine)
		{
			// Maps each of the machine's partitions to the datastore that holds it and removes
			// duplicates by Identifier. For example, partitions p1, p2, p3 whose datastores are A,
			// A and none give the list [A].
			List<DiskPartition> datastores = new List<DiskPartition>();
			foreach (DiskPartition partition in GetDiskPartitions(machine))
			{
				if (partition != null)
				{
					DiskPartition dp = GetDatastore(partition);
					if (dp != null)
					{
						// Linear duplicate check against the list built so far, so the cost grows
						// with the square of the datastore count; order follows first appearance.
						if (datastores.All(x => x.Identifier != dp.Identifier))
						{
							datastores.Add(dp);
						}
					}
				}
			}
			return datastores;
		}

		/// <summary>
		/// Returns all partition assigned to the specified machine.
		/// </summary>
		/// <param name="machine">A machine to inspect.</param>
		/// <returns>A list of <see cref="DiskPartition"/> representing partitions<br />
		/// that assigned to the specified <paramref name="machine"/>.</returns>
		internal static List<DiskPartition> GetDiskPartitions(Machine machine)
		{
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					Dao.DiskPartition dao = transaction.GetDao<Dao.DiskPartition>();
					return new List<DiskPartition>(dao.Enumerate(machine));
				}
                catch (System.Threading.ThreadAbortException) { throw; }
                catch (ArgumentException) { throw; }
				catch (Exception x) { throw new CmdbOperationException(x); }
			}
		}

		/// <summary>
		/// Finds a partition whose Name equals the path using string.Compare, which is
		/// case-sensitive and culture-sensitive. Every partition is enumerated, so the cost grows
		/// with the total partition count.
		/// </summary>
		internal static DiskPartition GetDiskPartitions(string path)
		{
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					Dao.DiskPartition dao = transaction.GetDao<Dao.DiskPartition>();
					// FirstOrDefault runs immediately, so the query finishes before the
					// transaction is disposed; null when no name matches.
					return dao.Enumerate().FirstOrDefault(x => string.Compare(x.Name, path) == 0);
				}
				catch (System.Threading.ThreadAbortException) { throw; }
				catch (ArgumentException) { throw; }
				catch (Exception x)
				{
					Debug.Log("error:" + x.ToString());
					return null;
				}
			}
		}
		
		/// <summary>
		/// Returns machine that assigned to the specified partition.
		/// </summary>
		/// <param name="partition">A partition to inspect.</param>
		/// <returns>A <see cref="List&lt;Machine&gt;"/> representing machine<br />
		/// that assigned to the specified <paramref name="partition"/>.</returns>
		internal static List<Machine> GetMachines(DiskPartition partition)
		{
			// No try/catch, so DAO exceptions reach the caller unwrapped.
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				Dao.Machine machineDao = transaction.GetDao<Dao.Machine>();
				return new List<Machine>(machineDao.Enumerate(partition));
			}
		}

		/// <summary>
		/// Null means the path matched no partition or the lookup failed; otherwise the machines
		/// attached to that partition are returned, possibly none.
		/// </summary>
		internal static List<Machine> GetMachinesByDiskPath(string path)
		{
			DiskPartition partition = GetDiskPartitions(path);
			if (partition == null)
			{
				return null;
			}
			return GetMachines(partition);
		}

		/// <summary>
		/// Returns the DAO's list directly rather than a copy, and DAO exceptions propagate
		/// unwrapped.
		/// </summary>
		internal static List<Machine> GetMachines(string mac)
		{
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				Dao.Machine machineDao = transaction.GetDao<Dao.Machine>();
				return machineDao.Find(mac);
			}
		}

		internal static List<Machine> GetMachines(DeviceVlan vlan)
		{
			// A null VLAN gives null, not an empty list, so callers must check for both.
			if (vlan == null)
			{
				return null;
			}

			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				Dao.Machine machineDao = transaction.GetDao<Dao.Machine>();
				return new List<Machine>(machineDao.GetVmWithDeviceVlan(vlan));
			}
		}

		/// <summary>
		/// Scans the manager's network devices of the given type and returns the first whose Name
		/// matches case-sensitively; null when none does.
		/// </summary>
		internal static NetworkDevice GetNetworkDeviceByName(Manager manager, string deviceName, NetworkDeviceType deviceType)
		{
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					Dao.NetworkDevice networkDeviceDao = transaction.GetDao<Dao.NetworkDevice>();
					foreach (NetworkDevice networkDevice in networkDeviceDao.Enumerate(manager, deviceType))
					{
						if (string.Compare(deviceName, networkDevice.Name) == 0)
						{
							return networkDevice;
						}
					}
				}
                catch (System.Threading.ThreadAbortException) { throw; }
                catch (ArgumentException) { throw; }
				catch (Exception x) { throw new CmdbOperationException(x); }
				// Reached only when the loop finds no match; a match returns from inside the loop,
				// and failures leave through the catch clauses instead.
				return null;
			}
		}

		/// <summary>
		/// Returns a list of all files assigned to the specified datastore.
		/// </summary>
		/// <param name="datastore">A datastore to inspect.</param>
		/// <returns>A <see cref="List&lt;DatastoreFile&gt;"/> representing files<br />
		/// that assigned to the specified <paramref name="datastore"/>.</returns>
		internal static List<DatastoreFile> GetDatastoreFiles(DiskPartition datastore)
		{
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					Dao.DatastoreFile fileDao = transaction.GetDao<Dao.DatastoreFile>();
					// Materialized into a list inside the try so that enumeration errors are also
					// wrapped in CmdbOperationException.
					return new List<DatastoreFile>(fileDao.Enumerate(datastore));
				}
                catch (System.Threading.ThreadAbortException) { throw; }
                catch (ArgumentException) { throw; }
				catch (Exception x) { throw new CmdbOperationException(x); }
			}
		}

		/// <summary>
		/// Linear search of the datastore's files for a case-sensitive name match; null when none
		/// matches.
		/// </summary>
		internal static DatastoreFile GetDatastoreFile(DiskPartition datastore, string fileName)
		{
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					Dao.DatastoreFile fileDao = transaction.GetDao<Dao.DatastoreFile>();
					foreach (DatastoreFile file in fileDao.Enumerate(datastore))
					{
						if (string.Compare(fileName, file.Name) == 0)
						{
							return file;
						}
					}
				}
                catch (System.Threading.ThreadAbortException) { throw; }
                catch (ArgumentException) { throw; }
				catch (Exception x) { throw new CmdbOperationException(x); }
				return null;
			}
		}

		internal static void DeleteDatastoreFiles(DiskPartition datastore, DatastoreFile[] files)
		{
			// A null or empty array returns at once without opening a transaction.
			if (files == null || files.Length == 0)
			{
				return;
			}

			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					Dao.DatastoreFile fileDao = transaction.GetDao<Dao.DatastoreFile>();
					// With a null datastore the files are only deleted, with no prior disconnect
					// step.
					if (datastore != null)
					{
						// Links are removed before the records are deleted; the disconnect, every
						// delete and the single Commit run in one transaction, so a failure before
						// Commit leaves none of them committed.
						fileDao.Disconnect(datastore, files);
					}
					foreach (DatastoreFile file in files)
					{
						TraceAll.Log("Delete {0}.", file.Name);
						fileDao.Delete(file);
					}
					transaction.Commit();
				}
                catch (System.Threading.ThreadAbortException) { throw; }
                catch (ArgumentException) { throw; }
				catch (Exception x) { throw new CmdbOperationException(x); }
			}
		}

		internal static void DeleteDatastoreFile(DiskPartition datastore, DatastoreFile file)
		{
			// Wraps the single file in a one-element array so it follows the same
			// disconnect-then-delete path.
			DeleteDatastoreFiles(datastore, new DatastoreFile[] { file });
		}

		/// <summary>
		/// Returns the first partition related to the given one whose Type has the DataStore flag
		/// set; null when none has it.
		/// </summary>
		internal static DiskPartition GetDatastore(DiskPartition partition)
		{
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				try
				{
					Dao.DiskPartition partitionDao = transaction.GetDao<Dao.DiskPartition>();
					return partitionDao.Enumerate(partition).Where(p => (p.Type & DiskType.DataStore) == DiskType.DataStore).FirstOrDefault();
				}
                catch (System.Threading.ThreadAbortException) { throw; }
                catch (ArgumentException) { throw; }
				catch (Exception x) { throw new CmdbOperationException(x); }
			}
		}

        /// <summary>
        /// ストレージプロファイルの関連を保持しているか
        /// </summary>
        /// <param name="name">ストレージ名</param>
        /// <returns>true=関連を保持している / false=関連を保持していない</returns>
        internal static bool HasStorageProfileRelation(string name)
        {
            // A null or empty name counts as having no relation and opens no transaction.
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.StorageProfile dao = transaction.GetDao<Dao.StorageProfile>();
                    IEnumerable<StorageProfile> sp = dao.FindByName(name);
                    // No profile with that name means false; Count() enumerates the result once
                    // before Any enumerates it again.
                    if (sp == null || sp.Count() < 1)
                    {
                        return false;
                    }
                    Dao.ComputerSystemProfile csDao = transaction.GetDao<Dao.ComputerSystemProfile>();
                    // True as soon as any profile's ParentId is reported as a related target by
                    // the computer system profile DAO; the check stops at the first hit.
                    return sp.Any(x => csDao.IsRelatedTarget(x.ParentId));
                }
                catch (System.Threading.ThreadAbortException) { throw; }
                catch (ArgumentException) { throw; }
                catch (Exception x) { throw new CmdbOperationException(x); }
            }
        }

        /// <summary>
        /// Get Virtual Machine Configuration.
        /// </summary>
        /// <param name="vm">The Virtual Machine</param>
        /// <returns>The Virtual Machine Configuration.</returns>
        internal static MachineConfiguration GetVMConfiguration(Machine vm)
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.MachineConfiguration dao = transaction.GetDao<Dao.MachineConfiguration>();
                    // Picks the VM's configuration entry named exactly "DomainConfiguration" using
                    // an ordinal, case-sensitive comparison; null when the VM has none.
                    return dao.Enumerate(vm).FirstOrDefault(x => string.Equals(x.Name, "DomainConfiguration"));
                }
                catch (System.Threading.ThreadAbortException) { throw; }
                catch (ArgumentException) { throw; }
                catch (Exception x) { throw new CmdbOperationException(x); }
            }
        }

        /// <summary>
        /// A null property returns without a transaction. The caller's object is changed in place
        /// to an Extended property targeting NetworkDevice, and this change stays on it even if
        /// Create fails.
        /// </summary>
        internal static void AddCustomProperty(CustomProperty cp)
        {
            if (cp == null)
            {
                return;
            }
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                try
                {
                    cp.Type = CustomPropertyType.Extended;
                    cp.TargetType = ElementType.NetworkDevice;
                    var customPropertyDao = transaction.GetDao<Dao.CustomProperty>();
                    customPropertyDao.Create(cp);
                    // Commit is reached only after Create succeeds; any later failure leaves it
                    // uncommitted and wrapped in CmdbOperationException.
                    transaction.Commit();
                }
                catch (System.Threading.ThreadAbortException) { throw; }
                catch (ArgumentException) { throw; }
                catch (Exception x) { throw new CmdbOperationException(x); }
            }            
        }

        internal static void DeleteCustomProperty(Guid targetId)
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                try
                {
                    var dao = transaction.GetDao<Dao.CustomProperty>();
                    // Only Extended custom properties attached to the target are removed, the same
                    // kind AddCustomProperty creates.
                    dao.DeleteByTarget(targetId, CustomPropertyType.Extended);
                    transaction.Commit();
                }
                catch (System.Threading.ThreadAbortException) { throw; }
                catch (ArgumentException) { throw; }
                catch (Exception x) { throw new CmdbOperationException(x); }
            }            
        }
		#endregion

        #region ログ
		
		/// <summary>
		/// エラーログのラッパー
		/// </summary>
		internal static Logger Error
		{
			get
			{
				return Logger.Error;
			}
		}

		/// <summary>
		/// 警告ログのラッパー
		/// </summary>
		internal static Logger Warning
		{
			get
			{
				return Logger.Warning;
			}
		}

		/// <summary>
		/// 情報ログのラッパー
		/// </summary>
		internal static Logger Info
		{
			get
			{
				return Logger.Info;
			}
		}

		/// <summary>
		/// デバッグログのラッパー
		/// </summary>
		internal static Logger Debug
		{
			get
			{
				return Logger.Debug;
			}
		}

		/// <summary>
		/// トレースのラッパー
		/// </summary>
		internal static Logger Trace
		{
			get
			{
				return Logger.Trace;
			}
		}

		/// <summary>
		/// 内部実装トレースのラッパー
		/// </summary>
		internal static Logger TraceAll
		{
			get
			{
				return Logger.TraceAll;
			}
		}
        #endregion
	}
}

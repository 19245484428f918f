/*
 * Wraps the CMDB data-access layer for the Hyper-V provider. Each method opens its own transaction
 * from Cmdb.Default, gets the matching DAO through GetDao, and returns the DAO results as lists,
 * single models or dictionaries. Several methods chain these lookups, walking from a manager to
 * its physical groups, from groups to machines and from machines back to their managers, with
 * every helper call using a separate transaction. Write methods commit explicitly, while read-only
 * paths let the using block dispose the transaction without a commit. Errors are handled in two
 * ways: one family rethrows thread aborts and argument errors and wraps everything else in
 * CmdbOperationException after an Error log, and another logs at Debug level and returns null or
 * swallows the failure, so callers must check results to match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ModelBase = ZenvoNor.Model.ModelBase;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Static helper with no fields of its own. Every call therefore starts from a fresh
    /// transaction and sees the CMDB as it stands at that moment, and nothing is cached between
    /// calls.
    /// </summary>
    internal class DaoUtility
    {
        /// <summary>
        /// Shortcut for ManagerType.VMManager. See GetAllManagers(ManagerType) for the error
        /// contract shared by all three shortcuts.
        /// </summary>
        internal static List<Manager> GetAllManagers()
        {
            return GetAllManagers(ManagerType.VMManager);
        }

        /// <summary>
        /// Same lookup, filtered to ManagerType.VMCluster.
        /// </summary>
        internal static List<Manager> GetAllClusterManagers()
        {
            return GetAllManagers(ManagerType.VMCluster);
        }

        /// <summary>
        /// Same lookup, filtered to ManagerType.HostManager.
        /// </summary>
        internal static List<Manager> GetAllManagersHost()
		{
		   return GetAllManagers(ManagerType.HostManager);
		}

        internal static List<Manager> GetAllManagers(ManagerType type)
        {
            // The transaction is only read from and never committed. Disposing it at the end of
            // the using block is all that ends it.
            using (Transaction transaction = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
			{
				try
				{
					Dao.Manager managerDao = transaction.GetDao<Dao.Manager>();
					// Copying into a List runs the DAO enumeration while the transaction is still
					// open, so the caller never iterates the DAO itself.
					List<Manager> managers = new List<Manager>(managerDao.Enumerate(type));
					return managers;
				}
				catch (ThreadAbortException)
				{
					// Thread aborts are rethrown unchanged so the general handler below does not
					// turn them into CMDB errors. The specific clauses must stay above
					// catch(Exception), which would otherwise take them.
					throw;
				}
				catch (ArgumentException)
				{
					// ArgumentException also passes through as-is, so callers see invalid-argument
					// failures in their own type rather than as CmdbOperationException.
					throw;
				}
				catch(Exception ex)
				{
					// Any other failure is logged with its message and rethrown as
					// CmdbOperationException with the generic assert resource text, keeping the
					// original as the inner exception. The same three-clause pattern recurs
					// through most of the methods below.
					Error.Log("DB error: " + ex.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
				}
			}
        }

        #region Physical

        internal static List<PhysicalGroup> GetDatacenters(Manager Model)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    // Physical groups related to the given manager. If the DAO yields nothing, the
                    // caller gets an empty list, not an exception.
                    List<PhysicalGroup> list = new List<PhysicalGroup>(t.GetDao<Dao.PhysicalGroup>().Enumerate(Model));
                    return list;
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch(Exception ex)
				{
					Error.Log("DB error: " + ex.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
				}
            }
        }

        internal static PhysicalGroup GetDatacenterByMachine(Machine Machine)
        {
            // Starts as null so the checks after the using block can tell whether the lookup
            // assigned it.
            List<PhysicalGroup> list = null;
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
				{
					Dao.PhysicalGroup Machinedao = t.GetDao<Dao.PhysicalGroup>();
					// Asks only for groups of type Datacenter that contain the machine.
					list = new List<PhysicalGroup>(Machinedao.Enumerate(Machine, PhysicalGroupType.Datacenter));
				}
				catch (ThreadAbortException)
				{
					throw;
				}
				catch (ArgumentException)
				{
					throw;
				}
				catch(Exception ex)
				{
					Error.Log("DB error: " + ex.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
				}
            }

            // These checks run after the transaction is disposed and outside the try, so their
            // exceptions are not rewrapped by catch(Exception). No match gives OperationException
            // with the datacenter-not-found message.
            if (list == null || list.Count == 0)
            {
                Error.Log("Specified Datacenter is not found. Machine: {0}", Machine.Name);
                throw new OperationException(Resources.MSG_NOT_FOUND_DATACENTER);
            }
            // Exactly one datacenter is required. For example, two datacenters found for one
            // machine log a duplicate error and raise CmdbOperationException with the assert
            // message.
            if (list.Count != 1)
            {
                Error.Log("DB duplicate error. Machine: {0}", Machine.Name);
                throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR);
            }
            return list[0];
        }

        internal static List<Manager> GetManagersByHostManager(Manager hostmanager, ManagerType type)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    // Resolves the manager's host machine through InstalledMachineId, then lists
                    // the managers of the requested type that are attached to that machine.
                    Machine hostMachine = t.GetDao<Dao.Machine>().Read(hostmanager.InstalledMachineId);
                    // Returns null, not an empty list, when the installed machine is absent.
                    // Callers can then tell a missing host from a host with no managers of this
                    // type.
                    if (hostMachine == null)
                        return null;

                    return new List<Manager>(t.GetDao<Dao.Manager>().Enumerate(hostMachine, type));
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch(Exception ex)
				{
					Error.Log("DB error: " + ex.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
				}
            }
        }

        /// <summary>Managerを検索して返す。
        /// </summary>
        /// <param name="model">検索条件</param>
        /// <returns>検索条件のNetworkDeviceに挿げ替えられているManagerオブジェクト</returns>
        /// <exception cref=" ZenvoNor.Framework.Diagnostics.CmdbOperationException ">
        /// 指定されたManagerが存在しないか、重複している場合。
        /// </exception>
        internal static Manager GetManagerBySwitch(NetworkDevice model)
        {
            // Here the transaction sits inside the try. The not-found and multiple-match
            // CmdbOperationExceptions thrown below are therefore also caught by catch(Exception)
            // and reach the caller rewrapped with the generic assert message, their own message
            // surviving only as the inner exception.
            try
            {
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    Dao.Manager Managerdao = t.GetDao<Dao.Manager>();
                    // Exactly one manager must be linked to the network device. With zero, the
                    // device name is logged and the not-found message is used.
                    List<Manager> list = new List<Manager>(Managerdao.Enumerate(model));
                    if (list == null || list.Count == 0)
                    {
                        Error.Log("Specified Manager is not found in CMDB. NetworkDevice: {0}", model.Name);
                        throw new CmdbOperationException(Resources.MSG_NOT_FOUND_MANAGER);
                    }
                    // For example, three matches log "Multiple Managers: 3" and format 3 into the
                    // multiple-managers message.
                    if (list.Count > 1)
                    {
                        Error.Log("Multiple Managers: " + list.Count);
                        throw new CmdbOperationException(String.Format(Resources.MSG_MULTIPLE_MANAGERS_WERE_FOUND, list.Count));
                    }
                    return list[0];
                }
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch(Exception ex)
			{
				Error.Log("DB error: " + ex.Message);
				throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
			}
        }

        internal static Manager GetClusterManagerByHostManager(Manager hostmanager)
        {
            // Delegates to GetManagersByHostManager with VMCluster. A missing host machine (null)
            // and a host with no cluster (empty list) both come back as null, so null here means
            // "no cluster" in either case.
            List<Manager> list = GetManagersByHostManager(hostmanager, ManagerType.VMCluster);
            if (list == null || list.Count == 0)
                return null;
            // More than one cluster manager for the same host machine is treated as inconsistent
            // data and raises CmdbOperationException rather than picking one.
            if (list.Count > 1)
            {
                Error.Log("Multiple Managers: " + list.Count);
                throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR);
            }
            return list[0];
        }
        #endregion

        //Machine-----
        /// <summary>VMServerに対して、HostManagerに挿げ替える。
        /// </summary>
        /// <param name="VMServerMachine">挿げ替えるVMServer</param>
        /// <param name="src">VMServerのloaction</param>
        /// <param name="dst">HostManagerクラスタが登録されているDatacenter</param>
        /// <exception cref=" ZenvoNor.Framework.Diagnostics.CmdbOperationException ">
        /// Machine更新時に例外が発生した場合。
        /// </exception>
        internal static void MoveVMServer(Machine VMServerMachine, ZenvoNor.Model.PhysicalGroup src, ZenvoNor.Model.PhysicalGroup dst)
		{
			// Entry trace; the matching "end." trace is written only after a successful Commit, so
			// failed moves leave no end line.
			TraceAll.Log("start.");

			using (Transaction t = Cmdb.Default.GetTransaction())
			{
				try
				{
					Dao.Machine dao = t.GetDao<Dao.Machine>();
					// The DAO's Connect and Disconnect work on collections, so the single machine
					// is wrapped in a one-element MachineCollection used for both calls.
					MachineCollection mc = new MachineCollection();
					mc.Add(VMServerMachine);
					// Disconnect from the source group comes before connecting to the destination.
					// Both run in the same transaction, so the Commit below applies them together.
					dao.Disconnect(src, mc);
					dao.Connect(dst, mc);
					// Nothing persists until this Commit. Any exception before it leaves both
					// relation changes uncommitted.
					t.Commit();
					TraceAll.Log("end.");
				}
				catch (ThreadAbortException)
				{
					// Unlike the read-only methods, this write rolls back explicitly while the
					// transaction is still valid. That discards a pending Disconnect/Connect pair
					// before the abort leaves the method.
					if (t.IsValid())
					{
						t.Rollback();
					}
					throw;
				}
				catch (ArgumentException)
				{
					throw;
				}
				catch(Exception ex)
				{
					// For other failures, the pending changes are rolled back first, then the
					// error is logged and wrapped the same way as elsewhere.
					if (t.IsValid())
					{
						t.Rollback();
					}
					Error.Log("DB error: " + ex.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
				}
			}
		}

        /// <summary>指定されたPhysicalGroup配下のMachineを取得する。
        /// </summary>
        /// <param name="Model">検索条件</param>
        /// <returns>検索条件に該当するMachineのリスト</returns>
        /// <exception cref=" ZenvoNor.Framework.Diagnostics.CmdbOperationException ">
        /// CMDBへの操作時に例外が発生した場合。
        /// </exception>
        internal static List<Machine> GetVmsMachines(PhysicalGroup Model)
		{
			using (Transaction t = Cmdb.Default.GetTransaction())
			{
				try
				{
					Dao.Machine Machinedao = t.GetDao<Dao.Machine>();
					// Machines that the DAO relates to the given physical group, copied into a new
					// list.
					return new List<Machine>(Machinedao.Enumerate(Model));
				}
				catch (ThreadAbortException)
				{
					throw;
				}
				catch (ArgumentException)
				{
					throw;
				}
				catch(Exception ex)
				{
					Error.Log("DB error: " + ex.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
				}
			}
		}






        //HostManager--
        /// <summary>specified PhysicalGroup directly under HostManagers
        /// </summary>
        /// <param name="Model">search condition</param>
        /// <returns>lists of Managerobjects</returns>
        /// <exception cref=" ZenvoNor.Framework.Diagnostics.CmdbOperationException ">
        /// when Other exceptions occur.
        /// </exception>
        internal static List<Manager> GetHostManagers(PhysicalGroup Model)
        {

            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    // Both DAOs come from the same transaction, so the machine listing and the
                    // per-machine manager lookups read the same state.
                    Dao.Machine Machinedao = t.GetDao<Dao.Machine>();
                    Dao.Manager Managerdao = t.GetDao<Dao.Manager>();
                    
                    List<Manager> list = new List<Manager>();
                    // Each machine in the group adds exactly one entry, whatever Managerdao.Find
                    // returns for it. The result has as many items as the group has machines, in
                    // enumeration order.
                    foreach (Machine machine in Machinedao.Enumerate(Model))
                    {
                        list.Add(Managerdao.Find(machine));
                    }
                    return list;
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch(Exception ex)
				{
					Error.Log("DB error: " + ex.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
				}
            }
        }

        /// <summary>specified Manager under all HostManagers
        /// </summary>
        /// <param name="Model">search condition</param>
        /// <returns>list of Managerobjects</returns>
        /// <exception cref=" ZenvoNor.Framework.Diagnostics.CmdbOperationException ">
        /// when Other exceptions occur.
        /// </exception>
        internal static List<Manager> GetHostManagers(Manager Manager)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Manager Managerdao = t.GetDao<Dao.Manager>();
                    Dao.PhysicalGroup Groupdao = t.GetDao<Dao.PhysicalGroup>();
                    Dao.Machine Machinedao = t.GetDao<Dao.Machine>();
                    List<Manager> list = new List<Manager>();
                    // Two-level walk: every physical group related to the manager, every machine
                    // in each group, then the manager found for that machine. For example, a
                    // manager with two groups holding 3 and 2 machines yields 5 entries.
                    foreach (PhysicalGroup model in Groupdao.Enumerate(Manager))
                    {
                        foreach (Machine machine in Machinedao.Enumerate(model))
                        {
                            list.Add(Managerdao.Find(machine));
                        }
                    }
                    return list;
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch(Exception ex)
				{
					Error.Log("DB error: " + ex.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
				}
            }
        }
        /// <summary>specified machine directly under HostManagers
        /// </summary>
        /// <param name="TopManager">Manager to be used as search condition</param>
        /// <returns>list of Machineobjects</returns>
        /// <exception cref=" ZenvoNor.Framework.Diagnostics.CmdbOperationException ">
        /// Search when exceptions occur.
        /// </exception>
        internal static List<Machine> GetHostMachines(Manager TopManager)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.PhysicalGroup Groupdao = t.GetDao<Dao.PhysicalGroup>();
                    Dao.Machine Machinedao = t.GetDao<Dao.Machine>();
                    List<Machine> list = new List<Machine>();
                    // Same group-then-machine walk as GetHostManagers(Manager), but the machines
                    // themselves are returned instead of their managers.
                    foreach (PhysicalGroup model in Groupdao.Enumerate(TopManager))
                    {
                        foreach (Machine machine in Machinedao.Enumerate(model))
                        {
                            list.Add(machine);
                        }
                    }
                    return list;
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch(Exception ex)
				{
					Error.Log("DB error: " + ex.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
				}
            }
        }

        /// <summary>search all hostserver
        /// </summary>
        /// <returns>list of Machineobject</returns>
        /// <exception cref=" ZenvoNor.Framework.Diagnostics.CmdbOperationException ">
        /// Search when exceptions occur.
        /// </exception>
        internal static List<Machine> GetAllHosts()
        {

            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    List<Machine> list = new List<Machine>();
                    Dao.Machine Machinedao = t.GetDao<Dao.Machine>();
                    // Enumerates every machine in the CMDB and filters in memory, so cost grows
                    // with the whole machine table, not with the number of hosts.
                    foreach (Machine machine in Machinedao.Enumerate())
                    {
                        // Flag test: a machine whose Type includes VMHost is kept even if other
                        // flags are set as well.
                        if ((machine.Type & MachineType.VMHost) == MachineType.VMHost)
                        {
                            list.Add(machine);
                        }
                    }
                    return list;
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch(Exception ex)
				{
					Error.Log("DB error: " + ex.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
				}
            }
        }


        /// <summary>get VMHost's HostManager
        /// </summary>
        /// <exception cref="CmdbOperationException">
        /// CMDBへの操作時に例外が発生した場合。
        /// </exception>
        internal static Manager GetHostManagerByHost(Machine HostMachine)
        {
            // The manager is read inside the try; the null check sits outside it but still inside
            // the using block.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
                Manager manager;
				try
				{
					Dao.Manager managerDao = transaction.GetDao<Dao.Manager>();
					manager = managerDao.Find(HostMachine);
				}
				catch (ThreadAbortException)
				{
					throw;
				}
				catch (ArgumentException)
				{
					throw;
				}
				catch(Exception ex)
				{
					Error.Log("DB error: " + ex.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
				}
                // A missing manager raises OperationException, which is outside the try and so is
                // not turned into CmdbOperationException. Callers of this method never receive
                // null.
                if (manager == null)
                {
                    throw new OperationException(Resources.MSG_NOT_FOUND_MANAGER);
                }
                return manager;
			}
        }



        //VM-----
        /// <summary>get HostManager of specified VM
        /// </summary>
        /// <param name="VMMachine">search condition</param>
        /// <returns>Managerobject</returns>
        /// <exception cref="CmdbOperationException">
        /// when duplicate or other exceptions occur.
        /// </exception>
        internal static Manager GetHostManagerByVM(Machine VMMachine)
        {
            List<Manager> list = null;
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Manager Managerdao = t.GetDao<Dao.Manager>();
					// Restricts the search to HostManager-type managers related to the VM machine.
					list = new List<Manager>(Managerdao.Enumerate(VMMachine, ManagerType.HostManager));
				}
				catch (ThreadAbortException)
				{
					throw;
				}
				catch (ArgumentException)
				{
					throw;
				}
				catch(Exception ex)
				{
					Error.Log("DB error: " + ex.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
				}
            }

            // Same zero/one/many rule as GetDatacenterByMachine. None gives OperationException and
            // more than one gives CmdbOperationException, both raised after the transaction is
            // disposed.
            if (list == null || list.Count == 0)
            {
                Error.Log("Specified Manager is not found in CMDB. Hostname: {0}", VMMachine.Name);
                throw new OperationException(Resources.MSG_NOT_FOUND_MANAGER);
            }
            if (list.Count != 1)
            {
                Error.Log("DB duplicate error: {0}", VMMachine.Name);
                throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR);
            }

            return list[0];
        }

        internal static List<Machine> GetMachines(Manager manager)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Machine dao = t.GetDao<Dao.Machine>();
                    // Machines the DAO relates to the manager. GetMachinesInDataStores calls this
                    // once per host manager.
                    List<Machine> machines = new List<Machine>(dao.Enumerate(manager));
                    return machines;
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch(Exception ex)
				{
					Error.Log("DB error: " + ex.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
				}
            }
        }

        internal static List<Machine> GetMachinesByMacAddress(string address)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Machine dao = t.GetDao<Dao.Machine>();
                    // Returns the DAO's list for the address as it is, without copying it.
                    return dao.Find(address);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch(Exception ex)
				{
					Error.Log("DB error: " + ex.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
				}
            }
        }

        internal static List<string> EnumerateMacAddress()
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Parts dao = t.GetDao<Dao.Parts>();
                    // Copies every MAC address string the parts DAO enumerates into a new list.
                    return new List<string>(dao.EnumerateMacAddress());
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch(Exception ex)
				{
					Error.Log("DB error: " + ex.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
				}
            }
        }

        internal static GeneralParameter ReadGeneralParameter(string key)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.GeneralParameter dao = t.GetDao<Dao.GeneralParameter>();
                    // Reads a general parameter by key. isEnableMACAddressRange treats a null
                    // result as an absent key.
                    return dao.Read(key);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch(Exception ex)
				{
					Error.Log("DB error: " + ex.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
				}
            }
        }

        internal static void UpdateGeneralParameter(GeneralParameter parameter)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.GeneralParameter dao = t.GetDao<Dao.GeneralParameter>();
                    // Commit runs only after Update returns without throwing.
                    dao.Update(parameter);
                    t.Commit();
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch(Exception ex)
				{
					Error.Log("DB error: " + ex.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
				}
            }
        }

        internal static void CreateGeneralParameter(GeneralParameter parameter)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.GeneralParameter dao = t.GetDao<Dao.GeneralParameter>();
                    // Same commit-after-success order as UpdateGeneralParameter, with Create
                    // instead of Update.
                    dao.Create(parameter);
                    t.Commit();
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch(Exception ex)
				{
					Error.Log("DB error: " + ex.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
				}
            }
        }
        /// <summary>
        /// CMDBの汎用パラメーターからMACアドレス動的払い出し設定状態を構築する
        /// </summary>
        /// <returns>MACアドレス動的払い出し（オン）の場合はtrue、（オフ）の場合はfalse</returns>
        internal static bool isEnableMACAddressRange()
        {
            // Goes through ReadGeneralParameter, so a CMDB failure surfaces as
            // CmdbOperationException rather than as false.
            GeneralParameter param = DaoUtility.ReadGeneralParameter("EnableMACAddressRange");
            if (param != null && param.Value != null)
            {
                bool enable;
                // Boolean.TryParse accepts "true" or "false" in any letter case and leaves enable
                // false for anything else. For example, a stored value of "1" or "yes" counts as
                // disabled.
                Boolean.TryParse(param.Value, out enable);
                return enable;
            }
            return false;
        }

        internal static T FindById<T, DaoT>(Guid id)
            where T : ZenvoNor.Model.ModelBase
            where DaoT : ConfigurationManagement.Dao.Element<T>
        {
            // T is constrained to ModelBase, a reference type, so default(T) is null. The
            // not-found check after the using block relies on that.
            T wanted = default(T);
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    // DaoT is resolved through GetDao, so any Element<T> DAO works.
                    // UpdateManagerConnection uses it with Manager and Dao.Manager.
                    DaoT mdb = t.GetDao<DaoT>();
                    wanted = mdb.Read(id);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch(Exception ex)
				{
					Error.Log("DB error: " + ex.Message);
					throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
				}
            }
            // Not-found raises OperationException outside the try, so a call that returns never
            // returns null.
            if (wanted == null)
            {
                Error.Log("Specified data is not found in CMDB.");
                throw new OperationException(Resources.MSG_NOT_FOUND_DATA);
            }
            return wanted;
        }


        internal static Manager GetHostManagerByScope(HyperVScope scope)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Manager Managerdao = t.GetDao<Dao.Manager>();
                    // Looks up the manager by the scope's manager host name together with
                    // ResourceType.VmServer.
                    Manager manager = Managerdao.Find(scope.Manager.HostName, ResourceType.VmServer);
                    return manager;
                }
                catch (Exception ex)
                {
                    // This catch takes every exception type, including argument errors, logs it at
                    // Debug level and returns null. Callers cannot tell a failed lookup from a
                    // missing manager.
                    Debug.Log("error:" + ex.ToString());
                    return null;
                }
            }
        }

        internal static Machine GetMachineByHostManager(Manager HostManager)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                // No try block here: DAO exceptions leave this method unwrapped.
                // UpdateMachineStatus and GetMaxFreeSpaceDatastores test the returned machine
                // against null before using it.
                Dao.Machine machineDao = t.GetDao<Dao.Machine>();
                return machineDao.Read(HostManager.InstalledMachineId);
            }
        }

        internal static Machine GetVMByUuid(Manager manager, Guid uuid)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                Dao.Machine machineDao = t.GetDao<Dao.Machine>();
                // Scans every machine in the CMDB and returns the first whose Uuid equals the
                // argument. When none match, null is returned after the transaction is disposed.
                foreach (Machine machine in machineDao.Enumerate())
                {
                    if (machine.Uuid.Equals(uuid))
                    {
                        {
                            return machine;
                        }
                    }
                }
            }
            return null;
        }

        internal static List<Machine> GetMissingVM(Manager ClusManager)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Manager Managerdao = t.GetDao<Dao.Manager>();
                    Dao.PhysicalGroup Groupdao = t.GetDao<Dao.PhysicalGroup>();
                    Dao.Machine Machinedao = t.GetDao<Dao.Machine>();
                    // First pass: collect the host manager of every machine in every physical
                    // group related to the cluster manager.
                    List<Manager> hosts = new List<Manager>();
                    foreach (PhysicalGroup model in Groupdao.Enumerate(ClusManager))
                    {
                        foreach (Machine machine in Machinedao.Enumerate(model))
                        {
                            hosts.Add(Managerdao.Find(machine));
                        }
                    }
                    // Second pass: every VMServer machine under those hosts, keyed by Identifier,
                    // so a VM reported by two hosts is stored and counted once.
                    Dictionary<Guid, Machine> vms = new Dictionary<Guid, Machine>();
                    foreach (Manager host in hosts)
                    {
                        foreach (Machine machine in Machinedao.Enumerate(host))
                        {
                            if ((machine.Type & MachineType.VMServer) == MachineType.VMServer)
                            {
                                vms[machine.Identifier] = machine;
                            }
                        }
                    }
                    List<Machine> missing = new List<Machine>();
                    // Third pass: machines related directly to the cluster manager that are
                    // VMServers but were not found under any host count as missing. For example,
                    // if the cluster lists VMs A, B and C and its hosts report A and C, the result
                    // is [B].
                    foreach (Machine machine in Machinedao.Enumerate(ClusManager))
                    {
                        if (!vms.ContainsKey(machine.Identifier) && (machine.Type & MachineType.VMServer) == MachineType.VMServer)
                        {
                            missing.Add(machine);
                        }
                    }
                    // For that example the trace reads "Total VM: 2, Missing VM: 1". The first
                    // count is VMs seen under hosts, not the cluster's total.
                    Trace.Log("Total VM: {0}, Missing VM: {1}", vms.Count, missing.Count);
                    return missing;
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch(Exception ex)
                {
                    Error.Log("DB error: " + ex.Message);
                    throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
                }
            }
        }

        #region Scenario
        internal static List<Scenario> GetScenario(Manager manager)
        {
            // An empty list, never null, is returned for a null manager and for a manager that is
            // neither a cluster nor a VM manager.
            List<Scenario> scenarios = new List<Scenario>();
            if (manager == null)
            {
                return scenarios;
            }

            // Flag tests: the manager passes when its Type includes VMCluster or VMManager.
            if (((manager.Type & ManagerType.VMCluster) != ManagerType.VMCluster) &&
                ((manager.Type & ManagerType.VMManager) != ManagerType.VMManager))
            {
                return scenarios;
            }

            // Host managers are gathered in a separate transaction by GetHostManagers, which can
            // throw CmdbOperationException. The scenario reads below have no catch of their own,
            // so their DAO exceptions also leave unwrapped.
            List<Manager> hostManagers = GetHostManagers(manager);

            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.Scenario scenarioDao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.Scenario>();
                foreach (Manager hostManager in hostManagers)
                {
                    // Scenarios from every host manager are appended in host order, and no
                    // duplicates are removed.
                    foreach (Scenario scenario in scenarioDao.Enumerate(hostManager))
                    {
                        scenarios.Add(scenario);
                    }
                }
            }

            return scenarios;
        }
        #endregion
        #region Datastore
        internal static List<DiskPartition> GetDiskPartitions(Machine machine)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.DiskPartition DiskParitsiondao = t.GetDao<Dao.DiskPartition>();
                    List<DiskPartition> list = new List<DiskPartition>(DiskParitsiondao.Enumerate(machine));
                    List<DiskPartition> list2 = new List<DiskPartition>();

                    foreach (DiskPartition diskpartition in list)
                    {
                        // Only partitions accepted by HyperVUtility.CheckDiskPartition are kept in
                        // the returned list.
                        if (HyperVUtility.CheckDiskPartition(diskpartition))
                        {
                            list2.Add(diskpartition);
                        }
                    }
                    return list2;

                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Failures other than thread aborts and argument errors yield null instead of
                    // an exception. GetMaxFreeSpaceDatastores handles that null by returning an
                    // empty result.
                    Debug.Log("error:" + ex.ToString());
                    return null;
                }
            }
        }

        internal static List<DiskPartition> GetDataStore(Machine machine)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    List<DiskPartition> list = new List<DiskPartition>();
                    Dao.DiskPartition DiskParitsiondao = t.GetDao<Dao.DiskPartition>();
                    foreach (DiskPartition diskpartition in DiskParitsiondao.Enumerate(machine))
                    {
                        if (HyperVUtility.CheckDiskPartition(diskpartition))
                        {
                            // For each accepted partition of the machine, the partitions the DAO
                            // relates to that partition are appended, not the accepted partition
                            // itself.
                            list.AddRange(DiskParitsiondao.Enumerate(diskpartition));
                        }
                    }

                    return list;

                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Debug.Log("error:" + ex.ToString());
                    return null;
                }
            }
        }

        internal static List<Machine> GetMachinesInDataStores(Manager manager, List<string> datastores)
        {
            try
            {
                List<Machine> machines = new List<Machine>();
                // Exact equality, not a flag test: only a manager whose Type is exactly VMCluster
                // collects machines from all its host managers, and any other manager uses its own
                // machines. Each of these helper calls opens its own transaction before the one
                // below.
                if (manager.Type == ManagerType.VMCluster)
                {
                    foreach (Manager host in GetHostManagers(manager))
                    {
                        machines.AddRange(GetMachines(host));
                    }
                }
                else
                {
                    machines.AddRange(GetMachines(manager));
                }

                List<Machine> results = new List<Machine>();
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    Dao.DiskPartition diskDao = t.GetDao<Dao.DiskPartition>();
                    foreach (Machine machine in machines)
                    {
                        foreach (DiskPartition diskpartition in diskDao.Enumerate(machine))
                        {
                            foreach (string datastore in datastores)
                            {
                                // Substring match on the partition name. A machine is added once
                                // per matching partition and datastore pair; for example, one
                                // accepted partition whose name contains both of two datastore
                                // strings adds that machine twice.
                                if (HyperVUtility.CheckDiskPartition(diskpartition) && diskpartition.Name.Contains(datastore))
                                {
                                    results.Add(machine);
                                }
                            }
                        }
                    }
                }

                return results;
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Debug.Log("error:" + ex.ToString());
                // Any failure, from the helper calls or from the loop, ends as null after a Debug
                // log.
                return null;
            }
        }

        internal static List<Machine> GetMachines(DiskPartition partition)
        {
           using (Transaction t = Cmdb.Default.GetTransaction())
           {
                try
                {
                    Dao.Machine machinedao = t.GetDao<Dao.Machine>();
                    // Machines related to the given partition; null on failure.
                    return new List<Machine>(machinedao.Enumerate(partition));
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Debug.Log("error:" + ex.ToString());
                    return null;
                }
            }
        }

        internal static List<DiskPartition> GetDiskPartitions(List<String> PathList)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    List<DiskPartition> list = new List<DiskPartition>();
                    Dao.DiskPartition DiskParitsiondao = t.GetDao<Dao.DiskPartition>();
                    // Scans every partition and keeps those whose name equals one of the paths,
                    // ignoring case. The break stops at the first matching path, so a partition is
                    // added at most once even if PathList repeats a name. No CheckDiskPartition
                    // filter is applied here, unlike the other GetDiskPartitions overloads.
                    foreach (DiskPartition diskpartition in DiskParitsiondao.Enumerate())
                    {
                        foreach (string prefix in PathList)
                        {
                            if (prefix.Equals(diskpartition.Name, StringComparison.OrdinalIgnoreCase))
                            {
                                list.Add(diskpartition);
                                break;
                            }
                        }

                    }
                    return list;

                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Debug.Log("error:" + ex.ToString());
                    return null;
                }
            }
        }

        internal static List<DiskPartition> GetDiskPartitions()
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.DiskPartition DiskParitsiondao = t.GetDao<Dao.DiskPartition>();
                    // Same CheckDiskPartition filter as the per-machine overload, applied to every
                    // partition in the CMDB.
                    List<DiskPartition> list = new List<DiskPartition>(DiskParitsiondao.Enumerate());
                    List<DiskPartition> list2 = new List<DiskPartition>();

                    foreach (DiskPartition diskpartition in list)
                    {
                        if (HyperVUtility.CheckDiskPartition(diskpartition))
                        {
                            list2.Add(diskpartition);
                        }
                    }
                    return list2;

                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Debug.Log("error:" + ex.ToString());
                    return null;
                }
            }
        }

        internal static void UpdateDiskPartitions(DiskPartition DiskPartition)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.DiskPartition diskpartitiondao = t.GetDao<Dao.DiskPartition>();
                    // Commit follows Update in the same transaction.
                    diskpartitiondao.Update(DiskPartition);
                    t.Commit();
                    return;
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // On an ordinary failure the error is only logged at Debug level; the caller
                    // sees no exception and no return value to check.
                    Debug.Log("error:" + ex.ToString());
                }
            }
        }
        #endregion

        #region Parts
        internal static List<Parts> GetParts(Machine machine, PartsType type)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    List<Parts> list = new List<Parts>();
                    Dao.Parts partdao = t.GetDao<Dao.Parts>();
                    // Copies the parts of the given type that belong to the machine into a new
                    // list; null on failure.
                    foreach (Parts parts in partdao.Enumerate(machine, type))
                    {
                        list.Add(parts);
                    }
                    return list;
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Debug.Log("error:" + ex.ToString());
                    return null;
                }
            }
        }

        internal static List<Parts> GetPartsByPortgroup(string connectedDevice, PartsType type)
        {
            List<Parts> result = new List<Parts>();
            try
            {
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    Dao.Parts parts = t.GetDao<Dao.Parts>();
                    // Scans every part of the type and keeps those whose ConnectedDevice equals
                    // the argument exactly, comparing case-sensitively. Parts with no connected
                    // device are skipped by the null check.
                    foreach (Parts p in parts.Enumerate(type))
                    {
                        if (p.ConnectedDevice != null && p.ConnectedDevice.Equals(connectedDevice))
                        {
                            result.Add(p);
                        }
                    }
                    // The result is only returned from inside the try. Failures raise
                    // CmdbOperationException, as with the Manager lookups.
                    return result;
                }
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch(Exception ex)
            {
                Error.Log("DB error: " + ex.Message);
                throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
            }
        }
        #endregion

        #region DiskController
        internal static DiskController GetSCSIContrlloer(ZenvoNor.Model.Machine machine, int SCSIControllerID)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.DiskController ControllerDao = t.GetDao<Dao.DiskController>();
                    foreach (DiskController p in ControllerDao.Enumerate(machine))
                    {
                        // Returns the first SCSI controller whose BusNumber equals the given ID.
                        // Null is returned when none matches and also on a non-argument failure.
                        if (p.Type == ControllerType.SCSI && p.BusNumber == SCSIControllerID)
                        {
                            return p;
                        }
                    }
                    return null;

                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Debug.Log("error:" + ex.ToString());
                    return null;
                }
            }
        }
        #endregion 

        #region VirtualSwitch
        internal static string GetPortGroupName(string vsName, int vlanId)
        {
            // The virtual switch name is turned into an identifier by
            // Converter.GetNetworkDeviceUuid, which is then compared against each network device's
            // Uuid.
            Guid identifier = Converter.GetNetworkDeviceUuid(vsName);
            // VSName以下に割り当てられたDeviceVlan一覧を収集する
            List<Guid> deviceVlans = new List<Guid>();
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.NetworkDevice netDao = t.GetDao<Dao.NetworkDevice>();
                    // Every network device is scanned. For each one with that Uuid, every
                    // DeviceVlanRelation targeting the device adds its DeviceVlanId once, with the
                    // Contains check skipping repeats.
                    foreach (NetworkDevice model in netDao.Enumerate())
                    {
                        if (model.Uuid == identifier)
                        {
                            Dao.DeviceVlanRelation depDao = t.GetDao<Dao.DeviceVlanRelation>();
                            foreach (DeviceVlanRelation relation in depDao.Enumerate())
                            {
                                if (relation.TargetId == model.Identifier && !deviceVlans.Contains(relation.DeviceVlanId))
                                {
                                    deviceVlans.Add(relation.DeviceVlanId);
                                }
                            }
                        }
                    }
                    // 該当VLAN IDの名前を返す。
                    if (deviceVlans.Count > 0)
                    {
                        // Second step: for each collected id, scan all DeviceVlans for one with
                        // that identifier and the requested VlanId and return its name. For
                        // example, with ids {g1, g2} where only g2 has VlanId 10, vlanId 10
                        // returns g2's name and vlanId 20 returns null.
                        foreach (Guid guid in deviceVlans)
                        {
                            Dao.DeviceVlan deviceDao = t.GetDao<Dao.DeviceVlan>();
                            foreach (DeviceVlan vlan in deviceDao.Enumerate())
                            {
                                if (guid == vlan.Identifier && vlan.VlanId == vlanId)
                                {
                                    return vlan.Name;
                                }
                            }
                        }
                    }
                    // Reached when no relation or no VLAN matched; null is the not-found result.
                    Debug.Log("DeviceVlan of specified VLAN ID({0}) is not inside the virtual switch({1})", vlanId, vsName);
                    return null;
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Debug.Log("error:" + ex.ToString());
                    return null;
                }
            }
        }

        #endregion 

        internal static NetworkDevice GetNetworkDeviceByName(Manager manager,string deviceName,NetworkDeviceType deviceType)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.NetworkDevice netDao = t.GetDao<Dao.NetworkDevice>();
                    foreach (NetworkDevice device in netDao.Enumerate(manager,deviceType))
                    {
                        // string.Compare with ignoreCase true returns the first device of the type
                        // under the manager whose name matches in any letter case.
                        if (string.Compare(deviceName, device.Name, true) == 0)
                        {
                            return device;
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Here unexpected failures are wrapped using the exception-only
                    // CmdbOperationException constructor, without an Error log and without the
                    // assert message.
                    throw new CmdbOperationException(ex);
                }
                // Reached only when the loop finds no match. The log and null return sit after the
                // try, so a thrown exception skips them.
                Debug.Log("Can not obtain the network device by specified name({0}) and type({1})", deviceName, deviceType.ToString());
                return null;
            }
        }

        internal static NetworkDevice GetNetworkDeviceByVlan(DeviceVlan model)
        {
            try
            {
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    Dao.NetworkDevice netDao = t.GetDao<Dao.NetworkDevice>();
                    List<NetworkDevice> list = new List<NetworkDevice>(netDao.Enumerate(model));
                    // Same exactly-one rule as GetManagerBySwitch. As there, the
                    // CmdbOperationExceptions thrown here are caught by the outer catch(Exception)
                    // and rewrapped with the assert message.
                    if (list == null || list.Count == 0)
                    {
                        Error.Log("Specified Switch is not found in CMDB. Vlan: {0}", model.Name);
                        throw new CmdbOperationException(Resources.MSG_NOT_FOUND_DATA);
                    }
                    if (list.Count > 1)
                    {
                        Error.Log("Multiple Switches: " + list.Count);
                        throw new CmdbOperationException(String.Format(Resources.MSG_MULTIPLE_SWITCHES_WERE_FOUND, list.Count));
                    }
                    return list[0];
                }
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch(Exception ex)
            {
                Error.Log("DB error: " + ex.Message);
                throw new CmdbOperationException(Resources.MSG_CMDB_ASSERT_ERROR, ex);
            }
        }

        internal static void DeleteDatastoreFile(DiskPartition datastore, DatastoreFile target)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.DatastoreFile dao = t.GetDao<Dao.DatastoreFile>();
                    // Walks the datastore's files and acts only on the first whose name equals the
                    // target's name, ignoring case.
                    foreach (DatastoreFile datastoreFile in dao.Enumerate(datastore))
                    {
                        if (datastoreFile.Name.Equals(target.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            if (datastore != null)
                            {
                                // The passed target, not the enumerated record, is disconnected
                                // from the datastore; then the enumerated record is deleted.
                                dao.Disconnect(datastore, new DatastoreFile[] { target });
                            }
                            dao.Delete(datastoreFile);
                            break;
                        }
                    }
                    // Commit runs whether or not a matching file was found.
                    t.Commit();
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new CmdbOperationException(ex);
                }
                Debug.Log("Can not find the specified file in CMDB. Datastore:{0}, DatastoreFile:{1}", datastore.Name, target.Name);
            }
        }

    
        internal static string GetOperationSystemName(Machine machine)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.InstalledSoftware dao = t.GetDao<Dao.InstalledSoftware>();
                    foreach (InstalledSoftware software in dao.Enumerate(machine))
                    {
                        // The first installed-software record of type OsType supplies the OS name.
                        // Its Version is not returned, and a machine with no such record gets null
                        // after a Debug log.
                        if (software.Type == SoftwareType.OsType)
                        {
                            return software.Name;
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new CmdbOperationException(ex);
                }
                Debug.Log("Can not find the installed softwares of specified machine in CMDB. Machine:{0}", machine.Name);
                return null;
            }
        }

        internal static void UpdateOperationSystemInfo(Machine machine, string name, string version)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.InstalledSoftware dao = t.GetDao<Dao.InstalledSoftware>();
                    bool isExisted = false;
                    // Update or insert: the first OsType record is updated in place with the new
                    // name and version, and the break keeps any further OsType records untouched.
                    foreach (InstalledSoftware software in dao.Enumerate(machine))
                    {
                        if (software.Type == SoftwareType.OsType)
                        {
                            software.Name = name;
                            software.Version = version;
                            dao.Update(software);
                            isExisted = true;
                            break;
                        }
                    }
                    // When no OsType record exists, a new one is created and linked to the machine
                    // by TargetId. Both paths share the single Commit below.
                    if (!isExisted)
                    {
                        InstalledSoftware newSoftware = new InstalledSoftware();
                        newSoftware.TargetId = machine.Identifier;
                        newSoftware.Type = SoftwareType.OsType;
                        newSoftware.Name = name;
                        newSoftware.Version = version;
                        dao.Create(newSoftware);
                    }
                    t.Commit();
                    return;
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new CmdbOperationException(ex);
                }
            }
        }


        internal static List<Manager> GetAllClusterNodeManagers(Manager hostManager)
        {
            // Goes from the host manager to its cluster manager, then to every host manager of
            // that cluster through GetHostManagers. A host with no cluster raises
            // OperationException rather than returning an empty list.
            Manager cluster = DaoUtility.GetClusterManagerByHostManager(hostManager);
            if (cluster == null)
            {
                throw new OperationException(Resources.MSG_NOT_FOUND_MANAGER);
            }
            List<Manager> hostmanagers = DaoUtility.GetHostManagers(cluster);
            return hostmanagers;
        }

        internal static DiskPartition GetDiskPartitionByName(string name)
        {
            // Reuses the name-list overload with a one-element list, which already matches
            // case-insensitively, so the loop below returns its first element. A null result
            // (lookup error) and an empty one both end with a Trace log and null.
            List<DiskPartition> partitions = GetDiskPartitions(new List<string>() { name });
            if (partitions != null)
            {
                foreach (DiskPartition partition in partitions)
                {
                    if (partition.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                        return partition;
                    }
                }
            }
            Trace.Log("Can not get diskpartitions of datastore:{0}", name);
            return null;
        }

        internal static Dictionary<int, DiskPartition> GetMaxFreeSpaceDatastores(Manager manager)
        {
            // The result maps a bucket number 0, 1 or 2 to the partition with the most free space
            // in that bucket. Buckets with no partitions are simply absent, and an unresolved
            // machine or partition list yields an empty dictionary.
            Dictionary<int, DiskPartition> datastores = new Dictionary<int, DiskPartition>();
            Machine machine = GetMachineByHostManager(manager);
            if (machine == null)
            {
                Trace.Log("Can not get machine by host manager:{0}", manager.HostName);
                return datastores;
            }
            List<DiskPartition> diskpartitions = GetDiskPartitions(machine);
            if (diskpartitions == null)
            {
                Trace.Log("Can not get diskpartitions of machine:{0}", machine.Name);
                return datastores;
            }
            foreach (DiskPartition diskpartition in diskpartitions)
            {
                // Only partitions whose Type includes the FileStore flag are considered.
                if ((diskpartition.Type & DiskType.FileStore) == DiskType.FileStore)
                {
                    int i = 0;
                    // Bucket rule: a name starting with two backslashes goes to bucket 1.
                    // Otherwise the text after the first space decides: more than four characters
                    // goes to bucket 0, and four or fewer to bucket 2.
                    if (diskpartition.Name.StartsWith(@"\\"))
                    {
                        i = 1;
                    }
                    else
                    {
                        // IndexOf returns -1 when there is no space, so Substring(0) then takes
                        // the whole name. For example, "Disk ABCDEF" leaves "ABCDEF" (6
                        // characters, bucket 0), while "Disk C:\" leaves "C:\" (3 characters,
                        // bucket 2).
                        if (diskpartition.Name.Substring(diskpartition.Name.IndexOf(" ") + 1).Length > 4)
                        {
                            i = 0;
                        }
                        else
                        {
                            i = 2;
                        }
                    }
                    // The first partition seen in a bucket is stored as-is; later ones have to
                    // beat it.
                    if (!datastores.ContainsKey(i))
                    {
                        datastores[i] = diskpartition;
                    }
                    else
                    {
                        // Free space is Size minus Usage, and a later partition replaces the
                        // stored one only when strictly larger. For example, a stored 100/40 (free
                        // 60) is kept against a candidate 200/150 (free 50), and on a tie the
                        // earlier partition stays.
                        if ((diskpartition.Size - diskpartition.Usage) > (datastores[i].Size - datastores[i].Usage))
                        {
                            datastores[i] = diskpartition;
                        }
                    }
                }
            }
            return datastores;
        }

        internal static List<MachineConfiguration> EnumerateMachineConfiguration(Machine vm)
        {
            List<MachineConfiguration> list = new List<MachineConfiguration>();
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.MachineConfiguration dao = t.GetDao<Dao.MachineConfiguration>();
                    foreach (MachineConfiguration m in dao.Enumerate(vm))
                    {
                        // Null entries yielded by the DAO are dropped from the result.
                        if (m != null)
                        {
                            list.Add(m);
                        }
                    }
                    return list;
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Failures other than thread aborts and argument errors become
                    // CmdbOperationException without an Error log.
                    throw new CmdbOperationException(ex);
                }
            }
        }

        internal static Manager UpdateManagerConnection(Manager manager, ConnectionStatus status)
        {
            // Non-forcing overload: a manager whose stored status is maintenance mode keeps that
            // status.
            return UpdateManagerConnection(manager, status, false);
        }
        internal static Manager UpdateManagerConnection(Manager manager, ConnectionStatus status, bool force)
        {
            // A manager with an empty Identifier is returned unchanged without touching the CMDB.
            // The Connected machine update below is skipped as well.
            if (manager.Identifier == Guid.Empty)
            {
                return manager;
            }

            // The CMDB is read and written only when the in-memory status differs from the
            // requested one. The stored record is re-read by id through FindById, which throws
            // OperationException if the manager no longer exists.
            if (!(manager.ConnectionStatus == status))
            {
                Manager dbManager = FindById<Manager, ConfigurationManagement.Dao.Manager>(manager.Identifier);
                if (dbManager == null)
                {
                    return manager;
                }
                // Without force, maintenance mode in the stored record wins. The caller's object
                // takes the stored status and the method returns early, which also skips the
                // Connected machine update.
                if (!force && dbManager.ConnectionStatus.Equals(ConnectionStatus.MaintenanceMode))
                {
                    manager.ConnectionStatus = dbManager.ConnectionStatus;
                    return manager;
                }

                // Both the caller's object and the freshly read record get the new status. Only
                // the freshly read record is written, through CmdbUtility.UpdateManager.
                manager.ConnectionStatus = status;
                dbManager.ConnectionStatus = status;
                Trace.Log("Update Connection status : " + dbManager.ConnectionStatus);
                CmdbUtility.UpdateManager(dbManager, false);
            }

            // Runs even when the status was already equal, so reporting Connected always pushes
            // the host machine to power On and OS Active. UpdateMachineStatus skips the write when
            // those already match.
            if (status.Equals(ConnectionStatus.Connected))
            {
                UpdateMachineStatus(manager, PowerStatus.On, OperatingSystemStatus.Active);
            }

            return manager;
        }

        internal static Machine UpdateMachineStatus(Manager manager, PowerStatus power, OperatingSystemStatus os)
        {
            // Only a manager whose Type equals HostManager exactly, with a stored identity and an
            // installed machine id, can map to a machine. Anything else returns null with no
            // update.
            if (manager == null ||
            !manager.Type.Equals(ManagerType.HostManager) ||
            manager.Identifier == Guid.Empty ||
            manager.InstalledMachineId == Guid.Empty)
            {
                return null;
            }

            Machine machine = GetMachineByHostManager(manager);
            if (machine == null)
            {
                return null;
            }

            return UpdateMachineStatus(machine, power, os);
        }

        internal static Machine UpdateMachineStatus(Machine machine, PowerStatus power, OperatingSystemStatus os)
        {
            // No CMDB write happens when both statuses already match. Otherwise both are set on
            // the given object and saved through CmdbUtility.UpdateMachine; for example, a machine
            // at Off/Active asked for On/Active is written once and both new values are traced.
            if (machine.PowerStatus == power && machine.OperatingSystemStatus == os)
            {
                return machine;
            }

            machine.PowerStatus = power;
            machine.OperatingSystemStatus = os;
            Trace.Log("Update Power status : " + machine.PowerStatus);
            Trace.Log("Update OS status : " + machine.OperatingSystemStatus);
            CmdbUtility.UpdateMachine(machine);

            return machine;
        }

        internal static List<DatastoreFile> GetDatastoreFile()
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.DatastoreFile datastorefiledao = t.GetDao<Dao.DatastoreFile>();
                    // Every datastore file in the CMDB; null on failure.
                    return new List<DatastoreFile>(datastorefiledao.Enumerate());

                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Debug.Log("error:" + ex.ToString());
                    return null;
                }
            }
        }

        internal static void DeleteDatastoreFile(DatastoreFile model)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.DatastoreFile datastorefiledao = t.GetDao<Dao.DatastoreFile>();
                    // Deletes the record directly, without disconnecting it from a datastore as
                    // the two-argument overload does. Failures are logged at Debug level and not
                    // reported to the caller.
                    datastorefiledao.Delete(model);
                    t.Commit();
                    return;

                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Debug.Log("error:" + ex.ToString());
                }
            }
        }

        internal static List<StorageProfile> GetStorageProfilesByName(string diskFileName)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.StorageProfile storageProfiledao = t.GetDao<Dao.StorageProfile>();
                    // Storage profiles the DAO finds by the disk file name, copied into a new
                    // list.
                    return new List<StorageProfile>(storageProfiledao.FindByName(diskFileName));

                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Debug.Log("error:" + ex.ToString());
                }
                // Reached only after a non-abort, non-argument exception was logged, so null here
                // means the lookup failed.
                return null;
            }
        }

        #region CustomProperty
        internal static void UpdateCustomPropertys(List<CustomProperty> models)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    // An empty list does nothing and commits nothing.
                    if (models.Count > 0)
                    {
                        Dao.CustomProperty customPropertydao = t.GetDao<Dao.CustomProperty>();
                        // Replace semantics: every property matching the first model's TargetId
                        // and Type is deleted, then every model is created, all in one commit. The
                        // first model's pair stands for the whole list, so callers must pass
                        // models that share it.
                        CustomProperty customProperty = models[0];
                        customPropertydao.DeleteByTarget(customProperty.TargetId, customProperty.Type);
                        foreach (CustomProperty model in models)
                        {
                            customPropertydao.Create(model);
                        }
                        t.Commit();
                    }
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // A failure leaves the transaction uncommitted and is only logged at Debug
                    // level, so the caller cannot tell whether the replace happened.
                    Debug.Log("error:" + ex.ToString());
                }
            }
        }
        internal static List<CustomProperty> EnumCustomPropertysByTarget(Guid targetId, CustomPropertyType type)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.CustomProperty customPropertydao = t.GetDao<Dao.CustomProperty>();
                    // All custom properties of the type for the target; null on failure.
                    return new List<CustomProperty>(customPropertydao.EnumerateByTarget(targetId, type));

                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Debug.Log("error:" + ex.ToString());
                    return null;
                }
            }
        }

        internal static CustomProperty EnumCustomProperty(CustomProperty model)
        {
            // Returns the first property with the same target and type whose name equals the
            // model's, ignoring case, or null when none matches.
            foreach (CustomProperty customproperty in EnumCustomPropertysByTarget(model.TargetId, model.Type))
            {
                if (customproperty.Name.Equals(model.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return customproperty;
                }
            }
            return null;
        }

        internal static void DeleteCustomPropertyByTargetId(Guid targetId, CustomPropertyType type)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.CustomProperty customPropertydao = t.GetDao<Dao.CustomProperty>();
                    // Removes every property of the type for the target in one commit; errors are
                    // only logged.
                    customPropertydao.DeleteByTarget(targetId, type);
                    t.Commit();
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Debug.Log("error:" + ex.ToString());
                }
            }
        }
        #endregion

        internal static bool IsRelatedTarget(Guid profileId)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.ComputerSystemProfile dao = t.GetDao<Dao.ComputerSystemProfile>();
                    // Returns the DAO's answer directly when the call succeeds.
                    return dao.IsRelatedTarget(profileId);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Debug.Log("error:" + ex.ToString());
                }
                // Reached only when the DAO call threw a non-abort, non-argument exception. A
                // lookup failure therefore reports the profile as related.
                return true;
            }
        }

        internal static MachineAccount GetMachineAccount(Machine machine)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.MachineAccount dao = t.GetDao<Dao.MachineAccount>();
                    // Reads the Management connection account keyed by the machine's Identifier;
                    // null on failure.
                    return dao.Read(machine.Identifier, ConnectType.Management);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Debug.Log("error:" + ex.ToString());
                    return null;
                }
            }
        }

        internal static CustomProfile GetHostAccount(Machine machine)
        {
            try
            {
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    Dao.ServerDefinition definition = t.GetDao<Dao.ServerDefinition>();
                    // Chain: machine, then server definition, then running server group, then
                    // custom profile, all in one transaction. It mirrors GetServerDefinition,
                    // GetServerModel and GetCustomProfile, but returns null instead of throwing.
                    ServerDefinition def = definition.Read(machine);
                    if (def == null)
                    {
                        return null;
                    }
                    Dao.ServerGroup group = t.GetDao<Dao.ServerGroup>();
                    // A missing definition or running group returns null before the profile DAO is
                    // touched.
                    ServerGroup model = group.GetRunning(def);
                    if (model == null)
                    {
                        return null;
                    }

                    Dao.CustomProfile profile = t.GetDao<Dao.CustomProfile>();
                    return profile.GetCustomProfile(null, def, model);
                }
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Debug.Log("error:" + ex.ToString());
                return null;
            }
        }

        #region OsServiceSetting
        internal static void UpdateOsServiceSetting(Machine machine, List<OsServiceSetting> services)
        {
            try
            {
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    Dao.OsServiceSetting dao = t.GetDao<Dao.OsServiceSetting>();
                    List<OsServiceSetting> toAdd = new List<OsServiceSetting>();
                    List<OsServiceSetting> toUpdate = new List<OsServiceSetting>();
                    var toRemove = new List<OsServiceSetting>();

                    // Snapshot of the services stored for the machine. Every one starts in
                    // toRemove and is taken out when an incoming service has the same Name.
                    OsServiceSetting[] oldServices = dao.EnumerateByMachineId(machine.Identifier).ToArray();
                    toRemove.AddRange(oldServices);
                    foreach (var service in services)
                    {
                        // Incoming services are stamped with the machine id before being compared
                        // or created, so the caller's objects are modified.
                        service.MachineId = machine.Identifier;
                        // The name match is exact and case-sensitive, and only the first stored
                        // service with that name is considered.
                        var target = oldServices.FirstOrDefault(s => s.Name == service.Name);
                        if (target != null)
                        {
                            toRemove.Remove(target);
                            // A matched service is rewritten only when DisplayName or StartupType
                            // differs. The stored object is the one changed and updated, not the
                            // incoming one.
                            if (!target.DisplayName.Equals(service.DisplayName) || !target.StartupType.Equals(service.StartupType))
                            {
                                target.DisplayName = service.DisplayName;
                                target.StartupType = service.StartupType;
                                toUpdate.Add(target);
                            }
                        }
                        else
                        {
                            toAdd.Add(service);
                        }
                    }
                    // Writes happen as updates, then creates, then deletes, all in one commit. For
                    // example, stored {A, B} and incoming {A with a new startup type, C} update A,
                    // create C and delete B.
                    foreach (var os in toUpdate)
                    {
                        dao.Update(os);
                    }
                    foreach (var os in toAdd)
                    {
                        dao.Create(os);
                    }
                    foreach (var os in toRemove)
                    {
                        dao.Delete(os);
                    }
                    t.Commit();
                }
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Any non-abort, non-argument failure is swallowed after a Debug log, leaving the
                // transaction uncommitted.
                Debug.Log("error:" + ex.ToString());
            }
        }

        internal static List<OsServiceSetting> GetOsServiceSetting(Machine machine)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.OsServiceSetting dao = t.GetDao<Dao.OsServiceSetting>();
                    // Stored service settings for the machine's Identifier; null on failure.
                    return dao.EnumerateByMachineId(machine.Identifier).ToList();
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Debug.Log("error:" + ex.ToString());
                    return null;
                }
            }
        }
        #endregion OsServiceSetting

        #region Manager
        internal static Manager GetManagerById(Guid managerID)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Manager dao = t.GetDao<Dao.Manager>();
                    // The Read result for the id, or null after a Debug log on failure.
                    return dao.Read(managerID);

                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Debug.Log("error:" + ex.ToString());
                    return null;
                }
            }
        }

        internal static void UpdateManager(Manager manager)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Manager dao = t.GetDao<Dao.Manager>();
                    // Update and commit; errors are only logged and not reported to the caller.
                    dao.Update(manager);
                    t.Commit();

                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Debug.Log("error:" + ex.ToString());
                }
            }
        }

        internal static List<Manager> GetManagersByType(Machine machine, ManagerType type)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    // Managers of the given type related to the machine, copied into a new list.
                    return new List<Manager>(t.GetDao<Dao.Manager>().Enumerate(machine, type));
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (CmdbOperationException)
                {
                    // This method lets CmdbOperationException pass unchanged instead of
                    // ArgumentException, so an ArgumentException here is wrapped by the last
                    // clause.
                    throw;
                }
                catch (Exception ex)
                {
                    throw new CmdbOperationException(ex);
                }
            }
        }
        #endregion

        #region ServerGroup
        internal static ServerDefinition GetServerDefinition(Machine machine)
        {
            // A null machine short-circuits before any transaction is opened. Unlike most
            // Debug-logging methods, this group rethrows failures as CmdbOperationException after
            // the log.
            if (machine == null)
            {
                return null;
            }
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.ServerDefinition dao = t.GetDao<Dao.ServerDefinition>();
                    return dao.Read(machine);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Debug.Log("error:" + ex.ToString());
                    throw new CmdbOperationException(ex);
                }
            }
        }

        internal static ServerGroup GetServerModel(ServerDefinition def)
        {
            if (def == null)
            {
                return null;
            }
            //Get ServerGroup
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.ServerGroup dao = t.GetDao<Dao.ServerGroup>();
                    // The running server group for the definition, as returned by GetRunning.
                    return dao.GetRunning(def);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Debug.Log("error:" + ex.ToString());
                    throw new CmdbOperationException(ex);
                }
            }
        }

        internal static ServerGroup GetServerGroup(ServerGroup model)
        {
            if (model == null)
            {
                return null;
            }
            //Get ServerGroupParent
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.ServerGroup dao = t.GetDao<Dao.ServerGroup>();
                    // Although it takes a ServerGroup, it returns that group's parent through
                    // GetParent; null input gives null.
                    return dao.GetParent(model);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Debug.Log("error:" + ex.ToString());
                    throw new CmdbOperationException(ex);
                }
            }
        }

        internal static CustomProfile GetCustomProfile(ServerDefinition def, ServerGroup model)
        {
            //CustomProfile
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.CustomProfile dao = t.GetDao<Dao.CustomProfile>();
                    // The first GetCustomProfile argument is passed as null, with the definition
                    // and group supplied by the caller.
                    return dao.GetCustomProfile(null, def, model);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Debug.Log("error:" + ex.ToString());
                    throw new CmdbOperationException(ex);
                }
            }
        }

        internal static Dictionary<string, object> GetRunningInfo(Machine machine)
        {
            ServerDefinition def = null;
            ServerGroup model = null;
            ServerGroup parent = null;
            CustomProfile profile = null;
            List<CustomProperty> properties = null;

            // Keys filled in: "host", "model", "group", "customProfile" and "customProperties". A
            // null machine gives an empty dictionary.
            Dictionary<string, object> runningInfo = new Dictionary<string, object>();
            if (machine == null)
            {
                return runningInfo;
            }

            def = GetServerDefinition(machine);
            // Without a server definition, only "customProperties" is filled, enumerated with null
            // definition, model and parent.
            if (def == null)
            {
                properties = new List<CustomProperty>(ZenvoNor.DataAccess.CustomProperty.EnumerateModel(null, null, null, machine, CustomPropertyType.Machine));
                runningInfo.Add("customProperties", properties);

                return runningInfo;
            }
            runningInfo.Add("host", def);

            // Model, parent and profile are added even when null; GetServerGroup returns null for
            // a null model, so the chain does not throw on a missing running group.
            model = GetServerModel(def);
            runningInfo.Add("model", model);

            parent = GetServerGroup(model);
            runningInfo.Add("group", parent);

            profile = GetCustomProfile(def, model);
            runningInfo.Add("customProfile", profile);

            // Properties are enumerated with the full definition, model and parent chain, unlike
            // the no-definition branch above.
            properties = new List<CustomProperty>(ZenvoNor.DataAccess.CustomProperty.EnumerateModel(def, model, parent, machine, CustomPropertyType.Machine));
            runningInfo.Add("customProperties", properties);

            return runningInfo;
        }

        internal static bool GetCustomPropertyValue(List<CustomProperty> customproperties, string key, out string value)
        {
            // Names are compared after ToUpperInvariant on both sides, so "Key" matches "KEY". A
            // property with a null, empty or whitespace-only value counts as missing: value is set
            // to null and false is returned.
            CustomProperty property = customproperties.FirstOrDefault(p => p.Name.ToUpperInvariant() == key.ToUpperInvariant());
            if (property == null || String.IsNullOrWhiteSpace(property.Value))
            {
                value = null;
                return false;
            }
            value = property.Value;
            // The found value is written to the trace log before returning true.
            Trace.Log("{0} = {1}", key, value);

            return true;
        }
        #endregion

        #region Log wrapper
        /// <summary>
        /// Forwards to Logger.Error so the methods above can write Error.Log; the following
        /// properties do the same for their levels.
        /// </summary>
        internal static Logger Error
        {
            get
            {
                return Logger.Error;
            }
        }

        internal static Logger Warning
        {
            get
            {
                return Logger.Warning;
            }
        }

        internal static Logger Info
        {
            get
            {
                return Logger.Info;
            }
        }

        /// <summary>
        /// Debug is the level the null-returning and exception-swallowing methods above log their
        /// failures at.
        /// </summary>
        internal static Logger Debug
        {
            get
            {
                return Logger.Debug;
            }
        }

        internal static Logger Trace
        {
            get
            {
                return Logger.Trace;
            }
        }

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

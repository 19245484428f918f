/*
 * Wraps access to the configuration database (Cmdb) for the VMware provider in static helpers.
 * Nearly every method opens its own transaction from Cmdb.Default, gets a DAO of the needed kind,
 * reads or writes models, and copies any results into a list or array before the transaction is
 * disposed. Failures share one rule: ThreadAbortException and, in most methods, ArgumentException
 * pass through unchanged, and any other exception becomes a CmdbOperationException. Higher-level
 * lookups chain these single-transaction reads, such as finding the manager of an ESX host or VM,
 * building a manager's SDK URL and opening a connection, so each step reads on its own. Writes to
 * shared rows first take a VMwareMutex lock or MRS reservations, and the many Is* predicates test
 * flag bits of the machine, scenario, network and storage enums.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
using ManagerType = ZenvoNor.ManagerType;

namespace ZenvoNor.Provider.VM.VMware
{
    internal static partial class DbUtil
    {
        /// <summary>
        /// The all-ones GUID. GetMachineByUuid treats it like Guid.Empty, as a value that names no
        /// machine, and both return null without querying the database.
        /// </summary>
        private static readonly Guid INVALID_UUID = new Guid("FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF");

        /// <summary>
        /// Lists the datastore files linked to a datastore partition. The enumeration is copied
        /// into a new list while the transaction is still open, so the caller never walks a DAO
        /// result after the transaction is disposed. GetPartitionPair uses only the first element.
        /// </summary>
        internal static List<Model.DatastoreFile> GetDatastoreFile(Model.DiskPartition datastore)
        {
            // No Commit is called, so the transaction only scopes the read. The same read-only
            // pattern appears in every getter below.
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.DatastoreFile dao = trans.GetDao<Dao.DatastoreFile>();
                    return new List<Model.DatastoreFile>(dao.Enumerate(datastore));
                }
                catch (ThreadAbortException)
                {
                    // Thread aborts are rethrown with their original stack, so an abort is never
                    // turned into a database error.
                    throw;
                }
                catch (ArgumentException)
                {
                    // Argument errors, including ArgumentNullException, reach the caller
                    // unchanged. This lets callers tell a bad argument apart from a database
                    // failure.
                    throw;
                }
                catch (Exception e)
                {
                    // Any other failure is wrapped with the original as inner exception. Callers
                    // of these helpers therefore catch CmdbOperationException for database
                    // trouble.
                    throw new CmdbOperationException(e);
                }
            }
        }

        /// <summary>
        /// Extension form for a single file. It wraps the file in a one-element array so the same
        /// disconnect-then-delete transaction below handles it.
        /// </summary>
        internal static void DeleteDatastoreFile(this Model.DiskPartition parent, Model.DatastoreFile file)
        {
            DeleteDatastoreFile(parent, new Model.DatastoreFile[] { file });
        }

        internal static void DeleteDatastoreFile(Model.DiskPartition parent, Model.DatastoreFile[] files)
        {
            // A null or empty array returns before any transaction is opened, so nothing is
            // disconnected or committed.
            if (files == null || files.Length == 0)
            {
                return;
            }
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.DatastoreFile dao = trans.GetDao<Dao.DatastoreFile>();
                    // With a parent, all links between the parent and the files are removed in one
                    // call before the deletes. With a null parent the files are deleted without
                    // that disconnect step. Both steps share one transaction.
                    if (parent != null)
                    {
                        dao.Disconnect(parent, files);
                    }
                    foreach (Model.DatastoreFile file in files)
                    {
                        // Each file is logged before its delete, so the trace shows the file that
                        // was being deleted if the delete throws.
                        Logger.Out.Trace1("deleted file : {0}", file.Name);
                        dao.Delete(file);
                    }
                    // One commit covers the disconnect and every delete. An exception from any
                    // file leaves Commit unreached.
                    trans.Commit();
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Keeps only histories whose ScenarioType carries every bit of type. Example: type A|B
        /// keeps a history marked A|B|C but drops one marked only A. A type of 0 keeps all, because
        /// x &amp; 0 always equals 0.
        /// </summary>
        internal static List<Model.DeployHistory> GetLatestHistory(Model.Machine machine, ScenarioType type)
        {
            return GetLatestHistory(machine).FindAll(

delegate(DeployHistory history)
{
    return ((history.ScenarioType & type) == type);
});
        }

        /// <summary>
        /// Returns every deploy history the DAO enumerates for the machine, in DAO order. No
        /// sorting or trimming happens in this method.
        /// </summary>
        internal static List<Model.DeployHistory> GetLatestHistory(Model.Machine machine)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.DeployHistory dao = trans.GetDao<Dao.DeployHistory>();
                    var collection = dao.Enumerate(machine);
                    return new List<Model.DeployHistory>(collection);
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Resolves the VMSERVER manager row of a live ESX host by matching the host's refreshed
        /// name against each manager's IP address, host name or URL host. Exactly one match is
        /// required. Zero or several matches raise OperationException naming the host.
        /// </summary>
        internal static Manager FindManagerByHostSystem(HostSystem host)
        {
            var mgrType = ManagerType.VMSERVER;
            // RefreshName re-reads the host's name from the host object. A null or empty result
            // fails the search before the database is read.
            String nameOrIp = host.RefreshName();
            VMwareLogger.Trace5.Log("Search host name : " + nameOrIp);
            if (String.IsNullOrEmpty(nameOrIp))
            {
                throw new OperationException(Resource.VMServerNotFoundInDB);
            }

            List<Model.Manager> collection = null;
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Manager dao = trans.GetDao<Dao.Manager>();
                    // Every manager is loaded here. The predicate below runs on this in-memory
                    // list after the transaction has closed.
                    collection = new List<Model.Manager>(dao.Enumerate());
                }
                catch (ThreadAbortException)
                {
                    throw;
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

            var result = collection.FindAll(
delegate(Model.Manager manager)
{
// Only VMSERVER managers can match. Managers of any other type are rejected before any comparison.
if (manager.Type != mgrType)
{
    return false;
}
// The IP match compares the name with the address text exactly, as an ordinal string comparison.
if (manager.IpAddress != null && nameOrIp == manager.IpAddress.ToString()) {
    return true;
}
// When a host name is stored, it alone decides the host-name match. The URL host is consulted only
// when HostName is null.
if (manager.HostName != null) {
    if (String.Compare(nameOrIp, manager.HostName, true) == 0) {
        return true;
    }
    // Short-name fallback, applied when the IgnoreDomainName setting (read with 1 passed as the
    // second argument) is 1. CompareIgnoreDomainName compares only the first dot-separated labels
    // without regard to case. Example: host name "esx01.lab" matches a stored "ESX01".
    if (RegistryUtility.TryGetDword("IgnoreDomainName", 1) == 1 && CompareIgnoreDomainName(nameOrIp, manager.HostName, true)) {
        return true;
    }
} else if (manager.Url != null && !String.IsNullOrEmpty(manager.Url.Host) && String.Compare(nameOrIp, manager.Url.Host, true) == 0) {
    return true;
}
return false;
});
            // Duplicates are not resolved. Two managers that match the same host count as not
            // found, and the method throws below.
            if (result.Count == 1)
            {
                // Found
                return result[0];
            }
            String message = String.Format(Resource.VMServerNotFoundInDBwithName, nameOrIp);
            throw new OperationException(message);
        }
        
        /// <summary>
        /// Tries the hardware UUID first. It refreshes the hardware, finds the machine by UUID,
        /// then asks for that machine's manager. If either lookup yields null, it falls back to
        /// name matching, which throws when no unique manager exists.
        /// </summary>
        internal static Manager FindManagerByHostSystemUuid(HostSystem host)
        {
            // RefreshHardware runs before GetUuid so that the UUID is read from the refreshed
            // hardware data.
            host.RefreshHardware();
            Guid uuid = host.GetUuid();
            // GetMachineByUuid returns null for Guid.Empty, for the all-ones GUID, for a database
            // error and for no match, so all of these lead to the name fallback.
            Machine machine = DbUtil.GetMachineByUuid(uuid);
            if (machine != null)
            {
                Manager manager = DbUtil.GetVmsManager(machine);
                if (manager != null)
                {
                    return manager;
                }
            }
            
            return DbUtil.FindManagerByHostSystem(host);
        }

        /// <summary>
        /// 仮想マシンを管理するManagerを取得
        /// </summary>
        internal static Manager FindManagerByVirtualMachine(Machine vm)
        {
            String message;
            // A virtual machine must carry both the VM bit and the LOGICAL bit in Type. If either
            // is missing, the machine is rejected before any query.
            if ((vm.Type & MachineType.VM) == 0 || (vm.Type & MachineType.LOGICAL) == 0)
            {
                message = String.Format(Resource.InvalidVirtualMachine, vm.Name);
                throw new OperationException(message);
            }

            List<Model.Manager> collection = null;
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    // The DAO is asked only for VMSERVER managers linked to this VM. The copy into
                    // a list happens inside the transaction.
                    collection = new List<Model.Manager>(trans.GetDao<Dao.Manager>().Enumerate(vm, ManagerType.VMSERVER));
                }
                catch (ThreadAbortException)
                {
                    throw;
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

            // Zero managing servers and several managing servers both end in OperationException
            // naming the VM.
            if (collection.Count == 1)
            {
                return collection[0];
            }
            message = String.Format(Resource.VMServerNotFoundManageVM, vm.Name);
            throw new OperationException(message);
        }


        /// <summary>
        /// Moves a template scenario's association to toMgr. It reserves the template, the target
        /// manager and every other VMSERVER manager linked to the template. It then disconnects the
        /// template from those other managers, connects it to toMgr, commits, and releases the
        /// reservations.
        /// </summary>
        internal static void ExchangeScenarioRelatedManager(Scenario template, Manager toMgr)
        {
            // Reservation owner id, built from the template name and the managed thread id, for
            // example "tmplA_12". The same id tags the new link in Connect and is the key
            // DeleteAll releases, so it must not change during the method.
            String userId = template.Name + "_" + System.Threading.Thread.CurrentThread.ManagedThreadId;

            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                List<Model.Manager> collection = null;
                Dao.Manager manager;
                try
                {
                    manager = trans.GetDao<Dao.Manager>();
                    collection = new List<Model.Manager>(manager.Enumerate(template));
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    throw new CmdbOperationException(e);
                }
                // remove non standalone manager
                Model.Manager[] list = collection.ToArray();
                // The loop walks an array copy so entries can be removed from collection while
                // iterating. Managers that are not VMSERVER stay linked, and toMgr is dropped so
                // it is neither disconnected nor reserved twice. Example: links {m1 VMSERVER,
                // toMgr, v VIRTUAL_CENTER} leave only m1.
                foreach (Model.Manager mgr in list)
                {
                    if ((mgr.Type != ManagerType.VMSERVER) || (mgr.Identifier == toMgr.Identifier))
                    {
                        collection.Remove(mgr);
                    }
                }

                // The reservation is taken in MRS mode after the read transaction has been opened.
                // If TryCreate fails, the throw happens before the try whose finally releases
                // reservations, so DeleteAll is not called on that path.
                Reservation reservation = new Reservation(MappedFileMode.MRS);
                {
                    // Order: template, then target, then each manager to be disconnected. Every
                    // row this method changes is covered by a reservation before any write.
                    List<Model.Reservation> reservations = new List<Model.Reservation>();
                    reservations.Add(new Model.Reservation(template.Identifier, userId));
                    reservations.Add(new Model.Reservation(toMgr.Identifier, userId));
                    foreach (Model.Manager mgr in collection)
                    {
                        reservations.Add(new Model.Reservation(mgr.Identifier, userId));
                    }

                    if (!reservation.TryCreate(reservations.ToArray()))
                    {
                        throw new CmdbOperationException(Resource.CmdbInternalError);
                    }

                    try
                    {
                        Dao.Scenario dao = trans.GetDao<Dao.Scenario>();
                        // Disconnect takes a scenario collection, so the single template is
                        // wrapped in one. Only this template is unlinked from each manager.
                        Model.ScenarioCollection releatedTemplates = new Model.ScenarioCollection();
                        releatedTemplates.Add(template);
                        foreach (Manager mgr in collection)
                        {
                            dao.Disconnect(mgr, releatedTemplates);
                        }
                        // Connect runs after every disconnect. The single Commit then covers all
                        // of the link changes together.
                        dao.Connect(toMgr, template, userId);
                        trans.Commit();
                    }
                    catch (ThreadAbortException)
                    {
                        throw;
                    }
                    catch (ArgumentException)
                    {
                        throw;
                    }
                    catch (Exception e)
                    {
                        throw new CmdbOperationException(e);
                    }
                    finally
                    {
                        // Runs on success and on failure, so every row reserved under userId is
                        // released even when Commit is never reached.
                        reservation.DeleteAll(userId);
                    }
                }
            }
        }


        /// <summary>
        /// Reads a physical group by id. The group type is not checked. A missing row throws
        /// CmdbOperationException with CmdbInternalError instead of returning null.
        /// </summary>
        internal static PhysicalGroup GetDatacenterById(Guid Id)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                PhysicalGroup collection = null;
                try
                {
                    collection = trans.GetDao<Dao.PhysicalGroup>().Read(Id);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    throw new CmdbOperationException(e);
                }

                // The check sits outside the try. Its CmdbOperationException is therefore not
                // caught and wrapped again by the generic handler.
                if (collection == null)
                {
                    throw new CmdbOperationException(Resource.CmdbInternalError);
                }

                return collection;
            }
        }

        /// <summary>
        /// Moves an ESX machine from fromPhy to toPhy in one transaction. The disconnect comes
        /// first, then the connect, and one commit covers both.
        /// </summary>
        internal static void ExchangePhysicalGroup(Model.Machine esx, PhysicalGroup fromPhy, PhysicalGroup toPhy)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Machine dao = trans.GetDao<Dao.Machine>();
                    // Connect and Disconnect take collections, so the single machine is wrapped in
                    // a MachineCollection.
                    MachineCollection collection = new MachineCollection();
                    collection.Add(esx);
                    dao.Disconnect(fromPhy, collection);
                    dao.Connect(toPhy, collection);
                    trans.Commit();
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Reads a scenario by id. A missing row throws CmdbOperationException with
        /// CmdbInternalError, so callers never receive null.
        /// </summary>
        internal static Scenario GetTemplateById(Guid Id)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                Scenario template = null;
                try
                {
                    template = trans.GetDao<Dao.Scenario>().Read(Id);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    throw new CmdbOperationException(e);
                }

                if (template == null)
                {
                    throw new CmdbOperationException(Resource.CmdbInternalError);
                }

                return template;
            }
        }

        /// <summary>
        /// Opens a read transaction and delegates to the overload below that takes a transaction.
        /// That overload supplies the rule that a missing row throws instead of returning null.
        /// </summary>
        internal static T FindById<T, DaoT>(Guid id)
            where T : ModelBase
            where DaoT : Dao.Element<T>
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                // The transaction is disposed only after the model has been read. The returned
                // model is used after the transaction has closed.
                return DbUtil.FindById<T, DaoT>(trans, id);
            }
        }

        /// <summary>
        /// Typed shortcut over FindById, as are the shortcuts below it. Each throws
        /// CmdbOperationException when the id names no row, rather than returning null.
        /// </summary>
        internal static Machine ReadMachine(Guid id)
        {
            return FindById<Machine, Dao.Machine>(id);
        }

        internal static Manager ReadManager(Guid id)
        {
            return FindById<Manager, Dao.Manager>(id);
        }

        internal static PrivateVlan ReadPrivateVlan(Guid id)
        {
            return FindById<PrivateVlan, Dao.PrivateVlan>(id);
        }

        internal static DeviceVlan ReadDeviceVlan(Guid id)
        {
            return FindById<DeviceVlan, Dao.DeviceVlan>(id);
        }

        internal static Scenario ReadScenario(Guid id)
        {
            return FindById<Scenario, Dao.Scenario>(id);
        }
        internal static ScenarioImage ReadScenarioImage(Guid id)
        {
            return FindById<ScenarioImage, Dao.ScenarioImage>(id);
        }

        /// <summary>
        /// Scans every Duplicate row for an exact, case-sensitive Name match. It returns the first
        /// match in DAO order, or null when there is none.
        /// </summary>
        internal static Duplicate FindDuplicateByName(String name)
        {
            return FindBy<Duplicate, Dao.Duplicate>(delegate(Duplicate target) { return target.Name == name; });
        }

        /// <summary>
        /// 指定したESXを管理するVCを取得する.<br/>
        /// VCが存在しない場合はnullを返す.<br/>
        /// VCcount=0の時はnullを返す
        /// </summary>
        /// <param name="esxMachine">取得対象となるESXのMachine</param>
        /// <returns>見つかったマネージャ。VCが見つからなかった時はnull。</returns>
        internal static Manager GetVirtualCenterManaer(Machine esxMachine)
        {
            // Enumerates the VIRTUAL_CENTER managers linked to the ESX machine. Unlike most
            // methods here, an ArgumentException from the DAO is wrapped in
            // CmdbOperationException, while a CmdbOperationException passes through unwrapped.
            List<Manager> mgrList = null;
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    mgrList = new List<Manager>(trans.GetDao<Dao.Manager>().Enumerate(esxMachine, ManagerType.VIRTUAL_CENTER));
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (CmdbOperationException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    throw new CmdbOperationException(e);
                }
            }

            // Zero vCenters is a normal outcome for a standalone ESX host. It is logged and
            // returned as null, not thrown.
            if (mgrList.Count == 0)
            {
                VMwareLogger.Trace1.Log("Machine is not managed by VC");
                // VCが見つからなくても成功とする.
                return null;
            }
            // Two or more vCenters for one host count as inconsistent data. The count is logged
            // and CmdbInternalError is raised instead of picking one.
            if (mgrList.Count > 1)
            {
                VMwareLogger.Trace1.Log("Manager count = " + mgrList.Count);
                throw new CmdbOperationException(Resource.CmdbInternalError);
            }
            
            return mgrList[0];
        }

        /// <summary>
        /// Lists the managers of the given type linked to the machine. The exception handling
        /// matches GetVirtualCenterManaer: ArgumentException is wrapped and CmdbOperationException
        /// passes through.
        /// </summary>
        internal static List<Manager> GetManagers(Machine esxMachine, ManagerType type)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    return new List<Model.Manager>(trans.GetDao<Dao.Manager>().Enumerate(esxMachine, type));
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (CmdbOperationException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    throw new CmdbOperationException(e);
                }
            }
        }

        /// <summary>
        /// Loads every manager and keeps those whose Type equals type exactly. The filtering runs
        /// in memory while the transaction is still open.
        /// </summary>
        internal static List<Manager> GetManagers(ManagerType type)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    List<Manager> mgrList = new List<Manager>(trans.GetDao<Dao.Manager>().Enumerate());
                    return mgrList.FindAll(delegate(Manager manager) { return manager.Type == type; });
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (CmdbOperationException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    throw new CmdbOperationException(e);
                }
            }
        }

        /// <summary>
        /// Finds the manager above an ESX server manager. It reads the machine the manager is
        /// installed on and prefers a linked VIRTUAL_CENTER manager, falling back to an
        /// ESXMANAGERFORVC manager. It returns null when the machine has neither.
        /// </summary>
        internal static Manager GetVirtualManager(Manager vmsManager)
        {
            // FindById throws CmdbOperationException when InstalledMachineId names no row. A
            // manager without a readable installed machine therefore fails here instead of
            // returning null.
            Machine machine = FindById<Machine, Dao.Machine>(vmsManager.InstalledMachineId);
            // check for standalone machine manager
            List<Manager>  vmManagers = GetManagers(machine, ManagerType.VIRTUAL_CENTER);
            // At most one manager of each kind is accepted. Two or more raise CmdbInternalError
            // after the count is logged.
            if (vmManagers.Count != 0)
            {
                if (vmManagers.Count > 1)
                {
                    VMwareLogger.Trace1.Log("VirtualCenter count = " + vmManagers.Count);
                    throw new CmdbOperationException(Resource.CmdbInternalError);
                }
                return vmManagers[0];
            }
            else
            {
                // This second query runs only when no vCenter was found. A vCenter link therefore
                // takes precedence even if an ESXMANAGERFORVC manager is also linked.
                List<Manager>  viManagers = GetManagers(machine, ManagerType.ESXMANAGERFORVC);
                if (viManagers.Count != 0)
                {
                    if (viManagers.Count > 1)
                    {
                        VMwareLogger.Trace1.Log("standalone esx manager count = " + viManagers.Count);
                        throw new CmdbOperationException(Resource.CmdbInternalError);
                    }
                    return viManagers[0];
                }
            }
            return null;
        }

        /// <summary>
        /// The first stored element that the match accepts, or null when none does.
        /// </summary>
        internal static T FindBy<T, DaoT>(Predicate<T> match)
            where T : ModelBase
            where DaoT : Dao.Element<T>
        {
            // Stops at the first model the predicate accepts. With several matching rows, only the
            // earliest in DAO enumeration order is returned.
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    foreach (T model in trans.GetDao<DaoT>().Enumerate())
                    {
                        if (match(model))
                        {
                            return model;
                        }
                    }
                    return null;
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    // There is no ArgumentException pass-through here. Any exception from the DAO,
                    // or from match itself, is wrapped as CmdbOperationException.
                    throw new CmdbOperationException(e);
                }
            }
        }

        /// <summary>
        /// Writes the model back in its own transaction.
        /// </summary>
        internal static void Update<T, DaoT>(T model)
            where T : ModelBase
            where DaoT : Dao.Element<T>
        {
            // Commits immediately in its own transaction, so this write cannot be grouped with
            // other writes in one unit.
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    trans.GetDao<DaoT>().Update(model);
                    trans.Commit();
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Reads by id inside the caller's transaction and never returns null: a missing row throws
        /// CmdbOperationException with CmdbInternalError. The caller owns trans, including its
        /// commit and disposal.
        /// </summary>
        internal static T FindById<T, DaoT>(Transaction trans, Guid id)
            where T : ModelBase
            where DaoT : Dao.Element<T>
        {
            // For the reference types the ModelBase constraint allows here, default(T) is null, so
            // a failed or empty read is caught by the null check below.
            T model = default(T);
            try
            {
                model = trans.GetDao<DaoT>().Read(id);
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CmdbOperationException(e);
            }
            // The check sits outside the try so that its CmdbOperationException is not wrapped a
            // second time by the generic catch.
            if (model == null)
            {
                throw new CmdbOperationException(Resource.CmdbInternalError);
            }
            return model;
        }

        /// <summary>
        /// Collects distinct address strings for the NICs eligible here. An entry is eligible when
        /// NicNumber is between 1 and MaxVirtualNicNumber, NicIndex is exactly 1, and NicNumber is
        /// not in exclusions. Example: (nic 1, idx 1, a), (nic 1, idx 2, b), (nic 2, idx 1, c),
        /// (nic 3, idx 1, a) with exclusions {2} give [a]. Entry b fails the index test, c is
        /// excluded, and the second a is a duplicate.
        /// </summary>
        internal static String[] GetIpAddresses(Model.IpAddressDefinition[] addrs, int[] exclusions)
        {
            // A null addrs yields an empty array. exclusions has no such guard: a null there makes
            // the List constructor throw ArgumentNullException.
            if(addrs == null)
            {
                return new String[] {};
            }
            List<String> result = new List<String>(addrs.Length);
            List<int> list = new List<int>(exclusions);
            foreach (Model.IpAddressDefinition addrDef in addrs)
            {
                String address = addrDef.IpAddress.ToString();
                // The duplicate test compares address text, so the first entry for an address
                // decides its place in the result, which follows the order of addrs.
                if (addrDef.NicNumber >= 1 && addrDef.NicNumber <= VirtualMachineConfigSpecBuilder.MaxVirtualNicNumber
                    && addrDef.NicIndex == 1 && !list.Contains(addrDef.NicNumber) && !result.Contains(address))
                {
                    result.Add(address);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Lists the IP address definitions registered for a server definition. They are copied
        /// into a list inside the transaction.
        /// </summary>
        internal static List<Model.IpAddressDefinition> GetIpAddressDefinition(Model.ServerDefinition srvDef)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.IpAddressDefinition dao = trans.GetDao<Dao.IpAddressDefinition>();
                    return new List<Model.IpAddressDefinition>(dao.Enumerate(srvDef));
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Returns the manager installed on the machine, or null when there is none.
        /// </summary>
        internal static Manager GetInstalledManager(Machine machine)
        {
            Manager result = null;
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Manager dao = trans.GetDao<Dao.Manager>();
                    result = dao.Find(machine);
                }
                catch (ArgumentNullException)
                {
                }
                catch (ThreadAbortException)
                {
                    throw;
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
            return result;
        }

        /// <summary>
        /// Returns every physical group the DAO links to the manager. This method applies no filter
        /// by group type.
        /// </summary>
        internal static List<PhysicalGroup> GetDatacenters(Manager manager)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.PhysicalGroup dao = trans.GetDao<Dao.PhysicalGroup>();
                    var collection = dao.Enumerate(manager);
                    return new List<Model.PhysicalGroup>(collection);
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Exactly one DATACENTER group must contain the ESX machine.
        /// </summary>
        internal static PhysicalGroup GetDatacenterByMachine(Model.Machine esxMachine)
        {
            List<Model.PhysicalGroup> collection = null;
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.PhysicalGroup dao = trans.GetDao<Dao.PhysicalGroup>();
                    collection = new List<PhysicalGroup>(dao.Enumerate(esxMachine, PhysicalGroupType.DATACENTER));
                }
                catch (ThreadAbortException)
                {
                    throw;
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

            // Zero or several datacenters raise OperationException, not CmdbOperationException,
            // with the CmdbInternalError text.
            if (collection == null || collection.Count != 1)
            {
                throw new OperationException(Resource.CmdbInternalError);
            }
            return collection[0];
        }

        /// <summary>
        /// Lists the machine's parts of one PartsType, copied into a list inside the transaction.
        /// </summary>
        internal static List<Model.Parts> GetPartsByType(Model.Machine machine, PartsType type)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Parts dao = trans.GetDao<Dao.Parts>();
                    return new List<Model.Parts>(dao.Enumerate(machine, type));
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Finds the part at a location and treats "1" and "primary" as the same slot. When
        /// location is "1", a part whose Location is "1" or "primary" in any case matches.
        /// Otherwise Location is compared with location ignoring case. Example: location "1"
        /// matches Location "Primary"; location "primary" matches "PRIMARY" but not "1".
        /// </summary>
        internal static Model.Parts FindPartsByLocation(List<Model.Parts> targetList, String location)
        {
            // A null or empty list returns null, the same result as finding no match.
            if (targetList == null || targetList.Count == 0)
            {
                return null;
            }

            return targetList.Find(delegate(Model.Parts target)
            {
                // A primary part matches "1" only in this direction. A request for "primary" falls
                // through to plain text comparison.
                if (IsPrimary(target) && location == "1")
                {
                    return true;
                }
                return String.Compare(target.Location, location, true) == 0;
            });
        }

        /// <summary>
        /// Treats "1", or "primary" in any letter case, as the primary location. Null parts and
        /// empty Location are never primary.
        /// </summary>
        internal static bool IsPrimary(Parts parts)
        {
            if (parts == null || String.IsNullOrEmpty(parts.Location))
            {
                return false;
            }
            if (parts.Location == "1")
            {
                return true;
            }
            if (parts.Location.ToLower() == "primary")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Deletes every part in the list within one transaction. An exception on any part skips
        /// Commit. A null list raises NullReferenceException, which is wrapped as
        /// CmdbOperationException.
        /// </summary>
        internal static void DeleteAll(List<Model.Parts> PartsList)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Parts partsDao = trans.GetDao<Dao.Parts>();
                    PartsList.ForEach(delegate(Model.Parts target) { partsDao.Delete(target); });
                    trans.Commit();
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Lists the machines linked to a manager, for example the hosts under a vCenter or the VMs
        /// under an ESX server manager. GetVirtualMachines uses this overload for both levels.
        /// </summary>
        internal static List<Model.Machine> GetMachines(Manager manager)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Machine dao = trans.GetDao<Dao.Machine>();
                    var collection = dao.Enumerate(manager);
                    return new List<Model.Machine>(collection);
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Lists the machines in a physical group. GetVmsMachines filters this list down to ESX
        /// hosts.
        /// </summary>
        internal static List<Machine> GetMachines(PhysicalGroup group)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Machine dao = trans.GetDao<Dao.Machine>();
                    var collection = dao.Enumerate(group);
                    return new List<Model.Machine>(collection);
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Lists the machines that use a partition as the given disk type.
        /// </summary>
        internal static List<Machine> GetMachines(DiskPartition partition, DiskType diskType)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Machine dao = trans.GetDao<Dao.Machine>();
                    return new List<Machine>(dao.Enumerate(partition, diskType));
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Walks two levels, each lookup in its own transaction. It reads the manager's machines,
        /// then each machine's installed manager, then that manager's machines. Example: a vCenter
        /// with hosts h1 and h2, where only h1 has an installed manager with VMs v1 and v2, returns
        /// [v1, v2]. Machines are not filtered by type here, unlike in GetVmsManager.
        /// </summary>
        internal static List<Model.Machine> GetVirtualMachines(Model.Manager manager)
        {
            List<Machine> esxMachines = GetMachines(manager);
            List<Manager> vmsManagers = new List<Manager>();
            esxMachines.ForEach(delegate(Machine target)
            {
                Manager vmsManager = GetInstalledManager(target);
                if (vmsManager != null)
                {
                    vmsManagers.Add(vmsManager);
                }
            });
            List<Machine> vmMachines = new List<Machine>();
            vmsManagers.ForEach(delegate(Manager target)
            {
                List<Machine> machines = GetMachines(target);
                // Managers with no machines add nothing. The result follows host order first, then
                // DAO order within each manager.
                if (machines.Count != 0)
                {
                    vmMachines.AddRange(machines);
                }
            });
            return vmMachines;
        }

        /// <summary>
        /// Same two-level walk as above. Installed managers whose Identifier equals that of any
        /// manager in exceptManagers are removed before their machines are read.
        /// </summary>
        internal static List<Machine> GetVirtualMachines(Manager manager, IEnumerable<Manager> exceptManagers)
        {
            List<Machine> esxMachines = GetMachines(manager);
            List<Manager> vmsManagers = new List<Manager>();
            esxMachines.ForEach(delegate(Machine target)
            {
                Manager vmsManager = GetInstalledManager(target);
                if (vmsManager != null)
                {
                    vmsManagers.Add(vmsManager);
                }
            });
            // A null exceptManagers excludes nothing.
            if (exceptManagers != null)
            {
                // RemoveAll runs once for each excluded manager and drops every entry with that
                // Identifier. If several hosts share an installed manager, all of its copies are
                // removed.
                foreach (Manager exceptManager in exceptManagers)
                {
                    // he identifier is removed from the target since it corresponds.
                    vmsManagers.RemoveAll(delegate(Manager target) { return target.Identifier == exceptManager.Identifier; });
                }
            }
            List<Machine> vmMachines = new List<Machine>();
            vmsManagers.ForEach(delegate(Manager target)
            {
                List<Machine> machines = GetMachines(target);
                if (machines.Count != 0)
                {
                    vmMachines.AddRange(machines);
                }
            });
            return vmMachines;
        }

        /// <summary>
        /// Same first step as GetVirtualMachines, but any machine lacking a bit of VM_VMWARE_ESX is
        /// skipped. Only ESX hosts therefore contribute installed managers.
        /// </summary>
        internal static List<Manager> GetVmsManager(Manager manager)
        {
            List<Machine> esxMachines = GetMachines(manager);
            List<Manager> vmsManagers = new List<Manager>();
            esxMachines.ForEach(delegate(Machine machine)
            {
                if ((machine.Type & MachineType.VM_VMWARE_ESX) != MachineType.VM_VMWARE_ESX)
                {
                    return;
                }
                Manager vmsManager = GetInstalledManager(machine);
                if (vmsManager != null)
                {
                    vmsManagers.Add(vmsManager);
                }
            });
            return vmsManagers;
        }

        /// <summary>
        /// Prefers the manager installed on the machine. Otherwise it returns the single VMSERVER
        /// manager linked to the machine.
        /// </summary>
        internal static Manager GetVmsManager(Machine machine)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Manager dao = trans.GetDao<Dao.Manager>();
                    var manager = dao.Find(machine);
                    if (manager != null)
                    {
                        return manager;
                    }
                    var collection = dao.Enumerate(machine, ManagerType.VMSERVER);
                    List<Model.Manager> mgrs = new List<Model.Manager>(collection);
                    // With zero or several linked VMSERVER managers, manager is still the null
                    // returned by Find, so the method returns null rather than throwing.
                    if (mgrs.Count == 1)
                    {
                        manager = mgrs[0];
                    }
                    return manager;
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Lists the managers linked to a network device, keeping only those whose Type is
        /// VMSERVER.
        /// </summary>
        internal static List<Manager> GetVmsManager(NetworkDevice networkDevice)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Manager dao = trans.GetDao<Dao.Manager>();
                    List<Manager> manager = new List<Manager>(dao.Enumerate(networkDevice));
                    return manager.FindAll(delegate(Manager target)
                    {
                        return target.Type == ManagerType.VMSERVER;
                    });
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Lists the managers linked to a scenario, keeping only those whose Type is VMSERVER.
        /// ExchangeScenarioRelatedManager works on the same links.
        /// </summary>
        internal static List<Manager> GetVmsManagers(Scenario scenario)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Manager dao = trans.GetDao<Dao.Manager>();
                    List<Model.Manager> manager = new List<Manager>(dao.Enumerate(scenario));
                    return manager.FindAll(delegate(Model.Manager target)
                    {
                        return target.Type == ManagerType.VMSERVER;
                    });
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// When the manager records an installed machine, that machine alone is returned. Otherwise
        /// the manager's machines are filtered down to ESX hosts.
        /// </summary>
        internal static List<Machine> GetVmsMachines(Manager manager)
        {
            if (manager.InstalledMachineId != Guid.Empty)
            {
                // ReadMachine throws CmdbOperationException when the id names no row. The
                // Guid.Empty guard above is what sends managers without an installed machine to
                // the enumeration path.
                Machine machine = ReadMachine(manager.InstalledMachineId);
                if (null != machine)
                {
                    return new List<Machine>(new Machine[] { machine });
                }
            }
            List<Machine> machines = GetMachines(manager);
            machines.RemoveAll(delegate(Machine machine)
            {
                // VCenter配下にあるESXのみ
                if ((machine.Type & MachineType.VM_VMWARE_ESX) != MachineType.VM_VMWARE_ESX)
                {
                    return true;
                }
                return false;
            });
            return machines;
        }

        /// <summary>
        /// Lists the machines of a datacenter group, keeping only those with every VM_VMWARE_ESX
        /// bit set.
        /// </summary>
        internal static List<Machine> GetVmsMachines(PhysicalGroup datacenter)
        {
            List<Machine> machines = GetMachines(datacenter);
            machines.RemoveAll(delegate(Machine machine)
            {
                // データセンター配下にあるESXのみ
                if ((machine.Type & MachineType.VM_VMWARE_ESX) != MachineType.VM_VMWARE_ESX)
                {
                    return true;
                }
                return false;
            });
            return machines;
        }
        
        /// <summary>
        /// Lists all partitions of a machine, copied into a list inside the transaction. The two
        /// overloads below build on this query.
        /// </summary>
        internal static List<DiskPartition> GetPartitions(Machine machine)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.DiskPartition dao = trans.GetDao<Dao.DiskPartition>();
                    return new List<DiskPartition>(dao.Enumerate(machine));
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Keeps the machine's partitions whose Name exactly equals one of names, compared
        /// case-sensitively. The result follows partition order, not the order of names.
        /// </summary>
        internal static List<DiskPartition> GetPartitions(Machine machine, params String[] names)
        {
            // No names returns an empty list without reading the database.
            if (names == null || names.Length == 0)
            {
                return new List<DiskPartition>();
            }

            List<DiskPartition> parts = GetPartitions(machine);
            return parts.FindAll(
delegate(DiskPartition part)
{
    return Array.Exists<String>(names, delegate(String name)
    {
        return part.Name == name;
    });
});
        }

        /// <summary>
        /// Among the partitions the DAO relates to the given partition, returns the first whose
        /// Type carries every COS bit, or null. FirstOrDefault forces the query to run before the
        /// transaction is disposed.
        /// </summary>
        internal static DiskPartition GetPartitions(DiskPartition partiton)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.DiskPartition dao = trans.GetDao<Dao.DiskPartition>();
                    return dao.Enumerate(partiton).Where(p => (p.Type & DiskType.COS) == DiskType.COS).FirstOrDefault();
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Lists the machines attached to a partition. GetSharedPartitions decides whether a
        /// partition is shared by the count of this list.
        /// </summary>
        internal static List<Machine> GetMachines(DiskPartition partition)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Machine dao = trans.GetDao<Dao.Machine>();
                    return new List<Machine>(dao.Enumerate(partition));
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Extension form that reads the machine's partitions and then applies the shared test to
        /// them.
        /// </summary>
        internal static List<DiskPartition> GetSharedPartitions(this Machine machine)
        {
            List<DiskPartition> partitions = DbUtil.GetPartitions(machine);
            return GetSharedPartitions(partitions);
        }

        /// <summary>
        /// A partition counts as shared when more than one machine is attached to it. The method
        /// runs one query per partition, each in its own transaction. Example: p1 used by two hosts
        /// and p2 used by one give [p1].
        /// </summary>
        internal static List<DiskPartition> GetSharedPartitions(List<DiskPartition> partitionList)
        {
            List<DiskPartition> sharedPartitions = new List<DiskPartition>();
            foreach (DiskPartition partition in partitionList)
            {
                List<Machine> machines = DbUtil.GetMachines(partition);
                if (machines.Count > 1)
                {
                    sharedPartitions.Add(partition);
                }
            }
            return sharedPartitions;
        }

        /// <summary>
        /// Maps the COS partition of each VM disk partition to the first datastore file of that VM
        /// partition. Partitions lacking either side are skipped. A null input returns an empty
        /// dictionary.
        /// </summary>
        internal static Dictionary<DiskPartition, DatastoreFile> GetPartitionPair(List<DiskPartition> vmDiskPartitonList)
        {
            Dictionary<DiskPartition, DatastoreFile> result = new Dictionary<DiskPartition, DatastoreFile>();

            if (vmDiskPartitonList == null) {
                return result;
            }

            foreach (DiskPartition vmPart in vmDiskPartitonList)
            {
                DiskPartition cosPart = DbUtil.GetPartitions(vmPart);
                if (cosPart != null)
                {
                    DatastoreFile file = DbUtil.GetDatastoreFile(vmPart).FirstOrDefault();
                    if (file != null)
                    {
                        // If two VM partitions resolve to the same COS partition key, Add throws
                        // ArgumentException. Key equality follows DiskPartition's own Equals and
                        // GetHashCode.
                        result.Add(cosPart, file);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Serializes machine writes in this process on VMwareMutex.Machine. The update commits in
        /// its own transaction while the lock is held.
        /// </summary>
        internal static void UpdateMachine(Model.Machine model)
        {
            lock (VMwareMutex.Machine)
            {
                DbUtil.Update<Model.Machine, Dao.Machine>(model);
            }
        }

        /// <summary>
        /// Lists the scenarios linked to a manager, copied into a list inside the transaction.
        /// </summary>
        internal static List<Scenario> GetScenarios(Manager manager)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Scenario dao = trans.GetDao<Dao.Scenario>();
                    return new List<Model.Scenario>(dao.Enumerate(manager));
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Lists the scenarios in which the machine appears as a replica VM. IsDiffCloneReplica
        /// scans these for the diff-clone flag.
        /// </summary>
        internal static List<Scenario> GetScenariosByReplica(Machine machine)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Scenario dao = trans.GetDao<Dao.Scenario>();
                    return new List<Scenario>(dao.EnumerateByReplicaVM(machine));
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Resolves the deploy-file permission in two tiers. The first tier reads by the
        /// ScenarioSettingTabId and ScenarioPoint extended parameters together with the scenario
        /// id. If a key is missing or fails to parse, or that read finds nothing, the method falls
        /// back to the permission of the scenario's image, which may itself be null.
        /// </summary>
        internal static DeployFilePermission GetDeployFilePermission(Scenario scenario)
        {
            if (!scenario.ExtendedParameters.ContainsKey("ScenarioSettingTabId"))
            {
                Logger.Out.Trace1("Not setting {0} ({1})", "ScenarioSettingTabId", scenario.Name);
                return GetDeployFilePermissionByImage(scenario);
            }
            if (!scenario.ExtendedParameters.ContainsKey("ScenarioPoint"))
            {
                Logger.Out.Trace1("Not setting {0} ({1})", "ScenarioPoint", scenario.Name);
                return GetDeployFilePermissionByImage(scenario);
            }
            Guid targetId = Guid.Empty;
            // The tab id must parse as a GUID. Any other text sends the method to the image
            // fallback.
            if (!Guid.TryParse(scenario.ExtendedParameters["ScenarioSettingTabId"], out targetId))
            {
                Logger.Out.Trace1("Invalid Format {0} ({1})", "ScenarioSettingTabId", scenario.Name);
                return GetDeployFilePermissionByImage(scenario);
            }
            ScenarioPoint senarioPoint = default(ScenarioPoint);
            // Enum.TryParse accepts a member name or a numeric string. A numeric string parses
            // even when no member has that value.
            if (!Enum.TryParse(scenario.ExtendedParameters["ScenarioPoint"], out senarioPoint))
            {
                Logger.Out.Trace1("Invalid Format {0} ({1})", "ScenarioPoint", scenario.Name);
                return GetDeployFilePermissionByImage(scenario);
            }
            DeployFilePermission permission = GetDeployFilePermission(targetId, senarioPoint, scenario.Identifier);
            // A read that finds nothing (IsNull) falls back to the image-based permission instead
            // of returning null straight away.
            if (permission.IsNull())
            {
                permission = GetDeployFilePermissionByImage(scenario);
            }
            return permission;
        }

        /// <summary>
        /// Returns null without a query when the scenario has no image id.
        /// </summary>
        internal static DeployFilePermission GetDeployFilePermissionByImage(Scenario scenario)
        {
            if (scenario.ScenarioImageId == Guid.Empty)
            {
                Logger.Out.Trace1("Not Related {0} ({1})", "ScenarioImageId", scenario.Name);
                return null;
            }
            // FindById throws when the image row is missing, so a dangling ScenarioImageId
            // surfaces as CmdbOperationException rather than null.
            ScenarioImage image = DbUtil.FindById<ScenarioImage, Dao.ScenarioImage>(scenario.ScenarioImageId);
            return GetDeployFilePermission(image);
        }

        /// <summary>
        /// Reads the permission stored for one tab id, scenario point and scenario id. The DAO
        /// result, possibly null, is returned as it is.
        /// </summary>
        internal static DeployFilePermission GetDeployFilePermission(Guid targetId, ScenarioPoint senarioPoint, Guid scenarioId)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.DeployFilePermission dao = trans.GetDao<Dao.DeployFilePermission>();
                    return dao.Read(targetId, senarioPoint, scenarioId);
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }
        /// <summary>
        /// Reads the permission stored for a scenario image. This is the fallback tier of
        /// GetDeployFilePermission.
        /// </summary>
        internal static DeployFilePermission GetDeployFilePermission(ScenarioImage image)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.DeployFilePermission dao = trans.GetDao<Dao.DeployFilePermission>();
                    return dao.Read(image);
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// True only for a replica or FT secondary (per IsReplicaVirtualMachine) that has a replica
        /// scenario carrying every DIFF_CLONE_MACHINE bit.
        /// </summary>
        internal static bool IsDiffCloneReplica(Machine machine)
        {
            // Other machines return false before the scenario query runs.
            if (!DbUtil.IsReplicaVirtualMachine(machine))
            {
                return false;
            }
            var scenarios = DbUtil.GetScenariosByReplica(machine);
            foreach (var scenario in scenarios)
            {
                if ((scenario.Type & ScenarioType.DIFF_CLONE_MACHINE) == ScenarioType.DIFF_CLONE_MACHINE)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Signature that GetConnection calls to open a session. It receives the URL, the user, the
        /// decoded password and the VimServiceTimeout value, and callers supply the implementation.
        /// </summary>
        internal delegate Connection GetConnectionMethod(Uri url, String user, String passwd, int timeout);
        
        /// <summary>
        /// Reads a general parameter by key and returns its Value. It returns defaultVal when no
        /// row exists or when the read throws.
        /// </summary>
        internal static String GetEnvironmentValiable(String key, String defaultVal)
        {
            using (Transaction trx = Cmdb.Default.GetTransaction())
            {
                GeneralParameter details = null;
                try
                {
                    Dao.GeneralParameter config = trx.GetDao<Dao.GeneralParameter>();
                    details = config.Read(key);
                }
                catch (Exception err)
                {
                    VMwareLogger.Trace5.Log("Cmdb exception catched");
                    VMwareLogger.Trace5.Log(err.Message);
                }

                if (details != null)
                {
                    return details.Value;
                }
                return defaultVal;
            }
        }
        /// <summary>
        /// Returns the first device of the given type under the manager whose Name equals
        /// deviceName ignoring case, or null when none matches.
        /// </summary>
        internal static NetworkDevice FindNetworkDeviceByName(Manager manager, String deviceName, NetworkDeviceType deviceType)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.NetworkDevice dao = trans.GetDao<Dao.NetworkDevice>();
                    foreach (NetworkDevice device in dao.Enumerate(manager, deviceType))
                    {
                        if (String.Compare(deviceName, device.Name, true) == 0)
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
                catch (Exception e)
                {
                    throw new CmdbOperationException(e);
                }
                return null;
            }
        }

        /// <summary>
        /// Requires the LOGICAL bit and the VM bit in Type. Only the generic VM flag is tested,
        /// with no VMware-specific flag.
        /// </summary>
        internal static bool IsVMwareVirtualMachine(Machine machine)
        {            
            bool isVpar = (machine.Type & MachineType.LOGICAL) == MachineType.LOGICAL;
            bool isVM = (machine.Type & MachineType.VM) == MachineType.VM;
            if (!isVpar) { return false; }
            return isVM;
        }
        /// <summary>
        /// Same shape as above, with VM_VMWARE_ESX in place of VM. A machine passes only with every
        /// bit of both flags set.
        /// </summary>
        internal static bool IsVMwareVMServer(Machine machine)
        {
            bool isVpar = (machine.Type & MachineType.LOGICAL) == MachineType.LOGICAL;
            bool isVM = (machine.Type & MachineType.VM_VMWARE_ESX) == MachineType.VM_VMWARE_ESX;
            if (!isVpar) { return false; }
            return isVM;
        }
        /// <summary>
        /// Tests the MASTER bit of MachineSubType. Machine Type is not consulted.
        /// </summary>
        internal static bool IsMasterMachine(Model.Machine machine)
        {            
            return ((machine.MachineSubType & MachineSubType.MASTER) == MachineSubType.MASTER);
        }
        /// <summary>
        /// Either the replica sub-type bit or the FT-secondary sub-type bit makes a machine count
        /// as a replica here.
        /// </summary>
        internal static bool IsReplicaVirtualMachine(Model.Machine machine)
        {            
            if ((machine.MachineSubType & MachineSubType.REPLICA_VIRTUAL_MACHINE) == MachineSubType.REPLICA_VIRTUAL_MACHINE)
            {
                return true;
            }
            if ((machine.MachineSubType & MachineSubType.VMWARE_FT_SECONDARY_VIRTUAL_MACHINE) == MachineSubType.VMWARE_FT_SECONDARY_VIRTUAL_MACHINE)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Tests the DIFF bit of MachineSubType.
        /// </summary>
        internal static bool IsDiffVirtualMachine(Machine machine)
        {            
            return (machine.MachineSubType & MachineSubType.DIFF) == MachineSubType.DIFF;
        }
        /// <summary>A template for full clones (the general kind of VM template).</summary>
        internal static bool IsGenTaskTemplate(this ScenarioType type)
        {
            // A composite flag counts only when every one of its bits is present, as with the
            // other flag tests in this class.
            return (type & ScenarioType.FullClone) == ScenarioType.FullClone;
        }
        /// <summary>A template for differential (linked) clones.</summary>
        internal static bool IsDiffCloneTaskTemplate(this ScenarioType type)
        {
            return (type & ScenarioType.DiffClone) == ScenarioType.DiffClone;
        }
        /// <summary>The machine is the vCenter appliance VM (its sub type carries VCenterApp).</summary>
        internal static bool IsVCenterApp(this Machine machine)
        {
            return (machine.MachineSubType & MachineSubType.VCenterApp) == MachineSubType.VCenterApp;
        }
        /// <summary>The machine is the product's own appliance VM (its sub type carries TaltanorApp).</summary>
        internal static bool IsTaltanorApp(this Machine machine)
        {
            return (machine.MachineSubType & MachineSubType.TaltanorApp) == MachineSubType.TaltanorApp;
        }
        /// <summary>
        /// Reads LOGICAL_PARTITION from MachineSubType. IsVMwareVirtualMachine reads the LOGICAL
        /// bit of Type instead.
        /// </summary>
        internal static bool IsLogical(this Machine machine)
        {            
            return (machine.MachineSubType & MachineSubType.LOGICAL_PARTITION) == MachineSubType.LOGICAL_PARTITION;
        }
        /// <summary>
        /// Each network-type predicate returns false for a null profile. Otherwise it tests that
        /// every bit of one NetworkType flag is set, so a single profile can satisfy several
        /// predicates at once.
        /// </summary>
        internal static bool IsPhysicalNicType(NetworkProfile profile)
        {
            if (profile == null)
            {
                return false;
            }
            return (profile.Type & NetworkType.BRIDGE) == NetworkType.BRIDGE;
        }
        internal static bool IsVirtualSwitchType(NetworkProfile profile)
        {
            if (profile == null)
            {
                return false;
            }
            return (profile.Type & NetworkType.STANDARD_VIRTUAL_SWITCH) == NetworkType.STANDARD_VIRTUAL_SWITCH;
        }
        internal static bool IsDistributedVirtualSwitchType(NetworkProfile profile)
        {
            if (profile == null)
            {
                return false;
            }
            return (profile.Type & NetworkType.DISTRIBUTED_VIRTUAL_SWITCH) == NetworkType.DISTRIBUTED_VIRTUAL_SWITCH;
        }
        internal static bool IsVirtualPortGroupType(NetworkProfile profile)
        {
            if (profile == null)
            {
                return false;
            }
            return (profile.Type & NetworkType.VIRTUAL_PORT_GROUP) == NetworkType.VIRTUAL_PORT_GROUP;
        }
        internal static bool IsVlanType(NetworkProfile profile)
        {
            if (profile == null)
            {
                return false;
            }
            return (profile.Type & NetworkType.VLAN) == NetworkType.VLAN;
        }
        internal static bool IsServiceConsoleType(NetworkProfile profile)
        {
            if (profile == null)
            {
                return false;
            }
            return (profile.Type & NetworkType.SC_MANAGEMENT) == NetworkType.SC_MANAGEMENT;
        }
        internal static bool IsVMkernelType(NetworkProfile profile)
        {
            if (profile == null)
            {
                return false;
            }
            return (profile.Type & NetworkType.VM_KERNEL) == NetworkType.VM_KERNEL;
        }
        internal static bool IsUplinkType(NetworkProfile profile)
        {
            if (profile == null)
            {
                return false;
            }
            return (profile.Type & NetworkType.UPLINK) == NetworkType.UPLINK;
        }
        /// <summary>
        /// A switch profile needs configuring only when all of these hold: it is a standard or
        /// distributed switch, it asks for CREATE or TRY_CREATE, it is not a private-VLAN profile,
        /// and TargetGuid is empty. Example: a distributed switch with Request CREATE and a
        /// TargetGuid set returns false.
        /// </summary>
        internal static bool IsConfigureVirtualSwitchProfile(NetworkProfile profile)
        {
            // A null profile fails both type tests, so it returns false before Request is read.
            if (!DbUtil.IsVirtualSwitchType(profile) && !DbUtil.IsDistributedVirtualSwitchType(profile))
            {
                return false;
            }
            if (profile.Request != ProfileRequest.CREATE && profile.Request != ProfileRequest.TRY_CREATE)
            {
                return false;
            }
            // Private-VLAN profiles are the ones IsConfigurePrivateVlanProfile requires, so the
            // two checks never both accept the same profile.
            if (DbUtil.IsPrivateVlanType(profile))
            {
                return false;
            }
            if (profile.TargetGuid != Guid.Empty)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Port-group and VLAN profiles qualify for CREATE, TRY_UPDATE or TRY_UPDATE_OR_CREATE.
        /// TRY_CREATE is not accepted here, unlike in the switch check.
        /// </summary>
        internal static bool IsConfigureVirtualportgroupProfile(NetworkProfile profile)
        {
            if (!DbUtil.IsVirtualPortGroupType(profile) && !DbUtil.IsVlanType(profile))
            {
                return false;
            }
            if (profile.Request != ProfileRequest.CREATE && profile.Request != ProfileRequest.TRY_UPDATE && profile.Request != ProfileRequest.TRY_UPDATE_OR_CREATE)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Accepts only distributed switches that carry the private-VLAN type and ask for CREATE,
        /// TRY_UPDATE or TRY_UPDATE_OR_CREATE.
        /// </summary>
        internal static bool IsConfigurePrivateVlanProfile(NetworkProfile profile)
        {
            if (!DbUtil.IsDistributedVirtualSwitchType(profile))
            {
                return false;
            }
            if (profile.Request != ProfileRequest.CREATE && profile.Request != ProfileRequest.TRY_UPDATE && profile.Request != ProfileRequest.TRY_UPDATE_OR_CREATE)
            {
                return false;
            }
            // The null case has already returned false above, so IsPrivateVlanType can read
            // ProfileVlanType without a null check.
            if (!DbUtil.IsPrivateVlanType(profile))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Exact equality with no null guard: a null profile throws NullReferenceException.
        /// </summary>
        internal static bool IsNfsFileSystemType(StorageProfile profile)
        {
            return profile.FileSystemType == FileSystemType.NFS;
        }

        /// <summary>
        /// None of the VLAN and traffic-shaping predicates below guards against null. NONE is
        /// tested by equality and the other values by all-bits masks.
        /// </summary>
        internal static bool IsNoneVlanType(NetworkProfile profile)
        {
            return profile.ProfileVlanType == ProfileVlanType.NONE;
        }
        internal static bool IsPortVlanType(NetworkProfile profile)
        {
            return (profile.ProfileVlanType & ProfileVlanType.PORT) == ProfileVlanType.PORT;
        }
        internal static bool IsTrunkVlanType(NetworkProfile profile)
        {
            return (profile.ProfileVlanType & ProfileVlanType.TRUNK) == ProfileVlanType.TRUNK;
        }
        internal static bool IsPrivateVlanType(NetworkProfile profile)
        {
            return (profile.ProfileVlanType & ProfileVlanType.PRIVATE) == ProfileVlanType.PRIVATE;
        }
        /// <summary>
        /// Masks ProfileVlanType with PRIVATE_ALL and compares the result with NONE. A profile
        /// carrying any PRIVATE_ALL bit outside NONE therefore returns false.
        /// </summary>
        internal static bool IsPrivateNoneVlanType(NetworkProfile profile)
        {
            return (profile.ProfileVlanType & ProfileVlanType.PRIVATE_ALL) == ProfileVlanType.NONE;
        }
        internal static bool IsPrivatePromiscuousVlanType(NetworkProfile profile)
        {
            return (profile.ProfileVlanType & ProfileVlanType.PRIVATE_PROMISCUOUS) == ProfileVlanType.PRIVATE_PROMISCUOUS;
        }
        internal static bool IsPrivateCommunityVlanType(NetworkProfile profile)
        {
            return (profile.ProfileVlanType & ProfileVlanType.PRIVATE_COMMUNITY) == ProfileVlanType.PRIVATE_COMMUNITY;
        }
        internal static bool IsPrivateIsolatedVlanType(NetworkProfile profile)
        {
            return (profile.ProfileVlanType & ProfileVlanType.PRIVATE_ISOLATED) == ProfileVlanType.PRIVATE_ISOLATED;
        }

        /// <summary>
        /// Equality test, so a profile shaping either direction is not NONE. In and out are tested
        /// separately below, and both can be true.
        /// </summary>
        internal static bool IsTrafficShapingNoneType(NetworkProfile profile)
        {
            return profile.TrafficShaping == TrafficShapingType.NONE;
        }
        internal static bool IsTrafficShapingInType(NetworkProfile profile)
        {
            return (profile.TrafficShaping & TrafficShapingType.IN) == TrafficShapingType.IN;
        }
        internal static bool IsTrafficShapingOutType(NetworkProfile profile)
        {
            return (profile.TrafficShaping & TrafficShapingType.OUT) == TrafficShapingType.OUT;
        }

        /// <summary>
        /// Both raw-disk tests read a storage profile's DiskType with an all-bits mask.
        /// </summary>
        internal static bool IsRawPhysicalDiskType(StorageProfile profile)
        {
            return (profile.DiskType & DiskType.RDH_PASS_THROUGH) == DiskType.RDH_PASS_THROUGH;
        }

        internal static bool IsRawVirtualDiskType(StorageProfile profile)
        {
            return (profile.DiskType & DiskType.RDH_NOT_PASS_THROUGH) == DiskType.RDH_NOT_PASS_THROUGH;
        }

        /// <summary>
        /// Reads the partition's own Type, not a storage profile, and requires every RDH bit.
        /// </summary>
        internal static bool IsRdmDiskType(DiskPartition partition)
        {
            return (partition.Type & DiskType.RDH) == DiskType.RDH;
        }
        /// <summary>
        /// The file the profile asks the disk or drive to use (its device path, as the shell and the
        /// console write it), or null.
        /// </summary>
        internal static string GetRequestedFilePath(this StorageProfile profile)
        {
            return profile.DevicePath;
        }
        /// <summary>
        /// Compares Type by equality, as do the extended-disk and optical-drive tests below, so
        /// each profile matches at most one of the three.
        /// </summary>
        internal static bool IsSystemDisk(this StorageProfile profile) {
            return profile.Type == StorageType.SYSTEM_DISK;
        }
        internal static bool IsExtendedDisk(this StorageProfile profile) { 
            return profile.Type == StorageType.EXTEND_DISK;
        }
        internal static bool IsOpticalDrive(this StorageProfile profile)
        {
            return profile.Type == StorageType.OPTICAL_DRIVE;
        }
        /// <summary>
        /// A system or extended disk counts as specified when its requested path contains a
        /// non-whitespace character. Optical drives never count, and a null profile returns false.
        /// </summary>
        internal static bool IsSpecifiedDisk(this StorageProfile profile)
        {
            if (profile == null)
            {
                return false;
            }
            return (DbUtil.IsSystemDisk(profile) || DbUtil.IsExtendedDisk(profile)) && !String.IsNullOrWhiteSpace(profile.GetRequestedFilePath());
        }

        /// <summary>
        /// Tests that every DEPLOY_FILE bit is set in the scenario's Type.
        /// </summary>
        internal static bool IsDeployFile(Scenario scenario)
        {
            return (scenario.Type & ScenarioType.DEPLOY_FILE) == ScenarioType.DEPLOY_FILE;
        }

        /// <summary>
        /// A missing profile or OS setting maps to Other rather than null.
        /// </summary>
        internal static OperatingSystemType GetOperatingSystemType(CustomProfile customProfile)
        {
            if (customProfile == null || customProfile.OsCustomSetting == null)
            {
                return OperatingSystemType.Other;
            }
            return customProfile.OsCustomSetting.OperatingSystemType;
        }

        /// <summary>
        /// Flattens the IP address definitions of every network definition in definition order. A
        /// null profile gives an empty array. A null NetworkCustomDefinitions throws
        /// NullReferenceException from the foreach.
        /// </summary>
        internal static IpAddressDefinition[] GetIpAddressDefinition(CustomProfile customProfile)
        {
            List<IpAddressDefinition> result = new List<IpAddressDefinition>();

            if (customProfile == null)
            {
                return result.ToArray();
            }

            foreach (NetworkCustomDefinition netDef in customProfile.NetworkCustomDefinitions)
            {
                result.AddRange(GetIpAddressDefinition(netDef));
            }

            return result.ToArray();
        }

        /// <summary>
        /// Returns a fresh array: the elements are the same definition objects, but the array is
        /// not the definition's own collection. A null netDef gives an empty array, while a null
        /// IpAddressDefinitions makes AddRange throw ArgumentNullException.
        /// </summary>
        internal static IpAddressDefinition[] GetIpAddressDefinition(NetworkCustomDefinition netDef)
        {
            List<IpAddressDefinition> result = new List<IpAddressDefinition>();

            if (netDef == null)
            {
                return result.ToArray();
            }

            result.AddRange(netDef.IpAddressDefinitions);

            return result.ToArray();
        }

        // IPアドレスだったらDomain名を無視して比較しない。ホスト名だったら、最初のドット区切りの文字列で比較する。
        internal static bool CompareIgnoreDomainName(String a, String b, bool ignoreCase)
        {
            // Example: "esx01.lab" against "ESX01" with ignoreCase returns true, and "esx01"
            // against "esx02.lab" returns false. FindManagerByHostSystem calls this only as a
            // fallback after exact host-name comparison.
            IPAddress address = null;
            if (IPAddress.TryParse(a, out address)) {
                return false;                
            }
            if (IPAddress.TryParse(b, out address)) {
                return false;                
            }
            String[] array1 = a.Split('.');
            String[] array2 = b.Split('.');
            if(array1.Length > 0 && array2.Length > 0 && String.Compare(array1[0], array2[0], ignoreCase) == 0) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Non-forced form: a stored PROVIDE_LICENSE_NG status is kept.
        /// </summary>
        internal static Manager UpdateManagerConnection(Manager manager, ConnectionStatus status)
        {
            return DbUtil.UpdateManagerConnection(manager, status, false);
        }
        /// <summary>
        /// Persists a manager's connection status only when it differs from the in-memory value,
        /// and returns the manager passed in. Managers without an identifier are returned
        /// untouched.
        /// </summary>
        internal static Manager UpdateManagerConnection(Manager manager, ConnectionStatus status, bool force)
        {
            if (manager.Identifier == Guid.Empty)
            {
                return manager;
            }
            // The comparison uses the caller's copy. A stale copy that already equals status skips
            // the write even if the stored row differs.
            if (manager.ConnectionStatus != status)
            {
                lock (VMwareMutex.ManagerStatus)
                {
                    // The row is re-read under the lock, so concurrent callers apply their change
                    // to the latest stored row rather than writing back an older copy.
                    Manager mModel = DbUtil.ReadManager(manager.Identifier);
                    if (mModel == null)
                    {
                        return manager;
                    }
                    // ライセンス未認証しているものは、常に未認証
                    if (!force && mModel.ConnectionStatus == ConnectionStatus.PROVIDE_LICENSE_NG) {
                        manager.ConnectionStatus = mModel.ConnectionStatus;//値は直接返さない
                        return manager;
                    }
                    manager.ConnectionStatus = status;
                    // Both the caller's object and the re-read row receive the new status, but
                    // only the row is written.
                    mModel.ConnectionStatus = status;
                    VMwareLogger.Trace1.Log("Update Connection status : " + mModel.ConnectionStatus);
                    CmdbUtility.UpdateManager(mModel, false);
                }
                // Runs outside the lock. UpdateMachineStatus acts only on VMSERVER managers with
                // an installed machine, and writes only when power or OS status changes.
                if (status == ConnectionStatus.MANAGED)
                {
                    DbUtil.UpdateMachineStatus(manager, PowerStatus.POWER_ON, OperatingSystemStatus.AVAILABLE);
                }
            }
            return manager;
        }

        /// <summary>
        /// Finds the machine's manager through GetVmsManager and updates it if one is found. It
        /// returns that manager, possibly null, carrying the new status unless a stored license
        /// failure kept the old one.
        /// </summary>
        internal static Manager UpdateManagerConnection(Machine machine, ConnectionStatus status)
        {
            Manager manager = DbUtil.GetVmsManager(machine);
            if (manager != null)
            {
                DbUtil.UpdateManagerConnection(manager, status);
            }
            return manager;
        }

        /// <summary>
        /// Maps a manager to its installed machine and updates that machine. It returns null
        /// without writing for a null manager, a non-VMSERVER manager, or a manager missing its
        /// identifier or installed machine id.
        /// </summary>
        internal static Machine UpdateMachineStatus(Manager manager, PowerStatus power, OperatingSystemStatus os)
        {
            if (manager == null)
            {
                return null;
            }
            if (manager.Type != ManagerType.VMSERVER)
            {
                return null;
            }
            if (manager.Identifier == Guid.Empty)
            {
                return null;
            }
            if (manager.InstalledMachineId == Guid.Empty)
            {
                return null;
            }
            // ReadMachine throws CmdbOperationException when the installed machine row is missing,
            // so that case raises an exception rather than returning null.
            Machine machine = DbUtil.ReadMachine(manager.InstalledMachineId);
            if (machine == null)
            {
                return null;
            }

            return DbUtil.UpdateMachineStatus(machine, power, os);
        }

        /// <summary>
        /// Writes only on change. If both statuses already match, the machine is returned as it is
        /// and no database call is made.
        /// </summary>
        internal static Machine UpdateMachineStatus(Machine machine, PowerStatus power, OperatingSystemStatus os)
        {
            if (machine.PowerStatus == power && machine.OperatingSystemStatus == os)
            {
                return machine;
            }
            // The caller's model is changed in place before CmdbUtility.UpdateMachine, so the
            // caller sees the new statuses even if the update throws.
            machine.PowerStatus = power;
            machine.OperatingSystemStatus = os;
            VMwareLogger.Trace1.Log("Update Power status : " + machine.PowerStatus);
            VMwareLogger.Trace1.Log("Update OS status : " + machine.OperatingSystemStatus);
            CmdbUtility.UpdateMachine(machine);
            return machine;
        }

        internal static Machine UpdateEventPolicyStatusOn(Machine machine)
        {
            // Passes MANAGED as the required current status and UNMANAGED as the new one.
            return UpdateEventPolicyStatus(machine, EventPolicyStatus.MANAGED, EventPolicyStatus.UNMANAGED);
        }
        /// <summary>
        /// Conditional transition on the stored row. Only an ACTIVE machine whose stored
        /// EventPolicyStatus equals before, and not after, is changed. In every case the freshly
        /// read model is returned, so callers see the stored state. Example: stored MANAGED with
        /// before MANAGED and after UNMANAGED is updated and committed; stored UNMANAGED is
        /// returned unchanged.
        /// </summary>
        internal static Machine UpdateEventPolicyStatus(Machine machine, EventPolicyStatus before, EventPolicyStatus after)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Machine dao = trans.GetDao<Dao.Machine>();
                    Machine model = dao.Read(machine.Identifier);
                    if (model.RunningStatus != RunningStatus.ACTIVE || model.EventPolicyStatus != before || model.EventPolicyStatus == after)
                    {
                        return model;
                    }
                    
                    model.EventPolicyStatus = after;
                    dao.Update(model);
                    trans.Commit();
                    return model;
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Makes the stored FT secondaries of primary equal the given set, matching by Identifier.
        /// Example: stored {A, B} and given {B, C} connect C and disconnect A, while B is left
        /// alone.
        /// </summary>
        internal static void UpdateVMwareFTRelation(Machine primary, Machine[] secondaries)
        {
            using (Transaction trx = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Machine dao = trx.GetDao<Dao.Machine>();
                    Machine[] cmdbSecondaryMachines = dao.EnumerateSlave(primary).ToArray();
                    // Both differences are computed from one read inside the transaction. A null
                    // secondaries makes Where throw ArgumentNullException, which passes through
                    // the ArgumentException handler unwrapped.
                    Machine[] addingSecondaryMachines = secondaries.Where(m => !Array.Exists(cmdbSecondaryMachines, c => c.Identifier == m.Identifier)).ToArray();
                    Machine[] removingSecondaryMachines = cmdbSecondaryMachines.Where(m => !Array.Exists(secondaries, c => c.Identifier == m.Identifier)).ToArray();
                    // Connect and Disconnect may receive empty arrays. Both run before the single
                    // commit.
                    dao.Connect(primary, addingSecondaryMachines);
                    dao.Disconnect(primary, removingSecondaryMachines);
                    trx.Commit();
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Returns the storage profiles whose requested file path equals name and whose parent
        /// passes ComputerSystemProfile.IsRelatedTarget. String.Compare here is culture-sensitive
        /// and case-sensitive. Both DAOs share the transaction, and ToArray runs the lazy filters
        /// before the transaction is disposed.
        /// </summary>
        internal static StorageProfile[] GetStorageProfileByRequestedNameInRelatedTarget(String name)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.ComputerSystemProfile cDao = trans.GetDao<Dao.ComputerSystemProfile>();
                    Dao.StorageProfile dao = trans.GetDao<Dao.StorageProfile>();
                    // The name filter comes first, so IsRelatedTarget is called only for profiles
                    // whose path already matches.
                    return dao.Enumerate().Where(p => String.Compare(p.GetRequestedFilePath(), name) == 0).Where(p => cDao.IsRelatedTarget(p.ParentId)).ToArray();
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// 指定した物理マシンに関する情報を取得します。
        /// </summary>
        internal static MachineProfile GetMachineProfile(Machine machine)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.MachineProfile dao = trans.GetDao<Dao.MachineProfile>();
                    // The DAO result is returned as it is, including null.
                    return dao.GetMachineProfile(machine);
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// 管理ソフトウェアのURLを返す
        /// </summary>
        internal static Uri BuildUrl(Manager manager)
        {
            // Form that prefers the IP address (EnableIPSetting 1).
            return BuildUrl(manager, 1);
        }
        internal static Uri BuildUrl(Manager manager, int EnableIPSetting)
        {
            // A null manager returns null, and GetConnection turns that into ConnectionException.
            if (manager == null)
            {
                return null;
            }
            VMwareLogger.Trace5.Log("manager.IpAdress=" + manager.IpAddress);
            VMwareLogger.Trace5.Log("manager.HostName=" + manager.HostName);
            VMwareLogger.Trace5.Log("manager.PortNo=" + manager.PortNo);
            VMwareLogger.Trace5.Log("manager.Url=" + manager.Url);            
            String url_wrk = null;
            if (EnableIPSetting != 0)
            {
                if (manager.IpAddress != null && !manager.IpAddress.Equals(IPAddress.Any)) { url_wrk = manager.IpAddress.ToString(); }
                else if (manager.HostName != null && manager.HostName != String.Empty) { url_wrk = manager.HostName; }
            }
            else
            {
                if (manager.HostName != null && manager.HostName != String.Empty) { url_wrk = manager.HostName; }
                else if (manager.IpAddress != null && !manager.IpAddress.Equals(IPAddress.Any)) { url_wrk = manager.IpAddress.ToString(); }
            }
            Uri url = null;
            if (url_wrk != null)
            {
                int port = manager.PortNo > 0 ? manager.PortNo : 443;
                url = new Uri("https://" + url_wrk + ":" + port + "/sdk");
            }
            else
            {
                // With neither an address nor a name set, the stored Url is returned as it is,
                // which may be null.
                url = manager.Url;
            }
            return url;
        }

        /// <summary>
        /// 指定された管理ソフトウェアにアクセスするための情報を取得し、接続インスタンスを返す
        /// </summary>
        /// <param name="manager">管理ソフトウェア</param>
        /// <returns>接続インスタンス</returns>
        internal static Connection GetConnection(Manager manager, GetConnectionMethod method)
        {
            // Default form that records the resulting connection status on the manager after the
            // attempt.
            return DbUtil.GetConnection(manager, method, true);
        }
        /// <summary>
        /// Opens a session through method using the manager's URL, user and decoded password. A
        /// missing URL throws ConnectionException; a missing user and an undecodable or null
        /// password throw VMwareInvalidLoginException. All of these are thrown before method is
        /// called and leave the connection status unchanged.
        /// </summary>
        internal static Connection GetConnection(Manager manager, GetConnectionMethod method, bool UpdateModel)
        {
            Uri url = DbUtil.BuildUrl(manager);
            if (url == null)
            {
                throw new ConnectionException(Resource.BuildUrlFailed);
            }
            String user = manager.UserId;
            if (user == null)
            {
                throw new VMwareInvalidLoginException(String.Format(Resource.UserIdNotSpecified, url));
            }
            String passwd = null;
            try
            {
                // Any decoding failure is replaced by a login exception that carries only the URL.
                // The original exception is not attached.
                passwd = Encoding.Decode(manager.Password);
            }
            catch (Exception)
            {
                throw new VMwareInvalidLoginException(String.Format(Resource.PasswordDecriptionFailed, url));
            }
            if(passwd == null)
            {
                throw new VMwareInvalidLoginException(String.Format(Resource.PassowrdNotSpecified, url));
            }

            try
            {
                // The VimServiceTimeout setting, read with 0 passed as the second argument, is
                // handed to method unchanged.
                int timeout = RegistryUtility.TryGetDword("VimServiceTimeout", 0);
                Connection connect = method(url, user, passwd, timeout);
                if (UpdateModel)
                {
                    // Success records MANAGED. A manager whose in-memory status is
                    // PROVIDE_LICENSE_NG is skipped here and in both failure handlers.
                    if (manager.ConnectionStatus != ConnectionStatus.PROVIDE_LICENSE_NG) {
                        DbUtil.UpdateManagerConnection(manager, ConnectionStatus.MANAGED);
                    }
                }
                return connect;
            }
            catch (VMwareInvalidLoginException)
            {
                // Login failures mark the manager NOT_MANAGEABLE and are then rethrown unchanged,
                // so callers can tell bad credentials apart from other connection errors.
                if (UpdateModel)
                {
                    if (manager.ConnectionStatus != ConnectionStatus.PROVIDE_LICENSE_NG) { 
                        DbUtil.UpdateManagerConnection(manager, ConnectionStatus.NOT_MANAGEABLE);
                    }
                }

                throw;
            }
            catch (Exception e)
            {
                // Any other failure also marks the manager NOT_MANAGEABLE. It is then wrapped in
                // ConnectionException with the original as inner exception.
                if (UpdateModel)
                {
                    if (manager.ConnectionStatus != ConnectionStatus.PROVIDE_LICENSE_NG) {
                        DbUtil.UpdateManagerConnection(manager, ConnectionStatus.NOT_MANAGEABLE);
                    }
                }

                String msg = null;
                // The message is chosen by manager type: vCenter, ESX server, or any other type.
                if (manager.Type == ManagerType.VIRTUAL_CENTER)
                {
                    msg = String.Format(Resource.ViConnectionFailed, url.ToString());
                }
                else if (manager.Type == ManagerType.VMSERVER)
                {
                    msg = String.Format(Resource.EsxConnectionFailed, url.ToString());
                }
                else
                {
                    msg = String.Format(Resource.EtcConnectionFailed, url.ToString());
                }
                throw new ConnectionException(msg, e);
            }
        }

        /// <summary>
        /// UUIDを条件にmachineを生成する
        /// </summary>
        internal static Machine GetMachineByUuid(Guid uuid)
        {
            // Builds a UUID list from the GUID's bytes, in Guid.ToByteArray order, and reads the
            // machine by that list. The extended variant below differs only in which DAO read it
            // calls.
            return GetMachineByUuid(uuid, delegate(Dao.Machine machineDao) { return machineDao.ReadByUuidList(Utility.CreateUuidList(uuid.ToByteArray())); });
        }

        /// <summary>
        /// ExtendedUUIDを条件にmachineを生成する
        /// </summary>
        internal static Machine GetMachineByExtendedUuid(Guid uuid)
        {
            return GetMachineByUuid(uuid, delegate(Dao.Machine machineDao) { return machineDao.ReadByExtendedUuidList(Utility.CreateUuidList(uuid.ToByteArray())); });
        }
        
        /// <summary>
        /// Shared lookup for both UUID kinds. Every failure becomes null, so callers treat all of
        /// them as not found.
        /// </summary>
        private static Machine GetMachineByUuid(Guid uuid, Func<Dao.Machine, Machine> method)
        {
            // Guid.Empty and the all-ones GUID return null without a query.
            if (uuid == Guid.Empty || uuid == DbUtil.INVALID_UUID)
            {
                return null;
            }
            VMwareLogger.Trace5.Log("in");
            Machine machine = null;
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                // GetDao is called outside the try, so an exception from it propagates unwrapped.
                Dao.Machine machineDao = trans.GetDao<Dao.Machine>();
                try
                {
                    machine = method(machineDao);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    // Database errors other than thread aborts and argument errors are logged and
                    // turned into null, unlike the wrapping used elsewhere in this class.
                    VMwareLogger.Trace1.Log(e.Message);
                    VMwareLogger.Trace5.Log("out");
                    return null;
                }
            }
            if (machine == null)
            {
                VMwareLogger.Trace1.Log("Machine can not found in DB : " + uuid);
                VMwareLogger.Trace5.Log("out");
                return null;
            }
            // A machine with an empty Identifier is rejected as if it had not been found.
            if (machine.Identifier == Guid.Empty)
            {
                VMwareLogger.Trace1.Log("Machine has empty guid : " + uuid);
                VMwareLogger.Trace5.Log("out");
                return null;
            }
            VMwareLogger.Trace5.Log("out");
            return machine;
        }

        /// <summary>
        /// Collects the network settings of the server group a definition runs in. An empty
        /// RunningGroupId or a missing group yields an empty list.
        /// </summary>
        internal static List<NetworkSetting> GetNetworkSetting(Model.ServerDefinition serverDef)
        {
            List<NetworkSetting> allSettings = new List<NetworkSetting>();
            if (serverDef.RunningGroupId == Guid.Empty)
            {
                VMwareLogger.Trace1.Log("ServerDefinition has empty RunningGroupId : " + serverDef.RunningGroupId);
                VMwareLogger.Trace5.Log("out");
                return allSettings;
            }

            // There is no try/catch here, so DAO exceptions reach the caller unwrapped.
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                ServerGroup srvGroup = trans.GetDao<Dao.ServerGroup>().Read(serverDef.RunningGroupId);
                if (srvGroup == null)
                {
                    return allSettings;
                }
                // Settings are copied into the list inside the transaction, before it is disposed.
                foreach (NetworkSetting setting in trans.GetDao<Dao.NetworkSetting>().Enumerate(srvGroup))
                {
                    allSettings.Add(setting);
                }
            }
            return allSettings;
        }

        /// <summary>
        /// Tags are looked up by the model's ElementId, not by its Identifier.
        /// </summary>
        internal static Tag[] GetTags(ModelBase model)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Tag dao = trans.GetDao<Dao.Tag>();
                    return dao.Enumerate(model.ElementId).ToArray();
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Each call reads the network settings from the database again. The VMkernel check below
        /// does the same.
        /// </summary>
        internal static bool IsSetVirtualNetwork(Model.ServerDefinition serverDef)
        {
            return DbUtil.IsVlanDefinitionVirtualMachine(GetNetworkSetting(serverDef).ToArray());
        }

        internal static bool IsSetVMkernelNetwork(Model.ServerDefinition serverDef)
        {
            return DbUtil.IsVlanDefinitionVMKernel(GetNetworkSetting(serverDef).ToArray());
        }

        internal static bool IsVlanDefinitionVirtualMachine(NetworkSetting[] settings)
        {
            return IsVlanDefinitionByNetworkType(settings, NetworkType.VIRTUAL_MACHINE);
        }

        internal static bool IsVlanDefinitionVMKernel(NetworkSetting[] settings)
        {
            return IsVlanDefinitionByNetworkType(settings, NetworkType.VM_KERNEL);
        }

        /// <summary>
        /// True as soon as any VLAN definition has every bit of networkType in its PortGroupType
        /// and sits on a standard or distributed virtual switch. A matching port group on any other
        /// switch type does not count. An empty settings array returns false.
        /// </summary>
        internal static bool IsVlanDefinitionByNetworkType(NetworkSetting[] settings, NetworkType networkType)
        {
            foreach (NetworkSetting setting in settings)
            {
                foreach (VlanDefinition unit in setting.VlanDefinitions)
                {
                    if ((unit.PortGroupType & networkType) == networkType)
                    {
                        if (unit.SwitchType == NetworkDeviceType.VIRTUAL_SWITCH || unit.SwitchType == NetworkDeviceType.DISTRIBUTED_VIRTUAL_SWITCH)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// MANAGED maps to OK and NOT_CONNECTED to NG. Every other status, including
        /// NOT_MANAGEABLE, maps to UNKNOWN.
        /// </summary>
        internal static HardwarePartsState Convert(ConnectionStatus status)
        {
            if (status == ConnectionStatus.MANAGED)
            {
                return HardwarePartsState.OK;
            }
            else if (status == ConnectionStatus.NOT_CONNECTED)
            {
                return HardwarePartsState.NG;
            }
            return HardwarePartsState.UNKNOWN;
        }

        /// <summary>
        /// AVAILABLE maps to OK and UNAVAILABLE to NG. Anything else maps to WARNING, unlike the
        /// connection mapping, which falls back to UNKNOWN.
        /// </summary>
        internal static HardwarePartsState Convert(DiskAccessStatus status)
        {
            if (status == DiskAccessStatus.AVAILABLE)
            {
                return HardwarePartsState.OK;
            }
            else if (status == DiskAccessStatus.UNAVAILABLE)
            {
                return HardwarePartsState.NG;
            }
            return HardwarePartsState.WARNING;
        }

        /// <summary>
        /// Maps three host alarm identifiers, compared exactly and case-sensitively, to status
        /// names. Any other identifier, including null, maps to NON.
        /// </summary>
        internal static HardwarePartsStatusName Convert(String alarmIdentitiy)
        {
            if (alarmIdentitiy == "HostConnectionStateAlarm")
            {
                return HardwarePartsStatusName.SERVER_CONNECTION;
            }
            else if (alarmIdentitiy == "HostCpuUsageAlarm")
            {
                return HardwarePartsStatusName.SERVER_CPU_USAGE;
            }
            else if (alarmIdentitiy == "HostMemoryUsageAlarm")
            {
                return HardwarePartsStatusName.SERVER_MEMORY_USAGE;
            }

            return HardwarePartsStatusName.NON;
        }
        
        /// <summary>
        /// Reads the storage volume by the datastore's Identifier. There is no try/catch, so DAO
        /// exceptions propagate unwrapped.
        /// </summary>
        internal static DiskVolume GetDiskVolume(DiskPartition datastore)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                Dao.DiskVolume dao = trans.GetDao<Dao.DiskVolume>();
                return dao.ReadOfStorageVolumeByDatastoreId(datastore.Identifier);
            }
        }

        /// <summary>
        /// A null machine (IsNull) returns null without opening a transaction.
        /// </summary>
        internal static ServerDefinition GetServerDefinition(Model.Machine machine)
        {
            if (machine.IsNull())
            {
                return null;
            }

            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.ServerDefinition dao = trans.GetDao<Dao.ServerDefinition>();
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
                catch (Exception e)
                {
                    throw new CmdbOperationException(e);
                }
            }
        }
            
        /// <summary>
        /// Reads the running server group of a definition through GetRunning. A null definition
        /// returns null without a query.
        /// </summary>
        internal static Model.ServerGroup GetServerModel(Model.ServerDefinition def)
        {
            if (def.IsNull())
            {
                return null;
            }

            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.ServerGroup dao = trans.GetDao<Dao.ServerGroup>();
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
                catch (Exception e)
                {
                    throw new CmdbOperationException(e);
                }
            }
        }

        /// <summary>
        /// Reads the parent of a server group. GetRunningInfo uses it as the group level above the
        /// running model.
        /// </summary>
        internal static Model.ServerGroup GetServerGroup(Model.ServerGroup model)
        {
            if (model.IsNull())
            {
                return null;
            }

            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.ServerGroup dao = trans.GetDao<Dao.ServerGroup>();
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
                catch (Exception e)
                {
                    throw new CmdbOperationException(e);
                }
            }
        }

        /// <summary>
        /// Chains definition, then running group, then custom profile, and returns null as soon as
        /// a link is missing.
        /// </summary>
        internal static Model.CustomProfile GetCustomProfile(Model.Machine machine)
        {
            ServerDefinition def = GetServerDefinition(machine);
            if (def.IsNull())
            {
                return null;
            }
            Model.ServerGroup model = GetServerModel(def);
            if (model.IsNull())
            {
                return null;
            }
            return GetCustomProfile(def, model);
        }

        /// <summary>
        /// Reads the custom profile for a definition and its running group, with the first argument
        /// of the DAO call left null.
        /// </summary>
        internal static Model.CustomProfile GetCustomProfile(Model.ServerDefinition def, Model.ServerGroup model)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.CustomProfile dao = trans.GetDao<Dao.CustomProfile>();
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
                catch (Exception e)
                {
                    throw new CmdbOperationException(e);
                }
            }
        }

        /// <summary>
        /// Fills in missing parts of a machine's running context through ref parameters, reading
        /// only those still null. Callers can pass in values they already hold and reuse the rest
        /// across calls. The order is definition, running model, its parent group, custom profile,
        /// and then custom properties built from all four.
        /// </summary>
        internal static bool GetRunningInfo(Machine machine, ref ServerDefinition host, ref Model.ServerGroup model, ref Model.ServerGroup group, ref CustomProfile customProfile, ref CustomPropertyUtils customProperties)
        {
            // A null machine returns false and leaves every ref argument as it was.
            if (machine.IsNull())
            {
                return false;
            }
            if (host.IsNull())
            {
                host = GetServerDefinition(machine);
                if (host.IsNull())
                {
                    if (customProperties.IsNull())
                    {
                        // Without a definition, custom properties are scoped by machine only, with
                        // null passed for definition, model and group. The method still returns
                        // false.
                        customProperties = new CustomPropertyUtils(DataAccess.CustomProperty.EnumerateModel(null, null, null, machine, CustomPropertyType.Custom));
                    }
                    return false;
                }
            }
            if (model.IsNull())
            {
                // Later steps use the values just resolved. A null model therefore reaches
                // GetServerGroup, which returns null for it.
                model = GetServerModel(host);
            }
            if (group.IsNull())
            {
                group = GetServerGroup(model);
            }
            if (customProfile.IsNull())
            {
                customProfile = GetCustomProfile(host, model);
            }
            if (customProperties.IsNull())
            {
                customProperties = new CustomPropertyUtils(DataAccess.CustomProperty.EnumerateModel(host, model, group, machine, CustomPropertyType.Custom));
            }
            return true;
        }

        /// <summary>
        /// Reads the machine's accounts by its Identifier into an array inside the transaction.
        /// </summary>
        internal static MachineAccount[] GetMachineAccount(Machine machine)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.MachineAccount dao = trans.GetDao<Dao.MachineAccount>();
                    return dao.Enumerate(machine.Identifier).ToArray();
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Replaces the target's MachineStatic custom properties: every existing one is deleted,
        /// then each item in cpList is created, under one commit. A null or empty list still
        /// deletes, leaving the target with none.
        /// </summary>
        internal static void UpdateVmCPList(Guid targetId, List<Model.CustomProperty> cpList)
        {
            int count = (cpList != null) ? cpList.Count : 0;
            Logger.Out.Trace5("count of VM's CustomProperty to be stored : {0}", count);
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.CustomProperty dao = trans.GetDao<Dao.CustomProperty>();
                    // Only MachineStatic properties are removed, so other custom property types of
                    // the target are kept.
                    dao.DeleteByTarget(targetId, CustomPropertyType.MachineStatic);
                    if (count > 0)
                    {
                        foreach (Model.CustomProperty item in cpList)
                        {
                            dao.Create(item);
                        }
                    }
                    trans.Commit();
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Reads the machine's stored OS service settings into an array. UpdateOsServiceSetting
        /// compares against the same query.
        /// </summary>
        internal static OsServiceSetting[] GetOsServiceSettings(Machine machine)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.OsServiceSetting dao = trans.GetDao<Dao.OsServiceSetting>();
                    return dao.EnumerateByMachineId(machine.Identifier).ToArray();
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Reconciles a machine's stored OS service settings with current, matching by Name.
        /// Stored-only entries are deleted and new names are created. Matches are updated only when
        /// DisplayName or StartupType differs.
        /// </summary>
        internal static void UpdateOsServiceSetting(Machine machine, OsServiceSetting[] current)
        {
            // A null current leaves the database alone. An empty current deletes every stored
            // entry.
            if (current == null)
            {
                return;
            }
            using (Reservation reservation = new Reservation(MappedFileMode.MRS))
            {
                using (Transaction trans = Cmdb.Default.GetTransaction())
                {
                    Dao.OsServiceSetting dao = trans.GetDao<Dao.OsServiceSetting>();
                    // The stored rows are read first. Each is then reserved through
                    // CmdbReservation while the plan is built.
                    var cmdbCollection = dao.EnumerateByMachineId(machine.Identifier);

                    List<CmdbReservation> reservations = new List<CmdbReservation>();
                    try
                    {
                        // Plan: each setting maps to the DAO action to apply, or to null for no
                        // change. Every stored row starts as Delete until a current entry with its
                        // name changes that. Example: stored {A, B} and current {B', C}, where B'
                        // differs in StartupType, give A Delete, B Update with copied fields, and
                        // C Create.
                        Dictionary<OsServiceSetting, Action<OsServiceSetting>> list = new Dictionary<OsServiceSetting, Action<OsServiceSetting>>();
                        foreach (Model.OsServiceSetting cmdb in cmdbCollection)
                        {
                            reservations.Add(CmdbReservation.Get(reservation, cmdb));
                            list.Add(cmdb, dao.Delete);
                        }
                        foreach (Model.OsServiceSetting cur in current)
                        {
                            KeyValuePair<OsServiceSetting, Action<OsServiceSetting>> kv = list.FirstOrDefault(s => s.Key.Name == cur.Name);
                            // When no name matches, FirstOrDefault returns a default KeyValuePair
                            // whose Key is null.
                            if (kv.Key.IsNull())
                            {
                                list.Add(cur, dao.Create);
                            }
                            else if (kv.Key.DisplayName == cur.DisplayName && kv.Key.StartupType == cur.StartupType)
                            {
                                list[kv.Key] = null;
                            }
                            else
                            {
                                // The stored model is edited in place, keeping its identity, so
                                // Update writes back the row that was read.
                                kv.Key.DisplayName = cur.DisplayName;
                                kv.Key.StartupType = cur.StartupType;
                                list[kv.Key] = dao.Update;
                            }
                        }
                        // Actions run only after the whole plan is built, and one commit covers
                        // all of them.
                        foreach (var item in list)
                        {
                            if (item.Value.IsNotNull())
                            {
                                item.Value(item.Key);
                            }
                        }
                        trans.Commit();
                    }
                    catch (ThreadAbortException)
                    {
                        throw;
                    }
                    catch (ArgumentException)
                    {
                        throw;
                    }
                    catch (Exception e)
                    {
                        throw new CmdbOperationException(e);
                    }
                    finally
                    {
                        // Per-row reservations are disposed whether or not the commit succeeded.
                        // The outer Reservation is disposed by its using.
                        reservations.ForEach(r => r.Dispose());
                    }
                }
            }
           
        }

        /// <summary>
        /// Same reconciliation as UpdateOsServiceSetting for installed software, matching by Name
        /// and comparing only Version. A null current returns without touching the database.
        /// </summary>
        internal static void UpdateInstalledSoftware(Machine machine, InstalledSoftware[] current)
        {
            if (current == null)
            {
                return;
            }
            using (Reservation reservation = new Reservation(MappedFileMode.MRS))
            {
                using (Transaction trans = Cmdb.Default.GetTransaction())
                {
                    Dao.InstalledSoftware dao = trans.GetDao<Dao.InstalledSoftware>();
                    Dao.Machine machineDao = trans.GetDao<Dao.Machine>();
                    // Only MachineStatic rows are considered, so this sync never deletes software
                    // rows of other types.
                    var cmdbCollection = dao.Enumerate(machine).Where(s => s.Type == SoftwareType.MachineStatic);

                    List<CmdbReservation> reservations = new List<CmdbReservation>();
                    try
                    {
                        Dictionary<InstalledSoftware, Action<InstalledSoftware>> list = new Dictionary<InstalledSoftware, Action<InstalledSoftware>>();
                        foreach (Model.InstalledSoftware cmdb in cmdbCollection)
                        {
                            reservations.Add(CmdbReservation.Get(reservation, cmdb));
                            list.Add(cmdb, dao.Delete);
                        }
                        foreach (Model.InstalledSoftware cur in current)
                        {
                            KeyValuePair<InstalledSoftware, Action<InstalledSoftware>> kv = list.FirstOrDefault(s => s.Key.Name == cur.Name);
                            if (kv.Key.IsNull())
                            {
                                list.Add(cur, dao.Create);
                            }
                            else if (kv.Key.Version == cur.Version)
                            {
                                list[kv.Key] = null;
                            }
                            else
                            {
                                // Only Version is copied onto the stored row. Other fields of the
                                // current entry are ignored for an existing name.
                                kv.Key.Version = cur.Version;
                                list[kv.Key] = dao.Update;
                            }
                        }
                        foreach (var item in list)
                        {
                            if (item.Value.IsNotNull())
                            {
                                item.Value(item.Key);
                            }
                        }
                        // The machine DAO is notified in the same transaction before commit, even
                        // when the plan changed nothing.
                        machineDao.NotifyCollectSoftware(machine);
                        trans.Commit();
                    }
                    catch (ThreadAbortException)
                    {
                        throw;
                    }
                    catch (ArgumentException)
                    {
                        throw;
                    }
                    catch (Exception e)
                    {
                        throw new CmdbOperationException(e);
                    }
                    finally
                    {
                        reservations.ForEach(r => r.Dispose());
                    }
                }
            }
        }

        /// <summary>
        /// Reads the physical machine behind a logical one and returns the DAO result, possibly
        /// null, as it is.
        /// </summary>
        internal static Machine GetPhysicalByLogical(this Machine logical)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Dao.Machine dao = trans.GetDao<Dao.Machine>();
                    return dao.ReadPhysical(logical);
                }
                catch (ThreadAbortException)
                {
                    throw;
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
        }

        /// <summary>
        /// Writes the VM's live state to its CMDB machine, placed under the given ESX host: the VM is
        /// refreshed and converted (with the given distributed switches, or all of the connection's
        /// when null), the time spent is handed to extendTimeout, modify adjusts the converted model
        /// before the update, and the updated model is returned.
        /// </summary>
        internal static Machine UpdateCmdb(this Machine machine, VirtualMachine target, Manager esx, ZenvoNor.Provider.VM.NotifyMessageDelegate notify,
            Action<DateTime> extendTimeout, DistributedVirtualSwitchBase[] dvSwitches, Action<VMwareVirtualMachine> modify)
        {
            // start is taken before the refresh, so extendTimeout receives the moment the refresh,
            // scan and conversion began.
            DateTime start = DateTime.Now;
            target.RefreshAll();
            target.Scan();
            VMwareVirtualMachine structure = dvSwitches == null ? VMwareVirtualMachine.Convert(target, true) : VMwareVirtualMachine.Convert(target, null, dvSwitches);
            extendTimeout(start);
            // modify runs after extendTimeout and before UpdateVM, so any change it makes to
            // structure is what gets written.
            modify(structure);
            // Both the manager and its Type are passed on. The method then returns
            // structure.Model, which is a different object from the machine argument.
            ZenvoNor.Provider.VM.CmdbUtility.UpdateVM(machine, structure, esx, esx.Type, notify);
            return structure.Model;
        }
    }
}

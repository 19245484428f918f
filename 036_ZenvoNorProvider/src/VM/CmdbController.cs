/*
 * Handles configuration-database writes and reads for the virtual-machine provider. Each public
 * operation sets flags on a shared StructureBuilder and then runs its work through DoAction, which
 * opens one transaction, commits it on success, and always closes it and releases every entity
 * reservation taken during the work. Work can also be queued under a request id with Request and
 * run later by CommitRequests; each request first reserves its entity ids and commits only if an
 * action reports a change. Reservations go through a Reservation object created on first use, with
 * a retry count and interval read from the registry. Read helpers query through Dao, which exists
 * only while a session is open. After VM-related writes, each server's hardware status is copied
 * onto its managed VMs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using Transaction = ZenvoNor.ConfigurationManagement.Transaction;

namespace ZenvoNor.Provider.VM {
    using Storage = ZenvoNor.Model.Storage;
    using Machine = ZenvoNor.Model.Machine;
    using Manager = ZenvoNor.Model.Manager;
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
    using Scenario = ZenvoNor.Model.Scenario;
    using ScenarioImage = ZenvoNor.Model.ScenarioImage;
    using DiskPartition = ZenvoNor.Model.DiskPartition;
    using DiskVolume = ZenvoNor.Model.DiskVolume;
    using PartsGroup = ZenvoNor.Model.PartsGroup;
    using Parts = ZenvoNor.Model.Parts;
    using CustomProfile = ZenvoNor.Model.CustomProfile;
    using NetworkDevice = ZenvoNor.Model.NetworkDevice;
    using DeviceVlan = ZenvoNor.Model.DeviceVlan;
    using DiskController = ZenvoNor.Model.DiskController;
    class CmdbController : IDisposable {
        /// <summary>
        /// Owner name written into every reservation record that ReserveEntities creates for this
        /// controller.
        /// </summary>
        const string reserveOwnerName = "VMCommon";

        const string registryPath = @"SOFTWARE\CALTETIX\PVM\Provider\VM";
        const string registryPathEngine = @"SOFTWARE\CALTETIX\PVM\Engine";
        const string keyRetryCount = "DBAccessRetryCount";
        const int defaultRetryCount = 2;
        const string keyInterval = "DBAccessInterval";
        const int defaultIntervalSec = 1;
        /// <summary>
        /// The retry interval is kept in milliseconds while the registry holds seconds, so the
        /// constructor turns a registry value of 3 into 3 * 1000 = 3000 ms.
        /// </summary>
        const int defaultInterval = defaultIntervalSec * 1000;
        const string keyDSCapacity = "DatastoreCapacity";
        const int defaultDSCapacity = 100;
        const string keyDSDesiredMax = "DatastoreDesiredMaxPercentage";
        const int defaultDSDesiredMax = 80;
        const string keyVmsCapacity = "VMSDefaultCapacity";
        const int defaultVmsCapacity = 200;
        const string keyVMCost = "VMDefaultCost";
        const int defaultVMCost = 10;
        /// <summary>
        /// These fields start at the defaults and are replaced in the constructor by registry or
        /// general-parameter values. Any value outside its allowed range falls back to the default.
        /// </summary>
        int retryCount = defaultRetryCount;
        int retryInterval = defaultInterval;
        int dsCapacity = defaultDSCapacity;
        int dsDesiredMax = defaultDSDesiredMax;
        int vmsCapacity = defaultVmsCapacity;
        int vmCost = defaultVMCost;
        /// <summary>
        /// Read-only views of the tuning values loaded at construction; nothing in this class
        /// changes them afterwards.
        /// </summary>
        public int DefaultDatastoreCapacity { get { return dsCapacity; } }
        public int DefaultDatastoreDesiredMax { get { return dsDesiredMax; } }
        public int DefaultVMServerCapacity { get { return vmsCapacity; } }
        public int DefaultVMCost { get { return vmCost; } }

        /// <summary>
        /// The open transaction and the CmdbDao built on it. Both are null outside Open/Close, so
        /// Dao and every helper that uses it work only while a session is open, for example inside
        /// an action passed to DoAction.
        /// </summary>
        ZenvoNor.ConfigurationManagement.Transaction session;
        Reservation reservationManager;
        public CmdbDao Dao { get { return dao; } }
        CmdbDao dao;

        StructureBuilder builder;
        /// <summary>
        /// Created on first access in read-write mapped mode, so a controller that never reserves
        /// anything never creates it. Dispose releases it.
        /// </summary>
        Reservation ReservationManager {
            get {
                if (reservationManager == null) {
                    reservationManager = new Reservation(MappedFileMode.CreateReadWrite);
                }
                return reservationManager;
            }
        }
        public StructureBuilder Builder { get { return builder; } }
        public RecycleBin RecycleBin { get { return recycleBin; } }
        public StructureCache Cache { get { return cache; } }
        public RelationCache Connected { get { return connected; } }
        public RelationCache Disconnected { get { return disconnected; } }
        public BuilderPolicy Policy { get { return policy; } }
        /// <summary>
        /// Holds one message per missing item, filled by other code through this property.
        /// NotifyMissing reports every value and does not clear the dictionary.
        /// </summary>
        public Dictionary<Guid, string> Missing { get { return missing; } }

        RecycleBin recycleBin = new RecycleBin();
        StructureCache cache = new StructureCache();
        RelationCache connected = new RelationCache();
        RelationCache disconnected = new RelationCache();
        BuilderPolicy policy = new BuilderPolicy();
        Dictionary<Guid, string> missing = new Dictionary<Guid, string>();
        /// <summary>
        /// Queued work keyed by request id. Guid.Empty is a valid key, and CommitRequests commits
        /// its request before all others.
        /// </summary>
        Dictionary<Guid, CmdbRequest> requests = new Dictionary<Guid, CmdbRequest>();
        /// <summary>
        /// Ids whose reservation attempt failed. Nothing removes entries, so IsBusy stays true for
        /// such an id for the rest of this controller's life.
        /// </summary>
        HashSet<Guid> busy = new HashSet<Guid>();
        /// <summary>
        /// Ids reserved outside this controller, either seeded from the current job's reserved
        /// cache or added by AddAlreadyReserved. ReserveEntities skips these ids instead of
        /// reserving them again.
        /// </summary>
        HashSet<Guid> alreadyReserved = new HashSet<Guid>();
        /// <summary>
        /// Reservations held by this controller, keyed by target id. Unreserve and UnreserveAll
        /// delete only what is recorded here.
        /// </summary>
        Dictionary<Guid, ZenvoNor.Model.Reservation> reservations = new Dictionary<Guid, ZenvoNor.Model.Reservation>();
        /// <summary>
        /// Structures registered as in use and not deletable, keyed by ElementId, so a second add
        /// with the same ElementId replaces the first.
        /// </summary>
        Dictionary<Guid, IStructure> undeletableInUse
            = new Dictionary<Guid, IStructure>();
        NotifyMessageDelegate notify;

        /// <summary>
        /// Reports every collected missing-item message at default level. Datacenter and VM-server
        /// create and update call it after their transaction, so gaps found during discovery reach
        /// the notify delegate.
        /// </summary>
        void NotifyMissing() {
            foreach (string message in missing.Values) {
                Notify(EventHistoryLevel.Default, message);
            }
        }
        /// <summary>
        /// Forwards the message to the delegate given at construction. With the parameterless
        /// constructor notify is null, and every message is dropped.
        /// </summary>
        public void Notify(EventHistoryLevel level, string messageFormat,
                           params object[] args) {
            if (notify == null) {
                return;
            }
            notify(level, messageFormat, args);
        }
        public CmdbController() : this(null) { }
        public CmdbController(NotifyMessageDelegate notify) {
            this.notify = notify;
            builder = new StructureBuilder(this);
            // Ids already reserved for the current job id are copied in, so later reservations
            // made by this controller do not try to take them a second time.
            var ids = CmdbReservedCache.Get(ThreadLocal.JobId);
            if (ids != null) {
                foreach (var id in ids) {
                    alreadyReserved.Add(id);
                }
            }
            retryCount = RegistryUtility.GetValue(
                registryPath, keyRetryCount, defaultRetryCount);
            // A negative count falls back to 2. Zero is kept and means one reservation attempt
            // with no retries.
            if (retryCount < 0) {
                retryCount = defaultRetryCount;
            }
            // The registry default is given in seconds (1) and multiplied by 1000, so a missing
            // key yields the same 1000 ms as defaultInterval.
            retryInterval = RegistryUtility.GetValue(
                registryPath, keyInterval, defaultIntervalSec) * defaultInterval;
            if (retryInterval < 0) {
                retryInterval = defaultInterval;
            }
            dsCapacity = RegistryUtility.GetValue(
                registryPathEngine, keyDSCapacity, defaultDSCapacity);
            if (dsCapacity < 0) {
                dsCapacity = defaultDSCapacity;
            }
            dsDesiredMax = RegistryUtility.GetValue(
                registryPathEngine, keyDSDesiredMax, defaultDSDesiredMax);
            // The allowed range is 0 to 100, the default capacity constant; for example, a
            // registry value of 120 falls back to 80.
            if (dsDesiredMax < 0 || dsDesiredMax > defaultDSCapacity) {
                dsDesiredMax = defaultDSDesiredMax;
            }
            // These two values come from the database general parameters, each read in its own
            // short transaction, not from the registry.
            vmsCapacity = GetValueFromGeneralParameter(keyVmsCapacity,
                                                       defaultVmsCapacity);
            vmCost = GetValueFromGeneralParameter(keyVMCost, defaultVMCost);
        }
        /// <summary>
        /// Reads the key from the general parameters and parses it as an integer, returning any
        /// value of 0 or more. A missing row, a negative number, or a parse or database failure
        /// (logged as an error) all end in a warning and the default. For example, a stored "-5"
        /// for VMDefaultCost yields 10, while "250" for VMSDefaultCapacity yields 250.
        /// </summary>
        int GetValueFromGeneralParameter(string key, int defaultValue) {
            try {
                using (var t = Cmdb.Default.GetTransaction()) {
                    var param = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.GeneralParameter>().Read(key);
                    if (param != null) {
                        int value = int.Parse(param.Value);
                        if (value >= 0) {
                            return value;
                        }
                    }
                }
            } catch (Exception ex) {
                Logger.Cmdb.Error(ex);
            }
            Logger.Cmdb.Warning(Resource.Cmdb_CannotGetValueFromGeneralParameter,
                                key, defaultValue);
            return defaultValue;
        }

        // to access database
        void Open() {
            // Opening is idempotent: an existing session is reused, so a call made while an action
            // is running does not start a second transaction.
            if (session != null) {
                return;
            }
            session = Cmdb.Default.GetTransaction();
            dao = new CmdbDao(session);
        }
        /// <summary>
        /// Disposes dao before the transaction it wraps and sets both to null, so a later Open
        /// starts fresh. Any uncommitted work is left to the transaction's own dispose.
        /// </summary>
        void Close() {
            if (session == null) {
                return;
            }
            dao.Dispose();
            dao = null;
            session.Dispose();
            session = null;
        }
        /// <summary>
        /// Commits and then closes, so no session exists after a commit until Open is called again.
        /// Without a session this method does nothing.
        /// </summary>
        void Commit() {
            if (session == null) {
                return;
            }
            session.Commit();
            Close();
        }
        /// <summary>
        /// Used when queued or immediate actions report changes. It commits what they have done so
        /// far and opens a new transaction, so the rest of the work in the same DoAction still has
        /// a Dao.
        /// </summary>
        void CommitAndReopen() {
            Commit();
            Open();
        }
        /// <summary>
        /// Runs the action inside one transaction: Open, the action, then Commit. Thread aborts
        /// pass through unchanged; a CmdbOperationException is logged and rethrown as is; any other
        /// exception is logged and wrapped in a CmdbOperationException, so callers see one
        /// exception type. Cleanup runs in every case.
        /// </summary>
        void DoAction(Action action) {
            try {
                Open();
                action();
                Commit();
            } catch (ThreadAbortException) {
                throw;
            } catch (CmdbOperationException e) {
                Logger.Cmdb.Error(e.ToString());
                throw;
            } catch (Exception e) {
                Logger.Cmdb.Error(e.ToString());
                var ce = new CmdbOperationException(e);
                throw ce;
            } finally {
                Cleanup();
            }
        }
        /// <summary>
        /// The nested finally releases all reservations even when Close throws, so a failed dispose
        /// still lets go of every reserved entity.
        /// </summary>
        void Cleanup() {
            try {
                Close();
            } finally {
                UnreserveAll();
            }
        }
        /// <summary>
        /// Releases only the reservation manager. The database session is closed by DoAction's
        /// Cleanup, not here.
        /// </summary>
        public void Dispose() {
            if (reservationManager == null) {
                return;
            }
            reservationManager.Dispose();
            reservationManager = null;
        }
        // Transaction for request
        class CmdbRequest {
            /// <summary>
            /// Keeps the first non-null target passed to any Add; it is used only in log messages.
            /// </summary>
            object target;
            public object Target { get { return target; } }
            /// <summary>
            /// Ids to reserve as one batch before the actions run. Guid.Empty is never kept in this
            /// set.
            /// </summary>
            HashSet<Guid> reserveIds = new HashSet<Guid>();
            public HashSet<Guid> ReserveIds { get { return reserveIds; } }
            /// <summary>
            /// Each action returns true when it changed data that needs a commit.
            /// </summary>
            List<Func<bool>> actions = new List<Func<bool>>();
            public List<Func<bool>> Actions { get { return actions; } }
            public void Add(object target, Func<bool> action) {
                if (this.target == null) {
                    this.target = target;
                }
                actions.Add(action);
            }
            public void Add(object target, Guid reserve, Func<bool> action) {
                if (this.target == null) {
                    this.target = target;
                }
                if (reserve != Guid.Empty) {
                    reserveIds.Add(reserve);
                }
                actions.Add(action);
            }
            public void Add(object target, ICollection<Guid> reserve,
                            Func<bool> action) {
                if (this.target == null) {
                    this.target = target;
                }
                // Guid.Empty is removed after the union because the incoming collection may
                // contain it. The single-id overload simply skips it instead.
                reserveIds.UnionWith(reserve);
                reserveIds.Remove(Guid.Empty);
                actions.Add(action);
            }
        }
        /// <summary>
        /// Returns the request for this id, creating and storing an empty one on first use.
        /// Repeated Request calls with the same id therefore add to one list of actions and one set
        /// of reserve ids.
        /// </summary>
        CmdbRequest GetRequest(Guid requestId) {
            CmdbRequest request;
            if (!requests.TryGetValue(requestId, out request)) {
                request = new CmdbRequest();
                requests[requestId] = request;
            }
            return request;
        }
        // Request and commit work
        public void Request(Guid requestId, object target, Func<bool> action) {
            var request = GetRequest(requestId);
            request.Add(target, action);
        }
        public void Request(Guid requestId, object target, Guid reserveId,
                            Func<bool> action) {
            var request = GetRequest(requestId);
            request.Add(target, reserveId, action);
        }
        public void Request(Guid requestId, object target,
                            ICollection<Guid> reserveIds, Func<bool> action) {
            var request = GetRequest(requestId);
            request.Add(target, reserveIds, action);
        }
        /// <summary>
        /// Drops every queued action and reserve id for this id. An unknown id is ignored.
        /// </summary>
        public void CancelRequest(Guid requestId) {
            // for cancel;
            requests.Remove(requestId);
        }
        /// <summary>
        /// Runs the Guid.Empty request first and removes it before the loop, so it does not run
        /// twice. The other requests follow in dictionary order, and all queued requests are
        /// discarded at the end.
        /// </summary>
        public void CommitRequests() {
            CmdbRequest empty;
            if (requests.TryGetValue(Guid.Empty, out empty)) {
                CommitRequest(empty);
                requests.Remove(Guid.Empty);
            }
            foreach (var cmdbRequest in requests.Values) {
                CommitRequest(cmdbRequest);
            }
            requests.Clear();
        }
        /// <summary>
        /// Reserves all ids of the request as one batch; if that fails, the whole request is
        /// skipped with a busy warning. Every action runs even after one has returned true, and one
        /// commit follows if any did. For example, actions returning false, true, false all run and
        /// cause a single commit. The reservations are released afterwards.
        /// </summary>
        void CommitRequest(CmdbRequest request) {
            Logger.Cmdb.Trace(Resource.Cmdb_Request, request.Target,
                              request.ReserveIds.Count, request.Actions.Count);
            if (request.ReserveIds.Count > 0 && !Reserve(request.ReserveIds)) {
                Logger.Cmdb.Warning(Resource.Cmdb_Busy, request.Target);
                return;
            }
            bool needCommit = false;
            foreach (var action in request.Actions) {
                // No short-circuit: later actions still run after an earlier one reports a change.
                if (action()) {
                    needCommit = true;
                }
            }
            if (needCommit) {
                CommitAndReopen();
            }
            if (request.ReserveIds.Count > 0) {
                Unreserve(request.ReserveIds);
            }
        }
        // Immediate commit
        public void Commit(Func<bool> action) {
            // Commits and reopens only when the action reports a change; otherwise the session
            // stays open with nothing written.
            if (action()) {
                CommitAndReopen();
            }
        }
        /// <summary>
        /// Runs the action only if reserveId can be reserved; on failure it logs a busy warning and
        /// returns without running it. The reservation is released after the commit.
        /// </summary>
        public void Commit(object target, Guid reserveId, Func<bool> action) {
            if (!Reserve(reserveId)) {
                Logger.Cmdb.Warning(Resource.Cmdb_Busy, target);
                return;
            }
            Commit(action);
            Unreserve(reserveId);
        }
        /// <summary>
        /// Works like the single-id form, but all ids are reserved as one batch, so one busy id
        /// blocks the whole action.
        /// </summary>
        public void Commit(object target, ICollection<Guid> reserveIds,
                           Func<bool> action) {
            if (!Reserve(reserveIds)) {
                Logger.Cmdb.Warning(Resource.Cmdb_Busy, target);
                return;
            }
            Commit(action);
            Unreserve(reserveIds);
        }
        //-------------------------------------------------------------------
        // VM Manager
        //-------------------------------------------------------------------
        //
        // It's not required to update the hardware status of the manager and its VMServer
        //
        public void CreateVMManager(VMManagerStructure create) {
            // These builder flags persist on the shared builder between calls, so every public
            // operation sets the ones it depends on. Flags not set here keep their last value.
            Builder.IsPartialUpdate = false;
            Builder.IsOnlyVMServer = false;
            // The hardware-status pass below runs after DoAction has committed and closed the
            // session. It walks every datacenter, server and VM in the structure and skips
            // elements whose ElementId is empty.
            this.DoAction(() => Builder.VMManager.Create(create));
            UpdateHardwarePartsStatusVMServer(create);
        }
        public void DeleteVMManager(Manager vmManager, bool deleteInUse) {
            Builder.IsPartialUpdate = false;
            Builder.IsOnlyVMServer = false;
            // deleteInUse is passed straight to the builder, which decides what counts as in use.
            this.DoAction(() => Builder.VMManager.Delete(vmManager, deleteInUse));
        }
        public void UpdateVMManager(Manager vmManager, VMManagerStructure update, bool isOnlyVMServer) {
            Builder.IsPartialUpdate = false;
            Builder.IsOnlyVMServer = isOnlyVMServer;
            this.DoAction(() => Builder.VMManager.Update(vmManager, update));
            // With isOnlyVMServer true, the hardware-status pass below returns at each server,
            // because it checks the same builder flag.
            UpdateHardwarePartsStatusVMServer(update);
        }
        public void DeleteGarbageVM(Manager vmManager) {
            Builder.IsPartialUpdate = false;
            Builder.IsOnlyVMServer = false;
            this.DoAction(() => Builder.VMManager.DeleteGarbageVM(vmManager));
        }

        public void UpdateNetworks(Manager vmManager, VMManagerStructure update) {
            Builder.IsPartialUpdate = false;
            // Limits the manager update to the network side. The three flags are restored
            // afterwards.
            var isOnlyVMServer = Builder.IsOnlyVMServer;
            var isOnlyManager = Builder.VMServer.IsOnlyManager;
            var skipUpdateManager = Builder.VMServerManager.SkipUpdateManager;
            Builder.IsOnlyVMServer = true;
            Builder.VMServer.IsOnlyManager = true;
            Builder.VMServerManager.SkipUpdateManager = true;
            try {
                // The finally restores the saved flags even if DoAction throws, so a failed
                // network update does not leave the builder limited for later calls. No
                // hardware-status pass follows this update.
                this.DoAction(() => Builder.VMManager.Update(vmManager, update));
            } finally {
                Builder.IsOnlyVMServer = isOnlyVMServer;
                Builder.VMServer.IsOnlyManager = isOnlyManager;
                Builder.VMServerManager.SkipUpdateManager = skipUpdateManager;
            }
        }
        //-------------------------------------------------------------------
        // Datacenter
        //-------------------------------------------------------------------
        public void CreateDatacenter(DatacenterStructure create, Manager vmManager) {
            // NOTE: This operation will be called many times in discovery
            Builder.IsPartialUpdate = true;
            Builder.IsOnlyVMServer = false;
            // Partial update is on here, unlike in delete. Missing-item messages collected during
            // the build are reported before the hardware-status pass.
            this.DoAction(() => Builder.Datacenter.Create(create, vmManager));
            NotifyMissing();
            UpdateHardwarePartsStatusVMServer(create);
        }
        public void DeleteDatacenter(PhysicalGroup datacenter, bool deleteInUse) {
            Builder.IsPartialUpdate = false;
            Builder.IsOnlyVMServer = false;
            this.DoAction(() => Builder.Datacenter.Delete(datacenter, deleteInUse));
        }
        public void UpdateDatacenter(PhysicalGroup datacenter,
                                     DatacenterStructure update,
                                     Manager vmManager,
                                     bool isOnlyVMServer) {
            Builder.IsPartialUpdate = true;
            // When isOnlyVMServer is true, the status pass after this call stops at each server
            // and copies nothing onto VMs.
            Builder.IsOnlyVMServer = isOnlyVMServer;
            this.DoAction(() => Builder.Datacenter.Update(datacenter,
                                                          update, vmManager)
            );
            NotifyMissing();
            UpdateHardwarePartsStatusVMServer(update);
        }
        //-------------------------------------------------------------------
        // VMServer
        //-------------------------------------------------------------------
        public void CreateVMServer(VMServerMachineStructure create,
                                   PhysicalGroup datacenter, Manager vmManager) {
            // NOTE: This operation will be called many times in discovery
            Builder.IsPartialUpdate = true;
            Builder.IsOnlyVMServer = false;
            // Takes the same steps as CreateDatacenter at server level: build and commit, report
            // missing items, then copy status to the server's VMs.
            this.DoAction(() => Builder.VMServer.Create(create, datacenter, vmManager));
            NotifyMissing();
            UpdateHardwarePartsStatusVMServer(create);
        }
        public void DeleteVMServer(Machine vmServer, Manager vmManager, bool deleteInUse) {
            Builder.IsPartialUpdate = false;
            Builder.IsOnlyVMServer = false;
            this.DoAction(() => Builder.VMServer.Delete(vmServer, vmManager, deleteInUse));
        }
        public void UpdateVMServer(Machine vmServer,
                                   VMServerMachineStructure update,
                                   PhysicalGroup dstDatacenter,
                                   bool isOnlyVMServer, bool reserveRequest) {
            Builder.IsPartialUpdate = true;
            Builder.IsOnlyVMServer = isOnlyVMServer;
            // reserveRequest is passed to the builder unchanged.
            this.DoAction(() => Builder.VMServer.Update(
                vmServer, update, dstDatacenter, reserveRequest)
            );
            NotifyMissing();
            UpdateHardwarePartsStatusVMServer(update);
        }
        //-------------------------------------------------------------------
        // VM
        //-------------------------------------------------------------------
        public void CreateVM(VMStructure create, Manager vmServer, Manager vmManager) {
            // IsOnlyVMServer is left at whatever the previous operation set; the VM-level status
            // update used afterwards does not check it.
            Builder.IsPartialUpdate = true;
            Machine vmServerMachine = null;
            // vmServerMachine is a captured local filled through the builder's out parameter. It
            // stays null if the builder supplies no server machine, and then no status is copied.
            this.DoAction(() => Builder.VM.Create(create, vmServer, vmManager, out vmServerMachine));

            if (vmServerMachine == null) {
                return;
            }
            // NOTE: to provide the hardware status of the configured VM
            UpdateHardwarePartsStatusVMServer(create.Model, vmServerMachine);
        }
        public void DeleteVM(Machine vm, bool deleteInUse) {
            Builder.IsPartialUpdate = false;
            // Delete operations leave IsOnlyVMServer unchanged and run no hardware-status pass.
            this.DoAction(() => Builder.VM.Delete(vm, deleteInUse));
        }
        public void DeleteVM(Machine vm, Manager vmManager, bool deleteInUse) {
            Builder.IsPartialUpdate = false;
            this.DoAction(() => Builder.VM.Delete(vm, vmManager, deleteInUse));
        }
        public void UpdateVM(Machine vm, VMStructure update, Manager dstVMServer,
                             bool reserveRequest) {
            Builder.IsPartialUpdate = true;
            Machine dstVMServerMachine = null;
            // dstVMServerMachine is filled through the builder's out parameter inside the
            // transaction and read only after DoAction has returned.
            this.DoAction(() => Builder.VM.Update(
                vm, update, dstVMServer, reserveRequest, out dstVMServerMachine)
            );
            if (dstVMServerMachine == null) {
                return;
            }
            // NOTE: to provide the hardware status of the configured VM
            UpdateHardwarePartsStatusVMServer(vm, dstVMServerMachine);
        }
        public void MoveVM(Machine vm, Manager dstVMServer) {
            Builder.IsPartialUpdate = true;
            Machine dstVMServerMachine = null;
            // Follows the same pattern as UpdateVM: only a non-null destination server machine
            // leads to a status copy onto the VM.
            this.DoAction(() => Builder.VM.Move(vm, dstVMServer, out dstVMServerMachine));

            if (dstVMServerMachine == null) {
                return;
            }
            // NOTE: to provide the hardware status of the configured VM
            UpdateHardwarePartsStatusVMServer(vm, dstVMServerMachine);
        }
        //-------------------------------------------------------------------
        // Template
        //-------------------------------------------------------------------
        public void CreateTemplate(Scenario create, CustomProfile customProfile,
                                   Manager manager) {
            // Template operations set only the partial-update flag and need no hardware-status
            // pass.
            Builder.IsPartialUpdate = true;
            this.DoAction(() => Builder.Template.Create(create, customProfile, manager));
        }
        public void CreateTemplate(Scenario create, CustomProfile customProfile,
                                   Machine masterVM, Manager manager) {
            Builder.IsPartialUpdate = true;
            this.DoAction(() => Builder.Template.Create(create, customProfile,
                                                        masterVM, manager)
            );
        }
        public void DeleteTemplate(Scenario template, bool deleteInUse) {
            Builder.IsPartialUpdate = false;
            this.DoAction(() => Builder.Template.Delete(template, deleteInUse));
        }
        public void UpdateTemplate(Scenario template) {
            Builder.IsPartialUpdate = true;
            this.DoAction(() => Builder.Template.Update(template));
        }
        //-------------------------------------------------------------------
        // Vlan create/delete manually
        //-------------------------------------------------------------------
        public void CreateVlan(DeviceVlanStructure create, NetworkDevice vswitch) {
            // Runs with whatever builder flags the previous operation left.
            this.DoAction(() => Builder.DeviceVlan.Create(create, vswitch));
        }
        public void DeleteVlan(DeviceVlan vlan) {
            this.DoAction(() => Builder.DeviceVlan.Delete(vlan));
        }

        //-------------------------------------------------------------------
        // Update
        //-------------------------------------------------------------------
        public void UpdateManager(Manager manager, bool updatePassword) {
            // These methods write a single model object directly through Dao, without the builder,
            // inside one DoAction transaction.
            this.DoAction(() => Dao.Manager.Update(manager, updatePassword));
        }
        public void UpdatePhysicalGroup(PhysicalGroup physicalGroup) {
            this.DoAction(() => Dao.PhysicalGroup.Update(physicalGroup));
        }
        public void UpdateMachine(Machine machine) {
            this.DoAction(() => Dao.Machine.Update(machine));
        }
        public void SwitchVMServerStorage(DiskPartition diskPartition, Machine dstVMServer) {
            this.DoAction(() => Builder.VMServer.SwitchStorage(diskPartition, dstVMServer));
        }
        public void ComplementMachineSummary(ICollection<Machine> machines,
                                             Dictionary<Guid, MachineSummary> machineSummary) {
            // Runs inside a transaction because filling in the summaries reads CPU, partition, VM
            // and template data through Dao.
            this.DoAction(() => ComplementMachineSummaryWork(machines, machineSummary));
        }
        /// <summary>
        /// Handles only machines that already have an entry in machineSummary; VMs are skipped and
        /// every other machine is treated as a VM server. storageCache is shared across all
        /// machines, so a disk partition reported by several servers is counted once, and later
        /// storages copy the first result.
        /// </summary>
        void ComplementMachineSummaryWork(ICollection<Machine> machines,
                                          Dictionary<Guid, MachineSummary> machineSummary) {
            var storageCache = new Dictionary<Guid, Storage>();
            foreach (Machine machine in machines) {
                if (!machineSummary.ContainsKey(machine.Identifier)) {
                    continue;
                }
                MachineSummary summary = machineSummary[machine.Identifier];
                if (IsVM(machine)) {
                    // ignore
                } else {
                    ComplementVMServerSummary(summary, machine, storageCache);
                }
            }
        }
        void ComplementVMServerSummary(MachineSummary summary, Machine machine,
                                       Dictionary<Guid, Storage> storageCache) {
            // An existing CPU entry is kept; only a missing one is built from the database.
            if (summary.PhysicalCpu == null) {
                summary.PhysicalCpu = GeneratePhysicalCpu(machine);
            }
            if (summary.Storages == null) {
                return;
            }
            if (summary.Storages.Length <= 0) {
                return;
            }
            // Storages are matched to the server's disk partitions by name. Storages without a
            // name or without a matching partition are left as they are.
            var diskPartitions = GetDiskPartitions(machine);
            foreach (Storage storage in summary.Storages) {
                if (String.IsNullOrEmpty(storage.Name)) {
                    // should not be
                    continue;
                }
                if (!diskPartitions.ContainsKey(storage.Name)) {
                    // should not be
                    continue;
                }
                DiskPartition diskPartition = diskPartitions[storage.Name];
                // The first Storage filled for a partition is cached under the partition id. For
                // example, if two servers share partition P, the first server's storage is counted
                // from the database and the second copies its numbers.
                if (storageCache.ContainsKey(diskPartition.Identifier)) {
                    ComplementStorageSummary(storage, storageCache[diskPartition.Identifier]);
                } else {
                    ComplementStorageSummary(storage, diskPartition);
                    storageCache[diskPartition.Identifier] = storage;
                }
            }
        }
        /// <summary>
        /// Takes the counts from the first CPU group only, and the speed and product from the first
        /// CPU in that group; both loops break after one pass. With no CPU group, the returned
        /// object keeps its default field values.
        /// </summary>
        PhysicalProcessor GeneratePhysicalCpu(Machine machine) {
            var physicalCpu = new PhysicalProcessor();
            foreach (var cpuGroup in Dao.PartsGroup.Enumerate(machine, PartsGroupType.CpuGroup)) {
                physicalCpu.NumLogicalProcessors = cpuGroup.LogicalCpus;
                physicalCpu.NumSockets = cpuGroup.CpuSockets;
                physicalCpu.NumCores = cpuGroup.CpuCores;
                physicalCpu.NumThreads = cpuGroup.CpuThreads;
                foreach (var cpu in Dao.Parts.Enumerate(cpuGroup, PartsType.Cpu)) {
                    physicalCpu.MaxClockSpeed = cpu.Spec;
                    physicalCpu.Family = cpu.Product;
                    break;
                }
                break;
            }
            return physicalCpu;
        }
        /// <summary>
        /// Copies the seven counters from the cached Storage. When both references point to the
        /// same object, the copy is skipped because it would change nothing.
        /// </summary>
        void ComplementStorageSummary(Storage storage, Storage cache) {
            if (storage == cache) {
                return;
            }
            storage.VMCount = cache.VMCount;
            storage.RunningVMCount = cache.RunningVMCount;
            storage.NumTotalTemplates = cache.NumTotalTemplates;
            storage.NumHWProfileCloneTemplates = cache.NumHWProfileCloneTemplates;
            storage.NumDiffCloneTemplates = cache.NumDiffCloneTemplates;
            storage.NumDiskCloneTemplates = cache.NumDiskCloneTemplates;
            storage.NumFullCloneTemplates = cache.NumFullCloneTemplates;
        }
        /// <summary>
        /// Recounts from the database, setting each counter to zero first so a reused Storage
        /// starts clean.
        /// </summary>
        void ComplementStorageSummary(Storage storage, DiskPartition diskPartition) {
            // VMCount, RunningVMCount
            storage.VMCount = 0;
            storage.RunningVMCount = 0;
            foreach (var vm in Dao.Machine.Enumerate(diskPartition, DiskType.VM)) {
                ++storage.VMCount;
                // A VM is counted as running only when its status equals Running; any other status
                // adds only to VMCount.
                if (vm.RunningStatus == RunningStatus.Running) {
                    ++storage.RunningVMCount;
                }
            }
            // NumTotalTemplates, NumHWProfileCloneTemplates,
            // NumDiffCloneTemplates, NumDiskCloneTemplates, NumFullCloneTemplates
            storage.NumTotalTemplates = 0;
            storage.NumHWProfileCloneTemplates = 0;
            storage.NumDiffCloneTemplates = 0;
            storage.NumDiskCloneTemplates = 0;
            storage.NumFullCloneTemplates = 0;
            // Each template falls into exactly one bucket, checked in the order HW profile clone,
            // diff clone, disk clone, and otherwise full clone, so NumTotalTemplates equals the
            // sum of the four. A template flagged as both diff clone and disk clone counts as diff
            // clone only.
            foreach (var template in Dao.Scenario.Enumerate(diskPartition, ScenarioType.Template)) {
                ++storage.NumTotalTemplates;
                if (IsHWProfileClone(template)) {
                    ++storage.NumHWProfileCloneTemplates;
                } else if (IsDiffClone(template)) {
                    ++storage.NumDiffCloneTemplates;
                } else if (IsDiskClone(template)) {
                    ++storage.NumDiskCloneTemplates;
                } else { // FullClone
                    ++storage.NumFullCloneTemplates;
                }
            }
        }
        //-------------------------------------------------------------------
        // Read
        //-------------------------------------------------------------------
        public VMManagerStructure ReadVMManager(Manager vmManager) {
            VMManagerStructure structure = null;
            // The lambda assigns the result to the captured local; if DoAction throws, the
            // exception propagates and nothing is returned.
            this.DoAction(() => structure = Builder.VMManager.ReadStructure(vmManager));
            return structure;
        }
        //-------------------------------------------------------------------
        // update h/w status of VM Server;
        //-------------------------------------------------------------------
        void UpdateHardwarePartsStatusVMServer(VMManagerStructure vmm) {
            // First link of the chain that pushes each server's hardware status to its VMs:
            // manager to datacenters, datacenter to server structures, server structure to VMs.
            foreach (DatacenterStructure dc in vmm.DatacenterCollection) {
                UpdateHardwarePartsStatusVMServer(dc);
            }
        }
        void UpdateHardwarePartsStatusVMServer(DatacenterStructure dc) {
            foreach (VMServerMachineStructure vms in dc.VMServerMachineCollection) {
                UpdateHardwarePartsStatusVMServer(vms);
            }
        }
        void UpdateHardwarePartsStatusVMServer(VMServerMachineStructure vms) {
            // Returns at once when the builder is limited to the VM server. It also skips servers
            // not yet saved (empty ElementId) and servers without a server manager.
            if (Builder.IsOnlyVMServer) {
                return;
            }
            if (vms.ElementId == Guid.Empty) {
                return;
            }
            if (vms.VMServerManager == null) {
                return;
            }
            foreach (VMStructure vm in vms.VMServerManager.VMCollection) {
                UpdateHardwarePartsStatusVMServer(vm.Model, vms.Model);
            }
        }
        /// <summary>
        /// Writes the server's converted hardware status as the VM's single-VM status, keyed by the
        /// VM identifier. VMs not yet saved (empty ElementId) and VMs not in managed state are left
        /// untouched.
        /// </summary>
        void UpdateHardwarePartsStatusVMServer(Machine vm, Machine vms) {
            if (vm.ElementId == Guid.Empty) {
                return;
            }
            if (!IsManaged(vm)) {
                return;
            }
            HardwarePartsStatusSetting.UpdateHardwarePartsStatus(
                vm.Identifier,
                HardwarePartsStatusName.SingleVM,
                HardwarePartsStatusSetting.ToConvert(vms.HardwareStatus));
        }
        //-------------------------------------------------------------------
        // Get
        //-------------------------------------------------------------------
        public Manager GetVMManager(Machine vmServer) {
            // The Get and Enumerate helpers query through Dao, so they need an open session. Each
            // Get method returns the first match or null.
            foreach (Manager manager in Dao.Manager.Enumerate(vmServer)) {
                if (IsVMManager(manager)) {
                    return manager;
                }
            }
            return null;
        }
        public Manager GetVMManager(PhysicalGroup datacenter) {
            foreach (Manager manager in this.Dao.Manager.Enumerate(datacenter)) {
                if (IsVMManager(manager)) {
                    return manager;
                }
            }
            return null;
        }
        public Manager GetVMServer(Machine vm) {
            // A VM's server is the first related manager whose type is one of the VM-server types.
            foreach (Manager manager in Dao.Manager.Enumerate(vm)) {
                if (IsVMServer(manager)) {
                    return manager;
                }
            }
            return null;
        }
        public Manager GetVMServerManager(Machine vmServer) {
            return Dao.Manager.Find(vmServer);
        }
        public Machine GetVMServerMachine(Manager vmServer) {
            // Returns null when the server manager has no installed machine id, when that machine
            // is not found, or when the machine lacks the VM-parent flag.
            if (vmServer.InstalledMachineId == Guid.Empty) {
                return null;
            }
            Machine vms = Dao.Machine.Read(vmServer.InstalledMachineId);
            if ((vms) == null) {
                return null;
            }
            if (!IsVMServer(vms)) {
                return null;
            }
            return vms;
        }
        public PhysicalGroup GetDatacenter(Machine vmServer) {
            // Returns the first datacenter linked to the machine, or null when there is none.
            foreach (var datacenter in EnumerateDatacenter(vmServer)) {
                return datacenter;
            }
            return null;
        }
        public DiskPartition GetDiskPartition(DiskVolume diskVolume) {
            foreach (DiskPartition diskPartition in Dao.DiskPartition.Enumerate(diskVolume)) {
                return diskPartition;
            }
            return null;
        }
        public PartsGroup GetPartsGroup(Machine machine) {
            // Only CPU-type parts groups are considered.
            foreach (PartsGroup partsGroup in Dao.PartsGroup.Enumerate(machine,
                                                                 PartsGroupType.CpuGroup)) {
                return partsGroup;
            }
            return null;
        }
        public PartsGroup GetPartsGroup(Parts parts) {
            foreach (PartsGroup partsGroup in Dao.PartsGroup.Enumerate(parts,
                                                             PartsGroupType.CpuGroup)) {
                return partsGroup;
            }
            return null;
        }
        public Parts GetHba(DiskPartition diskPartition) {
            // Searches every disk controller of the partition's volume and returns the first
            // fibre-channel part found. Returns null when the volume is missing or no such part
            // exists.
            var diskVolume = Dao.DiskVolume.Read(diskPartition.DiskVolumeId);
            if (diskVolume == null) {
                return null;
            }
            foreach (DiskController diskController in Dao.DiskController.Enumerate(diskVolume)) {
                foreach (Parts parts in Dao.Parts.Enumerate(diskController)) {
                    if (parts.Type == PartsType.FibreChannelDevice) {
                        return parts;
                    }
                }
            }
            return null;
        }
        public ScenarioImage GetScenarioImage(Scenario template) {
            foreach (ScenarioImage scenarioImage in Dao.ScenarioImage.Enumerate(template)) {
                return scenarioImage;
            }
            return null;
        }
        public ScenarioImage GetScenarioImage(Machine replica) {
            foreach (ScenarioImage scenarioImage in Dao.ScenarioImage.Enumerate(replica)) {
                return scenarioImage;
            }
            return null;
        }
        /// <summary>
        /// Partitions without a name are skipped; when two share a name, the one enumerated last
        /// wins.
        /// </summary>
        public Dictionary<string, DiskPartition> GetDiskPartitions(Machine machine) {
            var diskPartitions = new Dictionary<string, DiskPartition>();
            foreach (var diskPartition in Dao.DiskPartition.Enumerate(machine)) {
                if (!String.IsNullOrEmpty(diskPartition.Name)) {
                    diskPartitions[diskPartition.Name] = diskPartition;
                }
            }
            return diskPartitions;
        }
        //-------------------------------------------------------------------
        // Enumerate
        //-------------------------------------------------------------------
        public IEnumerable<PhysicalGroup> EnumerateDatacenter(Manager manager) {
            return Dao.PhysicalGroup.Enumerate(manager, PhysicalGroupType.Datacenter);
        }
        public IEnumerable<PhysicalGroup> EnumerateDatacenter(Machine machine) {
            return Dao.PhysicalGroup.Enumerate(machine, PhysicalGroupType.Datacenter);
        }
        /// <summary>
        /// Lazy iterator that yields every machine linked to each datacenter of the manager, one
        /// datacenter at a time. The Dao queries run only when the caller enumerates, so
        /// enumeration must finish while the session is still open.
        /// </summary>
        public IEnumerable<Machine> EnumerateVMServer(Manager vmManager) {
            foreach (var datacenter in EnumerateDatacenter(vmManager)) {
                foreach (var vmServer in Dao.Machine.Enumerate(datacenter)) {
                    yield return vmServer;
                }
            }
        }
        /// <summary>
        /// Servers without a server manager are skipped.
        /// </summary>
        public IEnumerable<Manager> EnumerateVMServerManager(Manager vmManager) {
            foreach (var vmServer in EnumerateVMServer(vmManager)) {
                var vmServerManager = GetVMServerManager(vmServer);
                if (vmServerManager == null) {
                    continue;
                }
                yield return vmServerManager;
            }
        }
        public IEnumerable<Machine> EnumerateVMFromVMServer(Manager vmManager) {
            // Walks from the manager to its datacenters, servers and server managers, then yields
            // the machines linked to each server manager.
            foreach (var vmServerManager in EnumerateVMServerManager(vmManager)) {
                foreach (var vm in Dao.Machine.Enumerate(vmServerManager)) {
                    yield return vm;
                }
            }
        }
        public IEnumerable<Machine> EnumerateVMDirectly(Manager vmManager) {
            // Yields the machines linked to the manager itself, skipping any that are also linked
            // to a datacenter.
            var allVMs = Dao.Machine.Enumerate(vmManager);
            foreach (var vm in allVMs) {
                if (IsConnectedToDatacenter(vm)) {
                    continue;
                }
                yield return vm;
            }
        }

        public Guid GetManagerId(PhysicalGroup datacenter) {
            // Returns the id of the first manager linked to the datacenter.
            foreach (var manager in Dao.Manager.Enumerate(datacenter)) {
                return manager.Identifier;
            }
            return Guid.Empty; // This can occur only when original data
        }
        public Guid GetManagerId(Manager vmServer) {
            // is possible for VM Server not managed by VM Manager
            var vms = GetVMServerMachine(vmServer);
            if (vms != null) {
                return GetManagerId(vms);
            }
            return Guid.Empty; // This can occur only when original data
        }
        public Guid GetManagerId(Machine machine) {
            // Searches fibre-channel parts, then their disk controllers that the builder's
            // DiskController accepts as targets, then the volumes and partitions. It returns the
            // ManagerId stored on the first partition whose value parses.
            foreach (var hba in Dao.Parts.Enumerate(machine, PartsType.FibreChannelDevice)) {
                foreach (var diskController in Dao.DiskController.Enumerate(hba)) {
                    if (!Builder.DiskController.IsTarget(diskController)) {
                        continue;
                    }
                    foreach (var diskVolume in Dao.DiskVolume.Enumerate(diskController)) {
                        foreach (var diskPartition in Dao.DiskPartition.Enumerate(diskVolume)) {
                            Guid managerId;
                            if (GetManagerId(diskPartition, out managerId)) {
                                return managerId;
                            }
                        }
                    }
                }
            }
            return Guid.Empty; // This can occur only when original data
        }
        /// <summary>
        /// Reads the ManagerId extended parameter. A missing key, or a value that is not a valid
        /// Guid (the Guid constructor throws and the catch swallows it), returns false with
        /// Guid.Empty.
        /// </summary>
        bool GetManagerId(DiskPartition dp, out Guid managerId) {
            try {
                string m;
                if (dp.ExtendedParameters.TryGetValue("ManagerId", out m)) {
                    managerId = new Guid(m);
                    return true;
                }
            } catch {
            }
            managerId = Guid.Empty;
            return false; // This can occur only when original data
        }
        //-------------------------------------------------------------------
        // Other methods
        //-------------------------------------------------------------------
        public bool IsConnectedToDatacenter(Machine machine) {
            // Returns true as soon as one datacenter is linked to the machine.
            foreach (var datacenter in EnumerateDatacenter(machine)) {
                return true;
            }
            return false;
        }
        public bool UpdateScenarioImage(ScenarioImage image, string imageName,
                                        string host, string location, string path) {
            // Rereads the stored image and changes a field only if the stored value still equals
            // the caller's copy, the new value is not empty, and the new value differs. For
            // example, if the stored and copied Name are both "a" and imageName is "b", Name
            // becomes "b"; if the stored Name is already "c", it is left alone.
            ScenarioImage scenarioImage = Dao.ScenarioImage.Read(image.Identifier);
            if (scenarioImage == null) {
                return false;
            }
            bool modified = false;
            if (scenarioImage.Name == image.Name
                && !String.IsNullOrEmpty(imageName)
                && scenarioImage.Name != imageName) {
                scenarioImage.Name = imageName;
                modified = true;
            }
            if (scenarioImage.HostName == image.HostName
                && !String.IsNullOrEmpty(host)
                && scenarioImage.HostName != host) {
                scenarioImage.HostName = host;
                modified = true;
            }
            if (scenarioImage.Location == image.Location
                && !String.IsNullOrEmpty(location)
                && scenarioImage.Location != location) {
                scenarioImage.Location = location;
                modified = true;
            }
            if (scenarioImage.Path == image.Path
                && !String.IsNullOrEmpty(path)
                && scenarioImage.Path != path) {
                scenarioImage.Path = path;
                modified = true;
            }
            // A generation number below 1 is raised to 1, and that change alone is enough to force
            // a write.
            if (scenarioImage.GenerationNumber < 1) {
                scenarioImage.GenerationNumber = 1;
                modified = true;
            }
            // Returns true only when something was written, so an action passed to Commit or
            // Request can report whether a commit is needed.
            if (!modified) {
                Logger.Cmdb.Trace(Resource.Cmdb_SkipUpdate, image);
                return false;
            }
            Dao.ScenarioImage.Update(scenarioImage);
            Logger.Cmdb.Trace(Resource.Cmdb_Updated, image);
            return true;
        }

        //-------------------------------------------------------------------
        // Other methods
        //-------------------------------------------------------------------
        public bool IsVMManager(Manager manager) {
            // True for the six manager types listed.
            return manager.Type == ManagerType.VirtualMachineManager2012
                || manager.Type == ManagerType.SCVMMForAJA
                || manager.Type == ManagerType.PVMManager2012
                || manager.Type == ManagerType.VirtualMachineManager2012UR3
                || manager.Type == ManagerType.VirtualMachineManager2012UR5
                || manager.Type == ManagerType.VirtualMachineManager2012UR3_10MB
                ;
        }
        public bool IsVMServer(Manager manager) {
            // True for the four server manager types listed.
            return manager.Type == ManagerType.HyperV
                || manager.Type == ManagerType.VirtualServerWindows
                || manager.Type == ManagerType.HyperV2012UR3
                || manager.Type == ManagerType.VirtualServerWindows2012
                ;
        }
        bool IsVMServer(Machine machine) {
            // These type checks test flags: a machine or template type may carry several flags, so
            // each check tests whether its bit is set rather than checking for equality.
            return (machine.Type & MachineType.VMParent) == MachineType.VMParent;
        }
        bool IsVM(Machine machine) {
            return (machine.Type & MachineType.VMChild) == MachineType.VMChild;
        }
        bool IsPartition(Machine machine) {
            return (machine.Type & MachineType.Partition) == MachineType.Partition;
        }
        bool IsHWProfileClone(Scenario template) {
            return (template.Type & ScenarioType.HWProfileClone) == ScenarioType.HWProfileClone;
        }
        bool IsDiffClone(Scenario template) {
            return (template.Type & ScenarioType.DiffClone) == ScenarioType.DiffClone;
        }
        bool IsDiskClone(Scenario template) {
            return (template.Type & ScenarioType.DiskClone) == ScenarioType.DiskClone;
        }
        bool IsManaged(Machine machine) {
            return machine.ManagedStatus == ManagedStatus.Managed;
        }
        public bool IsLogical(Machine machine) {
            return (machine.MachineSubType & MachineSubType.Logical)
                == MachineSubType.Logical;
        }

        /////////////////////////////////////////////////////////////////////
        // Reservation
        public void AddAlreadyReserved(Guid targetId) {
            // Marks targetId as reserved elsewhere only if the reservation manager currently lists
            // an entry with that id; otherwise nothing changes.
            foreach (var e in ReservationManager.Enumerate()) {
                if (e.Identifier == targetId) {
                    alreadyReserved.Add(targetId);
                    return;
                }
            }
        }
        public bool Reserve(params Guid[] targetIds) {
            // Both overloads call ReserveEntities; the params form lets a single id be passed
            // directly.
            return ReserveEntities(targetIds);
        }
        public bool Reserve(ICollection<Guid> targetIdCollection) {
            return ReserveEntities(targetIdCollection);
        }

        /// <summary>
        /// Drops ids this controller already holds or that are reserved elsewhere, and requests the
        /// rest as one batch. With the defaults (2 retries, 1000 ms), there are up to three
        /// attempts and two one-second waits. Success records each reservation; final failure marks
        /// every requested id as busy and returns false.
        /// </summary>
        bool ReserveEntities(ICollection<Guid> targetIdCollection) {
            var list = new List<ZenvoNor.Model.Reservation>();
            foreach (Guid targetId in targetIdCollection) {
                if (reservations.ContainsKey(targetId) || alreadyReserved.Contains(targetId)) {
                    continue;
                }
                list.Add(new ZenvoNor.Model.Reservation(targetId, reserveOwnerName));
            }
            var rs = list.ToArray();
            // retry counts down from retryCount, so a retryCount of 0 gives exactly one attempt
            // with no wait.
            int retry = retryCount;
            while (true) {
                if (ReservationManager.TryCreate(rs)) {
                    foreach (var reservation in rs) {
                        reservations[reservation.Identifier] = reservation;
                    }
                    return true;
                }
                if (retry <= 0) {
                    break;
                }
                Thread.Sleep(retryInterval);
                --retry;
            }
            // Every id in the failed batch is marked busy, including ids that may have been free
            // at the time.
            foreach (var reservation in rs) {
                busy.Add(reservation.Identifier);
            }
            return false;
        }
        public void Unreserve(params Guid[] targetIds) {
            UnreserveEntities(targetIds);
        }
        public void Unreserve(ICollection<Guid> targetIdCollection) {
            UnreserveEntities(targetIdCollection);
        }
        /// <summary>
        /// Releases only ids recorded in reservations; unknown ids and ids reserved elsewhere are
        /// ignored.
        /// </summary>
        void UnreserveEntities(ICollection<Guid> targetIdCollection) {
            foreach (Guid targetId in targetIdCollection) {
                if (reservations.ContainsKey(targetId)) {
                    ReservationManager.Delete(reservations[targetId]);
                    reservations.Remove(targetId);
                }
            }
        }
        /// <summary>
        /// Deletes every reservation held, logs each id and empties the map. DoAction's Cleanup
        /// calls it after each operation.
        /// </summary>
        public void UnreserveAll() {
            foreach (var reservation in reservations) {
                ReservationManager.Delete(reservation.Value);
                Logger.Cmdb.Trace(Resource.Cmdb_Unreserved, reservation.Key);
            }
            reservations.Clear();
        }
        public bool IsBusy(Guid targetId) {
            // True for any id that failed a reservation attempt at any point in this controller's
            // life.
            return busy.Contains(targetId);
        }

        /////////////////////////////////////////////////////////////////////
        // VMDiskImage size update
        // try to count the future Capacity of underlying PhysicalDisk at Discovery
        public void AddUndeletableInUse(IStructure structure) {
            // Keyed by ElementId, so registering a structure again replaces the earlier entry.
            undeletableInUse[structure.ElementId] = structure;
        }

        public void RemoveUndeletableInUse(IStructure structure) {
            undeletableInUse.Remove(structure.ElementId);
        }

        public bool IsUndeletableInUse(IStructure structure) {
            return undeletableInUse.ContainsKey(structure.ElementId);
        }

        /// <summary>
        /// Returns the registered structures of type TStructure; the as-cast filters out structures
        /// of other types.
        /// </summary>
        public List<TStructure> GetUndeletableInUse<TStructure>()
            where TStructure : class, IStructure {
            var results = new List<TStructure>();
            foreach (var key in undeletableInUse.Values) {
                var structure = key as TStructure;
                if (structure != null) {
                    results.Add(structure);
                }
            }
            return results;
        }
    }
}

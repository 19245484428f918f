/*
 * Refreshes machine records in the CMDB from DPM target data. Worker first groups the requested
 * machines by their related management-software manager into two dictionaries keyed by manager
 * Identifier, then queries each manager in batches of at most MaxCount machines. For each machine
 * that returns without error, it reconciles installed software, optionally holds a reservation,
 * and writes UUID, name, power and OS status, group location, MAC addresses and NIC parts.
 * Machines are added to completedMachines as they finish, and the completed-target flags are set
 * only when that count equals the number of grouped machines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Provider;
using ZenvoNor.Provider.WinlinuxDpmProvider;
using ZenvoNor.Provider.DpmProvider;
using DpmLibWrapper = ZenvoNor.Provider.DpmProvider.DpmLibWrapper;

namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using Resources = ZenvoNor.Provider.DpmProvider.Resources;
    /// <summary>
    /// Class of operation that is refresh target machine from DPM Server.
    /// </summary>
    class RefreshMachines : OperationBase, IRefreshMachines
    {
        #region  === Implements of ICollectOperation ===

        /// <summary>
        /// Gets or sets the collect target map request by client. It determines
        /// how to refresh user cmdb. ex) refresh or delete target machine in user cmdb.
        /// </summary>
        public CollectTargetMap CollectTargetRequest
        {
            get { return collectTargetRequest; }
            set { collectTargetRequest = value; }
        }

        /// <summary>
        /// Gets or sets the collect target map completed in the operation.
        /// </summary>
        public CollectTargetMap CollectTargetCompleted
        {
            get { return collectTargetCompleted; }
            set { collectTargetCompleted = value; }
        }

        #endregion

        #region === Implements of IMultiMachineOperation ===

        /// <summary>
        /// Gets the array of target machine.
        /// </summary>
        public Machine [] TargetMachines
        {
            get { return targetMachines; }
        }

        /// <summary>
        /// Gets the list of the completed machines in the operation.
        /// </summary>
        public Machine [] CollectCompletedMachines
        {
            // Returns a new array on each call, so callers get a snapshot of the list at that
            // moment.
            get { return CompletedMachines.ToArray(); }
        }

        /// <summary>
        /// Exposes the live list that UpdateMachines appends to, unlike the array snapshot above.
        /// </summary>
        public List<Machine> CompletedMachines
        {
            get { return completedMachines; }
        }
        #endregion

        #region === Public Operations ===
        /// <summary>
        /// Passing a null machines array throws when its Length is read.
        /// </summary>
        public RefreshMachines(Machine[] machines, CollectTargetMap collectTargetRequest, bool reserveMachineRequest)
            : base(null, true)
        {
            // Copy target machine list. This list is nessesary to calculate percent.
            targetMachines = new Machine [machines.Length];
            // The elements go into a separate array, so later changes to the caller's array do not
            // change which machines SortMachines sees.
            machines.CopyTo(targetMachines,0);

            this.collectTargetRequest = collectTargetRequest;
            reserveFlag = reserveMachineRequest;
        }

        /// <summary>
        /// Worker function of refresh machine operation.
        /// </summary>
        protected override void Worker()
        {
            string methodName = Utility.GetClassName();
            try
            {
                DpmProviderLog.Begin(DpmProviderLog.FunctionType.COLLECT, methodName);
                // Must run before the loop below, because it fills dpmManagers and
                // managedMachines.
                SortMachines(targetMachines);
                foreach (var manager  in dpmManagers)
                {
                    // Every key in dpmManagers also exists in managedMachines, because
                    // SortMachines adds both under the same Identifier, so this lookup cannot
                    // miss.
                    Refresh(manager.Value, managedMachines[manager.Key]);
                }
                // TargetMachineCount counts only grouped machines, not every requested one.
                // Example: with 10 requested, 2 filtered out and all 8 others completed, the
                // counts are 8 and 8, so the flags are set. If no machine is grouped, 0 equals 0
                // and the flags are set too.
                if (TargetMachineCount == completedMachines.Count)
                {
                    // Otherwise collectTargetCompleted keeps whatever value it had.
                    collectTargetCompleted = CollectTargetMap.PowerStatus |
                                             CollectTargetMap.OperatingSystemStatus |
                                             CollectTargetMap.InstalledSoftware;
                }
                DpmProviderLog.Information(
                    DpmProviderLog.FunctionType.COLLECT, 
                    string.Format("CollectTargetCompleted = {0}", 
                        collectTargetCompleted),
                    methodName);
                DpmProviderLog.End(DpmProviderLog.FunctionType.COLLECT, methodName);
            }
            catch (ThreadAbortException ex)
            {
                //キャンセルされた時の処理
                NotifyMessage(Resources.PVM_DPM_OPERATION_CANCELED);
                DpmProviderLog.Exception(
                    DpmProviderLog.FunctionType.COLLECT, 
                    ex, 
                    methodName);
                // The runtime rethrows a ThreadAbortException at the end of this catch unless the
                // abort is reset, so this handler cannot stop the abort.
                OperationCompleted(true, null);
            }
            catch (Exception ex)
            {
                DpmProviderLog.Exception(
                    DpmProviderLog.FunctionType.COLLECT, 
                    ex, 
                    methodName);
                // Other exceptions are logged and rethrown with their original stack.
                throw;
            }
        }

        #endregion

        #region === Private Operations ===

        private void Refresh(Manager dpmManager, List<Machine> machines)
        {
            DpmProviderLog.Begin(DpmProviderLog.FunctionType.COLLECT, "Refresh");
            // On this path the method returns before the End log below is written.
            if (machines.Count <= MaxCount)
            {
                UpdateMachines(dpmManager, machines);
                return;
            }

            // Forancast max number management, devide 64 machines process.
            List<Machine> divideMachines = new List<Machine>();
            // Splits the list into consecutive chunks of MaxCount. Example: 150 machines give
            // calls of 64, 64 and then 22 in the tail block.
            foreach (Machine machine in machines)
            {
                divideMachines.Add(machine);
                if (divideMachines.Count == MaxCount)
                {
                    UpdateMachines(dpmManager, divideMachines);
                    // Reusing the same list is possible because UpdateMachines keeps only the
                    // individual machines, not the list.
                    divideMachines.Clear();
                }
            }
            if (divideMachines.Count > 0)
            {
                UpdateMachines(dpmManager, divideMachines);
            }
            DpmProviderLog.End(DpmProviderLog.FunctionType.COLLECT, "Refresh");
        }

        /// <summary>
        /// Indexes data and machines by the same position, so data[i] must describe machines[i].
        /// </summary>
        private void UpdateMachines(Manager dpmManager, List<Machine> machines)
        {
            // Get machine data by dpmManager.
            DpmLibWrapper.DpmTgtData[] data = Utility.MachineToDpmtgtdata(machines);
            Utility.GetTargetData(dpmManager, data);
            for (int iPos = machines.Count, count = 0; count < iPos; count++)
            {
                // Check target machine error.
                if (data[count].ErrCode != (uint)Define.DpmErrCode.DPM_SUCCESS)
                {
                    DpmProviderLog.Error(
                        DpmProviderLog.FunctionType.COLLECT, 
                        string.Format("ERROR GetTgtData : {0} {1}", 
                            data[count].MacAddress, data[count].Uuid), 
                        "UpdateMachines");
                    DpmProviderLog.Error(
                        DpmProviderLog.FunctionType.COLLECT, 
                        string.Format("ERROR : ErrCode = {0} ErrMes = {1}", 
                            data[count].ErrCode, data[count].ErrMes), 
                        "UpdateMachines");
                    // For a MAC address DPM does not know, the stored group location is removed
                    // from the CMDB copy of the machine, and the change is committed.
                    if (data[count].ErrCode == (uint)Define.DpmErrCode.DPM_E_NO_EXIST_MAC)
                    {
                        // No exist mac address error then release registration information.
                        using (Transaction transaction = Cmdb.Default.GetTransaction())
                        {                            
                            var machineDao = transaction.GetDao<Dao.Machine>();
                            Machine machine = machineDao.Read(machines[count].Identifier);
                            if (machine == null)
                            {
                                DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, 
                                    "machineDao.Read() is null", "UpdateMachines");
                                // Skips the connection-error check below for this machine as well.
                                continue;
                            }
                            machine.ExtendedParameters.Remove("DPM_GroupLocation");
                            machineDao.Update(machine);
                            transaction.Commit();
                        }
                    }

                    // When connected error then change dpmManager status.
                    if (Utility.IsConnectedError(data[count].ErrCode))
                    {
                        Utility.UpdateConnectionStatus(dpmManager, ConnectionStatus.Error);
                    }
                    continue;
                }
                Utility.UpdateConnectionStatus(dpmManager, ConnectionStatus.Connected);

                // Obtain reservation.
                Reservation reservation = new Reservation(MappedFileMode.Create);
                Model.Reservation targetMachineReservation =
                    new Model.Reservation(machines[count].Identifier, "WinlinuxDpmProvider");
                bool isRemoveReserve = false;
                try
                {
                    // Update installed software information.
                    UpdateInstalledSoftware(data[count], machines[count]);

                    if (reserveFlag)
                    {
                        if (!reservation.TryCreate(targetMachineReservation))
                        {
                            DpmProviderLog.Warning(
                                DpmProviderLog.FunctionType.COLLECT, 
                                "Failed to get reservation machine:" +
                                    Utility.GetServerName(machines[count]), 
                                "UpdateMachines");
                            // A machine whose reservation fails still counts as completed, so it
                            // does not stop the completed flags from being set in Worker.
                            completedMachines.Add(machines[count]);
                            continue;
                        }
                        // Set only after TryCreate succeeds, so the finally block deletes only a
                        // reservation this call created.
                        isRemoveReserve = true;
                    }

                    Machine updateMachine = null;
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        var machineDao = transaction.GetDao<Dao.Machine>();
                        // Reads a fresh copy from the CMDB rather than using the passed-in object.
                        // The transaction is only used for reading and is disposed without a
                        // commit.
                        updateMachine = machineDao.Read(machines[count].Identifier);
                        if (updateMachine == null)
                        {
                            DpmProviderLog.Trace(
                                DpmProviderLog.FunctionType.COLLECT, 
                                "machineDao.Read() is null", 
                                "UpdateMachines");
                            // The finally block still runs on this continue and releases any
                            // reservation. The machine is not counted as completed.
                            continue;
                        }
                    }

                    // Update machine information in model.
                    UpdateMachineModel(updateMachine, data[count]);
                    // Update machine in CMDB.
                    UpdateCmdb(updateMachine, data[count]);
                    // Records the caller's machine object, not the freshly read copy.
                    completedMachines.Add(machines[count]);
                }
                finally
                {
                    if (isRemoveReserve)
                    {
                        reservation.Delete(targetMachineReservation);
                    }
                }
            }
        }

        /// <summary>
        /// Skips machines that fail IsRefreshTarget or have no related manager. If the same machine
        /// appears twice in the input, it is added twice to its manager's list.
        /// </summary>
        private void SortMachines(Machine[] machines)
        {
            DpmProviderLog.Begin(DpmProviderLog.FunctionType.COLLECT, "SortMachines");
            DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, 
                string.Format("Machine count is {0}", machines.Length), 
                "SortMachines");
            foreach (Machine machine in machines)
            {
                if (!IsRefreshTarget(machine))
                {
                    DpmProviderLog.Trace(
                        DpmProviderLog.FunctionType.COLLECT, 
                        string.Format("Not RefreshTarget. {0}({1}, {2})", 
                            Utility.GetServerName(machine), machine.Uuid, machine.Type), 
                        "SortMachines");
                    continue;
                }
                Manager dpmManager = GetDpmManager(machine, ManagerType.ManagementSoftware);
                if (dpmManager == null)
                {
                    DpmProviderLog.Trace(
                        DpmProviderLog.FunctionType.COLLECT, 
                        string.Format("Not related manager. machine({0}, {1}, {2})",
                            Utility.GetServerName(machine), machine.Uuid, machine.Type), 
                        "SortMachines");
                    continue;
                }
                // The first Manager instance seen for an Identifier is kept, and later ones with
                // the same Identifier are ignored.
                if (!dpmManagers.ContainsKey(dpmManager.Identifier))
                {
                    dpmManagers.Add(dpmManager.Identifier, dpmManager);
                }
                if (managedMachines.ContainsKey(dpmManager.Identifier))
                {
                    managedMachines[dpmManager.Identifier].Add(machine);
                    continue;
                }
                List<Machine> managedMachineList = new List<Machine>();
                managedMachineList.Add(machine);
                managedMachines.Add(dpmManager.Identifier, managedMachineList);
            }
            DpmProviderLog.End(DpmProviderLog.FunctionType.COLLECT, "SortMachines");
        }

        /// <summary>
        /// Group location, sub status, MAC addresses and NIC parts are all written inside one
        /// transaction. Commit is reached only if every step before it returns normally.
        /// </summary>
        internal void UpdateCmdb(
            Machine machine,
            DpmLibWrapper.DpmTgtData data)
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.Machine machineDao = transaction.GetDao<Dao.Machine>();
                machine.ExtendedParameters["DPM_GroupLocation"] = data.GroupPath;
                machineDao.Update(machine);
                Utility.UpdateSubStatusWhenFound(transaction, machine);

                // Update primary mac address of machine in cmdb.
                string primaryMacAddress = machineDao.GetPrimaryMacAddress(machine);
                TargetOperation.UpdateMacAddress(machine, primaryMacAddress, data.MacAddressList, transaction);
                //NIC情報を更新する
                Utility.UpdateNicPartsSubStatus(transaction, machine, data.MacAddressList);

                // NIC parts are deleted only when the RefreshNicParts bit is set in the request
                // passed to the constructor.
                if ((collectTargetRequest & CollectTargetMap.RefreshNicParts) != 0)
                {
                    //NICのデータを削除する場合には、データを削除する
                    Utility.DeleteNicParts(transaction, machine, data.MacAddressList);
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// isGetPowerStatus is evaluated against the machine as it is on entry, before the UUID or
        /// name is changed below.
        /// </summary>
        internal static void UpdateMachineModel(Machine machine, DpmLibWrapper.DpmTgtData data)
        {
            bool isGetPowerStatus = Utility.IsGetPowerStatus(machine);

            // Update machine UUID.
            if (data.Uuid != string.Empty && machine.Uuid == Guid.Empty)
            {
                Guid uuid = Guid.Empty;
                // If the text does not convert, uuid stays Guid.Empty and the machine keeps its
                // empty UUID.
                if (Utility.TryConvert(data.Uuid, ref uuid))
                {
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        // Protected machines never receive a UUID from DPM. The transaction is
                        // never committed and only serves the UuidCheck call.
                        if (!machine.ProtectFlag && Utility.UuidCheck(uuid, transaction))
                        {
                            DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, 
                                "Update UUID:" + uuid.ToString(), 
                                "UpdateMachineModel");
                            machine.Uuid = uuid;
                        }
                    }
                }
            }

            // DPM-only machines take name, power and OS status from DPM and return early, so the
            // isGetPowerStatus branch below never runs for them.
            if (Utility.IsManagedOnlyByDpm(machine))
            {
                // Update machine name.
                DpmProviderLog.Trace(
                    DpmProviderLog.FunctionType.COLLECT, 
                    "Update ServerName:" + data.ServerName, 
                    "UpdateMachineModel");
                machine.Name = Utility.GetMachineName(data);

                // Update machine power status.
                if (machine.PowerStatus == PowerStatus.Initializing &&
                    Utility.GetPowerStatus(data.PowerStatus) == PowerStatus.Off)
                {
                    //If Find it, and the state is off, then the state can not be on. (VMY-3126)
                    machine.PowerStatus = PowerStatus.Unknown;
                }
                else
                {
                    // Otherwise the mapped DPM power status is stored directly. The exception
                    // above is a machine still Initializing whose DPM status maps to Off; it is
                    // stored as Unknown instead.
                    machine.PowerStatus = Utility.GetPowerStatus(data.PowerStatus);
                }
                // Update machine operating system status.
                machine.OperatingSystemStatus = Utility.GetOperatingSystemStatus(data.PowerStatus);
                return;
            }

            // Other machines get only their OS status from DPM. Their name and power status are
            // left unchanged.
            if (isGetPowerStatus)
            {
                //OperatingSystemStatus will be On/Off
                DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT,
                                     "Machine is not VM. Update OperatingSystemStatus:" +
                                     data.ServerName,
                                     "UpdateMachineModel");
                machine.OperatingSystemStatus = Utility.GetOperatingSystemStatus(data.PowerStatus);
            }
        }

        /// <summary>
        /// A machine qualifies only with the Host or Agent bit set and the Fortigate bit clear.
        /// Example: Type = Host | Fortigate gives false.
        /// </summary>
        internal static bool IsRefreshTarget(Machine machine)
        {
            if ((machine.Type & (Define.Host | Define.Agent)) ==
                0)
            {
                return false;
            }
            if ((machine.Type & Define.Fortigate) != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the dpm manager related machine.
        /// </summary>
        /// <param name="machine">Related machine to dpm manager.</param>
        /// <param name="managerType">Type of dpm manager.</param>
        /// <returns>Related dpm manager. If not found then return null.</returns>
        internal static Manager GetDpmManager(Machine machine, ManagerType managerType)
        {
            using(Transaction transaction = Cmdb.Default.GetTransaction())
            {
                var managerDao = transaction.GetDao<Dao.Manager>();
                
                // Returns the first manager the enumeration yields. Leaving the loop early still
                // disposes the transaction through the using block.
                foreach(var manager in managerDao.Enumerate(machine, managerType))
                {
                    return manager;
                }
            }            

            return null;
        }

        /// <summary>
        /// Add / delete installed software data.
        /// </summary>
        /// <param name="dpmTgtData">DPM Target machine data</param>
        /// <param name="machine">Entity of Machine</param>
        private void UpdateInstalledSoftware(
            ZenvoNor.Provider.DpmProvider.DpmLibWrapper.DpmTgtData dpmTgtData, 
            Machine machine)
        {
            // Existing records are keyed by name, so two CMDB records of the same type with the
            // same name would make Add throw an ArgumentException.
            Dictionary<string, InstalledSoftware> OSList = new Dictionary<string, InstalledSoftware>();
            Dictionary<string, InstalledSoftware> AppList = new Dictionary<string, InstalledSoftware>();
            // With this flag, the finally block exits the monitor only if Enter actually acquired
            // it.
            bool lockTaken = false;
            try
            {
                // Obtain lock to update installed software information.
                Monitor.Enter(ManagerOperation.InstalledSoftwareLock, ref lockTaken);

                // xClient4.4では、DPMをインストールしていない場合には、
                // ゲストOSのソフトウェア名が取得できないので、処理しないようにする。
                if (Utility.IsEsxiServer(machine))
                    return;

                // The ESXi return above happens inside the try, so the outer finally still
                // releases the lock.
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    var softwareDao = transaction.GetDao<Dao.InstalledSoftware>();
                    
                    // Records of any type other than OperatingSystem or Application are left out
                    // of both dictionaries and are never deleted here.
                    foreach (InstalledSoftware data in softwareDao.Enumerate(machine))
                    {
                        if (data.Type == SoftwareType.OperatingSystem) OSList.Add(data.Name, data);
                        else if (data.Type == SoftwareType.Application) AppList.Add(data.Name, data);
                    }
                }
                // Both helpers return true whenever they finish, so hasChanged stays false only if
                // the first Add throws.
                bool hasChanged = false;
                try
                {
                    // Add must run before Delete, because Add removes names DPM still reports from
                    // the dictionaries and leaves only stale records. Example: CMDB holds {A, B}
                    // and DPM reports {B, C}; Add creates C and drops B from the dictionary, then
                    // Delete removes A.
                    hasChanged |= AddInstalledSoftware(dpmTgtData.HFNameList, SoftwareType.OperatingSystem, OSList, machine);
                    hasChanged |= AddInstalledSoftware(dpmTgtData.AppNameList, SoftwareType.Application, AppList, machine);
                    hasChanged |= DeleteInstalledSoftware(OSList, machine.Name);
                    hasChanged |= DeleteInstalledSoftware(AppList, machine.Name);
                }
                finally 
                {
                    if (hasChanged)
                        Utility.UpdateLastCollectSoftwareTime(machine);
                }

                // Runs only after the software reconciliation has finished, while the lock is
                // still held.
                if (Utility.IsKvm(machine.Type))
                    Utility.UpdateOsName(machine, dpmTgtData);
            }
            finally
            {
                if(lockTaken)
                    Monitor.Exit(ManagerOperation.InstalledSoftwareLock);
            }
        }
        
        /// <summary>
        /// A null dpmNameList makes the foreach throw.
        /// </summary>
        private bool AddInstalledSoftware(string[] dpmNameList, SoftwareType type, Dictionary<string, InstalledSoftware> dbNameList, Machine machine)
        {
            using (Transaction tx = Cmdb.Default.GetTransaction())
            {
                Dao.InstalledSoftware dao = tx.GetDao<Dao.InstalledSoftware>();
                List<string> tempNameList = new List<string>();
                foreach (string name in dpmNameList)
                {
                    // Prevent deleting newly added records.
                    if (tempNameList.Contains(name)) continue;
                    // Without this list, a name reported twice that matched a CMDB record would be
                    // removed from dbNameList the first time. The second time it would no longer
                    // be found there and would be created again.
                    tempNameList.Add(name);
    
                    // Check no exist in database.
                    if (dbNameList.ContainsKey(name))
                    {
                        // Removing the name from the caller's dictionary marks the record as still
                        // present, so DeleteInstalledSoftware keeps it.
                        dbNameList.Remove(name);
                        continue;
                    }

                    //  Entry Installed Software
                    InstalledSoftware software = new InstalledSoftware();
                    software.TargetId = machine.Identifier;
                    software.Type = type;
                    software.Name = name;
                    dao.Create(software);
                }
                tx.Commit();
                // Returns true even when no record was created.
                return true;
            }
        }

        private bool DeleteInstalledSoftware(Dictionary<string, InstalledSoftware> dbNameList, string machineName)
        {
            using (Transaction tx = Cmdb.Default.GetTransaction())
            {
                Dao.InstalledSoftware dao = tx.GetDao<Dao.InstalledSoftware>();
                foreach (KeyValuePair<string, InstalledSoftware> pair in dbNameList)
                {
                    // Deletes every entry that AddInstalledSoftware did not remove, meaning
                    // records DPM no longer reports.
                    dao.Delete(pair.Value);
                }
                tx.Commit();
                return true;
            }
        }

        #endregion

        #region === Private Variable ===
        /// <summary>
        /// The largest number of machines sent to one UpdateMachines call.
        /// </summary>
        private const int MaxCount = 64;

        private CollectTargetMap collectTargetRequest;
        private CollectTargetMap collectTargetCompleted;
        /// <summary>
        /// The copy made in the constructor. It is read only by SortMachines.
        /// </summary>
        private Model.Machine[] targetMachines;
        private List<Machine> completedMachines = new List<Machine>();

        /// <summary>
        /// Recomputed on every access by summing the per-manager lists, so it counts duplicate
        /// entries as well.
        /// </summary>
        private int TargetMachineCount
        {
            get
            {
                int targetMachineCount = 0;
                foreach(var m in managedMachines)
                {
                    targetMachineCount += m.Value.Count;
                }
                return targetMachineCount;
            }
        }
        /// <summary>
        /// Filled by SortMachines and keyed by manager Identifier; managedMachines uses the same
        /// keys.
        /// </summary>
        private Dictionary<Guid, Manager> dpmManagers = new Dictionary<Guid, Manager>();
        private Dictionary<Guid, List<Machine>> managedMachines = new Dictionary<Guid, List<Machine>>();
        /// <summary>
        /// When false, no reservation is attempted and machines are updated directly.
        /// </summary>
        private bool reserveFlag;
        #endregion
    }
}

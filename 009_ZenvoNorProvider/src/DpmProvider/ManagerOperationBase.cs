/*
 * Base class for DpmProvider operations that change manager, machine, physical group and scenario
 * records through DAOs taken from a shared Transaction. The session must be set through Session
 * before any DAO-using method runs, because they all call session.GetDao. CreateMachine,
 * Disconnect and DeleteManager add MachineAdd, MachineDel and ScenarioDel entries to ModifyInfos
 * as they change records. CreateModifyInfosMessage later turns those entries into text by indexing
 * ResourceMsg with each entry's type. PutManagementLog writes only when a MonitorEvent has been
 * assigned.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Manager = ZenvoNor.Model.Manager;
using Scenario = ZenvoNor.Model.Scenario;

namespace ZenvoNor.Provider.DpmProvider
{
    using Machine = ZenvoNor.Model.Machine;
    /// <summary>
    /// DpmProvider に使用される、operation の基底クラスです。
    /// </summary>
    internal abstract class ManagerOperationBase
    {
        protected string OwnerName;

        /// <summary>
        /// CreateModifyInfosMessage picks a format string by the numeric value of
        /// ModifyInfo.ModifyType, so reordering this array changes which message each change type
        /// gets.
        /// </summary>
        private readonly string[] ResourceMsg = new String[]
                                                    {
                                                        Resources.PVM_DPM_MOD_MACHINE_ADD,
                                                        Resources.PVM_DPM_MOD_MACHINE_DEL,
                                                        Resources.PVM_DPM_MOD_MACHINE_NAME,
                                                        Resources.PVM_DPM_MOD_MACHINE_OS,
                                                        Resources.PVM_DPM_MOD_MACHINE_POWER,
                                                        Resources.PVM_DPM_MOD_SCENARIO_ADD,
                                                        Resources.PVM_DPM_MOD_SCENARIO_DEL,
                                                        Resources.PVM_DPM_MOD_INSTALLEDSPFTWARE_ADD,
                                                        Resources.PVM_DPM_MOD_INSTALLEDSPFTWARE_DEL,
                                                        Resources.PVM_DPM_MOD_SCENARIOIMG_ADD1,
                                                        Resources.PVM_DPM_MOD_SCENARIOIMG_DEL1
                                                    };

        /// <summary>
        /// When true, Disconnect stops once the group location is cleared and the lost state is
        /// set, so the machine is neither detached nor deleted.
        /// </summary>
        protected bool isRefresh = false;

        /// <summary>
        /// Holds change records for the whole operation; nothing in this class clears it.
        /// </summary>
        private List<ModifyInfo> modifyInfos = new List<ModifyInfo>();

        /// <summary>
        /// Used by every DAO-using method here except DeleteManager, whose parameter of the same
        /// name hides this field.
        /// </summary>
        protected Transaction session;

        private DpmMonitorEvent monitorEvent;

        /// <summary>
        /// このオブジェクトのトランザクション情報を設定します。
        /// </summary>
        internal Transaction Session
        {
            set { session = value; }
        }

        /// <summary>
        /// The getter is private, so derived classes can assign the event but only PutManagementLog
        /// reads it.
        /// </summary>
        protected DpmMonitorEvent MonitorEvent
        {
            private get { return monitorEvent; }
            set { monitorEvent = value; }
        }

        protected List<ModifyInfo> ModifyInfos
        {
            get { return modifyInfos; }
            set { modifyInfos = value; }
        }

        /// <summary>
        /// A null or all-zero address is treated as no address and leaves the machine unchanged.
        /// Otherwise the primary NIC is updated only when Utility.CheckMacAddress accepts the
        /// address for this machine.
        /// </summary>
        protected void UpdateMacAddress(Machine machine, string address)
        {
            if (address == null || address == "00:00:00:00:00:00")
            {
                address = null;
                return;
            }

            if (!Utility.CheckMacAddress(machine, address, session))
            {
                return;
            }

            Utility.UpdatePrimaryNicParts(machine, address, session);
        }

        protected void UpdateMacAddress(Machine machine, string address, string[] addressList)
        {
            // The primary address is handled first, with the same null and all-zero rules, before
            // the other addresses are applied.
            UpdateMacAddress(machine, address);

            if (addressList == null)
            {
                return;
            }

            // Any exception while updating the other NICs is caught and discarded, so a primary
            // NIC update already made stays in place and the caller carries on.
            try
            {
                Utility.UpdateOtherNicParts(machine, addressList, session);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns false at the first machine under the manager that is running or executing, and
        /// logs its name. A manager with no machines returns true.
        /// </summary>
        protected bool CanDelete(Manager target)
        {
            Dao.Machine machineDao = session.GetDao<Dao.Machine>();
            foreach (Machine machine in machineDao.Enumerate(target))
            {
                if (machine.RunningStatus == RunningStatus.Running ||
                    machine.ExecuteStatus == ExecuteStatus.Executing)
                {
                    DpmProviderLog.Warning(Utility.GetMethodName(),
                        Utility.GetServerName(machine) + " status is runnning or execute:");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a new, not yet provisioned machine record from DPM target data and stores the DPM
        /// group path under DPM_GroupLocation, then creates it and records a MachineAdd entry.
        /// </summary>
        protected void CreateMachine(DpmTgtData targetInfo, Machine machine)
        {
            machine.Name = Utility.GetMachineName(targetInfo);
            machine.Number = 0;
            machine.ManagedStatus = ManagedStatus.NotProvisioned;
            machine.ManagedSubStatus = ManagedSubStatus.NotProvisioned;
            Guid uuid = Guid.Empty;
            // The Uuid is set only when the text converts; otherwise the machine keeps whatever
            // Uuid it already had.
            if (Utility.TryConvert(targetInfo.Uuid, ref uuid))
            {
                machine.Uuid = uuid;
            }
            machine.PowerStatus = Utility.GetPowerStatus(targetInfo.PowerStatus);
            // Both power and operating system status are derived from the target's PowerStatus
            // value.
            machine.OperatingSystemStatus = Utility.GetOperatingSystemStatus(targetInfo.PowerStatus);
            machine.MaintenanceStatus = MaintenanceStatus.None;
            machine.ExtendedParameters["DPM_GroupLocation"] = targetInfo.GroupPath;

            Dao.Machine machineDao = session.GetDao<Dao.Machine>();
            machineDao.Create(machine);

            ModifyInfos.Add(new ModifyInfo(ModifyInfo.ModifyType.MachineAdd, Utility.GetServerName(machine.Name)));
        }

        /// <summary>
        /// Reserves the machine identifier for OwnerName so that two operations do not change the
        /// same machine at once. If another owner already holds the reservation, the method logs
        /// that owner and returns without changing anything.
        /// </summary>
        protected void Disconnect(Manager manager, Machine machine)
        {
            var reservation = new Reservation(MappedFileMode.Master);
            var res = new Model.Reservation(machine.Identifier, OwnerName);

            if (!reservation.TryCreate(res))
            {
                var ret = reservation.Read(machine.Identifier);
                DpmProviderLog.Error("Disconnect", "reservation.Owner is " + ret.Owner);
                return;
            }
            var methodName = Utility.GetMethodName();
            // The finally block releases the reservation on every exit path once it has been
            // acquired.
            try
            {
                var machineDao = session.GetDao<Dao.Machine>();
                var managerDao = session.GetDao<Dao.Manager>();

                // The machine may have been removed since the caller read it; in that case nothing
                // more is done.
                if (machineDao.Read(machine.Identifier) == null)
                {
                    DpmProviderLog.Trace(methodName,
                        string.Format("Machine({0}) machineDao.Read() is null", Utility.GetServerName(machine)));
                    return;
                }

                // The group location is removed and saved before the lost check, so even the
                // refresh path clears it.
                machine.ExtendedParameters.Remove("DPM_GroupLocation");
                machineDao.Update(machine);
                var lostFlag = Utility.SetLostPhysicalModel(session, machine);
                if (isRefresh)
                {
                    return;
                }

                // A machine that is not lost and is still managed by another manager is kept. Its
                // ServerRoot, VolumePackage and ClientPackage type flags are cleared, and only its
                // link to this manager is removed.
                if (!lostFlag && Utility.IsManagedExceptManager(machine, manager))
                {
                    machine.Type &= ~(MachineType.ServerRoot | MachineType.VolumePackage | MachineType.ClientPackage);
                    machineDao.Update(machine);

                    var machines = new MachineCollection {machine};
                    machineDao.Disconnect(manager, machines);

                    DpmProviderLog.Information(methodName,
                                               string.Format("Disconnect machine({0}) to manager({1})",
                                                             Utility.GetServerName(machine),
                                                             manager.IpAddress.ToString()));
                    return;
                }

                // Otherwise the machine would be deleted. If it is still running, it is marked
                // delete-pending instead and no MachineDel entry is recorded.
                if (machineDao.IsRunning(machine))
                {
                    DpmProviderLog.Trace(methodName,
                        string.Format("Manager({0}) Machine({1}) is Running", Utility.GetManagerName(manager),
                            Utility.GetServerName(machine)));
                    Utility.SetDeletePending(session, machine);
                    return;
                }

                machineDao.Delete(machine);

                ModifyInfos.Add(new ModifyInfo(ModifyInfo.ModifyType.MachineDel, Utility.GetServerName(machine.Name)));
                DpmProviderLog.Information(methodName, string.Format("Delete machine({0})", Utility.GetServerName(machine)));
            }
            finally
            {
                reservation.Delete(res);
            }
        }

        /// <summary>
        /// Works in three passes (machines, physical groups, then scenarios) and deletes the
        /// manager last. Items that are also linked to another manager are detached; all others are
        /// deleted. Any exception is logged and false is returned; changes already made through the
        /// session are not undone here.
        /// </summary>
        protected bool DeleteManager(Manager manager, Transaction session)
        {
            var methodName = Utility.GetMethodName();
            try
            {
                var machineDao = session.GetDao<Dao.Machine>();
                var managerDao = session.GetDao<Dao.Manager>();
                var machines = new MachineCollection();
                foreach (var machine in machineDao.Enumerate(manager))
                {
                    var flag = false;
                    // The flag becomes true when any other manager links to the machine. Example:
                    // deleting manager A for a machine linked to A and B detaches it, while a
                    // machine linked only to A is deleted.
                    foreach (var m in managerDao.Enumerate(machine))
                    {
                        if (!m.Identifier.Equals(manager.Identifier))
                        {
                            flag = true;
                            break;
                        }
                    }

                    if (flag)
                    {
                        machine.Type &= ~(MachineType.ServerRoot | MachineType.VolumePackage | MachineType.ClientPackage);
                        machine.ExtendedParameters.Remove("DPM_GroupLocation");
                        machineDao.Update(machine);
                        machines.Add(machine);
                    }
                    else
                    {
                        machineDao.Delete(machine);

                        ModifyInfos.Add(new ModifyInfo(ModifyInfo.ModifyType.MachineDel,
                                                       Utility.GetServerName(machine.Name)));
                    }
                }
                // All shared machines are detached from the manager in a single Disconnect call.
                if (machines.Count > 0)
                {
                    machineDao.Disconnect(manager, machines);
                }

                var physicalGroupDao = session.GetDao<Dao.PhysicalGroup>();
                var physicalGroups = new PhysicalGroupCollection();
                // Physical groups follow the same shared-or-delete rule as machines, but no
                // ModifyInfo entry is recorded for them.
                foreach (var physicalGroup in physicalGroupDao.Enumerate(manager))
                {
                    var flag = false;
                    foreach (var m in managerDao.Enumerate(physicalGroup))
                    {
                        if (!m.Identifier.Equals(manager.Identifier))
                        {
                            flag = true;
                            break;
                        }
                    }

                    if (flag)
                    {
                        physicalGroups.Add(physicalGroup);
                    }
                    else
                    {
                        physicalGroupDao.Delete(physicalGroup);
                    }
                }
                if (physicalGroups.Count > 0)
                {
                    physicalGroupDao.Disconnect(manager, physicalGroups);
                }

                var scenarioDao = session.GetDao<Dao.Scenario>();
                var scenarioImageDao = session.GetDao<Dao.ScenarioImage>();

                foreach (var scenario in scenarioDao.Enumerate(manager))
                {
                    // Scenario images are deleted before their scenario, and each deleted scenario
                    // is recorded as a ScenarioDel entry with its name.
                    foreach (var scenarioImage in scenarioImageDao.Enumerate(scenario))
                    {
                        scenarioImageDao.Delete(scenarioImage);
                    }

                    scenarioDao.Delete(scenario);
                    ModifyInfos.Add(new ModifyInfo(ModifyInfo.ModifyType.ScenarioDel, scenario.Name));
                }

                // The manager row is deleted only after every dependent record has been deleted or
                // detached.
                managerDao.Delete(manager);

                return true;
            }
            catch (Exception e)
            {
                DpmProviderLog.Error(methodName, "ERROR DeleteManager:" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns false while any machine or any scenario still enumerates under the manager.
        /// </summary>
        private bool CanDeleteManager(Transaction session, Manager manager)
        {
            // 配下に物理サーバが存在するか
            if (HasMachine(session, manager))
            {
                return false;
            }
            // 使用しているシナリオが存在するか
            if (HasScenario(session, manager))
            {
                return false;
            }
            return true;
        }

        private bool HasMachine(Transaction session, Manager manager)
        {
            var machineDao = session.GetDao<Dao.Machine>();
            // Copies the enumeration into a list only to count it; one or more machines gives
            // true.
            var machines = new List<Machine>(machineDao.Enumerate(manager));

            if (machines.Count > 0)
            {
                return true;
            }
            return false;
        }

        private bool HasScenario(Transaction session, Manager manager)
        {
            var scenarioDao = session.GetDao<Dao.Scenario>();
            // Scenarios are counted the same way; one or more gives true.
            var scenarios = new List<Scenario>(scenarioDao.Enumerate(manager));

            if (scenarios.Count > 0)
            {
                return true;
            }
            return false;
        }

        #region DPM_CallProvider compatible code

        /// <summary>
        /// 他プロバイダから DpmProvider のメソッド呼び出しの為に
        /// consoleUrl から接続するリモート DPM で該当する Scheme(http/https) の
        /// エンドポイントを取得する。
        /// </summary>
        /// <param name="managers">登録されている全 DPM</param>
        /// <param name="target">接続先の DPM 情報</param>
        /// <returns>対象のエンドポイントが存在するか</returns>
        protected static bool IsExist(ZenvoNor.Provider.DpmProvider.DpmLibWrapper.DpmWebSvCon[] managers, Manager target)
        {
            // A registered endpoint matches when its port and protocol code match and its web
            // service name equals the target's IP address string. A URL scheme other than http or
            // https makes GetDpmProtocol throw, and that exception leaves this method. An empty
            // array returns false.
            foreach (var m in managers)
            {
                if (m.PortNo == target.PortNo &&
                    m.WebSvName == target.IpAddress.ToString() &&
                    m.CommPro == GetDpmProtocol(target.Url.Scheme))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 他プロバイダから DpmProvider のメソッド呼び出しの為に
        /// consoleUrl から接続するリモート DPM で該当する Scheme(http/https) の
        /// エンドポイントを取得する。
        /// </summary>
        /// <param name="managers">登録されている全 DPM</param>
        /// <param name="manager">接続先の DPM 情報</param>
        /// <returns>対象のエンドポイントが存在するか</returns>
        protected static bool IsExist(ZenvoNor.Provider.DpmProvider.DpmLibWrapper.DpmWebSvCon[] managers, ZenvoNor.Provider.DpmProvider.DpmLibWrapper.DpmWebSvCon manager)
        {
            // Compares port, web service name and protocol code directly, with no URL conversion.
            foreach (var m in managers)
            {
                if (m.PortNo == manager.PortNo &&
                    m.WebSvName == manager.WebSvName &&
                    m.CommPro == manager.CommPro)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// JobMonitor or ManagementLog に指定したメッセージを格納します。
        /// </summary>
        /// <param name="message">格納するメッセージ。</param>
        protected void PutManagementLog(string message)
        {
            // With no monitor event, nothing is written, not even the trace line.
            if (MonitorEvent == null)
            {
                return;
            }

            ManagementLog.InformationLog(MonitorEvent.EventNumber,
                EventHistoryLevel.PageAdmin, message);

            DpmProviderLog.Trace(OwnerName + ".PutManagementLog",
                                               "PutManagementLog:" + message);
        }

        /// <summary>
        /// This is a lazy iterator, so it reads modifyInfos only when enumerated, and adding
        /// entries to the list during enumeration makes List throw. An entry whose formatting
        /// throws, for example because its type value has no slot in ResourceMsg, is traced and
        /// skipped instead of being yielded.
        /// </summary>
        protected IEnumerable<string> CreateModifyInfosMessage()
        {
            foreach (var info in modifyInfos)
            {
                var message = string.Empty;
                try
                {
                    message = string.Format(ResourceMsg[(int)info.Type], info.Param);
                }
                catch (Exception e)
                {
                    DpmProviderLog.Trace(OwnerName + ".CreateModifyInfosMessage",
                                                       "string.Format throw exception:" + e.Message);
                    continue;
                }
                yield return message;
            }
        }

        /// <summary>
        /// Maps "http" to 0 and "https" to 1 with a case-sensitive match; any other value,
        /// including null, throws a plain Exception.
        /// </summary>
        protected static uint GetDpmProtocol(string protocol)
        {
            switch (protocol)
            {
                case "http": return 0;
                case "https": return 1;
                default: throw new Exception();
            }
        }
    }
}

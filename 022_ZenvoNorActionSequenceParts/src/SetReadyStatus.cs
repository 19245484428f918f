/*
 * Sets a machine, and its linked physical or logical counterpart when one exists, to the Ready
 * hardware status as one step of an action sequence. Invoke finds the counterpart and reserves
 * both machines, retrying once a second. It then rereads them, writes Ready for both in one
 * transaction, and refreshes power and OS state. That refresh goes through
 * SetPowerStatusAndManagerStatus when the target's type carries the OutbandScenario flag, and
 * through SetPowerStatus otherwise. Machines not already Ready or Maintenance must first pass a
 * licence check, and a failed check restores the earlier statuses. The fields relationMachine and
 * checkFlag carry the counterpart choice from Invoke into the helpers and the log writer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using InformationCollect = ZenvoNor.InformationCollect;
using ZenvoNor.ActionSequence;
using ZenvoNor.Provider;
using Cmdb = ZenvoNor.ConfigurationManagement.Cmdb;
using CmdbDao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor;
using Microsoft.Win32;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;

namespace ZenvoNor.ActionSequence.Parts
{
    using TargetRegionTypeInfo = ZenvoNor.MachineType;
    /// <summary>
    /// SetReadyStatusEvent Class
    /// </summary>
    [Accessible]
    public class SetReadyStatus : PartBase
    {
        /// <summary>
        /// Key used both to read the input parameter from PartsParams and to publish the reread
        /// machine as this part's return value.
        /// </summary>
        private const string MACHINE = "Machine";

        /// <summary>
        /// Reservation of the target, taken in Invoke's first retry loop and released in its
        /// finally block.
        /// </summary>
        private ReserveResource lockObject = null;
        private ReserveResource relationLockObject = null;
        /// <summary>
        /// Counterpart of the target: the physical machine for a logical target, the logical
        /// machine or null for a physical target.
        /// </summary>
        private Machine relationMachine = null;
        /// <summary>
        /// Decides which machine the licence check and the power refresh run against; stays false
        /// for logical targets.
        /// </summary>
        private bool checkFlag = false;

        public SetReadyStatus()
        {
            base.PartsDescription = Resource.SetReadyStatus_PartsDescription;
            // Registers the Machine parameter's description under the same key that Invoke later
            // reads, with its expected type added to ParamKeyList below.
            base.PartsParamsDescription.Add(SetReadyStatus.MACHINE,
                new PartBase.ParamsDescription(Resource.SetReadyStatus_ParamDescription_Machine, true));

            base.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, System.Type>(SetReadyStatus.MACHINE, typeof(Machine)));

            base.AddConstraint(PartBase.ConstraintKind.ConstraintReservePhysicalServerOrLogicalServer);

            base.EventStart  = 3268;
            base.EventEnd    = 3269;
            base.EventCancel = 3270;
            base.EventError  = 3271;
        }

        public override void Invoke()
        {
            // The as cast yields null both when the parameter is missing and when it is not a
            // Machine, so the next check covers both cases.
            Machine target = base.PartsParams[SetReadyStatus.MACHINE] as Machine;

            if (target == null)
            {
                base.ThrowArgumentNullException(SetReadyStatus.MACHINE);
            }

            // A logical machine must have a physical counterpart, otherwise the step fails. For
            // a physical machine the counterpart is optional.
            if ((target.MachineSubType & MachineSubType.Logical) == MachineSubType.Logical)
            {
                // This transaction is only read from and is never committed.
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    CmdbDao.Machine machineDao = tran.GetDao<CmdbDao.Machine>();
                    relationMachine = machineDao.ReadPhysical(target);
                }
                if (relationMachine == null)
                {
                    base.ThrowFailStatusException(Resource.Search_FaildToGetPSFromLS);
                }
            }
            else
            {
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    CmdbDao.Machine machineDao = tran.GetDao<CmdbDao.Machine>();
                    relationMachine = machineDao.ReadLogical(target);
                }
                if (relationMachine != null)
                {
                    checkFlag = true;
                }
            }

            try
            {
                // ReserveResource signals a machine held elsewhere with InvalidOperationException;
                // the loop sleeps one second and retries with no time limit, leaving only through
                // success or cancellation.
                for (; ; )
                {
                    if (base.IsCanceled)
                    {
                        base.ThrowCancelException();
                    }

                    try
                    {
                        lockObject = new ReserveResource(new ModelBase[] { target });

                        if (target != null)
                        {
                            base.Logger(DLevel.DEBUG, "Succeeded to lock machine {0}", target.Identifier);
                        }
                        break;
                    }
                    catch (InvalidOperationException)
                    {
                        base.Logger(DLevel.DEBUG, "failed to get ReserveResource, waiting. ");
                        Thread.Sleep(1000);
                    }
                }

                // The counterpart is reserved only after the target, and both reservations are
                // held together until the finally block.
                if (relationMachine != null)
                {
                    for (; ; )
                    {
                        if (base.IsCanceled)
                        {
                            base.ThrowCancelException();
                        }

                        try
                        {
                            relationLockObject = new ReserveResource(new ModelBase[] { relationMachine });

                            if (relationMachine != null)
                            {
                                base.Logger(DLevel.DEBUG, "Succeeded to lock relationMachine {0}", relationMachine.Identifier);
                            }
                            break;
                        }
                        catch (InvalidOperationException)
                        {
                            base.Logger(DLevel.DEBUG, "failed to get ReserveResource, waiting. ");
                            Thread.Sleep(1000);
                        }
                    }
                }

                // Rereads the target after locking, so the status, type and identity used below
                // come from the store rather than from the parameter object.
                target = DataAccess.Machine.Read(target.Identifier);
                if (target == null)
                {
                    base.ThrowFailOperationException(string.Format(Resource.DataRead_InformationNotFound, MACHINE));
                }

                base.SetReturnValue(SetReadyStatus.MACHINE, target);

                HardwareStatus beforeHardwareStatus = target.HardwareStatus;
                // Unknown is only a placeholder; it is read back only when a counterpart exists,
                // and in that case it is overwritten first.
                HardwareStatus relationBeforeHardwareStatus = HardwareStatus.Unknown;
                if (relationMachine != null)
                {
                    relationMachine = DataAccess.Machine.Read(relationMachine.Identifier);
                    if (relationMachine == null)
                    {
                        base.ThrowFailOperationException(string.Format(Resource.DataRead_InformationNotFound, "relationMachine"));
                    }
                    relationBeforeHardwareStatus = relationMachine.HardwareStatus;
                }
                // Both Ready writes share one transaction and one Commit, so the target and
                // counterpart are stored together.
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    CmdbDao.Machine machineDao = tran.GetDao<CmdbDao.Machine>();

                    target.HardwareStatus = HardwareStatus.Ready;
                    machineDao.Update(target);

                    if (relationMachine != null)
                    {
                        relationMachine.HardwareStatus = HardwareStatus.Ready;
                        machineDao.Update(relationMachine);
                    }

                    tran.Commit();
                }
                base.UpdateManagedVmVMServerStatus(target, relationMachine);

                // A machine that was already Ready or Maintenance skips the licence check. Its
                // power state is still refreshed and the log is written before returning, and the
                // finally block releases the locks afterwards.
                if (beforeHardwareStatus == HardwareStatus.Ready ||
                    beforeHardwareStatus == HardwareStatus.Maintenance)
                {
                    if ((target.Type & TargetRegionTypeInfo.OutbandScenario) == TargetRegionTypeInfo.OutbandScenario)
                    {
                        // checkFlag is set only when a physical target has a counterpart. In
                        // that case the counterpart is the machine whose power, connection and
                        // licence are checked, while the target keeps the Ready status and the log
                        // entry.
                        if (checkFlag)
                        {
                            SetPowerStatusAndManagerStatus(relationMachine);
                        }
                        else
                        {
                            SetPowerStatusAndManagerStatus(target);
                        }
                    }
                    else
                    {
                        if (checkFlag)
                        {
                            SetPowerStatus(relationMachine);
                        }
                        else
                        {
                            SetPowerStatus(target);
                        }
                    }
                    WriteOperationTargetLog(target);
                    return;
                }

                // The licence is confirmed against the same machine that later gets the power
                // refresh: the counterpart when checkFlag is set, otherwise the target.
                try
                {
                    if (!checkFlag)
                    {
                        LicenseUtility.Confirm(this, target);
                    }
                    else
                    {
                        LicenseUtility.Confirm(this, relationMachine);
                    }
                }
                catch (Exception e)
                {
                    // Any licence failure is logged, the statuses captured before Ready was
                    // written are restored in a new transaction, and the original exception is
                    // rethrown unchanged.
                    base.Logger(DLevel.ERROR, e.GetType().Name);
                    base.Logger(DLevel.ERROR, e.Message);

                    target.HardwareStatus = beforeHardwareStatus;
                    using (Transaction tran = Cmdb.Default.GetTransaction())
                    {
                        CmdbDao.Machine machineDao = tran.GetDao<CmdbDao.Machine>();
                        machineDao.Update(target);

                        if (relationMachine != null)
                        {
                            relationMachine.HardwareStatus = relationBeforeHardwareStatus;
                            machineDao.Update(relationMachine);
                        }

                        tran.Commit();
                    }
                    base.UpdateManagedVmVMServerStatus(target, relationMachine);
                    throw;
                }

                // Reached only after a successful licence check; the machine choice matches the
                // early-return branch above.
                if ((target.Type & TargetRegionTypeInfo.OutbandScenario) == TargetRegionTypeInfo.OutbandScenario)
                {
                    if (checkFlag)
                    {
                        SetPowerStatusAndManagerStatus(relationMachine);
                    }
                    else
                    {
                        SetPowerStatusAndManagerStatus(target);
                    }
                }
                else
                {
                    if (checkFlag)
                    {
                        SetPowerStatus(relationMachine);
                    }
                    else
                    {
                        SetPowerStatus(target);
                    }
                }
            }
            finally
            {
                // Runs on success, cancellation and failure alike; either reservation may still be
                // null if its retry loop was never reached or never succeeded.
                if (lockObject != null)
                {
                    lockObject.Dispose();
                    if (target != null)
                    {
                        base.Logger(DLevel.DEBUG, "Succeeded to unlock machine {0}", target.Identifier);
                    }
                }
                if (relationLockObject != null)
                {
                    relationLockObject.Dispose();
                    if (relationMachine != null)
                    {
                        base.Logger(DLevel.DEBUG, "Succeeded to unlock relationMachine {0}", relationMachine.Identifier);
                    }
                }
            }

            // On this path the log is written after the reservations are released, whereas the
            // early-return path writes it while they are still held.
            WriteOperationTargetLog(target);
        }

        // 操作ログを書き込む
        private void WriteOperationTargetLog(Machine machine)
        {
            // Writes one entry for the given machine and a second one for the counterpart whenever
            // relationMachine is set.
            MachineLogTargetEventArgs args = new MachineLogTargetEventArgs(machine, StatusType.SetReadyStatus);
            CreateDescriptionLogTarget(this, args);
            if (relationMachine != null)
            {
                MachineLogTargetEventArgs relationArgs = new MachineLogTargetEventArgs(relationMachine, StatusType.SetReadyStatus);
                CreateDescriptionLogTarget(this, relationArgs);
            }
        }

        /// <summary>
        /// IsAlive refreshes the machine's power and OS status on the object itself. The method
        /// compares these with the values captured beforehand and saves only on change or when the
        /// event policy must be reset. It returns false on ArgumentException and rethrows
        /// DataAccessException; other exceptions propagate.
        /// </summary>
        private bool SetPowerStatus(Machine machine)
        {
            try
            {
                PowerStatus prevPowerStatus = machine.PowerStatus;
                OperatingSystemStatus prevOSStatus = machine.OperatingSystemStatus;
                base.Logger(DLevel.INFO, "Before IsAlive:machine={0}, PowerStatus={1}, OperatingSystemStatus={2}",
                      machine.Name, prevPowerStatus.ToString(), prevOSStatus.ToString());

                InformationCollect.InformationCollectors targetInformationCollectors = new InformationCollect.InformationCollectors();
                targetInformationCollectors.IsAlive(machine);
                // Cancellation can be raised inside the collector, so it is checked right after
                // IsAlive as well as by the part itself.
                if (targetInformationCollectors.IsCanceled)
                {
                    base.ThrowCancelException();
                }

                bool bUpdate = false;
                //クライアント電源連動OFF処理
                if (machine.EventPolicyStatus == EventPolicyStatus.UpdateReservation)
                {
                    // An UpdateReservation policy is switched back to UserSetting here, and this
                    // alone forces a save even when power and OS status did not change.
                    machine.EventPolicyStatus = EventPolicyStatus.UserSetting;
                    bUpdate = true;
                }

                //電源状態/OS状態が変化していればアップデートする
                if (prevPowerStatus != machine.PowerStatus || prevOSStatus != machine.OperatingSystemStatus)
                {
                    bUpdate = true;
                }

                if (bUpdate)
                {
                    DataAccess.Machine.Update(machine);
                }

                base.Logger(DLevel.INFO, "After IsAlive:machine={0}, PowerStatus={1}, OperatingSystemStatus={2}",
                      machine.Name, machine.PowerStatus.ToString(), machine.OperatingSystemStatus.ToString());
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (ZenvoNor.DataAccessException)
            {
                throw;
            }
        }

        /// <summary>
        /// Waits for the machine's manager to leave Connecting, then polls IsAlive, stores the
        /// observed connection status on the manager, and saves changed power and OS state. Both
        /// waits share one time budget.
        /// </summary>
        private bool SetPowerStatusAndManagerStatus(Machine machine)
        {
            // 180000 ms is three minutes, the budget used when the registry value cannot be read.
            const int defaultTimeout = 180000;

            try
            {
                PowerStatus prevPowerStatus = machine.PowerStatus;
                OperatingSystemStatus prevOSStatus = machine.OperatingSystemStatus;
                base.Logger(DLevel.INFO, "Before IsAlive:machine={0}, PowerStatus={1}, OperatingSystemStatus={2}",
                      machine.Name, prevPowerStatus.ToString(), prevOSStatus.ToString());

                //レジストリキーの値を取得し、接続状態を監視する時間を決定する
                int registTimeout = defaultTimeout, timeout = defaultTimeout;
                // The registry value is in seconds; for example, 60 becomes 60000 ms. On failure,
                // timeout keeps the default.
                if (GetRegistryKey(out registTimeout))
                {
                    timeout = registTimeout * 1000;//milliSec
                }

                var roopTime = 0;
                // The polling interval comes from the configured value in seconds, default 10, so
                // 10000 ms; with the default budget the first loop can sleep at most 18 times.
                var interval = base.GetDwordValue("GetConnection_Interval", 10) * 1000;//milliSec
                Manager manager = null;
                ConnectionStatus connectionStatus = ConnectionStatus.None;
                using (GetTargetGroupAndServerUtl getTargetVmsVmm = new GetTargetGroupAndServerUtl(this))
                {
                    // A machine with no manager fails the step, since the connection status has
                    // nowhere to be stored.
                    getTargetVmsVmm.GetVmsManager(machine, out manager);
                    if (manager == null)
                    {
                        base.ThrowFailOperationException(string.Format(Resource.DataRead_InformationNotFound, machine.Name));
                    }
                }
                //指定時間（３分）経過するまで、状態が「Authenticated」か「Connected」になるまで監視を続ける
                while (roopTime < timeout)
                {
                    if (base.IsCanceled)
                    {
                        base.ThrowCancelException();
                    }

                    // Only Connecting keeps the loop waiting; any other status, including None
                    // from a failed or unsupported query, ends it at once.
                    connectionStatus = GetConnectionStatus(manager);
                    if (connectionStatus == ConnectionStatus.Connecting)
                    {
                        Thread.Sleep(interval);
                        roopTime = roopTime + interval;
                        continue;
                    }
                    break;
                }

                // The budget ran out while the manager was still Connecting, so a non-dialog
                // warning carrying the last status is raised, but the step continues.
                if (roopTime >= timeout)
                {
                    StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(CultureInfo.InvariantCulture, Resource.SetManagerConnectionStatus_TimeOut, connectionStatus), EventHistoryLevel.WarnNonDialog, Progress));
                }

                // The alive loop continues the same roopTime. If connection polling took 60 of 180
                // seconds, up to 120 remain; if it used the whole budget, IsAlive still runs
                // exactly once.
                InformationCollect.InformationCollectors targetInformationCollectors = new InformationCollect.InformationCollectors();
                do
                {
                    if (base.IsCanceled)
                    {
                        base.ThrowCancelException();
                    }

                    bool alive = targetInformationCollectors.IsAlive(machine);
                    if (targetInformationCollectors.IsCanceled)
                    {
                        base.ThrowCancelException();
                    }
                    if (alive || roopTime >= timeout)
                    {
                        break;
                    }
                    Thread.Sleep(interval);
                    roopTime = roopTime + interval;
                } while (roopTime < timeout);

                // Retries the manager lock once a second while ReserveResourceException reports it
                // reserved. Any other exception raises a warning and gives up the update, leaving
                // the stored connection status unchanged.
                for (; ; )
                {
                    if (base.IsCanceled)
                    {
                        base.ThrowCancelException();
                    }

                    try
                    {
                        base.LockTarget.LockResource(((ModelBase)manager).ElementId, ASLockManager.LockAction.Modify, true);

                        Manager updatedManager = DataAccess.Manager.Read(((ModelBase)manager).ElementId);
                        // Stores the last polled status, which can still be Connecting when the
                        // first loop timed out.
                        updatedManager.ConnectionStatus = connectionStatus;

                        DataAccess.Manager.Update(updatedManager);
                        break;
                    }
                    catch (ReserveResourceException)
                    {
                        base.Logger(DLevel.WARN, "manager update failed because someone reserves it.");
                        Thread.Sleep(1000);
                    }
                    catch (Exception)
                    {
                        StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(CultureInfo.InvariantCulture, Resource.SetManagerConnectionStatus_Warning, connectionStatus), EventHistoryLevel.WarnNonDialog, Progress));
                        break;
                    }
                    finally
                    {
                        // The unlock runs after every attempt, whether or not the lock or the
                        // update succeeded.
                        base.LockTarget.UnlockResource(((ModelBase)manager).ElementId);
                    }
                }

                // Same save rule as in SetPowerStatus: policy reset or a changed power or OS
                // status.
                bool bUpdate = false;
                //クライアント電源連動OFF処理
                if (machine.EventPolicyStatus == EventPolicyStatus.UpdateReservation)
                {
                    machine.EventPolicyStatus = EventPolicyStatus.UserSetting;
                    bUpdate = true;
                }
                //電源状態/OS状態が変化していればアップデートする
                if (prevPowerStatus != machine.PowerStatus || prevOSStatus != machine.OperatingSystemStatus)
                {
                    bUpdate = true;
                }
                if (bUpdate)
                {
                    DataAccess.Machine.Update(machine);
                }

                base.Logger(DLevel.INFO, "After IsAlive:machine={0}, PowerStatus={1}, OperatingSystemStatus={2}",
                      machine.Name, machine.PowerStatus.ToString(), machine.OperatingSystemStatus.ToString());
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (ZenvoNor.DataAccessException)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns None when no operation supports this manager or when the operation reports an
        /// exception; errors are only logged, never thrown.
        /// </summary>
        private ConnectionStatus GetConnectionStatus(Manager manager)
        {
            var connectionStatus = ConnectionStatus.None;
            IGetConnectionStatus iOperation = OperationFactory.GetConnectionStatus(manager);
            if (iOperation == null)
            {
                PartsLog.Logger(DLevel.ERROR, "GetConnectionStatus {0} : not supported", manager.HostName);
                return connectionStatus;
            }
            iOperation.Invoke();
            if (iOperation.Exception != null)
            {
                // Falls back to an empty host name so the error log line still formats when
                // HostName is null.
                string hostname = "";
                if (manager.HostName != null)
                {
                    hostname = manager.HostName;
                }
                PartsLog.Logger(DLevel.ERROR, "GetConnectionStatus {0} : failed --> {1}", hostname, iOperation.Exception.Message);
                return connectionStatus;
            }
            connectionStatus = iOperation.ConnectionStatus;
            PartsLog.Logger(DLevel.DEBUG, "GetConnectionStatus {0} : {1}", manager.HostName, connectionStatus);
            return connectionStatus;
        }

        /// <summary>
        /// Reads the connection timeout in seconds from a read-only registry key. A missing key
        /// leaves key null, so GetValue throws; a missing value returns the placeholder string,
        /// which Convert.ToInt32 rejects. Every failure is caught and ends in false, with value set
        /// to -1.
        /// </summary>
        private bool GetRegistryKey(out int value)
        {
            try
            {
                const string registKeyName = "SOFTWARE\\CALTETIX\\PVM\\ActionSequence";
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(registKeyName, false))
                {
                    object regValue = key.GetValue("GetConnectionTimeout", "invalid value");
                    value = Convert.ToInt32(regValue);
                    return true;
                }
            }
            catch (Exception)
            {
                value = -1;
                return false;
            }
        }
    }
}

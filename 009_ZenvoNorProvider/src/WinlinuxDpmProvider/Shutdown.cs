/*
 * Shuts down one machine through the DPM library, then waits for it to power off. Worker first
 * skips machines the manager does not know and machines whose OS is already off. It then clears
 * the previous error state, sends the shutdown request while holding an update privilege, and
 * suspends on a ShutdownWatcher; WorkerResume runs when the watcher ends and completes the
 * operation. TgtMachine is set in the constructor, and both Machine and SupportCheckMachine return
 * it.
 */
namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using System;
    using ZenvoNor;
    using ZenvoNor.Model;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Provider.DpmProvider;
    using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;

    /// <summary>
    /// Shutdown class
    /// </summary>
    [ClassFeatureQualifier(TALTANORSupportFeatures.UpdatePowerAndOsStatus | TALTANORSupportFeatures.Shutdown)]
    class Shutdown : OperationBase, IShutdown, ISupportCheckMachine
    {
        private Machine TgtMachine;
        public Machine SupportCheckMachine
        {
            get
            {
                return this.TgtMachine;
            }
        }

        /// <summary>
        /// Shutdown constructor
        /// </summary>
        /// <param name="manager">Manager</param>
        /// <param name="machine">Machine</param>
        public Shutdown(Manager manager, Machine machine)
            : base(manager, true)
        {
            this.TgtMachine = machine;
            // The shutdown timeout setting is multiplied by 1000, so a setting of 300 becomes
            // 300000.
            this.Timeout = ZenvoNor.Provider.DpmProvider.DpmProviderSetting.ShutdownTimeout * 1000;
        }

        /// <summary>
        /// Shutdown work
        /// </summary>
        protected override void Worker()
        {
            string functionName = Utility.GetClassName();
            try
            {
                DpmProviderLog.Begin(functionName);
                DpmProviderLog.Manager(functionName, base.Manager);
                TargetOperation addressReferral = new TargetOperation(base.Manager, this.TgtMachine);
                string notify_msg;
                // The lookup is given both the UUID and the MAC address from TargetOperation; a
                // machine that is not found is reported, and Worker returns normally without a DPM
                // call or a watcher.
                if (ManagerOperation.IsMachineExist(base.Manager, this.TgtMachine.Uuid, addressReferral.MacAddress) == false)
                {
                    // Skip: Only for warning
                    notify_msg= string.Format(ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_SKIP_SHUTDOWN_MACHINE_NOT_EXIST,
                        Utility.GetServerName(this.TgtMachine.Name), base.Manager.ProductName ?? "null",
                        (base.Manager.IpAddress != null) ? base.Manager.IpAddress.ToString() : "null");
                    DpmProviderLog.Information(functionName, notify_msg);
                    NotifyMessage(EventHistoryLevel.Error, notify_msg);
                    return;
                }
                // A machine whose OS status is already Off is not shut down again; the skip is
                // notified at Information level and then raised as TargetNotRespondingException,
                // so, unlike the not-found case, the operation ends with an exception.
                if (addressReferral.OperatingSystemStatus == OperatingSystemStatus.Off)
                {
                    // Skip
                    DpmProviderLog.Information(functionName, "OUT already off");
                    this.NotifyMessage(EventHistoryLevel.Information, ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_SKIP_SHUTDOWN, Utility.GetServerName(this.TgtMachine.Name));
                    throw new TargetNotRespondingException(string.Format(ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_SKIP_SHUTDOWN, Utility.GetServerName(this.TgtMachine.Name)));
                }

                WinlinuxDpmApi wapi = new WinlinuxDpmApi();
                DpmTgtSnr[] tgtSNR = new DpmTgtSnr[] { Utility.ConvertToDpmTgtSnr(this.TgtMachine) };
                using (GetUpdatePrivilege privilege = new GetUpdatePrivilege(base.Manager))
                {
                    // 前回のエラーをClearする
                    addressReferral.ErrorStatusClear();
                    // The single-element tgtSNR array returns ErrMsg and ErrCode for this machine
                    // when the call fails.
                    if (wapi.Shutdown(addressReferral.MgnIP, addressReferral.Passwd, tgtSNR) == false)
                    {
                        DpmProviderLog.Error(functionName, "ERROR Shutdown:" + Utility.GetServerName(this.Machine) + " " + this.Machine.Uuid.ToString() + " " + tgtSNR[0].ErrMsg);
                        // Only connection-type errors set the manager's connection to Error; any
                        // failure ends in the OperationException.
                        if (Utility.IsConnectedError(tgtSNR[0].ErrCode))
                        {
                            Utility.UpdateConnectionStatus(base.Manager, ConnectionStatus.Error);
                        }
                        throw new OperationException(string.Format(ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_MACHINE_SHUTDOWN_ERR, Utility.GetServerName(this.TgtMachine.Name), tgtSNR[0].ErrMsg));
                    }
                    // Reaching this point means DPM accepted the request, so progress is set to 20
                    // and the connection is marked Normal.
                    base.ProgressPercentage = 20;
                    Utility.UpdateConnectionStatus(base.Manager, ConnectionStatus.Normal);
                }
                // Worker returns once the watcher is started with the time still left; the machine
                // status is changed later, in WorkerResume.
                base.OperationSuspend(new DpmSubWatcher(base.Manager, this.Machine, new ShutdownWatcher(), this.TimeLeft), this.WorkerResume);
                DpmProviderLog.End(functionName);
            }
            catch (Exception e)
            {
                DpmProviderLog.Exception(functionName, e);
                throw;
            }
        }

        /// <summary>
        /// WorkerResume method
        /// </summary>
        /// <param name="canceled">canceled</param>
        /// <param name="exception">exception</param>
        private void WorkerResume(bool canceled, Exception exception)
        {
            string functionName = Utility.GetClassName() + ".WorkerResume";
            // Only a watcher that ends with no exception and no cancellation sets the machine to
            // Powering with the OS Off; OperationCompleted runs in all three cases.
            if (exception != null)
            {
                DpmProviderLog.Exception(functionName, exception);
            }
            else if (!canceled)
            {
                Utility.UpdateMachineStatus(this.TgtMachine, PowerStatus.Powering, OperatingSystemStatus.Off);
            }
            base.OperationCompleted(canceled, exception);
            DpmProviderLog.Information(functionName, string.Format("OUT Machine: {0}, canceled: {1}", Utility.GetServerName(this.TgtMachine), canceled.ToString()));
        }

        public Machine Machine
        {
            get { return this.TgtMachine; }
        }
    }
}

/*
 * Reboots one machine through the DPM library, then waits for it to come back. Worker checks the
 * machine type, sends the reboot request while holding an update privilege, and sets the manager's
 * connection state from the result. It then suspends the operation on a watcher, and WorkerResume
 * runs when that watcher ends to finish the operation. TgtMachine is set once in the constructor,
 * and both Machine and SupportCheckMachine return it.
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
    /// Reboot class
    /// </summary>
    [ClassFeatureQualifier(TALTANORSupportFeatures.UpdatePowerAndOsStatus | TALTANORSupportFeatures.Reboot)]
    class Reboot : OperationBase, IReboot, ISupportCheckMachine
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
        /// Reboot constructor
        /// </summary>
        /// <param name="manager">Manager</param>
        /// <param name="machine">Machine</param>
        public Reboot(Manager manager, Machine machine)
            : base(manager, true)
        {
            this.TgtMachine = machine;
            // The configured reboot timeout is multiplied by 1000 before it is stored, so a
            // setting of 600 becomes 600000.
            this.Timeout = ZenvoNor.Provider.DpmProvider.DpmProviderSetting.RebootTimeout * 1000;
        }

        /// <summary>
        /// Reboot work
        /// </summary>
        protected override void Worker()
        {
            string functionName = Utility.GetClassName();
            try
            {
                DpmProviderLog.Begin(functionName);
                DpmProviderLog.Manager(functionName, base.Manager);

                // When UseSigmaBladeController is set, only virtual machines may continue; a
                // physical machine is rejected with an ArgumentException before any DPM call is
                // made.
                if ((Utility.IsVirtualMachine(this.Machine.Type)==false) && (ZenvoNor.Provider.DpmProvider.DpmProviderSetting.UseSigmaBladeController))
                {
                    // End is logged here because the throw skips the End at the bottom; the catch
                    // below still logs the exception and rethrows it.
                    DpmProviderLog.End(functionName);
                    throw new ArgumentException(string.Format("MachineType[{0}], UseSigmaBladeController is [{1}]", this.Machine.Type.ToString(), ZenvoNor.Provider.DpmProvider.DpmProviderSetting.UseSigmaBladeController));
                }

                TargetOperation addressReferral = new TargetOperation(base.Manager, this.Machine);
                WinlinuxDpmApi wapi = new WinlinuxDpmApi();
                // The DPM call takes an array of targets; this one holds only this machine, and on
                // failure its ErrMsg and ErrCode carry the details back.
                DpmTgtSnr[] tgtSNR = new DpmTgtSnr[] { Utility.ConvertToDpmTgtSnr(this.TgtMachine) };
                // The privilege object is held only for the reboot request and is disposed before
                // the operation suspends.
                using (GetUpdatePrivilege privilege = new GetUpdatePrivilege(base.Manager))
                {
                    if (wapi.Reboot(addressReferral.MgnIP, addressReferral.Passwd, tgtSNR) == false)
                    {
                        DpmProviderLog.Error(functionName, "ERROR Reboot:" + Utility.GetServerName(this.Machine) + " " + this.Machine.Uuid.ToString() + " " + tgtSNR[0].ErrMsg);
                        // Only errors classed as connection errors set the manager's connection to
                        // Error; any failure still ends in the OperationException below.
                        if (Utility.IsConnectedError(tgtSNR[0].ErrCode))
                        {
                            Utility.UpdateConnectionStatus(base.Manager, ConnectionStatus.Error);
                        }
                        throw new OperationException(string.Format(ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_MACHINE_REBOOT_ERR, Utility.GetServerName(this.TgtMachine.Name), tgtSNR[0].ErrMsg));
                    }
                    base.ProgressPercentage = 20;
                    Utility.UpdateConnectionStatus(base.Manager, ConnectionStatus.Normal);
                }
                // Worker does not wait for the machine itself: the watcher gets the time left and
                // WorkerResume as its callback, so the operation finishes later in WorkerResume.
                base.OperationSuspend(new DpmSubWatcher(base.Manager, this.Machine, new RebootWatcher(), this.TimeLeft), this.WorkerResume);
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
            // Machine status changes only when the watcher ends with no exception and no
            // cancellation; OperationCompleted then runs on all three paths.
            if (exception != null)
            {
                DpmProviderLog.Exception(functionName, exception);
            }
            else if (!canceled)
            {
                Utility.UpdateMachineStatus(this.TgtMachine, PowerStatus.Powering, OperatingSystemStatus.Booting);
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

/*
 * Shuts down a KVM machine. For a VM it requests a guest-agent, ACPI or default libvirt shutdown,
 * then waits for power off through SuspendForVMOff. Any failure, whether thrown there or passed to
 * ResumeExceptionProcess, falls back to a forced PowerOff. isPowerOff marks that this fallback is
 * under way, so a failure after it is passed to the base handler. ResumeImpl records Off/Off in
 * the CMDB. For a host the operation always ends in an exception.
 */
namespace ZenvoNor.Provider.VM.Kvm
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.ExceptionServices;
    using System.Threading;
    using ZenvoNor;
    using ZenvoNor.Model;
    using ZenvoNor.Provider;
    using ZenvoNor.Provider.VM.Kvm.Libvirt;

    [ClassFeatureQualifier(TALTANORSupportFeatures.PowerOff | TALTANORSupportFeatures.Shutdown)]
    public class Shutdown : KvmPowerOperation, IShutdown, IOperation, ISupportCheckMachine
    {
        private static readonly String KEY_TIMEOUT = "ShutdownTimeout";
        /// <summary>
        /// In seconds; the two-argument constructor multiplies the looked-up value by 1000.
        /// </summary>
        private static readonly int defaultTimeout = 600; // [s]

        /// <summary>
        /// Set only by the three-argument constructor; left false otherwise, which makes
        /// ShutdownHost throw NotSupportedException.
        /// </summary>
        private bool isSafe;
        private bool isPowerOff;

        public Machine SupportCheckMachine
        {
            get { return this.machine; }
        }

        public Shutdown(Manager manager, Machine machine)
            : base(manager, machine, GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000) // [s]⇒[ms]
        {
            this.machine = machine;
        }

        /// <summary>
        /// Uses the base constructor without an explicit timeout.
        /// </summary>
        public Shutdown(Manager manager, Machine machine, bool isSafe)
            : base(manager, machine)
        {
            this.isSafe = isSafe;
        }

        protected override void WorkerImpl()
        {
            // 仮想マシンをシャットダウンする場合、プロバイダーメソッド内では電源状態のみ操作する
            if (this.IsVM())
            {
                this.ShutdownVM();
            }

            // ホストの場合
            else
            {
                this.ShutdownHost();
            }
        }

        private void ShutdownVM()
        {
            this.SearchVM();

            PowerStatus state = this.Domain.PowerStatus;
            this.CheckInvalidPowerStatus(state, PowerStatus.Suspended);

            // 仮想マシンが電源オフ状態の場合、エラーとしない
            if (state == PowerStatus.Off)
            {
                Debug.Log("already off.");
                this.ResumeImpl();
                return;
            }

            // シャットダウン処理
            try
            {
                this.Domain.Name = this.Machine.Name;
                // The agent shutdown is tried only when both the connection and the domain support
                // the agent. If it throws, the ACPI power button is used; if that also throws, the
                // outer catch forces power off.
                if (this.Connection.IsGuestAgentSupported() && this.Domain.IsAgentConfigured())
                {
                    try
                    {
                        this.Domain.Shutdown(VirDomainShutdownFlagValues.VIR_DOMAIN_SHUTDOWN_GUEST_AGENT);
                        TraceAll.Log("Agent shutdown succeeded.");
                    }
                    catch (Exception e)
                    {
                        Warning.Log("Agent shutdown failed. ({0}) ({1})", this.Machine.Name, e.Message);
                        this.Domain.Shutdown(VirDomainShutdownFlagValues.VIR_DOMAIN_SHUTDOWN_ACPI_POWER_BTN);
                    }
                }
                else
                {
                    this.Domain.Shutdown();
                }
                this.ProgressPercentage = 20;

                // Waits for the domain to reach the off state.
                this.SuspendForVMOff(Domain);
            }
            catch (Exception e)
            {
                Error.Log("ACPI shutdown failed. ({0}) ({1}) Force power off.", this.Machine.Name, e.Message);
                // Set before PowerOff so that a later failure in ResumeExceptionProcess goes
                // straight to the base handler instead of forcing power off again.
                this.isPowerOff = true;
                this.Domain.PowerOff();

                this.SuspendForVMOff(Domain);
            }
        }

        protected override void ResumeImpl()
        {
            this.UpdateCmdbMachineStatus(PowerStatus.Off, OperatingSystemStatus.Off);
        }

        private void ShutdownHost()
        {
            TraceAll.Log("isSafe:{0}", this.isSafe);

            if (!this.isSafe)
            {
                // 未対応形態
                throw new NotSupportedException();
            }

            // 搭載されている全仮想マシンが電源オフ状態であるかをチェックしたいが
            // 暫定としてシャットダウン指示自体を未サポートとする
            Manager manager;
            try
            {
                manager = DaoUtility.GetHostManagerByHost(this.machine);
                // A libvirt connection failure is reported as TargetNotRespondingException.
                this.Connection = this.GetConnection(manager, true);
            }
            catch (LibvirtConnectionException)
            {
                throw new TargetNotRespondingException();
            }
            // Any running VM raises InvalidStateException naming it. If none are running,
            // NotSupportedException is still thrown, so a host shutdown never completes.
            List<LibvirtDomain> list = this.Connection.GetVMList();
            foreach (LibvirtDomain d in list)
            {
                if (d.PowerStatus == PowerStatus.On)
                {
                    throw new InvalidStateException(string.Format(Resources.MSG_VM_NOT_OFF, d.Name));
                }
            }

            throw new NotSupportedException();
        }

        [HandleProcessCorruptedStateExceptions]
        protected override Exception ResumeExceptionProcess(Exception e)
        {
            // A failure after the forced power-off has started is not retried.
            if (this.isPowerOff)
            {
                Error.Log("Power off failed. ({0}) ({1})", this.Machine.Name, e.Message);

                return base.ResumeExceptionProcess(e);
            }

            // タイムアウト時のみ特別な処理
            if (e is System.TimeoutException)
            {
                Error.Log("Shutdown timed out. ({0})", this.Machine.Name);
                // Doubles the timeout before waiting for the forced power-off; for example, 600000
                // ms becomes 1200000 ms.
                this.Timeout = this.Timeout + this.Timeout;
            }

            Error.Log("Shutdown failed. ({0}) ({1}) Force power off.", this.Machine.Name, e.Message);
            this.isPowerOff = true;
            try
            {
                this.Domain.PowerOff();
            }
            catch (Exception exp)
            {
                // 電源オフ失敗
                Error.Log("Power off failed. {0}", exp.Message);
                return base.ResumeExceptionProcess(exp);
            }

            this.SuspendForVMOff(Domain);
            // Returns null instead of an exception once the forced power-off and its wait have
            // been carried out.
            return null;
        }
    }
}

/*
 * Starts a VM and waits for its OS. It powers the VM on if it is not already on and sets the power
 * status to On in the CMDB. When the guest agent is usable, it waits for the agent to come up, and
 * ResumeImpl records the OS as On. Otherwise it sleeps for a configured number of seconds and sets
 * the OS status directly.
 */
namespace ZenvoNor.Provider.VM.Kvm
{
    using System;
    using System.Threading;
    using ZenvoNor;
    using ZenvoNor.Model;
    using ZenvoNor.Provider;

    public class Startup : KvmPowerOperation, IStartup, IOperation
    {
        private static readonly String KEY_TIMEOUT = "StartupTimeout";
        private static readonly int defaultTimeout = 600; // [s]

        private static readonly string KEY_WAIT_TIME = "WaitTimeOSOn";
        /// <summary>
        /// In seconds; 0 skips the sleep.
        /// </summary>
        private static readonly int defaultWaitTime = 60;

        public Startup(Manager manager, Machine machine) :
            base(manager, machine, GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000) // [s]⇒[ms]
        {
            this.machine = machine;
        }

        protected override void WorkerImpl()
        {
            this.CheckVM();
            this.SearchVM();

            if (this.Domain.PowerStatus != PowerStatus.On)
            {
                // The return value is ignored here, unlike in PowerOn.
                this.PowerOnVM();
            }
            this.UpdateCmdbMachineStatus(PowerStatus.On, this.Machine.OperatingSystemStatus);

            this.ProgressPercentage = 20;

            // OSエージェントであるqemu-gaが動作している場合、起動が完了したことを
            // 確認するまでProviderメソッドの処理を継続します
            if (this.Connection.IsGuestAgentSupported() && this.Domain.IsAgentConfigured())
            {
                this.SuspendForVMAgentUp();
            }
            else
            {
                // ゲスト内エージェントが起動しない場合、
                // レジストリの待ち時間を指定
                int waitTime = GetRegistryInt(KEY_WAIT_TIME, defaultWaitTime);
                Debug.Log("No agent. Wait {0}s.", waitTime);
                if (waitTime != 0)
                {
                    // Blocks the worker thread; the default of 60 gives 60000 ms.
                    Thread.Sleep(waitTime * 1000);
                }
                // When the connection supports the agent but this domain has none configured, the
                // OS status becomes Unknown. When the connection has no agent support at all, the
                // OS is assumed On.
                this.UpdateCmdbMachineStatus(PowerStatus.On,
                        this.Connection.IsGuestAgentSupported() ?
                        OperatingSystemStatus.Unknown : OperatingSystemStatus.On);
                this.SetCpuShare();
            }
            this.ProgressPercentage = 100;
        }

        protected override void ResumeImpl()
        {
            this.UpdateCmdbMachineStatus(PowerStatus.On, OperatingSystemStatus.On);
        }
    }
}

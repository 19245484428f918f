/*
 * Waits for the agent on a target machine by polling the manager for the target's customization
 * data. The wait succeeds once an OS name is reported. The loop runs until the base class's
 * TimeLeft reaches zero, sleeping PollingInterval between queries. A failed query aborts with an
 * OperationException. A timeout does not throw: it posts a Failure notification, and
 * WaitForMachineBoot decides which message is used.
 */
using System;
using System.Threading;

using ZenvoNor.Provider.DpmProvider;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;

namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using Resources = ZenvoNor.Provider.DpmProvider.Resources;
    /// <summary>
    /// [WinLinux用]
    /// エージェントの起動を待ちます。(カスタマイズ情報取得に成功するか、タイムアウトするまで待ちます。)
    /// </summary>
    class WaitForAgent : OperationBase, IWaitForAgent 
    {
        private const string MethodName = "Win.WaitForAgent";
        private const string OwnerName = "WinlinuxDpmProvider";

        private Model.Machine TgtMachine;

        private bool waitForMachineBoot = false;

        public WaitForAgent(Model.Manager manager, Model.Machine target)
            : base(manager, true)
        {
            TgtMachine = target;
            // Timeout settings are in seconds and are stored in milliseconds, for example 600
            // becomes 600000. The messages divide by 1000 to show seconds again.
            Timeout = DpmProviderSetting.WaitForAgentTimeout * 1000;
        }

        public WaitForAgent(Model.Manager manager, Model.Machine target, int timeout)
            : base(manager, true)
        {
            TgtMachine = target;
            Timeout = timeout * 1000;
        }

        protected override void Worker()
        {
            try
            {
                DpmProviderLog.Begin(MethodName);
                DpmProviderLog.Manager(MethodName, Manager); 
                
                WinlinuxDpmApi api = new WinlinuxDpmApi();
                // GetTgtData takes an array, so a single-element array is used. Results such as
                // OSName and ErrMes are read back from element 0.
                DpmTgtData[] tgtData = new DpmTgtData[] { new DpmTgtData() };
                tgtData[0].MacAddress = Utility.GetMacAddress(TgtMachine);
                tgtData[0].Uuid = Machine.Uuid.ToString();
                // Power status is not requested; only customization data is needed to detect the
                // agent.
                tgtData[0].GetPowerStatus = false;

                // Each pass makes one query and then sleeps, so the total wait can exceed Timeout
                // by up to one polling interval.
                while (TimeLeft > 0)
                {
                    DpmProviderLog.Trace(MethodName, "Get Target Data to check agent status.");

                    // カスタマイズ情報を取得して、サーバの起動状態を確認
                    if (!api.GetTgtData(Manager.IpAddress.ToString(), tgtData))
                    {
                        string CALLER_NAME = "Winlinux.OperatingSystemStatus";

                        DpmProviderLog.Error(CALLER_NAME, string.Format("ERROR GetTgtData:{0} {1} {2}",
                            Utility.GetServerName(Machine), Machine.Uuid.ToString(), tgtData[0].ErrMes));
                        throw new OperationException(
                            string.Format(Resources.PVM_DPM_MACHINE_GETSTATUS_ERR, Utility.GetServerName(Machine.Name), tgtData[0].ErrMes));
                    }

                    // A non-empty OS name counts as the agent being up. The method returns without
                    // any notification.
                    if(tgtData[0].OSName != "")
                    {
                        DpmProviderLog.End(MethodName);
                        return;
                    }

                    // 待機
                    Thread.Sleep(DpmProviderSetting.PollingInterval);
                }
            }
            catch (System.Exception ex)
            {
                DpmProviderLog.Exception(MethodName, ex);
                // Rethrowing with a bare throw keeps the original stack trace. Query errors are
                // never retried.
                throw;
            }

            // タイムアウトしました。
            DpmProviderLog.End(MethodName, "Customizing waiting became a timeout.");
            // Reached only when the loop ran out of time. Callers learn of the timeout through the
            // notification, not through an exception.
            if (waitForMachineBoot)
                NotifyMessage(EventHistoryLevel.Failure, Resources.PVM_DPM_WAIT_FOR_AGENT_BOOT_TIMEOUT,
                    Utility.GetServerName(Machine.Name), Timeout/1000);
            else
                NotifyMessage(EventHistoryLevel.Failure, Resources.PVM_DPM_WAIT_FOR_AGENT_TIMEOUT,
                    Utility.GetServerName(Machine.Name), Timeout/1000);
        }

        public Model.Machine Machine
        {
            get { return TgtMachine; }
        }

        /// <summary>
        /// Set this before the worker runs to choose the boot-timeout message over the plain
        /// agent-timeout message.
        /// </summary>
        public bool WaitForMachineBoot
        {
            get { return this.waitForMachineBoot; }
            set { this.waitForMachineBoot = value; }


        }

    }
}

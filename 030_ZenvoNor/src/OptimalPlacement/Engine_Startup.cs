/*
 * Startup engine: it wires its strategy to itself and reports, for each target VM, whether the
 * chosen host is being started, is being waited for, or is already active. Non-target VMs that
 * were placed only get the move notice. The failover startup engine builds on this class.
 */
using ZenvoNor.ActionSequence;

namespace ZenvoNor.OptimalPlacement
{
    // ZenvoNor.Resource of the one library would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;
    /// <summary>
    /// IEngine_PowerControl が処理を実行するエンジンの実装クラスです。
    /// </summary>
    internal class Engine_Startup<T> : Engine_PowerControl<T, IEngine_PowerControl>
        where T : TaltanorDev.Strategy_Startup, new()
    {
        #region Engine_StartupVM の実装

        public Engine_Startup()
        {
            Strategy.Engine = this;
        }

        #endregion Engine_StartupVM の実装

        protected override void NotifyHowToDo(VirtualMachinePerformance vm)
        {
            if (!vm.IsTarget)
            {
                NotifyIfMove(vm);
                return;
            }

            HostMachinePerformance host = vm.SimulatedParent;
            // A host being started takes priority over a host being waited for. Only when neither
            // applies is the active-host message used.
            string messageId =
                WillStartup(host) ? Resource.Startup_VM_Startup_StartupHost :
                WillWait(host) ? Resource.Startup_VM_Startup_WaitHost :
                Resource.Startup_VM_Startup_ActiveHost;

            NotifyAndLog(EventHistoryLevel.Info, messageId, vm.Name, host.Name);
        }
    }
}

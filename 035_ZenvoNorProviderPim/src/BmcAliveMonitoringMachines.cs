/*
 * Runs one BMC alive check over a fixed set of machines and keeps the results for the caller. The
 * constructor stores the machine array. Worker opens a BmcAliveMonitor, checks all machines in a
 * single call and disposes the monitor. It then reports completion, passing any exception to
 * OperationCompleted instead of throwing it.
 */
using ZenvoNor.Model;
using ZenvoNor.Provider.Pim.AliveMonitoring;
using System;
using System.Collections.Generic;

namespace ZenvoNor.Provider.Pim
{
    public class BmcAliveMonitoringMachines : OperationBase, IBmcAliveMonitoringMachines
    {
        private Machine[] targetMachines;
        /// <summary>
        /// Keyed by Guid and set only when CheckAlive returns, so it stays null before Worker runs
        /// or when the check throws.
        /// </summary>
        private Dictionary<Guid, AliveMonitoringResult> results;

        public Machine[] TargetMachines { get { return targetMachines; } }
        public Dictionary<Guid, AliveMonitoringResult> Results { get { return results; } }

        public BmcAliveMonitoringMachines(Machine[] machines, AliveMonitoringTargetType targetType)
            : base(null, false)
        {
            targetMachines = machines;
        }

        protected sealed override void Worker()
        {
            try
            {
                using (BmcAliveMonitor monitor = new BmcAliveMonitor())
                {
                    results = monitor.CheckAlive(TargetMachines);
                }
                OperationCompleted(false, null);
            }
            catch (Exception ex)
            {
                OperationCompleted(false, ex);
            }
        }
    }
}

/*
 * Gathers DPM data for every machine watched by the sub-watchers. CollectInformation runs
 * CollectDpmMachine and logs any exception instead of rethrowing it. CollectDpmMachine rebuilds
 * the DpmMachines lookup and sends the targets to Utility.GetTargetData in batches of at most
 * MaxCount.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;

namespace ZenvoNor.Provider.DpmProvider
{
    /// <summary>
    /// 全体監視クラス。
    /// </summary>
    internal partial class DpmSuperWatcher : SuperWatcherBase<DpmSubWatcher>
    {
        /// <summary>
        /// サブウォッチャー。
        /// </summary>
        internal ICollection<DpmSubWatcher> DpmSubWatchers
        {
            get
            {
                return base.SubWatchers;
            }
        }

        /// <summary>
        /// Keyed by each target machine's Identifier and rebuilt on every collection pass.
        /// </summary>
        private Dictionary<Guid, DpmLibWrapper.DpmTgtData> dpmMachines;
        internal Dictionary<Guid, DpmLibWrapper.DpmTgtData>
            DpmMachines { get { return dpmMachines; } }

        const int MaxCount = 64;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="manager">Manager。</param>
        internal DpmSuperWatcher(Manager manager)
            :base(manager)
        {
            dpmMachines = new Dictionary<Guid, DpmLibWrapper.DpmTgtData>();
        }

        /// <summary>
        /// 情報収集。
        /// 継承先はこのメソッドをオーバーライドします。
        /// </summary>
        protected override void CollectInformation()
        {
            string methodName = Utility.GetMethodName();
            try
            {
                CollectDpmMachine();
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, so a failed pass leaves DpmMachines
                // partly filled until the next pass.
                DpmProviderLog.Exception(methodName, e);
            }
        }

        /// <summary>
        /// DPMからマシン情報を取得する。
        /// </summary>
        private void CollectDpmMachine()
        {
            string methodName = Utility.GetMethodName();

            // Clearing first keeps machines whose watchers were removed from lingering in the
            // lookup.
            dpmMachines.Clear();

            List<DpmLibWrapper.DpmTgtData> tgts = new List<DpmLibWrapper.DpmTgtData>();
            foreach (DpmSubWatcher watcher in base.SubWatchers)
            {
                DpmLibWrapper.DpmTgtData data = Utility.MachineToDpmtgtdata(watcher.TargetMachine);
                data.GetPowerStatus = true;
                tgts.Add(data);
                // Dictionary.Add throws on a duplicate Identifier, which ends this pass early.
                dpmMachines.Add(watcher.TargetMachine.Identifier, data);
                // For example, 130 watchers trigger calls at counts 64 and 128, and the last 2 are
                // sent after the loop.
                if (tgts.Count >= MaxCount)
                {
                    DpmProviderLog.Trace(methodName, 
                        string.Format("Call GetTargetData reached MaxCount({0})", MaxCount));
                    Utility.GetTargetData(base.Manager, tgts.ToArray(), false);
                    tgts.Clear();
                }
            }

            // Sends the final partial batch; nothing is sent when no targets remain.
            if (tgts.Count > 0)
            {
                Utility.GetTargetData(base.Manager, tgts.ToArray(), false);
            }
        }
    }
}

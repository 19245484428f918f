/*
 * Binds one monitored machine to a watcher object shared by all sub watchers of the same manager,
 * and on each check passes that machine's entry in the shared watcher's DPM machine data to an
 * injected per-OS watcher. The shared watchers live in a static dictionary keyed by the manager's
 * Identifier. The constructor locks that dictionary, drops shared watchers whose sub watchers have
 * all expired, then reuses or creates the one for its manager. Check returns false when no entry
 * matches the target machine's Identifier.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Transactions;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using System.Linq;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;
using Manager = ZenvoNor.Model.Manager;

namespace ZenvoNor.Provider.DpmProvider
{
    using Machine = ZenvoNor.Model.Machine;
    /// <summary>
    /// DPMの情報監視を行うサブワッチャー
    /// </summary>
    class DpmSubWatcher : SubWatcherBase
    {
        /// <summary>
        /// DPMワッチャークラスのディクショナリクラス
        /// Dictionaryクラスはスレッドセーフではないのでロックして使用する
        /// </summary>
        private static Dictionary<Guid,DpmSuperWatcher> superWatchers = new Dictionary<Guid, DpmSuperWatcher>();

        /// <summary>
        /// Shared watcher for this instance's manager, fetched once in the constructor under the
        /// dictionary lock; Check reads its DpmMachines on every call.
        /// </summary>
        private DpmSuperWatcher superWatcher;

        /// <summary>
        /// サブワッチャーに通知された機器情報
        /// </summary>
        internal Machine TargetMachine
        {
            get
            {
                return targetMachine;
            }
        }

        /// <summary>
        /// Set only in the constructor after the null check, so Check can read its Identifier
        /// without a null test.
        /// </summary>
        private Machine targetMachine;

        /// <summary>
        /// 所属ワッチャのプロパティ
        /// </summary>
        public override ISuperWatcher SuperWatcher
        {
            get
            {
                return superWatcher;
            }
        }

        /// <summary>
        /// Makes the actual state decision in Check for the matched machine entry; assigned only in
        /// the constructor.
        /// </summary>
        private IDpmWatcher dpmWatcher;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">マネージャ</param>
        /// <param name="machine">監視対象となる機器</param>
        /// <param name="dpmWatcher">ターゲットのOSによって対応した機能を実装しているインスタンス</param>
        /// <param name="timeout">サブワッチャのタイムアウト時間(ミリ秒)</param>
        public DpmSubWatcher(Manager manager, Machine machine, IDpmWatcher dpmWatcher, int timeout)
            : base(manager, timeout)
        {
            var className = Utility.GetClassName();
            DpmProviderLog.Trace(className, string.Format("Machine Name: {0}", Utility.GetServerName(machine)));
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            if (machine == null)
            {
                throw new ArgumentNullException("machine");
            }
            // Purge and lookup share one lock, so two constructors for the same manager cannot
            // both miss the key and add two watchers, and a watcher cannot be purged between the
            // purge and the lookup.
            lock (superWatchers)
            {
                // Purging first means a manager whose old watcher was dropped gets a newly created
                // one from GetSuperWatcher below instead of the expired instance.
                SuperWatchersGC();
                superWatcher = GetSuperWatcher(manager);
            }
            targetMachine = machine;
            this.dpmWatcher = dpmWatcher;

            DpmProviderLog.Trace(className,
                string.Format("ServerName: {0}, Uuid: {1}, PowerStatus: {2}",
                Utility.GetServerName(targetMachine),
                targetMachine.Uuid.ToString() ?? "null",
                targetMachine.PowerStatus.ToString()));
        }

        /// <summary>
        /// 稼動していないスーパーワッチャーがあれば、削除する
        /// </summary>
        private static void SuperWatchersGC()
        {
            var methodName = Utility.GetMethodName();
            // Candidates are collected first and removed in a second loop, because removing from
            // superWatchers while enumerating its Values would throw InvalidOperationException.
            var gcWatchers = new List<DpmSuperWatcher>();
            bool canGC;

            // 所属する子ウォッチャーがすべて期限切れになっているスパーワッチャーをリストアップ
            foreach (var superWatcher in superWatchers.Values)
            {
                // canGC starts true, so a shared watcher whose DpmSubWatchers list is empty also
                // counts as removable.
                canGC = true;
                foreach (var subWatcher in superWatcher.DpmSubWatchers)
                {
                    // One live sub watcher is enough to keep the shared watcher, so the inner loop
                    // stops at the first one found.
                    if (!subWatcher.IsExpired)
                    {
                        canGC = false;
                        break;
                    }
                }

                if (canGC)
                {
                    gcWatchers.Add(superWatcher);
                }
            }

            // 所属する子ウォッチャーがすべて期限切れになっているスパーワッチャーをディクショナリから削除
            foreach (var gcWatcher in gcWatchers)
            {
                // Host name falls back to the IP address only for the log text; the removal key is
                // the Identifier.
                var manager = gcWatcher.Manager.HostName;
                if (string.IsNullOrEmpty(manager))
                {
                    manager = gcWatcher.Manager.IpAddress.ToString();
                }
                DpmProviderLog.Trace(methodName, string.Format("Remove SuperWatcher: {0}", manager));
                // Removes by the watcher's own Manager.Identifier, the same property
                // GetSuperWatcher uses as the dictionary key.
                superWatchers.Remove(gcWatcher.Manager.Identifier);
            }
        }

        /// <summary>
        /// スーパーワッチャー取得
        /// </summary>
        /// <param name="manager">DPMの管理対象高機能ドメインの情報</param>
        private DpmSuperWatcher GetSuperWatcher(Manager manager)
        {
            var methodName = Utility.GetMethodName();
            DpmSuperWatcher superWatcher;
            // Callers must already hold the lock on superWatchers; this method does not lock it
            // itself.
            if (superWatchers.ContainsKey(manager.Identifier))
            {
                superWatcher = superWatchers[manager.Identifier];
                var name = superWatcher.Manager.HostName;
                if (string.IsNullOrEmpty(name))
                {
                    name = superWatcher.Manager.IpAddress.ToString();
                }
                DpmProviderLog.Trace(methodName, string.Format("Already SuperWatcher: {0}", name));
            }
            else
            {
                // A new watcher is registered under the manager's Identifier, so later sub
                // watchers for that manager get this same instance.
                superWatcher = new DpmSuperWatcher(manager);
                superWatchers.Add(manager.Identifier, superWatcher);
                var name = superWatcher.Manager.HostName;
                if (string.IsNullOrEmpty(name))
                {
                    name = superWatcher.Manager.IpAddress.ToString();
                }
                DpmProviderLog.Trace(methodName, string.Format("Create SuperWatcher: {0}", name));
            }
            return superWatcher;
        }

        /// <summary>
        /// 状態変更を監視する
        /// </summary>
        /// <returns>trueの場合は、Agnet起動・電源ON状態を検知したマシン一つでもあれば、trueで返す</returns>
        protected override bool Check()
        {
            // Selects the shared watcher's entries whose Key equals the target machine's
            // Identifier, for example the one entry for this machine among all machines of the
            // manager.
            var targetDpmMachines = superWatcher.DpmMachines.Where(
                    dpmMachine =>
                        dpmMachine.Key == TargetMachine.Identifier).ToList();

            if (targetDpmMachines == null || targetDpmMachines.Count == 0)
            {
                var className = Utility.GetClassName();
                var methodName = Utility.GetMethodName();
                DpmProviderLog.Trace(className + "." + methodName, 
                    string.Format("Information passed to SubWatcher({0}) is not found", 
                                   Utility.GetServerName(targetMachine)));
                // No matching entry is treated as "no change detected" rather than as an error;
                // only a trace is written.
                return false;
            }
            else
            {
                // Only the first match is used if several entries share the key.
                return dpmWatcher.Check(targetDpmMachines[0].Value);
            }
        }
    } // class
} // namespace

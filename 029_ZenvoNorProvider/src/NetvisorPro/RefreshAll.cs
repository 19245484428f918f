/*
 * Refreshes every NetvisorPro manager held in the configuration store. Worker holds
 * CollectLockInstance for the whole run. For each manager flagged RefreshAllTarget, it collects
 * VLANs and then load-balancer groups, logs any failure and moves on. Progress rises by an equal
 * share per manager and is set to 100 at the end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetworkProvider;
using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;
using ManagerType = ZenvoNor.ManagerType;
using NetworkUtility = ZenvoNor.Provider.NetworkProvider.NetworkUtility;

namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    ///     RefreshAllの実装クラス
    /// </summary>
    public class RefreshAll : NetvisorProOperationBase, IRefreshAll
    {
        /// <summary>
        /// No manager is bound here. Each manager is handled by its own collection objects.
        /// </summary>
        public RefreshAll()
            : base(null)
        {
        }

        /// <summary>
        ///     ワーカスレッド本体処理
        /// </summary>
        protected override void Worker()
        {
            // The lock covers the whole run, so no other work that locks the same object can
            // overlap it.
            lock (CollectLockInstance)
            {
                refreshAllData();
            }
        }

        private void refreshAllData()
        {
            NetvisorProProviderLog.StartLog(NetworkUtility.GetMethodName(),
                                            string.Format(CultureInfo.CurrentCulture, Resources.TraceRefreshAll,
                                                          Resources.Start), ref ProcessTime);

            // Stays 100 only when no managers are found, and then the loop does not run.
            int progressPercent = 100;
            List<Model.Manager> managers = null;

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ManagerDao managerDao = session.GetDao<ManagerDao>();
                managers = new List<Model.Manager>(managerDao.Enumerate(ManagerType.NetvisorPro));
            }

            if (0 < managers.Count)
            {
                // Uses integer division with one extra share held back. Example: 3 managers give
                // 100 / 4 = 25, so progress reaches 75 after the loop and is then set to 100.
                progressPercent = 100 / (managers.Count + 1);
            }

            foreach (Model.Manager manager in managers)
            {
                if (!manager.RefreshAllTarget)
                {
                    continue;
                }

                CollectVLANBase collectVlan = new CollectVLANBase(manager);
                // Invoke runs the collection, and its result is judged afterwards by its Exception
                // property.
                collectVlan.Invoke();

                if (collectVlan.Exception != null)
                {
                    NetvisorProProviderLog.NetExceptionLog(NetworkUtility.GetMethodName(), DLevel.ERROR,
                                                           collectVlan.Exception);
                    NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.ERROR,
                                                       string.Format(
                                                           CultureInfo.CurrentCulture,
                                                           Resources.ErrorManagerInternally,
                                                           getManagerString(manager), collectVlan.Exception.Message));
                    // After a VLAN failure, this manager's load-balancer collection and its
                    // progress step are both skipped.
                    continue;
                }

                // ロードバランサーグループの収集
                CollectLoadBalancerGroupBase collectLoadBalancerGroup = new CollectLoadBalancerGroupBase(manager, true);
                // Unlike the VLAN collection, this one is built with refreshSkip set to true.
                collectLoadBalancerGroup.Invoke();

                if (collectLoadBalancerGroup.Exception != null)
                {
                    NetvisorProProviderLog.NetExceptionLog(NetworkUtility.GetMethodName(), DLevel.ERROR,
                                                           collectLoadBalancerGroup.Exception);
                    NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.ERROR,
                                                       string.Format(
                                                           CultureInfo.CurrentCulture,
                                                           Resources.ErrorManagerInternally,
                                                           getManagerString(manager),
                                                           collectLoadBalancerGroup.Exception.Message));
                }

                // 1マネージャの処理が完了したので進捗率を更新
                SetProgressPercentage(NetworkUtility.GetMethodName(), ProgressPercentage + progressPercent);
            }

            // すべての処理が終わり、ここまで到達できていれば進捗を最大に設定
            SetProgressPercentage(NetworkUtility.GetMethodName(), 100);

            // ProcessTime was set through the ref argument of StartLog and is passed here to close
            // the timed log.
            NetvisorProProviderLog.EndLog(NetworkUtility.GetMethodName(),
                                          string.Format(CultureInfo.CurrentCulture, Resources.TraceRefreshAll,
                                                        Resources.End), ProcessTime);
        }
    }
}

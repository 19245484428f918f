/*
 * Collects load balancer data for every Netvisor manager while holding the collection lock from
 * the base class, so it waits if another collection holds it. For each manager the load balancers
 * are collected first. The load balancer groups are collected only if that step reported no
 * exception, through a group collector built with refreshSkip set to true. Errors from either step
 * are logged with the manager's description, and the loop moves on to the next manager.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider.NetworkProvider;
using System.Threading;

namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// ロードバランサー情報のデータ収集処理クラスです。
    /// </summary>
    public class CollectLoadBalancer : NetvisorProOperationBase , ICollectLoadBalancer
    {
        #region public constructors

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public CollectLoadBalancer() :
            base(null)
        {
        }

        #endregion

        #region protected method

        /// <summary>
        /// NetvisorPro ロードバランサーデータ収集のワーカーメソッドです。
        /// </summary>
        protected override void Worker()
        {
            // Monitor.Enter sets lockTaken only once the lock is actually held, so the finally
            // block exits the monitor only when it was entered, even if Enter itself throws.
            bool lockTaken = false;
            try
            {
                // 他スレッドから呼び出された場合はロック待ち
                Monitor.Enter(CollectLockInstance, ref lockTaken);

                collectLoadBalancerData();
            }
            finally
            {
                if (lockTaken)
                {
                    // 排他終了
                    Monitor.Exit(CollectLockInstance);
                }
            }
        }

        #endregion
        #region private method

        /// <summary>
        /// ロードバランサー情報のデータを収集します。
        /// </summary>
        private void collectLoadBalancerData()
        {
            NetvisorProProviderLog.StartLog(NetworkUtility.GetMethodName(),
                string.Format(CultureInfo.CurrentCulture, Resources.TraceCollectLoadBalancer, Resources.Start),
                ref ProcessTime);
            // Progress share per manager, computed with integer division. With 2 managers, 100 / 3
            // = 33, so a fully successful loop ends at 66 before the final call sets 100. With no
            // managers the value stays 100 but is never added.
            int managerPercentage = 100;
            List<Manager> managerList = null;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.Manager checkManagerDao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
                managerList = new List<Manager>(checkManagerDao.Enumerate(ManagerType.Netvisor));
            }
            if (managerList.Count > 0)
            {
                managerPercentage = 100 / (managerList.Count + 1);
            }

            foreach (Manager manager in managerList)
            {
                // Built with the single-argument constructor, unlike the group collector below,
                // which passes refreshSkip as true.
                CollectLoadBalancerBase collect = new CollectLoadBalancerBase(manager);
                collect.Invoke();
                // A manager whose load balancer step failed skips the group step and adds nothing
                // to the progress.
                if (collect.Exception != null)
                {
                    NetvisorProProviderLog.NetExceptionLog(NetworkUtility.GetMethodName(), DLevel.FatalError, collect.Exception);
                    NetvisorProProviderLog.NetDebugLog(
                        NetworkUtility.GetMethodName(),
                        DLevel.FatalError,
                        string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerInternally, getManagerString(manager), collect.Exception.Message));
                }
                else
                {
                    CollectLoadBalancerGroupBase groupCollect = new CollectLoadBalancerGroupBase(manager, true);
                    groupCollect.Invoke();
                    if (groupCollect.Exception != null)
                    {
                        NetvisorProProviderLog.NetExceptionLog(NetworkUtility.GetMethodName(), DLevel.FatalError, groupCollect.Exception);
                        NetvisorProProviderLog.NetDebugLog(
                            NetworkUtility.GetMethodName(),
                            DLevel.FatalError,
                            string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerInternally, getManagerString(manager), groupCollect.Exception.Message));
                    }
                    // Progress is added here even when the group step logged an exception.
                    SetProgressPercentage(NetworkUtility.GetMethodName(), ProgressPercentage + managerPercentage);
                }
            }
            // Set after the loop, so a run that gets here ends at 100 even when managers failed or
            // were skipped.
            SetProgressPercentage(NetworkUtility.GetMethodName(), 100);
            NetvisorProProviderLog.EndLog(NetworkUtility.GetMethodName(),
                string.Format(CultureInfo.CurrentCulture, Resources.TraceCollectLoadBalancer, Resources.End),
                ProcessTime);
        }
        #endregion
    }
}

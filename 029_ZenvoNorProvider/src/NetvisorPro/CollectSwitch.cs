/*
 * Collects switch data for every Netvisor manager, holding the collection lock from the base class
 * for the whole run. Managers are read from the CMDB in a short transaction. For each one the
 * switches are collected and then, only if that step reported no exception, the VLANs, through a
 * collector built with refreshSkip set to true. Failures are logged with the manager's description
 * and do not stop the remaining managers.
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
    /// スイッチ情報のデータ収集処理クラスです。
    /// </summary>
    public class CollectSwitch : NetvisorProOperationBase , ICollectSwitch
    {
        #region public constructors

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public CollectSwitch() :
            base(null)
        {
        }

        #endregion

        #region protected method

        /// <summary>
        /// NetvisorPro スイッチデータ収集のワーカーメソッドです。
        /// </summary>
        protected override void Worker()
        {
            // Monitor.Enter with the ref flag records whether the lock was really taken, so the
            // finally block never exits a monitor this thread does not hold.
            bool lockTaken = false;
            try
            {
                // 他スレッドから呼び出された場合はロック待ち
                Monitor.Enter(CollectLockInstance, ref lockTaken);

                collectSwitchData();
            }
            finally
            {
                if (lockTaken)
                {
                    // 排他解除
                    Monitor.Exit(CollectLockInstance);
                }
            }
        }

        #endregion

        #region private method

        /// <summary>
        /// スイッチ情報のデータを収集します。
        /// </summary>
        private void collectSwitchData()
        {
            NetvisorProProviderLog.StartLog(NetworkUtility.GetMethodName(),
                string.Format(CultureInfo.CurrentCulture, Resources.TraceCollectSwitch, Resources.Start),
                ref ProcessTime);
            // Share of progress per manager. For 4 managers, 100 / 5 = 20, so four successful
            // managers add 80 before the final 100. Because of the + 1, the added shares always
            // total less than 100.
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
                // Built with the single-argument constructor, unlike the VLAN collector below,
                // which passes refreshSkip as true.
                CollectSwitchBase collect = new CollectSwitchBase(manager);
                collect.Invoke();
                // A switch failure skips the VLAN step and adds no progress for that manager.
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
                    CollectVLANBase vlanCollect = new CollectVLANBase(manager, true);
                    vlanCollect.Invoke();
                    if (vlanCollect.Exception != null)
                    {
                        NetvisorProProviderLog.NetExceptionLog(NetworkUtility.GetMethodName(), DLevel.FatalError, vlanCollect.Exception);
                        NetvisorProProviderLog.NetDebugLog(
                            NetworkUtility.GetMethodName(),
                            DLevel.FatalError,
                            string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerInternally, getManagerString(manager), vlanCollect.Exception.Message));
                    }
                    // Added even when the VLAN step logged an exception.
                    SetProgressPercentage(NetworkUtility.GetMethodName(), ProgressPercentage + managerPercentage);
                }
            }
            // Set after the loop, so a run ends at 100 even when managers failed.
            SetProgressPercentage(NetworkUtility.GetMethodName(), 100);
            NetvisorProProviderLog.EndLog(NetworkUtility.GetMethodName(),
                string.Format(CultureInfo.CurrentCulture, Resources.TraceCollectSwitch, Resources.End),
                ProcessTime);
        }
        #endregion
    }
}

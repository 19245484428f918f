/*
 * Runs a full collection for every manager of type Netvisor stored in the CMDB, one manager after
 * another, and reports progress as it goes. The manager list is read in a short transaction that
 * is closed before any collection starts. Each manager is handed to its own CollectManager. A
 * failure reported through that object's Exception property is logged, and the loop goes on to the
 * next manager.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider.NetworkProvider;

namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// データ収集処理クラスです。
    /// </summary>
    public class CollectAll : NetvisorProOperationBase , ICollectAll
    {
        #region public constructors

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public CollectAll() :
            base(null)
        {
        }

        #endregion

        #region protected method

        /// <summary>
        /// NetvisorPro データ収集のワーカーメソッドです。
        /// </summary>
        protected override void Worker()
        {
            NetvisorProProviderLog.StartLog(NetworkUtility.GetMethodName(),
                string.Format(CultureInfo.CurrentCulture, Resources.TraceCollectAll, Resources.Start),
                ref ProcessTime);
            // Progress share per manager. With 3 managers, 100 / (3 + 1) = 25, so the loop reaches
            // 75 and the final call jumps to 100. With no managers the loop does not run and only
            // the final 100 is set.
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
                CollectManager collect = new CollectManager(manager);
                collect.Invoke();
                if (collect.Exception != null)
                {
                    NetvisorProProviderLog.NetExceptionLog(NetworkUtility.GetMethodName(), DLevel.FatalError, collect.Exception);
                    NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.FatalError, collect.Exception.Message);
                }
                // Progress advances whether or not this manager reported an exception.
                SetProgressPercentage(NetworkUtility.GetMethodName(), ProgressPercentage + managerPercentage);
            }
            SetProgressPercentage(NetworkUtility.GetMethodName(), 100);
            NetvisorProProviderLog.EndLog(NetworkUtility.GetMethodName(),
                string.Format(CultureInfo.CurrentCulture, Resources.TraceCollectAll, Resources.End),
                ProcessTime);
        }

        #endregion
    }
}

/*
 * Collects everything for one manager in a fixed order: switches, VLANs, load balancers, then load
 * balancer groups, each through its own collector built with refreshSkip set to true. The work
 * runs under the collection lock from the base class. The manager's protocol is created before the
 * steps and deleted in a finally block. The first step that reports an exception is thrown again,
 * which stops the later steps, skips the end log and leaves progress at the last value set.
 */
using System;
using System.Globalization;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetworkProvider;
using ZenvoNor.ConfigurationManagement;
using System.Threading;

namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// マネージャー単位のデータ収集処理クラスです。
    /// </summary>
    public class CollectManager : NetvisorProOperationBase , ICollectManager
    {
        #region public constructors

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="manager">マネージャ情報です。</param>
        public CollectManager(Manager manager) :
            base(manager)
        {
        }

        #endregion
        #region protected method

        /// <summary>
        /// NetvisorPro マネージャー単位のワーカーメソッドです。
        /// </summary>
        protected override void Worker()
        {
            // lockTaken turns true only when the lock is held, so Exit in the finally block is
            // skipped if Enter never succeeded.
            bool lockTaken = false;
            try
            {
                // 他スレッドから呼び出された場合はロック待ち
                Monitor.Enter(CollectLockInstance, ref lockTaken);
                
                collectManagerData();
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
        /// マネージャー単位のデータ収集を行います。
        /// </summary>
        private void collectManagerData()
        {
            NetvisorProProviderLog.StartLog(NetworkUtility.GetMethodName(),
                string.Format(CultureInfo.CurrentCulture, Resources.TraceCollectManager, Resources.Start, getManagerString(Manager)),
                ref ProcessTime);
            // Created before the try, so DeleteProtocol runs only when creation returned. Each
            // step collector is a separate object given the same Manager.
            CreateProtocol(Manager);
            try
            {
                // スイッチの全体から始める
                CollectSwitchBase collectSwitch = new CollectSwitchBase(Manager, true);
                collectSwitch.Invoke();
                // A step failure is not only logged but thrown, ending this manager's collection;
                // the VLAN step, for example, never runs after the switch step failed.
                if (collectSwitch.Exception != null)
                {
                    // 巻き上げ処理
                    throw collectSwitch.Exception;
                }

                // Progress is set to 25, 50, 75 and 100 after the four steps, not added to the
                // current value.
                SetProgressPercentage(NetworkUtility.GetMethodName(), 25);

                // NetvisorPro上の情報は一つの集合オブジェクトになっているので、
                // スイッチの下位オブジェクトであるインターフェース以下、
                // スイッチから参照されるVLANまで収集する
                CollectVLANBase collectVlan = new CollectVLANBase(Manager, true);
                collectVlan.Invoke();
                if (collectVlan.Exception != null)
                {
                    // 巻き上げ処理
                    throw collectVlan.Exception;
                }

                SetProgressPercentage(NetworkUtility.GetMethodName(), 50);

                // ロードバランサーの情報を収集する
                CollectLoadBalancerBase collectLb = new CollectLoadBalancerBase(Manager, true);
                collectLb.Invoke();
                if (collectLb.Exception != null)
                {
                    // 巻き上げ処理
                    throw collectLb.Exception;
                }

                SetProgressPercentage(NetworkUtility.GetMethodName(), 75);

                // L4スイッチグループ情報を収集する
                CollectLoadBalancerGroupBase collectLbGroup = new CollectLoadBalancerGroupBase(Manager, true);
                collectLbGroup.Invoke();
                if (collectLbGroup.Exception != null)
                {
                    // 巻き上げ処理
                    throw collectLbGroup.Exception;
                }

                SetProgressPercentage(NetworkUtility.GetMethodName(), 100);
                NetvisorProProviderLog.EndLog(NetworkUtility.GetMethodName(),
                    string.Format(CultureInfo.CurrentCulture, Resources.TraceCollectManager, Resources.End, getManagerString(Manager)),
                    ProcessTime);
            }
            finally
            {
                // Runs even after a rethrown step failure, before the exception leaves this
                // method.
                DeleteProtocol();
            }
        }

        /// <summary>
        /// データ収集対象のマネージャー情報を取得します。
        /// </summary>
        public Manager TargetManager
        {
            get
            {
                // Returns the same Manager the base was constructed with, so callers can tell
                // which manager a run belonged to.
                return Manager;
            }
        }
        #endregion
    }
}

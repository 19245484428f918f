/*
 * Runs a collection pass over every Windows-type manager stored in the configuration database.
 * Worker validates the scenario type and then calls Collect. Collect reads the manager list inside
 * a short transaction. For each manager it takes an interprocess reservation keyed by the manager
 * identifier and the provider name, then calls ManagerOperation.CollectScenario. The reservation
 * is deleted in a finally block whether or not collection succeeded.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider.DpmProvider;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;
using System.Net.Sockets;
using System.Runtime.InteropServices;


namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using Resources = ZenvoNor.Provider.DpmProvider.Resources;
    /// <summary>
    /// 資源情報を収集するオブジェクトを操作するクラス
    /// </summary>    
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class CollectSoftware : OperationBase, ICollectSoftware
    {
        /// <summary>
        /// シナリオタイプを取得する
        /// </summary>
        private ScenarioType scenarioType;
        /// <summary>サーバ情報収集処理のシナリオタイプを取得</summary>
        public ScenarioType ScenarioType
        {
            get
            {
                return this.scenarioType;
            }
        }

        /// <summary>
        /// 引数付きのコンストラクタ
        /// </summary>
        /// <param name="scenarioType">シナリオタイプを指定したScenarioType値</param>
        public CollectSoftware(ScenarioType scenarioType)
            : base(null, true)
        {
            // The value is stored unchanged; it is checked only later, in Worker.
            this.scenarioType = scenarioType;
        }

        /// <summary>
        /// 操作の実装
        /// </summary>
        protected override void Worker()
        {
            string methodName = Utility.GetClassName();
            try
            {
                DpmProviderLog.Begin(DpmProviderLog.FunctionType.COLLECT, methodName);

                // Zero means no flags and is accepted. Any other value must include the
                // DetectHardwareInformation flag: that flag combined with others passes, while a
                // value holding only other flags throws ArgumentException.
                if (this.ScenarioType != 0 &&
                    (this.ScenarioType & ScenarioType.DetectHardwareInformation) != ScenarioType.DetectHardwareInformation)
                {
                    // The end entry is logged before throwing so the begin entry is closed. The
                    // generic catch then logs the ArgumentException and rethrows it.
                    DpmProviderLog.End(methodName);
                    throw new System.ArgumentException(string.Concat("ScenarioType is ", this.ScenarioType.ToString()));
                }
                this.Collect();

                DpmProviderLog.End(DpmProviderLog.FunctionType.COLLECT, methodName);
            }
            catch (ThreadAbortException e)
            {
                // On a thread abort the operation is marked completed and a cancellation message
                // is sent; this catch contains no explicit rethrow.
                this.OperationCompleted(true, null);
                this.NotifyMessage(Resources.PVM_DPM_OPERATION_CANCELED);
                DpmProviderLog.Exception(DpmProviderLog.FunctionType.COLLECT, e, methodName);
            }
            catch (System.Exception e)
            {
                DpmProviderLog.Exception(DpmProviderLog.FunctionType.COLLECT, e, methodName);
                throw;
            }
        }

        #region 内部的に呼び出される関数

        /// <summary>
        /// 情報回収の処理。
        /// 全Windowsマネージャに対して情報回収する。
        /// </summary>
        internal void Collect()
        {
            List<Manager> managerList = null;
            // 管理するマネージャの一覧を取得
            Cmdb cmdb = Cmdb.Default;
            // The enumeration is copied into a list inside the using block, so the transaction is
            // disposed before the per-manager work starts.
            using (Transaction transaction = cmdb.GetTransaction())
            {
                Dao.Manager managerDao = transaction.GetDao<Dao.Manager>();
                managerList = new List<Manager>(managerDao.Enumerate(ManagerType.Windows));
            }

            foreach (Manager manager in managerList)
            {
                // 処理が終わるまで新たな回収処理は実行しないようにセマフォで制御する。
                using (Reservation reservation = new Reservation(MappedFileMode.Interprocess))
                {
                    // The reservation key combines the manager identifier with this provider's
                    // name.
                    Model.Reservation rev = new Model.Reservation(manager.Identifier, WinlinuxDpmProvider.ProviderName);
                    // A failed reservation returns from Collect at once, so managers later in the
                    // list are not collected in this pass.
                    if (!reservation.TryCreate(rev))
                    {
                        DpmProviderLog.Warning(DpmProviderLog.FunctionType.COLLECT, "Failed to get reservation manager:" + manager.IpAddress, "Collect");
                        return;
                    }
                    try
                    {
                        ManagerOperation managerOperation = new ManagerOperation(false);
                        try
                        {
                            managerOperation.CollectScenario(manager);
                        }
                        // 通知エラーは無視。
                        catch (OperationException e)
                        {
                            // An OperationException from CollectScenario is only notified at the
                            // Off level, and the loop continues with the next manager. Other
                            // exceptions pass through the finally block, which deletes the
                            // reservation, and then reach Worker.
                            this.NotifyMessage(EventHistoryLevel.Off, e.Message);
                        }
                    }
                    finally
                    {
                        // セマフォを開放する
                        reservation.Delete(rev);
                    }
                }
            }
        }
        #endregion
    }
}

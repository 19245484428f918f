/*
 * Gathers storage management device information for the Clarix provider by running a
 * CollectStorage operation on the worker thread and reporting how it ended. Worker logs a start
 * trace, gives a new CollectStorage this object's notified events, runs it, then passes its
 * Canceled flag and Exception to OperationCompleted before logging the end trace. A thread abort
 * is reported as a cancellation instead, and any other exception is converted by ParseException
 * and thrown.
 */
using System;
using System.Threading;
using System.Xml.Schema;
using System.Security.Cryptography.X509Certificates;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using System.Runtime.Remoting.Messaging;
using System.Reflection;
using Manager = ZenvoNor.Model.Manager;

namespace ZenvoNor.Provider.Clarix
{
    internal class CollectManager : ClarixProviderBase, ICollectManager
    {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">ストレージ管理装置情報</param>
        public CollectManager(Manager manager)
            : base(manager, true)
        {
        }

        /// <summary>
        /// ストレージ管理装置情報取得処理
        /// </summary>
        protected override void Worker()
        {
            // A failure that CollectStorage records in its Exception property is reported through
            // OperationCompleted, not through the catch blocks below.
            try
            {

                //------------------------------------------
                // 処理開始ログ出力
                //------------------------------------------
                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.INFO,
                    String.Format(Resources.TraceCollectManager, Resources.Start));

                //------------------------------------------
                // ストレージ管理装置情報取得
                //------------------------------------------
                var collectStorage = new CollectStorage();

                // イベント設定
                collectStorage.CopyNotifiedEvents(this);

                // ストレージ管理装置情報取得
                collectStorage.Invoke();

                // 終了通知
                this.OperationCompleted(collectStorage.Canceled, collectStorage.Exception);

                //------------------------------------------
                // 処理終了ログ出力
                //------------------------------------------
                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.INFO,
                    String.Format(Resources.TraceCollectManager, Resources.End));
            }
            // スレッドAbortExceptionの場合
            catch (ThreadAbortException)
            {
                // An aborted run is logged under this.Name and reported as canceled with no
                // exception. On .NET Framework the runtime raises the abort again at the end of
                // this block unless it is reset.
                ClarixProviderLog.DebugLog(this.Name,
                    DLevel.INFO,
                    String.Format(Resources.TraceOperationCanceled, this.Name));

                // 途中終了通知
                this.OperationCompleted(true, null);

            }
            catch (Exception e)
            {
                // 発生した例外に対して処理を決める
                throw ParseException(this.Name, e);
            }
        }
    } // CollectManager
}

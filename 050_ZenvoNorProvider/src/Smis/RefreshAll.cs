/*
 * Refreshes every storage-type manager marked for refresh-all. The managers are first read in a
 * short transaction, and it is closed before any collection starts. Then one CollectStorage runs
 * synchronously per marked manager, in enumeration order. A child exception stops the loop and is
 * rethrown, and a child cancellation ends the loop and marks this operation cancelled.
 */
namespace ZenvoNor.Provider.Smis
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    using ZenvoNor;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    using ZenvoNor.WBEM;
    using ZenvoNor.WBEM.Storage;

    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using Resources = ZenvoNor.Provider.Resources;

    /// <summary>
    /// IRefreshAll 操作インタフェースの実装クラス。
    /// </summary>
    public class RefreshAll : SmisOperationBase, IRefreshAll
    {
        /// <summary>
        /// クラス「全ストレージ情報の収集処理」のインスタンスを生成します。 
        /// </summary>
        public RefreshAll()
            : base(null, true)
        {
        }

        /// <summary>
        /// オペレーション処理を実装します。
        /// </summary>
        protected override void Worker()
        {
            try
            {
                SmisProviderLog.DebugLog(
                    Name,
                    DLevel.INFO,
                    string.Format(Resources.TraceRefreshAll, Resources.Start));

                List<Manager> managers = new List<Manager>();
                try
                {
                    using (Transaction t = Cmdb.Default.GetTransaction())
                    {
                        Dao.Manager managerDao = t.GetDao<Dao.Manager>();
                        // Only managers of type STRG are loaded. Each one is also filtered on
                        // RefreshAllTarget in the loop below.
                        managers.AddRange(managerDao.Enumerate(ManagerType.STRG));
                    }
                }
                catch (Exception ex)
                {
                    // A read failure is converted here. The outer catch then converts it again
                    // through ParseException before it leaves Worker.
                    throw ParseException(Name, ex);
                }
                
                foreach (Manager pmg in managers)
                {
                    if (pmg.RefreshAllTarget)
                    {
                        // Invokeを抑制するため、CollectStorageをnewで生成して実行する
                        CollectStorage op = new CollectStorage(pmg);
                        // The child's notification settings are copied from this operation before
                        // it runs.
                        op.CopyNotifiedEvents(this);
                        op.Invoke();

                        if (op.Exception != null)
                        {
                            // The first failing manager ends the whole refresh; managers after it
                            // in the list are not collected.
                            throw op.Exception;
                        }

                        if (op.Canceled)
                        {
                            // The child's cancel state is passed on and the loop stops. The End
                            // trace below is still written.
                            OperationCompleted(op.Canceled, op.Exception);
                            break;
                        }
                    }
                }
                
                SmisProviderLog.DebugLog(
                    Name,
                    DLevel.INFO,
                    string.Format(Resources.TraceRefreshAll, Resources.End));
            }
            catch (ThreadAbortException)
            {
                // キャンセル（強制終了）時の後処理
                // ログだけ残す。
                SmisProviderLog.DebugLog(
                    Name,
                    DLevel.INFO,
                    string.Format(Resources.TraceOperationCanceled, Name));

                // A forced abort is recorded as cancelled with no exception.
                OperationCompleted(true, null);
            }
            catch (Exception ex)
            {
                throw ParseException(Name, ex);
            }
        }
    }
}

/*
 * Deletes a monitoring manager from the CMDB. Unlike adding or modifying one, it does no field
 * validation and opens no protocol to the NetvisorPro. It logs a warning, removes the manager in
 * one transaction and commits. Failures are reported through ErrorCmdbOperation. Progress is
 * reported at 25 and 100, and start and end log lines bracket the operation with its elapsed time.
 */
using System;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetworkProvider;

namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// 監視装置を削除するクラスです。
    /// </summary>
    public class RemoveManager : NetvisorProOperationBase, IRemoveManager
    {
        /// <summary>
        /// 監視装置を削除するクラスのインスタンスを初期化します。<br/>
        /// </summary>
        /// <param name="manager">削除する監視装置のデータ</param>
        public RemoveManager(Manager manager)
            : base(manager)
        {
        }

        /// <summary>
        /// 監視装置を削除する処理を実行します。<br/>
        /// </summary>
        protected override void Worker()
        {
            // StartLog stores the current time in ProcessTime, which EndLog uses for the
            // elapsed-time line.
            NetvisorProProviderLog.StartLog(
                NetworkUtility.GetMethodName(),
                String.Format(CultureInfo.CurrentCulture, Resources.TraceRemoveManager, Resources.Start, getManagerString(Manager)),
                ref ProcessTime);

            // 進捗度数の通知
            SetProgressPercentage(NetworkUtility.GetMethodName(), 25);

            // トランザクション(CMDB)を作る。
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // The catch covers both the removal and the commit, and hands any failure to
                // ErrorCmdbOperation.
                try
                {
                    // The warning is written before removal, so the attempt is logged even if the
                    // delete or the commit fails.
                    NetvisorProProviderLog.NetDebugLog(
                        NetworkUtility.GetMethodName(),
                        DLevel.WARNING,
                        String.Format(CultureInfo.CurrentCulture, Resources.WarningManagerRemove, getManagerString(Manager)));

                    // ManagerにPK制約によって関連するデータまでも削除されます。
                    removeManager(session, Manager);

                    // トランザクションをコミットする。
                    session.Commit();
                }
                catch (Exception ex)
                {
                    // ログを記録します
                    NetvisorProProviderLog.NetExceptionLog(NetworkUtility.GetMethodName(), DLevel.ERROR, ex);
                    // 操作に失敗した時、例外が発生しました。
                    ErrorCmdbOperation(NetworkUtility.GetMethodName(), String.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerInternally, getManagerString(Manager), ex.Message));
                }
            }

            // 進捗度数の通知
            SetProgressPercentage(NetworkUtility.GetMethodName(), 100);

            // Runs after the transaction is disposed, whether the removal committed or its failure
            // was reported.
            NetvisorProProviderLog.EndLog(
                NetworkUtility.GetMethodName(),
                String.Format(CultureInfo.CurrentCulture, Resources.TraceRemoveManager, Resources.End, getManagerString(Manager)),
                ProcessTime);
        }
    }
}

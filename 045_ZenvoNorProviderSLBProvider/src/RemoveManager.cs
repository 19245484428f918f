/*
 * Removes a registered manager from the CMDB in one transaction. It does no parameter check and
 * opens no SSH session; it only logs, reports progress and rewraps any failure.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider.SLBProvider.Properties;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace ZenvoNor.Provider.SLBProvider
{
    /// <summary>
    /// 管理対象削除クラス
    /// </summary>
    /// <remarks>
    /// 管理対象削除処理を行う。
    /// </remarks>
    public class RemoveManager : SLBOperationBase, IRemoveManager
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">管理サーバ</param>
        public RemoveManager(Manager manager) : base(manager) { }

        #region メソッド
        /// <summary>
        /// Operation実行
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected override void Worker()
        {
            Logger.StartLog(
                Utility.GetMethodName(),
                string.Format(CultureInfo.CurrentCulture, Resources.TraceStartOperation, Resources.OperationDeleteManager, GetParameterString(Manager)),
                out ProcessTime);

            // The 25 and 50 marks are reported back to back, since no connection step sits between
            // them.
            SetProgressPercentage(Utility.GetMethodName(), 25);
            SetProgressPercentage(Utility.GetMethodName(), 50);
            try
            {
                // DeleteManager runs in its own transaction, and Commit is reached only if it
                // returns.
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    DeleteManager(transaction, Manager);
                    transaction.Commit();
                }
            }
            catch (Exception ex)
            {
                // A failure is rewrapped with the operation name, the manager parameters and the
                // original message; the end log carries no parameters.
                ThrowOperationException(
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorOperation, Resources.OperationDeleteManager, GetParameterString(Manager), ex.Message),
                    ex);
            }
            SetProgressPercentage(Utility.GetMethodName(), 100);
            Logger.EndLog(
                Utility.GetMethodName(),
                string.Format(CultureInfo.CurrentCulture, Resources.TraceEndOperation, Resources.OperationDeleteManager),
                ProcessTime);
        }
        #endregion
    }
}

/*
 * Unregisters a SwitchBlade manager in the configuration database only: no protocol is created and
 * the device is not contacted. Worker deletes the manager through removeManager and commits in one
 * transaction, with 25 and 100 percent progress and start and end traces around it. A failure in
 * the delete or the commit is logged and rethrown as a CmdbOperationException carrying the
 * original message.
 */
using System;
using System.Globalization;
using System.Reflection;

using ZenvoNor;
using ZenvoNor.Model;


namespace ZenvoNor.Provider.SwitchBlade
{
    /// <summary>
    /// SwitchBlade機器の登録を解除する。
    /// </summary>
    public class RemoveManager : SwitchBladeOperationBase, IRemoveManager
    {
        #region 生成
        /// <summary>
        /// 新しいRemoveManagerオブジェクトを作成する。
        /// </summary>
        /// <param name="manager">マネージャ情報</param>
        public RemoveManager(Manager manager)
            : base(manager)
        {
        }

        #endregion

        #region オーバーライド
        /// <summary>
        /// 0．（トレース出力：開始）
        /// 1．進捗記録
        /// 2-1．DBセッション
        /// 2-2．マネージャ情報の削除
        /// 2-3．コミット
        /// 3．進捗記録
        /// 4．（トレース出力：終了）
        /// </summary>
        protected override void Worker()
        {
            SwitchBladeProviderLog.NetDebugLog(
                MethodBase.GetCurrentMethod().ReflectedType.Name,
                DLevel.INFO,
                string.Format(
                CultureInfo.CurrentCulture,
                Resources.TraceRemoveManager,
                Resources.Start,
                getManagerString(Manager))); //0

            // The manager is passed to removeManager as given, with no field or duplicate check
            // first.
            SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 25); //1
            using (ZenvoNor.ConfigurationManagement.Transaction session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                try
                {
                    removeManager(session, Manager); //2-2
                    session.Commit(); //2-3
                }
                catch (Exception ex)
                {
                    // The original exception is logged in full. The thrown CmdbOperationException
                    // is built only from its message, so the original type and stack trace appear
                    // only in the log.
                    SwitchBladeProviderLog.NetExceptionLog(
                        MethodBase.GetCurrentMethod().ReflectedType.Name,
                        DLevel.TRACE,
                        ex);

                    SwitchBladeProviderLog.NetDebugLog(
                        MethodBase.GetCurrentMethod().ReflectedType.Name,
                        DLevel.TRACE,
                        string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.ErrorManagerInternally,
                        getManagerString(Manager),
                        ex.Message));

                    throw new CmdbOperationException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.ErrorManagerInternally,
                        getManagerString(Manager),
                        ex.Message));
                }
            }

            // Reached only if the commit succeeded. On failure the exception leaves Worker before
            // progress reaches 100 or the end trace is written.
            SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 100); //3
            SwitchBladeProviderLog.NetDebugLog(
                MethodBase.GetCurrentMethod().ReflectedType.Name,
                DLevel.INFO,
                string.Format(
                CultureInfo.CurrentCulture,
                Resources.TraceRemoveManager,
                Resources.End,
                getManagerString(Manager))); //4
        }

        #endregion
    }
}

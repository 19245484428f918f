/*
 * Registers a SwitchBlade manager. It fixes the port, validates the manager and rejects a
 * duplicate, then opens a protocol to the device to read its product name and version. Finally it
 * stores the manager through the Manager DAO in one configuration-database transaction. Progress
 * is reported at 25, 50 and 100 percent. Validation runs before any protocol exists, and once the
 * protocol is created a finally deletes it, so a failure at any later step still removes it.
 */
using System;
using System.Globalization;
using System.Reflection;

using ZenvoNor;
using ZenvoNor.Model;


namespace ZenvoNor.Provider.SwitchBlade
{
    /// <summary>
    /// SwitchBlade機器を登録する。
    /// </summary>
    public class AddManager : SwitchBladeOperationBase, IAddManager
    {
        #region 生成
        /// <summary>
        /// 新しいAddManagerオブジェクトを作成する。
        /// </summary>
        /// <param name="manager">マネージャ情報</param>
        public AddManager(Manager manager)
            : base(manager)
        {
        }
        #endregion

        #region オーバーライド
        /// <summary>
        /// 0．（トレース出力：開始）
        /// 1．マネージャ情報の設定
        /// 1-1．マネージャの指定不正をチェック
        /// 1-2．マネージャの重複登録をチェック
        /// 2．進捗記録
        /// 3．プロトコル作成
        /// 3-1． 接続して製造元、バージョン取得
        /// 4．進捗記録
        /// 5-1．DBセッション
        /// 5-2．DAO(Manager)取得
        /// 5-3．DBにマネージャを登録
        /// 6．進捗記録
        /// 7．プロトコル削除
        /// 8．（トレース出力：終了）
        /// </summary>
        protected override void Worker()
        {
            SwitchBladeProviderLog.NetDebugLog(
                MethodBase.GetCurrentMethod().ReflectedType.Name,
                DLevel.INFO,
                string.Format(
                CultureInfo.CurrentCulture,
                Resources.TraceAddManager,
                Resources.Start,
                getManagerString(Manager))); //0

            // The port is overwritten with 23 whatever the caller supplied. This happens before
            // validation, so the checks and CreateProtocol both see 23.
            Manager.PortNo = 23;

            // Both checks run before CreateProtocol and outside the try. A rejected manager
            // therefore throws with no protocol to delete and nothing written to the database.
            ThrowArgumentExceptionByManagerField(Manager); //1-1
            ThrowOperationExceptionByDoubleManager(Manager); //1-2

            SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 25); //2
            CreateProtocol(Manager); //3
            try
            {

                // The product name and version are read from the device here. If the device cannot be
                // reached, the call throws, and the manager is never stored.
                RefreshVersion(); //3-1

                SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 50); //4
                // The database transaction is opened only after the device read has succeeded.
                using (ZenvoNor.ConfigurationManagement.Transaction session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.Manager daoManager = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
                    try
                    {
                        // The product name and version obtained from the device are set on Manager
                        // here, so they are part of the row that Create stores.
                        Manager.ProductName = ProductName;
                        Manager.Version = Version;
                        Manager.RefreshAllTarget = true;
                        daoManager.Create(Manager); //5-3
                        session.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Any failure in Create or Commit lands here. The original exception is
                        // logged in full, then replaced by a CmdbOperationException built only
                        // from its message, so the original type and stack trace are found only in
                        // the log.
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
                // Reached only after a successful commit. On any earlier failure both the 100
                // percent progress and the end trace are skipped.
                SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 100); //6
                SwitchBladeProviderLog.NetDebugLog(
                    MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.INFO,
                    string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.TraceAddManager,
                    Resources.End,
                    getManagerString(Manager))); //8
            }
            finally
            {
                // The protocol is deleted whether or not RefreshVersion and the database step
                // succeed.
                DeleteProtocol(); //7
            }
        }
        #endregion
    }
}

/*
 * Updates a registered SwitchBlade manager. The port is fixed, the manager is validated and passed
 * through the same duplicate check used at registration, and a protocol is opened to reach the
 * device. The manager is then updated through the Manager DAO in one transaction, with the
 * constructor's password flag passed along. Progress goes 25, 50, 100. Database failures are
 * logged and rethrown as CmdbOperationException, and the protocol created before the try is always
 * deleted in its finally.
 */
using System;
using System.Globalization;
using System.Reflection;

using ZenvoNor;
using ZenvoNor.Model;

using DaoManager = ZenvoNor.ConfigurationManagement.Dao.Manager;

namespace ZenvoNor.Provider.SwitchBlade
{
    /// <summary>
    /// SwitchBlade機器を登録情報を更新する。
    /// </summary>
    public class ModifyManager : SwitchBladeOperationBase, IModifyManager
    {
        /// <summary>
        /// パスワード更新フラグを取得する。
        /// </summary>
        /// <value>パスワードを更新する場合true。更新しない場合falseが返ります。</value>
        public bool UpdatePassword
        {
            get
            {
                return updatePassword;
            }
        }
        /// <summary>
        /// Set once in the constructor and never changed here. Worker passes it to the DAO update
        /// through UpdatePassword.
        /// </summary>
        private bool updatePassword;

        #region 生成
        /// <summary>
        /// 新しいModifyManagerオブジェクトを作成する。
        /// </summary>
        /// <param name="manager">マネージャ情報</param>
        /// <param name="updatePassword">パスワードの更新を行う場合はtrue。更新は行わない場合はfalseを指定する。</param>
        public ModifyManager(Manager manager, bool updatePassword)
            : base(manager)
        {
            this.updatePassword = updatePassword;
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
        /// 5-3．DBのマネージャを更新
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
                Resources.TraceModifyManager,
                Resources.Start,
                getManagerString(Manager))); //0

            // The port is forced to 23 before validation, replacing any value the caller set.
            Manager.PortNo = 23;
            // These checks run before CreateProtocol and outside the try, so a rejected manager
            // leaves no protocol behind and no database change.
            ThrowArgumentExceptionByManagerField(Manager); //1-1
            ThrowOperationExceptionByDoubleManager(Manager); //1-2

            SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 25); //2
            CreateProtocol(Manager); //3
            try
            {

                // The device is contacted before the database is touched. If RefreshVersion
                // throws, Update is never reached and the stored manager is left as it was.
                RefreshVersion(); //3-1

                SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 50); //4
                using (ZenvoNor.ConfigurationManagement.Transaction session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    DaoManager daoManager = session.GetDao<DaoManager>();
                    try
                    {
                        // UpdatePassword is passed through as the DAO's second argument, so the
                        // constructor flag decides whether the stored password is updated.
                        daoManager.Update(Manager, UpdatePassword); //5-3
                        session.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Failures in both Update and Commit end here. The original exception is
                        // logged in full, and the thrown CmdbOperationException carries only its
                        // message.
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
                // Reached only after a successful commit.
                SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 100); //6
                SwitchBladeProviderLog.NetDebugLog(
                    MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.INFO,
                    string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.TraceModifyManager,
                    Resources.End,
                    getManagerString(Manager))); //8
            }
            finally
            {
                // Runs on success or on a RefreshVersion or database failure. A failure in
                // CreateProtocol throws before this try.
                DeleteProtocol(); //7
            }
        }
        #endregion
    }
}

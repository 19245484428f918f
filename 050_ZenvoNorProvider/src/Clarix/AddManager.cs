/*
 * Registers a new Clarix managed target in the configuration database. Worker runs inside a single
 * transaction: it runs ExistRegistry and DuplicateManager first, then blanks the manager's
 * connection details, sets its product name and an unknown connection status, and creates it
 * through the Manager DAO before committing. Any exception, including those from the two checks,
 * is rethrown through ParseException with Name.
 */
using System;
using System.Reflection;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.Clarix {
    /// <summary>
    /// 管理対象取り込み処理クラス
    /// </summary>
    class AddManager : ClarixProviderBase, IAddManager {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">管理対象情報</param>
        public AddManager(Manager manager) : base(manager, false) {
            return;
        }

        /// <summary>
        /// 管理対象取り込み処理
        /// </summary>
        protected override void Worker() {
            try {
                ClarixProviderLog.DebugLog(
                    MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.Debug,
                    string.Format(Resources.TraceAddManager, Resources.Start));

                // トランザクションを開始する
                using (Transaction transaction = Cmdb.Default.GetTransaction()) {
                    // レジストリ存在チェック
                    ExistRegistry();

                    // 二重登録チェック
                    DuplicateManager(Manager, transaction);

                    // Managerをトランザクションから取得する
                    Dao.Manager managerDao = transaction.GetDao<Dao.Manager>();

                    // Managerに情報を設定する
                    Manager.HostName = "";
                    // Connection details are overwritten rather than taken from the input, so the
                    // stored record always has an empty host name, a null address and port 0.
                    Manager.IpAddress = null;
                    Manager.ProductName = Resources.Clarix;
                    Manager.PortNo = 0;
                    Manager.ConnectionStatus = ConnectionStatus.Unknown;
                    // Managerを登録する
                    managerDao.Create(Manager);

                    // トランザクションをコミットする
                    transaction.Commit();
                }

                // This line is reached only after Commit succeeds; any failure skips it and goes
                // straight to the catch.
                ClarixProviderLog.DebugLog(
                    MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.Debug,
                    string.Format(Resources.TraceAddManager, Resources.End));
            } catch (Exception ee) {
                throw ParseException(Name, ee);
            }
        }
    }
}

/*
 * Validates a part's address fields against the type of the disk array that a disk controller
 * belongs to, tests whether a disk controller is already linked to a part, and maps exceptions for
 * callers. PartsFormatCheck reads the disk array type through the transaction's DAO and then
 * applies IsFormat to the required and optional addresses. Any failure is logged and thrown as an
 * OperationException. ParseException logs and wraps data access errors as CmdbOperationException,
 * and returns other exceptions unchanged. Worker does nothing here.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.Storage {
    /// <summary>
    /// StorageProvider基底クラス。
    /// </summary>
    internal class StorageProviderBase : OperationBase {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">管理マネージャオブジェクト</param>
        /// <param name="cancelSupported">中断のサポートの有無</param>
        protected StorageProviderBase(Manager manager, bool cancelSupported)
            : base(manager, cancelSupported) {
        }

        /// <summary>
        /// バックグラウンド処理メソッド
        /// </summary>
        protected override void Worker() {
        }

        /// <summary>
        /// パーツ情報のフォーマットチェック
        /// </summary>
        /// <param name="diskController">ストレージ情報</param>
        /// <param name="session">トランザクションオブジェクト</param>
        /// <param name="parts">パーツ情報</param>
        protected static void PartsFormatCheck(DiskController diskController, Parts parts, Transaction session) {
            // ストレージ独自の設定情報
            Dao.DiskArray diskArrayDao = session.GetDao<Dao.DiskArray>();
            // The storage type comes from the disk array record, not from the controller. A disk
            // array of any unlisted type falls through to the final rejection.
            string storageType = diskArrayDao.Read(diskController.DiskArrayId).Type;

            // Clarix requires both Address and ExpandedAddress to be present and well formed.
            if (storageType == Resources.Clarix) {
                // Clarix
                if (string.IsNullOrEmpty(parts.Address) || string.IsNullOrEmpty(parts.ExpandedAddress)) {
                    StorageProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorFormat));
                    throw new OperationException(string.Format(Resources.ErrorFormat));
                }
                // This runs only after the null or empty check, because Regex.Match throws on a
                // null input.
                if (!StorageProviderBase.IsFormat(parts.Address) || !StorageProviderBase.IsFormat(parts.ExpandedAddress)) {
                    StorageProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorFormat));
                    throw new OperationException(string.Format(Resources.ErrorFormat));
                }
            }
            else if ((storageType == Resources.Symmetrix) || (storageType == Resources.SmisStorage)) {
                // SymmetrixかSmisProvider
                if (string.IsNullOrEmpty(parts.Address)) {
                    StorageProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorFormat));
                    throw new OperationException(string.Format(Resources.ErrorFormat));
                }
                // For Symmetrix and SMI-S storage, only Address is mandatory.
                if (!StorageProviderBase.IsFormat(parts.Address)) {
                    StorageProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorFormat));
                    throw new OperationException(string.Format(Resources.ErrorFormat));
                }
                // A null or empty ExpandedAddress is accepted here, unlike in the Clarix branch.
                // It is checked only when it is supplied.
                if (!string.IsNullOrEmpty(parts.ExpandedAddress)) {
                    if (!StorageProviderBase.IsFormat(parts.ExpandedAddress)) {
                        StorageProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorFormat));
                        throw new OperationException(string.Format(Resources.ErrorFormat));
                    }
                }
            }
            else {
                // Any other storage type is rejected, and the controller's name is included in the
                // message.
                StorageProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorNotTargetDiskController, diskController.Name));
                throw new OperationException(string.Format(Resources.ErrorNotTargetDiskController, diskController.Name));
            }
        }

        /// <summary>
        /// パーツ情報のアドレスフォーマットチェック
        /// </summary>
        /// <param name="wwnData">パーツ情報のアドレス</param>
        protected static bool IsFormat(string wwnData) {
            // The pattern is four groups of four ASCII letters or digits joined by hyphens. It is
            // anchored only at the end, so leading text is allowed: "xx1234-abcd-EF56-7890"
            // matches through its last 19 characters, while "1234-abcd-EF56-789" fails.
            Regex regex = new Regex("[a-zA-Z0-9]{4}-[a-zA-Z0-9]{4}-[a-zA-Z0-9]{4}-[a-zA-Z0-9]{4}$");
            Match match = regex.Match(wwnData);

            if (match.Success) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ストレージ情報と接続パーツ情報の親子関係の存在チェック
        /// </summary>
        /// <param name="diskController">ストレージ情報</param>
        /// <param name="session">トランザクションオブジェクト</param>
        /// <param name="parts">パーツ情報</param>
        protected static bool IsDiskControllerRelation(DiskController diskController, Parts parts, Transaction session) {
            Dao.DiskController diskControllerDao = session.GetDao<Dao.DiskController>();
            // A controller linked to the part counts only if both its name and its disk array id
            // match. The name comparison is case-sensitive and ordinal.
            IEnumerable<DiskController> diskControllers = diskControllerDao.Enumerate(parts);
            foreach (DiskController dc in diskControllers) {
                if (diskController.Name.Equals(dc.Name) && diskController.DiskArrayId == dc.DiskArrayId) {
                    return true;
                }
            }
            // Also returns false when the part has no linked controllers.
            return false;
        }

        /// <summary>
        /// Nameプロパティ
        /// </summary>
        public string Name {
            get {
                // Uses the runtime type, so each subclass reports its own class name.
                return this.GetType().Name;
            }
        }

        /// <summary>
        /// 例外処理メソッド
        /// </summary>
        /// <param name="methodname">スコープ情報</param>
        /// <param name="e">発生した例外</param>
        /// <returns>変換後の例外</returns>
        public Exception ParseException(string methodname, Exception e) {
            Exception parseException = null;
            // These four exception types are returned as they are and are not logged.
            if (e is NotSupportedException) {
                return e;
            }
            else if (e is TimeoutException) {
                return e;
            }
            else if (e is ThreadAbortException) {
                return e;
            }
            else if (e is OperationException) {
                return e;
            }
            // Only exceptions outside those four types reach the log.
            StorageProviderLog.DebugLog(methodname, DLevel.ERROR, e.ToString());
            if (e is DataAccessException) {
                // A data access failure is wrapped, and the original is kept as the inner
                // exception. Every other type is returned unchanged.
                parseException = new CmdbOperationException(e.Message, e);
            }
            else {
                return e;
            }
            return parseException;
        }
    }
}

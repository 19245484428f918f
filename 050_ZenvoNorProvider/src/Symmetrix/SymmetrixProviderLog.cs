/*
 * Static logger for the Symmetrix provider that writes debug and usual logs through two instances
 * the static constructor creates once. If creating either one throws, that field stays null and
 * the matching method silently does nothing for the life of the process. Each write locks the log
 * instance itself, so concurrent writers to one log are serialized. Any exception from writing is
 * swallowed, so a failed write does not reach the caller.
 */
using System;
using System.Threading;
using ZenvoNor;

namespace ZenvoNor.Provider.Symmetrix
{
    /// <summary>
    /// ストレージプロバイダのログクラス
    /// </summary>
    public static class SymmetrixProviderLog
    {
        private const string SYMMETRIX_LOGFILENAME = "PvmSymmetrix%d.log";

        private static DebugLog debugLogInstance;
        private static UsualLog usualLogInstance;

        /// <summary>
        /// 静的コンストラクタ
        /// </summary>
        static SymmetrixProviderLog()
        {
            // ログファイル初期化は、一度だけトライ。
            try
            {
                SymmetrixProviderLog.debugLogInstance = new DebugLog(null, ProcID.symm,
                    SYMMETRIX_LOGFILENAME, null);
            }
            catch { }

            // ログファイル初期化は、一度だけトライ。
            try
            {
                SymmetrixProviderLog.usualLogInstance = new UsualLog(ProcID.symm);
            }
            catch { }
        }

        /// <summary>
        /// デバッグログを出力する
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="level">デバッグレベル</param>
        /// <param name="msg">メッセージ</param>
        public static void DebugLog(String methodName, DLevel level, String msg)
        {
            if (SymmetrixProviderLog.debugLogInstance != null)
            {
                // (ガード)既に初期化済みの場合、メソッドを呼び出して、ログを出力する
                bool lockEx = false;
                try
                {
                    // Enter with a ref flag sets lockEx only when the lock is taken, so the
                    // finally exits only a lock this call holds.
                    Monitor.Enter(SymmetrixProviderLog.debugLogInstance, ref lockEx);
                    SymmetrixProviderLog.debugLogInstance.PutDebugLog(methodName, level, true, msg);
                }
                // 基本的に何が起こっても無視する
                catch { }
                finally
                { 
                    if (lockEx) Monitor.Exit(SymmetrixProviderLog.debugLogInstance);
                }
            }
        }

        public static void UsualLog(ULevel level, String msg)
        {
            if (SymmetrixProviderLog.usualLogInstance != null)
            {
                // (ガード)既に初期化済みの場合、メソッドを呼び出して、ログを出力する
                bool lockEx = false;
                try
                {
                    Monitor.Enter(SymmetrixProviderLog.usualLogInstance, ref lockEx);
                    // Same guard, lock and swallow pattern as DebugLog, applied to the usual log
                    // instance.
                    SymmetrixProviderLog.usualLogInstance.PutUsualLog(level, msg);
                }
                // 基本的に何が起こっても無視する
                catch { }
                finally
                {
                    if (lockEx) Monitor.Exit(SymmetrixProviderLog.usualLogInstance);
                }
            }
        }
    }
}

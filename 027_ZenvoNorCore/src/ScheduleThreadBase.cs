/*
 * Base for the scheduler's background threads. A subclass sets intervalKey and
 * intervalDafaultMinute, and GetInterval then returns a run interval in minutes from the
 * general-parameter table. When the stored value is missing, unparsable or too large, GetInterval
 * writes a default or clamped value back. Logger and LoggerOfException write through a DebugLog
 * created lazily on first use, and only when logFileName is set; LoggerClose disposes it. Logging
 * failures are swallowed so they never interrupt the calling thread.
 */
using System;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using GeneralParameter = ZenvoNor.ConfigurationManagement.Dao.GeneralParameter;

namespace ZenvoNor.Core
{
	/// <summary>
    /// ジョブマネージャのスケジュール処理の基底クラス
    /// </summary>
    public abstract class ScheduleThreadBase
    {
        #region フィールド

        /// <summary>
        /// ジョブマネージャのログ出力先のファイル名を保持する
        /// </summary>
        internal string logFileName;

        /// <summary>
        /// ジョブマネージャのログ出力クラスを保持する
        /// </summary>
        internal DebugLog logger = null;

        /// <summary>
        /// ジョブマネージャのデフォルトのジョブ実施時間(min)
        /// </summary>
        internal int intervalDafaultMinute = 2;

        /// <summary>
        /// 一般パラメータINTERVALに設定可能な最大値
        /// (分をミリ秒に換算した値がInt32に収まる範囲)
        /// </summary>
        internal const int intervalMaxValue = Int32.MaxValue / 1000 / 60;

        /// <summary>
        /// ジョブマネージャのジョブ実施時間を格納している一般パラメータのパラメータキー
        /// </summary>
        internal string intervalKey;
        #endregion

        #region リフレクションによって実施メソッドから呼び出すメソッド群

        /// <summary>
        /// ジョブマネージャのジョブ実施時間を一般パラメータテーブルから取得し、結果を返す
        /// 一般パラメータテーブルに値がない場合は、データベースへ登録する
        /// </summary>
        /// <returns>ジョブマネージャのジョブ実施時間</returns>
        internal int GetInterval()
        {
            int res;
            try
            {
                // intervalMaxValue is 2147483647/1000/60 = 35791, and 35791 minutes is 2147460000
                // ms, just inside Int32. A clamped value can therefore be converted to
                // milliseconds without overflow.
                if (intervalDafaultMinute > intervalMaxValue)
                {
                    intervalDafaultMinute = intervalMaxValue;
                }

                // With no key the database is skipped entirely and the default is returned.
                if (!String.IsNullOrEmpty(intervalKey)) 
                {
                    using (Transaction tran = Cmdb.Default.GetTransaction())
                    {
                        GeneralParameter dao = tran.GetDao<GeneralParameter>();

                        ZenvoNor.Model.GeneralParameter gp = dao.Read(intervalKey);
                        if (gp != null)
                        {
                            int ret = intervalDafaultMinute;
                            try
                            {
                                ret = Convert.ToInt32(gp.Value);
                                Logger(DLevel.INFO, String.Format("Interval is gotten from DB. ({0} min)", ret.ToString()));

                                // An oversized stored value is overwritten with the maximum and
                                // committed here, because the return below leaves the transaction
                                // before the commit at the end.
                                if (ret > intervalMaxValue)
                                {
                                    Logger(DLevel.WARN, String.Format("Acquired interval value is too big. (return {0} min.)", intervalMaxValue.ToString()));
                                    gp.Value = intervalMaxValue.ToString();
                                    dao.Update(gp);
                                    tran.Commit();

                                    ret = intervalMaxValue;
                                }

                                return ret;
                            }
                            catch
                            {
                                // Any exception in the block above, including one from the update
                                // or commit, ends here. Execution then falls to the else branch,
                                // which overwrites the row with the default.
                                Logger(DLevel.WARN, String.Format("Acquired interval value in database is illegal. ({0})", gp.Value));
                            }
                        }

                        // A missing row is created holding the default and a fixed description.
                        if (gp == null)
                        {
                            gp = new ZenvoNor.Model.GeneralParameter();
                            gp.ParameterKey = intervalKey;
                            gp.Value = intervalDafaultMinute.ToString();
                            gp.Description = "ScheduleThread Default setting";

                            dao.Create(gp);
                            Logger(DLevel.INFO, String.Format("Interval value in DB is noting. (return default value {0} min.)", intervalDafaultMinute.ToString()));
                        }
                        else
                        {
                            gp.Value = intervalDafaultMinute.ToString();
                            dao.Update(gp);
                            Logger(DLevel.INFO, String.Format("Interval value in DB is illegal. (return default value {0} min.)", intervalDafaultMinute.ToString()));
                        }

                        // One commit covers either the create or the update above.
                        tran.Commit();
                        
                    }
                }
                // Reached after a default was written back, or when no key is set.
                res = intervalDafaultMinute;
            }
            catch (Exception ex)
            {
                // A database failure of any kind returns the default without writing anything.
                Logger(DLevel.INFO, "Interval data can not access: " + ex.Message);
                return intervalDafaultMinute;
            }
            return res;
        }

        /// <summary>
        /// ジョブマネージャのログ出力
        /// </summary>
        /// <param name="level">ログの出力レベル</param>
        /// <param name="msg">ログメッセージ</param>
        internal void Logger(DLevel level, string msg)
        {
            // Without a log file name, or when DebugLog cannot be created, the message is dropped
            // silently.
            if (!InitLog())
                return;

            string methodName = logger.GetMethodName(2);
            try
            {
                logger.PutDebugLog(methodName, level, true, msg);
            }
            catch
            {
            }
        }

        private bool InitLog()
        {
            if (String.IsNullOrEmpty(logFileName))
                return false;

            // The instance is created once and reused; a failed construction leaves logger null,
            // so the next call tries again.
            if (this.logger != null)
                return true;

            string fname = logFileName + "%d.log";
            try
            {
                logger = new DebugLog(null, ProcID.PROCID_CORE, fname, null);
            }
            catch 
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// 例外の出力
        /// </summary>
        /// <param name="ee">例外ハンドル</param>
        internal void LoggerOfException(Exception ee)
        {
            if (!InitLog())
                return;

            string methodName = logger.GetMethodName(2);

            try
            {
                logger.PutDebugLog(methodName, DLevel.ERROR, true, "     Exception! : " + ee.Message);
                logger.PutDebugLog(methodName, DLevel.ERROR, true, "       type     : " + ee.GetType().Name);
                // Starts empty so an exception with no stack trace writes only the message and
                // type lines.
                string[] st = new string[0];
                // Splitting on three spaces breaks the trace at the indentation before each frame,
                // giving one log line per frame.
                if (ee.StackTrace != null)
                    st = ee.StackTrace.Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string s in st)
                    logger.PutDebugLog(methodName, DLevel.ERROR, true, "      stacktrace: " + s);
            }
            catch
            {
            }
        }

        /// <summary>
        /// ログファイルを閉じる
        /// </summary>
        internal void LoggerClose()
        {
            // Does nothing when no log was ever created.
            if (logger != null)
            {
                logger.Dispose();
            }
        }
        #endregion
    }
}

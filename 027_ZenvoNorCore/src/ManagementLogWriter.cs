/*
 * Keeps the management log writer running by calling ManagementLog.ManagementLogQueueWorkerThread
 * repeatedly, each time with a batch size read from the GeneralParameter table. A database error
 * pauses the loop for one minute, any other exception restarts it at once, and a thread abort
 * resets the abort and leaves the loop.
 */
using System;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.Core {
    /// <summary>
    /// ManagementLog ライター
    /// </summary>
    class ManagementLogWriter : ScheduleThreadBase {
        public ManagementLogWriter() {
            logFileName = "ManagementLogWriter";
        }

        /// <summary>
        /// ログ読み込みメインループ
        /// </summary>
        public void Invoke( ) {

            Logger( DLevel.INFO, "Start ManagementLogWriter..." );
            while( true ) {
                try {
                    // The batch size is looked up again each time the worker call returns or
                    // throws, so a changed parameter is used on the next call.
                    ManagementLog.ManagementLogQueueWorkerThread( getWriteAtOnce() );
                } catch( ThreadAbortException ) {
                    Thread.ResetAbort();
                    break;
                } catch( DataAccessException de ) {
                    LoggerOfException( de );
                    Logger( DLevel.WARN, "ManagementLogWriter DB error... Sleep 10min");
                    Thread.Sleep( 60 * 1000 );      // 1min 固定
                } catch( Exception e ) {
                    LoggerOfException( e );
                    Logger( DLevel.WARN, "ManagementLogWriter continue...");
                }
            }
        }

        /// <summary>
        /// Returns the first GeneralParameter row whose key is ManagementLogWriteAtOnceKey,
        /// converted with Convert.ToInt32 ("200" gives 200). A missing key, a failed conversion or
        /// a database error all yield 50, and only the failures are logged.
        /// </summary>
        private int  getWriteAtOnce()
        {
            string key = "ManagementLogWriteAtOnceKey";
            ConfigurationManagement.Dao.GeneralParameter dao;
            int value;
            try
            {
                using (Transaction db = Cmdb.Default.GetTransaction())
                {
                    dao = db.GetDao<ConfigurationManagement.Dao.GeneralParameter>();
                    foreach (Model.GeneralParameter param in dao.Enumerate())
                    {
                        // DB's key => 記録件数
                        if (param.ParameterKey == key)
                        {
                            Logger(DLevel.INFO, "[" + key + "] is gotten from DB");
                            value = Convert.ToInt32( param.Value );
                            return value;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger(DLevel.FAULT, "[ManagementLogWriteAtOnceKey] data convert error?");
                LoggerOfException(e);
            }

            return 50;
        }
    }
}

/*
 * Runs an endless scheduled loop in which HardwarePartsStatusSetting processes hardware part
 * status data and saves it, with a wait of a configured number of minutes between passes. The
 * definition files are read once before the loop. The general-parameter check runs at the top of
 * every pass, including the first pass, which only waits. A thread abort triggers one final save,
 * closes the logger and resets the abort, so the method returns normally.
 */
using System;
using System.Globalization;
using System.Threading;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Core {
    /// <summary>
    /// ハードウェアパーツのステータスを取得して、日時集計管理テーブル(DailyEdh)に保存する
    /// </summary>
    public class MaintenanceHardwarePartsStatus : ScheduleThreadBase {
        /// <summary>
        /// HardwarePartsStatus class 初期化
        /// 初期値設定
        /// </summary>
        public MaintenanceHardwarePartsStatus() {
            intervalKey = "MaintenanceHardwarePartsStatusIntervalKey";
            intervalDafaultMinute = 20;
            logFileName = "MaintenanceHardwarePartsStatus";
        }
        /// <summary>
        /// HardwarePartsStatusすうじちゅうしゅう
        /// </summary>
        public void Invoke() {
            // Read before the loop for the first wait. Later passes read it again after saving, so
            // a changed setting applies from the next wait.
            int intervalMinute = GetInterval();
            Logger( DLevel.INFO, "start Maintenance HardwarePartsStatus thread" );
            try {

                // A failed read is only logged as a warning, and the loop still starts.
                if( !HardwarePartsStatusSetting.ReadDefinitionFiles() ) {
                    Logger( DLevel.WARN, "Error at Reading HardwarePartsStatus Definition Files." );
                }

                //初回だけ20分待ってから始める
                var flg = true;
                while( true ) {
                //AgentServerAlive監視をするかどうかはGeneralParameterの有無で判断する
                    HardwarePartsStatusSetting.CheckGeneralParameter();

                    //20分ごとに起動
                    if( flg == true ) {
                        flg = false;
                        // The value is converted as minutes × 60,000 ms, so an interval of 20
                        // sleeps 1,200,000 ms. The int product overflows past 35,791 minutes.
                        Thread.Sleep( intervalMinute * 60 * 1000 );
                    }
                    else {
                        Logger( DLevel.INFO, "MaintenanceHardwarePartsStatusData start" );
                        HardwarePartsStatusSetting.MaintenanceHardwarePartsStatusData();
                        Logger( DLevel.DEBUG, "MaintenanceHardwarePartsStatusData end" );

                        Logger( DLevel.INFO, "SaveHardwarePartsStatus start" );
                        // Normal passes pass 100, and the abort path passes abortingSavedays
                        // instead.
                        HardwarePartsStatusSetting.SaveHardwarePartsStatus( 100 );
                        Logger( DLevel.DEBUG, "SaveHardwarePartsStatus end" );

                        //集計間隔
                        intervalMinute = GetInterval();
                        Thread.Sleep( intervalMinute * 60 * 1000 );
                    }
                }
            } catch( ThreadAbortException ) {
                Logger( DLevel.INFO, "SaveHardwarePartsStatus start" );
                try {
					// Any exception from this save is logged, and the logger is still closed
					// afterwards.
					const int abortingSavedays = 90000;
                    HardwarePartsStatusSetting.SaveHardwarePartsStatus(abortingSavedays);
                } catch( Exception exp ) {
                    Logger( DLevel.WARN, "SaveHardwarePartsStatus Exception!" );
                    LoggerOfException( exp );
                }
                Logger( DLevel.INFO, "SaveHardwarePartsStatus end" );
                Logger( DLevel.INFO, "MaintenanceHardwarePartsStatus ThreadAbort" );
                LoggerClose();
                // Cancels the pending abort, so it is not rethrown at the end of this catch block
                // and Invoke returns.
                Thread.ResetAbort();
            } catch( Exception e ) {
                Logger( DLevel.WARN, string.Format( CultureInfo.CurrentCulture, "MaintenanceHardwarePartsStatus Exception!:{0}", e.GetType().Name ) );
                LoggerOfException( e );
                // Any other exception ends the loop, and the method returns after closing the
                // logger.
                LoggerClose();
            }
        }

    }
}

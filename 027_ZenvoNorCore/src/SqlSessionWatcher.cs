/*
 * Logs a periodic breakdown of CMDB database sessions by status and open transactions, in an
 * endless loop. The interval is read once at start with a default of 2 minutes, and a value below
 * 1 ends the method right after its start message. After an exception the next pass waits one
 * interval first. A thread abort closes the logger and ends the loop.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Core {
    public class SqlSessionWatcher : ScheduleThreadBase {
        public SqlSessionWatcher() {
            logFileName = "CmdbSqlSession";
            intervalKey = "CmdbSqlSessionIntervalKey";
            intervalDafaultMinute = 2;
        }

        /// <summary>
        /// SQLセッションの状態を監視する
        /// </summary>
        public void Invoke() {
            int intervalMinute = GetInterval();

            Logger( DLevel.INFO, "watch start (" + intervalMinute.ToString() + "min endless loop)" );

            // 間隔は
            if( intervalMinute < 1 ) {
                return;
            }

            bool failed = false;
            while( true ) {
                try {
                    if( failed ) {
                        failed = false;
                        Thread.Sleep(intervalMinute * 60 * 1000);
                    }
                    // The counters are reset on each pass, so every log line describes one
                    // snapshot.
                    int  total = 0, sleeping = 0, suspended_idle = 0, open = 0, openSleep = 0, openSuspended = 0 ,runnable = 0, etc = 0;
                    Cmdb cmdb = Cmdb.Default;
                    IEnumerable<CmdbProcess> list = cmdb.EnumerateCmdbProcess();
                    foreach( var prop in list ) {
                        // 全体
                        total++;

                        // open transaction に対する
                        if( prop.open_tran > 0 ) {
                            // open counts every session with an open transaction regardless of
                            // status, so it overlaps the other counts. For example, a sleeping
                            // session with open_tran 2 adds to both open and openSleep.
                            open++;
                        }

                        // The status match is exact and case-sensitive, and any other string falls
                        // into the default branch.
                        switch( prop.status ) {
                        // open (確実にDB処理中)
                        case "runnable":
                            runnable++;
                            break;
                        // open or pool
                        case "sleeping":
                            if( prop.open_tran > 0 ) {
                                openSleep++;
                            }
                            else {
                                sleeping++;
                            }
                            break;
                        // open or pool
                        case "suspended":
                            if( prop.open_tran > 0 ) {
                                openSuspended++;
                            }
                            else {
                                suspended_idle++;
                            }
                            break;
                        // not :"running"
                        default:
                            etc++;
                            break;
                        }
                    }

                    
                    // The format widths only pad the numbers, so a count wider than its width is
                    // printed in full.
                    Logger( DLevel.INFO, 
                        String.Format( CultureInfo.CurrentCulture,
                                      "SQL session : total=[{0,3}], Open=[{1,3}], Open(Sleep)=[{2,2}], Open(suspended)=[{3,2}], pool=[{4,3}], pool(suspended)=[{5,2}], runnable=[{6,2}]", 
                                      total, open, openSleep, openSuspended, sleeping, suspended_idle, runnable )
                    );

                    // If the enumeration or logging throws, this sleep is skipped and the next
                    // pass waits the interval before it starts.
                    Thread.Sleep(intervalMinute * 60 * 1000);
                } catch( ThreadAbortException ) {
                    Logger( DLevel.INFO, "ThreadAbortException: end..." );
                    LoggerClose();
                    // Resets the abort so the thread leaves through the break instead of
                    // rethrowing.
                    Thread.ResetAbort();
                    break;
                } catch( Exception e ) {
                    LoggerOfException( e );
                    failed = true;
                }
            }
        }
    }
}

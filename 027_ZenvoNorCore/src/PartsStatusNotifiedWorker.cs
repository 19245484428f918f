/*
 * Runs HardwarePartsStatusSetting.HardwareStatusInfoQueueWorker in an endless loop, with a queue
 * limit read from the registry, and restarts it at once after any exception. It writes under the
 * same log file name as MaintenanceHardwarePartsStatus.
 */
using System;
using System.Threading;
using Microsoft.Win32;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Core {
    internal class PartsStatusNotifiedWorker : ScheduleThreadBase {
        private const int DEFAULT_QUEUE_COUNT_MAX = 100000;
        private int maxQueueCount;

        /// <summary>
        /// Reads HWStatusInfoQueueMax from the local machine registry. A missing key or a non-int
        /// value gives 100000.
        /// </summary>
        private void getMaxQueueCount() {
            try {
                using( var reg = Registry.LocalMachine.OpenSubKey( "SOFTWARE\\CALTETIX\\PVM\\base" ) ) {
                    maxQueueCount = (int)reg.GetValue( "HWStatusInfoQueueMax", DEFAULT_QUEUE_COUNT_MAX );
                }
            } catch {
                maxQueueCount = DEFAULT_QUEUE_COUNT_MAX;
            }
        }


        public PartsStatusNotifiedWorker() {
            getMaxQueueCount();
            logFileName = "MaintenanceHardwarePartsStatus";
        }

        public void Invoke() {

            Logger( DLevel.INFO, "Start PartsStatusNotifiedWorker thread" );
            while( true ) {
                try {
                    HardwarePartsStatusSetting.HardwareStatusInfoQueueWorker( maxQueueCount );
                } catch( ThreadAbortException ) {
                    Thread.ResetAbort();
                    // A thread abort is reset and ends the loop instead of restarting the worker.
                    break;
                } catch( Exception e ) {
                    LoggerOfException( e );
                }
            }
        }
    }
}

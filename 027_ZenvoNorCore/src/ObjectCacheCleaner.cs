/*
 * Clears the shared ObjectCache pool in an endless loop, logging the count each clear returns and
 * waiting between clears. An exception from a single clear is ignored. A thread abort resets the
 * abort and ends the loop.
 */
using System;
using System.Threading;
using Microsoft.Win32;

namespace ZenvoNor.Core {
    class ObjectCacheCleaner : ScheduleThreadBase {
        private const int DEFAULT_CLEAN_INTERVAL = 90;
        private int cleanInterval;

        /// <summary>
        /// Reads ObjectCacheClearInterval from the local machine registry into cleanInterval. A
        /// missing key leaves reg null, and that case or a non-int value falls back to 90.
        /// </summary>
        private void getObjectCleanInterval() {
            try {
                using( var reg = Registry.LocalMachine.OpenSubKey( "SOFTWARE\\CALTETIX\\PVM\\base" ) ) {
                    cleanInterval = (int)reg.GetValue( "ObjectCacheClearInterval", DEFAULT_CLEAN_INTERVAL );
                }
            } catch {
                cleanInterval = DEFAULT_CLEAN_INTERVAL;
            }
            
        }

        public ObjectCacheCleaner() {
            getObjectCleanInterval();

            logFileName = "ObjectCache";
        }

        /// <summary>
        /// オブジェクトキャッシュ解放メインループ
        /// </summary>
        public void Invoke() {

            Logger( DLevel.INFO, "Start ObjectCacheCleaner thread" );
            while( true ) {
                try {
                    while( true ) {
                        try {
                            var cnt = ObjectCache.Pool.Clear();
                            Logger( DLevel.INFO, "Object Cache Count " + cnt );

                        } catch( Exception) {
                        }
                        // Waits DEFAULT_CLEAN_INTERVAL seconds: 90 × 1000 = 90,000 ms.
                        Thread.Sleep( DEFAULT_CLEAN_INTERVAL * 1000 );
                    }
                } catch( ThreadAbortException) {
                    Thread.ResetAbort();
                    break;
                } catch( Exception e ) {
                    LoggerOfException( e );
                }
            }
        }
    }
}

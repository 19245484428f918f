/*
 * Runs once to find jobs that the management log still records as running but that have no entry
 * in Job.JobList, and marks them as failed. A history is kept only if it is still reported running
 * in a second snapshot taken ten seconds later, so jobs that finish during the wait are left
 * alone. For each history kept, in-process event actions are cleaned up and the job is logged as
 * failed. Any exception is logged through JobListener and ends the run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using EventHistory = ZenvoNor.Model.EventHistory;

namespace ZenvoNor.Core {
    public class MaintenanceJobHistory : ScheduleThreadBase {
        /// <summary>
        /// Sets no log file name, because all output of this class goes through JobListener.Logger.
        /// </summary>
        public MaintenanceJobHistory() {
        }

        /// <summary>
        /// EventHistory で Run になっているが、実際 JobListener が監視している Job でない ( Running じゃない ) ものを拾って回復させる
        /// </summary>
        public void Invoke() {
            try {
                JobListener.Logger( DLevel.INFO, "start maintenanceJobHistory thread" );
                //開始は、実行中の可能性があるので待つ
                Thread.Sleep( 10000 );

                //1) mangagementlog から実行中JOBを取得 ( 本当はDBに登録している job )
                var eventHistories = ManagementLog.EnumerateRunningJob();

                //2) JobMonitor で実行中 job を取得
                var list = new List<string>();
                // Collects the job IDs from Job.JobList. Empty or null IDs are skipped, so they
                // can never match a history.
                foreach( var job in Job.JobList ) {
                    if( !string.IsNullOrEmpty( job.JobId ) ) {
                        list.Add( job.JobId );
                    }
                }
                JobListener.Logger( DLevel.INFO, "maintenanceJobHistory RunningJob count :" + list.Count.ToString() + " / " + eventHistories.Count.ToString() );

                //3) 1 - 2 起動 JOB で実行中でない一覧
                var  grayList = new List<string>();
                // A history is gray when its job number is set and is not among the listed IDs.
                // For example, histories for A, B and C with list {A} give a gray list of {B, C}.
                foreach( var history in eventHistories ) {
                    if( !string.IsNullOrEmpty( history.JobNumber ) && !list.Contains( history.JobNumber ) ) {
                        grayList.Add( history.JobNumber );
                    }
                }
                JobListener.Logger( DLevel.INFO, "maintenanceJobHistory grayList count :" + grayList.Count.ToString() );

                //4) 3 - 2 もう一度 1 を取得して、4) に入っているか確認する
                Thread.Sleep( 10000 );
                // Only gray jobs still reported running in the second snapshot are marked. With
                // gray {B, C} and a second snapshot of {A, C}, only C is blacklisted. Every
                // matching history entry is added, not each distinct job number.
                var blackList = new List<EventHistory>();
                eventHistories = ManagementLog.EnumerateRunningJob();
                foreach( var history in eventHistories ) {
                    if( !string.IsNullOrEmpty( history.JobNumber ) && grayList.Contains( history.JobNumber ) ) {
                        blackList.Add( history );
                    }
                }
                JobListener.Logger( DLevel.INFO, "maintenanceJobHistory blackList count :" + blackList.Count.ToString() );

                //5) 一覧取れなかった分を  EventHistory/Job が Running になっているので Failed にする
                foreach( var history in blackList ) {
                    cleanupEventHistory( history );
                    JobListener.Logger( DLevel.FAULT, string.Format( CultureInfo.CurrentCulture, "Set Failed (LOST) to EventHistory/Job: event[{0}] job[{1}]", history.EventNumber, history.JobNumber ) );
                }

                JobListener.Logger( DLevel.INFO, "maintenanceJobHistory fin" );

            } catch( ThreadAbortException ) {
                JobListener.Logger( DLevel.INFO, "maintenanceJobHistory ThreadAbort" );
                Thread.ResetAbort();
            } catch( Exception e ) {
                JobListener.Logger( DLevel.WARN, string.Format( CultureInfo.CurrentCulture, "maintenanceJobHistory Exception!:{0}", e.GetType().Name ) );
                JobListener.LoggerOfException( e );
            }
        }


        /// <summary>
        /// Uses one fixed message both for each cleaned action and for the job failure entry. Only
        /// actions that are InProcess and whose job number differs from the history's own are
        /// cleaned.
        /// </summary>
        private void cleanupEventHistory( EventHistory evt ) {

            // [FAILED (LOST)] ジョブが見つからなくなったので失敗にする
            const string ERR_MSG = "Found lost job. Marked as failed.";
            // A null action list skips straight to failing the job itself.
            var actionList = ManagementLog.EnumerateEventAction( evt );
            if( actionList != null ) {
                foreach( var action in actionList ) {
                    // この EventHistry に紐づくJOBで、進行中のものを
                    if( action.ActionStatus == EventActionStatus.InProcess
                        && action.JobNumber != evt.JobNumber ) {

                        // 失敗にする
                        ManagementLog.CleanupActionLog( action, ERR_MSG );
                        JobListener.Logger( DLevel.FAULT, string.Format( CultureInfo.CurrentCulture, "Set Failed (LOST) to EventAction: [{0}] {1}", action.JobNumber, action.Summary ) );
                    }
                }
            }

            // Called even when no action matched, so every blacklisted history ends with a failed
            // job entry at INFO level.
            ManagementLog.JobFailedLog(
                  EventHistoryLevel.INFO
                , evt.JobNumber
                , ERR_MSG
            );
        }
    }
}

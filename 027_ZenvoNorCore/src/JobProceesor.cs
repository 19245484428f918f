/*
 * Runs the ordered action frames of one job, deciding for each frame from its condition and the
 * results of earlier frames whether to skip it, run it on the calling thread, or start it on a
 * worker thread, then waits for every started frame and records the job's final status. DoJob
 * drives this, and convertCondition turns each frame's condition text into a
 * PolicyActionCondition, with a default chosen from the job's sync mode and the frame's index. The
 * nested processor class runs the threaded frames. DoJob and the running frames share state
 * through the ActionFrame flags Started, Resulted and Canceled, which DoJob polls in sleep loops.
 * Lock calls LockAction on a leading run of frames chosen by their condition text.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Globalization;

using PvmLogWrapper;

using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Core;


namespace ZenvoNor.Core
{
	/// <summary>
	/// ジョブファイルパーサー統括
	/// </summary>
	class JobProceesor
	{
        /// <summary>
        /// Processes the frames in array order, and every scan of earlier frames stops at the frame
        /// whose Action.Index equals the current one, so the scans see only frames placed before it
        /// in the array. Each frame's decision reads three local flags. flg_fail and flg_warning
        /// hold the failure and warning of the chain of earlier frames since the last chain
        /// release. flg_limit marks the job as failed or canceled, so that later frames run only
        /// under the conditions listed in the filter below.
        /// </summary>
        public static void DoJob(Job item)
        {
            if (item == null) throw new ArgumentNullException("item");

            // Fetched once; the dependency scans and the final pass both read this array, so the
            // flags set on its frames carry across them.
            ActionFrame[] afs = item.GetActionFrame();
            bool flg_warning = false;
            bool flg_fail = false;
            // main_e is filled only in the final pass and keeps the exception of the last failed
            // frame counted there.
            Exception main_e = null;
            // Set when the job is canceled, when a Pending frame's reference has failed, or when
            // the chain before a None-condition frame has failed; only a ResetResult dummy frame
            // clears it.
            bool flg_limit = false;

            // threadStarted reflects only the most recently dispatched frame, because a
            // synchronous run sets it back to false.
            bool threadStarted = false;
            List<Thread>  threadList = new List<Thread>();

            // Both start at the current time, so the first frame never waits for the action
            // interval. After that, dtStartTime is the start of the last frame and dtNextTime the
            // earliest start of the next one.
            DateTime dtStartTime = DateTime.UtcNow;
            DateTime dtNextTime = DateTime.UtcNow;

            foreach (ActionFrame af in afs)
            {
                // アクションの開始
                bool isSync = item.IsSync;

                // Computed with logging on, so a bad condition text is reported here once for this
                // frame.
                PolicyActionCondition cond = convertCondition(isSync, af, true);

                // After a failure or cancellation, only the six listed conditions may still run.
                // Any other frame is marked canceled, logged as skipped and left out, and being
                // canceled also ends the wait of later frames that depend on it.
                if (flg_limit)
                {
                    switch (cond)
                    {
                        case PolicyActionCondition.ContinuedOnError:
                        case PolicyActionCondition.WaitSuspend:
                        case PolicyActionCondition.WaitCompletedAfterRelease:
                        case PolicyActionCondition.Pending:
                        case PolicyActionCondition.ReleaseJobID:
                        case PolicyActionCondition.ReleaseForFail:
                            break;

                        default:
                            af.Canceled = true;
                            JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}, {1}] ({2}) This action was ignored.(Job is failed) [Condition:{3} ConditionLabel:{4}]",
                                item.JobId, af.Action.Index.ToString(), af.Action.Action, cond.ToString(), af.Action.ConditionLabel));
                            ManagementLog.ActionSkipLog(EventHistoryLevel.Skip, item.JobId, af.Action.Index, af.Action.Description);
                            continue;
                    }
                }


                // 依存アクションチェック
                ActionFrame condFrame = null;
                ActionFrame condCommonFrame = null;

                int labelIndex = -1;
                // labelIndex stays -1 when the label is empty, meaning the frame depends on the
                // frames just before it. A non-empty label that is not a number leaves it at 0,
                // since int.TryParse writes 0 when parsing fails, so such a frame refers to the
                // frame with index 0.
                if (!string.IsNullOrEmpty(af.Action.ConditionLabel)) int.TryParse(af.Action.ConditionLabel, out labelIndex);

                // 条件付き並行の場合のみ実行スレッド数の制限を判断する
                if ( cond == PolicyActionCondition.Parallel)
                {
                    // A limit below 1 means no limit. Otherwise this loop counts the threads this
                    // job has started that are still alive, checking once a second, and waits
                    // until fewer than ThreadCountLimit remain. With a limit of 3 and 3 threads
                    // alive, the next Parallel frame waits until one of them ends.
                    if (item.ThreadCountLimit >= 1)
                    {
                        // dtLimitTime throttles the logging. It starts at now, so the first check
                        // logs each thread's state and the count, and it moves 5 minutes ahead
                        // each time the count is logged.
                        DateTime dtLimitTime = DateTime.UtcNow;
                        while (true)
                        {
                            int cnt = 0;
                            // threadList is never pruned, so finished threads drop out of the
                            // count through IsAlive rather than by removal.
                            foreach (Thread thread1 in threadList)
                            {
                                if (dtLimitTime <= DateTime.UtcNow)
                                {
                                    JobListener.Logger(DLevel.TRACE, String.Format(CultureInfo.CurrentCulture,"[{0}] thread({1}) Status:{2}", item.JobId, thread1.Name , thread1.ThreadState));
                                }

                                if (thread1.IsAlive)
                                {
                                    cnt++;
                                }
                            }
                            if (cnt < item.ThreadCountLimit)
                            {
                                break;
                            }
                            else
                            {
                                if (dtLimitTime <= DateTime.UtcNow)
                                {
                                    JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}] thread sleep... this job's running thread count is {1} (Limit:{2})", item.JobId, cnt.ToString(),item.ThreadCountLimit.ToString()));
                                    dtLimitTime = DateTime.UtcNow.AddMinutes(5);
                                }
                                Thread.Sleep(1000);
                            }
                        }
                    }
                }
                // 待ち合わせアクションは、条件ラベルで指定したアクションの完了を待ち合わせする。
                else if ( cond == PolicyActionCondition.WaitCompletedOrFail)
                {
                    // Waits only for the earlier frame whose index matches the label. When no
                    // earlier frame matches, condCommonFrame stays null and the switch below skips
                    // this frame. A frame with no label is skipped too, because condFrame stays
                    // null on this path.
                    foreach (ActionFrame af_depend in afs)
                    {
                        if (af_depend.Action.Index == af.Action.Index ) break;

                        if (labelIndex == af_depend.Action.Index)
                        {
                            condCommonFrame = af_depend;

                            // Polls every 200 ms until the referenced frame has a result or was
                            // canceled; there is no timeout.
                            while (!af_depend.Resulted && !af_depend.Canceled)
                            {
                                Thread.Sleep(200);
                            }
                        }
                    }
                }
                // それ以外は前項のアクションの位置のによって動作が決定する。
                else
                {
                    // Every earlier frame, including those still running on worker threads, must
                    // end before this frame is decided. condFrame ends up as the frame just before
                    // this one, and flg_fail and flg_warning are rebuilt by replaying the results
                    // of the earlier frames in order.
                    foreach (ActionFrame af_depend in afs)
                    {
                        if (af_depend.Action.Index == af.Action.Index) break;

                        // 条件付き合流、中断アクションはスキップする。
                        if (labelIndex == af_depend.Action.Index ) condCommonFrame = af_depend;

                        condFrame = af_depend;

                        // アクションの完了・中断待ち
                        while (!af_depend.Resulted && !af_depend.Canceled)
                        {
                            Thread.Sleep(200);
                        }

                        // A frame that was canceled before it started adds nothing to the chain; a
                        // frame that started and was then canceled still counts.
                        if (!af_depend.Canceled || af_depend.Started)
                        {
                            //タイムアウト付きの待機（５分）
                            if (af_depend.Canceled && af_depend.Started && !af_depend.Resulted)
                            {
                                // A frame canceled after it started may still be running, so its
                                // result is awaited for at most five minutes, polling once a
                                // second. After that, the flags are taken from whatever the frame
                                // has recorded.
                                DateTime dt = DateTime.UtcNow;
                                while (!af_depend.Resulted && (DateTime.UtcNow - dt).TotalSeconds < 5 * 60)
                                {
                                    Thread.Sleep(1000);
                                }
                            }


                            // 失敗・警告状態はリセットするアクション
                            if (af_depend.Action.Type == PolicyActionType.Dummy)
                            {
                                // A ResetResult dummy frame clears the chain's failure and
                                // warning, and continue moves on to the next earlier frame. As a
                                // result, only the frames after it affect this frame's decision.
                                switch (af_depend.Action.Action)
                                {
                                    case "ResetResult":
                                        // チェーン解除条件なしに対して終了アクションの失敗・警告状態をリセットする.
                                        flg_fail = false;
                                        flg_warning = false;
                                        continue;
                                }

                            }

                            // チェーンの解除
                            PolicyActionCondition condTmp = convertCondition(item.IsSync, af_depend, false);

                            // The condition is read again with logging off, so this earlier
                            // frame's bad condition text is not reported twice. Parallel and
                            // WaitCompletedOrFail frames join the current chain; any other
                            // condition starts a new chain by clearing both flags before the
                            // frame's own result is added. Example: frame 0 (None) fails, frame 1
                            // (Parallel) succeeds, and frame 2 is under None. Frame 0 sets
                            // flg_fail, frame 1 keeps it, so frame 2 is skipped and the job is
                            // marked failed.
                            switch (condTmp)
                            {
                                case PolicyActionCondition.Parallel:
                                case PolicyActionCondition.WaitCompletedOrFail:
                                    break;

                                default:
                                    flg_fail = false;
                                    flg_warning = false;
                                    break;
                            }

                            // A failure outranks a warning: a frame with both sets only flg_fail.
                            if (af_depend.HappenedException != null)
                            {
                                flg_fail = true;
                            }
                            else
                            {
                                if (af_depend.IsOccurredWarning)
                                {
                                    flg_warning = true;
                                }
                            }
                        }
                    }
                }


                // アクション実行
                if (item.IsCanceled)
                {
                    // A canceled job marks this frame canceled unless its condition is
                    // ReleaseForFail. It also sets flg_limit, so later frames pass only the filter
                    // at the top of the loop. This frame still goes through the switch below.
                    af.Canceled = (cond != PolicyActionCondition.ReleaseForFail);
                    flg_limit = true;
                }

                // With a label, the referenced frame replaces the previous frame as the one the
                // switch tests. If no earlier frame has that index, condFrame becomes null and a
                // warning is logged.
                if (labelIndex > -1)
                {
                    condFrame = condCommonFrame;
                    if (condCommonFrame != null) JobListener.Logger(DLevel.DETAIL, String.Format(CultureInfo.CurrentCulture, "[{0}, {1}] ({2}) ConditionLabel({3}) Action is [{4}] (condition is {5})",
                            item.JobId , af.Action.Index.ToString(), af.Action.Action, af.Action.ConditionLabel,condCommonFrame.Action.Action, af.Action.Condition.ToString()));
                    else JobListener.Logger(DLevel.WARNING, String.Format(CultureInfo.CurrentCulture, "[{0}, {1}] ({2}) ConditionLabel({3}) Action unknown...? (condition is {4})",
                            item.JobId, af.Action.Index.ToString(), af.Action.Action, af.Action.ConditionLabel, af.Action.Condition.ToString()));
                }

                string skipTitle = null;

                // Each case either skips the frame (marked canceled, logged, then continue) or
                // chooses how it runs. isSync true runs it on this thread and waits; false starts
                // it on a worker thread. In the checks below, an ignored reference means condFrame
                // is null or was canceled before it started.
                switch(cond)
                {
                    // Runs only when the chain before it has failed; otherwise it is skipped.
                    case PolicyActionCondition.ContinuedOnError:
                        if (!flg_fail)
                        {
                            af.Canceled = true;
                            ManagementLog.ActionSkipLog(EventHistoryLevel.Skip, item.JobId, af.Action.Index, af.Action.Description);
                            JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}, {1}] ({2}) This action was ignored.(Previous action had succeeded.) [Condition:{3}]",
                                item.JobId, af.Action.Index.ToString(), af.Action.Action, cond.ToString()));
                            continue;
                        }
                        isSync = true;
                        break;

                    // Runs only when the reference frame exists, started and failed. A missing,
                    // unstarted or successful reference skips it.
                    case PolicyActionCondition.ReleaseJobID:
                        if (condFrame == null || (condFrame.Canceled && !condFrame.Started))
                        {
                            af.Canceled = true;
                            ManagementLog.ActionSkipLog(EventHistoryLevel.Skip, item.JobId, af.Action.Index, af.Action.Description);
                            if (labelIndex < 0) skipTitle = "This action was ignored.(Pre-registration action had ignored.)";
                            else skipTitle = "This action was ignored.(Depend action had ignored.)";
                            JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}, {1}] ({2}) {3} [Condition:{4} ConditionLabel:{5}]",
                                item.JobId, af.Action.Index.ToString(), af.Action.Action, skipTitle, cond.ToString(), af.Action.ConditionLabel));
                            continue;
                        }
                        else if (condFrame.HappenedException == null)
                        {
                            af.Canceled = true;
                            ManagementLog.ActionSkipLog(EventHistoryLevel.Skip, item.JobId, af.Action.Index, af.Action.Description);
                            if (labelIndex < 0) skipTitle = "This action was ignored.(Pre-registration action had succeeded.)";
                            else skipTitle = "This action was ignored.(Depend action had succeeded.)";
                            JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}, {1}] ({2}) {3} [Condition:{4} ConditionLabel:{5}]",
                                item.JobId, af.Action.Index.ToString(), af.Action.Action, skipTitle, cond.ToString(), af.Action.ConditionLabel));
                            continue;
                        }
                        isSync = true;
                        break;


                    // Needs only a reference frame that was not skipped; whether that frame
                    // succeeded or failed does not matter.
                    case PolicyActionCondition.WaitSuspend:
                        if (condFrame == null || (condFrame.Canceled && !condFrame.Started))
                        {
                            af.Canceled = true;
                            ManagementLog.ActionSkipLog(EventHistoryLevel.Skip, item.JobId, af.Action.Index, af.Action.Description);
                            if (labelIndex < 0) skipTitle = "This action was ignored.(Pre-registration action had ignored.)";
                            else skipTitle = "This action was ignored.(Depend action had ignored.)";
                            JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}, {1}] ({2}) {3} [Condition:{4} ConditionLabel:{5}]",
                                item.JobId, af.Action.Index.ToString(), af.Action.Action, skipTitle, cond.ToString(), af.Action.ConditionLabel));
                            continue;
                        }
                            isSync = true;
                        break;

                    // These two run synchronously without any check.
                    case PolicyActionCondition.WaitCompletedAfterRelease:
                        isSync = true;
                        break;

                    case PolicyActionCondition.ReleaseForFail:    
                        isSync = true;
                        break;

                    // Apart from Parallel, the only condition that runs on a worker thread. It
                    // needs a reference frame that exists, started and did not fail.
                    case PolicyActionCondition.WaitCompletedOrFail:
                        if (condFrame == null || (condFrame.Canceled && !condFrame.Started))
                        {
                            af.Canceled = true;
                            ManagementLog.ActionSkipLog(EventHistoryLevel.Skip, item.JobId, af.Action.Index, af.Action.Description);
                            if (labelIndex < 0) skipTitle = "This action was ignored.(Pre-registration action had ignored.)";
                            else skipTitle = "This action was ignored.(Depend action had ignored.)";
                            JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}, {1}] ({2}) {3} [Condition:{4} ConditionLabel:{5}]",
                                item.JobId, af.Action.Index.ToString(), af.Action.Action, skipTitle, cond.ToString(), af.Action.ConditionLabel));
                            continue;
                        }
                        else if (condFrame.HappenedException != null)
                        {
                            af.Canceled = true;
                            ManagementLog.ActionSkipLog(EventHistoryLevel.Skip, item.JobId, af.Action.Index, af.Action.Description);
                            if (labelIndex < 0) skipTitle = "This action was ignored.(Pre-registration action had failed.)";
                            else skipTitle = "This action was ignored.(Depend action had failed.)";
                            JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}, {1}] ({2}) {3} [Condition:{4} ConditionLabel:{5}]",
                                item.JobId, af.Action.Index.ToString(), af.Action.Action, skipTitle, cond.ToString(), af.Action.ConditionLabel));
                            continue;
                        }
                        isSync = false;
                        break;

                    // The default for every frame after the first in a synchronous job. It is
                    // skipped when the previous or labeled frame was ignored. When that frame
                    // failed, it is skipped and the job is marked failed through flg_limit.
                    case PolicyActionCondition.Pending:
                        if (condFrame == null || (condFrame.Canceled && !condFrame.Started))
                        {
                            af.Canceled = true;
                            ManagementLog.ActionSkipLog(EventHistoryLevel.Skip, item.JobId, af.Action.Index, af.Action.Description);
                            if (labelIndex < 0) skipTitle = "This action was ignored.(Pre-registration action had ignored.)";
                            else skipTitle = "This action was ignored.(Depend action had ignored.)";
                            JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}, {1}] ({2}) {3} [Condition:{4} ConditionLabel:{5}]",
                                item.JobId, af.Action.Index.ToString(), af.Action.Action, skipTitle, cond.ToString(), af.Action.ConditionLabel));
                            continue;
                        }
                        else if (condFrame.HappenedException != null)
                        {
                            af.Canceled = true;
                            ManagementLog.ActionSkipLog(EventHistoryLevel.Skip, item.JobId, af.Action.Index, af.Action.Description);
                            if (labelIndex < 0) skipTitle = "This action was ignored.(Pre-registration action had failed.)";
                            else skipTitle = "This action was ignored.(Depend action had failed.)";
                            JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}, {1}] ({2}) {3} [Condition:{4} ConditionLabel:{5}]",
                                item.JobId, af.Action.Index.ToString(), af.Action.Action, skipTitle, cond.ToString(), af.Action.ConditionLabel));
                            JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}] job Failed", item.JobId));
                            flg_limit = true;
                            continue;
                        }
                        isSync = true;
                        break;

                    // The default for every frame of an asynchronous job.
                    case PolicyActionCondition.Parallel:    
                        isSync = false;
                        break;

                    // None is the default for the first frame of a synchronous job, and any enum
                    // value not handled above takes the same path. A failed chain skips the frame
                    // and marks the job failed.
                    case PolicyActionCondition.None:
                    default:
                        if (flg_fail)
                        {
                            af.Canceled = true;
                            ManagementLog.ActionSkipLog(EventHistoryLevel.Skip, item.JobId, af.Action.Index, af.Action.Description);
                            JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}, {1}] ({2}) This action was ignored.(Previous action had failed.) [Condition:{3}]",
                                item.JobId, af.Action.Index.ToString(), af.Action.Action, cond.ToString()));
                            JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}] job Failed", item.JobId));
                            flg_limit = true;
                            continue;
                        }
                        isSync = true;
                        break;
                }

                // Waits out the action interval, counted from the previous frame's start. With an
                // interval of 10 s and the previous frame started at 12:00:00, a frame ready at
                // 12:00:03 sleeps about 7000 ms here.
                if (DateTime.UtcNow < dtNextTime)
                {
                    JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}, {1}] ({2}) DoAction. sleep...({3})({4})"
                        , item.JobId, af.Action.Index.ToString(), af.Action.Action,dtNextTime.ToLocalTime().ToLongTimeString(),dtStartTime.ToLocalTime().ToLongTimeString()));
                    while (true)
                    {
                        // Leaves the wait when the clock has moved back before the previous start
                        // or the next time has been reached. Otherwise it sleeps for the remaining
                        // milliseconds and checks again.
                        if (DateTime.UtcNow < dtStartTime || DateTime.UtcNow >= dtNextTime)
                        {
                            break;
                        }
                        //スリープ時間修正
                        int mmsec = (int)dtNextTime.Subtract(DateTime.UtcNow).TotalMilliseconds;
                        Thread.Sleep(mmsec);
                    }
                }

                JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}, {1}] ({2}) DoAction. [Sync:{3}  Cancel:{4}  Condition:{5}({6})]", 
                    item.JobId, af.Action.Index.ToString(), af.Action.Action, isSync.ToString(), af.Canceled.ToString(), cond.ToString(), af.Action.ConditionLabel));

                // Taken after any interval wait, so the next interval is measured from the real
                // start of this frame.
                dtStartTime = DateTime.UtcNow;

                // 失敗・警告状態はリセットするアクション
                if (af.Action.Type == PolicyActionType.Dummy)
                {
                    // A ResetResult frame that gets this far clears all three flags and undoes any
                    // cancellation mark set on it above. Frames after it are then judged without
                    // the earlier failure, warning or limit.
                    switch (af.Action.Action)
                    {
                        case "ResetResult":
                            // 起動条件なしに対して終了アクションの失敗・警告,キャンセル状態をリセットする.
                            flg_fail = false;
                            flg_limit = false;
                            flg_warning = false;
                            af.Canceled = false;
                            break;
                    }

                }

                // A synchronous frame runs on this thread and its result goes straight into the
                // chain flags. A threaded frame's result is picked up only when a later frame or
                // the final pass waits for it.
                if (isSync)
                {
                    item.DoAction(af);
                    if (af.HappenedException != null)
                    {
                        flg_fail = true;
                    }
                    if (af.IsOccurredWarning)
                    {
                        flg_warning = true;
                    }
                    threadStarted = false;
                }
                else
                {
                    // スレッド開始
                    processor c = new processor(item, af,Thread.CurrentPrincipal);
                    // The frame is marked Started here, after its thread starts. The wait loops
                    // and the final pass use Started to tell a dispatched frame from a skipped
                    // one.
                    Thread thread1 = new System.Threading.Thread(c.Invoke);
                    thread1.Start();
                    af.Started = true;
                    threadStarted = true;
                    threadList.Add(thread1);
                }


                // An interval below 1 leaves dtNextTime unchanged, so later frames do not wait.
                // Otherwise the next start is this frame's start plus ActionInterval seconds,
                // pulled back to ActionIntervalDisableTime when it would fall later.
                if (item.ActionInterval >= 1)
                {
                    dtNextTime = dtStartTime.AddSeconds(item.ActionInterval);
                    //アクション実行間隔が日付を跨ぐ場合は、無視の制御を入れる
                    if (item.ActionIntervalDisableTime != null)
                    {
                        if(dtNextTime > item.ActionIntervalDisableTime)
                        {
                            dtNextTime = (DateTime)item.ActionIntervalDisableTime;
                        }
                    }
                }
            }
            // Only the last dispatched frame decides this. When it was threaded, the final pass
            // starts after a one-second pause.
            if (threadStarted == false)
            {
                JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}] job Action waiting...", item.JobId));
            }
            else
            {
                JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}] job Action waiting(after ThreadStart)...", item.JobId));
                Thread.Sleep(1000);
            }

            // 終了条件に基づいて、終了結果を判定
            flg_fail = false;
            // The final status is rebuilt from scratch over all frames. Unlike the per-frame
            // chain, only a ResetResult frame clears it, so a failure anywhere after the last
            // reset fails the job.
            flg_warning = false;

            foreach (ActionFrame af in afs)
            {
                // 中断要素
                if (af.Started && !af.Resulted)
                {
                    JobListener.Logger(DLevel.DEBUG, String.Format(CultureInfo.CurrentCulture, "[{0}] wait ({1})", item.JobId, af.Action.Action));
                }

                // Waits without a timeout, checking once a second, for every frame that started
                // but has no result yet. Frames whose Started flag is not set are not waited on.
                while (af.Started && !af.Resulted)
                {
                    Thread.Sleep(1000);
                }
                // A frame skipped before it started only gets a log line and does not affect the
                // result.
                if (af.Canceled && !af.Started)
                {
                    JobListener.Logger(DLevel.DETAIL, String.Format(CultureInfo.CurrentCulture, "[{0}, {1}] canceled ({2})", item.JobId, af.Action.Index.ToString(), af.Action.Action));
                }
                else
                {
                    // 失敗・警告状態はリセットするアクション
                    if (af.Action.Type == PolicyActionType.Dummy)
                    {
                        switch (af.Action.Action)
                        {
                            case "ResetResult":
                                // チェーン解除条件なしに対して終了アクションの失敗・警告状態をリセットする.
                                JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}] reset Result", item.JobId));
                                flg_fail = false;
                                flg_warning = false;
                                break;
                        }
                    }

                    // While the job is interrupted, a frame adds neither failure nor warning and
                    // is logged as completed.
                    if (item.IsInterrupt)
                    {
                        // ジョブの中断
                        flg_fail = false;
                        ManagementLog.ActionCompleteLog(EventHistoryLevel.Info, af.JobId);
                        JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}, {1}] ({2}) Interrupt. {3}", item.JobId, af.Action.Index.ToString(), af.Action.Action,
                            (af.HappenedException != null)? af.HappenedException.Message:""));
                    }
                    else
                    {
                        // 結果を通知
                        string msg = "Success";
                        // A failure sets flg_fail and keeps its exception in main_e, replacing one
                        // from an earlier frame. A warning counts only when the frame has no
                        // exception.
                        if (af.HappenedException == null)
                        {
                            if (af.IsOccurredWarning)
                            {
                                msg = "Warning";
                                flg_warning = true;
                            }
                        }
                        else
                        {
                            msg = "failed";
                            flg_fail = true;
                            //ここでの失敗は、実行中に例外が発生したときのみ
                            main_e = af.HappenedException;
                        }
                        JobListener.Logger(DLevel.DETAIL, String.Format(CultureInfo.CurrentCulture, "[{0}, {1}] end ({2}) {3}. job status is failed:{4}  warning:{5}", 
                            item.JobId, af.Action.Index.ToString(), af.Action.Action, msg, flg_fail.ToString(), flg_warning.ToString()));
                    }
                }
            }

            // ジョブ終了のメッセージ
            if (flg_fail == false)
            {
                // A canceled job that did not fail is only logged as a warning here; the job
                // status below still follows the flags.
                if (item.IsCanceled)
                {
                    JobListener.Logger(DLevel.WARNING, String.Format(CultureInfo.CurrentCulture, "[{0}] job Action Cancel...?", item.JobId));
                }
            }

            // 供給中の場合はスルー
            if (item.IsCalledParts)
            {
                // When IsCalledParts is set, no job-level status is written and the collector
                // event is not signalled.
                return;
            }

            if (item.IsInterrupt)
            {
                // 収集系は、実行中のジョブ状態確認を早期に完了させて、収集パートの制限状態を早期に解除させる
                JobListener.Instance.CollectorScheduleEvent.Set();
            }

            // Failure takes precedence over warning; a warning changes the recorded status only
            // when nothing failed.
            if (flg_fail == false)
            {
                if (flg_warning)
                {
                    JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}] job Action Warning end", item.JobId));
                    ManagementLog.JobWarningLog(EventHistoryLevel.Warning, item.JobId);
                }
                else
                {
                    JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}] job Action Success end", item.JobId));
                    ManagementLog.JobCompleteLog(EventHistoryLevel.Info, item.JobId);
                }

            }
            else
            {
                // A DiagException from the last failed frame is recorded as a normal completion
                // rather than a failure.
                var de = main_e as DiagException;

                if (de != null)
                {
                    JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}] job Action DiagException end", item.JobId));
                    ManagementLog.JobCompleteLog(EventHistoryLevel.Info, item.JobId);
                    return;
                }

                JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}] job Action Failed end", item.JobId));

                string ex_msg = null;
                if (main_e != null) ex_msg = main_e.Message;
                // The failure log carries the message of the kept exception.
                ManagementLog.JobFailedLog(EventHistoryLevel.Failed, item.JobId, ex_msg);
            }
        }

        /// <summary>
        /// アクションの条件を解析
        /// </summary>
        /// <param name="sync"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        private static PolicyActionCondition convertCondition(bool sync, ActionFrame action, bool uselog)
        {
            // The default depends on the job's mode. A synchronous job gives the first frame None
            // and every other frame Pending; an asynchronous job gives every frame Parallel.
            PolicyActionCondition cond;
            // 最終アクションが待ち合わせ、起動条件なし。その他は中断する。
            if (sync)
            {
                if(action.Action.Index == 0) cond = PolicyActionCondition.None;
                else cond = PolicyActionCondition.Pending;
            }
            else
            {
                cond = PolicyActionCondition.Parallel;
            }



            try {
                // An empty condition keeps the default. Enum.Parse is case-sensitive here and
                // throws for names it does not know; the catch below turns that into a warning and
                // keeps the default.
                if (!String.IsNullOrEmpty(action.Action.Condition))
                {
                    PolicyActionCondition cond1 = (PolicyActionCondition)Enum.Parse(typeof(PolicyActionCondition), action.Action.Condition);
                    switch (cond1)
                    {
                        case PolicyActionCondition.WaitSuspend:
                        case PolicyActionCondition.Pending:
                        case PolicyActionCondition.ReleaseJobID:
                            // WaitSuspend, Pending and ReleaseJobID need an earlier frame to test,
                            // so at index 0 they are replaced by the default and a warning is
                            // logged. For example, a first frame of a synchronous job written as
                            // Pending runs as None.
                            if (action.Action.Index == 0)
                            {
                                if(uselog) JobListener.Logger(DLevel.WARNING, " job:" + action.JobId + " index:" + action.Action.Index.ToString() + " bad condition setting : use default!" + cond.ToString() + " <- " + cond1.ToString());
                            }
                            else
                            {
                                cond = cond1;
                            }
                            break;
                        default:
                            cond = cond1;
                            break;
                    }
                }
            }
            catch
            {
                if(uselog) JobListener.Logger(DLevel.WARNING, " job:" + action.JobId + " index:" + action.Action.Index.ToString() + " Parse Error (PolicyActionCondition) [" + action.Action.Condition + "]");
            }

            return cond;
        }

        /// <summary>
        /// Calls LockAction on each leading frame whose condition text is Parallel or
        /// WaitCompletedOrFail, and on the first frame with any other or an empty condition, where
        /// it stops. Conditions Parallel, Parallel, None, Parallel lock frames 0, 1 and 2. It
        /// compares the raw text, so an empty condition ends the run even in an asynchronous job,
        /// where DoJob would treat it as Parallel.
        /// </summary>
        public static void Lock(Job item)
        {
            ActionFrame[] afs = item.GetActionFrame();
            foreach (ActionFrame af in afs)
            {
                if(String.IsNullOrEmpty(af.Action.Condition) ||
                    ((af.Action.Condition != PolicyActionCondition.Parallel.ToString()) &&
                     (af.Action.Condition != PolicyActionCondition.WaitCompletedOrFail.ToString())))
                {
                    item.LockAction(af);
                    break;
                }

                if ((af.Action.Condition == PolicyActionCondition.Parallel.ToString()) ||
                    (af.Action.Condition == PolicyActionCondition.WaitCompletedOrFail.ToString()) )
                {
                    item.LockAction(af);
                }
            }

        }

        /// <summary>
        /// MULTｗ用のアクション派生処理
        /// </summary>
        private class processor
        {
            /// <summary>
            /// Carries one job and one frame to a worker thread; Invoke is the thread's entry
            /// point.
            /// </summary>
            Job job;
            ActionFrame action;
            public processor(Job job, ActionFrame action,System.Security.Principal.IPrincipal principal)
            {
                this.job = job;
                this.action = action;
                System.Threading.Thread.CurrentPrincipal = principal; 
            }

            /// <summary>
            /// アクションの派生
            /// </summary>
            public void Invoke()
            {
                // An exception thrown by DoAction is logged and, when the frame has no result yet,
                // stored as its failure with Resulted set. DoJob's waits that check Resulted then
                // end, and the final pass counts the frame as failed.
                try
                {
                    job.DoAction(action);
                }
                catch (Exception ex)
                {
                    JobListener.LoggerOfException(ex);
                    if (action.Resulted == false)
                    {
                        action.Resulted = true;
                        action.HappenedException = ex;
                    }
                }
            }
        }
    }
}

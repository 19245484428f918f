/*
 * Performs the per-resource steps behind LockAgent's public methods. These steps take and release
 * an AS-Lock through the ASLockManager singleton, and take and release a database reservation that
 * is counted in the shared OnReserve table. Each step works on one child agent and checks that
 * child's isLock or isReserve flag first, so a repeated call on the same child does nothing. The
 * database row under owner ASWM is created here only when a resource GUID first enters OnReserve,
 * and released only when the last job's last reference goes. All other calls just adjust the
 * per-job counter under a lock on OnReserve. GetReserveTable lists that table for diagnostics.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.ActionSequence
{
    /// <summary>
    /// AS,AS工程内で使用するクラス
    /// </summary>
    public partial class LockAgent
    {
        #region AS-Lock Method
        /// <summary>
        /// AS-Lockを行う
        /// </summary>
        /// <param name="asLockTarget">ロック対象</param>
        private void LockSequence(LockAgent asLockTarget)
        {
            // A child that is already locked is skipped, so calling LockResource again after a
            // partial failure only retries the children that did not get their lock.
            if (asLockTarget.isLock == true)
            {
                return;
            }

            // LockAction.Nothing means no AS-Lock is wanted; isLock stays false, so UnlockSequence
            // also skips this child.
            if (asLockTarget.lockActionMode == ASLockManager.LockAction.Nothing)
            {
                return;
            }

            ASLockManager lockManager = ASLockManager.GetInstance();

            // The lock is requested with the child's job, stage, mode and resource, which callers
            // copy in through SetLockInfomation just before.
            ASLockManager.LockReturn ret = lockManager.Lock(asLockTarget.jobId, asLockTarget.stageNumber, asLockTarget.lockActionMode, asLockTarget.lockResourceId);

            string error;
            // Only Exec counts as success; every other result dumps the lock table, logs an error
            // and throws, leaving isLock false so the child can be tried again.
            switch (ret)
            {
                case ASLockManager.LockReturn.Wait:
                    // The result name and the lock mode go in as the first format argument, so the
                    // log shows which refusal occurred.
                    error = string.Format(Resource.LockResourceError, "Wait, Action:" + asLockTarget.lockActionMode.ToString() + " ", asLockTarget.jobId, asLockTarget.lockResourceId.ToString());

                    //書き込みログの時にのみ通る
                    lockManager.GetAsLockTable(jobId, asLockTarget.lockResourceId,!notLogWriteOnRetry);

                    LockAgentLogger(asLockTarget.jobId, DLevel.ERROR, error);

                    throw new LockResourceException(error);
                case ASLockManager.LockReturn.Pending:
                    error = string.Format(Resource.LockResourceError, "Pending, Action:" + asLockTarget.lockActionMode.ToString() + " ", asLockTarget.jobId, asLockTarget.lockResourceId.ToString());
                    // Each failure branch passes the inverse of notLogWriteOnRetry as
                    // GetAsLockTable's last argument, so an attempt that follows a failed
                    // LockResource(Dictionary) passes false.
                    lockManager.GetAsLockTable(jobId, asLockTarget.lockResourceId, !notLogWriteOnRetry);

                    LockAgentLogger(asLockTarget.jobId, DLevel.ERROR, error);

                    throw new LockResourceException(error);
                case ASLockManager.LockReturn.Error:

                    error = string.Format(Resource.LockResourceError, "Error, Action:" + asLockTarget.lockActionMode.ToString() + " ", asLockTarget.jobId, asLockTarget.lockResourceId.ToString());
                    lockManager.GetAsLockTable(jobId, asLockTarget.lockResourceId, !notLogWriteOnRetry);

                    LockAgentLogger(asLockTarget.jobId, DLevel.ERROR, error);

                    // Error is the one result mapped to FailStatusException instead of
                    // LockResourceException, so callers that catch by type can tell it apart from
                    // Wait and Pending.
                    throw new FailStatusException(error);
                // Any LockReturn value not listed here is handled as a lock failure.
                default:
                    error = string.Format(Resource.LockResourceError, "???, Action:" + asLockTarget.lockActionMode.ToString() + " ", asLockTarget.jobId, asLockTarget.lockResourceId.ToString());
                    lockManager.GetAsLockTable(jobId, asLockTarget.lockResourceId, !notLogWriteOnRetry);

                    LockAgentLogger(asLockTarget.jobId, DLevel.ERROR, error);

                    throw new LockResourceException(error);
                case ASLockManager.LockReturn.Exec:
                    // isLock is set only here, and UnlockSequence relies on it to decide whether
                    // Unlock must be called.
                    asLockTarget.isLock = true;
                    LockAgentLogger(asLockTarget.jobId, DLevel.TRCE, Resource.LockResourceId, Resource.AsLock, asLockTarget.lockResourceId.ToString());
                    break;
            }
        }

        /// <summary>
        /// AS-Lockの解除を行う
        /// </summary>
        /// <param name="asLockTarget">解除対象</param>
        private void UnlockSequence(LockAgent asLockTarget)
        {
            // Release never throws, so UnlockResource can go on to the remaining children; if
            // Unlock throws, isLock stays true because it is cleared only after the call returns.
            try
            {
                if (asLockTarget.isLock == false)
                {
                    return;
                }

                if (ASLockManager.LockAction.Nothing == asLockTarget.lockActionMode)
                {
                    return;
                }

                ASLockManager lockManager = ASLockManager.GetInstance();
                lockManager.Unlock(asLockTarget.jobId, asLockTarget.stageNumber, asLockTarget.lockActionMode, asLockTarget.lockResourceId);
                asLockTarget.isLock = false;
            }
            catch
            {
                // do not rethrow the exception
            }
        }
        #endregion

        #region DataBase Method
        /// <summary>
        /// データベースの予約を行う
        /// </summary>
        /// <param name="asLockTarget">ロック</param>
        private void ReserveResouce(LockAgent asLockTarget)
        {
            // isFirstTime records whether this call created the OnReserve entry, which is the only
            // case in which the database row is created.
            bool isFirstTime = false;
            //DB予約を行っている場合
            if (asLockTarget.isReserve == true)
            {
                return;
            }

            // Children built with requestDatabaseLock false never touch OnReserve, and their
            // isReserve stays false, so UnreserveResouce skips them too.
            if (asLockTarget.requestDataBase == false)
            {
                // データベースの予約は必要じゃないのでここでReturn
                return;
            }

            Dictionary<string, int> jobIdList;

            // The static table is shared by every LockAgent instance, so the lookup, the row
            // creation and the counter update all happen under one lock, keeping the count and the
            // row in step.
            lock (OnReserve)
            {
                Guid identifyGuid = asLockTarget.lockResourceId;
                if (OnReserve.ContainsKey(identifyGuid) == false)
                {
                    jobIdList = new Dictionary<string, int>();
                    OnReserve.Add(identifyGuid, jobIdList);

                    isFirstTime = true;

                    LockAgentLogger(asLockTarget.jobId, DLevel.TRCE, "Add the lock key table.(Guid:{0})", identifyGuid.ToString());
                }
                else
                {
                    jobIdList = OnReserve[identifyGuid];

                    LockAgentLogger(asLockTarget.jobId, DLevel.TRCE, "Set the lock key in reservation table.(Guid:{0})", identifyGuid.ToString());
                }

                // Counting is per job ID of this agent. Example: job A reserves G first, giving
                // {G: {A:1}} and one TryCreate. Job B then reserves G, giving {G: {A:1, B:1}} with
                // no create. Another child of A for G gives {A:2, B:1}.
                if (jobIdList.ContainsKey(jobId) == false)
                {
                    ZenvoNor.Model.Reservation reserve = new ZenvoNor.Model.Reservation(asLockTarget.lockResourceId, ASWM);

                    using (Reservation reservation = new Reservation(MappedFileMode.Client))
                    {
                        //最初にDB予約リストにKeyがなかったらDB予約を行う
                        if (isFirstTime)
                        {
                            // If the row cannot be created, the entry just added is removed again
                            // so that the next attempt is again a first time. The table is logged
                            // and LockResourceException is thrown, with isReserve still false.
                            if (reservation.TryCreate(reserve) == false)
                            {
                                GetReserveTable(jobId, asLockTarget.lockResourceId, true);

                                OnReserve.Remove(identifyGuid);

                                string error = string.Format(Resource.LockResourceError, Resource.RepositoryLock, jobId, identifyGuid.ToString());
                                LockAgentLogger(asLockTarget.jobId, DLevel.ERROR, error);

                                throw new LockResourceException(error);
                            }
                        }
                    }

                    // A new job starts at one reference; the else branch counts repeat
                    // reservations by the same job.
                    jobIdList.Add(jobId, 1);
                }
                else
                {
                    int count = jobIdList[jobId];
                    count++;
                    jobIdList[jobId] = count;
                }
            }

            // This is reached only after the counter was updated, so isReserve true marks a child
            // that owns one counted reference.
            asLockTarget.isReserve = true;
            LockAgentLogger(asLockTarget.jobId, DLevel.TRCE, Resource.LockResourceId, Resource.RepositoryLock, asLockTarget.lockResourceId.ToString());
        }

        /// <summary>
        /// データベースの予約を解除する
        /// </summary>
        /// <param name="asLockTarget">解除</param>
        private void UnreserveResouce(LockAgent asLockTarget)
        {
            // Children that never reserved, including those with requestDataBase false, are left
            // alone.
            if (asLockTarget.isReserve == false)
            {
                return;
            }

            lock (OnReserve)
            {
                Guid identifyGuid = asLockTarget.lockResourceId;
                // A reserved child whose GUID or job is missing from the table raises
                // ArgumentException; UnlockResource() catches it, while UnlockResource(Guid) lets
                // it propagate.
                if (OnReserve.ContainsKey(identifyGuid) == false)
                {
                    string err = string.Format(Resource.UnLockResourceError, asLockTarget.jobId, identifyGuid.ToString(), Resource.NothingLockKey);

                    LockAgentLogger(asLockTarget.jobId, DLevel.ERROR, err);
                    throw new ArgumentException(err);
                }

                Dictionary<string, int> jobIdList = OnReserve[identifyGuid];

                if (jobIdList.ContainsKey(jobId) == false)
                {
                    string err = string.Format(Resource.UnLockResourceError, asLockTarget.jobId, identifyGuid.ToString(), Resource.NothingLockJobId);

                    LockAgentLogger(asLockTarget.jobId, DLevel.ERROR, err);
                    throw new ArgumentException(err);
                }

                // A job's last reference removes the job, and the row is deleted only when that
                // job was the only one left. Example: {A:1} deletes the row and drops G; {A:1,
                // B:1} leaves {B:1}; {A:2} becomes {A:1} and keeps the row.
                int refCount = jobIdList[jobId];
                if (refCount == 1)
                {
                    if (asLockTarget.isReserve == false ||
                        asLockTarget.requestDataBase == false)
                    {
                        return;
                    }

                    if (jobIdList.Count == 1)
                    {
                        ZenvoNor.Model.Reservation reserve = new ZenvoNor.Model.Reservation(asLockTarget.lockResourceId, ASWM);

                        using (Reservation reservation = new Reservation(MappedFileMode.Client))
                        {
                            reservation.Delete(reserve);
                        }
                    }

                    jobIdList.Remove(jobId);

                    // An empty job map is dropped, so a later ReserveResouce for this GUID counts
                    // as a first time and creates the row again.
                    if (jobIdList.Count == 0)
                    {
                        OnReserve.Remove(identifyGuid);
                    }
                }
                else
                {
                    refCount--;
                    jobIdList[jobId] = refCount;
                }
            }

            // The flag is cleared after the counter changes, so a second UnreserveResouce on the
            // same child returns at once instead of decrementing again.
            asLockTarget.isReserve = false;
            LockAgentLogger(asLockTarget.jobId, DLevel.TRCE, Resource.UnLockResourceId, Resource.RepositoryLock, asLockTarget.lockResourceId.ToString());
        }

        /// <summary>
        /// 引数に与えたGuidの、予約状態をログに出力する。
        /// </summary>
        /// <param name="jobId">Job ID</param>
        /// <param name="identify">予約状態を知りたいGuid</param>
        public List<string> GetReserveTable(string jobId, Guid identify,bool writeLocalLog)
        {
            // writeLocalLog only controls logging; the same lines are returned either way.
            if (writeLocalLog)
            {
                LockAgentLogger(jobId, DLevel.VRBS, "ReserveTable(Guid:{0})", identify.ToString());
            }

            List<string> reserveList = new List<string>();

            try
            {
                // The OnReserve lock is held while the row and counters are read, so the counters
                // cannot change in this process while they are listed.
                lock (OnReserve)
                {
                    if (OnReserve.ContainsKey(identify) == false)
                    {
                        // An unknown GUID yields a single explanatory line, and the reservation
                        // store is not opened.
                        string addData = "  There are no data of input GUID.";

                        reserveList.Add(addData);

                        if (writeLocalLog)
                        {
                            LockAgentLogger(jobId, DLevel.VRBS, addData);
                        }

                        return reserveList;
                    }

                    using (Reservation reservation = new Reservation(MappedFileMode.Client))
                    {
                        // A missing row is shown with owner "Nothing" instead of failing.
                        ZenvoNor.Model.Reservation reserve = reservation.Read(identify);

                        string owner = "Nothing";

                        if (reserve != null)
                        {
                            owner = reserve.Owner.ToString();
                        }

                        string addData = string.Format("  ReserveOwner:{0}", owner);

                        reserveList.Add(addData);

                        if (writeLocalLog)
                        {
                            LockAgentLogger(jobId, DLevel.VRBS, addData);
                        }

                        Dictionary<string, int> list = OnReserve[identify];
                        int Counter = 0;

                        // Output for {G: {A:2}} is "  ReserveOwner:<owner>" followed by "
                        // JobId:A/Counter:2".
                        foreach (string jobId2 in list.Keys)
                        {
                            Counter = list[jobId2];

                            addData = string.Format("    JobId:{0}/Counter:{1}", jobId2, Counter);

                            reserveList.Add(addData);

                            if (writeLocalLog)
                            {
                                LockAgentLogger(jobId, DLevel.VRBS, addData);
                            }
                        }
                    }
                }

                return reserveList;
            }
            catch
            {
                // Any failure returns the lines gathered so far plus an error line, so a failed
                // listing does not replace the caller's own exception.
                string addData = "GetReserveTable error.";
                reserveList.Add(addData);
                LockAgentLogger(jobId, DLevel.ERROR, addData);
                return reserveList;
            }
        }
        #endregion
    }
}

/*
 * Public entry points that take and release every resource an agent tracks.
 * LockResource(Dictionary) first turns the key requests into child agents from the part's
 * parameters, then takes the AS-Lock on every child before reserving any database row. The GUID
 * overloads do the same for one resource and add the child to lockTargetList only after both steps
 * succeed, releasing the lock if the reservation fails. Release runs in the reverse order,
 * dropping reservations before AS-Locks, and UnlockResource() goes on past failures before
 * clearing the list. CleanLockDataBase and CleanLockResourceAll remove reservations whatever their
 * counts, for one job or for all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence
{
    /// <summary>
    /// AS,AS工程内で使用するクラス
    /// </summary>
    public partial class LockAgent
    {
        #region
        /// <summary>
        /// ASのAS-Lockの予約とデータベースの予約を行う
        /// </summary>
        /// <param name="partsParam">ActionSequence.ConductorDelegate()のパラメータ</param>
        public void LockResource(Dictionary<string, object> partsParam)
        {
            try
            {
                // Conversion and locking run under the list monitor, so AddLockTargetId and
                // AddLockTargetKey on other threads wait until they finish.
                lock (lockTargetList)
                {
                    // Each call appends a child for every GUID found under each requested key,
                    // using the parameters given in this call; a missing key throws
                    // ArgumentException here before anything is locked in this call.
                    ConvertASLockRequest(partsParam, lockRequest);

                    if (lockTargetList.Count == 0)
                    {
                        return;
                    }

                    LockAgentLogger(jobId, DLevel.TRCE, "lockTargetList.Count = {0}", lockTargetList.Count.ToString());

                    foreach (LockAgent asLockTarget in lockTargetList)
                    {
                        // The agent's job and stage are copied onto the child, because
                        // LockSequence passes the child's values to ASLockManager.
                        asLockTarget.SetLockInfomation(jobId, stageNumber);
                        // A failure here stops the loop; children locked earlier keep isLock true
                        // and stay in the list, so UnlockResource() can release them and a retry
                        // skips them.
                        LockSequence(asLockTarget);
                    }

                    // Reservations start only after every AS-Lock was granted, so no database row
                    // is reserved while any lock is still missing.
                    foreach (LockAgent lockTarget in lockTargetList)
                    {
                        ReserveResouce(lockTarget);
                    }
                }
                // Success turns logging back on after an earlier failed attempt had switched it
                // off.
                notLogWriteOnRetry = false;
            }
            catch
            {
                // The next attempt is marked as a retry, so this agent's log lines stay suppressed
                // until one call succeeds.
                notLogWriteOnRetry = true;
                throw;
            }
        }

        /// <summary>
        /// ドキュメントに沿って、AS-Lockの予約とデータベースの予約を行遅らせる。
        /// パーツの情報セットはこのメソッドが行う。
        /// </summary>
        public void LockResource(Guid lockId, ASLockManager.LockAction lockMode, bool isDataBaseReserve)
        {
            // Unlike AddLockTargetId, an empty GUID here throws ArgumentException.
            if (lockId == Guid.Empty)
            {
                string msg = "Parameter's Guid is empty.";
                LockAgentLogger(jobId, DLevel.ERROR, msg);

                throw new ArgumentException(msg);
            }

            // The child exists only locally until both steps succeed, so a failed call leaves
            // lockTargetList unchanged.
            LockAgent lockTarget = new LockAgent(lockMode, lockId, isDataBaseReserve);
            lockTarget.SetLockInfomation(jobId, stageNumber);

            try
            {
                LockSequence(lockTarget);
            }
            catch (Exception err)
            {
                // Lock failures, including FailStatusException, are rewrapped as
                // LockResourceException with the same message.
                throw new LockResourceException(err.Message);
            }

            try
            {
                ReserveResouce(lockTarget);
            }
            catch (Exception err)
            {
                // The AS-Lock taken just before is released, so a failed reservation leaves
                // nothing held; the error is then rethrown as ReserveResourceException.
                if (lockTarget.isLock)
                {
                    UnlockSequence(lockTarget);
                }

                throw new ReserveResourceException(err.Message);
            }

            lock (lockTargetList)
            {
                lockTargetList.Add(lockTarget);
            }
        }

        /// <summary>
        /// ドキュメントに沿って、AS-Lockの予約とデータベースの予約を行遅らせる。
        /// パーツの情報セットはパーツ側でしてもらう。
        /// </summary>
        public void LockResourceDetail(Guid lockId, ASLockManager.LockAction lockMode, bool isDataBaseReserve)
        {
            LockAgentLogger(jobId, DLevel.TRCE, "Request LockResource by GUID:{0}", lockId.ToString());

            if (lockId == Guid.Empty)
            {
                string msg = "Parameter's Guid is empty.";
                LockAgentLogger(jobId, DLevel.ERROR, msg);

                throw new ArgumentException(msg);
            }

            LockAgent lockTarget = new LockAgent(lockMode, lockId, isDataBaseReserve);
            lockTarget.SetLockInfomation(jobId, stageNumber);

            // Unlike LockResource(Guid, ...), lock exceptions propagate with their own type, so an
            // Error result arrives as FailStatusException.
            LockSequence(lockTarget);

            try
            {
                ReserveResouce(lockTarget);
            }
            catch (Exception err)
            {
                if (lockTarget.isLock)
                {
                    UnlockSequence(lockTarget);
                }

                throw new ReserveResourceException(err.Message);
            }

            lock (lockTargetList)
            {
                lockTargetList.Add(lockTarget);
            }
        }

        /// <summary>
        /// 自身で保持しているすべてのロックの解除と予約の解除を行う。
        /// パーツの情報セットはこのメソッドが行う。
        /// </summary>
        public void UnlockResource()
        {
            lock (lockTargetList)
            {
                if (lockTargetList.Count == 0)
                {
                    return;
                }

                // Every reservation is released before any AS-Lock, the reverse of the order used
                // when locking; a failure on one child is swallowed so the rest are still
                // released.
                foreach (LockAgent lockTarget in lockTargetList)
                {
                    try
                    {
                        // The current job and stage are copied first because UnlockSequence passes
                        // the child's values to ASLockManager.
                        lockTarget.SetLockInfomation(jobId, stageNumber);
                        UnreserveResouce(lockTarget);
                    }
                    catch
                    {
                        // do not throw exception because the next unlock process need
                    }
                }

                foreach (LockAgent lockTarget in lockTargetList)
                {
                    try
                    {
                        UnlockSequence(lockTarget);
                    }
                    catch
                    {
                        // do not throw exception because the next unlock process need
                    }
                }

                // The list is cleared even when a child's release failed, so this agent does not
                // try that child again.
                lockTargetList.Clear();
            }
        }

        /// <summary>
        /// 引数のGuidのロック解除と予約の解除を行う。
        /// 自身で保持しているAS-Lockをロックしていない場合、例外はスローされない。
        /// また、DB予約を行っていない場合、DB予約の解除処理は行われない。
        /// </summary>
        public void UnlockResource(Guid lockId)
        {
            LockAgentLogger(jobId, DLevel.TRCE, "Request UnlockResource by GUID:{0}", lockId.ToString());

            if (lockId == Guid.Empty)
            {
                string msg = "Parameter's Guid is empty.";
                LockAgentLogger(jobId, DLevel.ERROR, msg);

                throw new ArgumentException(msg);
            }

            lock (lockTargetList)
            {
                if (lockTargetList.Count == 0)
                {
                    return;
                }

                // Only the first child with a matching GUID is released, and a reservation error
                // here propagates, unlike in UnlockResource().
                foreach (LockAgent lockTarget in lockTargetList)
                {
                    if (lockTarget.lockResourceId == lockId)
                    {
                        lockTarget.SetLockInfomation(jobId, stageNumber);
                        UnreserveResouce(lockTarget);
                        UnlockSequence(lockTarget);
                        // Returning straight after Remove ends the foreach, so the list is not
                        // enumerated again after it changes.
                        lockTargetList.Remove(lockTarget);
                        return;
                    }
                }
            }

            // This line is reached only when the list is non-empty and no child matches; an empty
            // list returns without a warning.
            LockAgentLogger(jobId, DLevel.WARN, "Couldn't unlock resource because the input guid couldn't find.");
        }

        /// <summary>
        /// 引数のGuidのロック解除と予約の解除を行う。
        /// パーツの情報セットはパーツ側でしてもらう。
        /// </summary>
        public void UnlockResourceDetail(Guid lockId)
        {
            // The job and stage used for the release still come from this agent's own fields.
            UnlockResource(lockId);
        }

        /// <summary>
        /// データベースの予約状態を解除をする。
        /// 情報が無くJob履歴が消される事はリソース開放という面では支障ないのでExceptionは投げない。
        /// </summary>
        /// <param name="jobId">自らのJobId</param>
        public void CleanLockDataBase(string jobId)
        {
            LockAgentLogger(jobId, DLevel.TRCE, "Execute CleanLockDataBase method.(JobId:{0})", jobId);

            List<Guid> removeGuid = new List<Guid>();

            // Each resource where this job appears is released whatever its counter. Example: {G1:
            // {A:3}} deletes G1's row and drops G1, while {G2: {A:1, B:1}} becomes {G2: {B:1}} and
            // the row stays.
            foreach (Guid identify in OnReserve.Keys)
            {
                for (int index = 0; index < OnReserve[identify].Count; index++)
                {
                    if (OnReserve[identify].ContainsKey(jobId))
                    {
                        if (OnReserve[identify].Count == 1)
                        {
                            ZenvoNor.Model.Reservation reserve = new ZenvoNor.Model.Reservation(identify, ASWM);

                            using (Reservation reservation = new Reservation(MappedFileMode.Client))
                            {
                                reservation.Delete(reserve);
                            }

                            LockAgentLogger(jobId, DLevel.TRCE, "Unreserved data base.(Guid:{0})", identify.ToString());

                            // Keys are collected and removed after the loop, because removing from
                            // OnReserve while enumerating its Keys would throw
                            // InvalidOperationException.
                            removeGuid.Add(identify);
                        }
                        else
                        {
                            string identifyString = identify.ToString();
                            OnReserve[identify].Remove(jobId);
                            LockAgentLogger(jobId, DLevel.TRCE, "Removed JobId list.(JobId:{0}/Guid:{1})", jobId, identifyString);
                        }
                    }
                }
            }

            foreach (Guid identify in removeGuid)
            {
                OnReserve.Remove(identify);
                LockAgentLogger(jobId, DLevel.TRCE, "Removed data base reserve table.(JobId:{0}/Guid:{1})", jobId, identify.ToString());
            }
        }

        /// <summary>
        /// すべてのデータベースの予約状態を解除する。
        /// 情報が無くJob履歴が消される事はリソース開放という面では支障ないのでExceptionは投げない。
        /// </summary>
        public void CleanLockResourceAll(string jobId)
        {
            LockAgentLogger(jobId, DLevel.TRCE, "CleanLockResource...");

            // Every row owned by ASWM is deleted and the AS-Lock manager is reset; the OnReserve
            // counters and the children's isLock and isReserve flags stay as they are.
            using (Reservation reservation = new Reservation(MappedFileMode.Client))
            {
                reservation.DeleteAll(ASWM);
            }

            ASLockManager.GetInstance().Clean();

            LockAgentLogger(jobId, DLevel.TRCE, "CleanLockResource complete...");
        }

        /// <summary>
        /// 引数にあるリストの情報からパーツが保持している情報に変換する。
        /// </summary>
        private void ConvertASLockRequest(Dictionary<string, object> partsParam, List<ASLockRequest> requestList)
        {
            // With no key requests, nothing is added.
            if (requestList.Count == 0)
            {
                return;
            }

            Guid[] resourceIds = null;
            LockAgent lockTarget;

            foreach (ASLockRequest name in requestList)
            {
                // Requests with no key name are skipped; each GUID under a key becomes one child
                // with the request's action and database flag.
                if (string.IsNullOrEmpty(name.KeyName) == false)
                {
                    resourceIds = GetLockResourceIds(name.KeyName, partsParam);

                    foreach (Guid resourceId in resourceIds)
                    {
                        lockTarget = new LockAgent(name.Action, resourceId, name.RequestDataBaseLock);
                        // The child is added without locking lockTargetList here, because the
                        // caller LockResource(Dictionary) already holds that monitor.
                        lockTargetList.Add(lockTarget);
                    }
                }
            }
        }

        /// <summary>
        /// 指定のキーのGUIDの配列を取得する。取得したモデルが配列でない場合は、何も配列に入らず、
        /// 宣言したパーツ側にてException処理を行う。
        /// 指定のキーが配列の場合は配列の内容を全て配列にして返す。
        /// モデルでない場合も配列にしない。（パーツ側にて処理を行う）
        /// </summary>
        private Guid[] GetLockResourceIds(string paramKey, Dictionary<string, object> param)
        {

            // A key absent from the parameters is an error, but a key that is present with a null
            // value is only traced and gives no targets.
            if (!param.ContainsKey(paramKey))
            {
                string errStr = string.Format(Resource.ArgumentException, paramKey.ToString());
                LockAgentLogger(jobId, DLevel.ERROR, errStr);
                throw new ArgumentException(errStr);
            }

            object modelObj = param[paramKey];
            if (modelObj == null)
            {
                LockAgentLogger(jobId, DLevel.TRCE, "Couldn't get lock resource ID.(Input parameter is null.)");

                return new Guid[0];
            }

            List<Guid> resourceIdList = new List<Guid>();

            if (modelObj.GetType().IsArray)
            {
                // Array values are cast to ModelBase[]; arrays of ModelBase or a derived type
                // pass, and any other element type makes the cast throw InvalidCastException.
                ModelBase[] modelBaseArray = (ModelBase[])modelObj;

                foreach (ModelBase modelBase in modelBaseArray)
                {
                    // A null element aborts the whole lookup with ArgumentNullException, while an
                    // element with an empty ElementId is only skipped; e.g. [m1, m2 with an empty
                    // id] gives [m1.ElementId].
                    if (modelBase == null)
                    {
                        LockAgentLogger(jobId, DLevel.ERROR, "ModelBase is null.({0})", paramKey);

                        throw new ArgumentNullException(paramKey);
                    }

                    if (modelBase.ElementId != Guid.Empty)
                    {
                        resourceIdList.Add(modelBase.ElementId);
                    }
                    else
                    {
                        LockAgentLogger(jobId, DLevel.TRCE, "Couldn't get lock resource ID.({0} guid is empty.)", paramKey);
                    }
                }
            }
            else
            {
                ModelBase modelBase = modelObj as ModelBase;

                // A single value that is not a ModelBase gives an empty array and an error log
                // instead of an exception.
                if (modelBase == null)
                {
                    LockAgentLogger(jobId, DLevel.ERROR, "partsParam is not ModelBase.({0})", modelObj.ToString());

                    return resourceIdList.ToArray();
                }
                else if (modelBase.ElementId != Guid.Empty)
                {
                    resourceIdList.Add(modelBase.ElementId);
                }
                else
                {
                    LockAgentLogger(jobId, DLevel.TRCE, "Couldn't get lock resource ID.({0} guid is empty.)", paramKey);
                }
            }

            return resourceIdList.ToArray();
        }
        #endregion
    }
}

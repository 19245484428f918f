/*
 * Records which server group each job holds exclusively, so that a group is held by at most one
 * job and a job holds at most one group at a time. A single shared instance is reached through
 * Instance. Lock, Unlock and IsLocked all synchronize on jobMap, which keeps the two collections
 * consistent with each other. A job's lock is released by calling Unlock with the same job id.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;

namespace ZenvoNor.ActionSequence.Parts
{
    class LockStateRegistry
    {
        public static LockStateRegistry Instance { get { return instance; } }
        private static LockStateRegistry instance = new LockStateRegistry();

        private LockStateRegistry()
        {
        }

        /// <summary>
        /// Maps each job id to the group it holds; locked holds exactly these group ids and is only
        /// changed together with this map under its lock.
        /// </summary>
        private Dictionary<String, Guid> jobMap = new Dictionary<string, Guid>();

        private HashSet<Guid> locked = new HashSet<Guid>();

        public bool Lock(String jobId, ServerGroup group)
        {
            lock (jobMap)
            {
                // A job that already holds a lock may lock the same group again and succeed, but
                // it is refused any other group until it calls Unlock.
                if (jobMap.ContainsKey(jobId))
                {
                    Guid groupId = jobMap[jobId];
                    if (group.Identifier == groupId)
                    {
                        // already locked for same group by same job.
                        return true;
                    }

                    EngineLogger.Trace1.Log("The job ({0}) is tried to lock for {1}, but already locked {2}.", jobId, group.Name, groupId);
                    return false;
                }
                
                // The group is held by a different job, so the request is refused without logging.
                if (locked.Contains(group.Identifier)) { return false; }
                jobMap[jobId] = group.Identifier;
                locked.Add(group.Identifier);
            }
            EngineLogger.Trace5.Log("locked : jobid={0} group={1}({2})", jobId, group.Identifier, group.Name);
            return true;
        }

        public void Unlock(String jobId)
        {
            Guid groupId;
            lock (jobMap)
            {
                // Unlocking a job that holds nothing is a no-op, so repeated Unlock calls are
                // harmless.
                if (!jobMap.ContainsKey(jobId)) { return; } // already unlocked
                groupId = jobMap[jobId];
                locked.Remove(groupId);
                jobMap.Remove(jobId);
            }
            EngineLogger.Trace5.Log("unlocked : jobid={0}", jobId);
        }

        public bool IsLocked(ServerGroup group)
        {
            return IsLocked(group.Identifier);
        }

        public bool IsLocked(Guid groupId)
        {
            // Reads under the same lock that Lock and Unlock use, so the set is never read while
            // it is being modified.
            lock (jobMap)
            {
                return locked.Contains(groupId);
            }
        }
    }
}

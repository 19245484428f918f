/*
 * Keeps a single in-process table of running placement jobs. Two dictionaries map a job id to its
 * placement type and to its target group id. Both are written and cleared together while holding
 * the lock on typeMap, so readers see them in step. Jobs are added with Register and removed with
 * Unregister, and GetPlacementTypes lists the types currently running for one group.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// 最適配置処理（ジョブ単位）を管理するレジストリ。
    /// 
    /// ジョブIDをキーとして、対象グループのIDと最適配置のタイプを保持する。
    /// グループIDを指定して、そのグループに対して実行中の最適配置のタイプを取得できる。
    /// </summary>
    public class OptimalPlacementRegistry
    {
        /// <summary>
        /// The only instance; it is created by the static field initializer, and the constructor is
        /// private.
        /// </summary>
        public static OptimalPlacementRegistry Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// This dictionary also serves as the lock object guarding groupMap.
        /// </summary>
        private Dictionary<string, OptimalPlacementType> typeMap = new Dictionary<string, OptimalPlacementType>();
        private Dictionary<string, Guid> groupMap = new Dictionary<string, Guid>();

        private static OptimalPlacementRegistry instance = new OptimalPlacementRegistry();
        private OptimalPlacementRegistry() { }
        
        /// <summary>
        /// 最適配置処理情報をレジストリに登録する。
        /// </summary>
        /// <param name="jobId">ジョブID</param>
        /// <param name="groupId">対象グループのID</param>
        /// <param name="type">最適配置のタイプ</param>
        public void Register(string jobId, Guid groupId, OptimalPlacementType type)
        {
            lock (typeMap)
            {
                // A duplicate job id is ignored, so the first type and group stay, and the method
                // returns before logging.
                if (typeMap.ContainsKey(jobId)) return;

                typeMap[jobId] = type;
                groupMap[jobId] = groupId;
            }

            // Logging happens outside the lock, so it does not hold up other callers.
            EngineLogger.Trace5.Log(string.Format("register: {0} => {1} (gid={2})", jobId, type, groupId));
        }

        /// <summary>
        /// 最適化配置処理情報をレジストリから破棄する。
        /// </summary>
        /// <param name="jobId">ジョブID</param>
        public void Unregister(string jobId)
        {
            lock (typeMap)
            {
                // An unknown job id changes nothing, but the unregister line is still logged.
                if (typeMap.ContainsKey(jobId))
                {
                    typeMap.Remove(jobId);
                }

                if (groupMap.ContainsKey(jobId))
                {
                    groupMap.Remove(jobId);
                }
            }

            EngineLogger.Trace5.Log(string.Format("unregister: {0}", jobId));
        }

        /// <summary>
        /// 引数のグループIDをもつ最適配置情報を返す。
        /// 返り値はタイプのコレクション。
        /// </summary>
        /// <param name="groupId">グループID</param>
        /// <returns>最適配置のタイプのコレクション</returns>
        public ICollection<OptimalPlacementType> GetPlacementTypes(Guid groupId)
        {
            // A fresh list is returned, so the caller can read it without holding the lock; two
            // jobs on the same group with the same type give two equal entries.
            var retval = new List<OptimalPlacementType>();

            lock (typeMap)
            {
                foreach (var key in typeMap.Keys)
                {
                    if (groupMap.ContainsKey(key))
                    {
                        if (groupId == groupMap[key])
                        {
                            retval.Add(typeMap[key]);
                        }
                    }
                }
            }

            return retval;
        }
    }
}

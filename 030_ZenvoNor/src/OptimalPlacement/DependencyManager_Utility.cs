/*
 * Caches dependency lookups for server definitions: the source and destination id sets per
 * dependency setting and server definition, and dependency settings by id. Each cache miss opens
 * its own transaction, reads the value, and hands it to GetValue along with the cache dictionary
 * for that lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;
using DependencySetting = ZenvoNor.Model.DependencySetting;
using ServerDependency = ZenvoNor.Model.ServerDependency;

namespace ZenvoNor.OptimalPlacement
{
    public class DependencyManager_Utility : CmdbCacheBase
    {
        /// <summary>
        /// The outer key is the dependency setting id, the inner key is the server definition id,
        /// and the value is the set of related ids.
        /// </summary>
        private Dictionary<Guid, Dictionary<Guid, HashSet<Guid>>> settingToDepsrc = new Dictionary<Guid, Dictionary<Guid, HashSet<Guid>>>();
        private Dictionary<Guid, Dictionary<Guid, HashSet<Guid>>> settingToDepdst = new Dictionary<Guid, Dictionary<Guid, HashSet<Guid>>>();

        private Dictionary<Guid, DependencySetting> depSettings = new Dictionary<Guid,DependencySetting>();

        /// <summary>
        /// Results are cached per settingId and sdefId.
        /// </summary>
        public HashSet<Guid> GetDependencySource(Guid sdefId, Guid settingId)
        {
            return GetValue(
                CacheFor(settingToDepsrc, settingId), sdefId,
                new RetrieveValue<HashSet<Guid>>(delegate() { return RetrieveDependencySource(sdefId, settingId); })
            );
        }

        private HashSet<Guid> RetrieveDependencySource(Guid sdefId, Guid settingId)
        {
            using (var session = MyTransaction.Begin())
            {
                return session.GetDependencySource(sdefId, settingId);
            }
        }

        public HashSet<Guid> GetDependencyDestination(Guid sdefId, Guid settingId)
        {
            return GetValue(
                CacheFor(settingToDepdst, settingId), sdefId,
                new RetrieveValue<HashSet<Guid>>(delegate() { return RetrieveDependencyDestination(sdefId, settingId); })
            );
        }

        private HashSet<Guid> RetrieveDependencyDestination(Guid sdefId, Guid settingId)
        {
            using (var session = MyTransaction.Begin())
            {
                return session.GetDependencyDestination(sdefId, settingId);
            }
        }

        /// <summary>
        /// Creates and registers the per-setting inner map on first use, so GetValue always gets a
        /// dictionary to look in.
        /// </summary>
        private static Dictionary<Guid, HashSet<Guid>> CacheFor(
            Dictionary<Guid, Dictionary<Guid, HashSet<Guid>>> bySetting, Guid settingId)
        {
            Dictionary<Guid, HashSet<Guid>> cache;
            if (!bySetting.TryGetValue(settingId, out cache))
            {
                cache = new Dictionary<Guid, HashSet<Guid>>();
                bySetting[settingId] = cache;
            }
            return cache;
        }

        /// <summary>
        /// Example: a dependency from S to D under setting X counts as existing if D is among the
        /// destinations of S under X, read through the same cache as GetDependencyDestination.
        /// </summary>
        public bool AlreadyExists(ServerDependency dependency)
        {
            return GetDependencyDestination(
                dependency.SourceId, dependency.DependencySettingId).Contains(dependency.DestinationId);
        }

        // service method -----

        public DependencySetting GetDependencySetting(Guid id)
        {
            return GetValue(
                depSettings, id,
                new RetrieveValue<DependencySetting>(delegate() { return RetrieveDependencySetting(id); })
            );
        }

        /// <summary>
        /// Reads the setting through the session's depsetDao inside a transaction that is closed on
        /// return.
        /// </summary>
        private DependencySetting RetrieveDependencySetting(Guid id)
        {
            using (var session = MyTransaction.Begin())
            {
                return session.depsetDao.Read(id);
            }
        }
    }
}

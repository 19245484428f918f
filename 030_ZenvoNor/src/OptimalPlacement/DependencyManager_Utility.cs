using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;
using DependencySetting = ZenvoNor.Model.DependencySetting;
using ServerDependency = ZenvoNor.Model.ServerDependency;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// Caches dependency lookups by server definition id.
    /// </summary>
    public class DependencyManager_Utility : CmdbCacheBase
    {
        private Dictionary<Guid, HashSet<Guid>> sdefToDepsrc = new Dictionary<Guid, HashSet<Guid>>();
        private Dictionary<Guid, HashSet<Guid>> sdefToDepdst = new Dictionary<Guid, HashSet<Guid>>();

        private Dictionary<Guid, DependencySetting> depSettings = new Dictionary<Guid,DependencySetting>();

        /// <summary>
        /// The cache key is sdefId only, so a later call with another settingId gets the first
        /// setting's result.
        /// </summary>
        public HashSet<Guid> GetDependencySource(Guid sdefId, Guid settingId)
        {
            return GetValue(
                sdefToDepsrc, sdefId,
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
                sdefToDepdst, sdefId,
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
        /// Throws if the destination lookup returns null.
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

        private DependencySetting RetrieveDependencySetting(Guid id)
        {
            using (var session = MyTransaction.Begin())
            {
                // Opens a separate transaction for each uncached read.
                return ((Element<DependencySetting>)session.depsetDao).Read(id);
            }
        }
    }
}

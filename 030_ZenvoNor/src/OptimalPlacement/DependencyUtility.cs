/*
 * Validates and stores two kinds of records. Dependency settings carry a name and flags of
 * enabled, weak and automatic operation types. Server dependencies are directed
 * source-to-destination edges between server definitions, and each edge belongs to one setting.
 * Every public method takes one static lock, so its checks and its writes run as a unit against
 * other callers in this process; each private step then opens its own MyTransaction. Creating
 * edges first rejects conflicts with other settings that share a server and an enabled operation,
 * then drops duplicates and rejects self-loops, cycles and chains longer than a
 * registry-configured limit. Failures surface as ArgumentException with a localized message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.ActionSequence;
using ZenvoNor.ConfigurationManagement.Dao;
using DependencySetting = ZenvoNor.Model.DependencySetting;
using ServerDependency = ZenvoNor.Model.ServerDependency;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.OptimalPlacement
{
    // ZenvoNor.Resource of the one library would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;
    public static class DependencyUtility
    {
        /// <summary>
        /// The name is checked for emptiness, length and uniqueness before the Start flags are
        /// adjusted and the row is written. Both steps run under the lock, so two callers cannot
        /// insert the same name.
        /// </summary>
        public static void CreateDependencySetting(DependencySetting model)
        {
            lock (lockObject)
            {
                CheckName(model);
                CreateSetting(model);
            }
        }

        private static void CreateSetting(DependencySetting model)
        {
            ComplementSetting(model);
            using (MyTransaction session = MyTransaction.Begin())
            {
                session.depsetDao.Create(model);
                session.Commit();
            }
        }

        /// <summary>
        /// An empty array returns at once without taking the lock.
        /// </summary>
        public static void DeleteDependencySetting(Guid[] dependencySettingIds)
        {
            if (dependencySettingIds.Length <= 0)
            {
                return;
            }
            lock (lockObject)
            {
                DeleteSetting(dependencySettingIds);
            }
        }

        /// <summary>
        /// All ids are read before any delete, and ids with no stored setting are skipped without
        /// error; the deletes commit together.
        /// </summary>
        private static void DeleteSetting(Guid[] settingIds)
        {
            using (MyTransaction session = MyTransaction.Begin())
            {
                List<DependencySetting> models = new List<DependencySetting>();
                foreach (Guid id in settingIds)
                {
                    DependencySetting dm = session.depsetDao.Read(id);
                    if (dm != null)
                    {
                        models.Add(dm);
                    }
                }

                foreach (DependencySetting ds in models)
                {
                    session.depsetDao.Delete(ds);
                }

                session.Commit();
            }
        }

        /// <summary>
        /// Rejects an unknown Identifier, checks the name only when it changes, and checks
        /// conflicts only for operation types that are newly enabled.
        /// </summary>
        public static void UpdateDependencySetting(DependencySetting model)
        {
            lock (lockObject)
            {
                DependencyManager_Utility dm = new DependencyManager_Utility();
                DependencySetting current = dm.GetDependencySetting(model.Identifier);
                if (current == null)
                {
                    throw new ArgumentException(Resource.Dependency_Failed_SettingNotFound);
                }

                // An unchanged name would match the setting's own stored row in CheckName, so the
                // uniqueness check is skipped in that case.
                if (model.Name != current.Name)
                {
                    CheckName(model);
                }

                // These are the flags that are on in the new Enabled but off in the stored one.
                // For example, stored Start and new Start|Stop give Stop, so only Stop is checked
                // against other settings; turning flags off never conflicts.
                DependencyOperationType addition = model.Enabled & ~current.Enabled;
                CheckConflictionWithOtherSetting(dm, model, addition);

                UpdateSetting(model);
            }
        }

        private static void UpdateSetting(DependencySetting model)
        {
            ComplementSetting(model);
            using (MyTransaction session = MyTransaction.Begin())
            {
                session.depsetDao.Update(model);
                session.Commit();
            }
        }

        /// <summary>
        /// Rejects null or empty names, names longer than 100 characters, and any name equal to an
        /// existing setting's name under C#'s case-sensitive string comparison.
        /// </summary>
        private static void CheckName(DependencySetting model)
        {
            if (string.IsNullOrEmpty(model.Name))
            {
                throw new ArgumentException(Resource.Dependency_Failed_EmptyName);
            }
            if (model.Name.Length > maxNameLength)
            {
                throw new ArgumentException(string.Format(Resource.Dependency_Failed_TooLongName, maxNameLength));
            }

            using (MyTransaction session = MyTransaction.Begin())
            {
                foreach (DependencySetting ds in session.depsetDao.Enumerate())
                {
                    if (ds.Name != model.Name){
                        continue;
                    }else {
                        throw new ArgumentException(string.Format(Resource.Dependency_Failed_DuplicateName, ds.Name));
                    }
                }
            }
        }

        /// <summary>
        /// None means nothing was added, so no lookup is done; otherwise the target's stored edges
        /// are the ones checked.
        /// </summary>
        private static void CheckConflictionWithOtherSetting(DependencyManager_Utility dm, DependencySetting target, DependencyOperationType targetType)
        {
            if (targetType == DependencyOperationType.None)
            {
                return;
            }

            CheckConfliction(dm, target, targetType, GetServerDependencies(target));
        }

        /// <summary>
        /// Collects every server touched by the given edges, gathers all other stored edges
        /// touching those servers, and throws if one of them belongs to a different setting whose
        /// Enabled shares any flag with targetType. The given edges are excluded by Identifier so
        /// they are not compared with themselves. Edges of the target setting itself, and edges
        /// whose setting cannot be found, are ignored.
        /// </summary>
        private static void CheckConfliction(DependencyManager_Utility dm, DependencySetting target, DependencyOperationType targetType, ICollection<ServerDependency> dependencies)
        {
            HashSet<Guid> sdefIds = new HashSet<Guid>();
            HashSet<Guid> exclude = new HashSet<Guid>();
            foreach (ServerDependency dep in dependencies)
            {
                sdefIds.Add(dep.SourceId);
                sdefIds.Add(dep.DestinationId);
                exclude.Add(dep.Identifier);
            }

            // Keyed by edge Identifier so that an edge found from both of its servers is checked
            // once.
            Dictionary<Guid, ServerDependency> deps = new Dictionary<Guid, ServerDependency>();
            foreach (Guid sdefId in sdefIds)
            {
                AddServerDependencies(deps, sdefId, exclude);
            }

            foreach (ServerDependency dep in deps.Values)
            {
                if (dep.DependencySettingId == target.Identifier) {
                    continue;
                }

                var settingDep = dm.GetDependencySetting(dep.DependencySettingId);
                if (settingDep != null)
                {
                    if ((settingDep.Enabled & targetType) != DependencyOperationType.None)
                    {
                        throw new ArgumentException(string.Format(Resource.Dependency_Failed_Conflict, settingDep.Name, GetDependencyString(dep)));
                    }
                }
            }
        }

        /// <summary>
        /// The list is built inside the using block so the DAO enumeration completes while the
        /// transaction is open.
        /// </summary>
        private static ICollection<ServerDependency> GetServerDependencies(DependencySetting ds)
        {
            using (MyTransaction session = MyTransaction.Begin())
            {
                return new List<ServerDependency>(session.sdepDao.Enumerate(ds));
            }
        }

        /// <summary>
        /// A ServerDefinition carrying only the Identifier is enough for the source and destination
        /// queries; edges are gathered in both directions.
        /// </summary>
        private static void AddServerDependencies(Dictionary<Guid, ServerDependency> dependencies, Guid sdefId, HashSet<Guid> exclude)
        {
            using (MyTransaction session = MyTransaction.Begin())
            {
                var sdef = new ServerDefinition();
                sdef.Identifier = sdefId;
                AddServerDependencies(dependencies, session.sdepDao.EnumerateByDependencySource(sdef), exclude);
                AddServerDependencies(dependencies, session.sdepDao.EnumerateByDependencyDestination(sdef), exclude);
            }
        }

        /// <summary>
        /// A later find of the same Identifier overwrites the earlier entry instead of throwing, as
        /// a duplicate Add would.
        /// </summary>
        private static void AddServerDependencies(Dictionary<Guid, ServerDependency> dic, IEnumerable<ServerDependency> deps, HashSet<Guid> exclude)
        {
            foreach (ServerDependency dep in deps)
            {
                if (exclude.Contains(dep.Identifier))
                {
                    continue;
                }

                dic[dep.Identifier] = dep;
            }
        }

        /// <summary>
        /// Keeps Start in AutoDependency the inverse of Start in WeakDependency: a weak Start
        /// clears it and any other case sets it. All other flags of both are left as they are.
        /// </summary>
        private static void ComplementSetting(DependencySetting model)
        {
            if ((model.WeakDependency & DependencyOperationType.Start) == DependencyOperationType.Start)
            {
                model.AutoDependency &= ~DependencyOperationType.Start;
            }
            else
            {
                model.AutoDependency |= DependencyOperationType.Start;
            }
        }

        /// <summary>
        /// The setting of the first element serves the whole batch, supplying both the conflict
        /// flags and the target of the conflict check. An empty array returns without taking the
        /// lock.
        /// </summary>
        public static void CreateServerDependency(ServerDependency[] models)
        {
            if (models.Length <= 0)
            {
                return;
            }

            lock (lockObject)
            {
                // A copy is made because CheckDependency removes already existing edges from it;
                // the caller's array stays unchanged.
                List<ServerDependency> deps = new List<ServerDependency>(models);
                DependencyManager_Utility dm = new DependencyManager_Utility();
                DependencySetting ds = dm.GetDependencySetting(models[0].DependencySettingId);
                if (ds == null)
                {
                    throw new ArgumentException(Resource.Dependency_Failed_SettingNotFound);
                }
                CheckConfliction(dm, ds, ds.Enabled, deps);

                // Runs after the conflict check, so conflicts are checked on the full batch,
                // including edges that are then dropped as duplicates.
                CheckDependency(dm, deps);
                CreateDependency(deps);
            }
        }

        /// <summary>
        /// All edges are written in one transaction with a single Commit.
        /// </summary>
        private static void CreateDependency(List<ServerDependency> models)
        {
            using (MyTransaction session = MyTransaction.Begin())
            {
                foreach (ServerDependency dep in models)
                {
                    session.sdepDao.Create(dep);
                }

                session.Commit();
            }
        }

        public static void DeleteServerDependency(Guid[] dependencyIds)
        {
            if (dependencyIds.Length <= 0)
            {
                return;
            }
            lock (lockObject)
            {
                DeleteDependency(dependencyIds);
            }
        }

        /// <summary>
        /// Same read-then-delete pattern as DeleteSetting: unknown ids are skipped and all deletes
        /// commit together.
        /// </summary>
        private static void DeleteDependency(Guid[] dependencyIds)
        {
            using (MyTransaction session = MyTransaction.Begin())
            {
                List<ServerDependency> deps = new List<ServerDependency>();
                foreach (Guid id in dependencyIds)
                {
                    ServerDependency dserviceDep = session.sdepDao.Read(id);
                    if (dserviceDep != null)
                    {
                        deps.Add(dserviceDep);
                    }
                }

                foreach (ServerDependency ds in deps)
                {
                    session.sdepDao.Delete(ds);
                }

                session.Commit();
            }
        }

        /// <summary>
        /// Filters the batch in place and validates what remains. An edge that is already stored,
        /// or that matches an earlier accepted batch edge in source, destination and setting, is
        /// removed rather than rejected. The reverse of an accepted batch edge is rejected as
        /// circular, because the graph walks below see only stored edges, not this batch.
        /// </summary>
        private static void CheckDependency(DependencyManager_Utility dm, List<ServerDependency> models)
        {
            // Reads the registry value "DependencyMaxLength", default 1000. A negative value falls
            // back to the default, but zero is kept: with zero the downstream limit becomes -1,
            // and depth 0 already exceeds it, so every new edge is rejected.
            int maxLength = EngineRegistry.GetValue<int>(keyMaxDependencyLength, defaultMaxDependencyLength);
            if (maxLength < 0)
            {
                maxLength = defaultMaxDependencyLength;
            }
            List<ServerDependency> alreadyExistDeps = new List<ServerDependency>();
            List<ServerDependency> accepted = new List<ServerDependency>();
            foreach (ServerDependency dep in models)
            {
                if (dm.AlreadyExists(dep) || accepted.Exists(a => a.SourceId == dep.SourceId && a.DestinationId == dep.DestinationId && a.DependencySettingId == dep.DependencySettingId))
                {
                    alreadyExistDeps.Add(dep);
                    continue;
                }
                if (accepted.Exists(a => a.SourceId == dep.DestinationId && a.DestinationId == dep.SourceId && a.DependencySettingId == dep.DependencySettingId))
                {
                    throw new ArgumentException(string.Format(Resource.Dependency_Failed_Circulated, GetDependencyString(dep)));
                }

                CheckDependency(dm, dep, maxLength);
                accepted.Add(dep);
            }

            // Removal happens after the loop because changing a List while foreach enumerates it
            // throws.
            foreach (ServerDependency dep in alreadyExistDeps)
            {
                models.Remove(dep);
            }
        }

        /// <summary>
        /// Rejects an edge whose source equals its destination, then walks downstream from the
        /// destination and upstream from the source within the same setting. The downstream walk
        /// reports the deepest level it reached, and the upstream limit shrinks by that amount, so
        /// upstream edges plus the new edge plus downstream edges must not exceed maxLength.
        /// Example: maxLength 1000 and a downstream depth of 3 leave an upstream limit of 996, so a
        /// 997-edge chain above the source is rejected.
        /// </summary>
        private static void CheckDependency(DependencyManager_Utility dm, ServerDependency dep, int maxLength)
        {
            if (dep.SourceId == dep.DestinationId)
            {
                throw new ArgumentException(string.Format(Resource.Dependency_Failed_SelfDependency, GetDependencyString(dep)));
            }
            try
            {
                int depth = 0;
                CheckDependencyDestination(dm, dep.DependencySettingId, dep.SourceId, dep.DestinationId, 0, (maxLength - 1), ref depth);
                CheckDependencySource(dm, dep.DependencySettingId, dep.SourceId, 0, (maxLength - depth - 1));
            }
            catch (DependencyCirculatedException)
            {
                throw new ArgumentException(string.Format(Resource.Dependency_Failed_Circulated, GetDependencyString(dep)));
            }
            catch (ExceedMaxLengthException)
            {
                throw new ArgumentException(string.Format(Resource.Dependency_Failed_ExceedMaxLength, GetDependencyString(dep), maxLength));
            }
        }

        /// <summary>
        /// Depth-first walk along the destinations of currentId. depth counts edges below the new
        /// edge's destination, and maxDepth keeps the deepest value seen, for the caller's use. No
        /// visited set is kept, so shared nodes are walked again; the depth limit is what bounds
        /// the recursion.
        /// </summary>
        private static void CheckDependencyDestination(DependencyManager_Utility dm, Guid settingId, Guid startId, Guid currentId, int depth, int limit, ref int maxDepth)
        {
            // Tested before the cycle check, so a loop that lies beyond the limit is reported as
            // too long.
            if (depth > limit)
            {
                throw new ExceedMaxLengthException();
            }
            if (depth > maxDepth)
            {
                maxDepth = depth;
            }

            HashSet<Guid> dsts = dm.GetDependencyDestination(currentId, settingId);
            if (dsts.Count <= 0)
            {
                return;
            }
            // Finding the new source here means a stored path already leads from the new
            // destination back to it, so the new edge would close a loop.
            if (dsts.Contains(startId))
            {
                throw new DependencyCirculatedException();
            }

            foreach (Guid id in dsts)
            {
                CheckDependencyDestination(dm, settingId, startId, id, depth + 1, limit, ref maxDepth);
            }
        }

        /// <summary>
        /// Walks upward from the new source only to measure length. Any loop through the new edge
        /// would need a path from destination to source, which the downstream walk has already
        /// detected.
        /// </summary>
        private static void CheckDependencySource(DependencyManager_Utility dm, Guid settingId, Guid currentId, int depth, int limit)
        {
            if (depth > limit)
            {
                throw new ExceedMaxLengthException();
            }

            HashSet<Guid> srcs = dm.GetDependencySource(currentId, settingId);
            if (srcs.Count <= 0)
            {
                return;
            }

            foreach (Guid id in srcs) 
            {
                CheckDependencySource(dm, settingId, id, depth + 1, limit);
            }
        }

        /// <summary>
        /// Builds the host names of both ends for messages, using "-" for a server definition that
        /// cannot be read.
        /// </summary>
        private static string GetDependencyString(ServerDependency dep)
        {
            using (MyTransaction session = MyTransaction.Begin())
            {
                var src = session.sdDao.Read(dep.SourceId);
                var dst = session.sdDao.Read(dep.DestinationId);
                return string.Format(Resource.Dependency_Format, src == null ? "-" : src.HostName, dst == null ? "-" : dst.HostName);
            }
        }

        /// <summary>
        /// Shared by every public method of this class; because it is static, it serializes all
        /// callers in the process.
        /// </summary>
        private static object lockObject = new object();
        private const string keyMaxDependencyLength = "DependencyMaxLength";
        private const int defaultMaxDependencyLength = 1000;
        private const int maxNameLength = 100;

        /// <summary>
        /// Internal signals for the graph walks, caught and translated in CheckDependency; because
        /// they derive from ArgumentException, either one would still surface as an
        /// ArgumentException.
        /// </summary>
        private class DependencyCirculatedException : ArgumentException
        {
            public DependencyCirculatedException()
                : base()
            {
            }
        }
        private class ExceedMaxLengthException : ArgumentException
        {
            public ExceedMaxLengthException()
                : base()
            {
            }
        }
    }
}

/*
 * Hands out a placement-restriction manager for each host, caching one manager per running server
 * group so that hosts in the same running group share one instance. GetManager resolves a host
 * through a database session to its owner and running groups. It builds the manager once with
 * CreateManager according to the placement type, calls Init on it, and then links the host to it
 * in runningMap. Both dictionaries are guarded by the cache lock, which GetManager and Initialize
 * both take; the nested acquisition works because Monitor locks are reentrant.
 * PositionManagerCache replaces the built manager type with one that shares a single
 * PositionManager.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;
// Add VirtualPool project 2013/07/18
using Machine = ZenvoNor.Model.Machine;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// 配置禁止制約
    /// </summary>
    /// <remarks>{group+antiAffinity＝>destinations}ペアを管理する</remarks>
    public class RestrictionManagerCache
    {
        /// <summary>
        /// Selects the manager class in CreateManager and is set only by the constructors.
        /// </summary>
        private OptimalPlacementType type;

        /// <summary>
        /// Handed, together with excludes, only to the failover and dependent-reboot managers;
        /// stays null unless the three-argument constructor set it.
        /// </summary>
        private ICollection<Guid> destinations;

        private ICollection<Guid> excludes;

        /// <summary>コンストラクタ</summary>
        public RestrictionManagerCache()
            : this(false)
        {
        }

        /// <summary>running groupのRestrictionManagerキャッシュ</summary>
        private readonly Dictionary<Guid, RestrictionManager> cache = new Dictionary<Guid, RestrictionManager>();

        /// <summary>Host=>running group対応する辞書</summary>
        private readonly Dictionary<Guid, RestrictionManager> runningMap = new Dictionary<Guid, RestrictionManager>();

        /// <summary>コンストラクタ</summary>
        /// <remarks>常にインスタンス生成後Initializeを走らせること</remarks>
        /// <param name="ignoreWeakFlag">WeakPinを無視するかどうか</param>
        public RestrictionManagerCache(bool ignoreWeakFlag)
        {
            // Only two types are reachable here: Default, which CreateManager sends to its default
            // branch (ExtRestrictionManager), and LEGACY_IGNORE_WEAK, which gets the plain
            // RestrictionManager.
            type = ignoreWeakFlag ? OptimalPlacementType.LEGACY_IGNORE_WEAK : OptimalPlacementType.Default;
        }

        /// <summary>
        /// 2013/08/10 追加 コンストラクタ
        /// </summary>
        /// <param name="type">最適配置タイプ</param>
        public RestrictionManagerCache(OptimalPlacementType type)
        {
            this.type = type;
        }

        /// <summary>
        /// The arrays are stored by reference, and the same instances go to every failover or
        /// dependent-reboot manager this cache creates.
        /// </summary>
        public RestrictionManagerCache(OptimalPlacementType type, Guid[] destinations, Guid[] excludes)
        {
            this.type = type;
            this.destinations = destinations;
            this.excludes = excludes;
        }

        /// <summary>キャッシュ初期化</summary>
        /// <param name="host">対象Host</param>
        private void Initialize(Machine host)
        {
            ServerGroup owner = null;

            ServerGroup running = null;

            // Lookup failures are swallowed, leaving owner or running null so the host takes the
            // fallback branch below instead of throwing.
            using (var session = MyTransaction.Begin())
            {
                try
                {
                    ServerDefinition s = session.GetServerDefinition(host);
                    if (s != null)
                    {
                        owner = session.GetOwnerGroup(s);
                        running = session.GetRunningGroup(s);
                    }
                }
                catch
                {
                    // 本来なら自Hostを取得できない＝EngineErrorだが、途中でVMを削除するフローがあるためEngineErrorにできない
                }
            }

            // エラー系フレキシビリティ：対象Hostのrunning_groupが取得できない、config外EntityからHostを指している等
            if (owner == null || running == null)
            {
                EngineLogger.Trace1.Log("host:{0} is invalid.",host.Name);

                // An unresolved host gets its own manager with no groups, which is neither Init-ed
                // nor shared; because it is stored in runningMap, the lookup is not retried for
                // that host.
                runningMap[host.Identifier] = new ExtRestrictionManager(null, null);
                return;
            }

            // One manager per running group: a later host in the same running group reuses the
            // manager built with the first host's owner group, even if its own owner group
            // differs.
            lock (cache)
            {
                // nullでないOwnerであれば
                // Caching RestrictionManager by RunningGroup
                if (!cache.ContainsKey(running.Identifier))
                {
                    EngineLogger.Trace1.Log("initialize restriction manager for {0}({1}) type={2}",running.Name,running.Identifier,type);

                    RestrictionManager manager = CreateManager(owner, running);
                    manager.Init();
                    cache[running.Identifier] = manager;
                }
                // MachineとRunningGroupの連結
                runningMap[host.Identifier] = cache[running.Identifier];
            }
        }

        /// <summary>RestrictionManagerの作成メソッド</summary>
        /// <param name="owner">OwnerServerGroup</param>
        /// <param name="running">RunningServerGroup</param>
        /// <returns>新規RestrictionManager</returns>
        protected virtual RestrictionManager CreateManager(ServerGroup owner, ServerGroup running)
        {
            // Any type not listed here falls back to ExtRestrictionManager.
            switch (type)
            {
                case OptimalPlacementType.Failover:
                    return new FailoverRestrictionManager(owner,running, destinations, excludes);
                case OptimalPlacementType.DependentReboot:
                    return new FailoverRebootRestrictionManager(owner, running, destinations, excludes);
                case OptimalPlacementType.PowerSave:
                case OptimalPlacementType.LoadBalance:
                case OptimalPlacementType.LEGACY_IGNORE_WEAK:
                    return new RestrictionManager(owner, running);
                default:
                    return new ExtRestrictionManager(owner, running);
            }
        }

        /// <summary>指定したHostから、running groupを取得しrunningMapから操作用オブジェクトを取得する</summary>
        /// <param name="host">対象Host</param>
        /// <returns>対象Hostに対応する配置制約オブジェクト</returns>
        public virtual RestrictionManager GetManager(Machine host)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host is null");
            }

            lock (cache)
            {
                // A host is resolved only on its first request; afterwards the stored manager is
                // returned even if the host's groups have changed since.
                if (!runningMap.ContainsKey(host.Identifier))
                {
                    Initialize(host);
                }

                return runningMap[host.Identifier];
            }
        }

        // Add project 2012/10/23 キャストエラーの可能性が高いので、呼び出し側でキャスト

        /// <summary>VirtualMachinePerformanceから、RestrictionManagerを取得</summary>
        /// <param name="vmPerf">対象VMパフォーマンス値</param>
        /// <returns>対象Hostに対応する配置制約オブジェクト</returns>
        public virtual RestrictionManager GetManager(VirtualMachinePerformance vmPerf)
        {
            // A null Machine under Parent reaches the ArgumentNullException in
            // GetManager(Machine).
            return GetManager(vmPerf.Parent.Machine);
        }
        
        /// <summary>HostMachinePerformanceから、RestrictionManagerを取得</summary>
        /// <param name="hostPerf">対象Hostパフォーマンス値</param>
        /// <returns>対象Hostに対応する配置制約オブジェクト</returns>
        public virtual RestrictionManager GetManager(HostMachinePerformance hostPerf)
        {
            return GetManager(hostPerf.Machine);
        }
    }

    /// <summary>
    /// PositionManagerに対応したキャッシュ
    /// </summary>
    public class PositionManagerCache : RestrictionManagerCache
    {
        public PositionManager PositionManager { get; private set; }

        /// <summary>
        /// Builds and initializes the shared PositionManager before any manager is created;
        /// base(false) stores Default, but the type is never consulted because CreateManager is
        /// overridden.
        /// </summary>
        public PositionManagerCache(HomePositionUtil util,string key):base(false)
        {
            this.PositionManager = new PositionManager(util, key);
            this.PositionManager.Init();
        }

        protected override RestrictionManager CreateManager(ServerGroup owner, ServerGroup running)
        {
            // Every running group gets a PositionManagerEx, all sharing the one PositionManager
            // held by this cache.
            return new PositionManagerEx(owner, running, this.PositionManager);
        }
    }
}

/*
 * Holds the state shared by the failover restriction managers: the accepted Destinations, the
 * Excludes list, a HostManager built in Init, and a cache of parent servers per VM. The
 * constructor keeps destinations only when the first one that resolves to a running group resolves
 * to the same group as running; otherwise Destinations stays null, which means no limit.
 * ContainSpecifiedRange is the range test the subclasses apply first, and GetParentServer is their
 * way to reach a VM's host. HostManager stays null until Init runs.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// フェイルオーバ制約を表現する移動制限のベースクラスです。
    /// </summary>
    /// <remarks>
    /// 本クラスはフェイルオーバ制約の基本的なルールを定義し、共通処理を実装しています。
    /// </remarks>
    public abstract class FailoverRestrictionManagerBase : RestrictionManager
    {
        /// <summary>
        /// Maps a VM identifier to its parent. A null parent is cached too, so this instance does
        /// not retry a failed lookup for that VM.
        /// </summary>
        private Dictionary<Guid, Machine> parentMap;

        /// <summary>
        /// 移動先のサーバを特定する識別子を返します。
        /// </summary>
        /// <remarks>
        /// null の場合は指定はないです。
        /// </remarks>
        /// <value>移動先のサーバ群</value>
        protected ICollection<Guid> Destinations { get; set; }

        /// <summary>
        /// 移動を禁止するサーバを特定する識別子を返します。
        /// </summary>
        protected ICollection<Guid> Excludes { get; set; }

        /// <summary>
        /// スペアホストの情報を取得するためのVMPlacementHostManagerを返します。
        /// </summary>
        protected VMPlacementHostManager HostManager { get; private set; }

        /// <summary>
        /// 対象の論理サーバ定義群の情報を格納したラッパークラスと、
        /// 稼動している物理サーバ群の情報を格納したラッパークラスを指定して、初期化します。
        /// </summary>
        /// <remarks>
        /// VMの配置最適化では使用しません。
        /// </remarks>
        /// <param name="owner">対象の論理サーバ定義群</param>
        /// <param name="running">稼動している物理サーバ群</param>
        /// <param name="destinations">移動先のサーバを特定する識別子群</param>
        /// <param name="excludes">移動を禁止するサーバを特定する識別子群</param>
        public FailoverRestrictionManagerBase(ServerGroup owner, ServerGroup running, ICollection<Guid> destinations, ICollection<Guid> excludes)
            : base(owner, running)
        {
            if (destinations != null)
            {
                var g = this.GetRunningGroup(destinations);
                // Only the group of the first resolvable destination is compared; the other
                // identifiers are not checked against running.
                if (g != null && g.Identifier == running.Identifier)
                {
                    this.Destinations = destinations;
                }
            }
            // Excludes is never null after this, so subclasses can call Contains without a null
            // check.
            this.Excludes = (excludes == null) ? new List<Guid>() : excludes;
            this.parentMap = new Dictionary<Guid, Machine>();
        }

        /// <summary>
        /// 初期化を行う。
        /// </summary>
        public override void Init()
        {
            base.Init();
            // Built after base.Init from the owner group, the running group and DataCollector.
            this.HostManager = new VMPlacementHostManager(this.OwnerGroup, this.RunningGroup, this.DataCollector);
        }

        /// <summary>
        /// 対象となる物理サーバ群の稼動情報を返します
        /// </summary>
        /// <param name="destinations">対象の物理サーバ識別子群</param>
        /// <returns>稼動情報</returns>
        protected ServerGroup GetRunningGroup(ICollection<Guid> destinations)
        {
            // One transaction covers every identifier. The first group found is returned; an empty
            // or unresolvable list gives null.
            using (var t = MyTransaction.Begin())
            {
                foreach (var id in destinations)
                {
                    var m = t.mDao.Read(id);
                    if (m != null)
                    {
                        var g = t.GetRunningGroup(m);
                        if (g != null)
                        {
                            return g;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 対象VMの親サーバを返します。
        /// </summary>
        /// <param name="vm">対象VM</param>
        /// <returns>親サーバです。異常時はnullです。</returns>
        protected Machine GetParentServer(Machine vm)
        {
            // A cached entry is returned, including null, without opening a transaction.
            if (this.parentMap.ContainsKey(vm.Identifier))
            {
                return this.parentMap[vm.Identifier];
            }
            using (var t = MyTransaction.Begin())
            {
                var parent = t.GetHostVMServer(vm);
                // The result is stored even when it is null.
                this.parentMap[vm.Identifier] = parent;
                return parent;
            }
        }

        /// <summary>
        /// <paramref name="target"/> が移動先の制限の中にあるかチェックします。
        /// </summary>
        /// <param name="target">チェック対象</param>
        /// <returns>制限以内なら true、異常なら false</returns>
        protected bool ContainSpecifiedRange(Machine target)
        {
            // Both tests must hold. For example, with Destinations null and the target excluded,
            // the result is false.
            return ((this.Destinations == null || this.Destinations.Contains(target.Identifier))
                && !this.Excludes.Contains(target.Identifier));
        }
    }
}

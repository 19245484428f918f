/*
 * Decides, for a reboot-driven failover, whether a source machine may move to a target machine and
 * whether that target is the preferred one. IsBest and CanMove first apply the Destinations and
 * Excludes range unless the source has a hold. They then ask GetRestrictedTargets, which may pin
 * the source to its parent server; once pinned, only that identifier is accepted and the later
 * checks are skipped. The pin result per source is cached in restrictedTargetMap, so host state
 * that changes later is not seen again by the same instance. Parent lookups go through the base
 * class cache.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;
using Machine = ZenvoNor.Model.Machine;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// フェイルオーバ制約を表現する移動制限クラスです。
    /// </summary>
    /// <remarks>
    /// リブートでの実行用クラスです。
    /// イベントノードの移動制約が優先する点が特徴的な動作となっています。<br />
    /// 本クラスはフェイルオーバ制約の基本的なルールを定義し、共通処理を実装しています。
    /// </remarks>
    public class FailoverRebootRestrictionManager : FailoverRestrictionManagerBase
    {
        /// <summary>
        /// Keyed by source identifier. A null value means no pin, an empty array means no target is
        /// allowed, and a one-element array means only the parent is allowed. ContainsKey is used
        /// so that a cached null still counts as a hit.
        /// </summary>
        private Dictionary<Guid, ICollection<Guid>> restrictedTargetMap;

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
        public FailoverRebootRestrictionManager(ServerGroup owner, ServerGroup running, ICollection<Guid> destinations, ICollection<Guid> excludes)
            : base(owner, running, destinations, excludes)
        {
            this.restrictedTargetMap = new Dictionary<Guid, ICollection<Guid>>();
        }

        /// <summary>
        /// ベストな移動先かどうか
        /// </summary>
        /// <param name="source">対象の物理サーバ</param>
        /// <param name="target">対象の物理サーバ候補</param>
        /// <returns>条件を満たすならtrue</returns>
        public override bool IsBest(Machine source, Machine target)
        {
            // A target outside explicit Destinations is rejected unless the source has a hold. A
            // null Destinations means nothing was specified, so this test passes.
            if (this.Destinations != null && !(this.Destinations.Contains(target.Identifier)) && !this.HasHold(source))
            {
                return false;
            }
            var ids = this.GetRestrictedTargets(source);
            if (ids != null)
            {
                // A pin overrides Excludes and the base best check. For example, ids = {parent}
                // gives true only for the parent, and an empty array gives false for every target.
                return ids.Contains(target.Identifier);
            }
            if (!this.CanMove(source, target))
            {
                return false;
            }
            // An excluded target is acceptable only for a held source. The final decision goes to
            // the base three-argument IsBest with true.
            return (!this.Excludes.Contains(target.Identifier) || this.HasHold(source)) && this.IsBest(source, target, true);

        }

        /// <summary>
        /// 移動が可能かどうか
        /// </summary>
        /// <param name="source">対象の物理サーバ</param>
        /// <param name="target">対象の物理サーバ候補</param>
        /// <returns>条件を満たすならtrue</returns>
        public override bool CanMove(Machine source, Machine target)
        {
            // ContainSpecifiedRange combines the Destinations and Excludes tests; a held source
            // skips both.
            if (!this.ContainSpecifiedRange(target) && !this.HasHold(source))
            {
                return false;
            }
            var ids = this.GetRestrictedTargets(source);
            if (ids != null)
            {
                return ids.Contains(target.Identifier);
            }
            // When spares exist, a spare host is refused as an ordinary target; it can only be
            // reached as the pinned parent above.
            if (this.HostManager.HasSpare && this.HostManager.IsSpareHost(target))
            {
                return false;
            }
            return this.CanMove(source, target, false);
        }

        private ICollection<Guid> GetRestrictedTargets(Machine source)
        {
            // Returns the cached entry, including a cached null, without a new lookup.
            if (this.restrictedTargetMap.ContainsKey(source.Identifier))
            {
                return this.restrictedTargetMap[source.Identifier];
            }
            // With no spare hosts and no forced restriction, no pin applies, and that null is
            // cached.
            if (!this.HostManager.HasSpare && !(this.ContainForceRestriction(source)))
            {
                this.restrictedTargetMap[source.Identifier] = null;
                return null;
            }
            var parent = this.GetParentServer(source);
            // A missing parent is not recorded in this map, so the checks below rerun on the next
            // call, while GetParentServer answers from its own cache.
            if (parent == null)
            {
                return null;
            }
            // If the parent is excluded, an empty array is cached, so every target is refused for
            // this source.
            if (this.Excludes.Contains(parent.Identifier))
            {
                this.restrictedTargetMap[source.Identifier] = new Guid[0];
                return this.restrictedTargetMap[source.Identifier];
            }
            // The parent is pinned only if it is safe, and either the source has a forced
            // restriction that the three-argument CanMove with true accepts, or the parent is a
            // spare host.
            if (this.IsSafeDestination(parent)
                && ((this.ContainForceRestriction(source) && this.CanMove(source, parent, true))
                 || this.HostManager.IsSpareHost(parent)))
            {
                this.restrictedTargetMap[source.Identifier] = new[] { parent.Identifier };
                return this.restrictedTargetMap[source.Identifier];
            }
            this.restrictedTargetMap[source.Identifier] = null;
            return null;
        }

        /// <summary>
        /// A machine is safe only when it is powered on, not in maintenance, managed, and its
        /// hardware is neither broken nor degraded.
        /// </summary>
        private bool IsSafeDestination(Machine machine)
        {
            return machine.PowerStatus == PowerStatus.On && machine.MaintenanceStatus != MaintenanceStatus.InMaintenance && machine.ManagedStatus == ManagedStatus.Managed && machine.HardwareStatus != HardwareStatus.Broken && machine.HardwareStatus != HardwareStatus.Degraded;
        }
    }
}

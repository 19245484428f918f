/*
 * Decides, for a normal failover, whether a source machine may move to a target and what priority
 * level that move gets. Unlike the reboot variant, nothing pins a source to its parent. Instead,
 * when spare hosts exist and the source has no forced restriction, moves away from the parent are
 * limited, and spare hosts get levels offset above the base ones. IsBest runs the Destinations
 * check, then CanMove, then the Excludes check and the base best check. HostManager must be
 * created by Init before these methods are called.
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
    /// 本クラスはフェイルオーバ制約の基本的なルールを定義し、共通処理を実装しています。
    /// </remarks>
    public class FailoverRestrictionManager : FailoverRestrictionManagerBase
    {
        /// <summary>
        /// Offset added to a spare host's priority, so spare levels start at 8. A restricted source
        /// keeps any base level below 8.
        /// </summary>
        private const int emergencyPriorityBase = 0x8;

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
        public FailoverRestrictionManager(ServerGroup owner, ServerGroup running, ICollection<Guid> destinations, ICollection<Guid> excludes)
            : base(owner, running, destinations, excludes)
        { }

        /// <summary>
        /// <paramref name="source"/> を <paramref name="target"/> に移動させることが移動制限上可能かチェックする。
        /// </summary>
        /// <param name="source">移動元候補</param>
        /// <param name="target">移動先候補</param>
        /// <returns>可能なら true、不可能なら false</returns>
        public override bool IsBest(Machine source, Machine target)
        {
            // When Destinations is null, nothing was specified and this test passes.
            if (this.Destinations != null && !(this.Destinations.Contains(target.Identifier)) && !this.HasHold(source))
            {
                return false;
            }

            if (!this.CanMove(source, target))
            {
                return false;
            }

            if ((!this.Excludes.Contains(target.Identifier) || this.HasHold(source)) && this.IsBest(source, target, true))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// <paramref name="source"/> を <paramref name="target"/> に移動させることが移動制限上可能かチェックする。
        /// </summary>
        /// <param name="source">移動元候補</param>
        /// <param name="target">移動先候補</param>
        /// <returns>可能なら true、不可能なら false</returns>
        public override bool CanMove(Machine source, Machine target)
        {
            if (!this.ContainSpecifiedRange(target) && !this.HasHold(source))
            {
                return false;
            }

            var parent = this.GetParentServer(source);

            // Moving back to the parent, or a source with no parent, skips the spare rules and
            // goes straight to the base check.
            if (parent != null && parent.Identifier != target.Identifier)
            {
                if (this.HostManager.HasSpare && !this.ContainForceRestriction(source))
                {
                    // A restricted source that the base CanMove with false accepts falls through
                    // to the final check. Otherwise only a spare host target remains allowed.
                    if (!this.IsRestricted(source) || !this.CanMove(source, target, false))
                    {
                        if (!this.HostManager.IsSpareHost(target))
                        {
                            return false;
                        }
                    }
                }
            }
            // Every path that is not refused above ends with the base check using true.
            return this.CanMove(source, target, true);
        }

        /// <summary>
        /// <paramref name="source"/> から <paramref name="target"/> への該当論理サーバ定義から物理サーバ群への移動優先レベルを取得します。
        /// </summary>
        /// <param name="source">移動元</param>
        /// <param name="target">移動先</param>
        /// <returns>優先レベル</returns>
        public override int GetPriorityLevel(Machine source, Machine target)
        {
            int basePriorityLevel = base.GetPriorityLevel(source, target);
            // Without spares, or under a forced restriction, the base level is returned unchanged.
            if (!this.HostManager.HasSpare || this.ContainForceRestriction(source))
            {
                return basePriorityLevel;
            }
            var priority = this.HostManager.GetPriority(target);
            // 元から制約があるなら、ベースレベルをしのぐものはない
            if (this.IsRestricted(source) && basePriorityLevel < FailoverRestrictionManager.emergencyPriorityBase)
            {
                return basePriorityLevel;
            }
            // スペアを含む場合
            // スペアに対しては優先レベルを上げる
            if (this.HostManager.IsSpareHost(target))
            {
                // For example, a spare host priority of 2 gives level 10.
                return this.HostManager.GetPriority(target) + FailoverRestrictionManager.emergencyPriorityBase;
            }
            // A non-spare target gets 63, the same value PositionManager returns for a target that
            // does not match the pin.
            return 63;
        }
    }
}

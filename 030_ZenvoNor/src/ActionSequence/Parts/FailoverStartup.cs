/*
 * Configures a startup run that places VMs under failover rules. Before execution, the caller's
 * flags and host lists become a failover restriction cache. They are also copied onto the internal
 * parts that build the engine. Startup targets listed in ExcludeStartupTargets are dropped from
 * dependency handling, on top of whatever the base class already excludes.
 */
using System;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// フェールオーバ起動
    /// </summary>
    public class FailoverStartup : OptimizedStartupBase<FailoverStartupInternal, DependencyManager_FailoverStartup>
    {
        /// <summary>
        /// マイグレーションで移動するVMのグループの選定
        /// </summary>
        public bool DoMigrate { get; set; }

        /// <summary>
        /// 片寄せで移動するVMのグループの選定
        /// </summary>
        public bool DoMove { get; set; }

        /// <summary>
        /// フェールオーバで移動するVMのグループの選定
        /// </summary>
        public bool DoFailover { get; set; }

        /// <summary>
        /// ライブ マイグレーション（稼働中）による移動を優先
        /// </summary>
        public bool MigrateWithSuspend { get; set; }

        /// <summary>
        /// シャットダウン（停止中）による移動を優先
        /// </summary>
        public bool MoveWithShutdown { get; set; }

        /// <summary>
        /// システムディスクだけのコピー/移動
        /// </summary>
        public bool MoveOnlySystemDisk { get; set; }

        /// <summary>
        /// 移動先として指定された物理マシンのID
        /// </summary>
        public Guid[] DestinationHosts { get; set; }

        /// <summary>
        /// Host IDs passed both to the restriction cache and to the internal parts, which hand them
        /// on to the failover engine.
        /// </summary>
        public Guid[] ExcludeHosts { get; set; }

        /// <summary>
        /// Machine IDs checked in ExcludeDependencyRequired; a dependency machine whose Identifier
        /// matches is excluded.
        /// </summary>
        public Guid[] ExcludeStartupTargets { get; set; }

        protected override void PreExecute()
        {
            base.PreExecute();

            // Runs after the base PreExecute, so VMs it auto-added are already targets.
            // DestinationHosts reach placement only through this cache, because
            // CreateInternalParts does not copy them.
            RestrictionManagers = new RestrictionManagerCache(OptimalPlacementType.Failover, DestinationHosts, ExcludeHosts);

            Trace.Log("failover startup");
        }

        protected override FailoverStartupInternal CreateInternalParts()
        {
            // The base creates the parts and may attach its completion handler. The copies below
            // follow so that the engine built later by the internal parts sees the same options.
            FailoverStartupInternal result = base.CreateInternalParts();

            result.DoMigrate = this.DoMigrate;
            result.DoMove = this.DoMove;
            result.DoFailover = this.DoFailover;
            result.MigrateWithSuspend = this.MigrateWithSuspend;
            result.MoveWithShutdown = this.MoveWithShutdown;
            result.MoveOnlySystemDisk = this.MoveOnlySystemDisk;
            result.ExcludeHosts = this.ExcludeHosts;
            return result;
        }

        /// <summary>
        /// 依存機能を使わない機器を選択する機能
        /// </summary>
        /// <param name="depMachine"></param>
        /// <param name="dp"></param>
        /// <returns></returns>
        protected override bool ExcludeDependencyRequired(Machine depMachine, DependencyProperty dp)
        {
            // ExcludeStartupTargets is optional and may be null, in which case no target is excluded.
            return (ExcludeStartupTargets != null && Array.Exists(ExcludeStartupTargets, id => id == depMachine.Identifier)) ||
                base.ExcludeDependencyRequired(depMachine, dp);
        }
    }
}

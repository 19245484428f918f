/*
 * Runs an alive check over a fixed set of machines as one operation. The constructor stores the
 * machines. Worker then passes them to the shared AliveMonitor instance and keeps the per-machine
 * results, keyed by Guid, for callers to read through Results.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.Provider.Pim.AliveMonitoring;

namespace ZenvoNor.Provider.Pim
{
  /// <summary>
  /// ISMで管理されているマシンのAliveMonitoringの実装クラスです。
  /// </summary>
  public class AliveMonitoringMachines : OperationBase, IAliveMonitoringMachines
  {
    /// <summary>
    /// 死活状態の確認対象のマシン
    /// </summary>
    private Machine[] targetMachines;

    /// <summary>
    /// 死活状態の確認対象のマシンのプロパティ
    /// </summary>
    public Machine[] TargetMachines
    {
      get
      {
        return targetMachines;
      }
    }

    /// <summary>
    /// 死活状態確認の結果
    /// </summary>
    private Dictionary<Guid, AliveMonitoringResult> results;

    /// <summary>
    /// 死活状態確認の結果のプロパティ
    /// </summary>
    public Dictionary<Guid, AliveMonitoringResult> Results
    {
      get
      {
        return results;
      }
    }

    /// <summary>
    /// AliveMonitoringMacinesクラスのコンストラクタです。
    /// </summary>
    /// <param name="machines">死活状態の確認対象のマシン</param>
    /// <param name="targetType">確認対象の管理型</param>
    public AliveMonitoringMachines(Machine[] machines, AliveMonitoringTargetType targetType)
      : base(null, false)
    {
      this.targetMachines = machines;
    }

    /// <summary>
    /// 死活状態の確認を行います。
    /// </summary>
    protected sealed override void Worker()
    {
      try
      {
        var monitor = AliveMonitor.Instance;
        // Results is assigned only when CheckAlive returns; after a throw it keeps its previous
        // value, which is null on a fresh instance.
        results = monitor.CheckAlive(TargetMachines);

        OperationCompleted(false, null);
      }
      catch (Exception ex)
      {
        // A failure is reported through OperationCompleted and not rethrown; the first argument is
        // false on both paths.
        OperationCompleted(false, ex);
      }
    }

  }

}

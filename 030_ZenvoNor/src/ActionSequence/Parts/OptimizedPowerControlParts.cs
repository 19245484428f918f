using System;
using System.Collections.Generic;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Provider;
using Resource = ZenvoNor.ActionSequence.Resource;

namespace ZenvoNor.ActionSequence.Parts
{
  /// <summary>
  /// 物理サーバパワー制御パーツ
  /// </summary>
  /// <typeparam name="TParts">物理サーバパワー制御 UP/Down 迅速対応版パーツクラス</typeparam>
  /// <typeparam name="TDependencyManager">依存関係管理クラス</typeparam>
  /// <remarks>
  /// CMDBアクセスコストを抑止するために複数物理サーバを対象とした物理サーバパワー制御 UP/Down/迅速対応版パーツ
  /// </remarks>
  public abstract class OptimizedPowerControlParts<TParts, TDependencyManager> :
    MultipleMachinesParts<TParts, TDependencyManager>
    where TParts : OptimizedPowerControlInternal<TDependencyManager>, new()
    where TDependencyManager : DependencyManager, new()
  {
    /// <summary>物理サーバID(物理サーバ一覧) のキー</summary>
    public const string keyTargetMachines = "TargetMachines";
    /// <summary>物理サーバID(単一) のキー</summary>
    public const string keyTargetMachine = "TargetMachine";
    /// <summary>処理要求のみ実行を示すこと のキー</summary>
    public const string keyRequestOnly = "RequestOnly";

    /// <summary>(派生クラスから参照可能な)CMDBアクセスキャッシュ</summary>
    protected CmdbCache_PowerControl Cmdb
    {
      get { return cmdb; }
    }
    private CmdbCache_PowerControl cmdb = new CmdbCache_PowerControl();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public OptimizedPowerControlParts()
    {
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(keyTargetMachines, typeof(Machine[])));
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(keyTargetMachine, typeof(Machine)));
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(keyRequestOnly, typeof(bool)));
    }
    /// <summary>
    /// パーツ入力パラメータ検査
    /// </summary>
    protected override void ValidatePartsParams()
    {
      // Both the single and the list parameter may be given; their machines are combined, and null
      // entries are ignored.
      Machine targetMachine;
      if (TryGetParameter(keyTargetMachine, out targetMachine)
        && targetMachine != null)
        AddTargetMachine(targetMachine);

      Machine[] targetMachines;
      if (TryGetParameter(keyTargetMachines, out targetMachines)
        && targetMachines != null)
        foreach (Machine targetMachine2 in targetMachines)
          if (targetMachine2 != null)
            AddTargetMachine(targetMachine2);

      // At least one non-null machine must come from either parameter, or validation fails.
      if (!HasTargetMachines)
        throw new ArgumentException(Resource.Action_NoTargetMachines);
    }
    /// <summary>
    /// 複数物理サーバパワー制御内部パーツ生成
    /// </summary>
    /// <returns>複数物理サーバパワー制御内部パーツ</returns>
    /// <remarks>
    /// CmdbアクセスキャッシュをDependencyManager作成時に初期化するために
    /// CreateInternalPartsをオーバーライドしておく必要があります。
    /// </remarks>
    protected override TParts CreateInternalParts()
    {
      TParts parts = new TParts();
      // Every inner part gets the one cache held by this part, so CMDB lookups are shared instead
      // of repeated for each machine.
      parts.Cmdb = Cmdb;
      return parts;
    }
  }

  /// <summary>
  /// 物理サーバパワー制御 UP 迅速対応版パーツ
  /// </summary>
  /// <typeparam name="TParts">物理サーバパワー制御 UP 迅速対応版パーツクラス</typeparam>
  /// <typeparam name="TDependencyManager">依存関係管理クラス</typeparam>
  /// <remarks>
  /// CMDBアクセスコストを抑止するために複数物理サーバを対象とした物理サーバパワー制御 UP 迅速対応版パーツ
  /// </remarks>
  public abstract class OptimizedPowerControlUpParts<TParts, TDependencyManager> :
    OptimizedPowerControlParts<TParts, TDependencyManager>
    where TParts : OptimizedPowerControlUpInternal<TDependencyManager>, new()
    where TDependencyManager : DependencyManager, new()
  {
    /// <summary>高速処理フラグ のキー</summary>
    public const string keyIsQuick = "IsQuick";

    private bool isQuick;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public OptimizedPowerControlUpParts()
    {
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(keyIsQuick, typeof(bool)));
    }

    /// <summary>
    /// パーツ入力パラメータ検査
    /// </summary>
    protected override void ValidatePartsParams()
    {
      // Targets are validated by the base first, so a missing target fails before the quick flag
      // is read.
      base.ValidatePartsParams();

      // 高速処理フラグ
      this.TryGetValueParameter<bool>(keyIsQuick, out isQuick, false);
    }
    /// <summary>
    /// 物理サーバパワー制御 UP 内部パーツ生成
    /// </summary>
    /// <returns>物理サーバパワー制御 UP 内部パーツ</returns>
    protected override TParts CreateInternalParts()
    {
      // The base version must run first so that the shared CMDB cache is already assigned.
      TParts parts = base.CreateInternalParts();
      parts.IsQuick = isQuick;
      return parts;      
    }
    /// <summary>
    /// リソース予約用
    /// </summary>
    protected override bool UseResourceReservation
    {
      get { return true; }
    }
  }

  /// <summary>
  /// 物理サーバパワー制御 Down 迅速対応版パーツ
  /// </summary>
  /// <typeparam name="TParts">物理サーバパワー制御 Down 迅速対応版パーツクラス</typeparam>
  /// <remarks>
  /// CMDBアクセスコストを抑止するために複数物理サーバを対象とした物理サーバパワー制御 Down 迅速対応版パーツ
  /// </remarks>
  public abstract class OptimizedPowerControlDownParts<TParts> :
    OptimizedPowerControlParts<TParts, DependencyManager_Shutdown>
    where TParts : OptimizedPowerControlDownInternal, new()
  {
    /// <summary>
    /// 停止可能であることを明示
    /// </summary>
    /// <remarks>
    /// 停止ターゲット物理サーバが依存ハードウェア管理への依存元でない場合に、
    /// 依存ハードウェア管理への依存元でないと見なす
    /// </remarks>
    protected virtual bool IsSafe
    {
      // Defaults to not safe, so VMs on the target VM servers get added unless a derived class
      // overrides this.
      get { return false; }
    }
    /// <summary>
    /// 依存連鎖制限をしない
    /// </summary>
    protected override bool IgnoreRestriction
    {
      // Shutdown follows the full dependency chain with no limit.
      get { return true; }
    }
    private bool useSummaryException;
    /// <summary>
    /// サマリーエラー利用スイッチ
    /// </summary>
    protected override bool UseSummaryException
    {
      get { return useSummaryException; }
    }
    /// <summary>
    /// イベントターゲット物理サーバ
    /// </summary>
    /// <param name="machine">対象物理サーバ</param>
    /// <returns>イベントターゲット物理サーバならtrue, それ以外ならfalse</returns>
    protected override bool IsEventTarget(Machine machine)
    {
      // Machines named in the input parameters always raise events, even if they were also pulled
      // in as implicit dependents of a VM server.
      if (originalTargetMachines.Contains(machine.Identifier))
        return true;
      // VMs added only because their VM server is shutting down raise no event of their own.
      if (DependencyManager.IsImplicitDependent(machine))
        return false;
      return base.IsEventTarget(machine);
    }
    /// <summary>
    /// 停止事前処理
    /// </summary>
    protected override void PreExecute()
    {
      // Copied here so the value seen from the base class during execution stays the same even if
      // the base value changes later.
      useSummaryException = base.UseSummaryException;
      // Records the requested targets before implicit VMs are added below, so they can still be
      // told apart afterwards.
      originalTargetMachines.UnionWith(TargetMachineIds);

      Trace.Log("safe={0}", IsSafe);
      // When shutdown is declared safe, implicit dependency is turned off and only the requested
      // machines are processed.
      if (IsSafe)
      { // use the original target
        DependencyManager.EnabledImplicitDependency = false;
        return;
      }
      // find affected vm server
      var vmServers = new List<Machine>();
      foreach (Machine machine in TargetMachines)
        if (IsVMServer(machine))
          vmServers.Add(machine);
      // process affected machines (add to target)
      foreach (Machine vmServer in vmServers)
        DependencyManager
          .GetImplicitDependentVMs(vmServer)
          .ForEach(AddTargetMachine);
    }
    /// <summary>
    /// 依存先物理サーバ処理対象外判定
    /// </summary>
    /// <param name="depMachine">依存先物理サーバ</param>
    /// <param name="dp">依存関係</param>
    /// <returns>処理対象外ならtrue, それ以外ならfalse</returns>
    protected override bool ExcludeDependencyRequired(
      Machine depMachine,
      DependencyProperty dp)
    {
      // IsImplicitDependent (VM's VMServer)
      if (DependencyManager.IsImplicitDependent(depMachine))
        return false;
      // A machine's own enabled dependency property takes precedence; the caller's property is
      // used only when the machine has none or it is disabled.
      DependencyProperty dp2 = DependencyManager.GetDependencyProperty(depMachine);
      if (dp2 == null || !dp2.Enabled)
        dp2 = dp;
      return base.ExcludeDependencyRequired(depMachine, dp2);
    }
    /// <summary>
    /// 物理サーバパワー制御 Down 内部パーツ生成
    /// </summary>
    /// <returns>物理サーバパワー制御 Down 内部パーツ</returns>
    protected override TParts CreateInternalParts()
    {
      TParts parts = base.CreateInternalParts();
      // The inner part gets the same set instance, not a copy, so it sees exactly the requested
      // targets.
      parts.OriginalTargetMachines = originalTargetMachines;
      return parts;
    }
    /// <summary>
    /// 依存先物理サーバ状態検査
    /// </summary>
    /// <param name="depMachine">依存先物理サーバ</param>
    /// <param name="status">物理サーバ状態情報</param>
    protected override void CheckDependencyRequiredStatus(
      Machine depMachine,
      MachineStatus status)
    {
      // During shutdown, a dependency target that is still running blocks the operation; any other
      // power state passes.
      if (status.PowerStatus == PowerStatus.Running)
      { // Machine has been running
        ErrorProcessDependencyRequired(
          depMachine,
          string.Format(
            Resource.Action_Detail_DependencySourceActive,
            depMachine.Name));
      }
    }
    /// <summary>
    /// 依存関係整合性検査への影響調査
    /// </summary>
    /// <param name="dependency">影響リスト</param>
    protected override void CheckDependencyRequiredExtended(
      List<MachineSet> dependency)
    {
      if (dependency == null)
        return;
      foreach (MachineSet machineSet in dependency)
        foreach (Machine machine in machineSet.All)
          CheckDependencyRequiredExtended(machine);
    }
    private void CheckDependencyRequiredExtended(Machine machine)
    {
      // Only VMs that will actually be powered off can block a VM server, so other machines are
      // skipped.
      if (!IsVM(machine))
        return;
      if (!IsTargetOrAutoTarget(machine))
        return;
      // search the VMServer VMServer is dependency source of machine
      Dictionary<Guid, Machine> sources
        = DependencyManager.IsWeakDependency(machine)
        ? DependencyManager.GetDependencySourceTo(machine, m => IsTargetOrAutoTarget(m))
        : DependencyManager.GetDependencySource(machine);
      if (sources == null || sources.Count <= 0)
        return;
      // When a VM being shut down is itself a dependency source of a VM server that is also being
      // shut down, both are reported as failed with the same detail, and the VM's dependents are
      // failed too.
      foreach (Machine source in sources.Values)
        if (IsVMServer(source) && IsTargetOrAutoTarget(source))
        { // error will be output by process VMServer
          string detail = string.Format(
            Resource.Shutdown_Detail_VMServerDependentOnVM, source.Name, machine.Name);
          ErrorProcess(source,
            Resource.Action_Machine_Failed_Detail, ActionType, source.Name, detail);
          ErrorProcess(machine,
            Resource.Action_Machine_Failed_Detail, ActionType, machine.Name, detail);
          if (IsVM(machine))
            ErrorProcessDependencyRequired(machine,
              string.Format(
                Resource.Action_Detail_DependencyMachineFailed,
                ActionType,
                Resource.Dependency_Machine_Source,
                machine.Name));
        }
    }
    /// <summary>
    /// 依存マシンエラー処理
    /// </summary>
    /// <param name="depMachine">依存先マシン</param>
    /// <param name="detail">原因</param>
    protected override void ErrorProcessDependencyRequired(
      Machine depMachine,
      string detail)
    {
      // Errors spread in two directions: to every machine that strongly depends on the failed one,
      // and, for a VM, to the VM server hosting it.
      ErrorProcessAffectedMachines(depMachine, detail);
      if (!IsVM(depMachine))
        return;
      ErrorProcessAffectedVMServer(depMachine, detail);
    }
    /// <summary>
    /// error process for machine that is strong depending on specified machine(extend version)
    /// </summary>
    /// <param name="machine">specified machine that affect to others</param>
    /// <param name="detail">reason of error</param>
    private void ErrorProcessAffectedMachines(Machine machine, string detail)
    {
      // A machine with only weak dependency does not drag its dependents into failure, so nothing
      // is reported for them.
      if (DependencyManager.IsWeakDependency(machine))
        return;

      ICollection<Machine> affecteds = DependencyManager.GetAllDependencyDestination(machine);
      if (affecteds == null || affecteds.Count <= 0)
        return; // not found any depending machine
      foreach (Machine affected in affecteds)
        if (!errorDone.Contains(affected.Identifier))
        { // output error once only
          ErrorProcess(affected,
            Resource.Action_Machine_Failed_Detail, ActionType, affected.Name, detail);
          errorDone.Add(affected.Identifier);
          if (IsVM(affected))
            ErrorProcessAffectedVMServer(affected, detail);
        }
    }
    private HashSet<Guid> originalTargetMachines = new HashSet<Guid>();
    private HashSet<Guid> errorDone = new HashSet<Guid>();
    /// <summary>
    /// error process for VMServer of specified vm (extend version)
    /// </summary>
    /// <param name="vm">specified vm that affect to others</param>
    /// <param name="detail">reason of error</param>
    private void ErrorProcessAffectedVMServer(Machine vm, string detail)
    {
      // Follows an affected VM to its VM server, reports that server once, then recurses into the
      // server's own dependents; the mutual recursion with ErrorProcessAffectedMachines ends
      // because errorDone only grows and each machine is reported at most once.
      Machine vmServer = DependencyManager.GetVMServer(vm);
      if (vmServer == null)
        return; // not found VMServer
      if (errorDone.Contains(vmServer.Identifier))
        return; // output error once only
      ErrorProcess(vmServer,
        Resource.Action_Machine_Failed_Detail, ActionType, vmServer.Name, detail);
      errorDone.Add(vmServer.Identifier);
      ErrorProcessAffectedMachines(vmServer, detail);
    }
  }

  /// <summary>
  /// 複数物理サーバパワー制御内部パーツ
  /// </summary>
  /// <typeparam name="TDependencyManager">依存関係管理クラス</typeparam>
  /// <remarks>
  /// CMDBアクセスコストを抑止するために複数物理サーバを対象とした物理サーバパワー制御パーツの内部パーツ
  /// </remarks>
  public abstract class OptimizedPowerControlInternal<TDependencyManager> :
    MultipleMachinesInternal<TDependencyManager>
    where TDependencyManager : DependencyManager, new()
  {
    /// <summary>(派生クラスから参照可能な)CMDBアクセスキャッシュ</summary>
    public CmdbCache_PowerControl Cmdb { get; set; }
  }
}

/*
 * Holds one revision of a physical server's usage history: identity, power and running timestamps,
 * and per-revision and cumulative minute counters. Almost every property setter reports its new
 * value through AddDiff unless IgnoreDiffFlag is set. CloseRevision finishes a record: for an
 * Update it stamps RevisionEnd, then asks GetPowerStatus whether the machine is Off or Suspended
 * and adds power-on minutes, then running minutes. GetNewRevision builds the next record, copying
 * identity and cumulative totals and carrying the running and power-on stamps forward. Totals are
 * copied when GetNewRevision runs, so minutes that CloseRevision adds afterwards stay on the old
 * record only. The IsUpdateAllowed methods compare paired start and stop stamps to decide whether
 * a new stamp may be written.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model {
  /// <summary>
  /// 物理サーバの利用者情報
  /// </summary>
  [DataContract]
  public class MachineAccessHistory : ModelBase {

    /// <summary>
    /// 利用者ID
    /// </summary>
    private Guid m_Identifier;

    /// <summary>
    /// システムが内部的に使用する機器を一意に区別するためのID
    /// </summary>
    private Guid m_MachineId;

    /// <summary>
    /// 機器を一意に区別するためのUUID
    /// </summary>
    private Guid m_MachineUuid;

    /// <summary>
    /// 機器名
    /// </summary>
    private string m_MachineName;
  
    /// <summary>
    /// 初回使用開始日時
    /// </summary>
    private DateTime? m_Entry;

    /// <summary>
    /// 改定番号 （再構築したら番号を+1してレコード追加）
    /// </summary>
    private int m_Revision;

    /// <summary>
    /// 利用開始日時
    /// </summary>
    private DateTime? m_RevisionStart;

    /// <summary>
    /// 利用終了日時
    /// </summary>
    private DateTime? m_RevisionEnd;

    /// <summary>
    /// プロファイルID
    /// </summary>
    private Guid m_MachineProfileId;

    /// <summary>
    /// 予備用リソースプールID
    /// </summary>
    private Guid m_ResourcePoolCompoundId;

    /// <summary>
    /// レンタル開始日時（予約機能対応）
    /// </summary>
    private DateTime? m_ServiceStart;

    /// <summary>
    /// レンタル終了日時（予約機能対応）
    /// </summary>
    private DateTime? m_ServiceEnd;

    /// <summary>
    /// 電源ON時刻
    /// </summary>
    private DateTime? m_PowerOn;

    /// <summary>
    /// 電源OFF時刻
    /// </summary>
    private DateTime? m_PowerOff;

    /// <summary>
    /// 電源サスペンド時刻
    /// </summary>
    private DateTime? m_Suspend;

    /// <summary>
    /// 実行開始時刻
    /// </summary>
    private DateTime? m_Running;

    /// <summary>
    /// 被交換時刻
    /// </summary>
    private DateTime? m_Pool;

    /// <summary>
    /// ソフトウェア情報取得日時
    /// </summary>
    private DateTime? m_CollectSoftware;

    /// <summary>
    /// 改定番号ごとの通電時間
    /// </summary>
    private int m_RevisionPowerOnMinutes;

    /// <summary>
    /// 累計通電時間（会計の課金統計に使用する）
    /// </summary>
    private int m_TotalPowerOnMinutes;

    /// <summary>
    /// 改定番号ごとの実行時間
    /// </summary>
    private int m_RevisionRunningMinutes;

    /// <summary>
    /// 累計実行時間
    /// </summary>
    private int m_TotalRunningMinutes;

    /// <summary>
    /// 課金日時
    /// </summary>
    private DateTime? m_Charged;

    /// <summary>
    /// 再構築日時
    /// </summary>
    private DateTime? m_Reconstruct;

    /// <summary>
    /// 収集日時
    /// </summary>
    private DateTime? m_Gathered;

    /// <summary>
    /// 削除日時
    /// </summary>
    private DateTime? m_DeleteMachine;

    /// <summary>
    /// グループパス
    /// </summary>
    private string m_GroupPath;

    /// <summary>
    /// プロファイル名
    /// </summary>
    private string m_ProfileName;

    /// <summary>
    /// リソースプール名
    /// </summary>
    private string m_ResourcePoolName;

    #region User

    /// <summary>
    /// 稼働時間を加算します。 
    /// </summary>
    public void CalcRunningMinutes(RevisionSetting type) {
      // Holds the elapsed time from the chosen start stamp to now, in UTC.
      TimeSpan sub;
      // With neither a running stamp nor a pool stamp there is no interval to measure, so no
      // minutes are added.
      if (this.Running == null && this.Pool == null) {
        return;
      }

      // IsUpdateAllowedPool is false when Pool is set and later than Running, or Pool is set and
      // Running is null. In those cases no running minutes are added.
      if (!IsUpdateAllowedPool()) {
        return;
      }

      if (this.Running != null) {
        // The interval runs from the last running-start stamp to now.
        sub = DateTime.UtcNow - this.Running.Value;
      } else if (this.Pool != null || type == RevisionSetting.Update) {
        sub = DateTime.UtcNow - this.RevisionStart.Value;
      } else {
        return;
      }

      // Partial minutes round up, so 90 seconds (1.5 minutes) adds 2 to both the revision counter
      // and the cumulative counter. A zero or negative interval adds nothing.
      if (sub.TotalMinutes > 0) {
        this.RevisionRunningMinutes += (int)Math.Ceiling(sub.TotalMinutes);
        this.TotalRunningMinutes += (int)Math.Ceiling(sub.TotalMinutes);
      }
    }

    /// <summary>
    /// 通電時間を加算します。[管理要件定義書 6.5.7.3 課金]
    /// </summary>
    public void CalcPowerOnMinutes(HistoryPowerType powerType, RevisionSetting type) {
      // Holds the elapsed time from the chosen start stamp to now, in UTC.
      TimeSpan sub;
      // With no power stamp of any kind there is no interval to measure.
      if (PowerOn == null && PowerOff == null && Suspend == null) {
        return;
      }

      // Because && binds tighter than ||, this skips counting in two cases. The first is the Off
      // state with PowerOff set but PowerOn null or earlier than PowerOff. The second is the
      // Suspend state with Suspend set but PowerOn null or earlier than Suspend.
      if (powerType == HistoryPowerType.Off && !IsUpdateAllowedPowerOff() 
          || powerType == HistoryPowerType.Suspend && !IsUpdateAllowedSuspend()) {
        return;
      }

      // A power-on stamp measures the interval from power-on to now.
      if (PowerOn != null) {
        sub = DateTime.UtcNow - this.PowerOn.Value;
      } else if (powerType == HistoryPowerType.Off && (PowerOff != null || type == RevisionSetting.Update)
        || powerType == HistoryPowerType.Suspend && (Suspend != null || type == RevisionSetting.Update)) {
        // Without a power-on stamp, the interval runs from the start of this revision instead.
        sub = DateTime.UtcNow - this.RevisionStart.Value;
      } else {
        return;
      }

      // Partial minutes round up: 61 seconds adds 2 minutes to RevisionPowerOnMinutes and to
      // TotalPowerOnMinutes. A zero or negative interval adds nothing.
      if (sub.TotalMinutes > 0) {
        this.RevisionPowerOnMinutes += (int)Math.Ceiling(sub.TotalMinutes);
        this.TotalPowerOnMinutes += (int)Math.Ceiling(sub.TotalMinutes);
      }
    }

    /// <summary>
    /// 改定番号レコード終了時に必要な情報を更新する
    /// </summary>
    /// <param name="machine">機器オブジェクト</param>
    public void CloseRevision(Machine machine, RevisionSetting type) {

      // Only an Update stamps the end time; other RevisionSetting values leave RevisionEnd as it
      // is.
      if (type == RevisionSetting.Update) {
        this.RevisionEnd = DateTime.UtcNow;
      }

      // 通電時間計算
      var status = GetPowerStatus();
      this.CalcPowerOnMinutes(status, type);

      // 実行時間計算
      this.CalcRunningMinutes(type);
    }

    /// <summary>
    /// 新規改定番号レコードを作成します。
    /// </summary>
    public MachineAccessHistory GetNewRevision(bool modify) {
      // Every assignment below goes through a property setter, so each one records a diff on the
      // new object unless its IgnoreDiffFlag is set.
      var retval = new MachineAccessHistory();

      retval.MachineId = this.MachineId;
      retval.MachineUuid = this.MachineUuid;
      retval.MachineName = this.MachineName;
      retval.Entry = this.Entry;
      // The revision number is one higher than this record's.
      retval.Revision = this.Revision + 1;
      // This single timestamp is the start of the new revision and also the carried-forward
      // Running and PowerOn value.
      retval.RevisionStart = DateTime.UtcNow;
      retval.CollectSoftware = this.CollectSoftware;
      retval.Reconstruct = this.Reconstruct;
      // Cumulative totals carry over. The per-revision minute counters are not copied, so they
      // start at 0.
      retval.TotalPowerOnMinutes = this.TotalPowerOnMinutes;
      retval.TotalRunningMinutes = this.TotalRunningMinutes;
      retval.ResourcePoolCompoundId = this.ResourcePoolCompoundId;

      // When modify is true, MachineProfileId is not copied and is left unset on the new record.
      if (!modify) {
        retval.MachineProfileId = this.MachineProfileId;
      }

      retval.GroupPath = this.GroupPath;
      retval.ProfileName = this.ProfileName;
      retval.ResourcePoolName = this.ResourcePoolName;
      retval.ServiceStart = this.ServiceStart;
      retval.ServiceEnd = this.ServiceEnd;

      // Running carries forward only when it is later than Pool or Pool is null. For example,
      // Running 10:00 with Pool 09:00 gives the new record Running equal to its RevisionStart.
      // Pool itself is never copied.
      if (this.Running != null 
        && (this.Pool == null || this.Running > this.Pool)) {

        retval.Running = retval.RevisionStart;
      }

      // PowerOn carries forward only when it is later than every stop stamp that is set. For
      // example, PowerOn 10:00, PowerOff 09:00 and Suspend 11:00 carries nothing.
      if (this.PowerOn != null) {
        if (PowerOff != null && Suspend != null) {
          if (this.PowerOn > this.PowerOff
            && this.PowerOn > this.Suspend) {

            retval.PowerOn = retval.RevisionStart;
          }
        } else if (PowerOff != null && Suspend == null) {
          if (this.PowerOn > this.PowerOff) {

            retval.PowerOn = retval.RevisionStart;
          }
        } else if (PowerOff == null && Suspend != null) {
          if (this.PowerOn > this.Suspend) {

            retval.PowerOn = retval.RevisionStart;
          }
        } else {
          // No off or suspend stamp exists, so the machine counts as powered on in the new
          // revision.
          retval.PowerOn = retval.RevisionStart;
        }
      }

      return retval;
    }

    /// <summary>
    ///  電源ON時刻が更新できるかチェックします。
    /// </summary>
    public bool IsUpdateAllowedPowerOn() {
      // With no power-on stamp yet, a first one may always be written.
      if (PowerOn == null) {
        return true;
      }

      // A new power-on stamp is allowed only after a later stop. A tie such as PowerOn equal to
      // PowerOff returns false here.
      if (PowerOff != null && PowerOn < PowerOff) {
        return true;
      } else if (Suspend != null && PowerOn < Suspend) {
        return true;
      } else {
        return false;
      }
    }

    /// <summary>
    ///  電源OFF時刻が更新できるかチェックします。
    /// </summary>
    public bool IsUpdateAllowedPowerOff() {
      // With no power-off stamp yet, a first one may always be written.
      if (PowerOff == null) {
        return true;
      }

      // An off stamp that is not later than PowerOn may be replaced. If PowerOn is null while
      // PowerOff is set, the result is false.
      if (PowerOn != null && PowerOff <= PowerOn) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// 電源サスペンド時刻が更新できるかチェックします。
    /// </summary>
    public bool IsUpdateAllowedSuspend() {
      // With no suspend stamp yet, a first one may always be written.
      if (Suspend == null) {
        return true;
      }

      // The same rule as for PowerOff applies: an earlier or equal Suspend may be replaced, and a
      // missing PowerOn blocks the update.
      if (PowerOn != null && Suspend <= PowerOn) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// プールに戻された時刻が更新できるかチェックします。
    /// </summary>
    public bool IsUpdateAllowedPool() {
      // With no pool stamp yet, a first one may always be written. CalcRunningMinutes also relies
      // on this result.
      if (Pool == null) {
        return true;
      }

      // A pool stamp not later than Running may be replaced. If Running is null while Pool is set,
      // the result is false.
      if (Running != null && Pool <= Running) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// 実行開始時刻が更新できるかチェックします。
    /// </summary>
    public bool IsUpdateAllowedRunning() {
      // With no running stamp yet, a first one may always be written.
      if (Running == null) {
        return true;
      }

      // A new running stamp is allowed only when Pool is at or after the current Running stamp.
      if (Pool != null && Running <= Pool) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// 電源の状態を返します
    /// </summary>
    /// <returns></returns>
    private HistoryPowerType GetPowerStatus() {
      // 電源OFF時刻・サスペンド時刻ともに未設定ならOFF扱い
      if (PowerOff == null && Suspend == null) {
        return HistoryPowerType.Off;
      }

      // サスペンド時刻のみ設定されていればサスペンド扱い
      if (PowerOff == null && Suspend != null) {
        return HistoryPowerType.Suspend;
      }

      // サスペンド時刻が電源OFF時刻より新しければサスペンド扱い
      if (Suspend != null && Suspend > PowerOff) {
        return HistoryPowerType.Suspend;
      }

      // This is reached when PowerOff is set and Suspend is either null or not later than
      // PowerOff. A tie therefore counts as Off.
      return HistoryPowerType.Off;
    }

    /// <summary>
    /// 電源状態のepowerssenumの代わり
    /// </summary>
    public enum HistoryPowerType {
      /// <summary>
      /// The stop states used for power-on accounting, and PowerOn for a machine that runs.
      /// </summary>
      Off,
      Suspend,
      /// <summary>
      /// The explicit 2 matches the implicit numbering after Off (0) and Suspend (1).
      /// GetPowerStatus never returns this member.
      /// </summary>
      PowerOn = 2
    }

    #endregion

    #region ModelBaseの実装

    /// <summary>
    /// モデルの要素IDを設定または取得します
    /// </summary>
    [DataMember]
    public override Guid ElementId {
      // ElementId is an alias for Identifier, so both read and write the same field.
      get {
        return Identifier;
      }
      set {
        Identifier = value;
      }
    }

    #endregion  //  ModelBaseの実装

    #region プロパティ

    /// <summary>
    /// 機器を一意に区別するためのIDを取得または設定します。
    /// </summary>
    [DataMember]
    public Guid Identifier {
      get {
        return m_Identifier;
      }
      // Unlike the other property setters, this one records no diff, so changes through Identifier
      // or ElementId are not tracked.
      set {
        m_Identifier = value;
      }
    }

    /// <summary>
    /// システムが内部的に使用する機器を一意に区別するためのIDを取得または設定します。
    /// </summary>
    [DataMember]
    public Guid MachineId {
      get {
        return m_MachineId;
      }
      set {
        m_MachineId = value;
        // The field is assigned first, then AddDiff receives the property name, a type-name string
        // and the new value. The other tracked setters in this class follow the same pattern.
        if( !IgnoreDiffFlag ) {
          AddDiff( "MachineId", "System.Guid", m_MachineId );
        }
      }
    }

    /// <summary>
    /// 機器を一意に区別するためのUUIDを取得または設定します。
    /// </summary>
    [DataMember]
    public Guid MachineUuid {
      get {
        return m_MachineUuid;
      }
      set {
        m_MachineUuid = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "MachineUuid", "System.Guid", m_MachineUuid );
        }
      }
    }

    /// <summary>
    /// 機器名を取得または設定します。
    /// </summary>
    [DataMember]
    public string MachineName {
      get {
        return m_MachineName;
      }
      set {
        m_MachineName = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "MachineName", "System.String", m_MachineName );
        }
      }
    }

    /// <summary>
    /// 初回使用開始日時を取得または設定します。
    /// </summary>
    [DataMember]
    public DateTime? Entry {
      get {
        return m_Entry;
      }
      set {
        m_Entry = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "Entry", "System.DateTime?", m_Entry );
        }
      }
    }
    
    /// <summary>
    /// 改定番号を取得または設定します。
    /// </summary>
    [DataMember]
    public int Revision {
      get {
        return m_Revision;
      }
      set {
        // GetNewRevision sets this to the previous value plus 1.
        m_Revision = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "Revision", "System.Int32", m_Revision );
        }
      }
    }
    
    /// <summary>
    /// 利用開始日時を取得または設定します。
    /// </summary>
    [DataMember]
    public DateTime? RevisionStart {
      get {
        return m_RevisionStart;
      }
      set {
        // The Calc methods use this as the fallback interval start, through .Value.
        m_RevisionStart = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "RevisionStart", "System.DateTime?", m_RevisionStart );
        }
      }
    }
    
    /// <summary>
    /// 利用終了日時を取得または設定します。
    /// </summary>
    [DataMember]
    public DateTime? RevisionEnd {
      get {
        return m_RevisionEnd;
      }
      set {
        m_RevisionEnd = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "RevisionEnd", "System.DateTime?", m_RevisionEnd );
        }
      }
    }

    /// <summary>
    /// プロファイルIDを取得または設定します。
    /// </summary>
    [DataMember]
    public Guid MachineProfileId {
      get {
        return m_MachineProfileId;
      }
      set {
        m_MachineProfileId = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "MachineProfileId", "System.Guid", m_MachineProfileId );
        }
      }
    }
    
    /// <summary>
    /// 予備用リソースプールIDを取得または設定します。
    /// </summary>
    [DataMember]
    public Guid ResourcePoolCompoundId {
      get {
        return m_ResourcePoolCompoundId;
      }
      set {
        m_ResourcePoolCompoundId = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "ResourcePoolCompoundId", "System.Guid", m_ResourcePoolCompoundId );
        }
      }
    }

    /// <summary>
    /// レンタル開始日時を取得または設定します。
    /// </summary>
    /// <remarks>
    /// レンタル機能では貸し出し期間を設定できる。
    /// </remarks>
    [DataMember]
    public DateTime? ServiceStart {
      get {
        return m_ServiceStart;
      }
      set {
        m_ServiceStart = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "ServiceStart", "System.DateTime?", m_ServiceStart );
        }
      }
    }

    /// <summary>
    /// レンタル終了日時を取得または設定します。
    /// </summary>
    /// <remarks>
    /// レンタル機能では貸し出し期間を設定できる。
    /// </remarks>
    [DataMember]
    public DateTime? ServiceEnd {
      get {
        return m_ServiceEnd;
      }
      set {
        m_ServiceEnd = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "ServiceEnd", "System.DateTime?", m_ServiceEnd );
        }
      }
    }

    /// <summary>
    /// 電源ON時刻を取得または設定します。
    /// </summary>
    [DataMember]
    public DateTime? PowerOn {
      get {
        return m_PowerOn;
      }
      set {
        // The Calc methods and GetNewRevision compare this against PowerOff and Suspend.
        m_PowerOn = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "PowerOn", "System.DateTime?", m_PowerOn );
        }
      }
    }

    /// <summary>
    /// 電源OFF時刻を取得または設定します。
    /// </summary>
    [DataMember]
    public DateTime? PowerOff {
      get {
        return m_PowerOff;
      }
      set {
        m_PowerOff = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "PowerOff", "System.DateTime?", m_PowerOff );
        }
      }
    }

    /// <summary>
    /// サスペンド時刻を取得または設定します。
    /// </summary>
    [DataMember]
    public DateTime? Suspend {
      get {
        return m_Suspend;
      }
      set {
        m_Suspend = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "Suspend", "System.DateTime?", m_Suspend );
        }
      }
    }

    /// <summary>
    /// 実行開始時刻を取得または設定します。
    /// </summary>
    [DataMember]
    public DateTime? Running {
      get {
        return m_Running;
      }
      set {
        // GetNewRevision carries this forward when it is later than Pool.
        m_Running = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "Running", "System.DateTime?", m_Running );
        }
      }
    }

    /// <summary>
    /// プールに戻された時刻を取得または設定します。
    /// </summary>
    /// <remarks>画面上、「使用終了日時」と名前がついているが、実質、使用終了日時。</remarks>
    [DataMember]
    public DateTime? Pool {
      get {
        return m_Pool;
      }
      // GetNewRevision never copies this, so a new revision starts with Pool null.
      set {
        m_Pool = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "Pool", "System.DateTime?", m_Pool );
        }
      }
    }

    /// <summary>
    /// ソフトウェア構成情報取得日時を取得または設定します。
    /// </summary>
    [DataMember]
    public DateTime? CollectSoftware {
      get {
        return m_CollectSoftware;
      }
      set {
        m_CollectSoftware = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "CollectSoftware", "System.DateTime?", m_CollectSoftware );
        }
      }
    }

    /// <summary>
    /// 改定番号ごとの通電時間を取得または設定します。
    /// </summary>
    [DataMember]
    public int RevisionPowerOnMinutes {
      get {
        return m_RevisionPowerOnMinutes;
      }
      set {
        // The Calc methods increase this counter. Because GetNewRevision does not copy it, each
        // revision starts at 0.
        m_RevisionPowerOnMinutes = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "RevisionPowerOnMinutes", "System.Int32", m_RevisionPowerOnMinutes );
        }
      }
    }

    /// <summary>
    /// 累計通電時間を取得または設定します。
    /// </summary>
    [DataMember]
    public int TotalPowerOnMinutes {
      get {
        return m_TotalPowerOnMinutes;
      }
      set {
        // This counter is increased together with the per-revision counter and copied into every
        // new revision.
        m_TotalPowerOnMinutes = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "TotalPowerOnMinutes", "System.Int32", m_TotalPowerOnMinutes );
        }
      }
    }

    /// <summary>
    /// 改定番号ごとの実行時間
    /// </summary>
    [DataMember]
    public int RevisionRunningMinutes {
      get {
        return m_RevisionRunningMinutes;
      }
      set {
        m_RevisionRunningMinutes = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "RevisionRunningMinutes", "System.Int32", m_RevisionRunningMinutes );
        }
      }
    }

    /// <summary>
    /// 累計実行時間
    /// </summary>
    [DataMember]
    public int TotalRunningMinutes {
      get {
        return m_TotalRunningMinutes;
      }
      set {
        m_TotalRunningMinutes = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "TotalRunningMinutes", "System.Int32", m_TotalRunningMinutes );
        }
      }
    }

    /// <summary>
    /// 課金日時
    /// </summary>
    [DataMember]
    public DateTime? Charged {
      get {
        return m_Charged;
      }
      set {
        // GetNewRevision does not copy this, so it is null on a new revision.
        m_Charged = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "Charged", "System.DateTime?", m_Charged );
        }
      }
    }

    /// <summary>
    /// 再構築日時を取得または設定します。
    /// </summary>
    [DataMember]
    public DateTime? Reconstruct {
      get {
        return m_Reconstruct;
      }
      set {
        m_Reconstruct = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "Reconstruct", "System.DateTime?", m_Reconstruct );
        }
      }
    }

    /// <summary>
    /// 収集日時を取得または設定します。
    /// </summary>
    [DataMember]
    public DateTime? Gathered {
      get {
        return m_Gathered;
      }
      set {
        m_Gathered = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "Gathered", "System.DateTime?", m_Gathered );
        }
      }
    }

    /// <summary>
    /// 物理サーバが削除された日時を取得または設定します。
    /// </summary>
    [DataMember]
    public DateTime? DeleteMachine {
      get {
        return m_DeleteMachine;
      }
      set {
        // GetNewRevision does not copy this either.
        m_DeleteMachine = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "DeleteMachine", "System.DateTime?", m_DeleteMachine );
        }
      }
    }

    /// <summary>
    /// グループパスを取得または設定します。
    /// </summary>
    [DataMember]
    public string GroupPath {
      get {
        return m_GroupPath;
      }
      set {
        // GetNewRevision copies this together with ProfileName and ResourcePoolName.
        m_GroupPath = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "GroupPath", "System.String", m_GroupPath );
        }
      }
    }

    /// <summary>
    /// プロファイル名を取得または設定します。
    /// </summary>
    [DataMember]
    public string ProfileName {
      get {
        return m_ProfileName;
      }
      set {
        m_ProfileName = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "ProfileName", "System.String", m_ProfileName );
        }
      }
    }

    /// <summary>
    /// リソースプール名を取得または設定します。
    /// </summary>
    [DataMember]
    public string ResourcePoolName {
      get {
        return m_ResourcePoolName;
      }
      set {
        // This is the last tracked property; its setter follows the same diff pattern as the
        // others.
        m_ResourcePoolName = value;
        if( !IgnoreDiffFlag ) {
          AddDiff( "ResourcePoolName", "System.String", m_ResourcePoolName );
        }
      }
    }

    #endregion  //  プロパティ
  }
}

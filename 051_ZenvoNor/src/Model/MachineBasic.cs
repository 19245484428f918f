using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model{
  /// <summary>
  /// 機器の基本情報のモデルクラスです。
  /// </summary>
  [DataContract]
  public class MachineBasic {
    /// <summary>
    /// 機器名を取得または設定します。
    /// </summary>
    [DataMember]
    public string Name { get; set; }

    /// <summary>
    /// FQDN名を取得または設定します。
    /// </summary>
    [DataMember]
    public string FullyQualifiedDomainName { get; set; }

    /// <summary>
    /// 電源状態を取得または設定します。
    /// </summary>
    [DataMember]
    public PowerStatus PowerStatus { get; set; }

    /// <summary>
    /// OS状態を取得または設定します。
    /// </summary>
    [DataMember]
    public OperatingSystemStatus OperatingSystemStatus { get; set; }

    /// <summary>
    /// 起動時刻を取得または設定します。
    /// </summary>
    /// <remarks>
    /// 起動から経過時間が少ない場合、または電源OFF状態の場合は、
    /// 精度が保障できないため、空にすることがあります。
    /// </remarks>
    [DataMember]
    public DateTime BootTime { get; set; }

    /// <summary>
    /// 経過時間を取得または設定します。
    /// </summary>
    /// <remarks>
    /// 起動から経過時間が少ない場合、または電源OFF状態の場合は、
    /// 精度が保障できないため、空にすることがあります。
    /// </remarks>
    [DataMember]
    public TimeSpan Uptime { get; set; }

    /// <summary>
    /// OS name (another version's member, which 024's summary trace reads).
    /// </summary>
    [DataMember]
    public string OperatingSystem { get; set; }

    /// <summary>
    /// インスタンスを一からに初期化します。
    /// </summary>
    public MachineBasic() {
      // MinValue is used to mean "not known", since these types cannot be null. The remarks say
      // the value may be left empty when the timing is unreliable.
      this.BootTime = DateTime.MinValue;
      // TimeSpan.MinValue stands for an unknown uptime, so callers must check for it before
      // showing or using the value.
      this.Uptime = TimeSpan.MinValue;
    }
  }
}

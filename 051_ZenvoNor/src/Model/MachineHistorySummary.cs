using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model{
  /// <summary>
  /// 機器の項目集計情報モデルクラスです。
  /// </summary>
  [DataContract]
  public class MachineHistorySummary { 

    /// <summary>
    /// 貸し出し可能物理サーバ数
    /// </summary>
    private int m_Available;

    /// <summary>
    /// 貸し出し中物理サーバ数
    /// </summary>
    private int m_Unavailable;

    /// <summary>
    /// 総合計
    /// </summary>
    private int m_Total;

    /// <summary>
    /// 集計種別
    /// </summary>
    private MachineHistorySummaryType m_Type;

    /// <summary>
    /// 貸し出し可能物理サーバ数を取得または設定します。
    /// </summary>
    [DataMember]
    public int Available {
      get {
        return m_Available;
      }
      set {
        m_Available = value;
      }
    }

    /// <summary>
    /// 貸し出し中物理サーバ数を取得または設定します。
    /// </summary>
    [DataMember]
    public int Unavailable {
      get {
        return m_Unavailable;
      }
      set {
        m_Unavailable = value;
      }
    }

    /// <summary>
    /// 総合計を取得または設定します。
    /// </summary>
    [DataMember]
    public int Total {
      get {
        // Total is always Available plus Unavailable. The stored m_Total is never read, so setting
        // it has no effect on the value returned.
        return this.Available + this.Unavailable;
      }
      // The private setter lets the data contract write the serialized Total during
      // deserialization, while the getter still recomputes it from Available and Unavailable.
      private set {
        m_Total = value;
      }
    }

    /// <summary>
    /// 集計種別を取得または設定します。
    /// </summary>
    [DataMember]
    public MachineHistorySummaryType Type {
      get {
        return m_Type;
      }
      set {
        m_Type = value;
      }
    }
  }
}

/*
 * Pairs a usage-history record with its machine profile for data-contract serialization. The
 * history getter creates an empty record on first read, so it never returns null. MachineProfile
 * has no such default and can be null.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model{
  /// <summary>
  /// 機器の利用者履歴情報の詳細情報モデルクラスです。
  /// </summary>
  [DataContract]
  public class MachineAccessHistoryDetail {

    private MachineAccessHistory m_MachineAccessHistory;

    /// <summary>
    /// 機器の利用者履歴情報。
    /// </summary>
    [DataMember]
    public MachineAccessHistory MachineAccessHistory {
      get {
        // An empty record is created lazily here and kept for later reads.
        if (m_MachineAccessHistory == null) {
          m_MachineAccessHistory = new MachineAccessHistory();
        }

        return m_MachineAccessHistory;
      }
      set {
        m_MachineAccessHistory = value;
      }
    }

    /// <summary>
    /// 機器プロファイル情報。
    /// </summary>
    [DataMember]
    public MachineProfile MachineProfile {
      get;
      set;
    }
  }
}

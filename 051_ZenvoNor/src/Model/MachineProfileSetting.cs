/*
 * Holds a server group, that group's full path and a machine profile together as one serializable
 * setting. Each property simply wraps its field, with no validation and no diff tracking. FullPath
 * is stored on its own, so nothing here keeps it in step with ServerGroup. Any member may be null
 * until the caller assigns it.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model {
  /// <summary>
  /// 機器構成設定モデルクラス
  /// </summary>
  [DataContract]
  public class MachineProfileSetting {

    /// ************************ メンバ **************************
    /// <summary>
    /// サーバグループ情報
    /// </summary>
    private ServerGroup m_ServerGroup;

    /// <summary>
    /// サーバグループのフルパス
    /// </summary>
    private string m_FullPath;

    /// <summary>
    /// 機器プロファイル情報
    /// </summary>
    private MachineProfile m_MachineProfile;

    #region プロパティ

    /// <summary>
    /// サーバグループ情報を取得または設定します
    /// </summary>
    [DataMember]
    public ServerGroup ServerGroup {
      get {
        return this.m_ServerGroup;
      }
      set {
        this.m_ServerGroup = value;
      }
    }

    /// <summary>
    /// サーバグループのフルパスを取得または設定します。
    /// </summary>
    [DataMember]
    public string FullPath {
      get {
        return this.m_FullPath;
      }
      set {
        this.m_FullPath = value;
      }
    }

    /// <summary>
    /// 機器プロファイル情報を取得または設定します。
    /// </summary>
    [DataMember]
    public MachineProfile MachineProfile {
      get {
        return this.m_MachineProfile;
      }
      set {
        this.m_MachineProfile = value;
      }
    }

    #endregion // プロパティ
  }
}

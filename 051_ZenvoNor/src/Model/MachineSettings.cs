/*
 * Holds a machine's configurable settings as a ModelBase element whose ID is the Identifier field.
 * Most setters report the new value through AddDiff unless IgnoreDiffFlag is set, but VendorId and
 * Identifier do not. Vendor information exists twice: VendorId is a ManufacturerId enum value and
 * ManufacturerId is a plain int. Setting one does not change the other, so callers have to keep
 * both in line.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model {
  /// <summary>
  /// 機器設定パーツモデルクラス
  /// </summary>
  [DataContract]
  public class MachineSettings : ModelBase {

    /// <summary>
    /// 機器を一意に区別するID
    /// </summary>
    private Guid m_Identifier;

    /// <summary>
    /// システムが内部的に使用する機器を一意に区別するためのID
    /// </summary>
    private Guid m_MachineId;

    /// <summary>
    /// ベンダID
    /// </summary>
    private ManufacturerId m_VendorId;

    /// <summary>
    /// ネットワーク名
    /// </summary>
    private string m_NetworkName;

    /// <summary>
    /// 資産番号
    /// </summary>
    private string m_AssetNo;

    /// <summary>
    /// 管理者
    /// </summary>
    private string m_Administrator;

    /// <summary>
    /// 部署名
    /// </summary>
    private string m_Department;

    /// <summary>
    /// ベンダID
    /// </summary>
    private int m_ManufacturerId;

    /// <summary>
    /// 製品ID
    /// </summary>
    private int m_ProductId;

    /// <summary>
    /// ベンダID
    /// </summary>
    [DataMember]
    public ManufacturerId VendorId {
      // This setter calls no AddDiff, so changes to VendorId are not tracked as diffs.
      get {
        return this.m_VendorId;
      }
      set {
        this.m_VendorId = value;
      }
    }

    #region ModelBaseの実装

    /// <summary>
    /// モデルの要素IDを設定または取得します
    /// </summary>
    [DataMember]
    public override Guid ElementId {
      // ElementId reads and writes Identifier, so both share one value.
      get {
        return this.Identifier;
      }
      set {
        this.Identifier = value;
      }
    }

    #endregion  // ModelBaseの実装

    #region プロパティ

    /// <summary>
    /// 機器を一意に区別するIDを取得または設定します
    /// </summary>
    [DataMember]
    public Guid Identifier {
      get {
        return this.m_Identifier;
      }
      // No diff is recorded here, unlike MachineId and the properties after it.
      set {
        this.m_Identifier = value;
      }
    }

    /// <summary>
    /// システムが内部的に使用する機器を一意に区別するためのIDを取得または設定します
    /// </summary>
    [DataMember]
    public Guid MachineId {
      get {
        return this.m_MachineId;
      }
      set {
        this.m_MachineId = value;
        // The field is assigned before the diff is recorded, so AddDiff receives the new value.
        if( !this.IgnoreDiffFlag ) {
          this.AddDiff( "MachineId", "System.Guid", this.m_MachineId );
        }
      }
    }

    /// <summary>
    /// ネットワーク名を取得または設定します。
    /// </summary>
    /// <remarks>
    /// FQDN名の最初の「.」より前の部分。ドメイン名などを含まない。
    /// </remarks>
    [DataMember]
    public string NetworkName {
      get {
        return this.m_NetworkName;
      }
      set {
        // The setter stores whatever it is given; nothing here derives or trims the name from an
        // FQDN.
        this.m_NetworkName = value;
        if( !this.IgnoreDiffFlag ) {
          this.AddDiff( "NetworkName", "System.String", this.m_NetworkName );
        }
      }
    }

    /// <summary>
    /// 資産番号を取得または設定します
    /// </summary>
    [DataMember]
    public string AssetNo {
      get {
        return this.m_AssetNo;
      }
      set {
        this.m_AssetNo = value;
        if( !this.IgnoreDiffFlag ) {
          this.AddDiff( "AssetNo", "System.String", this.m_AssetNo );
        }
      }
    }

    /// <summary>
    /// 管理者を取得または設定します。
    /// </summary>
    [DataMember]
    public string Administrator {
      get {
        return this.m_Administrator;
      }
      set {
        this.m_Administrator = value;
        if( !this.IgnoreDiffFlag ) {
          this.AddDiff( "Administrator", "System.String", this.m_Administrator );
        }
      }
    }

    /// <summary>
    /// 部署名を取得または設定します
    /// </summary>
    [DataMember]
    public string Department {
      get {
        return this.m_Department;
      }
      set {
        this.m_Department = value;
        if( !this.IgnoreDiffFlag ) {
          this.AddDiff( "Department", "System.String", this.m_Department );
        }
      }
    }

    /// <summary>
    /// ベンダIDを取得または設定します
    /// </summary>
    [DataMember]
    public int ManufacturerId {
      get {
        return this.m_ManufacturerId;
      }
      set {
        // This int is independent of the VendorId enum property; setting it does not change
        // VendorId.
        this.m_ManufacturerId = value;
        if( !this.IgnoreDiffFlag ) {
          this.AddDiff( "ManufacturerId", "System.Int32", this.m_ManufacturerId );
        }
      }
    }

    /// <summary>
    /// 製品IDを取得または設定します
    /// </summary>
    [DataMember]
    public int ProductId {
      get {
        return this.m_ProductId;
      }
      set {
        // Like the other tracked setters, this one records the new value unless IgnoreDiffFlag is
        // set.
        this.m_ProductId = value;
        if( !this.IgnoreDiffFlag ) {
          this.AddDiff( "ProductId", "System.Int32", this.m_ProductId );
        }
      }
    }

    #endregion  // プロパティ
  }
}

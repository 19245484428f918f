using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model{
  /// <summary>
  /// 仮想サーバスペック情報モデルクラスです。
  /// </summary>
  [DataContract]
  public class MachineSpec {
    /// <summary>
    /// 機器を一意に区別するIDを取得または設定します。
    /// </summary>
    [DataMember]
    public Guid MachineIdentifier {
      // Every member is an auto-property with no defaults. The nullable numbers stay null until a
      // value is set.
      get;
      set;
    }

    /// <summary>
    /// ベンダを一意に区別するIDを取得または設定します。
    /// </summary>
    [DataMember]
    public int? ManufacturerId {
      // The id is kept as a nullable int, separate from the enum-typed Dummy property. Nothing
      // here keeps the two in step.
      get;
      set;
    }

    /// <summary>
    /// ベンダID（列挙型）を取得または設定します。
    /// </summary>
    [DataMember]
    public ManufacturerId Dummy {
      get;
      set;
    }

    /// <summary>
    /// メモリ情報を変更するかどうかを取得または設定します。
    /// </summary>
    [DataMember]
    public bool ModifyMemoryParts {
      // These flags mark whether the memory values in this object should be applied, as opposed to
      // being left as they are.
      get;
      set;
    }

    /// <summary>
    /// メモリ容量（単位MB）を取得または設定します。
    /// </summary>
    [DataMember]
    public int? MemorySize {
      get;
      set;
    }

    /// <summary>
    /// プロセッサ情報を変更するかどうかを取得または設定します。
    /// </summary>
    [DataMember]
    public bool ModifyCpuParts {
      // This flag does the same for the CPU fields: clock speed, name and the various counts.
      get;
      set;
    }

    /// <summary>
    /// クロック数（MHz）を取得または設定します。
    /// </summary>
    [DataMember]
    public int? CpuClock {
      get;
      set;
    }

    /// <summary>
    /// プロセッサ名を取得または設定します。
    /// </summary>
    [DataMember]
    public string ProcessorName {
      get;
      set;
    }

    /// <summary>
    /// Physical Processor数を取得または設定します。
    /// </summary>
    [DataMember]
    public int? SocketCount {
      get;
      set;
    }

    /// <summary>
    /// Core Thread数を取得または設定します。
    /// </summary>
    [DataMember]
    public int? ThreadCount {
      get;
      set;
    }

    /// <summary>
    /// Physical Core数を取得または設定します。
    /// </summary>
    [DataMember]
    public int? CoreCount {
      get;
      set;
    }

    /// <summary>
    /// Logical Core数を取得または設定します。
    /// </summary>
    [DataMember]
    public int? LcpuCount {
      get;
      set;
    }
  }
}

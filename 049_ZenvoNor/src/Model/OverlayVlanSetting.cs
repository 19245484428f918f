using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Net;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// 各仮想ネットワークケーブルにおける多重化された仮想データ通過デバイスに関する情報です。
    /// <para>
    /// 多重化の対象となる仮想データ通過デバイスは仮想ネットワークケーブルを介して、L2ネットワークで接続された端点の間に存在します。
    /// </para>
    /// <para>
    /// たとえば、各論理装置におけるサーバマシンの仮想ネットワークケーブルがVLANで多重化されている場合、経路上に論理仮装置のVLANスイッチ、
    /// 及びスイッチが所属している論理ネットワーク装置のVLAN定義の情報があることを示します。
    /// </para>
    /// </summary>
    [DataContract(Name = "OverlayVlanSetting", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public partial class OverlayVlanSetting : ModelBase
    {
        // The element's id is its Identifier (the row's key, which the reader sets).
        [System.Runtime.Serialization.DataMemberAttribute()]
        public override System.Guid ElementId {
            get {
                return this.Identifier;
            }
            set {
                this.Identifier = value;
            }
        }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public long ExtendId { get; set; }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public IPAddress MulticastAddress { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public DeviceVlan[] PortGroupList { get; set; }

        [DataMember]
        public Guid TargetId { get; set; }

        [DataMember]
        public OverlayVlanType Type { get; set; }

        /// <summary>The setting's id on its manager (another version's member).</summary>
        [DataMember]
        public string ExternalId { get; set; }

        /// <summary>The manager's ids of the port groups that back the setting (another version's member).</summary>
        [DataMember]
        public System.Collections.Generic.List<string> PortGroupExternalIdList { get; set; }
    }
}

using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// 仮想ネットワーク範囲クラスです。
    /// 仮想ネットワークを設定可能な物理グループを限定する機能を提供する為に使用します。
    /// </summary>
    [DataContract(Name = "VirtualNetworkScope", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public partial class VirtualNetworkScope : ModelBase
    {
        [DataMember]
        public PhysicalGroup[] DatacenterList { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public OverlayVlanSetting[] VxlanList { get; set; }
    }
}

using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// ストレージ・コントローラ種類
    /// </summary>
    [DataContract(Name = "ControllerType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ControllerType
    {
        /// <summary>
        /// 不明
        /// </summary>
        [EnumMember]
        Unknown = 0,
        /// <summary>
        /// PCIコントローラ
        /// </summary>
        [EnumMember]
        Pci,
        /// <summary>
        /// IDEコントローラ
        /// </summary>
        [EnumMember]
        Ide,
        /// <summary>
        /// SCSIコントローラ
        /// </summary>
        [EnumMember]
        Scsi,
        /// <summary>
        /// SATAコントローラ
        /// </summary>
        [EnumMember]
        Sata,
    }
}

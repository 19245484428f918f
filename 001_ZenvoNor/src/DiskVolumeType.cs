using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// ディスクボリュームの論理構成種類
    /// </summary>
    [DataContract(Name = "DiskVolumeType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum DiskVolumeType
    {
        /// <summary>
        /// 不明
        /// </summary>
        [EnumMember]
        Unknown = 0,
        /// <summary>
        /// ボリューム
        /// </summary>
        [EnumMember]
        Volume,
        /// <summary>
        /// ＬＤ
        /// </summary>
        [EnumMember]
        Ld,
        /// <summary>
        /// 物理ディスク
        /// </summary>
        [EnumMember]
        PhysicalDisk,
        /// <summary>
        /// 仮想ディスク
        /// </summary>
        [EnumMember]
        VirtualDisk,
        /// <summary>
        /// 光学ドライブ
        /// </summary>
        [EnumMember]
        OpticalDrive
    }
}

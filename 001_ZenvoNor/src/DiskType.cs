using System;
using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// ディスク種類
    /// </summary>
    [Flags]
    [DataContract(Name = "DiskType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum DiskType
    {
        /// <summary>
        /// なし
        /// </summary>
        [EnumMember]
        None = 0,
        /// <summary>
        /// 不明
        /// </summary>
        [EnumMember]
        Unknown = 0,
        /// <summary>
        /// VMDK
        /// </summary>
        [EnumMember]
        Vmdk = 0x01,
        /// <summary>
        /// VHD
        /// </summary>
        [EnumMember]
        Vhd = 0x02,
        /// <summary>
        /// rawイメージ
        /// </summary>
        [EnumMember]
        Raw = 0x04,
        /// <summary>
        /// LVM
        /// </summary>
        [EnumMember]
        Lvm = 0x08,
        /// <summary>
        /// qcow
        /// </summary>
        [EnumMember]
        Qcow = 0x10,
        /// <summary>
        /// qcow2
        /// </summary>
        [EnumMember]
        Qcow2 = 0x20,
        /// <summary>
        /// raw file
        /// </summary>
        [EnumMember]
        RawFile = 0x40,
        /// <summary>
        /// DataStore
        /// </summary>
        [EnumMember]
        DataStore = 0x100,
        /// <summary>
        /// RDM
        /// </summary>
        [EnumMember]
        Rdm = 0x200,
        /// <summary>
        /// Thin型
        /// </summary>
        [EnumMember]
        Thin = 0x1000,
        /// <summary>
        /// Thick型
        /// </summary>
        [EnumMember]
        Thick = 0x2000,
        /// <summary>
        /// 差分
        /// </summary>
        [EnumMember]
        Differencing = 0x4000,
        /// <summary>
        /// Independent 非永続的
        /// </summary>
        [EnumMember]
        Independent_RW = 0x8000,
        /// <summary>
        /// Independent_RO  永続的
        /// </summary>
        [EnumMember]
        Independent_RO = 0x10000,
        /// <summary>
        /// Raw 仮装互換
        /// </summary>
        [EnumMember]
        Raw_Virtual = 0x20000,
        /// <summary>
        /// Raw　物理
        /// </summary>
        [EnumMember]
        Raw_Physical = 0x40000,
        /// <summary>
        /// System Disk
        /// </summary>
        [EnumMember]
        SystemDisk = 0x100000,
        /// <summary>
        /// Extended Disk
        /// </summary>
        [EnumMember]
        ExtendedDisk = 0x200000,
        /// <summary>
        /// Vvol
        /// </summary>
        [EnumMember]
        Vvol = 0x400000,
        /// <summary>
        /// vSAN
        /// </summary>
        [EnumMember]
        Vsan = 0x800000,
        /// <summary>
        /// ゲストパーティション（Linux）を指す物理ディスク
        /// </summary>
        [EnumMember]
        LX = 0x01000000,
        /// <summary>
        /// ゲストパーティション（Windows）を指す物理ディスク
        /// </summary>
        [EnumMember]
        WN = 0x02000000,
        /// <summary>
        /// 拡張を指す物理ディスク
        /// </summary>
        [EnumMember]
        WG = 0x04000000,
        /// <summary>
        /// ねすとしたパーティション
        /// </summary>
        [EnumMember]
        NX = 0x08000000,
        /// <summary>
        /// Metaを格納するために必要な容量
        /// </summary>
        [EnumMember]
        META = 0x10000000,
        // 008 Scenario (another version's DiskPartitionType): a partition shared between hosts, on a free bit
        Shared = 0x80,
    }
}

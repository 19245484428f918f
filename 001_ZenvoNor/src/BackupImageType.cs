using System;
using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// バックアップイメージのタイプ属性
    /// </summary>
    [Flags]
    [DataContract(Name = "BackupImageType",Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum BackupImageType
    {
        /// <summary>
        /// 不明
        /// </summary>
        [EnumMember]
        Unknown = 0,
        /// <summary>
        /// OSインストール用ディスクのコピー
        /// </summary>
        [EnumMember]
        DiskCopyOSInstall = 0x01,
        /// <summary>
        /// リストア実行後のOSインストール用ディスク
        /// </summary>
        [EnumMember]
        Restore = 0x02,
    }
}

using System;
using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// 主従関係を持つ物理サーバに対する操作
    /// </summary>
    [Flags]
    [DataContract(Name = "DependencyOperationType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum DependencyOperationType
    {
        /// <summary>
        /// なし
        /// </summary>
        [EnumMember]
        None = 0x00,
        /// <summary>
        /// 不明
        /// </summary>
        [EnumMember]
        Unknown = 0x00,
        /// <summary>
        /// 起動
        /// </summary>
        [EnumMember]
        Startup = 0x01,
        /// <summary>
        /// 停止
        /// </summary>
        [EnumMember]
        Shutdown = 0x02,
        /// <summary>
        /// 再起動
        /// </summary>
        [EnumMember]
        Reboot = 0x04,
        /// <summary>
        /// 待機
        /// </summary>
        [EnumMember]
        Evacuate = 0x08,
        /// <summary>
        /// すべて
        /// </summary>
        [EnumMember]
        All = Startup | Shutdown | Reboot | Evacuate,
    }
}

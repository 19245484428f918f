using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 監視性能グループ名の列挙型。
    /// 属しない場合は UnKnown。
    /// </summary>
    public enum PerfCounterGroupType
    {
        /// <summary>
        /// 不明な値。
        /// </summary>
        UnKnown,
        /// <summary>
        /// CPU。
        /// </summary>
        cpu,
        /// <summary>
        /// メモリ
        /// </summary>
        mem,
        /// <summary>
        /// managementAgent
        /// </summary>
        managementAgent,
        /// <summary>
        /// ディスク
        /// </summary>
        disk,
        /// <summary>
        /// ネットワーク
        /// </summary>
        net,
        /// <summary>
        /// system
        /// </summary>
        sys,
        /// <summary>
        /// ClusterServices
        /// </summary>
        clusterServices,
        /// <summary>
        /// vmop
        /// </summary>
        vmop,
        /// <summary>
        /// VcDebugInfo
        /// </summary>
        vcDebugInfo,
        /// <summary>
        /// vcResources
        /// </summary>
        vcResources,
        /// <summary>
        /// resource
        /// </summary>
        rescpu,
    }
}

using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 監視性能対象エンティティ種類の列挙型。
    /// </summary>
    public enum PerfTargetType
    {
        /// <summary>
        /// 不明な値。
        /// </summary>
        UnKnown,
        /// <summary>
        /// 仮想マシン
        /// </summary>
        VirtualMachine,
        /// <summary>
        /// ホスト。
        /// </summary>
        HostSystem,
        /// <summary>
        /// データストア。
        /// </summary>
        Datastore,
    }
}

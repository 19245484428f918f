using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// 機器を１台管理対象とする操作であることを表します。
    /// </summary>
    public interface ISingleMachineOperation
    {
        /// <summary>
        /// 管理対象としている機器を取得します。
        /// </summary>
        Machine Machine { get; }
    }
}

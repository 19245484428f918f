/*
 * Suspend operation that adds a read-only target machine to IOperation.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// サスペンドを管理するためのインターフェイスを表します。
    /// </summary>
    public interface ISuspend : IOperation
    {
        Machine Machine
        {
            get;
        }
    }
}

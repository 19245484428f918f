/*
 * Startup operation that adds a read-only target machine to IOperation.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// スタートアップを管理するためのインターフェイスを表します。
    /// </summary>
    public interface IStartup : IOperation
    {
        Machine Machine
        {
            get;
        }
    }
}
